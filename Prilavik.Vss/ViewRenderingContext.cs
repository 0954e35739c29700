/*
 * Bundles the state one view render needs: a root DataContext over the view data, a new Debugger
 * and RendererFactory, the output writer, and the templates of the parse result. Renderers and
 * HtmlRenderer reach all shared state through it.
 */
using System.Web.Mvc;
using System.IO;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Vss
{
    public class ViewRenderingContext
    {
        public ViewRenderingContext(ParseResult parseResult, ViewContext viewContext, TextWriter outText)
        {
            this.Data = new DataContext(viewContext.ViewData);
            this.Debugger = new Debugger(parseResult, viewContext);
            this.Output = outText;
            this.Renderers = new RendererFactory();
            this.Templates = parseResult.Templates;
        }

        internal RendererFactory Renderers { get; set; }

        public Debugger Debugger { get; private set; }

        public TemplateContainer Templates { get; private set; }

        public DataContext Data { get; private set; }

        public TextWriter Output { get; private set; }
    }
}
