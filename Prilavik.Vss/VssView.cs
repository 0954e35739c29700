/*
 * Adapts a parsed view to ASP.NET MVC's IView. Each Render call builds a new rendering context
 * over the supplied writer and renders the parsed document from its root, while the ParseResult is
 * kept and reused across calls.
 */
using System.Web.Mvc;
using System.IO;
using Prilavik.Bellevue.Parsing;
using HtmlAgilityPack;

namespace Prilavik.Vss
{
    public class VssView : IView
	{
        private ParseResult parseResult;

        public VssView(ParseResult parseResult)
        {
            this.parseResult = parseResult;
        }

        public void Render(ViewContext viewContext, TextWriter writer)
        {
            // Create context
            var renderContext = new ViewRenderingContext(
                parseResult, viewContext, writer);
            var dataContext = renderContext.Data;

            // Render
            HtmlRenderer.RenderNode(
                parseResult.Html.DocumentNode, dataContext, renderContext);
        }
	}
}
