/*
 * Writes a parsed HTML tree to the render output by recursion, passing text, comments and ordinary
 * elements through while swapping in renderer output for VSS markers. A vssmarker element is
 * replaced by its node renderer's output, and an attribute value of the form
 * '#command(condition):params#' by its attribute renderer's output; both command names are looked
 * up in the context's RendererFactory. Unknown commands are logged to the context's debugger, and
 * renderer exceptions are rethrown or logged depending on Debugger.ThrowExceptions. ApplyTemplate
 * calls the same method to render template nodes with a per-item data context.
 */
using System;
using System.IO;
using Prilavik.Vss.Commands;

namespace Prilavik.Vss
{
	public static class HtmlRenderer
	{
		public static void RenderNode(HtmlAgilityPack.HtmlNode node, DataContext data, ViewRenderingContext renderContext)
		{
			var outText = renderContext.Output;

			switch(node.NodeType)
			{
				case HtmlAgilityPack.HtmlNodeType.Comment:
					// Comment and text content is written verbatim, without encoding, since it
					// comes straight from the parsed template source.
					string comment = ((HtmlAgilityPack.HtmlCommentNode)node).Comment;
                    outText.Write(comment);
                    break;
				case HtmlAgilityPack.HtmlNodeType.Document:
					// The document node has no tag of its own; only its children produce output.
					foreach(var child in node.ChildNodes)
					{
                        RenderNode(child, data, renderContext);
					}
					break;
				case HtmlAgilityPack.HtmlNodeType.Text:
					string text = ((HtmlAgilityPack.HtmlTextNode)node).Text;
                    outText.Write(text);
                    break;
				case HtmlAgilityPack.HtmlNodeType.Element:
					string name = node.Name;

					// Is this an VSS marker?
                    if(node.Name == "vssmarker")
					{
						string commandName = node.GetAttributeValue("command", null);
                        var renderer = renderContext.Renderers.GetNodeRenderer(commandName);

                        if (renderer == null)
                        {
                            // The HTML comment makes the problem visible in the page source while
                            // the debugger records the error, and the marker itself is skipped.
                            outText.Write("<!-- Unknown command: " + commandName + "-->");
                            renderContext.Debugger.AddError("Unknown command: " + commandName);
                            break;
                        }

                        // Without a params attribute, the single parameter becomes the literal
                        // text 'No parameters'. DataContext returns an unprefixed expression as it
                        // is, so that text is what a renderer would see.
                        string _params = node.GetAttributeValue("params", "No parameters");
                        string[] parameters = _params.Split(',');

                        string condition = node.GetAttributeValue("condition", "");
                        // No condition gives a one-element array holding an empty string, which
                        // the check below treats as having no condition.
                        string[] condparam = condition.Split(',');
                        
                        // If a condition exists and was true, don't render
                        if (condparam[0] != "" && data.GetParamAsBool(condparam, 0))
                        {
                            break;
                        }


                        try
                        {
                            // Each renderer writes straight to renderContext.Output, so anything
                            // written before an exception stays in the page.
                            renderer.RenderNode(parameters, data, renderContext);
                        }
                        catch (Exception e)
                        {
                            if (renderContext.Debugger.ThrowExceptions) throw;
                            else
                            {
                                renderContext.Debugger.AddError(String.Format(
                                    @"Command '{0}' threw exception: {1}", commandName, e.Message));
                            }
                        }
					}
					else	// This is not an VSS marker, normal tag
					{
                        // Attributes are written before the tag is closed so that marker
                        // attributes can be expanded in place.
                        outText.Write("<" + name);
                        renderAttributes(node, outText, data, renderContext);

					    if (node.ChildNodes.Count < 1)
					    {
					        // A childless void element such as br or img gets ' />' when the
					        // document is set to write empty nodes or XML, and otherwise a bare
					        // '>', with a '?' added first for names starting with '?'.
					        if (HtmlAgilityPack.HtmlNode.IsEmptyElement(node.Name))
					        {
                                if (node.OwnerDocument.OptionWriteEmptyNodes ||
                                    node.OwnerDocument.OptionOutputAsXml)
					            {
                                    outText.Write(" />");
					            }
					            else
					            {
					                if (node.Name.Length > 0)
					                {
					                    if (node.Name[0] == '?')
					                    {
                                            outText.Write("?");
					                    }
					                }
                                    outText.Write(">");
					            }
					        }
					        else
					        {
                                // Any other childless element gets an explicit closing tag, e.g.
                                // '<div></div>'.
                                outText.Write("></" + name + ">");
					        }
					    }
					    else
					    {
                            outText.Write(">");

					        foreach(var child in node.ChildNodes)
					        {
                                RenderNode(child, data, renderContext);
					        }

                            outText.Write("</" + name + ">");
					    }
					}
					break;
			}
		}

        private static void renderAttributes(HtmlAgilityPack.HtmlNode node, TextWriter outText, DataContext data, ViewRenderingContext renderContext)
        {
            foreach (HtmlAgilityPack.HtmlAttribute attribute in node.Attributes)
            {
                var attrName = attribute.Name;
                var attrValue = attribute.Value;

                // A value counts as a marker only if it is wrapped in '#' and has a '(' before its
                // first ':'. Example: '#T(model.Show):model.Name#' gives command 'T', condition
                // 'model.Show' and parameters ['model.Name'].
                if (attrValue.Length > 1 && attrValue.StartsWith("#") && attrValue.EndsWith("#")
                    && attrValue.IndexOf("(") > 0 && attrValue.IndexOf("(") < attrValue.IndexOf(":"))
                {
                    // This is a style - render according to it
                    int split = attrValue.IndexOf(":");

                    string attributeCommand = attrValue.Substring(1, split - 1);
                    // An empty '()' leaves the condition empty, and the attribute then renders
                    // unconditionally.
                    string condition = attributeCommand.Substring(attributeCommand.IndexOf("(") + 1).TrimEnd(')');
                    attributeCommand = attributeCommand.Substring(0, attributeCommand.IndexOf("("));
                    string styleParameters = attrValue.Substring(split + 1).TrimEnd('#');
                    string[] parameters = styleParameters.Split(',');

                    var attrRenderer = renderContext.Renderers.GetAttributeRenderer(attributeCommand);

                    if (attrRenderer == null)
                    {
                        // The attribute is left out of the output entirely when its command is
                        // unknown.
                        renderContext.Debugger.AddError(@"Command " + attributeCommand + " was not found at render time.");
                    }
                    else
                    {
                        // Here a condition that resolves to true enables rendering; when it
                        // resolves to false, the attribute is omitted.
                        if (condition == "" || data.GetParamAsBool(new[] { condition }, 0))
                        {
                            try
                            {
                                attrRenderer.RenderAttribute(attrName, parameters, data, renderContext);
                            }
                            catch (Exception e)
                            {
                                if (renderContext.Debugger.ThrowExceptions) throw;
                                else
                                {
                                    renderContext.Debugger.AddError(String.Format(
                                        @"Command '{0}' threw exception: {1}", attributeCommand, e.Message));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-marker attributes go through RenderAttr, which also handles names
                    // wrapped in '<%' and '%>'.
                    renderContext.RenderAttr(attrName, attrValue);
                }
            }
        }
    }
}
