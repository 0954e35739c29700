using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Renderers.Infra
{
	public class PrintDebugger : INodeRenderer
	{
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
		{
			renderContext.TopLevelDebugger.AddStyles = false;
            string debuggerHtml = renderContext.TopLevelDebugger.GetHtml();

            renderContext.Output.Write(debuggerHtml);
		}
	}
}
