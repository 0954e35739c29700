/*
 * Compares the WebForms and Bellevue versions of the first two product demos, which must show the
 * same product data. It then checks that the master-page demo renders the view into either master,
 * chosen by a query parameter. Expected strings include the applyrules numbers and the exact
 * whitespace each engine writes, so edits to these views or their rules change the assertions.
 */
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class IntroAndMasterPageTests
    {
        private readonly SiteFixture site;

        public IntroAndMasterPageTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// These fragments must appear in both the WebForms and the Bellevue output of a demo.
        /// </summary>
        private static void assertProductData(string html)
        {
            Assert.Contains(">Gadget</h1>", html);
            Assert.Contains("class=\"description\">A gadget is a small technological object", html);
            Assert.Contains(">99.99</span></p>", html);
        }

        [Fact]
        public void Demo1WebFormsShowsTheProduct()
        {
            var html = site.Get("/Demo/Demo1_Intro_WebForms");

            assertProductData(html);
            // WebForms writes a newline between items. The Bellevue version writes none, and each
            // item carries the template's applyrules 0.
            Assert.Contains("<li>Gadget</li>\n<li>Widget</li>\n<li>Gizmo</li>\n<li>Foobar</li>", html);
        }

        [Fact]
        public void Demo1BellevueShowsTheProduct()
        {
            var html = site.Get("/Demo/Demo1_Intro_Bellevue");

            assertProductData(html);
            Assert.Contains("<ul applyrules=\"4\"><li applyrules=\"0\">Gadget</li><li applyrules=\"0\">Widget</li>"
                + "<li applyrules=\"0\">Gizmo</li><li applyrules=\"0\">Foobar</li></ul>", html);
            SiteFixture.AssertBellevueDebugger(html);
        }

        [Fact]
        public void Demo2WebFormsShowsTheProduct()
        {
            var html = site.Get("/Demo/Demo2_Intro_WebForms");

            assertProductData(html);
            Assert.Contains("<span class=\"count\">4</span> products: <span class=\"names\">Gadget, Widget, Gizmo, Foobar</span>", html);
            Assert.Contains("<li class=\"even\"><span class=\"number\">4</span>. <span class=\"name\">Foobar</span></li>", html);
        }

        [Fact]
        public void Demo2BellevueAppliesTheIncludedRules()
        {
            var html = site.Get("/Demo/Demo2_Intro_Bellevue");

            assertProductData(html);
            // The included rules are also shown as page text, so their quotes appear encoded as
            // &quot;.
            Assert.Contains(".price span { text-format: data(Price), &quot;{0:0.00}&quot; }", html);
            Assert.Contains("<span applyrules=\"8\" class=\"count\">4</span> products: "
                + "<span applyrules=\"7\" class=\"names\">Gadget, Widget, Gizmo, Foobar</span>", html);
            // Rows alternate odd and even, and the rule numbers on their spans alternate with
            // them, 0/2 for odd rows and 1/3 for even. The numbering runs 1 to 4.
            Assert.Contains("<ul applyrules=\"9\" class=\"rows\">"
                + "<li class=\"odd\"><span applyrules=\"0\" class=\"number\">1</span>. <span applyrules=\"2\" class=\"name\">Gadget</span></li>"
                + "<li class=\"even\"><span applyrules=\"1\" class=\"number\">2</span>. <span applyrules=\"3\" class=\"name\">Widget</span></li>"
                + "<li class=\"odd\"><span applyrules=\"0\" class=\"number\">3</span>. <span applyrules=\"2\" class=\"name\">Gizmo</span></li>"
                + "<li class=\"even\"><span applyrules=\"1\" class=\"number\">4</span>. <span applyrules=\"3\" class=\"name\">Foobar</span></li></ul>", html);
            // The summary spans keep an empty class attribute.
            Assert.Contains("<li><span class=\"\">Errors: 0</span></li><li><span class=\"\">Warnings: 0</span></li>", html);
        }

        [Fact]
        public void Demo3RendersTheViewInEachMaster()
        {
            // Both masters must embed this same view content in their main placeholder.
            const string content = "<p class=\"from-view\">This paragraph comes from the view Demo3_UseMaster";

            var html = site.Get("/Demo/Demo3_UseMaster");
            Assert.Contains("<title applyrules=\"0\">Use Master Page demo</title>", html);
            Assert.Contains("<h1 applyrules=\"1\">Use Master Page demo</h1>", html);
            Assert.Contains("<div applyrules=\"2\" id=\"main\">\n        " + content, html);
            Assert.Contains("<div applyrules=\"3\" id=\"sidebar\">Sidebar of Site_Master: the view leaves this placeholder unfilled.</div>", html);
            Assert.Contains("Rendered in Site_Master.", html);
            SiteFixture.AssertBellevueDebugger(html);

            // useAnotherMaster=true switches the master to Site_Master_Alternate, which has an h2
            // title and a links placeholder in place of the sidebar.
            html = site.Get("/Demo/Demo3_UseMaster?useAnotherMaster=true");
            Assert.Contains("<h2 applyrules=\"1\">Use Master Page demo</h2>", html);
            Assert.Contains("<div applyrules=\"2\" id=\"main\">\n        " + content, html);
            Assert.Contains("<div applyrules=\"3\" id=\"links\">Links of Site_Master_Alternate: the view leaves this placeholder unfilled.</div>", html);
            Assert.Contains("Rendered in Site_Master_Alternate.", html);
            // "Site_Master_Alternate." does not contain "Site_Master.", because an underscore
            // follows "Site_Master" there, so this finds only text from the default master.
            Assert.DoesNotContain("Site_Master.", html);
        }
    }
}
