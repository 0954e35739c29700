/*
 * Outputs the concatenation of two resolved parameters, HTML-encoded for element content and
 * attribute-encoded for an attribute value.
 */
using System.Web;
using HtmlAgilityPack;
using Prilavik.Vss.Commands;

namespace Prilavik.Vss.Renderers.General
{
	public class AppendText : INodeRenderer, IAttributeRenderer
	{
		#region INodeRenderer Members

        public void RenderNode(string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            // A missing second parameter resolves to null, and null concatenates as empty, so
            // parameters ['model.Title'] output just the title.
            var source = data.GetParamValue(parameters, 0);
            var source2 = data.GetParamValue(parameters, 1);

            CommandHelpers.Write(renderContext, HttpUtility.HtmlEncode(source + source2));
        }

		#endregion

        #region IAttributeRenderer Members

        public void RenderAttribute(string attributeName, string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var source = data.GetParamValue(parameters, 0);
            var source2 = data.GetParamValue(parameters, 1);

            renderContext.RenderAttr(attributeName, HttpUtility.HtmlAttributeEncode(source + source2));
        }

        #endregion
    }
}
