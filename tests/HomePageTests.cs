/*
 * Checks that "/", "/Home/Index" and "/Default.aspx" all render the same home page with its links
 * and the Bellevue debugger. It also checks that the About page is rendered by the Vss engine
 * instead.
 */
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class HomePageTests
    {
        private readonly SiteFixture site;

        public HomePageTests(SiteFixture site)
        {
            this.site = site;
        }

        private static void assertHomePage(string html)
        {
            Assert.Contains(">Welcome to Bellevue demo!</h1>", html);
            foreach (var action in new[] { "Demo1_Intro_WebForms", "Demo1_Intro_Bellevue", "Demo2_Intro_WebForms", "Demo2_Intro_Bellevue",
                "Demo3_UseMaster", "Demo4_Declarations", "Demo5_RelativePosition", "Functions", "STComparison" })
            {
                Assert.Contains("<a href=\"/Demo/" + action + "\">", html);
            }
            Assert.Contains("<a href=\"/Home/About\">About this demo (a Vss view)</a>", html);
            // The text/bellevue script block must not reach the browser.
            Assert.DoesNotContain("text/bellevue", html);
            SiteFixture.AssertBellevueDebugger(html);
        }

        [Fact]
        public void HomePageShowsTheMessageAndLinks()
        {
            assertHomePage(site.Get("/"));
            assertHomePage(site.Get("/Home/Index"));
        }

        [Fact]
        public void DefaultAspxShowsTheHomePage()
        {
            assertHomePage(site.Get("/Default.aspx"));
        }

        [Fact]
        public void AboutIsAVssView()
        {
            var html = site.Get("/Home/About");

            // The About page's values come from Vss rules, so each expected fragment pins both the
            // value and the rule number.
            Assert.Contains("<h1 applyrules=\"2\">About the Bellevue demo</h1>", html);
            Assert.Contains("title=\"About - rendered by Vss\"", html);
            Assert.Contains("id=\"engine\" type=\"text\" value=\"Vss\">", html);
            Assert.Contains("id=\"renders-html\" type=\"checkbox\" checked=\"checked\">", html);
            Assert.Contains("id=\"renders-pdf\" type=\"checkbox\">", html);
            Assert.Contains("<li>The literal value 'Vss' has <span applyrules=\"0\" class=\"length\">3</span> letters.</li>", html);
            Assert.Contains("style=\"color: green;font-style: italic\"", html);
            Assert.Contains("<h5>Summary</h5>\n<ul><li>Errors: 0</li><li>Warnings: 0</li>", html);
            // The page must end with the closing tags, with nothing such as a debugger written
            // after them.
            Assert.EndsWith("</div>\n</body>\n</html>\n", html);
            Assert.DoesNotContain("Bellevue debugger", html);
        }
    }
}
