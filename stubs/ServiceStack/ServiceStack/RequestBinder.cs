// Stand-in for ServiceStack request binding: builds the request DTO from the JSON body, the query string, the form and the route's path variables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ServiceStack.Text;
using ServiceStack.Web;

namespace ServiceStack.Host
{
    public static class RequestBinder
    {
        /// <summary>JSON body first, then query string and form fields, then path variables (which win).</summary>
        public static object CreateRequest(Type requestType, IRequest req, Dictionary<string, string> pathVars)
        {
            object dto = null;
            var body = req.GetRawBody();
            var contentType = req.ContentType ?? "";
            var isForm = contentType.IndexOf("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) >= 0
                || contentType.IndexOf("multipart/form-data", StringComparison.OrdinalIgnoreCase) >= 0;
            // Any body that is not a form is read as JSON, whatever its Content-Type says;
            // ServiceStack instead picks the deserializer from the Content-Type (such as XML, JSV
            // or CSV).
            if (!isForm && !string.IsNullOrWhiteSpace(body))
            {
                try { dto = JsonSerializer.DeserializeFromString(body, requestType); }
                catch (Exception ex) { throw new SerializationException("Could not deserialize the JSON request body into " + requestType.Name + ": " + ex.Message, ex); }
            }
            if (dto == null) dto = Activator.CreateInstance(requestType);

            var values = new List<KeyValuePair<string, string>>();
            foreach (string key in req.QueryString.AllKeys.Where(k => k != null)) values.Add(new KeyValuePair<string, string>(key, req.QueryString[key]));
            foreach (string key in req.FormData.AllKeys.Where(k => k != null)) values.Add(new KeyValuePair<string, string>(key, req.FormData[key]));
            if (pathVars != null) values.AddRange(pathVars);
            foreach (var pair in values) SetProperty(dto, pair.Key, pair.Value);
            return dto;
        }

        public static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                var alias = p.GetCustomAttribute<DataMemberAttribute>()?.Name;
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(alias, name, StringComparison.OrdinalIgnoreCase))
                    return p;
            }
            return null;
        }

        static void SetProperty(object dto, string name, string value)
        {
            var prop = FindProperty(dto.GetType(), name);
            if (prop == null) return;
            try { prop.SetValue(dto, ConvertValue(value, prop.PropertyType)); }
            catch (Exception ex) { throw new SerializationException("'" + value + "' is not a valid value for " + prop.Name + " (" + prop.PropertyType.Name + ")", ex); }
        }

        /// <summary>Converts a query-string value to a property type (JSON or comma lists for collections, JSV for the rest).</summary>
        public static object ConvertValue(string value, Type type)
        {
            if (type == typeof(string)) return value;
            var underlying = Nullable.GetUnderlyingType(type);
            if (string.IsNullOrEmpty(value)) return underlying != null || !type.IsValueType ? null : Activator.CreateInstance(type);
            var target = underlying ?? type;
            if (target.IsEnum) return Enum.Parse(target, value, true);
            if (target == typeof(bool)) return value == "1" || value.Equals("on", StringComparison.OrdinalIgnoreCase) || bool.Parse(value);
            if (target != typeof(string) && typeof(IEnumerable).IsAssignableFrom(target) && !value.TrimStart().StartsWith("["))
                value = "[" + value + "]";
            var trimmed = value.TrimStart();
            if (trimmed.StartsWith("{") || (trimmed.StartsWith("[") && typeof(IEnumerable).IsAssignableFrom(target)))
            {
                try { return JsonSerializer.DeserializeFromString(value, target); } catch { }
            }
            return TypeSerializer.DeserializeFromString(value, target);
        }
    }
}
