/*
 * Writes checked="checked" when the first parameter resolves to true, and otherwise omits the
 * attribute altogether, whatever the source markup held.
 */
using Prilavik.Vss.Commands;

namespace Prilavik.Vss.Renderers.General
{
    public class Checked : IAttributeRenderer
    {
        #region IAttributeRenderer Members

        public void RenderAttribute(string attributeName, string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            if (data.GetParamAsBool(parameters, 0))
            {
                renderContext.RenderAttr(attributeName, "checked");
            }
        }

        #endregion
    }
}
