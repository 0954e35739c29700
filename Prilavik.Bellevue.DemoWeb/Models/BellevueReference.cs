/*
 * Loads function documentation from App_Data/Functions.xml and projects each func element into an
 * anonymous record of name, return, example and parameters, which the Functions action hands to
 * its view. getVal turns missing nodes into null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace Prilavik.Bellevue.DemoWeb.Models
{
    public class BellevueReference
    {
        public static IEnumerable<object> GetFunctions()
        {
            // The file is read again on every call, and appDataFolder needs HttpContext.Current,
            // so this works only inside a request.
            XDocument functions = XDocument.Load(System.IO.Path.Combine(appDataFolder, "Functions.xml"));
            // The query is deferred, nested parameter sequences included, so the loaded XML is
            // walked again each time the result is enumerated.
            var functionDescriptions =
                from f in functions.Descendants("func")
                select new 
                {
                    Name = getVal(f.Attribute("name")),
                    Returns = getVal(f.Element("returns")),
                    Example = getVal(f.Element("example")),
                    Parameters =
                        from p in f.Elements("param")
                        select getVal(p.Attribute("name")),
                    ParamDetails = from p in f.Elements("param")
                                   select new
                                   {
                                       Name = getVal(p.Attribute("name")),
                                       Type = getVal(p.Attribute("type")),
                                       Optional = getVal(p.Attribute("optional")),
                                       Default = getVal(p.Attribute("default")),
                                       Description = getVal(p)
                                   }
                };
            // The anonymous type can't be named in the signature, so the sequence is exposed as
            // objects and views must read its members late-bound.
            return functionDescriptions.Cast<object>();
        }

        /// <summary>
        /// Returns an attribute's value or an element's concatenated text; null input or any other
        /// node type yields null, so absent optional attributes become null.
        /// </summary>
        private static string getVal(XObject xObj)
        {
            if (xObj == null)
                return null;

            if (xObj.NodeType == XmlNodeType.Attribute)
                return ((XAttribute)xObj).Value;

            if (xObj.NodeType == XmlNodeType.Element)
                return ((XElement)xObj).Value;

            return null;
        }

        private static string appDataFolder
        {
            get
            {
                return HttpContext.Current.Server.MapPath("~/App_Data");
            }
        }
    }
}
