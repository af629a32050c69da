// Stand-in for ServiceStack AutoQueryFeature: serves QueryDb<T> request DTOs through OrmLite (filters by property name, Skip, Take, OrderBy, MaxLimit).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using ServiceStack.Data;
using ServiceStack.Host;
using ServiceStack.OrmLite;

namespace ServiceStack
{
    public class AutoQueryFeature : IPlugin
    {
        /// <summary>The most rows one query returns (also the default Take).</summary>
        public int? MaxLimit { get; set; }

        static readonly HashSet<string> QueryBaseNames = new HashSet<string>(
            typeof(QueryBase).GetProperties().Select(p => p.Name), StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers every QueryDb&lt;T&gt; request DTO of the host's assemblies that no service handles.</summary>
        public void Register(IAppHost appHost)
        {
            var assemblies = (appHost as ServiceStackHost)?.ServiceAssemblies ?? new List<Assembly>();
            foreach (var type in assemblies.SelectMany(ServiceController.GetLoadableTypes))
                if (!type.IsAbstract && typeof(IQueryDb).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    appHost.ServiceController.RegisterHandler(type, (req, dto) => Execute(req, (QueryBase)dto));
        }

        static readonly MethodInfo ExecuteGeneric = typeof(AutoQueryFeature).GetMethod(nameof(Query), BindingFlags.NonPublic | BindingFlags.Instance);

        public object Execute(IRequest req, QueryBase dto)
        {
            var tableType = ((IQueryDb)dto).TableType;
            try { return ExecuteGeneric.MakeGenericMethod(tableType).Invoke(this, new object[] { req, dto }); }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Equality filters from the DTO's own set properties and from query-string/form keys naming a column; ORDER BY OrderBy/OrderByDesc (comma lists, '-' for descending) or the key; paging by Skip/Take capped at MaxLimit.</summary>
        QueryResponse<T> Query<T>(IRequest req, QueryBase dto)
        {
            // In this stub, filters are plain equality on columns named exactly like a property or
            // request key, and Include and Fields are never read. ServiceStack's AutoQuery also
            // applies implicit conventions such as GreaterThan or StartsWith suffixes, returns
            // only the listed Fields, and fills Total only when asked through Include=Total or its
            // IncludeTotal option. This stub always runs the COUNT query.
            var model = ModelDefinition.For(typeof(T));
            var filters = new Dictionary<FieldDefinition, string>();
            var values = new Dictionary<FieldDefinition, object>();
            foreach (var p in dto.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (QueryBaseNames.Contains(p.Name) || p.GetIndexParameters().Length > 0) continue;
                var field = model.GetField(p.Name);
                var value = p.GetValue(dto);
                if (field != null && value != null && !(value is string s && s.Length == 0)) values[field] = value;
            }
            foreach (var source in new[] { req.QueryString, req.FormData })
                foreach (string key in source.AllKeys)
                {
                    if (key == null || QueryBaseNames.Contains(key)) continue;
                    var field = model.GetField(key);
                    if (field != null && !values.ContainsKey(field))
                        values[field] = RequestBinder.ConvertValue(source[key], field.FieldType);
                }

            using (var db = HostContext.Resolve<IDbConnectionFactory>().OpenDbConnection())
            {
                var dialect = (db as OrmLiteConnection)?.DialectProvider;
                var ps = new List<IDbDataParameter>();
                var where = new List<string>();
                foreach (var pair in values)
                {
                    if (pair.Value == null) { where.Add(Quote(pair.Key.FieldName) + " IS NULL"); continue; }
                    var name = "@p" + ps.Count;
                    where.Add(Quote(pair.Key.FieldName) + " = " + name);
                    ps.Add(db.CreateParam(name.Substring(1), pair.Value, pair.Key.FieldType));
                }
                var whereSql = where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "";
                var total = db.SqlScalar<int>("SELECT COUNT(*) FROM " + model.QuotedTableName + whereSql, ps.ToArray());

                var orderBy = new List<string>();
                foreach (var spec in new[] { Tuple.Create(dto.OrderBy, false), Tuple.Create(dto.OrderByDesc, true) })
                    foreach (var item in (spec.Item1 ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()))
                    {
                        var desc = spec.Item2 ^ item.StartsWith("-");
                        var field = model.GetField(item.TrimStart('-'));
                        if (field == null) throw new ArgumentException("Unknown field in OrderBy: " + item);
                        orderBy.Add(Quote(field.FieldName) + (desc ? " DESC" : ""));
                    }
                if (orderBy.Count == 0) orderBy.AddRange(model.PrimaryKeys.Select(k => Quote(k.FieldName)));

                var skip = Math.Max(0, dto.Skip ?? 0);
                var take = Math.Max(0, Math.Min(dto.Take ?? MaxLimit ?? int.MaxValue, MaxLimit ?? int.MaxValue));
                string sql;
                List<T> rows;
                var orderSql = orderBy.Count > 0 ? " ORDER BY " + string.Join(", ", orderBy) : "";
                if (dialect == null || dialect.UseOffsetFetch)
                {
                    sql = "SELECT * FROM " + model.QuotedTableName + whereSql + (orderSql.Length > 0 ? orderSql : " ORDER BY (SELECT NULL)")
                        + " OFFSET " + skip + " ROWS" + (take < int.MaxValue ? " FETCH NEXT " + take + " ROWS ONLY" : "");
                    rows = db.SqlList<T>(sql, ps.ToArray());
                }
                else
                {
                    var top = take < int.MaxValue ? "TOP " + (skip + (long)take) + " " : "";
                    sql = "SELECT " + top + "* FROM " + model.QuotedTableName + whereSql + orderSql;
                    rows = db.SqlList<T>(sql, ps.ToArray()).Skip(skip).ToList();
                }
                return new QueryResponse<T> { Offset = skip, Total = total, Results = rows };
            }
        }

        static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";
    }
}
