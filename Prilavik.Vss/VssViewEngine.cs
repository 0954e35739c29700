/*
 * Registers file locations for VSS views and creates a VssView for whichever file ASP.NET MVC
 * locates. Each created view parses its file anew with a DeclarationHandler, which rewrites
 * declarations into render markers.
 */
using System.Web;
using System.Web.Mvc;

using Prilavik.Vss.Commands;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Vss
{
	public class VssViewEngine : VirtualPathProviderViewEngine
	{
		#region "Constructor"

		public VssViewEngine()
            : this("Views")
		{
		}

		public VssViewEngine(string viewsFolder)
		{
            // In these formats {0} is the view name and {1} the controller name. Full views are
            // .html or .htm files, and the controller folder is checked before Shared.
            this.ViewLocationFormats = new string[] { 
                "~/" + viewsFolder + "/{1}/{0}.html",
                "~/" + viewsFolder + "/Shared/{0}.html"
                , "~/" + viewsFolder + "/{1}/{0}.htm"
                , "~/" + viewsFolder + "/Shared/{0}.htm"
            };

            // Partial views may also be .vss files, and the list order decides which file wins
            // when several exist.
            this.PartialViewLocationFormats = new string[] { 
                "~/" + viewsFolder + "/{1}/{0}.vss",
                "~/" + viewsFolder + "/{1}/{0}.html",
                "~/" + viewsFolder + "/Shared/{0}.vss",
                "~/" + viewsFolder + "/Shared/{0}.html",
            };

            this.MasterLocationFormats = new string[] { 
                "~/" + viewsFolder + "/{1}/{0}.html",
                "~/" + viewsFolder + "/Shared/{0}.html",
                "~/" + viewsFolder + "/Masters/{0}.html"
            };
		}

		#endregion

		#region "View finding"

        protected override IView CreatePartialView(ControllerContext controllerContext, 
            string partialPath)
        {
            // MapPath turns the virtual path into a file path for the parser.
            return getView(controllerContext, controllerContext.HttpContext.Server.MapPath(partialPath), this);
        }

        protected override IView CreateView(ControllerContext controllerContext, 
            string viewPath, string masterPath)
        {
            return getView(controllerContext, controllerContext.HttpContext.Server.MapPath(viewPath), this);
        }

        private IView getView(ControllerContext controllerContext, string viewPath, IViewEngine engine)
        {
            ViewParser parser = new ViewParser();
            // Parsing happens for every view the engine creates, and the returned VssView holds
            // the result for its renders.
            ParseResult parseResult = parser.Parse(viewPath, new DeclarationHandler());
            
            return new VssView(parseResult);
        }

		#endregion
	}
}
