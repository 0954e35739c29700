/*
 * Renders MVC HtmlHelper calls declared in templates. Parameters whose names start with
 * "parameter" are evaluated against the data and passed in list order. Only action-link is
 * handled: two values call ActionLink(text, action), and three values call ActionLink(text,
 * action, controller).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Prilavik.Bellevue.Parsing;
using Prilavik.Bellevue.Rendering;


namespace Prilavik.Bellevue.Renderers
{
    public class MvcHtmlHelper : INodeRenderer
    {
        public void RenderNode(RenderingInstruction instruction, DataContext data, ViewRenderingContext renderContext)
        {
            // The data context serves as the helper's view data container.
            var helper = new HtmlHelper(renderContext.MvcViewContext, data);

            List<object> p = new List<object>();
            foreach (var param in instruction.Parameters)
            {
                // Other parameters, such as condition, are skipped. Order follows the
                // instruction's list, which DeclarationHandler fills in term order.
                if (param.Name.StartsWith("parameter"))
                {
                    p.Add(data.GetObject(param));
                }
            }


            // Any declaration name other than action-link writes nothing.
            switch (instruction.DeclarationName)
            {
                case "action-link":
                    if (p.Count == 2)
                    {
                        HtmlRenderer.Write(renderContext, helper.ActionLink(p[0].ToString(), p[1].ToString()).ToString());
                    }
                    else if(p.Count == 3)
                    {
                        HtmlRenderer.Write(renderContext, helper.ActionLink(p[0].ToString(), p[1].ToString(), p[2].ToString()).ToString());
                    }
                    else
                    {
                        // Any other count, such as one or four terms, throws. HtmlRenderer logs
                        // the exception to the debugger unless ThrowExceptions is set.
                        throw new ArgumentException(string.Format("Invalid amount of parameters for '{0}': ({1})", instruction.DeclarationName, p.Count));
                    }
                    break;
            }
        }
    }
}
