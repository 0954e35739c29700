/*
 * Walks an HtmlAgilityPack document and writes it back out as HTML, substituting renderer output
 * for marked parts. An element is marked by an integer renderingInstructions attribute, and an
 * attribute by a value of the form #n#. In both cases the number indexes
 * renderContext.Instructions, and the matching node or attribute renderer from
 * renderContext.Renderers writes in its place. An instruction with a condition runs only when the
 * condition evaluates true, and renderer exceptions are logged to the debugger unless
 * ThrowExceptions is set. Comments, text and unmarked elements are written through, recursing into
 * children.
 */
using System;
using System.Linq;
using System.IO;
using HtmlAgilityPack;
using System.Web.Mvc;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Bellevue.Rendering
{
    public static class HtmlRenderer
    {
        public static void RenderNode(HtmlNode node, DataContext data, ViewRenderingContext renderContext)
        {
            var output = renderContext.Output;

            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    string comment = ((HtmlCommentNode)node).Comment;
                    output.Write(comment);
                    break;
                case HtmlNodeType.Document:
                    foreach (var child in node.ChildNodes)
                        RenderNode(child, data, renderContext);
                    break;
                case HtmlNodeType.Text:
                    string text = ((HtmlTextNode)node).Text;
                    output.Write(text);
                    break;

                case HtmlNodeType.Element:
                    // Handle commands
                    string n = node.Name;

                    // The result is -1 when the attribute is absent or not an integer, which marks
                    // an ordinary element.
                    int commandIndex = node.GetAttributeValue("renderingInstructions", -1);
                    if (commandIndex >= 0)
                    {
                        RenderingInstructions instructions = renderContext.Instructions[commandIndex];

                        // Each marked element supports exactly one instruction. Its own tag and
                        // children are not written; the renderer produces all of its output.
                        if (instructions.Count != 1)
                            throw new NotImplementedException("instructions.Count != 1"); 

                        var renderInstr = instructions[0];

                        var nodeRenderer = renderContext.Renderers.GetNodeRenderer(renderInstr.Renderer);

                        // An unknown renderer leaves an HTML comment in the output and an error in
                        // the debugger instead of failing the page.
                        if (nodeRenderer == null)
                        {
                            output.Write("<!-- Unknown command: " + renderInstr.Renderer + "-->");
                            renderContext.Debugger.AddError("Unknown command: " + renderInstr.Renderer);
                        }
                        else if (renderInstr["condition"] == null || data.GetBool(renderInstr["condition"]))
                        {
                            // This is reached when there is no condition or the condition
                            // evaluates true. A false condition writes nothing for the element.
                            try
                            {
                                nodeRenderer.RenderNode(renderInstr, data, renderContext);
                            }
                            catch (Exception e)
                            {
                                // When ThrowExceptions is off, the error is logged and rendering
                                // continues with the next node.
                                if (renderContext.Debugger.ThrowExceptions)
                                    throw;

                                renderContext.Debugger.AddError(string.Format("Command '{0}' threw exception: {1}", renderInstr.Renderer, e.Message));
                            }
                        }
                    }
                    else
                    {
                        output.Write("<" + n);
                        renderAttributes(node, output, data, renderContext);

                        // A childless void element such as br is self-closed or left open. Any
                        // other childless element gets an explicit end tag, for example
                        // <div></div>.
                        if (node.ChildNodes.Count < 1)
                        {
                            // output the end marker only if html spec recognizes the element as not empty element (such as script)
                            if (HtmlNode.IsEmptyElement(node.Name))
                            {
                                // " />" is written when the document is set to write empty nodes
                                // or output XML. Otherwise ">" is written, and a name starting
                                // with '?' gets "?>".
                                if (node.OwnerDocument.OptionWriteEmptyNodes || node.OwnerDocument.OptionOutputAsXml)
                                    output.Write(" />");
                                else
                                {
                                    if ((node.Name.Length > 0))
                                    {
                                        if (node.Name[0] == '?')
                                            output.Write("?");
                                    }
                                    output.Write(">");
                                }
                            }
                            else
                            {
                                output.Write("></" + n + ">");
                            }
                        }
                        else
                        {
                            output.Write(">");

                            // Children share the same data and context, so instructions inside
                            // them use the same Instructions list.
                            foreach (var child in node.ChildNodes)
                            {
                                RenderNode(child, data, renderContext);
                            }

                            output.Write("</" + n + ">");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes each attribute, or lets the attribute renderer write a marked one. For example,
        /// class="#3#" selects Instructions[3].
        /// </summary>
        static void renderAttributes(HtmlNode node, TextWriter outText, DataContext data, ViewRenderingContext renderContext)
        {

            foreach (var attr in node.Attributes)
            {
                string name = attr.Name;
                string value = attr.Value;

                // Look for commands
                int commandIndex;
                // A lone "#" fails the length check, and "#abc#" fails TryParse, so both are
                // written as ordinary attributes.
                if (value.Length > 1 && value.StartsWith("#") && value.EndsWith("#")
                    && int.TryParse(value.Substring(1, value.Length - 2), out commandIndex))
                {
                    RenderingInstructions instructions = renderContext.Instructions[commandIndex];

                    if (instructions.Count != 1)
                        throw new NotImplementedException("Instructions.Count > 1. This will hopefully be supported in later versions.");

                    var renderInstr = instructions[0];

                    var attrRenderer = renderContext.Renderers.GetAttributeRenderer(renderInstr.Renderer);
                    // When the attribute renderer is missing, the attribute is dropped from the
                    // output and only the debugger records the error.
                    if (attrRenderer == null)
                    {
                        renderContext.Debugger.AddError("Command " + renderInstr.Renderer + " was not found at render time.");
                    }
                    else if (renderInstr["condition"] == null || data.GetBool(renderInstr["condition"]))
                    {
                        try
                        {
                            attrRenderer.RenderAttribute(name, renderInstr, data, renderContext);
                        }
                        catch (Exception e)
                        {
                            if (renderContext.Debugger.ThrowExceptions)
                                throw;

                            renderContext.Debugger.AddError(string.Format("Command '{0}' threw exception: {1}", renderInstr.Renderer, e.Message));
                        }
                    }
                }
                else
                {
                    renderContext.RenderAttr(name, value);
                }
            }
        }

        public static void RenderAttr(this ViewRenderingContext renderContext, string name, string value)
        {
            // A name of four or more characters wrapped in <% and %> is written bare, without a
            // value, so a server tag inside a start tag keeps its form.
            if (name.Length > 3)
            {
                if (name[0] == '<' && name[1] == '%' && name[name.Length-1] == '>' && name[name.Length-2] == '%')
                {
                    renderContext.Output.Write(" " + name);
                    return;
                }
            }
            // Only double quotes are escaped. Characters such as & and < pass through unchanged.
            var escapedValue = value.Replace("\"", "&quot;");
            renderContext.Output.Write(" " + name + "=\"" + escapedValue + "\"");
        }

        public static void Write(this ViewRenderingContext renderContext, string text)
        {
            renderContext.Output.Write(text);
        }
    }
}
