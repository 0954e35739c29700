/*
 * Supplies hard-coded sample products for the demo pages. GetProducts builds a new five-slot array
 * on each call with slot 2 left null, and its callers handle that gap in different ways.
 * PopulateViewDataForDemo1 copies all names plus the first product's fields into ViewData.
 */
using System.Linq;

namespace Prilavik.Bellevue.DemoWeb.Models
{
    public class Product
    {
        public static void PopulateViewDataForDemo1(System.Web.Mvc.ViewDataDictionary dict)
        {
            Product[] products = GetProducts();
            // Filtering nulls drops the empty slot, so AllNames holds four names: Gadget, Widget,
            // Gizmo, Foobar.
            dict["AllNames"] = products.Where(p => p != null).Select(p => p.Name).ToArray();
            // The single-product keys all come from slot 0, which GetProducts always fills with
            // Gadget.
            dict["Name"] = products[0].Name;
            dict["Description"] = products[0].Description;
            dict["Price"] = products[0].Price;
        }

        public static Product[] GetProducts()
        {
            // Slot 2 is never assigned, so the array holds four products and one null.
            Product[] products = new Product[5];
            products[0] = new Product
            {
                Name = "Gadget",
                Price = 99.99,
                Description = @"A gadget is a small technological object (such as a device or an appliance) that has a particular function, but is often thought of as a novelty. Gadgets are invariably considered to be more unusually or cleverly designed than normal technological objects at the time of their invention. Gadgets are sometimes also referred to as gizmos."
            };
            products[1] = new Product { Name = "Widget", Price = 105.05, Description = "A widget is a placeholder name for an object or, more specifically, a mechanical or other manufactured device." };
            products[3] = new Product { Name = "Gizmo", Price = 10.3, Description = "A nonsensical placeholder name for something that one does not know the proper term for; gadget; whatchamacallit; thingamajig; jobbyjobber." };
            products[4] = new Product { Name = "Foobar", Price = 29.45, Description = "The terms foobar, foo, bar, and baz are common placeholder names (also referred to as metasyntactic variables) used in computer programming or computer-related documentation.[1] They are commonly used to represent unknown values, typically when describing a scenario where the purpose of the unknown values is understood, but their precise values are arbitrary and unimportant." };
            return products;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
    }
}
