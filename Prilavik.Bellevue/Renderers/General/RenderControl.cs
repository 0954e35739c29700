/*
 * Renders a partial view through the registered MVC view engines and writes it straight to the
 * context's output. The view's name comes from the instruction's value parameter.
 */
using System.Web.Mvc;
using System.Text;
using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Renderers.General
{
  public class RenderControl : INodeRenderer
  {
    public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
    {
      var name = data.GetValue(parameters["value"]);
      var result = ViewEngines.Engines.FindPartialView(renderContext.MvcViewContext, name);
      if (result.View == null)
      {
        var sb = new StringBuilder();
        foreach (var loc in result.SearchedLocations)
        {
          sb.AppendLine(); sb.Append(loc);
        }
        // Each searched location goes on its own line after the colon, so a missing view stops
        // rendering with the full list of places searched.
        throw new System.InvalidOperationException(string.Format("The partial view '{0}' could not be found. The following locations were searched:{1}", name, sb));
      }
      result.View.Render(renderContext.MvcViewContext, renderContext.Output);
    }
  }
}
