/*
 * Serves the home and about pages; Index puts a welcome message in ViewData, and About returns its
 * view with no data.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Prilavik.Bellevue.DemoWeb.Controllers
{
    [HandleError]
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewData["Message"] = "Welcome to Bellevue demo!";

            return View();
        }

        public ActionResult About()
        {
            return View();
        }
    }
}
