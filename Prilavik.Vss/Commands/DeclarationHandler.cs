/*
 * Turns each recognised element declaration into a marker that HtmlRenderer resolves later: node
 * commands become a vssmarker child, and attribute commands become an encoded attribute value. The
 * command stored is the renderer type's full name, which is exactly the key RendererFactory
 * registers it under, so the two must stay in step. Returns false for any other declaration name.
 */
using System.Web;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Vss.Commands
{
    public class DeclarationHandler : IDeclarationHandler
    {
        #region IDeclarationHandler Members

        public bool Handle(HtmlAgilityPack.HtmlNode node, ElementDeclaration declr, ParseResult parseResult)
        {
            switch (declr.Name)
            {
                case "apply-template":
                    // Clearing the inner HTML leaves the marker as the only child, so rendered
                    // output replaces the static content. The text case does the same, while
                    // debugger keeps the content and adds its output after it.
                    node.InnerHtml = "";
                    node.AppendMarkerElement(typeof(Renderers.General.ApplyTemplate).FullName, declr.Parameters);
                    return true;
                case "debugger":
                    node.AppendMarkerElement(typeof(Renderers.General.Debugger).FullName, declr.Parameters);
                    return true;
                case "text":
                    node.InnerHtml = "";
                    node.AppendMarkerElement(typeof(Renderers.General.Text).FullName, declr.Parameters);
                    return true;
                case "style-add":
                    node.SetMarkerAttribute("style", typeof(Renderers.General.AppendText).FullName, declr.Parameters, declr.Condition);
                    return true;
                case "value":
                    node.SetMarkerAttribute("value", typeof(Renderers.General.Text).FullName, declr.Parameters, declr.Condition);
                    return true;
                case "attr-add":
                    // Parameters: attribute name, value to add
                    var attributeName = declr.Parameters[0];
                    // The current value is HTML-decoded and sent as the first parameter, so
                    // AppendText outputs the old value followed by the new one. Example: class='a'
                    // with attr-add(class, b) stores '#...AppendText(cond):a,b#', which renders
                    // class="ab" with no separator; a missing attribute contributes an empty
                    // string. Both Parameters[0] and Parameters[1] must exist or the indexing
                    // throws.
                    var attrVal = HttpUtility.HtmlDecode(node.GetAttributeValue(attributeName, ""));
                    var value = declr.Parameters[1];
                    node.SetMarkerAttribute(attributeName, typeof(Renderers.General.AppendText).FullName, new[] { attrVal, value }, declr.Condition);
                    return true;
                case "checked":
                    node.SetMarkerAttribute("checked", typeof(Renderers.General.Checked).FullName, declr.Parameters, declr.Condition);
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
