using Prilavik.Bellevue.Rendering;
using HtmlAgilityPack;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Bellevue.Renderers.Infra
{
    /// <summary>
    /// Master page version of the @rx-content directive.
    /// Checks the viewdata dictionary to see if we got items for this placeholder, and render those instead if so.
    /// </summary>
	public class ContentPlaceholder : INodeRenderer
	{
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
		{
            var foundView = (ParsedView)renderContext.GetContextData(ViewRenderingContext.DataKeys.FoundView);
			var placeholderId = data.GetValue(parameters["id"]);
			var content = foundView.GetContentForMasterPage(placeholderId);

			if (content == null)
			{
				renderContext.RenderChildren();
			}
			else
            {
                foreach (HtmlNode node in content)
                {
                    renderContext.RenderNode(node);
                }
			}
		}
	}
}
