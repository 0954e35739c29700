/*
 * Renders a resolved parameter value either as node text or as an attribute value, HTML-encoding
 * the text before writing it unless node rendering is told otherwise. The attribute form uses the
 * instruction's position to decide whether the value replaces, extends or sits beside the
 * element's original attribute value.
 */
using System.Web;
using Prilavik.Bellevue.Rendering;
using System.Web.UI;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// Writes text verbatim onto output stream.
    /// -p-Text(value:string);
    /// </summary>
    public class Text : INodeRenderer, IAttributeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data,
            ViewRenderingContext renderContext)
        {
            var content = data.GetValue(parameters["value"]);
            // Encoding is skipped only when a noEncoding parameter exists and its value is exactly
            // "true"; a missing parameter or any other value keeps the output encoded.
            if (parameters["noEncoding"] == null || parameters["noEncoding"].Value != "true")
                content = HttpUtility.HtmlEncode(content);

            HtmlRenderer.Write(renderContext, content);
        }

        public void RenderAttribute(string attributeName, RenderingInstruction parameters, DataContext data,
            ViewRenderingContext renderContext)
        {
            string value = data.GetValue(parameters["value"]);
            string originalValue = data.GetValue(parameters["original-value"]);

            // Position decides how the new value combines with the original: with original "a" and
            // value "b", Append gives "ab", Insert gives "ba", and ReplaceInner or Default give
            // "b".
            switch (parameters.Position)
            {
                // ReplaceOuter writes only the encoded value and returns before any attribute is
                // emitted.
                case RelativePosition.ReplaceOuter:
                    renderContext.Output.Write(HttpUtility.HtmlEncode(value));
                    return;
                case RelativePosition.Append:
                    originalValue += value;
                    break;
                case RelativePosition.Insert:
                    originalValue = value + originalValue;
                    break;
                case RelativePosition.InsertBefore:
                    // InsertBefore writes the encoded value ahead of the attribute, and the
                    // attribute then keeps its original value.
                    renderContext.Output.Write(HttpUtility.HtmlEncode(value));
                    break;
                case RelativePosition.ReplaceInner:
                case RelativePosition.Default:
                    originalValue = value;
                    break;
            }
            
            HtmlRenderer.RenderAttr(renderContext, attributeName, originalValue);

            // InsertAfter has no case in the switch above, so the attribute keeps its original
            // value and the encoded value is written after it.
            if (parameters.Position == RelativePosition.InsertAfter)
            {
                renderContext.Output.Write(HttpUtility.HtmlEncode(value));
            }
        }
    }
}
