/*
 * Configures the MVC application at startup: it maps URLs to controllers and actions, then adds
 * the Bellevue view engine and a Vss view engine over VssViews to the engines MVC already holds.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Prilavik.Vss;

namespace Prilavik.Bellevue.DemoWeb
{
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // With every part defaulted, the path "/" reaches HomeController's Index with an empty
            // id.
            routes.MapRoute(
                "Default",                                              // Route name
                "{controller}/{action}/{id}",                           // URL with parameters
                new { controller = "Home", action = "Index", id = "" }  // Parameter defaults
            );
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);

            ViewEngines.Engines.Add(new BellevueViewEngine());

            // the Vss library's example: it serves the views under ~/VssViews
            ViewEngines.Engines.Add(new VssViewEngine("VssViews"));
        }
    }
}
