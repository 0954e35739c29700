using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using Prilavik.Bellevue;
using Xunit;

namespace BackEnd.Tests
{
    public class BellevueRenderingTests
    {
        private class LocalRequest : HttpRequestBase
        {
            /// <summary>
            /// HttpContextBase and HttpRequestBase throw NotImplementedException from members left
            /// unoverridden, so rendering here may read only IsLocal, Timestamp and Request.
            /// </summary>
            public override bool IsLocal { get { return true; } }
        }

        private class Http : HttpContextBase
        {
            public override HttpRequestBase Request { get { return new LocalRequest(); } }
            public override DateTime Timestamp { get { return DateTime.Now; } }
        }

        public class Link
        {
            public Link Next { get; set; }
        }

        /// <summary>Parses the view and renders it as BellevueView does for a request, with the debugger.</summary>
        private static string render(string html, ViewDataDictionary viewData)
        {
            var writer = new StringWriter();
            var viewContext = new ViewContext { HttpContext = new Http(), ViewData = viewData };
            new BellevueView(BellevueParsingTests.parse(html), null, new BellevueViewEngine()).Render(viewContext, writer);
            return writer.ToString();
        }

        [Fact]
        public void AttributesKeepPlainHashValuesAndEncodeDataOutsideTheirValue()
        {
            var viewData = new ViewDataDictionary();
            viewData["V"] = "<i>";
            var html = render(@"<a id=""a"" href=""#"" title=""t"">top</a><b title=""#x#"">b</b>
<script type=""text/bellevue"">
  #a { attr-after: title data(V); }
  b { attr-before: title data(V); }
</script>", viewData);

            // Expected output: each element gets applyrules first, and the encoded value is
            // written after the title attribute (attr-after) or before it (attr-before), outside
            // any quotes. The plain values "#" and "#x#" stay as written.
            Assert.StartsWith("<a applyrules=\"0\" id=\"a\" href=\"#\" title=\"t\"&lt;i&gt;>top</a>"
                + "<b applyrules=\"1\"&lt;i&gt; title=\"#x#\">b</b>", html);
        }

        [Fact]
        public void DebuggerShowsAModelThatRefersBackToItself()
        {
            var link = new Link();
            // A two-link cycle. The debugger is expected to show the second Next as referring back
            // instead of listing it again.
            link.Next = new Link { Next = link };
            var html = render("<p>x</p>", new ViewDataDictionary(link));

            Assert.Contains("<li><b>Next</b> <i>BackEnd.Tests.BellevueRenderingTests+Link</i>:<ul>\n"
                + "<li><b>Next</b> <i>BackEnd.Tests.BellevueRenderingTests+Link</i>: refers back to an object above it.</li>", html);
        }
    }
}
