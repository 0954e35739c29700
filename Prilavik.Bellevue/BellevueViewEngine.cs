/*
 * Locates Bellevue template files under ~/Views and turns them into views by parsing them with
 * ViewParser. The base VirtualPathProviderViewEngine searches the view, partial and master
 * location formats and calls CreateView or CreatePartialView with the virtual path it found. Views
 * later call GetMasterPage to fetch and parse their master, and GetIncludeFileText reads include
 * files. Both go through GetAbsolutePath, which resolves a name against a list of formats and maps
 * the result to a physical path.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Globalization;
using System.Web.Hosting;
using Prilavik.Bellevue.Parsing;
using System.IO;

namespace Prilavik.Bellevue
{
    public class BellevueViewEngine : VirtualPathProviderViewEngine
    {
        public BellevueViewEngine()
        {
            // Include files are resolved only through GetAbsolutePath, where {0} is the file name
            // and {1} the controller name.
            this.IncludeFileLocationFormats = new string[]
        	{
        		"~/Views/{1}/{0}.bvue",
        		"~/Views/Shared/{0}.bvue",
        	};

            this.ViewLocationFormats = new string[]
        	{
        		"~/Views/{1}/{0}.html",
        		"~/Views/Shared/{0}.html",
                "~/Views/{1}/{0}.htm",
        		"~/Views/Shared/{0}.htm",
        	};

            this.PartialViewLocationFormats = new[] 
        	{
        		"~/Views/{1}/{0}.html", "~/Views/Shared/{0}.html"
        	};

            // Unlike views and partials, masters are also searched for in a Masters folder.
            this.MasterLocationFormats = new[] 
        	{
        		"~/Views/{1}/{0}.html", "~/Views/Shared/{0}.html", "~/Views/Masters/{0}.html"
        	};

            // By default, debugger HTML is appended to every full view rendered through this
            // engine.
            ShowDebugger = true;
        }

        public bool ShowDebugger { get; set; }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            // MVC passes a virtual path, so it is mapped to a physical file path before being
            // given to the parser.
            var vp = new ViewParser(controllerContext, this, controllerContext.HttpContext.Server.MapPath(partialPath));
            ParsedPartialView parseResult = vp.ParsePartial();

            return new BellevueView(parseResult, null, this);
        }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            var vp = new ViewParser(controllerContext, this, controllerContext.HttpContext.Server.MapPath(viewPath));
            ParsedView parseResult = vp.ParseView();

            return new BellevueView(parseResult, masterPath, this);
        }

        public ParsedMasterPage GetMasterPage(ControllerContext controllerContext, string name)
        {
            // A master is looked up here by name, so a missing master throws
            // InvalidOperationException listing the searched paths.
            var masterPath = GetAbsolutePath(controllerContext, name, this.MasterLocationFormats, this.VirtualPathProvider);
            var vp = new ViewParser(controllerContext, this, masterPath);
            return vp.ParseMaster();
        }

        public string[] IncludeFileLocationFormats { get; set; }

        public string GetIncludeFileText(ControllerContext controllerContext, string includeFileName)
        {
            var fileName = GetAbsolutePath(controllerContext, includeFileName, this.IncludeFileLocationFormats, this.VirtualPathProvider);

            return System.IO.File.ReadAllText(fileName);
        }

        /// <summary>
        /// A name starting with ~ or / is checked as given. Any other name is expanded through each
        /// format in order, and the first that exists wins. For example, 'menu.bvue' under
        /// controller 'Home' loses its extension, and then ~/Views/Home/menu.bvue and
        /// ~/Views/Shared/menu.bvue are checked in turn.
        /// </summary>
        public static string GetAbsolutePath(ControllerContext controllerContext, string fileName, string[] fileNameFormats, VirtualPathProvider virtualPathProvider)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (controllerContext == null)
            {
                throw new ArgumentNullException("controllerContext");
            }

            // The array is sized to the number of formats. Slots after a match stay null, but the
            // array is read only when nothing matched.
            string[] searchedLocations = new string[fileNameFormats.Length];
            string path = null;

            if (fileName.StartsWith("~") || fileName.StartsWith("/"))
            {
                if (virtualPathProvider.FileExists(fileName))
                    path = fileName;
                else
                    searchedLocations = new string[] { fileName };
            }
            else
            {
                string controllerName = controllerContext.RouteData.GetRequiredString("controller");
                // A .bvue extension, in any letter case, is removed because the include formats
                // append it again.
                if (fileName.ToLower().EndsWith(".bvue"))
                    fileName = fileName.Substring(0, fileName.Length - 5);

                for (int i = 0; i < fileNameFormats.Length; i++)
                {
                    string virtualPath = string.Format(CultureInfo.InvariantCulture, fileNameFormats[i], fileName, controllerName);
                    if (virtualPathProvider.FileExists(virtualPath))
                    {
                        path = virtualPath;
                        break;
                    }
                    searchedLocations[i] = virtualPath;
                }
            }
            if (path == null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string location in searchedLocations)
                {
                    builder.AppendLine();
                    builder.Append(location);
                }
                // The message puts each searched path on its own line after the file name.
                throw new InvalidOperationException(string.Format("The file '{0}' could not be found. The following locations were searched:{1}", fileName, builder));
            }
            // The caller receives a physical file path, not the virtual one.
            return controllerContext.HttpContext.Server.MapPath(path);
        }
    }
}
