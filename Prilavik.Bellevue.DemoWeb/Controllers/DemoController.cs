/*
 * Serves the demo pages. Each action fills ViewData or builds a model from Product,
 * BellevueReference or STComparisonModel, then returns the view named after the action, with Demo3
 * optionally choosing a master page.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Prilavik.Bellevue.DemoWeb.Models;

namespace Prilavik.Bellevue.DemoWeb.Controllers
{
    [HandleError]
    public class DemoController : Controller
    {
        public ActionResult Demo1_Intro_WebForms()
        {
            Product.PopulateViewDataForDemo1(ViewData);
            return View();
        }

        public ActionResult Demo1_Intro_Bellevue()
        {
            Product.PopulateViewDataForDemo1(ViewData);
            return View();
        }

        /// <summary>
        /// Demo2 reuses the Demo1 data, so both demos show the same product fields.
        /// </summary>
        public ActionResult Demo2_Intro_WebForms()
        {
            Product.PopulateViewDataForDemo1(ViewData);
            return View();
        }

        public ActionResult Demo2_Intro_Bellevue()
        {
            Product.PopulateViewDataForDemo1(ViewData);
            return View();
        }

        public ActionResult Demo3_UseMaster(bool? useAnotherMaster)
        {
            ViewData["title"] = "Use Master Page demo";
            // The parameter is nullable so the query may omit it; only an explicit true switches
            // to Site_Master_Alternate, while null or false use the default view and master.
            if (useAnotherMaster == true)
            {
                return View("Demo3_UseMaster", "Site_Master_Alternate");
            }
            return View();
        }

        public ActionResult Demo4_Declarations()
        {
            ViewData["date"] = DateTime.Now;
            return View();
        }
        public ActionResult Demo5_RelativePosition()
        {
            return View();
        }

        public ActionResult Functions()
        {
            return View(BellevueReference.GetFunctions());
        }

        public ActionResult STComparison()
        {
            ViewData["ControllerDictTime"] = "ViewData dict. time: " + DateTime.Now;
            // Skip(1) takes the second array entry, Widget.
            ViewData["Product"] = Product.GetProducts().Skip(1).FirstOrDefault();
            // Next(2) returns 0 or 1, so each request picks one of the two time property names,
            // about half the time each.
            ViewData["TimePropName"] = (new Random().Next(2) == 0) ? "ControllerTime" : "ControllerDictTime";


            return View(STComparisonModel.Get());
        }
    }
}
