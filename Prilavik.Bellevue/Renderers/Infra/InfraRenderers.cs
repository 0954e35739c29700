/*
 * Provides two node renderers for HtmlRenderer's instruction dispatch. One writes the debugger's
 * HTML in place of the node, and the other fills a master page placeholder with the child view's
 * matching content.
 */
using System;

using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Renderers.Infra
{
    public class PrintDebugger : INodeRenderer
    {

        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
        {
            renderContext.Write(renderContext.Debugger.GetHtml());
        }
    }

    public class ContentPlaceholder : INodeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var placeholderId = data.GetValue(parameters["id"]);
            // Only a MasterViewRenderingContext carries a child view, so a placeholder rendered in
            // any other context throws.
            MasterViewRenderingContext ctx = renderContext as MasterViewRenderingContext;
            if (ctx == null)
                throw new NotSupportedException("Calling ContentPlaceholder in a non-master.");

            bool rendered;
            // rendered reports whether the child view produced output for this id.
            ctx.RenderMasterChildOutput(placeholderId, data, out rendered);

            // No matching placeholder, render original content.
            if (!rendered)
                renderContext.Output.Write(data.GetValue(parameters["original-value"]));
        }
    }
}
