// Stand-in for Fizzler and Fizzler.Systems.HtmlAgilityPack, the CSS selector engine for
// HtmlAgilityPack that no package registry here serves. It matches type, *, #id, .class,
// [attr] and [attr=value] selectors, the descendant and child combinators and comma groups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Fizzler
{
    /// <summary>
    /// One selector of a comma group: its compound selectors from left to right, each a list of tests
    /// on one element, and whether each compound is joined to the one before it as a child.
    /// </summary>
    public class Selector
    {
        private List<List<Func<HtmlNode, bool>>> compounds = new List<List<Func<HtmlNode, bool>>>();
        private List<bool> childOfPrevious = new List<bool>();

        public static IEnumerable<Selector> ParseGroup(string selectors)
        {
            return selectors.Split(',').Select(s => Parse(s.Trim())).ToList();
        }

        public static Selector Parse(string text)
        {
            var selector = new Selector();
            bool child = false;
            List<Func<HtmlNode, bool>> compound = null;
            foreach (Match m in Regex.Matches(text, @"(\s*>\s*|\s+)|(#[\w-]+|\.[\w-]+|\[[^\]]*\]|[\w-]+|\*)"))
            {
                if (m.Groups[1].Success)
                {
                    child = m.Value.Contains(">");
                    compound = null;
                    continue;
                }
                if (compound == null)
                {
                    compound = new List<Func<HtmlNode, bool>>();
                    selector.compounds.Add(compound);
                    selector.childOfPrevious.Add(child);
                }
                compound.Add(test(m.Value));
            }
            return selector;
        }

        private static Func<HtmlNode, bool> test(string part)
        {
            string name = part.Substring(1);
            switch (part[0])
            {
                case '*': return n => true;
                case '#': return n => attribute(n, "id") == name;
                case '.': return n => (attribute(n, "class") ?? "").Split(' ', '\t', '\r', '\n').Contains(name);
                case '[':
                    var m = Regex.Match(part, @"^\[\s*([\w-]+)\s*(?:=\s*([""']?)(.*?)\2\s*)?\]$");
                    string attr = m.Groups[1].Value, value = m.Groups[3].Value;
                    if (m.Groups[2].Success)
                        return n => attribute(n, attr) == value;
                    return n => attribute(n, attr) != null;
                default: return n => string.Equals(n.Name, part, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static string attribute(HtmlNode node, string name)
        {
            var attr = node.Attributes.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
            return attr == null ? null : attr.Value;
        }

        /// <summary>Whether the element matches, looking for the earlier compounds only below the scope node.</summary>
        public bool Matches(HtmlNode node, HtmlNode scope)
        {
            return compounds.Count > 0 && matches(node, compounds.Count - 1, scope);
        }

        private bool matches(HtmlNode node, int index, HtmlNode scope)
        {
            if (!compounds[index].All(t => t(node)))
                return false;
            if (index == 0)
                return true;

            for (var parent = node.ParentNode; parent != null && parent != scope; parent = parent.ParentNode)
            {
                if (matches(parent, index - 1, scope))
                    return true;
                if (childOfPrevious[index])
                    return false;
            }
            return false;
        }
    }
}

namespace Fizzler.Systems.HtmlAgilityPack
{
    public static class HtmlNodeSelection
    {
        /// <summary>The descendants of the node that match the selector, in document order, each once.</summary>
        public static IEnumerable<HtmlNode> QuerySelectorAll(this HtmlNode node, string selector)
        {
            var group = Selector.ParseGroup(selector);
            return node.Descendants()
                .Where(n => n.NodeType == HtmlNodeType.Element && group.Any(s => s.Matches(n, node)))
                .ToList();
        }

        public static HtmlNode QuerySelector(this HtmlNode node, string selector)
        {
            return QuerySelectorAll(node, selector).FirstOrDefault();
        }
    }
}
