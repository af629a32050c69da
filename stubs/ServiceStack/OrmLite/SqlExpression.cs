// Stand-in for ServiceStack OrmLite: SqlExpression<T> (typed query builder) and the lambda-to-T-SQL translation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace ServiceStack.OrmLite
{
    public interface ISqlExpression
    {
        /// <summary>Parameter values of the last rendered statement, by name (@0, @1 ...).</summary>
        List<KeyValuePair<string, object>> Params { get; }
        string ToSelectStatement();
    }

    /// <summary>Values compared with columns inside expressions: <c>Sql.In(x.Col, list)</c>.</summary>
    public static class Sql
    {
        public static bool In<T, TItem>(T value, params TItem[] list) => list.Any(x => Equals(x, value));
    }

    public class SqlExpression<T> : ISqlExpression
    {
        class Clause { public string Op; public LambdaExpression Expr; public string Sql; public object[] Args; }
        class Order { public LambdaExpression Expr; public string Sql; public bool Desc; }

        readonly IOrmLiteDialectProvider dialect;
        readonly List<Clause> wheres = new List<Clause>();
        readonly List<KeyValuePair<Type, LambdaExpression>> joins = new List<KeyValuePair<Type, LambdaExpression>>();
        readonly List<Order> orders = new List<Order>();
        LambdaExpression selectExpr, updateExpr;
        string selectSql;
        bool distinct;

        public ModelDefinition ModelDef { get; }
        public int? Offset { get; set; }
        public int? Rows { get; set; }
        public List<KeyValuePair<string, object>> Params { get; private set; } = new List<KeyValuePair<string, object>>();

        public SqlExpression(IOrmLiteDialectProvider dialectProvider)
        {
            dialect = dialectProvider ?? SqlServerDialect.Provider;
            ModelDef = ModelDefinition.For(typeof(T));
        }

        SqlExpression<T> AddWhere(string op, LambdaExpression expr, string sql = null, object[] args = null)
        {
            wheres.Add(new Clause { Op = op, Expr = expr, Sql = sql, Args = args });
            return this;
        }

        public SqlExpression<T> Where(Expression<Func<T, bool>> predicate) => AddWhere("AND", predicate);
        public SqlExpression<T> Where<Target>(Expression<Func<Target, bool>> predicate) => AddWhere("AND", predicate);
        /// <summary>A raw SQL condition; {0}, {1} ... become parameters.</summary>
        public SqlExpression<T> Where(string sqlFilter, params object[] filterParams) => AddWhere("AND", null, sqlFilter, filterParams);
        public SqlExpression<T> And(Expression<Func<T, bool>> predicate) => AddWhere("AND", predicate);
        public SqlExpression<T> And(string sqlFilter, params object[] filterParams) => AddWhere("AND", null, sqlFilter, filterParams);
        public SqlExpression<T> Or(Expression<Func<T, bool>> predicate) => AddWhere("OR", predicate);
        public SqlExpression<T> Or(string sqlFilter, params object[] filterParams) => AddWhere("OR", null, sqlFilter, filterParams);

        public SqlExpression<T> Join<Target>(Expression<Func<T, Target, bool>> joinExpr) => AddJoin(typeof(T), typeof(Target), joinExpr);
        public SqlExpression<T> Join<Source, Target>(Expression<Func<Source, Target, bool>> joinExpr) => AddJoin(typeof(Source), typeof(Target), joinExpr);

        SqlExpression<T> AddJoin(Type source, Type target, LambdaExpression on)
        {
            var joinType = target == typeof(T) || joins.Any(j => j.Key == target) ? source : target;
            joins.Add(new KeyValuePair<Type, LambdaExpression>(joinType, on));
            return this;
        }

        public SqlExpression<T> OrderBy(Expression<Func<T, object>> keySelector) { orders.Clear(); return ThenBy(keySelector); }
        public SqlExpression<T> OrderByDescending(Expression<Func<T, object>> keySelector) { orders.Clear(); return ThenByDescending(keySelector); }
        public SqlExpression<T> ThenBy(Expression<Func<T, object>> keySelector) { orders.Add(new Order { Expr = keySelector }); return this; }
        public SqlExpression<T> ThenByDescending(Expression<Func<T, object>> keySelector) { orders.Add(new Order { Expr = keySelector, Desc = true }); return this; }
        /// <summary>Raw ORDER BY text, e.g. "Name DESC".</summary>
        public SqlExpression<T> OrderBy(string orderBy) { orders.Clear(); if (!string.IsNullOrEmpty(orderBy)) orders.Add(new Order { Sql = orderBy }); return this; }

        public SqlExpression<T> Select(Expression<Func<T, object>> fields) { selectExpr = fields; selectSql = null; distinct = false; return this; }
        public SqlExpression<T> SelectDistinct(Expression<Func<T, object>> fields) { Select(fields); distinct = true; return this; }
        public SqlExpression<T> Select(string selectExpression) { selectSql = selectExpression; selectExpr = null; return this; }

        /// <summary>The fields UpdateOnly writes.</summary>
        public SqlExpression<T> Update(Expression<Func<T, object>> fields) { updateExpr = fields; return this; }

        public SqlExpression<T> Skip(int? skip = null) { Offset = skip; return this; }
        public SqlExpression<T> Take(int? take = null) { Rows = take; return this; }
        public SqlExpression<T> Limit(int skip, int rows) { Offset = skip; Rows = rows; return this; }
        public SqlExpression<T> Limit(int? skip, int? rows) { Offset = skip; Rows = rows; return this; }
        public SqlExpression<T> Limit(int rows) { Offset = null; Rows = rows; return this; }
        public SqlExpression<T> Limit() { Offset = null; Rows = null; return this; }

        // ---- rendering ----

        SqlTranslator NewTranslator()
        {
            Params = new List<KeyValuePair<string, object>>();
            return new SqlTranslator(Params, joins.Count > 0);
        }

        string FromSql(SqlTranslator tr)
        {
            var sb = new StringBuilder(" FROM " + ModelDef.QuotedTableName);
            foreach (var j in joins)
                sb.Append(" INNER JOIN " + ModelDefinition.For(j.Key).QuotedTableName + " ON " + tr.Condition(j.Value));
            return sb.ToString();
        }

        internal string WhereSql(SqlTranslator tr)
        {
            var sb = new StringBuilder();
            foreach (var w in wheres)
            {
                var cond = w.Expr != null ? tr.Condition(w.Expr) : tr.RawSql(w.Sql, w.Args);
                sb.Append(sb.Length == 0 ? cond : " " + w.Op + " " + cond);
            }
            return sb.Length == 0 ? "" : " WHERE " + sb;
        }

        string OrderSql(SqlTranslator tr)
        {
            var parts = new List<string>();
            foreach (var o in orders)
            {
                if (o.Sql != null) { parts.Add(o.Sql); continue; }
                foreach (var c in tr.Columns(o.Expr)) parts.Add(c.Sql + (o.Desc ? " DESC" : ""));
            }
            return parts.Count == 0 ? "" : " ORDER BY " + string.Join(", ", parts);
        }

        string SelectList(SqlTranslator tr)
        {
            if (selectSql != null) return selectSql;
            if (selectExpr != null) return string.Join(", ", tr.Columns(selectExpr).Select(c => c.AliasedSql));
            return string.Join(", ", ModelDef.FieldDefinitions.Select(f => tr.Column(ModelDef, f)));
        }

        public string ToSelectStatement()
        {
            var tr = NewTranslator();
            var select = SelectList(tr);
            var from = FromSql(tr);
            var where = WhereSql(tr);
            var order = OrderSql(tr);
            var head = "SELECT " + (distinct ? "DISTINCT " : "");
            // Paging is always written as T-SQL here (TOP, OFFSET ... FETCH NEXT, or a
            // ROW_NUMBER() subquery), and only the dialect's UseOffsetFetch is consulted, whereas
            // OrmLite hands the parts to the dialect provider's ToSelectStatement to render them
            // in its own syntax.
            if (Offset.GetValueOrDefault() <= 0)
                return head + (Rows.HasValue ? "TOP " + Rows.Value + " " : "") + select + from + where + order;
            if (order.Length == 0)
                order = " ORDER BY " + (ModelDef.PrimaryKey != null ? tr.Column(ModelDef, ModelDef.PrimaryKey) : "1");
            if (dialect.UseOffsetFetch)
                return head + select + from + where + order + " OFFSET " + Offset.Value + " ROWS"
                    + (Rows.HasValue ? " FETCH NEXT " + Rows.Value + " ROWS ONLY" : "");
            var inner = head + select + ", ROW_NUMBER() OVER (" + order.Trim() + ") As RowNum" + from + where;
            return "SELECT * FROM (" + inner + ") AS RowConstrainedResult WHERE RowNum > " + Offset.Value
                + (Rows.HasValue ? " AND RowNum <= " + (Offset.Value + Rows.Value) : "");
        }

        public string ToCountStatement()
        {
            var tr = NewTranslator();
            return "SELECT COUNT(*)" + FromSql(tr) + WhereSql(tr);
        }

        public string ToExistStatement()
        {
            var tr = NewTranslator();
            return "SELECT TOP 1 1" + FromSql(tr) + WhereSql(tr);
        }

        public string ToDeleteRowStatement()
        {
            var tr = NewTranslator();
            return "DELETE FROM " + ModelDef.QuotedTableName + WhereSql(tr);
        }

        /// <summary>UPDATE of the fields named by Update(...) (or all non-key fields) with the values of <paramref name="item"/>.</summary>
        public string ToUpdateStatement(T item, IEnumerable<FieldDefinition> fields = null)
        {
            if (fields == null)
                fields = updateExpr != null ? new SqlTranslator(new List<KeyValuePair<string, object>>(), false).Columns(updateExpr).Select(c => c.Field).Where(f => f != null).ToList()
                    : ModelDef.FieldDefinitions.Where(f => !f.IsPrimaryKey).ToList();
            return ToUpdateStatement(fields.Select(f => new KeyValuePair<FieldDefinition, object>(f, f.GetDbValue(item))));
        }

        /// <summary>UPDATE setting each field to its database value.</summary>
        public string ToUpdateStatement(IEnumerable<KeyValuePair<FieldDefinition, object>> values)
        {
            var tr = NewTranslator();
            var sets = values.Select(kv => "[" + kv.Key.FieldName + "] = " + tr.AddParam(kv.Value)).ToList();
            return "UPDATE " + ModelDef.QuotedTableName + " SET " + string.Join(", ", sets) + WhereSql(tr);
        }

        public override string ToString() => ToSelectStatement();
    }

    /// <summary>Turns lambdas over POCOs into T-SQL text, sending every value as a parameter (@0, @1 ...).</summary>
    internal class SqlTranslator
    {
        internal class Part
        {
            public string Sql;
            public FieldDefinition Field;    // set when the part is a plain column
            public string Name;              // member name for "AS" in select lists
            public string AliasedSql => Name != null && Field != null && !string.Equals(Name, Field.FieldName, StringComparison.OrdinalIgnoreCase) ? Sql + " AS [" + Name + "]" : Sql;
        }
        class Lit { public object Value; }

        readonly List<KeyValuePair<string, object>> ps;
        readonly bool qualify;
        HashSet<ParameterExpression> lambdaParams = new HashSet<ParameterExpression>();

        public SqlTranslator(List<KeyValuePair<string, object>> ps, bool qualify)
        {
            this.ps = ps;
            this.qualify = qualify;
        }

        public string AddParam(object value)
        {
            var name = "@" + ps.Count;
            ps.Add(new KeyValuePair<string, object>(name, value is DBNull ? null : value));
            return name;
        }

        /// <summary>
        /// Tables and columns are always quoted with square brackets, whatever dialect was given,
        /// where OrmLite asks the dialect provider to quote each name.
        /// </summary>
        public string Column(ModelDefinition def, FieldDefinition f) => (qualify ? "[" + def.ModelName + "]." : "") + "[" + f.FieldName + "]";

        /// <summary>A raw condition whose {0}, {1} ... placeholders become parameters.</summary>
        public string RawSql(string sql, object[] args)
        {
            if (args == null || args.Length == 0) return "(" + sql + ")";
            var names = args.Select(a => OrmLiteUtils.IsValueList(a)
                ? InList(((IEnumerable)a).Cast<object>()) : AddParam(OrmLiteUtils.ToDbValue(a))).ToArray<object>();
            return "(" + string.Format(sql, names) + ")";
        }

        string InList(IEnumerable<object> values, FieldDefinition field = null)
        {
            var names = values.Select(v => AddParam(ToFieldValue(v, field))).ToList();
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }

        public string Condition(LambdaExpression lambda)
        {
            lambdaParams = new HashSet<ParameterExpression>(lambda.Parameters);
            var r = Visit(lambda.Body);
            return "(" + AsCondition(r) + ")";
        }

        public List<Part> Columns(LambdaExpression lambda)
        {
            lambdaParams = new HashSet<ParameterExpression>(lambda.Parameters);
            var body = lambda.Body;
            while (body.NodeType == ExpressionType.Convert) body = ((UnaryExpression)body).Operand;
            var list = new List<Part>();
            if (body is NewExpression ne)
            {
                for (int i = 0; i < ne.Arguments.Count; i++)
                {
                    var p = AsPart(Visit(ne.Arguments[i]));
                    p.Name = ne.Members?[i].Name;
                    list.Add(p);
                }
            }
            else if (body is MemberInitExpression mi)
            {
                foreach (var b in mi.Bindings.OfType<MemberAssignment>())
                {
                    var p = AsPart(Visit(b.Expression));
                    p.Name = b.Member.Name;
                    list.Add(p);
                }
            }
            else list.Add(AsPart(Visit(body)));
            return list;
        }

        Part AsPart(object r) => r as Part ?? new Part { Sql = AddParam(OrmLiteUtils.ToDbValue(((Lit)r).Value)) };

        string AsCondition(object r)
        {
            if (r is Lit lit) return lit.Value is bool b && b ? "1=1" : "1=0";
            var p = (Part)r;
            if (p.Field != null && (Nullable.GetUnderlyingType(p.Field.FieldType) ?? p.Field.FieldType) == typeof(bool))
                return p.Sql + " = " + AddParam(true);
            return p.Sql;
        }

        bool DependsOnParam(Expression e)
        {
            var finder = new ParamFinder(lambdaParams);
            finder.Visit(e);
            return finder.Found;
        }

        class ParamFinder : ExpressionVisitor
        {
            readonly HashSet<ParameterExpression> set;
            public bool Found;
            public ParamFinder(HashSet<ParameterExpression> set) { this.set = set; }
            protected override Expression VisitParameter(ParameterExpression node) { if (set.Contains(node)) Found = true; return node; }
        }

        static object Evaluate(Expression e)
        {
            switch (e)
            {
                case ConstantExpression c: return c.Value;
                case MemberExpression m:
                    var target = m.Expression == null ? null : Evaluate(m.Expression);
                    if (m.Member is FieldInfo fi) return fi.GetValue(target);
                    if (m.Member is PropertyInfo pi) return pi.GetValue(target);
                    break;
            }
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }

        object Visit(Expression e)
        {
            if (!DependsOnParam(e)) return new Lit { Value = Evaluate(e) };
            switch (e.NodeType)
            {
                case ExpressionType.Lambda: return Visit(((LambdaExpression)e).Body);
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote:
                    return Visit(((UnaryExpression)e).Operand);
                case ExpressionType.Not:
                    return new Part { Sql = "NOT (" + AsCondition(Visit(((UnaryExpression)e).Operand)) + ")" };
                case ExpressionType.MemberAccess: return VisitMember((MemberExpression)e);
                case ExpressionType.Call: return VisitCall((MethodCallExpression)e);
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                    return VisitLogical((BinaryExpression)e);
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    var b = (BinaryExpression)e;
                    return Compare(b.NodeType, Visit(b.Left), Visit(b.Right));
                case ExpressionType.Add:
                case ExpressionType.Subtract:
                case ExpressionType.Multiply:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                    var a = (BinaryExpression)e;
                    var op = a.NodeType == ExpressionType.Add ? "+" : a.NodeType == ExpressionType.Subtract ? "-"
                        : a.NodeType == ExpressionType.Multiply ? "*" : a.NodeType == ExpressionType.Divide ? "/" : "%";
                    return new Part { Sql = "(" + AsPart(Visit(a.Left)).Sql + " " + op + " " + AsPart(Visit(a.Right)).Sql + ")" };
                case ExpressionType.Coalesce:
                    var co = (BinaryExpression)e;
                    return new Part { Sql = "COALESCE(" + AsPart(Visit(co.Left)).Sql + ", " + AsPart(Visit(co.Right)).Sql + ")" };
                case ExpressionType.Conditional:
                    var ce = (ConditionalExpression)e;
                    if (!DependsOnParam(ce.Test)) return Visit((bool)Evaluate(ce.Test) ? ce.IfTrue : ce.IfFalse);
                    return new Part { Sql = "(CASE WHEN " + AsCondition(Visit(ce.Test)) + " THEN " + AsPart(Visit(ce.IfTrue)).Sql + " ELSE " + AsPart(Visit(ce.IfFalse)).Sql + " END)" };
            }
            throw new NotSupportedException("OrmLite: expression not supported in SQL: " + e);
        }

        object VisitMember(MemberExpression m)
        {
            if (m.Expression is ParameterExpression pe)
            {
                var def = ModelDefinition.For(pe.Type);
                var f = def.GetField(m.Member.Name) ?? new FieldDefinition { Name = m.Member.Name, FieldName = m.Member.Name, FieldType = (m.Member as PropertyInfo)?.PropertyType ?? typeof(object) };
                return new Part { Sql = Column(def, f), Field = f, Name = m.Member.Name };
            }
            var declaring = m.Member.DeclaringType;
            if (declaring != null && declaring.IsGenericType && declaring.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (m.Member.Name == "Value") return Visit(m.Expression);
                if (m.Member.Name == "HasValue") return new Part { Sql = AsPart(Visit(m.Expression)).Sql + " IS NOT NULL" };
            }
            if (m.Member.Name == "Length" && m.Expression.Type == typeof(string))
                return new Part { Sql = "LEN(" + AsPart(Visit(m.Expression)).Sql + ")" };
            throw new NotSupportedException("OrmLite: member not supported in SQL: " + m);
        }

        object VisitLogical(BinaryExpression b)
        {
            var l = Visit(b.Left);
            var r = Visit(b.Right);
            bool and = b.NodeType == ExpressionType.AndAlso;
            foreach (var (x, y) in new[] { (l, r), (r, l) })
            {
                if (x is Lit lit && lit.Value is bool v)
                {
                    if (and) return v ? y : new Lit { Value = false };
                    return v ? new Lit { Value = true } : y;
                }
            }
            return new Part { Sql = "(" + AsCondition(l) + (and ? " AND " : " OR ") + AsCondition(r) + ")" };
        }

        /// <summary>A value brought to the stored form of the column it is compared with (enum names, chars as text).</summary>
        static object ToFieldValue(object value, FieldDefinition field)
        {
            if (value != null && field != null)
            {
                var t = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
                if (t.IsEnum && !(value is Enum)) value = Enum.ToObject(t, value);
                else if (t == typeof(char) && !(value is char) && !(value is string)) value = Convert.ToChar(value);
            }
            return OrmLiteUtils.ToDbValue(value);
        }

        object Compare(ExpressionType type, object l, object r)
        {
            string op = type == ExpressionType.Equal ? "=" : type == ExpressionType.NotEqual ? "<>" : type == ExpressionType.LessThan ? "<"
                : type == ExpressionType.LessThanOrEqual ? "<=" : type == ExpressionType.GreaterThan ? ">" : ">=";
            if (l is Lit && r is Part) { var t = l; l = r; r = t; op = op == "<" ? ">" : op == ">" ? "<" : op == "<=" ? ">=" : op == ">=" ? "<=" : op; }
            var left = (Part)l;
            if (r is Lit lit)
            {
                if (lit.Value == null && (op == "=" || op == "<>"))
                    return new Part { Sql = left.Sql + (op == "=" ? " IS NULL" : " IS NOT NULL") };
                return new Part { Sql = left.Sql + " " + op + " " + AddParam(ToFieldValue(lit.Value, left.Field)) };
            }
            return new Part { Sql = left.Sql + " " + op + " " + ((Part)r).Sql };
        }

        object VisitCall(MethodCallExpression m)
        {
            var name = m.Method.Name;
            // Sql.In(col, values) / list.Contains(col) / Enumerable.Contains(list, col): col IN (@0,@1...)
            Expression listExpr = null, itemExpr = null;
            if (m.Method.DeclaringType == typeof(Sql) && name == "In") { itemExpr = m.Arguments[0]; listExpr = m.Arguments[1]; }
            else if (name == "Contains" && m.Object == null && m.Arguments.Count == 2) { listExpr = m.Arguments[0]; itemExpr = m.Arguments[1]; }
            else if (name == "Contains" && m.Object != null && m.Object.Type != typeof(string) && m.Arguments.Count == 1) { listExpr = m.Object; itemExpr = m.Arguments[0]; }
            if (listExpr != null)
            {
                var col = AsPart(Visit(itemExpr));
                var values = ((IEnumerable)Evaluate(listExpr) ?? new object[0]).Cast<object>().ToList();
                if (values.Count == 1 && OrmLiteUtils.IsValueList(values[0])) values = ((IEnumerable)values[0]).Cast<object>().ToList();
                if (values.Count == 0) return new Lit { Value = false };
                return new Part { Sql = col.Sql + " IN (" + InList(values, col.Field) + ")" };
            }
            if (name == "ToString" && m.Arguments.Count == 0 && m.Object != null)
            {
                var target = AsPart(Visit(m.Object));
                return m.Object.Type == typeof(string) ? target : new Part { Sql = "CAST(" + target.Sql + " AS NVARCHAR(4000))" };
            }
            if (m.Object != null && m.Object.Type == typeof(string) && (DependsOnParam(m.Object) || name == "CompareTo"))
            {
                var target = AsPart(Visit(m.Object));
                string Arg(int i) => AsPart(Visit(m.Arguments[i])).Sql;
                string Like(string pattern) => target.Sql + " LIKE " + AddParam(pattern);
                string ArgText(int i) => Evaluate(m.Arguments[i])?.ToString() ?? "";
                switch (name)
                {
                    case "Contains": return new Part { Sql = Like("%" + ArgText(0) + "%") };
                    case "StartsWith": return new Part { Sql = Like(ArgText(0) + "%") };
                    case "EndsWith": return new Part { Sql = Like("%" + ArgText(0)) };
                    case "Equals": return Compare(ExpressionType.Equal, target, Visit(m.Arguments[0]));
                    case "CompareTo": return new Part { Sql = "(CASE WHEN " + target.Sql + " < " + Arg(0) + " THEN -1 WHEN " + target.Sql + " > " + Arg(0) + " THEN 1 ELSE 0 END)" };
                    case "ToUpper": case "ToUpperInvariant": return new Part { Sql = "UPPER(" + target.Sql + ")" };
                    case "ToLower": case "ToLowerInvariant": return new Part { Sql = "LOWER(" + target.Sql + ")" };
                    case "Trim": return new Part { Sql = "LTRIM(RTRIM(" + target.Sql + "))" };
                    case "TrimStart": return new Part { Sql = "LTRIM(" + target.Sql + ")" };
                    case "TrimEnd": return new Part { Sql = "RTRIM(" + target.Sql + ")" };
                    case "Substring":
                        return new Part { Sql = "SUBSTRING(" + target.Sql + ", " + Arg(0) + " + 1, " + (m.Arguments.Count > 1 ? Arg(1) : "8000") + ")" };
                }
            }
            if (m.Method.DeclaringType == typeof(string) && m.Object == null && (name == "IsNullOrEmpty" || name == "IsNullOrWhiteSpace"))
            {
                var col = AsPart(Visit(m.Arguments[0]));
                var text = name == "IsNullOrEmpty" ? col.Sql : "LTRIM(RTRIM(" + col.Sql + "))";
                return new Part { Sql = "(" + col.Sql + " IS NULL OR " + text + " = " + AddParam("") + ")" };
            }
            if (name == "Equals" && m.Object != null && m.Arguments.Count == 1)
                return Compare(ExpressionType.Equal, Visit(m.Object), Visit(m.Arguments[0]));
            if (name == "Equals" && m.Object == null && m.Arguments.Count == 2)
                return Compare(ExpressionType.Equal, Visit(m.Arguments[0]), Visit(m.Arguments[1]));
            throw new NotSupportedException("OrmLite: method not supported in SQL: " + m);
        }
    }
}
