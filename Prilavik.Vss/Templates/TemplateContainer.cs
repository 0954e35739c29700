/*
 * Holds the templates of a parsed view in a private HTML document. GetNewTemplate adds an empty
 * template element with a given id. GetTemplate returns the child nodes of the element with that
 * id, or null when none matches. QuerySelectorAll runs a CSS selector over the whole document
 * through Fizzler.
 */
using System.Collections.Generic;
using HtmlAgilityPack;
using Fizzler.Systems.HtmlAgilityPack;

namespace Prilavik.Vss
{
    public class TemplateContainer
    {
        private HtmlDocument doc = new HtmlDocument();

        public TemplateContainer()
        {
            doc.LoadHtml("<templates></templates>");
        }

        public HtmlNodeCollection GetTemplate(string id)
        {
            var node = doc.GetElementbyId(id);
            return node == null ? null : node.ChildNodes;
        }

        public HtmlNode GetNewTemplate(string id)
        {
            var node = doc.CreateElement("template");
            node.SetAttributeValue("id", id);
            doc.DocumentNode.AppendChild(node);
            return node;
        }

        public IEnumerable<HtmlNode> QuerySelectorAll(string selector)
        {
            return doc.DocumentNode.QuerySelectorAll(selector);
        }
    }
}
