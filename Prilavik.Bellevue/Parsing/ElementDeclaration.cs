/*
 * Holds declarations from a parsed CSS-like stylesheet, one per property of a rule set, each with
 * the rule's selector and an optional condition term. ElementDeclarationList.Add flattens a rule
 * set into these declarations, and ToString on both types rebuilds a readable text form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoneSoft.CSS;

namespace Prilavik.Bellevue.Parsing
{
    public class ElementDeclarationList : List<ElementDeclaration>
    {
        public override string ToString()
        {
            return string.Join(", ", this.Select(d =>d.ToString()).ToArray());
        }

        public void Add(RuleSet ruleset, Term condition)
        {
            // Several selectors are joined with ", " and shared by every declaration taken from
            // the rule set.
            var selector = string.Join(", ", ruleset.Selectors.Select(s => s.ToString()).ToArray());

            foreach (var decl in ruleset.Declarations)
            {
                var d = new ElementDeclaration
                {
                    Name = decl.Name, Condition = condition, Expression = decl.Expression , Selector = selector
                };

                base.Add(d);
            }
        }
    }

    public class ElementDeclaration
    {
        private string _Name;
        public Term Condition { get; set; }
        public string Name
        {
            get { return _Name;}
            // Names are lower-cased, so the switch in DeclarationHandler matches them regardless
            // of case. A null name stays null.
            set { _Name = value == null ? null : value.ToLower(); }
        }
        public Expression Expression { get; set; }
        public string Selector { get; set; }

        public override string ToString()
        {
            
            // If the CSS library's ToString throws, this marker text stays in place instead of the
            // exception propagating.
            string cond = "###error in CSS parser function.ToString()###";
            string exp = "###error in CSS parser function.ToString()###";
            try
            {
                cond = Condition == null ? "" : Condition.ToString();
            }
            catch
            { 
            }

            try
            {
                exp = Expression == null ? "" : Expression.ToString();
            }
            catch
            {
            }
            // For example, selector 'div.x', condition 'a', name 'text' and expression 'b' give
            // 'div.x if(a) { text: b }'.
            return Selector + (cond == "" ? "" : " if(" + cond + ")")+ " { " + Name + ": " + exp + " }"; 
        }
    }
}
