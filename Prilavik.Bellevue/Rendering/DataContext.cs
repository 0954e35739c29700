/*
 * Resolves rendering parameters into values for renderers, either as literal text or by evaluating
 * named functions against the MVC view data, its model or the current item. GetObject is the
 * single entry point; GetValue, GetBool and GetEnumerable convert its result, and functions
 * evaluate their own arguments through the same methods, so nested calls resolve recursively. A
 * per-item context carries the item object and its index alongside the shared view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using Prilavik.Bellevue;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Bellevue.Rendering
{
    /// <summary>
    /// Supports getting info-items from the MVC viewData, item-data from the bellevue data and resolving functions
    /// such as in-item-index, etc.
    /// </summary>
    public class DataContext : IViewDataContainer
    {
        public DataContext(ViewDataDictionary viewData)
        {
            this.viewData = viewData;
        }

        private ViewDataDictionary viewData;

        /// <summary>
        /// -1 means no item context; the index function returns null while it holds.
        /// </summary>
        private int itemIndex = -1;
        private object itemData;

        /// <summary>
        /// Returns cloned instance with new item vars, and separate indexing var, letting the renderer use
        /// a nested data context and still offer access to its parent context.
        /// </summary>
        public DataContext GetItemContext(object itemdata, int itemIndex)
        {
            // The child context shares the same view data dictionary, so data and model functions
            // still reach the outer data while item and index refer to the new item.
            DataContext newContext = new DataContext(this.viewData);
            newContext.itemData = itemdata;
            newContext.itemIndex = itemIndex;
            return newContext;
        }

        public bool GetBool(RenderingParameter param)
        {
            if (param == null)
                return false;

            var item = GetObject(param);
            if (item == null)
                return false;
            // Any non-null object that is neither a bool nor the string "false" (compared
            // case-insensitively) counts as true, so "0" or an empty list gives true and "FALSE"
            // gives false.
            if (item is Boolean)
                return (bool)item;
            if ((item is string) && (item.ToString().ToLower() == "false"))
                return false;

            return true;
        }

        /// <summary>
        /// Interprets a rendering action parameter to retrieve relevant data from the data context.
        /// </summary>
        /// <param name="expression">May be a plain string in which case it is returned, a bellevue function in which 
        /// case more data may be resolved using the container or parent container, etc.</param>
        public string GetValue(RenderingParameter expression)
        {
            object item = this.GetObject(expression);

            if (item == null)
                return "";

            return item.ToString();
        }

		public IEnumerable GetEnumerable(RenderingParameter expression) {
            object item = this.GetObject(expression);
            if (item == null)
                return null;

			// Strings are IEnumerable of chars, so they are excluded here and wrapped as a single
			// item like any other scalar.
			if (!(item is string) && item is IEnumerable)
				return (IEnumerable)item;

            return new object[] { item };
		}

        /// <summary>
        /// A proxy can decide to retrieve a pre-derived variable, so we use an object instead of the model
        /// in this case.
        /// </summary>
		public object GetObject(RenderingParameter parameter)
		{
            if (parameter == null)
                return null;

            if (parameter.Type == ParameterType.Function)
            {
                return getFunctionValue(parameter.Function);
            }
            else if (parameter.Type == ParameterType.Text)
            {
                return parameter.Value;
            }
            else
            {
                throw new NotSupportedException("Unknown parameter type: " + parameter.Type);
            }
		}

	    private object getFunctionValue(FunctionParameter func)
        {
            // Function names are matched case-insensitively by lowering them first.
            var funcName = func.Name.ToLower();

            // concat, true, false and null are handled before the first argument is evaluated;
            // concat joins every argument's string form, with null arguments adding nothing.
            if (funcName == "concat")
            {
                var sb = new StringBuilder();
                foreach (var funcParameter in func.Parameters)
                {
                    sb.Append(this.GetValue(funcParameter));
                }
                return sb.ToString();
            }
            if (funcName == "true")
            {
                return true;
            }
            if (funcName == "false")
            {
                return false;
            }
            if (funcName == "null")
            {
                return null;
            }

            // The first argument is evaluated once here and shared by the switch and the list
            // functions below; its string form is "" when it is missing or null.
            var param = (func.Parameters.Count < 1 ? null : this.GetObject(func.Parameters[0]));
            var paramStr = (param ?? "").ToString();

            switch (funcName)
            {
                case "isnull":
                    // Returns the first argument unless it is null, then the second if present;
                    // for example isnull(null, "x") gives "x".
                    return param ?? (func.Parameters.Count > 1 ? this.GetObject(func.Parameters[1]) : null);
                case "if":
                    if (func.Parameters.Count < 2)
                        return null;
                    // The chosen branch is returned as a string, not as the original object; with
                    // no third argument a false condition yields null.
                    if (this.GetBool(func.Parameters[0]))
                        return GetValue(func.Parameters[1]);
                    if (func.Parameters.Count == 2)
                        return null;
                    return GetValue(func.Parameters[2]);
                case "index":
                    if (itemIndex < 0)
                        return null;
                    int offsetValue;
                    // An offset that fails to parse stays 0, so with itemIndex 2, index("1") gives
                    // 3 and index() gives 2.
                    int.TryParse(paramStr, out offsetValue);
                    return itemIndex + offsetValue;
                case "data":
                    // With no argument the whole dictionary is returned; otherwise the name goes
                    // through ViewDataDictionary.Eval.
                    if (paramStr == "")
                        return this.viewData;
                    else
                        return this.viewData.Eval(paramStr);
                case "model":
                    if (paramStr == "")
                        return this.viewData.Model;
                    else
                        return getProperty(this.viewData.Model, paramStr);
                case "item":
                    if (paramStr == "")
                        return this.itemData;
                    else
                        return getProperty(this.itemData, paramStr);
            }

            var arrayFunctions = new[] { "join", "first", "last", "rest", "trunc", "strip", "length" };
            if (arrayFunctions.Contains(funcName))
            {
                // The first argument must be enumerable for these functions, otherwise they give
                // null; a string argument is enumerated as its characters.
                var values = param as IEnumerable;
                if (values == null)
                    return null;

                var arr = values.Cast<object>();
                switch (funcName)
                {
                    case "join":
                        string separator = ", ";
                        if (func.Parameters.Count > 1)
                            separator = GetValue(func.Parameters[1]);
                        // Null elements become empty strings; the default separator is ", ", so
                        // three items a, null, c give "a, , c".
                        return String.Join(separator, arr.Select(o => (o ?? "").ToString()).ToArray());
                    case "first":
                        return arr.FirstOrDefault();
                    case "last":
                        return arr.LastOrDefault();
                    case "rest":
                        return arr.Skip(1);
                    case "trunc":
                        // trunc drops the last element, so four items give three and an empty
                        // sequence gives an empty one.
                        return arr.Take(arr.Count() - 1);
                    case "strip":
                        return arr.Where(x => x != null);
                    case "length":
                        return arr.Count();
                }
            }

            // get applies a dotted property path, taken from the second argument as a string, to
            // the object given by the first.
            if (funcName == "get")
            {
                if (func.Parameters.Count < 2)
                    return null;
                return getProperty(param, this.GetValue(func.Parameters[1]));
            }
            // Any name not matched above ends here with an exception rather than a null value.
            throw new NotSupportedException("Function " + funcName + " not supported.");
        }

        /// <summary>
        /// Sub-structures are separated by dots. Navitates through the data structure using the descriptors
        /// and locates an object (if possible).
        /// </summary>
        private object getProperty(object container, string propertyExpression)
        {
            // Walks a dotted path one segment at a time, for example "Address.City" reads Address
            // and then City from it; a null container, empty path, unknown property or null value
            // along the way gives null.
            if (String.IsNullOrEmpty(propertyExpression) || (container == null))
                return null;

            var names = propertyExpression.Split('.');
            var obj = container;
            foreach (var propertyName in names)
            {
                // Property lookup through TypeDescriptor ignores case, so "address.city" finds the
                // same properties.
                var descriptor = TypeDescriptor.GetProperties(obj).Find(propertyName, true);
                if (descriptor == null)
                    return null;

                obj = descriptor.GetValue(obj);
                if (obj == null)
                    return null;
            }

            return obj;
        }

        public ViewDataDictionary ViewData
        {
            get { return viewData; }
            set { viewData = value; }
        }
    }
}
