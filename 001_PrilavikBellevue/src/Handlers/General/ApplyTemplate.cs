using System.Collections.Generic;
using System.Collections;
using Prilavik.Bellevue.Parsing.Infrastructure;
using Prilavik.Bellevue.Rendering;
using Prilavik.Bellevue.Components.Infrastructure;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// Client has used a bellevue template using the @template directive, and said to apply this template.
    /// If no foreach function param is supplied, it is applied to item itself, othwerise it is applied to a
    /// list of items.
    /// The template function can also pick a named partial view that defines its own data and ui representation
    /// of the items, like a list view or similar.
    /// </summary>
    public class ApplyTemplate : INodeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
        {

            // the @forEach function parameter
            string templateName = data.GetValue(parameters["templateName"]);

            var template = renderContext.ViewParseResult.Templates.GetTemplate(templateName);

            if (template == null)
            {
                renderContext.Debugger.AddWarning("Template [" + templateName + "] not found in <addon:apply-template>.");
                return;
            }

            var foreachPath = parameters["foreach"];
            if (foreachPath == null) // render single item
            {
                RenderTemplate(renderContext, template, data);
            }
            else // collection is optional; allows using it to control view switch
            {
				IEnumerable collection = data.GetEnumerable(foreachPath);
				if (collection == null)
					return;

                const int maxItems = 40; // we can also have gridviews and such, but to be able to read page source, trim this.

                int i = 0;
                foreach (var item in collection)
                {
                    var itemData = data.GetItemContext(item, i);
                    RenderTemplate(renderContext, template, itemData);
                    if (i++ > maxItems)
                    {
                        renderContext.Debugger.AddWarning("Maximum item count reached in <addon:apply-template>.");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// You can define foreach usage in place and it will be run in this temporary view.
        /// </summary>
        public void RenderTemplate(ViewRenderingContext renderContext, ParsedTemplate template, DataContext data)
        {
            renderContext.Renderer.RenderView(renderContext.ViewParseResult, template.Doc.DocumentNode, renderContext, data.ViewData);
        }
    }
}
