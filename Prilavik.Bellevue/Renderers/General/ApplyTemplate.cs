/*
 * Renders a list by cycling through a template's root nodes, pairing each node in turn with the
 * next list item and its running index. For a two-node template and three items, the first node
 * renders items 0 and 2, and the second node renders item 1.
 */
using System.Collections.Generic;
using Prilavik.Bellevue.Parsing;
using Prilavik.Bellevue.Rendering;
using System.Collections;

using HtmlAgilityPack;

namespace Prilavik.Bellevue.Renderers.General
{
  public class ApplyTemplate : INodeRenderer
  {
    public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
    {
      var id = data.GetValue(parameters["template-id"]);
      var template = renderContext.Templates.GetTemplate(id);
      if (template == null)
      {
        renderContext.Debugger.AddWarning("Template [" + id + "] not found in <addon:apply-template>.");
        return;
      }
      // Without this return, the while loop would never end, because an empty foreach never
      // reaches MoveNext and so never sets atEndOfList.
      if (template.Count == 0) return;

      IEnumerable list = data.GetEnumerable(parameters["value"]);
      if (list == null) return;

      IEnumerator iter = list.GetEnumerator();

      int index = -1;

      bool atEndOfList = false;
      while (!atEndOfList)
      {
        foreach (var node in template)
        {
          if (!iter.MoveNext())
          {
            atEndOfList = true;
            break;
          }
          index++;
          HtmlRenderer.RenderNode(node, data.GetItemContext(iter.Current, index), renderContext);
        }
      }
    }
  }
}
