using System.Web.Mvc;
using Prilavik.Bellevue.Components.Infrastructure;
using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// This class relies on the view engine that is created by this library which handles rendering files,
    /// parsing and so on. Would allow sub-views.
    /// </summary>
    public class RenderControl : INodeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext context)
        {
            // you can't render child controls according to a separate model, so no problem sharing the same
            // data container here.

            string viewName = data.GetValue(parameters["viewName"]);

            ViewEngineResult result = context.ViewEngine.FindPartialView(context.ViewContext.Controller.ControllerContext, viewName);
            if (result.View == null)
            {
                context.Debugger.AddWarning("Partial [" + viewName + "] not found in <addon:render-control>.");
                return;
            }

            var parsedView = result.View as ParsedPartialView;
            if (parsedView == null)
            {
                context.Debugger.AddWarning("View is not of expected type (not Bellevue?): " + viewName);
                return;
            }

            context.Renderer.RenderView(parsedView, result.View.ToString(), context, data.ViewData);
        }
    }
}
