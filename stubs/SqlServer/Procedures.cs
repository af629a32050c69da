// Stand-in for SQL Server stored procedures: the contract between the TDS server and the procedures written in C#.
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class ProcedureAttribute(string name) : Attribute { public string Name { get; } = name; } // name without "dbo."

public sealed class ProcCall
{
	readonly Func<string, (string Name, object? Value)[], SqliteCommand> _cmd;
	readonly Action<SqliteDataReader> _send;

	internal ProcCall(SqliteConnection db, IReadOnlyDictionary<string, object?> args, Func<string, (string Name, object? Value)[], SqliteCommand> cmd, Action<SqliteDataReader> send)
	{ Db = db; Args = args; _cmd = cmd; _send = send; }

	public SqliteConnection Db { get; }                        // open connection of the session (MSSQL collation registered)
	public IReadOnlyDictionary<string, object?> Args { get; }  // parameter names without '@', case-insensitive; DBNull -> null
	public Dictionary<string, object?> Output { get; } = new(StringComparer.OrdinalIgnoreCase); // OUTPUT parameter values to return

	public T? Arg<T>(string name)
	{
		if (!Args.TryGetValue(name, out var v) || v is null) return default;
		if (v is T t) return t;
		var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		if (type == typeof(Guid)) return (T)(object)Guid.Parse(v.ToString()!);
		if (type == typeof(DateTime) && v is string s) return (T)(object)DateTime.Parse(s, CultureInfo.InvariantCulture);
		if (type == typeof(bool) && v is string b) return (T)(object)(b == "1" || b.Equals("true", StringComparison.OrdinalIgnoreCase) || b.Equals("Y", StringComparison.OrdinalIgnoreCase));
		return (T)Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
	}

	public int Exec(string sqliteSql, params (string Name, object? Value)[] ps)
	{ using var c = _cmd(sqliteSql, ps); return c.ExecuteNonQuery(); }

	public object? Scalar(string sqliteSql, params (string Name, object? Value)[] ps)
	{ using var c = _cmd(sqliteSql, ps); var v = c.ExecuteScalar(); return v is DBNull ? null : v; }

	public void Result(string sqliteSql, params (string Name, object? Value)[] ps)
	{ using var c = _cmd(sqliteSql, ps); using var r = c.ExecuteReader(); _send(r); }
}

public static class Procedures
{
	// Every [Procedure] method of the assembly, by name (case-insensitive, without "dbo.").
	public static readonly Dictionary<string, Func<ProcCall, int>> All = Find();

	static Dictionary<string, Func<ProcCall, int>> Find()
	{
		var d = new Dictionary<string, Func<ProcCall, int>>(StringComparer.OrdinalIgnoreCase);
		foreach (var t in typeof(Procedures).Assembly.GetTypes().Where(t => t.IsPublic && t.IsAbstract && t.IsSealed))
			foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
				foreach (var a in m.GetCustomAttributes<ProcedureAttribute>())
					d[a.Name] = m.CreateDelegate<Func<ProcCall, int>>();
		return d;
	}
}
