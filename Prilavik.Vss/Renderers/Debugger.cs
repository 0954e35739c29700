/*
 * Node renderer that ignores its parameters and writes the current render's debug HTML block at
 * the marker's position.
 */
using Prilavik.Vss.Commands;

namespace Prilavik.Vss.Renderers.General
{
    public class Debugger : INodeRenderer
    {
        public void RenderNode(string[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            renderContext.Write(renderContext.Debugger.GetHtml());
        }
    }
}
