// Stand-in for ServiceStack OrmLite: command creation, parameter binding and row-to-POCO mapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ServiceStack.OrmLite.SqlServer;

namespace ServiceStack.OrmLite
{
    internal static class OrmLiteExec
    {
        public static IOrmLiteDialectProvider Dialect(this IDbConnection db) =>
            (db as OrmLiteConnection)?.DialectProvider ?? SqlServerOrmLiteDialectProvider.Instance;

        public static SqlExpression<T> Expr<T>(this IDbConnection db) => new SqlExpression<T>(db.Dialect());

        /// <summary>A command for <paramref name="sql"/> with <paramref name="args"/> bound: an anonymous object or dictionary
        /// (name = value, lists expanded for IN (@name)), one IDbDataParameter, or a sequence of them.</summary>
        public static IDbCommand Command(IDbConnection db, string sql, object args, CommandType type = CommandType.Text)
        {
            if (db.State != ConnectionState.Open) db.Open();
            var cmd = db.CreateCommand();
            cmd.CommandType = type;
            switch (args)
            {
                case null: break;
                case IDbDataParameter p: AddParam(cmd, p); break;
                case IEnumerable<IDbDataParameter> list: foreach (var p in list) AddParam(cmd, p); break;
                case IEnumerable<KeyValuePair<string, object>> pairs: sql = Bind(cmd, sql, pairs); break;
                default:
                    sql = Bind(cmd, sql, args.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0)
                        .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(args))));
                    break;
            }
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>Adds a caller's parameter; one still held by another command is added as a copy.</summary>
        static void AddParam(IDbCommand cmd, IDbDataParameter p)
        {
            if (p == null) return;
            try { cmd.Parameters.Add(p); }
            catch (ArgumentException) when (p is ICloneable c) { cmd.Parameters.Add(c.Clone()); }
        }

        static string Bind(IDbCommand cmd, string sql, IEnumerable<KeyValuePair<string, object>> pairs)
        {
            foreach (var kv in pairs)
            {
                var name = kv.Key.TrimStart('@');
                if (OrmLiteUtils.IsValueList(kv.Value))
                {
                    var names = new List<string>();
                    foreach (var v in (IEnumerable)kv.Value)
                    {
                        names.Add("@" + name + names.Count);
                        cmd.Parameters.Add(NewParam(cmd, names[names.Count - 1], OrmLiteUtils.ToDbValue(v)));
                    }
                    var list = names.Count == 0 ? "NULL" : string.Join(",", names);
                    sql = Regex.Replace(sql, @"(\bIN\s*)?@" + Regex.Escape(name) + @"(?![\w@$#])",
                        m => m.Groups[1].Success ? m.Groups[1].Value + "(" + list + ")" : list, RegexOptions.IgnoreCase);
                    sql = sql.Replace("((" + list + "))", "(" + list + ")");
                }
                else cmd.Parameters.Add(NewParam(cmd, "@" + name, OrmLiteUtils.ToDbValue(kv.Value)));
            }
            return sql;
        }

        public static IDbDataParameter NewParam(IDbCommand cmd, string name, object value)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = name.StartsWith("@") ? name : "@" + name;
            p.Value = value ?? DBNull.Value;
            if (value is string) p.DbType = DbType.String;
            return p;
        }

        /// <summary>Runs <paramref name="fn"/> on a new command and frees the caller's parameters afterwards, so they can be reused.</summary>
        public static R Run<R>(IDbConnection db, string sql, object args, Func<IDbCommand, R> fn)
        {
            using (var cmd = Command(db, sql, args))
            {
                try { return fn(cmd); }
                finally { cmd.Parameters.Clear(); }
            }
        }

        public static int NonQuery(IDbConnection db, string sql, object args, Action<IDbCommand> commandFilter = null) =>
            Run(db, sql, args, cmd => { commandFilter?.Invoke(cmd); return cmd.ExecuteNonQuery(); });

        /// <summary>Runs <paramref name="fn"/> inside a transaction unless one is already open.</summary>
        public static R InTransaction<R>(IDbConnection db, Func<R> fn)
        {
            if (!(db is OrmLiteConnection conn) || conn.Transaction != null) return fn();
            using (var tx = db.OpenTransaction())
            {
                var r = fn();
                tx.Commit();
                return r;
            }
        }

        public static List<T> List<T>(IDbConnection db, string sql, object args, int max = int.MaxValue) =>
            Run(db, sql, args, cmd => { using (var r = cmd.ExecuteReader()) return ReadList<T>(r, max); });

        public static T Scalar<T>(IDbConnection db, string sql, object args) =>
            (T)OrmLiteUtils.FromDbValue(Run(db, sql, args, cmd => cmd.ExecuteScalar()), typeof(T));

        /// <summary>Rows mapped to T: a POCO by column name (case ignored), a value type/string from the first column,
        /// or a Dictionary&lt;string, object&gt; per row.</summary>
        public static List<T> ReadList<T>(IDataReader r, int max = int.MaxValue)
        {
            var list = new List<T>();
            var type = typeof(T);
            if (OrmLiteUtils.IsScalar(type))
            {
                while (list.Count < max && r.Read()) list.Add((T)OrmLiteUtils.FromDbValue(r.GetValue(0), type));
                return list;
            }
            if (type == typeof(Dictionary<string, object>) || type == typeof(object))
            {
                while (list.Count < max && r.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    list.Add((T)(object)row);
                }
                return list;
            }
            var def = ModelDefinition.For(type);
            var setters = new PropertyInfo[r.FieldCount];
            for (int i = 0; i < r.FieldCount; i++)
            {
                var name = r.GetName(i);
                setters[i] = def.GetField(name)?.PropertyInfo
                    ?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (setters[i] != null && !setters[i].CanWrite) setters[i] = null;
            }
            while (list.Count < max && r.Read())
            {
                var obj = Activator.CreateInstance<T>();
                for (int i = 0; i < setters.Length; i++)
                {
                    var p = setters[i];
                    if (p == null) continue;
                    try { p.SetValue(obj, OrmLiteUtils.FromDbValue(r.GetValue(i), p.PropertyType)); }
                    catch (Exception ex) when (!(ex is OutOfMemoryException))
                    {
                        throw new InvalidCastException($"OrmLite: column {r.GetName(i)} cannot be read into {type.Name}.{p.Name} ({p.PropertyType.Name}): {ex.Message}", ex);
                    }
                }
                list.Add(obj);
            }
            return list;
        }

        static readonly Regex FullStatement = new Regex(@"^\s*(SELECT|WITH|EXEC|EXECUTE|DECLARE|SET|\()\b", RegexOptions.IgnoreCase);

        /// <summary>A full statement as given; a bare condition ("Col = @x" or "WHERE ...") becomes a SELECT of T's columns.</summary>
        public static string ToSelect<T>(IDbConnection db, string sql)
        {
            if (FullStatement.IsMatch(sql)) return sql;
            var def = ModelDefinition.For(typeof(T));
            var head = "SELECT " + string.Join(", ", def.FieldDefinitions.Select(f => "[" + f.FieldName + "]")) + " FROM " + def.QuotedTableName;
            var trimmed = sql.TrimStart();
            if (trimmed.Length == 0) return head;
            return head + (Regex.IsMatch(trimmed, @"^(WHERE|ORDER|GROUP)\b", RegexOptions.IgnoreCase) ? " " : " WHERE ") + trimmed;
        }

        /// <summary>Runs a SqlExpression statement with its parameters.</summary>
        public static List<R> Query<R>(IDbConnection db, string sql, ISqlExpression q, int max = int.MaxValue) => List<R>(db, sql, q.Params, max);
    }
}
