// Stand-in for ServiceStack OrmLite: the write API (Insert, Update, Save, UpdateOnly, Delete, ExecuteSql) and table creation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ServiceStack.DataAnnotations;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteWriteApi
    {
        public static int ExecuteSql(this IDbConnection dbConn, string sql) => OrmLiteExec.NonQuery(dbConn, sql, null);
        public static int ExecuteSql(this IDbConnection dbConn, string sql, object dbParams) => OrmLiteExec.NonQuery(dbConn, sql, dbParams);
        public static int ExecuteSql(this IDbConnection dbConn, string sql, Dictionary<string, object> dbParams) => OrmLiteExec.NonQuery(dbConn, sql, dbParams);

        static Dictionary<string, object> Values(IEnumerable<object> values)
        {
            var d = new Dictionary<string, object>();
            foreach (var v in values) d[d.Count.ToString()] = v;
            return d;
        }

        static string KeyWhere(ModelDefinition def, object obj, List<object> values) =>
            " WHERE " + string.Join(" AND ", def.PrimaryKeys.Select(k => { values.Add(k.GetDbValue(obj)); return "[" + k.FieldName + "] = @" + (values.Count - 1); }));

        /// <summary>Inserts one row; an [AutoIncrement] key gets the new identity. Returns the identity when
        /// <paramref name="selectIdentity"/>, else the rows inserted.</summary>
        public static long Insert<T>(this IDbConnection dbConn, T obj, bool selectIdentity = false, bool enableIdentityInsert = false)
        {
            var def = ModelDefinition.For(typeof(T));
            var auto = enableIdentityInsert ? null : def.AutoIncrementField;
            var fields = def.FieldDefinitions.Where(f => f != auto).ToList();
            var values = fields.Select(f => f.GetDbValue(obj)).ToList();
            // The INSERT, like the TOP 1 and SCOPE_IDENTITY below and the statements in Save and
            // the schema methods, is always written for SQL Server, where OrmLite builds each
            // statement through the connection's dialect provider.
            var sql = "INSERT INTO " + def.QuotedTableName + " (" + string.Join(", ", fields.Select(f => "[" + f.FieldName + "]"))
                + ") VALUES (" + string.Join(", ", fields.Select((f, i) => "@" + i)) + ")";
            if (enableIdentityInsert && def.AutoIncrementField != null)
                sql = "SET IDENTITY_INSERT " + def.QuotedTableName + " ON; " + sql + "; SET IDENTITY_INSERT " + def.QuotedTableName + " OFF";
            if (auto == null)
            {
                var n = OrmLiteExec.NonQuery(dbConn, sql, Values(values));
                return selectIdentity && def.AutoIncrementField != null ? Convert.ToInt64(def.AutoIncrementField.GetValue(obj)) : n;
            }
            var id = OrmLiteExec.Scalar<long>(dbConn, sql + "; SELECT SCOPE_IDENTITY()", Values(values));
            auto.SetValue(obj, OrmLiteUtils.FromDbValue(id, auto.FieldType));
            return selectIdentity ? id : 1;
        }

        public static void Insert<T>(this IDbConnection dbConn, params T[] objs) => InsertAll(dbConn, objs);

        public static void InsertAll<T>(this IDbConnection dbConn, IEnumerable<T> objs) =>
            OrmLiteExec.InTransaction(dbConn, () => { foreach (var o in objs) dbConn.Insert(o); return 0; });

        /// <summary>Updates the row with <paramref name="obj"/>'s key, setting every other field. Returns the rows changed.</summary>
        public static int Update<T>(this IDbConnection dbConn, T obj, Action<IDbCommand> commandFilter = null)
        {
            var def = ModelDefinition.For(typeof(T));
            var fields = def.FieldDefinitions.Where(f => !f.IsPrimaryKey && !f.AutoIncrement).ToList();
            var values = fields.Select(f => f.GetDbValue(obj)).ToList();
            var sql = "UPDATE " + def.QuotedTableName + " SET " + string.Join(", ", fields.Select((f, i) => "[" + f.FieldName + "] = @" + i))
                + KeyWhere(def, obj, values);
            return OrmLiteExec.NonQuery(dbConn, sql, Values(values), commandFilter);
        }

        /// <summary>Inserts the row if no row has its key (or its [AutoIncrement] key is unset), else updates it.
        /// Returns true when a row was inserted. With <paramref name="references"/>, [Reference] children are saved too.</summary>
        public static bool Save<T>(this IDbConnection dbConn, T obj, bool references = false)
        {
            var def = ModelDefinition.For(typeof(T));
            bool inserted;
            var auto = def.AutoIncrementField;
            if (auto != null && def.PrimaryKeys.Contains(auto) && Convert.ToInt64(auto.GetValue(obj) ?? 0L) == 0)
            {
                dbConn.Insert(obj);
                inserted = true;
            }
            else
            {
                var values = new List<object>();
                var sql = "SELECT TOP 1 1 FROM " + def.QuotedTableName + KeyWhere(def, obj, values);
                inserted = OrmLiteExec.Scalar<object>(dbConn, sql, Values(values)) == null;
                if (inserted) dbConn.Insert(obj); else dbConn.Update(obj);
            }
            if (references) SaveReferences(dbConn, def, obj);
            return inserted;
        }

        static void SaveReferences(IDbConnection dbConn, ModelDefinition def, object parent)
        {
            var save = typeof(OrmLiteWriteApi).GetMethod(nameof(Save));
            foreach (var p in def.ModelType.GetProperties().Where(p => p.IsDefined(typeof(ReferenceAttribute), true)))
            {
                var value = p.GetValue(parent);
                if (value == null) continue;
                var children = value is IEnumerable list && !(value is string) ? list.Cast<object>() : new[] { value };
                foreach (var child in children.Where(c => c != null))
                {
                    var childDef = ModelDefinition.For(child.GetType());
                    var fk = childDef.GetField(def.PrimaryKey.Name) ?? childDef.GetField(def.ModelType.Name + "Id");
                    if (fk != null && !fk.IsPrimaryKey) fk.SetValue(child, OrmLiteUtils.FromDbValue(def.PrimaryKey.GetValue(parent), fk.FieldType));
                    save.MakeGenericMethod(child.GetType()).Invoke(null, new object[] { dbConn, child, true });
                }
            }
        }

        /// <summary>Saves every item (see Save) in one transaction; returns the rows inserted.</summary>
        public static int SaveAll<T>(this IDbConnection dbConn, IEnumerable<T> objs) =>
            OrmLiteExec.InTransaction(dbConn, () => objs.Count(o => dbConn.Save(o)));
    }

    public static class OrmLiteWriteExpressionsApi
    {
        static int Update<T>(IDbConnection dbConn, SqlExpression<T> q, T item, IEnumerable<FieldDefinition> fields, Action<IDbCommand> commandFilter)
        {
            var sql = q.ToUpdateStatement(item, fields);
            return OrmLiteExec.NonQuery(dbConn, sql, q.Params, commandFilter);
        }

        /// <summary>Sets the named columns; the row is picked by the primary key when the dictionary holds it.</summary>
        public static int UpdateOnly<T>(this IDbConnection dbConn, Dictionary<string, object> updateFields, Action<IDbCommand> commandFilter = null)
        {
            var def = ModelDefinition.For(typeof(T));
            var q = dbConn.From<T>();
            var keys = def.PrimaryKeys.Where(k => updateFields.Keys.Any(n => def.GetField(n) == k)).ToList();
            foreach (var k in keys)
            {
                var value = updateFields.First(kv => def.GetField(kv.Key) == k).Value;
                q.Where("[" + k.FieldName + "] = {0}", value);
            }
            return UpdateFromDictionary(dbConn, q, updateFields.Where(kv => !keys.Contains(def.GetField(kv.Key))), commandFilter);
        }

        public static int UpdateOnly<T>(this IDbConnection dbConn, Dictionary<string, object> updateFields, Expression<Func<T, bool>> where)
        {
            var q = dbConn.From<T>();
            if (where != null) q.Where(where);
            return UpdateFromDictionary(dbConn, q, updateFields, null);
        }

        static int UpdateFromDictionary<T>(IDbConnection dbConn, SqlExpression<T> q, IEnumerable<KeyValuePair<string, object>> values, Action<IDbCommand> commandFilter)
        {
            var def = q.ModelDef;
            var sets = values.Select(kv =>
            {
                var f = def.GetField(kv.Key) ?? throw new ArgumentException($"OrmLite: {typeof(T).Name} has no field {kv.Key}");
                var t = Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType;
                var v = kv.Value is string s && !OrmLiteUtils.IsScalar(t) ? s
                    : OrmLiteUtils.ToDbValue(kv.Value == null || t.IsInstanceOfType(kv.Value) ? kv.Value : OrmLiteUtils.FromDbValue(kv.Value, t));
                return new KeyValuePair<FieldDefinition, object>(f, v);
            }).ToList();
            if (sets.Count == 0) return 0;
            var sql = q.ToUpdateStatement(sets);
            return OrmLiteExec.NonQuery(dbConn, sql, q.Params, commandFilter);
        }

        /// <summary>Sets the fields <paramref name="onlyFields"/> names to <paramref name="obj"/>'s values, on the rows
        /// <paramref name="where"/> picks (or the row with obj's key).</summary>
        public static int UpdateOnly<T>(this IDbConnection dbConn, T obj, Expression<Func<T, object>> onlyFields = null, Expression<Func<T, bool>> where = null)
        {
            var q = dbConn.From<T>();
            if (onlyFields != null) q.Update(onlyFields);
            if (where != null) q.Where(where);
            else foreach (var k in q.ModelDef.PrimaryKeys) q.Where("[" + k.FieldName + "] = {0}", k.GetValue(obj));
            return Update(dbConn, q, obj, null, null);
        }

        /// <summary>UPDATE with the fields and conditions set on the expression: UpdateOnly(obj, q => q.Update(x => x.Field).Where(...)).</summary>
        public static int UpdateOnly<T>(this IDbConnection dbConn, T obj, Func<SqlExpression<T>, SqlExpression<T>> onlyFields) =>
            Update(dbConn, onlyFields(dbConn.From<T>()), obj, null, null);

        /// <summary>Sets the members assigned in <c>() =&gt; new T { ... }</c> on the rows <paramref name="where"/> picks.</summary>
        public static int UpdateOnly<T>(this IDbConnection dbConn, Expression<Func<T>> updateFields, Expression<Func<T, bool>> where = null, Action<IDbCommand> commandFilter = null)
        {
            var init = updateFields.Body as MemberInitExpression ?? throw new ArgumentException("OrmLite: UpdateOnly needs () => new T { ... }");
            var q = dbConn.From<T>();
            if (where != null) q.Where(where);
            var values = init.Bindings.OfType<MemberAssignment>().Select(b =>
                new KeyValuePair<string, object>(b.Member.Name, Expression.Lambda(b.Expression).Compile().DynamicInvoke()));
            return UpdateFromDictionary(dbConn, q, values.ToList(), commandFilter);
        }

        public static int Delete<T>(this IDbConnection dbConn, Expression<Func<T, bool>> where, Action<IDbCommand> commandFilter = null)
        {
            var q = dbConn.From<T>().Where(where);
            var sql = q.ToDeleteRowStatement();
            return OrmLiteExec.NonQuery(dbConn, sql, q.Params, commandFilter);
        }

        public static int Delete<T>(this IDbConnection dbConn, SqlExpression<T> where)
        {
            var sql = where.ToDeleteRowStatement();
            return OrmLiteExec.NonQuery(dbConn, sql, where.Params);
        }
    }

    /// <summary>
    /// Each method runs synchronously through OrmLiteReadApiAsync.Async and ignores its
    /// CancellationToken.
    /// </summary>
    public static class OrmLiteWriteApiAsync
    {
        public static Task<int> ExecuteSqlAsync(this IDbConnection dbConn, string sql, object dbParams, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.ExecuteSql(sql, dbParams));
        public static Task<bool> SaveAsync<T>(this IDbConnection dbConn, T obj, bool references = false, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Save(obj, references));
        public static Task<long> InsertAsync<T>(this IDbConnection dbConn, T obj, bool selectIdentity = false, bool enableIdentityInsert = false, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Insert(obj, selectIdentity, enableIdentityInsert));
        public static Task<int> UpdateAsync<T>(this IDbConnection dbConn, T obj, Action<IDbCommand> commandFilter = null, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Update(obj, commandFilter));
    }

    public static class OrmLiteWriteExpressionsApiAsync
    {
        public static Task<int> UpdateOnlyAsync<T>(this IDbConnection dbConn, Expression<Func<T>> updateFields, Expression<Func<T, bool>> where = null,
            Action<IDbCommand> commandFilter = null, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.UpdateOnly(updateFields, where, commandFilter));
        public static Task<int> DeleteAsync<T>(this IDbConnection dbConn, Expression<Func<T, bool>> where, Action<IDbCommand> commandFilter = null, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Delete(where, commandFilter));
    }

    public static class OrmLiteSchemaApi
    {
        public static bool TableExists<T>(this IDbConnection dbConn) => TableExists(dbConn, typeof(T));
        public static bool TableExists(this IDbConnection dbConn, Type modelType)
        {
            var def = ModelDefinition.For(modelType);
            // Table existence always comes from INFORMATION_SCHEMA.TABLES, whatever the database,
            // whereas OrmLite asks its dialect provider.
            return dbConn.Scalar<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name"
                + (def.Schema != null ? " AND TABLE_SCHEMA = @schema" : ""),
                new Dictionary<string, object> { { "name", def.ModelName }, { "schema", def.Schema } }) > 0;
        }

        /// <summary>Creates T's table unless it exists; true when it was created.</summary>
        public static bool CreateTableIfNotExists<T>(this IDbConnection dbConn) => CreateTableIfNotExists(dbConn, typeof(T));
        public static bool CreateTableIfNotExists(this IDbConnection dbConn, Type modelType)
        {
            if (dbConn.TableExists(modelType)) return false;
            dbConn.ExecuteSql(ToCreateTableStatement(modelType));
            return true;
        }

        public static void CreateTable<T>(this IDbConnection dbConn, bool overwrite = false)
        {
            if (overwrite) dbConn.DropTable<T>();
            dbConn.ExecuteSql(ToCreateTableStatement(typeof(T)));
        }

        public static void DropTable<T>(this IDbConnection dbConn)
        {
            if (dbConn.TableExists(typeof(T))) dbConn.ExecuteSql("DROP TABLE " + ModelDefinition.For(typeof(T)).QuotedTableName);
        }

        /// <summary>SQL Server DDL for T's table.</summary>
        public static string ToCreateTableStatement(Type modelType)
        {
            var def = ModelDefinition.For(modelType);
            var single = def.PrimaryKeys.Count == 1;
            var cols = def.FieldDefinitions.Select(f =>
            {
                var t = Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType;
                bool notNull = f.IsPrimaryKey || f.IsRequired || (f.FieldType.IsValueType && Nullable.GetUnderlyingType(f.FieldType) == null);
                return "[" + f.FieldName + "] " + ColumnType(t, f.IsPrimaryKey) + (f.AutoIncrement ? " IDENTITY(1,1)" : "")
                    + (single && f.IsPrimaryKey ? " PRIMARY KEY" : notNull ? " NOT NULL" : " NULL");
            }).ToList();
            if (!single && def.PrimaryKeys.Count > 0)
                cols.Add("PRIMARY KEY (" + string.Join(", ", def.PrimaryKeys.Select(k => "[" + k.FieldName + "]")) + ")");
            return "CREATE TABLE " + def.QuotedTableName + " (" + string.Join(", ", cols) + ")";
        }

        static string ColumnType(Type t, bool isKey)
        {
            if (t == typeof(string)) return isKey ? "NVARCHAR(255)" : "NVARCHAR(4000)";
            if (t == typeof(int) || t == typeof(uint) || t == typeof(ushort)) return "INTEGER";
            if (t == typeof(long) || t == typeof(ulong) || t == typeof(TimeSpan)) return "BIGINT";
            if (t == typeof(short)) return "SMALLINT";
            if (t == typeof(byte) || t == typeof(sbyte)) return "TINYINT";
            if (t == typeof(bool)) return "BIT";
            if (t == typeof(decimal)) return "DECIMAL(38,6)";
            if (t == typeof(double)) return "FLOAT";
            if (t == typeof(float)) return "REAL";
            if (t == typeof(DateTime)) return "DATETIME";
            if (t == typeof(DateTimeOffset)) return "DATETIMEOFFSET";
            if (t == typeof(Guid)) return "UNIQUEIDENTIFIER";
            if (t == typeof(byte[])) return "VARBINARY(8000)";
            if (t == typeof(char)) return "NCHAR(1)";
            if (t.IsEnum) return t.IsDefined(typeof(FlagsAttribute), false) ? "BIGINT" : "NVARCHAR(255)";
            return "NVARCHAR(4000)";
        }
    }
}
