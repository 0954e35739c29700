using System;
using Prilavik.Bellevue.Rendering;
using System.Web;

namespace Prilavik.Bellevue.Renderers.General
{
    /// <summary>
    /// Say you need to write a \r\n in html, so you use this modifier to replace 
    /// parameter "replace-text" with value "value". non-encoded parameters can not 
    /// be placed literally, but must be based/derived on datacontext values.
    /// </summary>
    public class TextReplace : INodeRenderer
    {
        public void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext)
        {
            var value = data.GetValue(parameters["value"]);
            var search = data.GetValue(parameters["replace-text"]);
            var orig = parameters["original-text"].Value;

            // Search and replacement come from the data context, while the original text is used
            // as written. The result, replacement included, is HTML-encoded. A null or empty
            // search value makes Replace throw.
            var result = HttpUtility.HtmlEncode(orig.Replace(search, value));
            
            HtmlRenderer.Write(renderContext, result);
        }
    }
}
