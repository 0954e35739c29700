// Stand-in for BoneSoft.CSS, the CSS parser that no package registry here serves.
// It parses the text/bellevue and text/vss scripts into the object model that the
// Bellevue and Vss view parsers read: rulesets, nested @directives, and expressions
// of identifiers, strings and nested functions.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BoneSoft.CSS
{
    public interface IRuleSetContainer
    {
        List<RuleSet> RuleSets { get; }
    }

    public class CSSDocument : IRuleSetContainer
    {
        private List<Directive> _Directives = new List<Directive>();
        private List<RuleSet> _RuleSets = new List<RuleSet>();
        public List<Directive> Directives { get { return _Directives; } }
        public List<RuleSet> RuleSets { get { return _RuleSets; } }
    }

    public class Directive : IRuleSetContainer
    {
        private List<Directive> _Directives = new List<Directive>();
        private List<RuleSet> _RuleSets = new List<RuleSet>();
        public string Name { get; set; }
        public Expression Expression { get; set; }
        public List<Directive> Directives { get { return _Directives; } }
        public List<RuleSet> RuleSets { get { return _RuleSets; } }
    }

    public class RuleSet
    {
        private List<string> _Selectors = new List<string>();
        private List<Declaration> _Declarations = new List<Declaration>();
        public List<string> Selectors { get { return _Selectors; } }
        public List<Declaration> Declarations { get { return _Declarations; } }
    }

    public class Declaration
    {
        public string Name { get; set; }
        public Expression Expression { get; set; }
    }

    public class Expression
    {
        private List<Term> _Terms = new List<Term>();
        public List<Term> Terms { get { return _Terms; } }

        public override string ToString()
        {
            return string.Join(", ", Terms.Select(t => t.ToString()).ToArray());
        }
    }

    public enum TermType
    {
        Identifier,
        String,
        Function
    }

    public class Term
    {
        public TermType Type { get; set; }
        public string Value { get; set; }
        public Function Function { get; set; }

        public override string ToString()
        {
            switch (Type)
            {
                case TermType.Function: return Function.ToString();
                case TermType.String: return "\"" + Value + "\"";
                default: return Value;
            }
        }
    }

    public class Function
    {
        public string Name { get; set; }

        /// <summary>The arguments; null when the function has none.</summary>
        public Expression Expression { get; set; }

        public override string ToString()
        {
            return Name + "(" + (Expression == null ? "" : Expression.ToString()) + ")";
        }
    }

    public class CSSParser
    {
        private string text;
        private int pos;

        public CSSDocument ParseText(string content)
        {
            // drop /* comments */, but not inside strings
            text = Regex.Replace(content, @"(""[^""]*""|'[^']*')|/\*.*?\*/",
                m => m.Groups[1].Success ? m.Value : " ", RegexOptions.Singleline);
            pos = 0;

            var doc = new CSSDocument();
            parseBlock(doc.Directives, doc.RuleSets);
            return doc;
        }

        /// <summary>The character at the current position; the end of the text reads as a closing brace.</summary>
        private char current
        {
            get { return pos < text.Length ? text[pos] : '}'; }
        }

        private char skipSpace(bool commas)
        {
            while (pos < text.Length && (char.IsWhiteSpace(text[pos]) || (commas && text[pos] == ',')))
                pos++;
            return current;
        }

        /// <summary>Reads up to one of the stop characters, passing over quoted strings.</summary>
        private string readUntil(string stops)
        {
            int start = pos;
            while (pos < text.Length && stops.IndexOf(text[pos]) < 0)
            {
                if (text[pos] == '"' || text[pos] == '\'')
                {
                    int end = text.IndexOf(text[pos], pos + 1);
                    pos = end < 0 ? text.Length : end;
                }
                pos++;
            }
            return text.Substring(start, System.Math.Min(pos, text.Length) - start);
        }

        /// <summary>Reads directives and rulesets up to a closing brace or the end of the text.</summary>
        private void parseBlock(List<Directive> directives, List<RuleSet> ruleSets)
        {
            while (skipSpace(false) != '}')
            {
                if (current == '@')
                    directives.Add(parseDirective());
                else
                    ruleSets.Add(parseRuleSet());
            }
        }

        private Directive parseDirective()
        {
            var directive = new Directive { Name = readUntil(" \t\r\n{;}") };
            directive.Expression = parseExpression("{;}");
            if (current == '{')
            {
                pos++;
                parseBlock(directive.Directives, directive.RuleSets);
            }
            pos++; // past the ';' or the closing brace
            return directive;
        }

        private RuleSet parseRuleSet()
        {
            var set = new RuleSet();
            foreach (var selector in readUntil("{}").Split(','))
                set.Selectors.Add(Regex.Replace(selector.Trim(), @"\s+", " "));
            pos++;

            while (skipSpace(false) != '}')
            {
                string name = readUntil(":;}").Trim();
                if (current == ':')
                {
                    pos++;
                    set.Declarations.Add(new Declaration { Name = name, Expression = parseExpression(";}") });
                }
                if (current == ';')
                    pos++;
            }
            pos++;
            return set;
        }

        /// <summary>Reads terms, separated by spaces or commas, up to one of the stop characters.</summary>
        private Expression parseExpression(string stops)
        {
            var expression = new Expression();
            while (stops.IndexOf(skipSpace(true)) < 0)
                expression.Terms.Add(parseTerm());
            return expression;
        }

        private Term parseTerm()
        {
            if (current == '"' || current == '\'')
            {
                string quoted = readUntil(" \t\r\n,;{}()");
                return new Term { Type = TermType.String, Value = quoted.Substring(1, quoted.Length - 2) };
            }

            var term = new Term { Type = TermType.Identifier, Value = readUntil(" \t\r\n,;{}()\"'") };
            if (current == '(')
            {
                pos++;
                var arguments = parseExpression(")}");
                term.Type = TermType.Function;
                term.Function = new Function { Name = term.Value, Expression = arguments.Terms.Count == 0 ? null : arguments };
                if (current == ')')
                    pos++;
            }
            else if (term.Value == "")
            {
                term.Value = current.ToString(); // a stray character stands as a term of its own
                pos++;
            }
            return term;
        }
    }
}
