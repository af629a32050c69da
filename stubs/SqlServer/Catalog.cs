// Stand-in for Microsoft SQL Server: the SQLite database, its T-SQL functions, collation, catalog views and app locks.
using System.Globalization;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

public static class Catalog
{
	public static string DbFile = "";
	public static string DbName = "";

	// Text keys compare as on SQL Server: case-insensitive, trailing blanks ignored.
	public static int Compare(string? a, string? b) => string.Compare(a?.TrimEnd(' '), b?.TrimEnd(' '), StringComparison.OrdinalIgnoreCase);

	// Creates the database file from Database/*.sql (sorted by name) when it does not exist.
	public static void Init(string file)
	{
		DbFile = Path.GetFullPath(file);
		DbName = Path.GetFileNameWithoutExtension(file);
		if (File.Exists(DbFile)) return;
		try
		{
			using var db = Open(null);
			Exec(db, "PRAGMA journal_mode=WAL");
			var dir = Path.Combine(AppContext.BaseDirectory, "Database");
			var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray() : [];
			foreach (var f in files)
			{
				Exec(db, "BEGIN");
				if (raw.sqlite3_exec(db.Handle, File.ReadAllText(f), out var err) != raw.SQLITE_OK)
					throw new Exception($"{Path.GetFileName(f)}: {err}");
				Exec(db, "COMMIT");
			}
		}
		catch
		{
			SqliteConnection.ClearAllPools();
			File.Delete(DbFile);
			throw;
		}
	}

	static void Exec(SqliteConnection db, string sql)
	{
		if (raw.sqlite3_exec(db.Handle, sql, out var err) != raw.SQLITE_OK) throw new Exception(err);
	}

	// Opens a connection with the MSSQL collation, the tsql_* functions and the catalog views.
	public static SqliteConnection Open(Session? s)
	{
		var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DbFile, Pooling = false, DefaultTimeout = 30 }.ToString());
		db.Open();
		raw.sqlite3_busy_timeout(db.Handle, 20000);
		db.CreateCollation("MSSQL", Compare);
		db.CreateFunction("tsql_add", (object?[] a) => Add(a));
		db.CreateFunction("tsql_getdate", () => Tds.DateText(DateTime.Now));
		db.CreateFunction("tsql_getutcdate", () => Tds.DateText(DateTime.UtcNow));
		db.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
		db.CreateFunction("tsql_len", (object?[] a) => N(a[0]) is { } v ? (object)(long)Str(v).TrimEnd(' ').Length : null);
		db.CreateFunction("tsql_right", (object?[] a) => N(a[0]) is { } v && N(a[1]) is { } n ? Right(Str(v), (int)Convert.ToInt64(n)) : null);
		db.CreateFunction("tsql_left", (object?[] a) => N(a[0]) is { } v && N(a[1]) is { } n ? Str(v)[..Math.Clamp((int)Convert.ToInt64(n), 0, Str(v).Length)] : null);
		db.CreateFunction("tsql_charindex", (object?[] a) => N(a[0]) is { } f && N(a[1]) is { } v
			? (object)(long)(Str(v).IndexOf(Str(f), Math.Clamp(a.Length > 2 && N(a[2]) is { } st ? (int)Convert.ToInt64(st) - 1 : 0, 0, Str(v).Length), StringComparison.OrdinalIgnoreCase) + 1) : null);
		db.CreateFunction("tsql_convert", (object?[] a) => Convert2(Str(a[0]!), N(a[1]), a.Length > 2 && N(a[2]) is { } st ? Convert.ToInt32(st) : 0));
		db.CreateFunction("tsql_dateadd", (object?[] a) => N(a[1]) is { } n && Date(N(a[2])) is { } d ? Tds.DateText(DateAdd(Str(a[0]!), Convert.ToDouble(n), d)) : null);
		db.CreateFunction("tsql_datediff", (object?[] a) => Date(N(a[1])) is { } d1 && Date(N(a[2])) is { } d2 ? (object)DateDiff(Str(a[0]!), d1, d2) : null);
		db.CreateFunction("tsql_datepart", (object?[] a) => Date(N(a[1])) is { } d ? (object)DatePart(Str(a[0]!), d) : null);
		db.CreateFunction("tsql_eomonth", (object?[] a) => Date(N(a[0])) is { } d ? Tds.DateText(new DateTime(d.Year, d.Month, 1).AddMonths(1).AddDays(-1)) : null);
		db.CreateFunction("tsql_base64", (object?[] a) => N(a[0]) is byte[] b ? Convert.ToBase64String(b) : N(a[0]) is string t ? Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(t)) : null);
		db.CreateFunction("tsql_objname", (object?[] a) => N(a[0]) is { } v ? Str(v).Split('.')[^1].Trim('[', ']', '"') : null);
		db.CreateFunction("tsql_space", (object?[] a) => N(a[0]) is { } n ? new string(' ', (int)Convert.ToInt64(n)) : null);
		db.CreateFunction("tsql_replicate", (object?[] a) => N(a[0]) is { } v && N(a[1]) is { } n ? string.Concat(Enumerable.Repeat(Str(v), (int)Convert.ToInt64(n))) : null);
		db.CreateFunction("tsql_floor", (object?[] a) => N(a[0]) is { } v ? Math.Floor(Convert.ToDouble(v, CultureInfo.InvariantCulture)) : (object?)null);
		db.CreateFunction("tsql_ceiling", (object?[] a) => N(a[0]) is { } v ? Math.Ceiling(Convert.ToDouble(v, CultureInfo.InvariantCulture)) : (object?)null);
		db.CreateFunction("tsql_db_name", (object?[] _) => s?.Database ?? DbName);
		db.CreateFunction("tsql_rowcount", () => s?.RowCount ?? 0L);
		db.CreateFunction("tsql_trancount", () => (long)(s?.TranCount ?? 0));
		db.CreateFunction("tsql_spid", () => (long)(s?.Spid ?? 0));
		var dbName = (s?.Database ?? DbName).Replace("'", "''");
		// catalog ids: rowid * 4 + 1 for tables, + 2 for views (OBJECTPROPERTY reads the type from the id)
		Exec(db, $"""
			CREATE TEMP VIEW sysobjects AS SELECT rowid * 4 + CASE type WHEN 'table' THEN 1 ELSE 2 END AS id, name COLLATE NOCASE AS name,
			  CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, 1 AS uid
			  FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%';
			CREATE TEMP VIEW sys_objects AS SELECT id AS object_id, name, type, CASE type WHEN 'U' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc,
			  1 AS schema_id, 0 AS parent_object_id FROM sysobjects;
			CREATE TEMP VIEW sys_tables AS SELECT * FROM sys_objects WHERE type = 'U';
			CREATE TEMP VIEW sys_views AS SELECT * FROM sys_objects WHERE type = 'V';
			CREATE TEMP VIEW sys_schemas AS SELECT 'dbo' COLLATE NOCASE AS name, 1 AS schema_id;
			CREATE TEMP VIEW sys_databases AS SELECT 'master' COLLATE NOCASE AS name, 1 AS database_id, 'ONLINE' AS state_desc, 0 AS state
			  UNION ALL SELECT '{DbName.Replace("'", "''")}', 5, 'ONLINE', 0;
			CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT '{dbName}' AS TABLE_CATALOG, 'dbo' COLLATE NOCASE AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME,
			  CASE type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%';
			CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT '{dbName}' AS TABLE_CATALOG, 'dbo' COLLATE NOCASE AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME,
			  p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, CASE p."notnull" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE,
			  lower(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END) AS DATA_TYPE,
			  CASE WHEN instr(p.type, '(') > 0 THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) END AS CHARACTER_MAXIMUM_LENGTH
			  FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table','view') AND m.name NOT LIKE 'sqlite%';
			CREATE TEMP VIEW sys_columns AS SELECT o.id AS object_id, c.COLUMN_NAME AS name, c.ORDINAL_POSITION AS column_id FROM INFORMATION_SCHEMA_COLUMNS c JOIN sysobjects o ON o.name = c.TABLE_NAME;
			""");
		return db;
	}

	static object? N(object? v) => v is DBNull ? null : v;
	static string Str(object v) => v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";
	static string Right(string s, int n) => n >= s.Length ? s : s[(s.Length - Math.Max(n, 0))..];

	static bool IsNum(object v) => v is long or double or int;

	// + on SQL Server: numbers add, strings join; a string meeting a number is read as a number.
	static object? Add(object?[] a)
	{
		object? acc = N(a[0]);
		for (int i = 1; i < a.Length; i++)
		{
			var b = N(a[i]);
			if (acc is null || b is null) return null;
			if (acc is string sa && b is string sb) { acc = sa + sb; continue; }
			if (acc is byte[] ba && b is byte[] bb) { acc = ba.Concat(bb).ToArray(); continue; }
			if (acc is string sd && IsNum(b) && Tds.ParseDate(sd) is { } dt && sd.Length >= 10 && sd[4] == '-') { acc = Tds.DateText(dt.AddDays(Convert.ToDouble(b))); continue; }
			var x = Num(acc); var y = Num(b);
			if (x is null || y is null)
			{
				if (IsNum(acc) && b is string) throw new InvalidOperationException($"Conversion failed when converting the varchar value '{b}' to data type int.");
				// A non-numeric string followed by a number is joined here as text. SQL Server
				// instead converts the string to the number's type and fails.
				acc = Str(acc) + Str(b); continue;
			}
			acc = x is long lx && y is long ly ? lx + ly : (object)(Convert.ToDouble(x) + Convert.ToDouble(y));
		}
		return acc;
	}

	static object? Num(object v) => v switch
	{
		long or double => v,
		string s when long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) => l,
		string s when double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) => d,
		_ => null,
	};

	public static DateTime? Date(object? v) => v switch
	{
		null => null,
		string s => Tds.ParseDate(s) ?? (DateTime.TryParseExact(s.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : throw new InvalidOperationException("Conversion failed when converting date and/or time from character string.")),
		long l => new DateTime(1900, 1, 1).AddDays(l),
		double dd => new DateTime(1900, 1, 1).AddDays(dd),
		_ => null,
	};

	static object? Convert2(string type, object? v, int style)
	{
		if (v is null) return null;
		var t = type.ToUpperInvariant();
		var baseType = t.Split('(')[0].Trim();
		int? len = null; int scale = 0;
		if (t.Contains('('))
		{
			var args = t[(t.IndexOf('(') + 1)..].TrimEnd(')').Split(',');
			if (int.TryParse(args[0], out var n)) len = n;
			if (args.Length > 1) int.TryParse(args[1], out scale);
		}
		switch (baseType)
		{
			case "INT": case "BIGINT": case "SMALLINT": case "TINYINT": case "INTEGER":
				return v switch { long l => l, double d => (long)Math.Truncate(d), _ => long.Parse(Str(v).Trim(), CultureInfo.InvariantCulture) };
			case "BIT":
				// Any string other than '1' or 'TRUE' becomes 0 here, so '2' and 'abc' both give
				// 0. SQL Server gives 1 for a nonzero numeric string and fails on text that is
				// neither a number nor TRUE or FALSE.
				return v switch { long l => l != 0 ? 1L : 0L, double d => d != 0 ? 1L : 0L, _ => Str(v).Trim().ToUpperInvariant() is "1" or "TRUE" ? 1L : 0L };
			case "DECIMAL": case "NUMERIC": case "MONEY": case "SMALLMONEY":
				{
					if (baseType.EndsWith("MONEY")) scale = 4;
					var d = v is long l ? l : v is double dd ? dd : double.Parse(Str(v).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
					var r = Math.Round(d, scale, MidpointRounding.AwayFromZero);
					return scale == 0 && Math.Abs(r) < 9e15 ? (object)(long)r : r;
				}
			case "FLOAT": case "REAL":
				return v is long l2 ? (double)l2 : v is double ? v : double.Parse(Str(v).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
			case "DATE":
				return Tds.DateText(Date(v)!.Value.Date);
			case "DATETIME": case "DATETIME2": case "SMALLDATETIME": case "DATETIMEOFFSET":
				return Tds.DateText(Date(v)!.Value);
			case "UNIQUEIDENTIFIER":
				return Guid.Parse(Str(v)).ToString().ToUpperInvariant();
			case "VARBINARY": case "BINARY": case "IMAGE":
				return v is byte[] ? v : System.Text.Encoding.UTF8.GetBytes(Str(v));
			case "XML":
				return Str(v);
		}
		// character types
		string s;
		if (style != 0 && v is string sv && Tds.ParseDate(sv) is { } dt)
			s = style switch
			{
				23 or 126 or 127 => dt.ToString(style == 23 ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture),
				112 => dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
				120 or 20 => dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
				121 or 21 => dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
				103 => dt.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
				101 => dt.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
				108 or 8 => dt.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
				_ => sv,
			};
		else s = v is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : Str(v);
		// A character type given with no length is never cut here, while SQL Server's CONVERT to
		// varchar or nvarchar without a length keeps only 30 characters.
		return len is { } max && max > 0 && s.Length > max ? s[..max] : s;
	}

	static DateTime DateAdd(string part, double n, DateTime d) => part switch
	{
		"year" or "yy" or "yyyy" => d.AddYears((int)n),
		"quarter" or "qq" or "q" => d.AddMonths(3 * (int)n),
		"month" or "mm" or "m" => d.AddMonths((int)n),
		"week" or "wk" or "ww" => d.AddDays(7 * (int)n),
		"hour" or "hh" => d.AddHours((int)n),
		"minute" or "mi" or "n" => d.AddMinutes((int)n),
		"second" or "ss" or "s" => d.AddSeconds((int)n),
		"millisecond" or "ms" => d.AddMilliseconds((int)n),
		_ => d.AddDays((int)n),
	};

	static long DateDiff(string part, DateTime a, DateTime b) => part switch
	{
		"year" or "yy" or "yyyy" => b.Year - a.Year,
		"quarter" or "qq" or "q" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
		"month" or "mm" or "m" => (b.Year - a.Year) * 12 + b.Month - a.Month,
		"week" or "wk" or "ww" => (long)Math.Floor((b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7),
		"hour" or "hh" => (long)Math.Floor((Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours),
		"minute" or "mi" or "n" => (long)Math.Floor((Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes),
		"second" or "ss" or "s" => (long)Math.Floor((Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds),
		"millisecond" or "ms" => (long)(b - a).TotalMilliseconds,
		_ => (b.Date - a.Date).Days,
	};

	static DateTime Trunc(DateTime d, long ticks) => new(d.Ticks - d.Ticks % ticks);

	/// <summary>
	/// WEEKDAY counts Sunday as 1, as SQL Server does only under SET DATEFIRST 7. A part not
	/// listed, such as week, falls to the day of the month, where SQL Server returns the week of
	/// the year.
	/// </summary>
	static long DatePart(string part, DateTime d) => part switch
	{
		"year" or "yy" or "yyyy" => d.Year,
		"quarter" or "qq" or "q" => (d.Month - 1) / 3 + 1,
		"month" or "mm" or "m" => d.Month,
		"dayofyear" or "dy" or "y" => d.DayOfYear,
		"weekday" or "dw" => (int)d.DayOfWeek + 1,
		"hour" or "hh" => d.Hour,
		"minute" or "mi" or "n" => d.Minute,
		"second" or "ss" or "s" => d.Second,
		"millisecond" or "ms" => d.Millisecond,
		_ => d.Day,
	};
}

// sp_getapplock / sp_releaseapplock: exclusive named locks owned by a session.
public static class AppLocks
{
	static readonly Dictionary<string, (Session Owner, int Count)> Held = new(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Every lock here is exclusive and owned by the session. sp_getapplock also offers Shared,
	/// Update and intent modes, and locks owned by a transaction, which SQL Server frees at commit
	/// or rollback.
	/// </summary>
	public static int Acquire(string resource, Session s, int timeoutMs)
	{
		var until = timeoutMs < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(timeoutMs);
		bool waited = false;
		lock (Held)
		{
			while (true)
			{
				if (!Held.TryGetValue(resource, out var h)) { Held[resource] = (s, 1); return waited ? 1 : 0; }
				if (h.Owner == s) { Held[resource] = (s, h.Count + 1); return 0; }
				var left = until == DateTime.MaxValue ? Timeout.Infinite : (int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds);
				if (left == 0) return -1;
				waited = true;
				Monitor.Wait(Held, left);
			}
		}
	}

	public static int Release(string resource, Session s)
	{
		lock (Held)
		{
			if (!Held.TryGetValue(resource, out var h) || h.Owner != s) return -999;
			if (h.Count > 1) Held[resource] = (s, h.Count - 1); else Held.Remove(resource);
			Monitor.PulseAll(Held);
			return 0;
		}
	}

	public static void ReleaseAll(Session s)
	{
		lock (Held)
		{
			foreach (var k in Held.Where(x => x.Value.Owner == s).Select(x => x.Key).ToList()) Held.Remove(k);
			Monitor.PulseAll(Held);
		}
	}
}
