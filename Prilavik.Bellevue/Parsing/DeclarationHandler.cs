/*
 * Maps one CSS-like declaration on an HTML node to a rendering instruction. The declaration name
 * chooses a renderer type, the terms of its expression become named parameters, and the
 * instruction is registered on the parse result either for the node or for one of its attributes.
 * Several cases also capture the node's current text, inner HTML or attribute value at parse time
 * as original-text or original-value. For a name it does not know, Handle registers nothing and
 * returns false.
 */
using System.Linq;
using HtmlAgilityPack;
using BoneSoft.CSS;
using Prilavik.Bellevue.Rendering;

namespace Prilavik.Bellevue.Parsing
{
    public class DeclarationHandler
    {
        public bool Handle(HtmlNode node, ElementDeclaration declr, ParsedViewBase parseResult)
        {
            var instr = new Rendering.RenderingInstruction(declr);

            switch (instr.DeclarationName)
            {
                case "apply-template":
                    instr.SetRenderer(typeof(Renderers.General.ApplyTemplate));
                    // Both parameters come from the same expression by term index: the first term
                    // is the value and the second the template id.
                    instr.AddParameter("value", declr.Expression, 0);
                    instr.AddParameter("template-id", declr.Expression, 1);
                    parseResult.AddRendering(node, instr);
                    return true;

                case "debugger":
                    instr.SetRenderer(typeof(Renderers.Infra.PrintDebugger));
                    parseResult.AddRendering(node, instr);
                    return true;

                case "text":
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    instr.AddParameter("value", declr.Expression, 0);
                    parseResult.AddRendering(node, instr);
                    return true;

                case "text-replace":
                    instr.SetRenderer(typeof(Renderers.General.TextReplace));
                    // The replace-text is term 0 and the value term 1, while the node's text at
                    // parse time is kept as original-text.
                    instr.AddParameter("replace-text", declr.Expression, 0);
                    instr.AddParameter("value", declr.Expression, 1);
                    instr.AddParameter("original-text", node.InnerText);
                    parseResult.AddRendering(node, instr);
                    return true;

                case "text-format":
                    instr.SetRenderer(typeof(Renderers.General.TextFormat));
                    instr.AddParameter("value", declr.Expression, 0);

                    // A second term supplies the format string. Otherwise the node's own text
                    // becomes the format.
                    if (declr.Expression.Terms.Count > 1)
                        instr.AddParameter("format-text", declr.Expression, 1);
                    else instr.AddParameter("format-text", node.InnerText);

                    parseResult.AddRendering(node, instr);
                    return true;

                case "html":
                    // html reuses the Text renderer and differs from text only by the noEncoding
                    // parameter set to the string "true".
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    instr.AddParameter("value", declr.Expression, 0);
                    instr.AddParameter("noEncoding", "true");
                    parseResult.AddRendering(node, instr);
                    return true;

                case "render-control":
                    instr.SetRenderer(typeof(Renderers.General.RenderControl));
                    instr.AddParameter("value", declr.Expression, 0);
                    parseResult.AddRendering(node, instr);
                    return true;

                case "action-link":
                    instr.SetRenderer(typeof(Renderers.MvcHtmlHelper));
                    // Each term becomes parameter0, parameter1 and so on. MvcHtmlHelper collects
                    // them by that prefix and accepts only two or three of them.
                    for (int i = 0; i < declr.Expression.Terms.Count; ++i)
                    {
                        instr.AddParameter("parameter" + i, declr.Expression, i);
                    }

                    parseResult.AddRendering(node, instr);
                    return true;

                case "placeholder-id":
                    instr.SetRenderer(typeof(Renderers.Infra.ContentPlaceholder));
                    instr.AddParameter("id", declr.Expression, 0);

                    // The inner HTML is kept as the default content, which ContentPlaceholder
                    // writes when the child view renders nothing for this id.
                    instr.AddParameter("original-value", node.InnerHtml);
                    parseResult.AddRendering(node, instr);
                    return true;

                case "attr":
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    // The first term names the attribute and the second gives the value. The
                    // attribute's current value, or "" if it is missing, becomes original-value.
                    // The instruction is registered under that attribute's name.
                    string attrName = declr.Expression.Terms[0].Value;
                    instr.AddParameter("attr-name", attrName);
                    instr.AddParameter("original-value", node.GetAttributeValue(attrName, ""));
                    instr.AddParameter("value", declr.Expression, 1);
                    parseResult.AddRendering(attrName, node, instr);
                    return true;

                case "style":
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    instr.AddParameter("attr-name", "style");

                    string style = node.GetAttributeValue("style", "");
                    // A separator is added only when a style already exists. With Append,
                    // 'color:red' becomes 'color:red;'; with Insert, it becomes ';color:red'.
                    if (style != "")
                    {
                        if (instr.Position == RelativePosition.Append)
                            style += ";";
                        if (instr.Position == RelativePosition.Insert)
                            style = ";" + style;
                    }

                    instr.AddParameter("original-value", style);

                    instr.AddParameter("value", declr.Expression, 0);
                    parseResult.AddRendering("style", node, instr);
                    return true;

                case "class":
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    instr.AddParameter("attr-name", "class");

                    string classname = node.GetAttributeValue("class", "");
                    // Works like style but uses a space, so 'a' becomes 'a ' for Append and ' a'
                    // for Insert. An empty class gets no separator.
                    if (classname != "")
                    {
                        if (instr.Position == RelativePosition.Append)
                            classname += " ";
                        if (instr.Position == RelativePosition.Insert)
                            classname = " " + classname;
                    }

                    instr.AddParameter("original-value", classname);
                    
                    instr.AddParameter("value", declr.Expression, 0);
                    parseResult.AddRendering("class", node, instr);
                    return true;

                case "value":
                    instr.SetRenderer(typeof(Renderers.General.Text));
                    instr.AddParameter("attr-name", "value");
                    instr.AddParameter("original-value", node.GetAttributeValue("value", ""));                  
                    instr.AddParameter("value", declr.Expression, 0);
                    parseResult.AddRendering("value", node, instr);
                    return true;

                case "checked":
                    // checked has its own renderer and, unlike the other attribute cases, stores
                    // no original value.
                    instr.SetRenderer(typeof(Renderers.General.Checked));
                    instr.AddParameter("value", declr.Expression, 0);

                    parseResult.AddRendering("checked", node, instr);
                    return true;
            }

            return false;
        }
    }
}
