using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// Inserts the "checked" attribute if a given bellevue boolean function is true.
    /// </summary>
    public class Checked : IAttributeRenderer
    {
        public void RenderAttribute(string attributeName, RenderingInstruction parameters, DataContext data,
            ViewRenderingContext renderContext)
        {
            var pred = data.GetBool(parameters["value"]);

            // Anything but a true result leaves the attribute out; its value is always the literal
            // "checked".
            if (pred == true)
            {
                HtmlRenderer.RenderAttr(renderContext, attributeName, "checked");
            }
        }
    }
}
