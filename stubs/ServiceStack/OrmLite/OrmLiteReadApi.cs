// Stand-in for ServiceStack OrmLite: the read API (raw SQL and typed expressions), as the callers use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteReadApi
    {
        /// <summary>All rows of T's table.</summary>
        public static List<T> Select<T>(this IDbConnection dbConn) => OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, ""), null);

        /// <summary>A full SELECT, or a condition on T's table; <paramref name="anonType"/> holds the parameters.</summary>
        public static List<T> Select<T>(this IDbConnection dbConn, string sql, object anonType = null) =>
            OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, sql), anonType);
        public static List<T> Select<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) =>
            OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, sql), sqlParams);

        public static T Single<T>(this IDbConnection dbConn, string sql, object anonType = null) =>
            OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, sql), anonType, 1).FirstOrDefault();
        public static T Single<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) =>
            OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, sql), sqlParams, 1).FirstOrDefault();
        public static T Single<T>(this IDbConnection dbConn, string sql, params IDbDataParameter[] sqlParams) =>
            OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, sql), sqlParams, 1).FirstOrDefault();

        /// <summary>The row whose primary key is <paramref name="idValue"/>, or null.</summary>
        public static T SingleById<T>(this IDbConnection dbConn, object idValue)
        {
            var def = ModelDefinition.For(typeof(T));
            // The SQL is always SQL Server syntax (TOP 1, bracket quoting), whatever database the
            // connection reaches, unlike OrmLite, whose dialect provider writes the SQL.
            return OrmLiteExec.List<T>(dbConn, "SELECT TOP 1 " + string.Join(", ", def.FieldDefinitions.Select(f => "[" + f.FieldName + "]"))
                + " FROM " + def.QuotedTableName + " WHERE [" + def.PrimaryKey.FieldName + "] = @0",
                new Dictionary<string, object> { { "0", idValue } }, 1).FirstOrDefault();
        }

        /// <summary>The rows whose primary key is one of <paramref name="idValues"/>.</summary>
        public static List<T> SelectByIds<T>(this IDbConnection dbConn, IEnumerable idValues)
        {
            var ids = idValues?.Cast<object>().Distinct().ToList() ?? new List<object>();
            if (ids.Count == 0) return new List<T>();
            var def = ModelDefinition.For(typeof(T));
            var ps = new Dictionary<string, object>();
            for (int i = 0; i < ids.Count; i++) ps[i.ToString()] = ids[i];
            return OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, "[" + def.PrimaryKey.FieldName + "] IN ("
                + string.Join(",", ps.Keys.Select(k => "@" + k)) + ")"), ps);
        }

        /// <summary>The rows where column <paramref name="name"/> equals <paramref name="value"/>.</summary>
        public static List<T> Where<T>(this IDbConnection dbConn, string name, object value)
        {
            var def = ModelDefinition.For(typeof(T));
            var column = def.GetField(name)?.FieldName ?? name;
            return OrmLiteExec.List<T>(dbConn, OrmLiteExec.ToSelect<T>(dbConn, "[" + column + "] = @0"),
                new Dictionary<string, object> { { "0", value } });
        }

        public static List<T> SqlList<T>(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.List<T>(dbConn, sql, anonType);
        public static List<T> SqlList<T>(this IDbConnection dbConn, string sql, Dictionary<string, object> dict) => OrmLiteExec.List<T>(dbConn, sql, dict);
        public static List<T> SqlList<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) => OrmLiteExec.List<T>(dbConn, sql, sqlParams);
        public static List<T> SqlList<T>(this IDbConnection dbConn, string sql, params IDbDataParameter[] sqlParams) => OrmLiteExec.List<T>(dbConn, sql, sqlParams);

        public static List<T> SqlColumn<T>(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.List<T>(dbConn, sql, anonType);
        public static List<T> SqlColumn<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) => OrmLiteExec.List<T>(dbConn, sql, sqlParams);

        public static T SqlScalar<T>(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.Scalar<T>(dbConn, sql, anonType);
        public static T SqlScalar<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) => OrmLiteExec.Scalar<T>(dbConn, sql, sqlParams);
        public static T SqlScalar<T>(this IDbConnection dbConn, string sql, params IDbDataParameter[] sqlParams) => OrmLiteExec.Scalar<T>(dbConn, sql, sqlParams);

        public static T Scalar<T>(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.Scalar<T>(dbConn, sql, anonType);
        public static T Scalar<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams) => OrmLiteExec.Scalar<T>(dbConn, sql, sqlParams);
        public static T Scalar<T>(this IDbConnection dbConn, string sql, params IDbDataParameter[] sqlParams) => OrmLiteExec.Scalar<T>(dbConn, sql, sqlParams);
        public static T Scalar<T>(this IDbConnection dbConn, ISqlExpression sqlExpression) =>
            OrmLiteExec.Scalar<T>(dbConn, sqlExpression.ToSelectStatement(), sqlExpression.Params);

        /// <summary>The first column of the rows <paramref name="query"/> selects.</summary>
        public static List<T> Column<T>(this IDbConnection dbConn, ISqlExpression query) => OrmLiteExec.Query<T>(dbConn, query.ToSelectStatement(), query);
        public static List<T> Column<T>(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.List<T>(dbConn, sql, anonType);

        public static int ExecuteNonQuery(this IDbConnection dbConn, string sql, object anonType = null) => OrmLiteExec.NonQuery(dbConn, sql, anonType);

        /// <summary>A stored-procedure command with <paramref name="inParams"/> bound; the caller executes and disposes it.</summary>
        public static IDbCommand SqlProc(this IDbConnection dbConn, string name, object inParams = null, bool excludeDefaults = false)
        {
            if (excludeDefaults && inParams != null && !(inParams is IEnumerable))
                inParams = inParams.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(inParams)))
                    .Where(kv => kv.Value != null && !(kv.Value.GetType().IsValueType && kv.Value.Equals(Activator.CreateInstance(kv.Value.GetType())))).ToList();
            return OrmLiteExec.Command(dbConn, name, inParams, CommandType.StoredProcedure);
        }
    }

    public static class OrmLiteReadExpressionsApi
    {
        public static SqlExpression<T> From<T>(this IDbConnection dbConn) => dbConn.Expr<T>();

        public static IDbTransaction OpenTransaction(this IDbConnection dbConn) => OpenTransaction(dbConn, IsolationLevel.ReadCommitted);
        public static IDbTransaction OpenTransaction(this IDbConnection dbConn, IsolationLevel isolationLevel)
        {
            if (dbConn.State != ConnectionState.Open) dbConn.Open();
            return dbConn.BeginTransaction(isolationLevel);
        }

        public static List<T> Select<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate) => Select(dbConn, dbConn.From<T>().Where(predicate));
        public static List<T> Select<T>(this IDbConnection dbConn, Func<SqlExpression<T>, SqlExpression<T>> expression) => Select(dbConn, expression(dbConn.From<T>()));
        public static List<T> Select<T>(this IDbConnection dbConn, SqlExpression<T> expression) =>
            OrmLiteExec.Query<T>(dbConn, expression.ToSelectStatement(), expression);
        public static List<Into> Select<Into, From>(this IDbConnection dbConn, SqlExpression<From> expression) =>
            OrmLiteExec.Query<Into>(dbConn, expression.ToSelectStatement(), expression);

        /// <summary>The first matching row, or null.</summary>
        public static T Single<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate) => Single(dbConn, dbConn.From<T>().Where(predicate));
        public static T Single<T>(this IDbConnection dbConn, SqlExpression<T> expression)
        {
            var rows = expression.Rows;
            expression.Rows = 1;
            try { return OrmLiteExec.Query<T>(dbConn, expression.ToSelectStatement(), expression, 1).FirstOrDefault(); }
            finally { expression.Rows = rows; }
        }
        public static T First<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate) => Single(dbConn, predicate);

        public static bool Exists<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate)
        {
            var q = dbConn.From<T>().Where(predicate);
            return OrmLiteExec.Scalar<object>(dbConn, q.ToExistStatement(), q.Params) != null;
        }

        public static long Count<T>(this IDbConnection dbConn) => Count(dbConn, dbConn.From<T>());
        public static long Count<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate) => Count(dbConn, dbConn.From<T>().Where(predicate));
        public static long Count<T>(this IDbConnection dbConn, SqlExpression<T> expression)
        {
            var sql = expression.ToCountStatement();
            return OrmLiteExec.Scalar<long>(dbConn, sql, expression.Params);
        }
    }

    public static class OrmLiteReadApiAsync
    {
        /// <summary>
        /// Runs fn at once on the caller's thread and returns an already completed or faulted task,
        /// so the Async methods below never run asynchronously and ignore their CancellationToken;
        /// OrmLite uses the provider's async commands instead.
        /// </summary>
        internal static Task<R> Async<R>(Func<R> fn)
        {
            try { return Task.FromResult(fn()); }
            catch (Exception ex) { return Task.FromException<R>(ex); }
        }

        public static Task<List<T>> SqlListAsync<T>(this IDbConnection dbConn, string sql, object anonType = null, CancellationToken token = default) =>
            Async(() => dbConn.SqlList<T>(sql, anonType));
        public static Task<List<T>> SqlListAsync<T>(this IDbConnection dbConn, string sql, IEnumerable<IDbDataParameter> sqlParams, CancellationToken token = default) =>
            Async(() => dbConn.SqlList<T>(sql, sqlParams));
        public static Task<T> ScalarAsync<T>(this IDbConnection dbConn, string sql, object anonType = null, CancellationToken token = default) =>
            Async(() => dbConn.Scalar<T>(sql, anonType));
    }

    public static class OrmLiteReadExpressionsApiAsync
    {
        public static Task<List<T>> SelectAsync<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Select(predicate));
        public static Task<List<T>> SelectAsync<T>(this IDbConnection dbConn, SqlExpression<T> expression, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Select(expression));
        public static Task<T> SingleAsync<T>(this IDbConnection dbConn, Expression<Func<T, bool>> predicate, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Single(predicate));
        public static Task<long> CountAsync<T>(this IDbConnection dbConn, SqlExpression<T> expression, CancellationToken token = default) =>
            OrmLiteReadApiAsync.Async(() => dbConn.Count(expression));
    }

    public static class OrmLiteResultsFilterExtensions
    {
        /// <summary>
        /// Calls ExecuteNonQuery directly, so OrmLiteConfig's results filter never sees the command
        /// here, unlike OrmLite's ExecNonQuery, which checks for a results filter first.
        /// </summary>
        public static int ExecNonQuery(this IDbCommand dbCmd) => dbCmd.ExecuteNonQuery();
    }

    public static class DbDataParameterExtensions
    {
        /// <summary>A parameter (not yet added to a command). Takes every shape the callers use: a field type in third place
        /// or named fieldType/Type, a DbType named dbType/DbType/type, sizes named size/parameterSize.</summary>
        public static IDbDataParameter CreateParam(this IDbConnection db, string name, object value = null, Type fieldType = null, DbType? dbType = null,
            byte? precision = null, byte? scale = null, int? size = null, Type Type = null, DbType? DbType = null, int? parameterSize = null, DbType? type = null) =>
            Param(db, null, name, value, fieldType ?? Type, dbType ?? DbType ?? type, precision, scale, size ?? parameterSize);

        /// <summary>A parameter with a DbType in third place: CreateParam(name, value, DbType.String).</summary>
        public static IDbDataParameter CreateParam(this IDbConnection db, string name, object value, DbType dbType, int? size = null) =>
            Param(db, null, name, value, null, dbType, null, null, size);

        internal static IDbDataParameter Param(IDbConnection db, IDbCommand dbCmd, string name, object value, Type fieldType, DbType? dbType, byte? precision, byte? scale, int? size)
        {
            using (var cmd = dbCmd == null ? db.CreateCommand() : null)
            {
                var p = OrmLiteExec.NewParam(dbCmd ?? cmd, name, OrmLiteUtils.ToDbValue(value));
                var t = dbType ?? ToDbType(fieldType);
                if (t.HasValue) p.DbType = t.Value;
                if (precision.HasValue) p.Precision = precision.Value;
                if (scale.HasValue) p.Scale = scale.Value;
                if (size.HasValue) p.Size = size.Value;
                return p;
            }
        }

        static DbType? ToDbType(Type type)
        {
            if (type == null) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(char) || type.IsEnum) return System.Data.DbType.String;
            if (type == typeof(DateTime)) return System.Data.DbType.DateTime;
            if (type == typeof(decimal)) return System.Data.DbType.Decimal;
            if (type == typeof(int)) return System.Data.DbType.Int32;
            if (type == typeof(long)) return System.Data.DbType.Int64;
            if (type == typeof(short)) return System.Data.DbType.Int16;
            if (type == typeof(byte)) return System.Data.DbType.Byte;
            if (type == typeof(bool)) return System.Data.DbType.Boolean;
            if (type == typeof(double)) return System.Data.DbType.Double;
            if (type == typeof(float)) return System.Data.DbType.Single;
            if (type == typeof(Guid)) return System.Data.DbType.Guid;
            if (type == typeof(byte[])) return System.Data.DbType.Binary;
            return null;
        }
    }

    public static class OrmLiteReadCommandExtensions
    {
        /// <summary>A parameter for this command (not added to it): CreateParam(name, value[, typeof(X)]).</summary>
        public static IDbDataParameter CreateParam(this IDbCommand dbCmd, string name, object value = null, Type fieldType = null,
            ParameterDirection direction = ParameterDirection.Input, DbType? dbType = null, byte? precision = null, byte? scale = null, int? size = null)
        {
            var p = DbDataParameterExtensions.Param(null, dbCmd, name, value, fieldType, dbType, precision, scale, size);
            p.Direction = direction;
            return p;
        }
    }
}
