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
            return doc.GetElementbyId(id).ChildNodes;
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
