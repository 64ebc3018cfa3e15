using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace eForms.Web.Common
{
    /// <summary>
    /// Reverses EncryptQueryStringHelper: the protected "q" parameter ("prefix[key=value;key=value[time") is
    /// unprotected and its values are handed to the action's arguments of the same name (or to the
    /// properties of the same name of a model argument). TempData["qstr"] gets the request's query, as
    /// "key=value&amp;...&amp;page=", for the Pagination view, which appends a page number to it.
    /// </summary>
    public class DecryptQueryStringAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var query = context.HttpContext.Request.Query;
            if (query.ContainsKey("q"))
            {
                IDataProtector protector = DataProtectionProvider.Create("WebQuery").CreateProtector("WebQuery.QueryStrings");
                string[] parts = protector.Unprotect(query["q"].ToString()).Split('[');
                foreach (string pair in (parts.Length > 1 ? parts[1] : string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    int index = pair.IndexOf('=');
                    values[index < 0 ? pair : pair.Substring(0, index)] = index < 0 ? string.Empty : pair.Substring(index + 1);
                }

                foreach (var parameter in context.ActionDescriptor.Parameters)
                {
                    if (values.TryGetValue(parameter.Name, out string value))
                    {
                        context.ActionArguments[parameter.Name] = ConvertValue(value, parameter.ParameterType);
                    }
                    else if (IsModel(parameter.ParameterType))
                    {
                        object model = context.ActionArguments.TryGetValue(parameter.Name, out object bound) && bound != null ? bound : Activator.CreateInstance(parameter.ParameterType);
                        foreach (var property in parameter.ParameterType.GetProperties().Where(p => p.CanWrite && values.ContainsKey(p.Name)))
                        {
                            property.SetValue(model, ConvertValue(values[property.Name], property.PropertyType));
                        }
                        context.ActionArguments[parameter.Name] = model;
                    }
                }
            }
            else
            {
                foreach (var item in query)
                {
                    values[item.Key] = item.Value.ToString();
                }
            }

            if (context.Controller is Controller controller)
            {
                var keys = values.Keys.Where(k => !k.Equals("page", StringComparison.OrdinalIgnoreCase)).Select(k => k + "=" + Uri.EscapeDataString(values[k] ?? string.Empty));
                controller.TempData["qstr"] = string.Join("&", keys.Append("page="));
            }
        }

        private static bool IsModel(Type type)
        {
            return type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>
        /// An empty value gives the type's default (null for strings), as model binding does.
        /// </summary>
        private static object ConvertValue(string value, Type type)
        {
            if (string.IsNullOrEmpty(value))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
