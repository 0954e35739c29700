/*
 * Groups the rendering instructions found at one index of the context's Instructions, alongside an
 * original text.
 */
using System.Collections.Generic;

using System.Web.Mvc;
using Prilavik.Bellevue.Renderers.General;

namespace Prilavik.Bellevue.Rendering
{
    public class RenderingInstructions : List<RenderingInstruction>
    {
        public string OriginalText { get; set; }
    }
}
