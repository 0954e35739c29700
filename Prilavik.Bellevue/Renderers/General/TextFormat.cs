using Prilavik.Bellevue.Rendering;
using System.Web;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// Writes content verbatim onto output stream, but 1, encoded, 2, using string.format params.
    /// </summary>
    public class TextFormat : INodeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var obj = data.GetObject(parameters["value"]);
            var template = parameters["format-text"].Value;

            // Formatting runs before encoding, so markup in both template and value is escaped.
            // Only one argument is passed, so placeholders beyond {0} throw FormatException.
            var result = HttpUtility.HtmlEncode(string.Format(template, obj));
            
            HtmlRenderer.Write(renderContext, result);
        }
    }
}
