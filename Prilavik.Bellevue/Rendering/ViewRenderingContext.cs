/*
 * Holds the state that one view render needs: the MVC view context, the view data wrapped for
 * lookups, a debugger, the output writer, a renderer factory, and the parsed templates and
 * instructions. The master variant pairs the master page's context with a child context built from
 * the child view. Content regions are therefore rendered against the child's templates and
 * instructions while writing to the same output.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.Mvc;
using Prilavik.Bellevue.Parsing;
using HtmlAgilityPack;

namespace Prilavik.Bellevue.Rendering
{
  public class ViewRenderingContext
  {
    public ViewRenderingContext(ParsedViewBase parseResult, ViewContext viewContext, TextWriter outText)
    {
      MvcViewContext = viewContext;
      Data = new DataContext(viewContext.ViewData);
      Debugger = new Debugger(parseResult, viewContext);
      Output = outText;
      Renderers = new RendererFactory();
      Templates = parseResult.Templates;
      Instructions = parseResult.Rendering;
    }

    internal RendererFactory Renderers { get; set; }
    public Debugger Debugger { get; private set; }
    public TemplateContainer Templates { get; private set; }
    public DataContext Data { get; private set; }
    public ViewContext MvcViewContext { get; private set; }
    public List<RenderingInstructions> Instructions { get; set; }
    public TextWriter Output { get; private set; }

  }

  public class MasterViewRenderingContext : ViewRenderingContext
  {
    public MasterViewRenderingContext(ParsedMasterPage masterParseResult, ParsedView childParseResult, ViewContext viewContext, TextWriter outText) : base(masterParseResult, viewContext, outText)
    {
      ChildRenderContext = new ViewRenderingContext(childParseResult, viewContext, outText);
      childParsedView = childParseResult;
    }
    public ViewRenderingContext ChildRenderContext { get; set; }
    private ParsedView childParsedView;
    public void RenderMasterChildOutput(string contentPlaceholderId, DataContext data, out bool contentFound)
    {
      var childHtml = childParsedView.GetContentForMasterPage(contentPlaceholderId);
      // contentFound is false only when the child view returns no content for this placeholder id.
      if (childHtml == null) { contentFound = false; return; } else { contentFound = true; }

      // Only the children of each returned content node are rendered, so the wrapping node itself
      // never reaches the output. These children use the caller's data but the child context.
      foreach (var node in childHtml)
      {
        foreach (var child in node.ChildNodes)
        {
          HtmlRenderer.RenderNode(child, data, ChildRenderContext);
        }
      }
    }
  }


}
