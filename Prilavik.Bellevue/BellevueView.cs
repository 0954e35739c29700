/*
 * Renders a parsed template to the response writer as an MVC view. If the parse result is a
 * ParsedView with a master page name, the master's document is rendered in a
 * MasterViewRenderingContext that wraps the child view, and the child's debugger is then merged
 * into the master's. Any other parse result is walked directly by HtmlRenderer. A master page on
 * its own is rejected.
 */
using System;
using System.IO;
using System.Web.Mvc;
using Prilavik.Bellevue.Parsing;
using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue
{
    public class BellevueView : IView
    {
        ParsedViewBase parseResult;
        BellevueViewEngine engine;

        public BellevueView(ParsedViewBase parseResult, string masterPath, BellevueViewEngine engine)
        {
            this.parseResult = parseResult;
            this.MasterPath = masterPath;
            this.engine = engine;
        }

        public string MasterPath { get; private set; }

        public void Render(ViewContext viewContext, TextWriter writer)
        {
            if (parseResult is ParsedMasterPage)
                throw new NotSupportedException("Rendering master pages stand-alone not supported - at least for the moment.");

            ViewRenderingContext renderCtx;
            if (parseResult is ParsedView)
            {
                var pv = (ParsedView)this.parseResult;
                // A non-empty master path from the engine replaces any MasterPageName already on
                // the view. A null or empty one leaves that name as it is.
                if (!string.IsNullOrEmpty(this.MasterPath))
                    pv.MasterPageName = this.MasterPath;

                if (pv.MasterPageName != null)
                {
                    var mpage = engine.GetMasterPage(viewContext.Controller.ControllerContext, pv.MasterPageName);
                    renderCtx = new MasterViewRenderingContext(mpage, pv, viewContext, writer);

                    HtmlRenderer.RenderNode(mpage.Html.DocumentNode, renderCtx.Data, renderCtx);
                    // The child's debugger is attached after the master has rendered, so errors
                    // collected while filling placeholders are reported together with the
                    // master's.
                    renderCtx.Debugger.AppendChildDebugger(((MasterViewRenderingContext)renderCtx).ChildRenderContext.Debugger);
                }
                else
                {
                    renderCtx = new ViewRenderingContext(this.parseResult, viewContext, writer);
                    HtmlRenderer.RenderNode(this.parseResult.Html.DocumentNode, renderCtx.Data, renderCtx);
                }
                
                // Debugger HTML is appended after the page only for ParsedView results, never for
                // partials or other parse results.
                if (engine.ShowDebugger)
                {
                    renderCtx.Output.Write(renderCtx.Debugger.GetHtml());
                }
            }
            else
            {
                renderCtx = new ViewRenderingContext(this.parseResult, viewContext, writer);
                HtmlRenderer.RenderNode(this.parseResult.Html.DocumentNode, renderCtx.Data, renderCtx);
            }
        }
    }
}
