/*
 * Checks what ViewParser makes of a page holding a text/bellevue script. The parse helper writes
 * the HTML to a temporary file, parses it, and deletes the file in a finally block even when
 * parsing throws. The tests cover three things: where rules leave their markers in the document,
 * how a template pulls its matched elements out of the page, and which problems are reported as
 * warnings.
 */
using System;
using System.IO;
using System.Linq;
using Prilavik.Bellevue.Parsing;
using Fizzler.Systems.HtmlAgilityPack;
using Xunit;

namespace BackEnd.Tests
{
    public class BellevueParsingTests
    {
        internal static ParsedView parse(string html)
        {
            // A fresh GUID name gives each call its own file, because ViewParser reads the view
            // from a path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            File.WriteAllText(path, html);
            try
            {
                return new ViewParser(null, null, path).ParseView();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RulesReachTheElementsThatTheySelect()
        {
            var view = parse(@"<html><body><h1 id=""title"">Title</h1><p class=""a b"">P</p><div><span>S</span></div>
<script type=""text/bellevue"">
  #title { text: data(Message); }
  p.b, div > span { class-add: ""x""; }
</script></body></html>");

            var root = view.Html.DocumentNode;
            Assert.Null(root.QuerySelector("script"));
            // The text rule on #title replaces the element's content with a marker that points at
            // rendering instruction 0.
            Assert.Equal("<bellevuemarker renderinginstructions=\"0\"></bellevuemarker>", root.QuerySelector("#title").InnerHtml);
            // The class attribute is replaced by "#n#", pointing at entry n of
            // ElementDeclarations. The comma group in "p.b, div > span" yields two entries, 1 and
            // 2, which is why three declaration names are listed.
            Assert.Equal("#1#", root.QuerySelector("p").GetAttributeValue("class", ""));
            Assert.Equal("#2#", root.QuerySelector("span").GetAttributeValue("class", ""));
            Assert.Equal(new[] { "text", "class-add", "class-add" }, view.ElementDeclarations.Select(d => d.Single().Name));
            Assert.Empty(view.Warnings);
        }

        [Fact]
        public void TemplateMovesTheMatchedElementsIntoTheContainer()
        {
            var view = parse(@"<ul><li>one</li><li>two</li></ul>
<script type=""text/bellevue"">
  ul { apply-template: data(Names) row; }
  @template row ""ul li"" { li { text: item(); } }
</script>");

            var template = view.Templates.GetTemplate("row");
            Assert.Equal(2, template.Count);
            Assert.All(template, li => Assert.Equal("li", li.Name));
            // The template's li elements leave the page and are held by the template, both marked
            // with renderingInstructions.
            Assert.Null(view.Html.DocumentNode.QuerySelector("li"));
            Assert.Equal(2, view.Templates.QuerySelectorAll("*[renderingInstructions]").Count());
        }

        [Fact]
        public void UnmatchedSelectorsAndUnknownDeclarationsAreWarnings()
        {
            var view = parse(@"<p>x</p>
<script type=""text/bellevue"">
  .missing { text: ""x""; }
  p { x: 1; }
  @unknown a;
</script>");

            // The expected order is directive, then selector, then declaration, although the
            // script lists @unknown last.
            Assert.Equal(new[]
            {
                "Directive '@unknown' not found.",
                "Selector matches no elements: .missing",
                "Command 'x' not found at parse time."
            }, view.Warnings);
        }
    }
}
