/*
 * Hands default-page requests to ASP.NET MVC: the path is rewritten to the application root,
 * MvcHttpHandler routes and runs it, then the original path is restored.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using System.Web;

namespace Prilavik.Bellevue.DemoWeb
{
    public partial class _Default : Page
    {
        public void Page_Load(object sender, EventArgs e)
        {
            string originalPath = Request.Path;
            HttpContext.Current.RewritePath(Request.ApplicationPath, false);
            IHttpHandler httpHandler = new MvcHttpHandler();
            httpHandler.ProcessRequest(HttpContext.Current);
            HttpContext.Current.RewritePath(originalPath, false);
        }
    }
}
