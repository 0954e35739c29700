/*
 * Checks how expressions are evaluated against view data, the model and list items. Each
 * expression is parsed as the value of a one-declaration rule. It is then wrapped in a
 * RenderingInstruction and handed to DataContext.GetObject, the same path the parser and renderers
 * use. The tests cover dotted paths, the conditional and null functions, the list functions, the
 * error for an unknown function, and how position suffixes on declaration names are read.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using BoneSoft.CSS;
using Prilavik.Bellevue.Parsing;
using Prilavik.Bellevue.Rendering;
using Xunit;

namespace BackEnd.Tests
{
    public class BellevueDataTests
    {
        public class Item
        {
            public string Name { get; set; }
            public Item Child { get; set; }
            public double Price { get; set; }
        }

        /// <summary>
        /// The model's Child is named "Child", while the view data key "Child" holds an item named
        /// "Dictionary child". That difference shows whether a path was read from the model or from
        /// the dictionary.
        /// </summary>
        private static readonly Item model = new Item { Name = "Model", Child = new Item { Name = "Child", Price = 1.5 } };

        private static DataContext context()
        {
            var viewData = new ViewDataDictionary(model);
            viewData["A"] = "a";
            // The null in the middle shows how each list function treats empty entries: join keeps
            // it as an empty item, strip drops it, and length counts it.
            viewData["Names"] = new[] { "x", null, "y" };
            viewData["Entry"] = new Item { Name = "Entry" };
            viewData["Child"] = new Item { Name = "Dictionary child" };
            return new DataContext(viewData);
        }

        /// <summary>Evaluates a declaration's first term, as the parser and renderers hand it on.</summary>
        private static object eval(DataContext data, string expression)
        {
            var list = new ElementDeclarationList();
            // The expression becomes the value of a declaration named v inside a rule for p, so
            // list[0] is that declaration.
            list.Add(new CSSParser().ParseText("p { v: " + expression + "; }").RuleSets[0], null);
            var instruction = new RenderingInstruction(list[0]);
            instruction.AddParameter("v", list[0].Expression, 0);
            return data.GetObject(instruction["v"]);
        }

        [Fact]
        public void DataModelAndItemFollowDottedPaths()
        {
            var data = context();
            // This item context has index 2, and index(1) is expected to give 3 there. In the
            // plain data context, which has no item, index() gives null.
            var item = data.GetItemContext(new Item { Name = "Third", Child = new Item { Name = "Inner" } }, 2);

            Assert.Equal("a", eval(data, "data(A)"));
            Assert.Equal("Entry", eval(data, "data(Entry.Name)"));
            Assert.Same(model, eval(data, "model()"));
            Assert.Equal("Dictionary child", eval(data, "data(Child.Name)"));
            Assert.Equal("Child", eval(data, "model(Child.Name)"));
            Assert.Equal("Inner", eval(item, "item(Child.Name)"));
            Assert.Null(eval(item, "item(Missing)"));
            Assert.Equal(3, eval(item, "index(1)"));
            Assert.Null(eval(data, "index()"));
            // get follows a path on whatever another function returned: model(Child) is the inner
            // item, whose Price is 1.5.
            Assert.Equal(1.5, eval(data, "get(model(Child), Price)"));
        }

        [Fact]
        public void ConcatIfAndIsnull()
        {
            // The item here is the model itself at index 0, so item(Name) is "Model".
            var data = context().GetItemContext(model, 0);

            Assert.Equal("a-Model", eval(data, "concat(data(A), \"-\", item(Name))"));
            Assert.Equal("y", eval(data, "if(true(), y, n)"));
            Assert.Equal("n", eval(data, "if(isnull(data(Missing)), y, n)"));
            // An if with a false condition and no third argument gives null.
            Assert.Null(eval(data, "if(false(), y)"));
            Assert.Equal("d", eval(data, "isnull(data(Missing), d)"));
            Assert.Equal("a", eval(data, "isnull(data(A), d)"));
        }

        [Fact]
        public void ListFunctions()
        {
            var data = context();

            Assert.Equal("x, , y", eval(data, "join(data(Names))"));
            // The default separator is ", ", which is why the first join shows "x, , y". After
            // strip removes the null, the "|" separator gives "x|y".
            Assert.Equal("x|y", eval(data, "join(strip(data(Names)), \"|\")"));
            Assert.Equal("x", eval(data, "first(data(Names))"));
            Assert.Equal("y", eval(data, "last(data(Names))"));
            // rest drops the first entry, leaving null and "y", which join as ", y". trunc drops
            // the last, leaving "x" and null.
            Assert.Equal(", y", eval(data, "join(rest(data(Names)))"));
            Assert.Equal("x, ", eval(data, "join(trunc(data(Names)))"));
            Assert.Equal(3, eval(data, "length(data(Names))"));
            // A missing list gives null, not 0.
            Assert.Null(eval(data, "length(data(Missing))"));
        }

        [Fact]
        public void UnknownFunctionIsNotSupported()
        {
            var e = Assert.Throws<NotSupportedException>(() => eval(context(), "nosuch(1)"));
            Assert.Equal("Function nosuch not supported.", e.Message);
        }

        [Fact]
        public void PositionSuffixesSetThePosition()
        {
            // Each suffix sets the position and is cut from the name, so DeclarationName is "text"
            // in every case.
            var positions = new Dictionary<string, RelativePosition>
            {
                { "text-inner", RelativePosition.ReplaceInner }, { "text-outer", RelativePosition.ReplaceOuter },
                { "text-add", RelativePosition.Append }, { "text-insert", RelativePosition.Insert },
                { "text-before", RelativePosition.InsertBefore }, { "text-after", RelativePosition.InsertAfter },
            };
            foreach (var p in positions)
            {
                var instruction = new RenderingInstruction(new ElementDeclaration { Name = p.Key });
                Assert.Equal(p.Value, instruction.Position);
                Assert.Equal("text", instruction.DeclarationName);
            }

            // A name with no position suffix keeps the Default position and comes back in lower
            // case: "Text-Format" becomes "text-format".
            var plain = new RenderingInstruction(new ElementDeclaration { Name = "Text-Format" });
            Assert.Equal(RelativePosition.Default, plain.Position);
            Assert.Equal("text-format", plain.DeclarationName);
        }
    }
}
