/*
 * Outputs one resolved parameter, HTML-encoded as element content or attribute-encoded as an
 * attribute value. Example: 'model.Name' yields the model's Name property, while an unprefixed
 * parameter is output as literal text.
 */
using System.Web;
using HtmlAgilityPack;
using Prilavik.Vss.Commands;

namespace Prilavik.Vss.Renderers.General
{
	public class Text : INodeRenderer, IAttributeRenderer
	{
		#region INodeRenderer Members

        public void RenderNode(string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var source = data.GetParamValue(parameters, 0);

            CommandHelpers.Write(renderContext, HttpUtility.HtmlEncode(source));
        }

		#endregion
        
        #region IAttributeRenderer Members

        public void RenderAttribute(string attributeName, string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var source = data.GetParamValue(parameters, 0);

            renderContext.RenderAttr(attributeName, HttpUtility.HtmlAttributeEncode(source));
        }

        #endregion
    }
}
