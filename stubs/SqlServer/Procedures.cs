// Stand-in for SQL Server stored procedures: the contract between the TDS server and the procedures written in C#.
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

// Marks `public static int X(ProcCall c)` in a public static class as the procedure `name` (without "dbo.").
// Optional `parameters` name the positional arguments (EXEC p 'a', @b) in order.
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class ProcedureAttribute(string name, params string[] parameters) : Attribute
{
	public string Name { get; } = name;
	public string[] Parameters { get; } = parameters;
}

// One call of a procedure. Args holds one entry per argument, in call order, keyed case-insensitively without '@':
// a named argument (@p = value, or an RPC parameter) by its name; a positional one by the attribute's parameter
// name, else, when it is a variable (EXEC p @DocumentNumber), by the variable's name, else by its position ("1").
// Values are SQLite values: string, long, double, byte[] or null (dates as 'yyyy-MM-dd HH:mm:ss.fff' text, GUIDs as text).
public sealed class ProcCall
{
	readonly Session _s;

	internal ProcCall(Session s, Dictionary<string, object?> args) { _s = s; Args = args; }

	public SqliteConnection Db => _s.Db;                       // open connection of the session (MSSQL collation registered)
	public IReadOnlyDictionary<string, object?> Args { get; }  // parameter names without '@', case-insensitive; DBNull -> null
	public Dictionary<string, object?> Output { get; } = new(StringComparer.OrdinalIgnoreCase); // OUTPUT values by name without '@'

	public T? Arg<T>(string name)
	{
		if (!Args.TryGetValue(name, out var v) || v is null) return default;
		if (v is T t) return t;
		var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		if (type == typeof(Guid)) return (T)(object)Guid.Parse(v.ToString()!);
		if (type == typeof(DateTime)) return (T)(object)(v is string s ? Tds.ParseDate(s) ?? DateTime.Parse(s, CultureInfo.InvariantCulture) : Catalog.Date(v)!.Value);
		if (type == typeof(bool) && v is string b) return (T)(object)(b.Trim() is "1" or "Y" or "y" || b.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
		if (type == typeof(string)) return (T)(object)Convert.ToString(v, CultureInfo.InvariantCulture)!;
		return (T)Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
	}

	// SQLite SQL with @name parameters (names given with or without '@'), run on Db in the session's transaction.
	public int Exec(string sqliteSql, params (string Name, object? Value)[] ps) => _s.ProcExec(sqliteSql, ps);
	public object? Scalar(string sqliteSql, params (string Name, object? Value)[] ps) => _s.ProcScalar(sqliteSql, ps);
	// Runs the query and sends its rows as one result set (column types from the declared types, else from the values).
	public void Result(string sqliteSql, params (string Name, object? Value)[] ps) => _s.ProcResult(sqliteSql, ps);
}

public static class Procedures
{
	// Every [Procedure] method of the assembly, by name (case-insensitive, without "dbo.").
	public static readonly Dictionary<string, (Func<ProcCall, int> Body, string[] Parameters)> All = Find();

	static Dictionary<string, (Func<ProcCall, int>, string[])> Find()
	{
		var d = new Dictionary<string, (Func<ProcCall, int>, string[])>(StringComparer.OrdinalIgnoreCase);
		foreach (var t in typeof(Procedures).Assembly.GetTypes().Where(t => t.IsPublic && t.IsAbstract && t.IsSealed))
			foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
				foreach (var a in m.GetCustomAttributes<ProcedureAttribute>())
					d[a.Name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? a.Name[4..] : a.Name] = (m.CreateDelegate<Func<ProcCall, int>>(), a.Parameters);
		return d;
	}
}
