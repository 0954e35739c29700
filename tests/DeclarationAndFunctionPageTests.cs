/*
 * Fetches the declaration, position, function and comparison demo pages from the shared site and
 * checks exact fragments of their HTML. The spanText helper pulls the text of a span with a given
 * id so that values can be compared with each other. Most expectations include the applyrules
 * numbers the renderer writes, so changing the order of rules in these views changes the expected
 * strings.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// xUnit gives every class in the "site" collection the same SiteFixture and runs those classes
    /// one at a time.
    /// </summary>
    [Collection("site")]
    public class DeclarationAndFunctionPageTests
    {
        private readonly SiteFixture site;

        public DeclarationAndFunctionPageTests(SiteFixture site)
        {
            this.site = site;
        }

        private static string spanText(string html, string id)
        {
            // This only matches a span whose id is its last attribute and whose text holds no
            // tags. Without a match, Groups[1].Value is "", so the comparison fails instead of
            // throwing.
            return Regex.Match(html, "id=\"" + id + "\">([^<]*)</span>").Groups[1].Value;
        }

        [Fact]
        public void Demo4ShowsEachDeclaration()
        {
            var html = site.Get("/Demo/Demo4_Declarations");
            // The page's date is read from the input's value, and every other check is built from
            // it, so the test does not depend on the clock.
            string date = Regex.Match(html, "id=\"value\" type=\"text\" value=\"([^\"]+)\"").Groups[1].Value;
            var parsed = DateTime.Parse(date);

            // text writes its value HTML-encoded, while html writes it as markup.
            Assert.Contains("id=\"text\">&lt;b&gt;text&lt;/b&gt; is encoded</span>", html);
            Assert.Contains("id=\"html\"><b>html</b> is written as markup</span>", html);
            Assert.Equal(parsed.ToString("yyyy-MM-dd"), spanText(html, "text-format"));
            Assert.Equal("Year " + parsed.Year, spanText(html, "text-format-own"));
            Assert.Equal("The date is " + date + ".", spanText(html, "text-replace"));
            Assert.Contains("id=\"attr\" title=\"" + date + "\">", html);
            Assert.Contains("id=\"style\" style=\"color: red\">", html);
            Assert.Contains("id=\"class\" class=\"highlighted\">", html);
            Assert.Contains("id=\"checked-yes\" type=\"checkbox\" checked=\"checked\">", html);
            // A false checked value leaves the attribute out entirely.
            Assert.Contains("id=\"checked-no\" type=\"checkbox\">", html);
            Assert.Contains("id=\"render-control\"><span class=\"date-info\">The partial view DateInfo shows the date: <b applyrules=\"0\">" + date + "</b>", html);
            Assert.Contains("id=\"debugger\"><style type=\"text/css\">", html);
            Assert.Contains("id=\"if\">This rule applies: the view data holds a date.</span>", html);
            SiteFixture.AssertBellevueDebugger(html);
        }

        [Fact]
        public void Demo5WritesEachPositionInItsPlace()
        {
            var html = site.Get("/Demo/Demo5_RelativePosition");

            // inner replaces the content. outer replaces the whole element, so applyrules 1 is
            // absent. add appends inside, and insert prepends inside. before and after write
            // outside the element.
            Assert.Contains("<div><b applyrules=\"0\" id=\"inner\">NEW</b></div>", html);
            Assert.Contains("<div>NEW</div>", html);
            Assert.Contains("<div><b applyrules=\"2\" id=\"add\">originalNEW</b></div>", html);
            Assert.Contains("<div><b applyrules=\"3\" id=\"insert\">NEWoriginal</b></div>", html);
            Assert.Contains("<div>NEW<b applyrules=\"4\" id=\"before\">original</b></div>", html);
            Assert.Contains("<div><b applyrules=\"5\" id=\"after\">original</b>NEW</div>", html);
            Assert.Contains("<b applyrules=\"6\" id=\"class-add\" class=\"original added\">", html);
            Assert.Contains("<b applyrules=\"7\" id=\"style-insert\" style=\"font-weight: bold;color: blue\">", html);
        }

        [Fact]
        public void FunctionsListsEveryFunctionWithItsParameters()
        {
            var html = site.Get("/Demo/Functions");

            // The count shown must equal the 18 names listed below.
            Assert.Equal("18", spanText(html, "count"));
            foreach (var name in new[] { "concat", "true", "false", "null", "isnull", "if", "index", "data", "model",
                "item", "join", "first", "last", "rest", "trunc", "strip", "length", "get" })
            {
                Assert.Contains("class=\"name\">" + name + "</b>(", html);
            }
            // Each rule's applyrules number is its place in that view's rule list, which is why
            // the parameter spans carry 0 to 4 and the get row carries 8.
            Assert.Contains("class=\"name\">get</b>(<span applyrules=\"8\" class=\"parameters\">object, path</span>) returns", html);
            Assert.Contains("<b applyrules=\"0\" class=\"param-name\">separator</b> (<i applyrules=\"1\" class=\"param-type\">string</i>, "
                + "<span applyrules=\"2\" class=\"param-optional\">optional</span>, default <span applyrules=\"3\" class=\"param-default\">, </span>): "
                + "<span applyrules=\"4\" class=\"param-description\">The text between two items.</span>", html);
        }

        [Fact]
        public void STComparisonTellsTheModelFromTheDictionary()
        {
            var html = site.Get("/Demo/STComparison");

            Assert.StartsWith("Model time: ", spanText(html, "model-time"));
            Assert.StartsWith("ViewData dict. time: ", spanText(html, "dict-time"));
            // named-time must equal whichever time time-prop-name names: model-time when it says
            // ControllerTime, otherwise dict-time.
            string named = spanText(html, "time-prop-name") == "ControllerTime" ? "model-time" : "dict-time";
            Assert.Equal(spanText(html, named), spanText(html, "named-time"));
            Assert.Equal("Widget", spanText(html, "dict-product"));
            Assert.Equal("Gadget", spanText(html, "model-product"));
            Assert.Equal("99.99", spanText(html, "model-price"));

            // In this list, the row for an empty product shows "(no product)", a price of "-" and
            // an empty mark.
            Assert.Contains("<span applyrules=\"1\" class=\"index\">2</span>. <span applyrules=\"2\" class=\"name\">Widget</span>, "
                + "price <span applyrules=\"3\" class=\"price\">105.05</span> <i applyrules=\"0\" class=\"mark\">has a name</i>", html);
            Assert.Contains("<span applyrules=\"1\" class=\"index\">3</span>. <span applyrules=\"2\" class=\"name\">(no product)</span>, "
                + "price <span applyrules=\"3\" class=\"price\">-</span> <i applyrules=\"0\" class=\"mark\"></i>", html);

            // The product list has five entries, with an empty one between Widget and Gizmo.
            // length counts it, rest and trunc keep it as an empty item, and the names span leaves
            // it out.
            Assert.Equal("Gadget, Widget, Gizmo, Foobar", spanText(html, "names"));
            Assert.Equal("Gadget", spanText(html, "first"));
            Assert.Equal("Foobar", spanText(html, "last"));
            Assert.Equal("Widget, , Gizmo, Foobar", spanText(html, "rest"));
            Assert.Equal("Gadget, Widget, , Gizmo", spanText(html, "trunc"));
            Assert.Equal("5", spanText(html, "length"));
            Assert.Equal("Gadget and Foobar", spanText(html, "concat"));
        }
    }
}
