/*
 * Registry that maps each renderer type's full name to one shared instance, kept separately for
 * node and attribute renderers. HtmlRenderer looks commands up here by the names
 * DeclarationHandler stored.
 */
using System;
using System.Collections.Generic;
using Prilavik.Vss.Renderers.General;

namespace Prilavik.Vss
{
    public class RendererFactory
    {
        private Dictionary<String, INodeRenderer> nodeRenderers
            = new Dictionary<string, INodeRenderer>();

        private Dictionary<String, IAttributeRenderer> attrRenderers
            = new Dictionary<string, IAttributeRenderer>();

        public RendererFactory()
        {
            add(new Text());
            add(new AppendText());
            add(new ApplyTemplate());
            // Fully qualified because an unqualified Debugger would bind to Prilavik.Vss.Debugger
            // in the enclosing namespace before the imported renderer type.
            add(new Prilavik.Vss.Renderers.General.Debugger());
            add(new Checked());
        }

        public INodeRenderer GetNodeRenderer(string type)
        {
            if (nodeRenderers.ContainsKey(type))
            {
                return nodeRenderers[type];
            }
            
            // Null means an unknown command; callers report it through the debugger instead of
            // throwing.
            return null;
        }

        public IAttributeRenderer GetAttributeRenderer(string type)
        {
            if (attrRenderers.ContainsKey(type))
            {
                return attrRenderers[type];
            }

            return null;
        }

        private void add(object renderer)
        {
            // A type implementing both interfaces, such as Text, lands in both maps. Adding a
            // second instance of one type throws, since Dictionary.Add rejects duplicate keys.
            if (renderer is IAttributeRenderer)
            {
                attrRenderers.Add(renderer.GetType().FullName, (IAttributeRenderer) renderer);
            }

            if (renderer is INodeRenderer)
            {
                nodeRenderers.Add(renderer.GetType().FullName, (INodeRenderer)renderer);
            }
        }
    }
}
