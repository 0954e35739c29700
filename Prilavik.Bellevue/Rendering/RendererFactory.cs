/*
 * Builds lookup tables of the available renderers, keyed by each renderer's full type name. Every
 * renderer is created once in the constructor and the same instance is returned for each lookup.
 */
using System.Collections.Generic;
using Prilavik.Bellevue.Renderers.General;

namespace Prilavik.Bellevue.Rendering
{
    /// <summary>
    /// Registers the available node and attribute renderers, keyed by their full type name.
    /// </summary>
    public class RendererFactory
    {
        private Dictionary<string, INodeRenderer> nodeRenderers = new Dictionary<string,INodeRenderer>();
        private Dictionary<string, IAttributeRenderer> attrRenderers = new Dictionary<string, IAttributeRenderer>();

        public RendererFactory()
        {
            Add(new Text());
            Add(new ApplyTemplate());
            Add(new RenderControl());
            Add(new Renderers.Infra.ContentPlaceholder());
            Add(new TextReplace());
            Add(new TextFormat());
            Add(new Checked());
            Add(new Renderers.Infra.PrintDebugger());
			Add(new Renderers.MvcHtmlHelper());
        }

        /// <summary>
        /// Returns null for a name that was never registered, so callers must handle a missing
        /// renderer.
        /// </summary>
        public INodeRenderer GetNodeRenderer(string type)
        {
            if (nodeRenderers.ContainsKey(type))
                return nodeRenderers[type];
            else
                return null;
        }

        public IAttributeRenderer GetAttributeRenderer(string type)
        {
            if (attrRenderers.ContainsKey(type))
                return attrRenderers[type];
            else
                return null;
        }

        /// <summary>
        /// A renderer goes into each table whose interface it implements, so Text is listed in
        /// both. Registering two renderers with the same type name in one table throws from
        /// Dictionary.Add.
        /// </summary>
        private void Add(object renderer)
        {
            if (renderer is IAttributeRenderer)
            {
                attrRenderers.Add(renderer.GetType().FullName, (IAttributeRenderer)renderer);
            }
            if (renderer is INodeRenderer)
            {
                nodeRenderers.Add(renderer.GetType().FullName, (INodeRenderer)renderer);
            }
        }
    }
}
