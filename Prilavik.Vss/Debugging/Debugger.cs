/*
 * Collects errors and warnings for one view render and formats them, together with a snapshot of
 * the view data, as an HTML block. Warnings start as a copy of the parse result's warnings, so
 * adding more never changes the shared parse result. HtmlRenderer adds errors as it walks the
 * page, and GetHtml runs when a debugger marker is rendered, so only errors raised earlier in
 * document order appear in the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Vss
{
    public class Debugger
    {
        private ParseResult ParseResult;
        private ViewContext viewContext;

        #region Properties

        private List<String> Errors { get; set; }
        private List<String> Warnings { get; set; }

        #endregion

        public Debugger(ParseResult parseResult, ViewContext viewContext)
        {
            this.ParseResult = parseResult;
            this.viewContext = viewContext;

            this.Errors = new List<String>();
            this.Warnings = new List<string>(parseResult.Warnings);
        }

        public void AddError(String message)
        {
            Errors.Add(message);
        }
        public void AddWarning(String message)
        {
            Warnings.Add(message);
        }
        public Boolean ThrowExceptions
        {
            // Always true, so HtmlRenderer rethrows renderer exceptions and its error-logging
            // branches are not reached.
            get { return true; }
        }

        public String GetHtml()
        {
            var debugString = new StringBuilder();

            debugString.AppendLine(@"<div style=""font-size: 0.8em; font-family: Verdana; border: solid 2px black; padding: 2px;"">");

            // The script colours every element whose applyRules attribute equals the clicked
            // ruleset index, and it only works if jQuery is loaded on the page.
            debugString.AppendLine(@"<script type='text/JavaScript'>function hiliteElem(rulesId) { if (typeof jQuery == 'undefined') { alert('Debugger functionality requires jQuery'); } else { $('*[applyRules = ""' + rulesId + '""]').css('background-color', 'Red'); }; return false; }</script>");

            debugString.AppendLine("<h5>Summary</h5>");
            // The model type falls back to the text 'null', so a missing model does not throw on
            // GetType.
            debugString.AppendFormat(@"<ul><li>Errors: {0}</li><li>Warnings: {1}</li><li>Model type: {2}</li><li>Dictionary count: {3}</li>
", Errors.Count, Warnings.Count, (viewContext.ViewData.Model == null) ? "null" : viewContext.ViewData.Model.GetType().FullName, viewContext.ViewData.Count);
            debugString.AppendFormat(@"<li>Timers (in ms):<ul><li>Parsing: {0:0'.'0000}</li><li>Rendering: {1:0'.'0000}</li><li>View Total: {2:0'.'0000}</li><li>Request total: {3:0'.'0000}</li></ul></li></ul>
", ParseResult.ParseDuration, null, null, DateTime.Now.Ticks - viewContext.HttpContext.Timestamp.Ticks);

            if (Errors.Count > 0)
            {
                debugString.AppendLine("<h5>Errors</h5><ul>");
                foreach (var error in Errors)
                {
                    // Messages are HTML-encoded so any markup in them shows as text rather than
                    // being rendered.
                    debugString.AppendFormat("<li>{0}</li>\n", HttpUtility.HtmlEncode(error));
                }
                debugString.AppendLine("</ul>");
            }

            if (Warnings.Count > 0)
            {
                debugString.AppendLine("<h5>Warnings</h5><ul>");
                foreach (var warning in Warnings)
                {
                    debugString.AppendFormat("<li>{0}</li>\n", HttpUtility.HtmlEncode(warning));
                }
                debugString.AppendLine("</ul>");
            }

            debugString.AppendLine("<h5>Element rulesets</h5><ul>");
            // The loop index is the ruleset number passed to hiliteElem.
            for (int i = 0; i < ParseResult.ElementDeclarations.Count; i++)
            {
                debugString.AppendFormat("<li><a href='#' onclick=\"return hiliteElem({0});\">{0}</a>: {1}</li>\n", i, ParseResult.ElementDeclarations[i].ToString());
            }
            debugString.AppendLine("</ul>");

            debugString.AppendLine("<h5>Model</h5><ul>");
            if (viewContext.ViewData.Model == null)
            {
                debugString.AppendLine("<li>ViewData model is null.</li>");
            }
            else
            {
                debugString.AppendFormat(@"<li>Model is of type: {0}</li>
<li>Show content here!!</li>
", viewContext.ViewData.Model.GetType().FullName);
            }
            debugString.AppendLine("</ul>");

            debugString.AppendLine("<h5>Dictionary</h5><ul>");
            if (viewContext.ViewData.Count == 0)
            {
                debugString.AppendLine("<li>ViewData dictionary is empty.</li>");
            }
            else
            {
                foreach (var ditem in viewContext.ViewData)
                {
                    // Each value is shown in quotes and encoded, and a null value as the bare word
                    // null, so it cannot be confused with the string 'null'.
                    debugString.AppendFormat("<li>{0}: {1}</li>\n", HttpUtility.HtmlEncode(ditem.Key),
                        (ditem.Value == null) ? "null" : HttpUtility.HtmlEncode("'" + ditem.Value + "'"));
                }
            }
            debugString.AppendLine("</ul>");
            debugString.AppendLine(@"</div>");
            // The debugger renderer writes this markup to the page without encoding it.
            return debugString.ToString();
        }
    }
}
