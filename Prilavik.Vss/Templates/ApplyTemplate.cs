/*
 * Renders a named template against the items of a data sequence, binding each rendered node to an
 * item-level DataContext.
 */
using System;
using System.Collections;

namespace Prilavik.Vss.Renderers.General
{
	public class ApplyTemplate : INodeRenderer
	{
        public void RenderNode(String[] parameters, DataContext data, ViewRenderingContext renderContext)
        {
            // Parameter 1 is the template id and parameter 0 the data expression; both must be
            // present or the array read throws.
            var templateNodes = renderContext.Templates.GetTemplate(parameters[1]);
            IEnumerable dataEnumeration = data.GetEnumerable(parameters[0]);

            if (dataEnumeration == null || templateNodes == null || templateNodes.Count == 0) return;

            var enumerator = dataEnumeration.GetEnumerator();
            bool atEnd = false;
            while (!atEnd)
            {
                // Every template child node takes its own item. With children [text, li, text] and
                // two items, the first text gets item 1, the li gets item 2, and the last text
                // ends the loop. An empty sequence ends on the first MoveNext with no output.
                foreach (var node in templateNodes)
                {
                    if (!enumerator.MoveNext())
                    {
                        atEnd = true;
                        break;
                    }
                    var itemData = data.GetItemContext(enumerator.Current);
                    HtmlRenderer.RenderNode(node, itemData, renderContext);
                }
            }
        }
    }
}
