/*
 * Builds the typed model for the STComparison view from a fresh product array, next to the
 * ViewData the controller sets.
 */
using System.Linq;

namespace Prilavik.Bellevue.DemoWeb.Models
{
    using System;
    using System.Collections.Generic;

    public class STComparisonModel
    {
        public static STComparisonModel Get()
        {
            Product[] products = Product.GetProducts();
            var model = new STComparisonModel
            {
                ControllerTime = "Model time: " + DateTime.Now,
                Product = products.First(),
                ProductList = products,
                ProductNames = products.Select(p => p == null ? null : p.Name).ToArray()
            };
            return model;
        }

        public string ControllerTime { get; set; }
        public Product Product { get; set; }
        public IEnumerable<Product> ProductList { get; set; }
        public string[] ProductNames { get; set; }
    }
}
