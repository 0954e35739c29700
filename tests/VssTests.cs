/*
 * Checks how the Vss data context resolves strings against a ViewDataDictionary: "model", "dict"
 * and "item" prefixes read the model, entries or an item context, and other text is a literal.
 */
extern alias vss;

using System.Web.Mvc;
using Xunit;
using VssDataContext = vss::Prilavik.Vss.DataContext;

namespace BackEnd.Tests
{
    public class VssTests
    {
        public class Item
        {
            public string Name { get; set; }
        }

        [Fact]
        public void DataContextReadsModelDictionaryItemAndLiterals()
        {
            var model = new Item { Name = "Model" };
            var viewData = new ViewDataDictionary(model);
            viewData["Title"] = "T";
            var data = new VssDataContext(viewData);

            Assert.Same(model, data.GetObject("model"));
            Assert.Equal("Model", data.GetValue("model.Name"));
            Assert.Equal("T", data.GetValue("dict.Title"));
            // A missing dictionary key yields an empty string, while a missing item member yields
            // null from GetObject.
            Assert.Equal("", data.GetValue("dict.Missing"));
            Assert.Equal("Item", data.GetItemContext(new Item { Name = "Item" }).GetValue("item.Name"));
            Assert.Null(data.GetItemContext(model).GetObject("item.Missing"));
            Assert.Equal("plain text", data.GetValue("plain text"));
            Assert.Null(data.GetParamValue(new string[0], 0));
        }

        [Fact]
        public void ParamAsBoolAcceptsTrueOnAndOne()
        {
            var data = new VssDataContext(new ViewDataDictionary());

            // The first three must read as true, so "True", a space-padded "on" and "1" are
            // accepted; "yes", "0" and an unresolved path are false, as is an index past the end.
            var values = new[] { "True", " on ", "1", "yes", "0", "dict.Missing" };
            for (int i = 0; i < values.Length; i++)
                Assert.Equal(i < 3, data.GetParamAsBool(values, i));
            Assert.False(data.GetParamAsBool(values, values.Length));
        }
    }
}
