/*
 * Resolves the small expression language used by command parameters against the view's model, its
 * ViewData dictionary and, inside templates, the current item. GetObject does the resolution, and
 * the other methods convert its result to a string, a bool or a sequence. An item context shares
 * the same ViewData and only adds the current item.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Collections;
using System.Reflection;

namespace Prilavik.Vss
{
	public class DataContext
	{
        private ViewDataDictionary viewData;
        private Object itemData;

        public DataContext(ViewDataDictionary viewData)
		{
            this.viewData = viewData;
		}

        public DataContext GetItemContext(Object itemdata)
        {
            return new DataContext(viewData) { itemData = itemdata };
        }

        public string GetParamValue(string[] parameters, int paramIndex)
        {
            // An index out of range gives null, while an expression that resolves to nothing gives
            // an empty string through GetValue.
            if (paramIndex >= parameters.Length)
            {
                return null;
            }
            else
            {
                return GetValue(parameters[paramIndex]);
            }
        }

        /// <summary>
        /// Tries to convert a string to a bool. It will detect on/true/1, case-insenstive.
        /// </summary>
        /// <param name="parameters">The array of string parameters</param>
        /// <param name="paramIndex">The index of the parameter to convert</param>
        /// <returns>True if the value is true, false otherwise</returns>
        public Boolean GetParamAsBool(String[] parameters, int paramIndex)
        {
            if (paramIndex < parameters.Length)
            {
                var paramValue = GetValue(parameters[paramIndex]);
                if (paramValue != null)
                {
                    // The comparison ignores case and surrounding spaces: ' True ' and 'on' are
                    // true, while 'yes' or an unresolved expression is false.
                    paramValue = paramValue.ToLower().Trim();
                    if (paramValue == "true" || paramValue == "on" || paramValue == "1")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public String GetValue(string expression)
        {
            Object obj = GetObject(expression);
            
            if (obj == null)
            {
                return "";
            }

            return obj.ToString();
        }

        public IEnumerable GetEnumerable(string expression)
        {
            Object obj = GetObject(expression);

            if (obj == null)
            {
                return null;
            }

            // Strings are IEnumerable of chars, so they are wrapped first to stay a single item.
            if (obj is String)
            {
                return new Object[] { obj };
            }

            if (obj is IEnumerable)
            {
                return obj as IEnumerable;
            }
            else return new Object[] { obj };
        }

        public Object GetObject(string expression)
        {
            // Prefixes are matched without regard to case, but the rest keeps its case, so
            // 'Dict.Title' reads ViewData key 'Title'. Any expression without a known prefix is
            // returned as itself, so 'hello' is a literal.
            if (expression.ToLower() == "model")
            {
                return viewData.Model;
            }
            else if (expression.ToLower().StartsWith("dict."))
            {
                return viewData[expression.Substring(5)];
            }
            else if (expression.ToLower().StartsWith("item."))
            {
                string propName = expression.Substring(5);

                // Only one public property level is read, and names match case-sensitively.
                // 'item.A.B' looks for a property literally named 'A.B' and so yields null, as do
                // a missing item or an unknown property.
                PropertyInfo prop = itemData == null ? null : itemData.GetType().GetProperty(propName);
                if (prop == null)
                {
                    return null;
                }

                return prop.GetValue(itemData, null);
            }
            else if (expression.ToLower().StartsWith("model."))
            {
                string propName = expression.Substring(6);

                PropertyInfo prop = viewData.Model == null ? null : viewData.Model.GetType().GetProperty(propName);
                if (prop == null)
                {
                    return null;
                }

                return prop.GetValue(viewData.Model, null);
            }
            else return expression;
        }
	}
}
