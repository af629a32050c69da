// Stand-in for ServiceStack OrmLite: POCO-to-table metadata and value conversion between .NET and the database.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ServiceStack.DataAnnotations;
using ServiceStack.Text;

namespace ServiceStack.OrmLite
{
    public class FieldDefinition
    {
        public string Name { get; set; }
        /// <summary>The column name: [Alias] or the property name.</summary>
        public string FieldName { get; set; }
        public Type FieldType { get; set; }
        public PropertyInfo PropertyInfo { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool AutoIncrement { get; set; }
        public bool IsRequired { get; set; }

        public object GetValue(object obj) => PropertyInfo.GetValue(obj);
        public void SetValue(object obj, object value) => PropertyInfo.SetValue(obj, value);
        /// <summary>The property value as it is sent to the database.</summary>
        public object GetDbValue(object obj) => OrmLiteUtils.ToDbValue(GetValue(obj), FieldType);
    }

    public class ModelDefinition
    {
        static readonly ConcurrentDictionary<Type, ModelDefinition> Cache = new ConcurrentDictionary<Type, ModelDefinition>();

        public Type ModelType { get; set; }
        public string ModelName { get; set; }
        public string Schema { get; set; }
        public List<FieldDefinition> FieldDefinitions { get; } = new List<FieldDefinition>();
        public List<FieldDefinition> PrimaryKeys { get; } = new List<FieldDefinition>();
        public FieldDefinition PrimaryKey => PrimaryKeys.FirstOrDefault();
        public FieldDefinition AutoIncrementField => FieldDefinitions.FirstOrDefault(f => f.AutoIncrement);
        readonly Dictionary<string, FieldDefinition> byName = new Dictionary<string, FieldDefinition>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Square brackets are fixed here and the name is not escaped, whereas OrmLite builds the
        /// quoted table name through the connection's dialect provider.
        /// </summary>
        public string QuotedTableName => (Schema != null ? "[" + Schema + "]." : "") + "[" + ModelName + "]";

        /// <summary>The field whose column name or property name is <paramref name="name"/> (case ignored).</summary>
        public FieldDefinition GetField(string name) => name != null && byName.TryGetValue(name, out var f) ? f : null;

        public static ModelDefinition For(Type type) => Cache.GetOrAdd(type, Build);

        static bool HasAttr(MemberInfo m, string name) => m.GetCustomAttributes(true).Any(a => a.GetType().Name == name);

        static ModelDefinition Build(Type type)
        {
            var def = new ModelDefinition
            {
                ModelType = type,
                ModelName = type.GetCustomAttribute<AliasAttribute>()?.Name ?? type.Name,
                Schema = type.GetCustomAttribute<SchemaAttribute>()?.Name,
            };
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // A get-only [PrimaryKey] is a computed key (OrmLite's composite-key workaround): written, never read back.
                if (!p.CanRead || (!p.CanWrite && !HasAttr(p, nameof(PrimaryKeyAttribute))) || p.GetIndexParameters().Length > 0) continue;
                if (HasAttr(p, nameof(IgnoreAttribute)) || HasAttr(p, nameof(ReferenceAttribute)) || HasAttr(p, "NotMappedAttribute")) continue;
                def.FieldDefinitions.Add(new FieldDefinition
                {
                    Name = p.Name,
                    FieldName = p.GetCustomAttribute<AliasAttribute>()?.Name ?? p.Name,
                    FieldType = p.PropertyType,
                    PropertyInfo = p,
                    IsPrimaryKey = HasAttr(p, nameof(PrimaryKeyAttribute)) || HasAttr(p, "KeyAttribute"),
                    AutoIncrement = HasAttr(p, nameof(AutoIncrementAttribute)),
                    IsRequired = HasAttr(p, nameof(RequiredAttribute)),
                });
            }
            // The key: [PrimaryKey]/[Key] fields, else an [AutoIncrement] field, else "Id", else the first field.
            var keys = def.FieldDefinitions.Where(f => f.IsPrimaryKey).ToList();
            if (keys.Count == 0)
            {
                var key = def.FieldDefinitions.FirstOrDefault(f => f.AutoIncrement)
                    ?? def.FieldDefinitions.FirstOrDefault(f => string.Equals(f.Name, "Id", StringComparison.OrdinalIgnoreCase))
                    ?? def.FieldDefinitions.FirstOrDefault();
                if (key != null) { key.IsPrimaryKey = true; keys.Add(key); }
            }
            def.PrimaryKeys.AddRange(keys);
            foreach (var f in def.FieldDefinitions)
            {
                if (!def.byName.ContainsKey(f.FieldName)) def.byName[f.FieldName] = f;
            }
            foreach (var f in def.FieldDefinitions)
            {
                if (!def.byName.ContainsKey(f.Name)) def.byName[f.Name] = f;
            }
            return def;
        }
    }

    public static class OrmLiteUtils
    {
        /// <summary>Escapes a value for a quoted SQL string literal.</summary>
        public static string SqlParam(this string paramValue) => paramValue?.Replace("'", "''");

        internal static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]);
        }

        /// <summary>A .NET value as the database stores it: enums by name, chars as text, complex values as JSV text.</summary>
        public static object ToDbValue(object value, Type fieldType = null)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            var type = value.GetType();
            if (type.IsEnum) return type.IsDefined(typeof(FlagsAttribute), false) ? Convert.ToInt64(value) : (object)value.ToString();
            if (type == typeof(char)) return value.ToString();
            if (!IsScalar(type)) return TypeSerializer.SerializeToString(value, type);
            return value;
        }

        /// <summary>A database value converted to a property type.</summary>
        public static object FromDbValue(object value, Type type)
        {
            if (value == null || value is DBNull) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            var inv = CultureInfo.InvariantCulture;
            if (t == typeof(string))
            {
                if (value is DateTime dt) return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", inv);
                if (value is byte[] bytes) return Convert.ToBase64String(bytes);
                return Convert.ToString(value, inv);
            }
            if (t.IsEnum)
            {
                if (value is string s) return Enum.Parse(t, s.Trim(), true);
                return Enum.ToObject(t, Convert.ToInt64(value, inv));
            }
            if (t == typeof(char)) { var s = Convert.ToString(value, inv); return s.Length > 0 ? s[0] : default(char); }
            if (t == typeof(bool))
            {
                if (value is string s) { s = s.Trim(); return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("Y", StringComparison.OrdinalIgnoreCase); }
                return Convert.ToInt64(value, inv) != 0;
            }
            if (t == typeof(Guid)) return value is byte[] b ? new Guid(b) : Guid.Parse(value.ToString());
            if (t == typeof(TimeSpan)) return value is string ts ? TimeSpan.Parse(ts, inv) : TimeSpan.FromTicks(Convert.ToInt64(value, inv));
            if (t == typeof(DateTimeOffset)) return value is DateTime d2 ? new DateTimeOffset(d2) : DateTimeOffset.Parse(value.ToString(), inv);
            if (t == typeof(DateTime) && value is string ds) return DateTime.Parse(ds, inv);
            if (t == typeof(byte[]) && value is string b64) return Convert.FromBase64String(b64);
            if (!IsScalar(t)) return value is string json ? TypeSerializer.DeserializeFromString(json, t) : null;
            if (value is string num && num.Trim().Length == 0) return Activator.CreateInstance(t);
            return Convert.ChangeType(value, t, inv);
        }

        /// <summary>True for lists and arrays of values (not strings, not byte arrays).</summary>
        internal static bool IsValueList(object value) => value is IEnumerable && !(value is string) && !(value is byte[]);
    }
}
