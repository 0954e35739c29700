/*
 * Extension helpers shared by the declaration handler and the renderers. One pair encodes a
 * command into the HTML tree at parse time, either as a '#command(condition):params#' attribute
 * value or as a child vssmarker element, and HtmlRenderer later decodes both forms. The other pair
 * writes attributes and raw text to the render output. GetParameter is a bounds-checked array
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using Prilavik.Vss.Helpers;

namespace Prilavik.Vss.Commands
{
    public static class CommandHelpers
    {
        public static String GetParameter(string[] parameters, int index, bool errorIfNotFound)
        {
            // Only the upper bound is checked; a negative index reaches the array read and throws
            // there.
            if (index >= parameters.Length)
            {
                if (errorIfNotFound)
                {
                    throw new IndexOutOfRangeException(
                        string.Format("Parameters has only {0} members, index {1} out of range",
                        parameters.Length, index));
                }
                else return null;
            }
            else
            {
                return parameters[index];
            }
        }

        public static void SetMarkerAttribute(this HtmlNode node, string attributeName,
            String command, IEnumerable<String> parameters, string condition)
        {
            // Example: command X, parameters {a, b} and condition c give '#X(c):a,b#', while an
            // empty condition gives '#X():a,b#', which the renderer treats as unconditional.
            // Parameters are joined by commas, so a parameter containing a comma becomes two
            // parameters at render time.
            node.SetAttributeValue(attributeName,
                    "#" + command + "(" + condition + "):" + String.Join(",", parameters.ToArray<String>()) + "#");
        }

        public static void AppendMarkerElement(this HtmlNode node, 
            String command, IEnumerable<String> parameters)
        {
            HtmlNode newNode = node.OwnerDocument.CreateElement("vssmarker");
            newNode.SetAttributeValue("command", command);
            // The params attribute is left off when there are no parameters, so HtmlRenderer falls
            // back to its default value for it.
            if (parameters != null && parameters.Count() != 0)
            {
                newNode.SetAttributeValue("params", String.Join(",", parameters.ToArray<String>()));
            }

            node.AppendChild(newNode);
        }

        public static void RenderAttr(this ViewRenderingContext renderContext, string name, string value)
        {
            // This is a temporary fix for script adding handling.
            if (name.Length >= 4 &&
                name[0] == '<' && name[1] == '%' && name[name.Length - 1] == '>' && name[name.Length - 2] == '%')
            {
                renderContext.Output.Write(" " + name);
            }
            else
            {
                // The value is written as given, with no encoding here. The attribute renderers
                // encode their own values, while pass-through attributes reuse the value
                // HtmlAgilityPack parsed.
                renderContext.Output.Write(" " + name + "=\"" + value + "\"");
            }
        }

        public static void Write(this ViewRenderingContext renderContext, string text)
        {
            renderContext.Output.Write(text);
        }
    }
}
