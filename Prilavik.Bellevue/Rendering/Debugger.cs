/*
 * Collects errors, warnings and the parse result's element rulesets for a view, then renders them
 * as an HTML panel together with timing, the model tree and the view data dictionary. The
 * constructor snapshots the parse result, and nested views merge their own debugger into this one
 * with AppendChildDebugger. GetHtml builds the whole panel in one pass, and writeModelTree
 * recurses through the model while tracking the objects it is inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Prilavik.Bellevue.Parsing;
using System.Reflection;
using System.Collections;
using Prilavik.Bellevue.Resources;

namespace Prilavik.Bellevue.Rendering
{
    /// <summary>
    /// Collects errors and warnings, timers and view data, generally useful info, and can output it
    /// the view or throw an exception.
    /// </summary>
    public class Debugger
    {
        private ViewContext viewContext;
        /// <summary>
        /// Holds the string form of each element declaration list, in the order of the parse
        /// result, so a position here matches the applyRules value the panel's highlight links
        /// search for.
        /// </summary>
        private List<string> elementDeclarations;

        /// <summary>
        /// The objects that the model tree is being written for, outermost first.
        /// </summary>
        private List<object> modelPath = new List<object>();

        public Debugger(ParsedViewBase parseResult, ViewContext viewContext)
        {
            this.elementDeclarations = new List<string>();
            foreach (var edl in parseResult.ElementDeclarations)
            {
                this.elementDeclarations.Add(edl.ToString());
            }

            this.viewContext = viewContext;
            this.Errors = new List<string>();
            // Warnings gathered at parse time are copied so later warnings can be added without
            // changing the parse result's list.
            this.Warnings = new List<string>(parseResult.Warnings);

            // The panel is shown by default only for requests that are local to the server.
            this.Show = viewContext.RequestContext.HttpContext.Request.IsLocal;
            this.AddStyles = true;
            this.AddScript = false;
        }

        List<string> Errors { get; set; }
        List<string> Warnings { get; set; }
        
        bool show;
        bool addStyles;
        bool addScript;

        public bool Show { get { return show; } set { show = value; } }
        public bool AddStyles { get { return addStyles; } set { addStyles = value; } }

        /// <summary>
        /// If enabled, Javascript is used to display debugger code which makes things easier to see.
        /// </summary>
        public bool AddScript { get { return addScript; } set { addScript = value; } }


        /// <summary>
        /// Merges debugging contents from another view, which loaded using a nested @forEach
        /// directive.
        /// </summary>
        public void AppendChildDebugger(Debugger child)
        {
            // The child's rulesets are appended after this debugger's own, so they take the next
            // list positions in the panel.
            this.Errors.AddRange(child.Errors);
            this.Warnings.AddRange(child.Warnings);
            foreach (string s in child.elementDeclarations)
            {
                this.elementDeclarations.Add(s);
            }
        }

        /// <summary>
        /// Adds an error message.
        /// </summary>
        public void AddError(string message)
        {
            Errors.Add(message);
        }

        /// <summary>
        /// Sometimes used in place of exceptions, useful for helping views pick up faults.
        /// </summary>
        public void AddWarning(string message)
        {
            Warnings.Add(message);
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool ThrowExceptions
        {
            get { return true; }
        }

        public string GetHtml()
        {
            var builder = new StringBuilder();

            // Extra classes are added when errors or warnings exist, which lets the stylesheet
            // mark the panel.
            string boxClass = "prilavik-bellevue-debugger" + (this.Errors.Count > 0 ? " prilavik-bellevue-debugger-haserrors" : "")
                + (this.Warnings.Count > 0 ? " prilavik-bellevue-debugger-haswarnings" : "");

            if (this.AddStyles)
            {
                string styles = Fetcher.Get(Resource.DebuggerStyleSheet);

                builder.AppendLine("<style type=\"text/css\">" + styles + "</style>");
            }

            builder.AppendLine("<div id=\"prilavik-bellevue-debugger\" class=\"" + boxClass + "\">");

            // The inline function colours every element whose applyRules attribute equals the
            // given number; it needs jQuery on the page and alerts when it is absent.
            builder.AppendLine("<script type='text/JavaScript'>function hiliteElem(rulesId) { if (typeof jQuery == 'undefined') { alert('Debugger functionality requires jQuery'); } else { $('*[applyRules = \"' + rulesId + '\"]').css('background-color', 'Red'); }; return false; }</script>");

            builder.AppendLine("<h2>Bellevue debugger</h2>");

            this.writeH3AndUl("Summary", builder);
            builder.AppendFormat("<li><span class=\"{0}\">Errors: {1}</span></li><li><span class=\"{2}\">Warnings: {3}</span></li>\n",
                (this.Errors.Count > 0 ? "prilavik-bellevue-debugger-hilite" : ""), this.Errors.Count,
                (this.Warnings.Count > 0 ? "prilavik-bellevue-debugger-hilite" : ""), this.Warnings.Count);
            builder.AppendFormat("<li>Model type: {0}</li><li>Dictionary count: {1}</li>\n",
                this.viewContext.ViewData.Model == null ? "null" : this.viewContext.ViewData.Model.GetType().FullName,
                this.viewContext.ViewData.Count);
            // The format "0'.'0000" places a literal dot before the last four digits, and ticks
            // are 100 ns, so 25000 ticks prints as "2.5000" ms; the three null arguments print as
            // empty values.
            builder.AppendFormat("<li>Timers (in ms):<ul><li>Parsing: {0:0'.'0000}</li><li>Rendering: {1:0'.'0000}</li><li>View Total: {2:0'.'0000}</li><li>Request total: {3:0'.'0000}</li></ul></li></ul>\n",
                null,
                null,
                null,
                (DateTime.Now.Ticks - this.viewContext.HttpContext.Timestamp.Ticks)
                );

            if (Errors.Count > 0)
            {
                this.writeH3AndUl("Errors", builder);
                foreach (var e in Errors)
                {
                    builder.AppendFormat("<li>{0}</li>\n", HttpUtility.HtmlEncode(e));
                }
                builder.AppendLine("</ul>");
            }

            if (Warnings.Count > 0)
            {
                this.writeH3AndUl("Warnings", builder);
                foreach (var e in Warnings)
                {
                    builder.AppendFormat("<li>{0}</li>\n", HttpUtility.HtmlEncode(e));
                }
                builder.AppendLine("</ul>");
            }

            this.writeH3AndUl("Element rulesets", builder);
            // Each list position is written as a link that highlights the elements carrying that
            // same applyRules number.
            for (var i = 0; i < elementDeclarations.Count; i++)
			{
                builder.AppendFormat("<li><a href='#' onclick=\"return hiliteElem({0});\">{0}</a>: {1}</li>\n", i, HttpUtility.HtmlEncode(elementDeclarations[i]));
			}
            builder.AppendLine("</ul>");

            this.writeH3AndUl("ViewData Model", builder);
            writeModelTree(this.viewContext.ViewData.Model, builder, "model");
            builder.AppendLine("</ul>");

            this.writeH3AndUl("Dictionary", builder);
            if (this.viewContext.ViewData.Count == 0)
            {
                builder.AppendLine("<li>ViewData dictionary is empty.</li>");
            }
            else
            {
                foreach (var e in this.viewContext.ViewData)
                {
                    builder.AppendFormat("<li>{0}: {1}</li>\n", HttpUtility.HtmlEncode(e.Key), e.Value == null ? "null" : HttpUtility.HtmlEncode("'" + e.Value + "'"));
                }
            }
            builder.AppendLine("</ul>");

            builder.AppendLine("</div>"); 

            return builder.ToString();
        }

        /// <summary>
        /// Writes one list item per value: objects whose ToString differs from their type name are
        /// shown as text, others are expanded into properties or, for enumerables, their items.
        /// </summary>
        private void writeModelTree(object obj, StringBuilder output, string label)
        {
            if (obj == null)
            {
                output.AppendLine("<li><b>" + HttpUtility.HtmlEncode(label) + ":</b> is null.</li>");
                return;
            }

            var type = obj.GetType().FullName;
            var str = obj.ToString();
            // System types lose the "System." prefix and are lower-cased, so System.Int32 shows as
            // "int32".
            var shortType = type.StartsWith("System.") ? type.Substring(7).ToLower() : type;

            if (str != type)
            {
                output.AppendFormat("<li><b>{0}:</b> \"{2}\" <i>{1}</i></li>", HttpUtility.HtmlEncode(label), HttpUtility.HtmlEncode(shortType), HttpUtility.HtmlEncode(str));
                return;
            }

            output.AppendFormat("<li><b>{0}</b> <i>{1}</i>:", HttpUtility.HtmlEncode(label), HttpUtility.HtmlEncode(shortType));
            // An object already on the current path is reported instead of expanded, which stops
            // endless recursion through cyclic references.
            if (modelPath.Any(o => ReferenceEquals(o, obj)))
            {
                output.AppendLine(" refers back to an object above it.</li>");
                return;
            }

            // The object stays on the path while its children are written and is removed in the
            // finally block, even on return or exception.
            modelPath.Add(obj);
            try
            {
                if (obj is IEnumerable)
                {
                    output.AppendLine("<ul>");
                    int i = 0;

                    foreach (var item in (IEnumerable)obj)
                    {
                        // Writing stops at the fifth item, so at most four items are shown,
                        // indexed 0 to 3.
                        if (i > 3)
                        {
                            output.AppendLine("<li>... list continues, showing only first 4 items ...</li>");
                            break;
                        }
                        this.writeModelTree(item, output, i.ToString());
                        i++;
                    }

                    // The enumerable branch closes its own list item and returns, skipping the
                    // closing tag at the end of the method.
                    output.AppendLine("</ul></li>");
                    return;
                }

                // Property values are read through reflection; a getter that throws lands in the
                // catch below, which writes a note instead of failing the panel.
                var properties = obj.GetType().GetProperties();
                if (properties.Length > 0)
                {
                    output.AppendLine("<ul>");
                    foreach (var prop in properties)
                    {
                        this.writeModelTree(prop.GetValue(obj, null), output, prop.Name);
                    }
                    output.AppendLine("</ul>");
                }
            }
            catch
            {
                output.AppendLine("<li>... Exception when attempting to reflect members...</li>");
            }
            finally
            {
                modelPath.RemoveAt(modelPath.Count - 1);
            }
            output.AppendLine("</li>");
        }

        /// <summary>
        /// Opens an unordered list after the heading; each caller writes its own closing tag.
        /// </summary>
        private void writeH3AndUl(string heading, StringBuilder builder)
        {
            builder.AppendLine("<h3>" + heading + "</h3><ul>");
        }
    }
}
