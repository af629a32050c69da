// Stand-in for Microsoft SQL Server: T-SQL tokenizer, batch parser and rewriter to SQLite SQL.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>
/// Turns a T-SQL batch into statements and SQLite SQL. Tokenize splits the text into tokens, and
/// Parse groups them into statement records such as IF, blocks, EXEC and DECLARE. Rewrite and
/// RewriteExpr nest tokens by parentheses and map T-SQL functions, TOP, OFFSET, OUTPUT, schema
/// prefixes and CREATE TABLE to SQLite forms. Syntax errors are thrown as TSqlException with a SQL
/// Server error number.
/// </summary>
public enum TT { Word, Quoted, Str, Num, Bin, Var, Op, Semi, LParen, RParen, Comma, Dot }

public sealed record Tok(TT Type, string Text)
{
	public bool Is(string word) => Type == TT.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
	public bool IsName => Type is TT.Word or TT.Quoted;
	public string Up => Text.ToUpperInvariant();
	public override string ToString() => Type switch
	{
		TT.Quoted => "\"" + Text.Replace("\"", "\"\"") + "\"",
		TT.Str => "'" + Text.Replace("'", "''") + "'",
		TT.Bin => "X'" + Text + "'",
		_ => Text,
	};
}

// Parsed statements of a batch.
public abstract record Stmt;
public sealed record SqlStmt(List<Tok> Toks) : Stmt;
public sealed record IfStmt(List<Tok> Cond, Stmt Then, Stmt? Else) : Stmt;
public sealed record BlockStmt(List<Stmt> Body) : Stmt;
public sealed record ExecArg(string? Name, List<Tok> Value, bool Output);
public sealed record ExecStmt(string? RetVar, string Proc, List<ExecArg> Args) : Stmt;
public sealed record DeclareStmt(List<(string Var, string Type, List<Tok>? Init)> Vars) : Stmt;
public sealed record SetVarStmt(string Var, List<Tok> Expr) : Stmt;
public sealed record SetOptStmt(string Option, string Value) : Stmt;
public sealed record TranStmt(string Op) : Stmt;
public sealed record ReturnStmt(List<Tok>? Expr) : Stmt;
public sealed record NoopStmt : Stmt;

public sealed class TSqlException(int number, string message) : Exception(message) { public int Number { get; } = number; }

public static class TSql
{
	// ---------- tokenizer ----------
	static readonly Regex DateLiteral = new(@"^\d{4}-\d{2}-\d{2}$");
	public static List<Tok> Tokenize(string sql)
	{
		var r = new List<Tok>();
		int i = 0, n = sql.Length;
		while (i < n)
		{
			char c = sql[i];
			if (char.IsWhiteSpace(c)) { i++; continue; }
			if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
			if (c == '/' && i + 1 < n && sql[i + 1] == '*')
			{
				int depth = 0;
				while (i < n)
				{
					if (sql[i] == '/' && i + 1 < n && sql[i + 1] == '*') { depth++; i += 2; }
					else if (sql[i] == '*' && i + 1 < n && sql[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
					else i++;
				}
				continue;
			}
			// N'...' gives the same string token as '...', so nvarchar and varchar literals are
			// not told apart, unlike SQL Server.
			if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { i++; c = '\''; }
			// a bare date literal becomes midnight of that day, as SQL Server converts it when compared with a datetime
			if (c == '\'') { var s = ReadQuoted(sql, ref i, '\'', '\''); r.Add(new Tok(TT.Str, DateLiteral.IsMatch(s) ? s + " 00:00:00.000" : s)); continue; }
			if (c == '[') { r.Add(new Tok(TT.Quoted, ReadQuoted(sql, ref i, '[', ']'))); continue; }
			if (c == '"') { r.Add(new Tok(TT.Quoted, ReadQuoted(sql, ref i, '"', '"'))); continue; }
			if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
			{
				int s = i += 2;
				while (i < n && Uri.IsHexDigit(sql[i])) i++;
				var hex = sql[s..i];
				r.Add(new Tok(TT.Bin, hex.Length % 2 == 1 ? "0" + hex : hex));
				continue;
			}
			if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
			{
				int s = i;
				while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
				if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || ((sql[i + 1] == '-' || sql[i + 1] == '+') && i + 2 < n && char.IsDigit(sql[i + 2]))))
				{ i += 2; while (i < n && char.IsDigit(sql[i])) i++; }
				r.Add(new Tok(TT.Num, sql[s..i]));
				continue;
			}
			if (c == '@' || c == '#' || c == '_' || char.IsLetter(c))
			{
				int s = i++;
				while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] is '_' or '@' or '#' or '$')) i++;
				var w = sql[s..i];
				r.Add(new Tok(c == '@' ? TT.Var : TT.Word, w));
				continue;
			}
			switch (c)
			{
				case ';': r.Add(new Tok(TT.Semi, ";")); i++; continue;
				case '(': r.Add(new Tok(TT.LParen, "(")); i++; continue;
				case ')': r.Add(new Tok(TT.RParen, ")")); i++; continue;
				case ',': r.Add(new Tok(TT.Comma, ",")); i++; continue;
				case '.': r.Add(new Tok(TT.Dot, ".")); i++; continue;
			}
			var two = i + 1 < n ? sql.Substring(i, 2) : "";
			if (two is "<>" or "!=" or "<=" or ">=" or "!<" or "!>" or "||" or "+=" or "-=")
			{ r.Add(new Tok(TT.Op, two)); i += 2; continue; }
			r.Add(new Tok(TT.Op, c.ToString())); i++;
		}
		return r;
	}

	static string ReadQuoted(string s, ref int i, char open, char close)
	{
		var sb = new StringBuilder();
		i++;
		while (i < s.Length)
		{
			if (s[i] == close)
			{
				if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
				i++;
				return sb.ToString();
			}
			sb.Append(s[i++]);
		}
		throw new TSqlException(105, $"Unclosed quotation mark after the character string '{sb}'.");
	}

	// ---------- batch parser ----------
	static readonly HashSet<string> StmtStart = new(StringComparer.OrdinalIgnoreCase)
	{ "SELECT", "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "IF", "BEGIN", "END", "DECLARE", "SET", "CREATE", "DROP", "ALTER", "TRUNCATE", "COMMIT", "ROLLBACK", "RETURN", "PRINT", "ELSE", "WHILE", "SAVE", "MERGE", "USE" };

	public static List<Stmt> Parse(string sql)
	{
		sql = XmlBase64.Replace(sql, m => " tsql_base64(" + m.Groups[1].Value + ") ");
		var p = new Parser(Tokenize(sql));
		var list = new List<Stmt>();
		while (!p.End)
		{
			var s = p.Statement();
			if (s is not NoopStmt) list.Add(s);
		}
		return list;
	}

	// cast('' as xml).value('xs:base64Binary(sql:column("x.Col"))', 'varchar(max)'): base64 text of a binary column.
	static readonly Regex XmlBase64 = new(@"cast\s*\(\s*N?''\s*as\s+xml\s*\)\s*\.\s*value\s*\(\s*N?'xs:base64Binary\(sql:column\(""([^""]+)""\)\)'\s*,\s*N?'[^']*'\s*\)", RegexOptions.IgnoreCase);

	sealed class Parser(List<Tok> t)
	{
		int _i;
		public bool End { get { while (_i < t.Count && t[_i].Type == TT.Semi) _i++; return _i >= t.Count; } }
		Tok? Peek(int k = 0) => _i + k < t.Count ? t[_i + k] : null;
		bool PeekIs(string w, int k = 0) => Peek(k)?.Is(w) == true;

		public Stmt Statement()
		{
			if (End) return new NoopStmt();
			var first = t[_i];
			var w = first.Type == TT.Word ? first.Up : "";
			switch (w)
			{
				case "IF":
					{
						_i++;
						var cond = Until(_ => false);
						var then = Statement();
						Stmt? els = null;
						while (Peek()?.Type == TT.Semi) _i++;
						if (PeekIs("ELSE")) { _i++; els = Statement(); }
						return new IfStmt(cond, then, els);
					}
				case "BEGIN":
					if (PeekIs("TRAN", 1) || PeekIs("TRANSACTION", 1)) { _i += 2; SkipTranName(); return new TranStmt("BEGIN"); }
					// TRY...CATCH blocks are rejected as syntax errors here, though SQL Server
					// runs them.
					if (PeekIs("TRY", 1) || PeekIs("CATCH", 1)) throw new TSqlException(156, "Incorrect syntax near the keyword 'TRY'.");
					{
						_i++;
						var body = new List<Stmt>();
						while (true)
						{
							if (End) throw new TSqlException(102, "Incorrect syntax near 'END'.");
							if (PeekIs("END")) { _i++; break; }
							var s = Statement();
							if (s is not NoopStmt) body.Add(s);
						}
						return new BlockStmt(body);
					}
				case "COMMIT":
				case "ROLLBACK":
					_i++;
					if (PeekIs("TRAN") || PeekIs("TRANSACTION") || PeekIs("WORK")) _i++;
					SkipTranName();
					return new TranStmt(w);
				case "SAVE":
					// SAVE TRAN creates no savepoint, and SkipTranName drops the name after
					// ROLLBACK TRAN. A rollback to a savepoint therefore looks like a full
					// rollback, unlike SQL Server.
					_i += 2; SkipTranName(); return new NoopStmt();
				case "EXEC":
				case "EXECUTE":
					return Exec();
				case "DECLARE":
					{
						_i++;
						var vars = new List<(string, string, List<Tok>?)>();
						while (true)
						{
							var v = t[_i++].Text;
							if (PeekIs("AS")) _i++;
							var type = new StringBuilder(t[_i++].Text);
							if (Peek()?.Type == TT.LParen) { type.Append('('); _i++; while (t[_i].Type != TT.RParen) type.Append(t[_i++].Text); _i++; type.Append(')'); }
							List<Tok>? init = null;
							if (Peek()?.Text == "=") { _i++; init = Until(x => x.Type == TT.Comma); }
							vars.Add((v, type.ToString(), init));
							if (Peek()?.Type == TT.Comma) { _i++; continue; }
							break;
						}
						return new DeclareStmt(vars);
					}
				case "SET":
					{
						_i++;
						if (Peek()?.Type == TT.Var)
						{
							var v = t[_i++].Text;
							var op = t[_i++].Text;
							var e = Until(_ => false);
							if (op == "+=") e = [new Tok(TT.Var, v), new Tok(TT.Op, "+"), new Tok(TT.LParen, "("), .. e, new Tok(TT.RParen, ")")];
							return new SetVarStmt(v, e);
						}
						var opt = new StringBuilder();
						while (Peek() is { } x && x.Type != TT.Semi && !(x.Type == TT.Word && (x.Is("ON") || x.Is("OFF") || (opt.Length > 0 && StmtStart.Contains(x.Text)))))
						{ opt.Append(x.Up).Append(' '); _i++; }
						var val = PeekIs("ON") || PeekIs("OFF") ? t[_i++].Up : "";
						return new SetOptStmt(opt.ToString().Trim(), val);
					}
				case "RETURN":
					{
						_i++;
						var e = Until(_ => false);
						return new ReturnStmt(e.Count == 0 ? null : e);
					}
				case "PRINT":
					// PRINT text is discarded, whereas SQL Server sends it to the client as an
					// informational message.
					_i++; Until(_ => false); return new NoopStmt();
				case "GO":
				case "USE":
					// USE leaves the current database unchanged here, unlike SQL Server, which
					// switches to the named database.
					_i++; if (w == "USE") _i++; return new NoopStmt();
				case "END":
				case "ELSE":
					throw new TSqlException(156, $"Incorrect syntax near the keyword '{w}'.");
			}
			return new SqlStmt(Generic());
		}

		void SkipTranName()
		{
			if (Peek() is { } x && (x.Type is TT.Var or TT.Quoted || (x.Type == TT.Word && !StmtStart.Contains(x.Text)))) _i++;
		}

		Stmt Exec()
		{
			_i++;
			string? ret = null;
			if (Peek()?.Type == TT.Var && Peek(1)?.Text == "=") { ret = t[_i].Text; _i += 2; }
			// EXEC of a string or parenthesised expression throws here, while SQL Server runs it
			// as dynamic SQL.
			if (Peek()?.Type == TT.LParen || Peek()?.Type == TT.Str)
				throw new TSqlException(2812, "Dynamic SQL (EXEC of a string) is not supported by this server.");
			var name = new StringBuilder();
			while (Peek() is { } x && (x.IsName || x.Type == TT.Dot) && !(name.Length > 0 && t[_i - 1].Type != TT.Dot && x.Type != TT.Dot))
			{ name.Append(x.Type == TT.Dot ? "." : x.Text); _i++; }
			var proc = name.ToString();
			int dot = proc.LastIndexOf('.');
			// Only the last part of the procedure name is kept, so schema and database qualifiers
			// are ignored. SQL Server resolves the name within them.
			if (dot >= 0) proc = proc[(dot + 1)..];
			var args = new List<ExecArg>();
			while (Peek() is { } a && a.Type != TT.Semi && !(a.Type == TT.Word && StmtStart.Contains(a.Text)))
			{
				string? pname = null;
				if (a.Type == TT.Var && Peek(1)?.Text == "=") { pname = a.Text; _i += 2; }
				var val = Until(x => x.Type == TT.Comma || x.Is("OUTPUT") || x.Is("OUT"));
				bool output = false;
				if (PeekIs("OUTPUT") || PeekIs("OUT")) { output = true; _i++; }
				args.Add(new ExecArg(pname, val, output));
				if (Peek()?.Type == TT.Comma) _i++; else break;
			}
			return new ExecStmt(ret, proc, args);
		}

		// Tokens up to the end of the statement (or a top-level token matching stop).
		List<Tok> Until(Func<Tok, bool> stop)
		{
			var r = new List<Tok>();
			int depth = 0, cases = 0;
			while (_i < t.Count)
			{
				var x = t[_i];
				if (x.Type == TT.LParen) depth++;
				else if (x.Type == TT.RParen) { if (depth == 0) break; depth--; }
				else if (depth == 0)
				{
					if (x.Type == TT.Semi || stop(x)) break;
					if (x.Is("CASE")) cases++;
					else if (x.Is("END") && cases > 0) { cases--; r.Add(x); _i++; continue; }
					else if (x.Is("ELSE") && cases > 0) { r.Add(x); _i++; continue; }
					else if (x.Type == TT.Word && StmtStart.Contains(x.Text)) break;
				}
				r.Add(x); _i++;
			}
			return r;
		}

		List<Tok> Generic()
		{
			var r = new List<Tok> { t[_i++] };
			var head = r[0].Up;
			int depth = 0, cases = 0;
			bool valuesSeen = false, setSeen = false;
			while (_i < t.Count)
			{
				var x = t[_i];
				if (x.Type == TT.LParen) depth++;
				else if (x.Type == TT.RParen) depth--;
				else if (depth == 0)
				{
					if (x.Type == TT.Semi) { _i++; break; }
					if (x.Type == TT.Word)
					{
						var u = x.Up;
						var prev = r[^1];
						if (u == "CASE") cases++;
						else if (u == "END" && cases > 0) { cases--; r.Add(x); _i++; continue; }
						else if (u == "VALUES") valuesSeen = true;
						else if (StmtStart.Contains(u) && !(u == "ELSE" && cases > 0))
						{
							bool cont = u switch
							{
								"SELECT" => prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS")
									|| (head == "INSERT" && !valuesSeen) || head == "WITH",
								"SET" => head == "UPDATE" && !setSeen,
								"INSERT" or "UPDATE" or "DELETE" => prev.Is("ON") || (head == "WITH" && prev.Type == TT.RParen),
								"IF" => head == "DROP" || head == "CREATE",
								_ => false,
							};
							if (u == "SET") setSeen = true;
							if (!cont) break;
						}
					}
				}
				r.Add(x); _i++;
			}
			return r;
		}
	}

	// ---------- rewriter ----------
	abstract class Node;
	sealed class TokNode(Tok t) : Node { public Tok T = t; }
	sealed class Group : Node { public List<Node> Items = []; }

	static List<Node> Tree(List<Tok> toks)
	{
		var stack = new Stack<List<Node>>();
		var cur = new List<Node>();
		foreach (var t in toks)
		{
			if (t.Type == TT.LParen) { var g = new Group(); cur.Add(g); stack.Push(cur); cur = g.Items; }
			else if (t.Type == TT.RParen) { if (stack.Count == 0) throw new TSqlException(102, "Incorrect syntax near ')'."); cur = stack.Pop(); }
			else cur.Add(new TokNode(t));
		}
		if (stack.Count > 0) throw new TSqlException(102, "Incorrect syntax near '('.");
		return cur;
	}

	// Rewrites one T-SQL statement (or expression) to SQLite SQL.
	public static string Rewrite(List<Tok> toks)
	{
		if (toks.Count > 1 && toks[0].Is("CREATE") && toks[1].Is("TABLE")) return CreateTable(toks);
		var nodes = Tree(toks);
		// TRUNCATE becomes a plain DELETE. Unlike SQL Server's TRUNCATE, it does not reset an
		// identity column's counter.
		if (toks.Count > 0 && toks[0].Is("TRUNCATE")) nodes = [W("DELETE"), W("FROM"), .. nodes.Skip(2)];
		if (toks.Count > 1 && toks[0].Is("DELETE") && !toks[1].Is("FROM")) nodes.Insert(1, W("FROM"));
		if (toks.Count > 1 && toks[0].Is("CREATE")) nodes.RemoveAll(n => n is TokNode tn && (tn.T.Is("CLUSTERED") || tn.T.Is("NONCLUSTERED")));
		nodes = Level(nodes, true);
		var sb = new StringBuilder();
		Emit(nodes, sb);
		return sb.ToString();
	}

	public static string RewriteExpr(List<Tok> toks)
	{
		var sb = new StringBuilder();
		Emit(Level(Tree(toks), false), sb);
		return sb.ToString();
	}

	static TokNode W(string w) => new(new Tok(TT.Word, w));
	static TokNode S(string s) => new(new Tok(TT.Str, s));
	static TokNode O(string s) => new(new Tok(TT.Op, s));
	static TokNode C() => new(new Tok(TT.Comma, ","));
	static Tok? TokAt(List<Node> l, int i) => i >= 0 && i < l.Count && l[i] is TokNode t ? t.T : null;

	static readonly Dictionary<string, string> Renames = new(StringComparer.OrdinalIgnoreCase)
	{
		["ISNULL"] = "ifnull", ["GETDATE"] = "tsql_getdate", ["SYSDATETIME"] = "tsql_getdate", ["GETUTCDATE"] = "tsql_getutcdate",
		["SYSUTCDATETIME"] = "tsql_getutcdate", ["NEWID"] = "tsql_newid", ["LEN"] = "tsql_len", ["SUBSTRING"] = "substr",
		["RIGHT"] = "tsql_right", ["LEFT"] = "tsql_left", ["CHARINDEX"] = "tsql_charindex", ["SCOPE_IDENTITY"] = "last_insert_rowid",
		["CONVERT"] = "tsql_convert", ["TRY_CONVERT"] = "tsql_convert", ["DATEADD"] = "tsql_dateadd", ["DATEDIFF"] = "tsql_datediff",
		["DATEPART"] = "tsql_datepart", ["OPENJSON"] = "json_each", ["SPACE"] = "tsql_space", ["ASCII"] = "unicode",
		["REPLICATE"] = "tsql_replicate", ["EOMONTH"] = "tsql_eomonth", ["DB_NAME"] = "tsql_db_name",
		["FLOOR"] = "tsql_floor", ["CEILING"] = "tsql_ceiling",
	};

	static readonly Dictionary<string, string> Catalog = new(StringComparer.OrdinalIgnoreCase)
	{
		["sys.objects"] = "sys_objects", ["sys.tables"] = "sys_tables", ["sys.views"] = "sys_views", ["sys.databases"] = "sys_databases",
		["sys.columns"] = "sys_columns", ["sys.schemas"] = "sys_schemas", ["sys.procedures"] = "sys_procedures",
		["INFORMATION_SCHEMA.TABLES"] = "INFORMATION_SCHEMA_TABLES", ["INFORMATION_SCHEMA.COLUMNS"] = "INFORMATION_SCHEMA_COLUMNS",
		["INFORMATION_SCHEMA.VIEWS"] = "INFORMATION_SCHEMA_VIEWS", ["INFORMATION_SCHEMA.ROUTINES"] = "INFORMATION_SCHEMA_ROUTINES",
		["master.sys.databases"] = "sys_databases", ["master.dbo.sysdatabases"] = "sys_databases", ["sysdatabases"] = "sys_databases",
	};

	static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
	{ "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "XLOCK", "TABLOCK", "TABLOCKX", "NOWAIT", "READUNCOMMITTED", "READCOMMITTED", "REPEATABLEREAD", "SERIALIZABLE", "PAGLOCK", "INDEX" };

	// One parenthesis level: returns the rewritten nodes.
	static List<Node> Level(List<Node> l, bool top)
	{
		var r = new List<Node>();
		string? limit = null, offset = null;
		List<Node>? returning = null;
		for (int i = 0; i < l.Count; i++)
		{
			var n = l[i];
			if (n is Group g) { g.Items = Level(g.Items, false); r.Add(g); continue; }
			var t = ((TokNode)n).T;
			var next = TokAt(l, i + 1);
			var nextGroup = i + 1 < l.Count ? l[i + 1] as Group : null;

			// schema prefixes and catalog views: dbo.X, db.dbo.X, sys.objects, INFORMATION_SCHEMA.TABLES
			if (t.IsName && next?.Type == TT.Dot && TokAt(l, i + 2) is { IsName: true } third)
			{
				var fourth = TokAt(l, i + 3);
				if (fourth?.Type == TT.Dot && TokAt(l, i + 4) is { IsName: true } fifth)
				{
					if (Catalog.TryGetValue($"{t.Text}.{third.Text}.{fifth.Text}", out var cv3)) { r.Add(W(cv3)); i += 4; continue; }
					if (third.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) || third.Text.Length == 0) { i += 3; r.Add(new TokNode(fifth)); i++; continue; }
				}
				if (Catalog.TryGetValue($"{t.Text}.{third.Text}", out var cv)) { r.Add(W(cv)); i += 2; continue; }
				if (t.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase)) { i += 1; continue; }
			}
			// Database and dbo prefixes are dropped, so db.dbo.X and db..X both name the local X.
			// SQL Server looks X up in the named database.
			if (t.IsName && next?.Type == TT.Dot && TokAt(l, i + 2)?.Type == TT.Dot) { i += 1; continue; } // db..X
			if (t.Type == TT.Word && Catalog.TryGetValue(t.Text, out var cv1) && next?.Type != TT.Dot) { r.Add(W(cv1)); continue; }

			if (t.Type == TT.Var)
			{
				var u = t.Up;
				// @@IDENTITY becomes last_insert_rowid, just as SCOPE_IDENTITY does, so the two
				// never differ here. On SQL Server, @@IDENTITY also reflects rows inserted by
				// triggers. With no prior insert, SQLite gives 0 where SQL Server gives NULL.
				if (u == "@@IDENTITY") { r.Add(W("last_insert_rowid")); r.Add(new Group()); continue; }
				if (u == "@@ROWCOUNT") { r.Add(W("tsql_rowcount")); r.Add(new Group()); continue; }
				if (u == "@@TRANCOUNT") { r.Add(W("tsql_trancount")); r.Add(new Group()); continue; }
				// @@VERSION and @@SERVERNAME yield fixed text rather than details of a running
				// server.
				if (u == "@@VERSION") { r.Add(S("Microsoft SQL Server 2022 (stand-in on SQLite)")); continue; }
				if (u == "@@SPID") { r.Add(W("tsql_spid")); r.Add(new Group()); continue; }
				if (u == "@@SERVERNAME") { r.Add(S("SQLSTANDIN")); continue; }
				r.Add(n); continue;
			}
			if (t.Type != TT.Word) { r.Add(n); continue; }
			var up = t.Up;

			// functions
			if (nextGroup != null)
			{
				if (up is "CAST" or "TRY_CAST")
				{
					var items = nextGroup.Items;
					int asAt = items.FindLastIndex(x => x is TokNode tn && tn.T.Is("AS"));
					if (asAt > 0)
					{
						var type = TypeText(items.Skip(asAt + 1).ToList());
						var g2 = new Group { Items = [S(type), C(), .. Level(items.Take(asAt).ToList(), false)] };
						r.Add(W("tsql_convert")); r.Add(g2); i++; continue;
					}
				}
				if (up is "CONVERT" or "TRY_CONVERT")
				{
					var items = nextGroup.Items;
					int comma = items.FindIndex(x => x is TokNode tn && tn.T.Type == TT.Comma);
					if (comma > 0)
					{
						var type = TypeText(items.Take(comma).ToList());
						r.Add(W("tsql_convert")); r.Add(new Group { Items = [S(type), .. Level(items.Skip(comma).ToList(), false)] }); i++; continue;
					}
				}
				if (up is "DATEADD" or "DATEDIFF" or "DATEPART" or "DATENAME" && nextGroup.Items.Count > 0 && nextGroup.Items[0] is TokNode part)
				{
					// DATENAME is sent to the same function as DATEPART, so it cannot return the
					// names, such as month names, that SQL Server's DATENAME gives.
					r.Add(W(up == "DATENAME" ? "tsql_datepart" : Renames[up])); r.Add(new Group { Items = [S(part.T.Text.ToLowerInvariant()), .. Level(nextGroup.Items.Skip(1).ToList(), false)] }); i++; continue;
				}
				if (up is "YEAR" or "MONTH" or "DAY")
				{
					r.Add(W("tsql_datepart")); r.Add(new Group { Items = [S(up.ToLowerInvariant()), C(), .. Level(nextGroup.Items, false)] }); i++; continue;
				}
				if (up == "OBJECT_ID")
				{
					// (SELECT id FROM sysobjects WHERE name = tsql_objname(arg))
					var arg = Level(nextGroup.Items, false);
					var sub = new Group { Items = [W("SELECT"), W("id"), W("FROM"), W("sysobjects"), W("WHERE"), W("name"), O("="), W("tsql_objname"), new Group { Items = arg }] };
					r.Add(sub); i++; continue;
				}
				if (up == "OBJECTPROPERTY")
				{
					// catalog ids are rowid * 4 + 1 for tables, + 2 for views (see Catalog)
					var items = Level(nextGroup.Items, false);
					int comma = items.FindIndex(x => x is TokNode tn && tn.T.Type == TT.Comma);
					var prop = comma > 0 ? TokAt(items, comma + 1)?.Text ?? "" : "";
					var code = prop.Equals("IsUserTable", StringComparison.OrdinalIgnoreCase) || prop.Equals("IsTable", StringComparison.OrdinalIgnoreCase) ? "1" : prop.Equals("IsView", StringComparison.OrdinalIgnoreCase) ? "2" : "3";
					r.Add(new Group { Items = [new Group { Items = items.Take(comma).ToList() }, O("%"), W("4"), O("="), W(code)] }); i++; continue;
				}
				if (Renames.TryGetValue(up, out var fn)) { r.Add(W(fn)); continue; }
			}
			if (up is "CURRENT_TIMESTAMP") { r.Add(W("tsql_getdate")); r.Add(new Group()); continue; }

			// TOP n / TOP (n) [PERCENT] [WITH TIES]
			if (up == "TOP" && (next?.Type == TT.Num || next?.Type == TT.Var || nextGroup != null))
			{
				var sb = new StringBuilder();
				if (nextGroup != null) { sb.Append('('); Emit(Level(nextGroup.Items, false), sb); sb.Append(')'); } else sb.Append(next!);
				limit = sb.ToString(); i++;
				// PERCENT is dropped, so TOP 10 PERCENT returns at most 10 rows rather than 10
				// percent of them. WITH TIES is dropped too, so tied rows past the limit are not
				// added as on SQL Server.
				if (TokAt(l, i + 1)?.Is("PERCENT") == true) i++;
				if (TokAt(l, i + 1)?.Is("WITH") == true && TokAt(l, i + 2)?.Is("TIES") == true) i += 2;
				continue;
			}
			// OFFSET n ROWS [FETCH NEXT|FIRST m ROWS ONLY]
			if (up == "OFFSET" && i + 2 < l.Count && (TokAt(l, i + 2)?.Is("ROWS") == true || TokAt(l, i + 2)?.Is("ROW") == true))
			{
				var sb = new StringBuilder(); Emit([l[i + 1]], sb); offset = sb.ToString(); i += 2;
				if (TokAt(l, i + 1)?.Is("FETCH") == true)
				{
					var sb2 = new StringBuilder(); Emit([l[i + 3]], sb2); limit = sb2.ToString(); i += 5;
				}
				continue;
			}
			// table hints WITH (NOLOCK)
			if (up == "WITH" && nextGroup != null && nextGroup.Items.Count > 0 && nextGroup.Items[0] is TokNode h && Hints.Contains(h.T.Text)) { i++; continue; }
			if (up == "COLLATE" && next != null) { r.Add(n); r.Add(W("MSSQL")); i++; continue; }
			// OUTPUT INSERTED.x, ... -> RETURNING x, ...  (moved to the end)
			if (up == "OUTPUT" && top)
			{
				var ret = new List<Node>();
				i++;
				while (i < l.Count && !(l[i] is TokNode v && (v.T.Is("VALUES") || v.T.Is("SELECT") || v.T.Is("WHERE") || v.T.Is("FROM") || v.T.Is("DEFAULT"))))
				{
					if (l[i] is TokNode p && (p.T.Is("INSERTED") || p.T.Is("DELETED")) && TokAt(l, i + 1)?.Type == TT.Dot) { i += 2; continue; }
					ret.Add(l[i]); i++;
				}
				i--;
				returning = ret;
				continue;
			}
			r.Add(n);
		}
		if (top && returning != null) { r.Add(W("RETURNING")); r.AddRange(returning); }
		r = Plus(r);
		if (limit != null) { r.Add(W("LIMIT")); r.Add(W(limit)); }
		else if (offset != null) { r.Add(W("LIMIT")); r.Add(W("-1")); }
		if (offset != null) { r.Add(W("OFFSET")); r.Add(W(offset)); }
		return r;
	}

	static string TypeText(List<Node> items)
	{
		var sb = new StringBuilder();
		foreach (var x in items)
			if (x is TokNode t) sb.Append(t.T.Text.ToUpperInvariant());
			else { sb.Append('('); foreach (var y in ((Group)x).Items) sb.Append(((TokNode)y).T.Text.ToUpperInvariant()); sb.Append(')'); }
		return sb.ToString();
	}

	static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
	{ "AND", "OR", "NOT", "SELECT", "WHERE", "THEN", "ELSE", "WHEN", "CASE", "END", "AS", "ON", "BETWEEN", "LIKE", "IN", "IS", "SET", "VALUES",
	  "FROM", "BY", "RETURNING", "LIMIT", "OFFSET", "DISTINCT", "HAVING", "JOIN", "ORDER", "GROUP", "UNION", "ALL", "ESCAPE", "EXISTS", "INTO",
	  "LEFT", "RIGHT", "INNER", "OUTER", "CROSS", "FULL", "DESC", "ASC", "WITH", "DEFAULT", "UPDATE", "DELETE", "INSERT", "IF", "RETURN", "TOP", "COLLATE" };

	// a + b + c  ->  tsql_add(a, b, c) : + adds numbers and joins strings, as on SQL Server.
	static List<Node> Plus(List<Node> l)
	{
		// group CASE ... END into one operand
		var items = new List<Node>();
		for (int i = 0; i < l.Count; i++)
		{
			if (l[i] is TokNode t && t.T.Is("CASE"))
			{
				int depth = 0, j = i;
				for (; j < l.Count; j++)
				{
					if (l[j] is TokNode c && c.T.Is("CASE")) depth++;
					else if (l[j] is TokNode e && e.T.Is("END") && --depth == 0) break;
				}
				var inner = l.GetRange(i + 1, Math.Min(j, l.Count) - i - 1);
				items.Add(new CaseNode { Items = Plus(inner) });
				i = j;
				continue;
			}
			items.Add(l[i]);
		}
		if (!items.Any(IsPlus)) return Flatten(items);
		var r = new List<Node>();
		int k = 0;
		while (k < items.Count)
		{
			// find the next binary +
			int p = -1;
			for (int j = k; j < items.Count; j++) if (IsPlus(items[j]) && j > 0 && IsOperandEnd(items[j - 1])) { p = j; break; }
			if (p < 0) { r.AddRange(items.Skip(k)); break; }
			int start = p - 1;
			while (start - 1 >= k && !IsBoundary(items[start - 1])) start--;
			var operands = new List<List<Node>> { items.GetRange(start, p - start) };
			int e = p;
			while (e < items.Count && IsPlus(items[e]))
			{
				int s = e + 1, f = s;
				while (f < items.Count && !IsBoundary(items[f]) && !(IsPlus(items[f]) && f > s)) f++;
				operands.Add(items.GetRange(s, f - s));
				e = f;
			}
			r.AddRange(items.GetRange(k, start - k));
			var g = new Group();
			for (int o = 0; o < operands.Count; o++) { if (o > 0) g.Items.Add(C()); g.Items.AddRange(operands[o]); }
			r.Add(W("tsql_add")); r.Add(g);
			k = e;
		}
		return Flatten(r);
	}

	sealed class CaseNode : Node { public List<Node> Items = []; }

	static List<Node> Flatten(List<Node> l)
	{
		var r = new List<Node>();
		foreach (var n in l)
		{
			if (n is CaseNode c) { r.Add(W("CASE")); r.AddRange(Flatten(c.Items)); r.Add(W("END")); }
			else if (n is Group g) { g.Items = Flatten(g.Items); r.Add(g); }
			else r.Add(n);
		}
		return r;
	}

	static bool IsPlus(Node n) => n is TokNode t && t.T.Type == TT.Op && t.T.Text == "+";
	static bool IsOperandEnd(Node n) => n is Group or CaseNode || (n is TokNode t && (t.T.Type is TT.Str or TT.Num or TT.Var or TT.Quoted or TT.Bin || (t.T.Type == TT.Word && !Keywords.Contains(t.T.Text))));
	static bool IsBoundary(Node n) => n is TokNode t && (t.T.Type is TT.Comma or TT.Semi || (t.T.Type == TT.Op && t.T.Text is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" or "!<" or "!>") || (t.T.Type == TT.Word && Keywords.Contains(t.T.Text)));

	static void Emit(List<Node> l, StringBuilder sb)
	{
		Node? prev = null;
		foreach (var n in l)
		{
			bool noSpace = prev == null || (prev is TokNode pt && pt.T.Type == TT.Dot) || (n is TokNode nt && nt.T.Type is TT.Dot or TT.Comma)
				|| (n is Group && prev is TokNode fnt && fnt.T.Type == TT.Word && !Keywords.Contains(fnt.T.Text));
			if (!noSpace) sb.Append(' ');
			if (n is Group g) { sb.Append('('); Emit(g.Items, sb); sb.Append(')'); }
			else if (n is CaseNode c) { sb.Append("CASE "); Emit(c.Items, sb); sb.Append(" END"); }
			else sb.Append(((TokNode)n).T.ToString());
			prev = n;
		}
	}

	// ---------- CREATE TABLE ----------
	static readonly string[] TextTypes = ["CHAR", "TEXT", "XML", "SYSNAME", "UNIQUEIDENTIFIER"];

	static string CreateTable(List<Tok> toks)
	{
		var nodes = Tree(toks);
		int i = 2;
		bool ifNotExists = false;
		if (TokAt(nodes, i)?.Is("IF") == true) { ifNotExists = true; i += 3; }
		string name = "";
		while (i < nodes.Count && nodes[i] is TokNode t && t.T.Type != TT.LParen) { if (t.T.IsName) name = t.T.Text; i++; }
		if (i >= nodes.Count || nodes[i] is not Group body) throw new TSqlException(102, "Incorrect syntax near 'CREATE TABLE'.");
		var parts = Split(body.Items);
		var cols = new List<string>();
		var constraints = new List<string>();
		string? identityCol = null;
		var pkCols = new List<string>();
		foreach (var part in parts)
		{
			int k = 0;
			if (TokAt(part, 0)?.Is("CONSTRAINT") == true) k = 2;
			var head = TokAt(part, k);
			if (head == null) continue;
			if (head.Is("PRIMARY") || head.Is("UNIQUE"))
			{
				var g = part.Skip(k).OfType<Group>().FirstOrDefault();
				if (g == null) continue;
				var names = Split(g.Items).Select(x => TokAt(x, 0)!.Text).ToList();
				if (head.Is("PRIMARY")) pkCols = names;
				else constraints.Add("UNIQUE (" + string.Join(", ", names.Select(Q)) + ")");
				continue;
			}
			// Table-level FOREIGN KEY, CHECK and INDEX clauses are dropped, and REFERENCES ends a
			// column's parse. None of these are created or enforced, unlike on SQL Server.
			if (head.Is("FOREIGN") || head.Is("CHECK") || head.Is("INDEX")) continue;
			// column definition
			var col = head.Text;
			k++;
			var typeNodes = new List<Node>();
			if (TokAt(part, k) is { IsName: true } tt) { typeNodes.Add(new TokNode(tt)); k++; if (k < part.Count && part[k] is Group tg) { typeNodes.Add(tg); k++; } }
			var type = TypeText(typeNodes).Replace("(MAX)", "(-1)");
			var sb = new StringBuilder(Q(col)).Append(' ').Append(type);
			bool isText = TextTypes.Any(x => type.Contains(x));
			bool identity = false, pk = false, notNull = false;
			string? dflt = null;
			for (; k < part.Count; k++)
			{
				var x = TokAt(part, k);
				if (x == null) continue;
				// IDENTITY seed and increment are skipped. The column becomes SQLite
				// AUTOINCREMENT, which counts from 1 by 1, while SQL Server honours IDENTITY(seed,
				// increment).
				if (x.Is("IDENTITY")) { identity = true; if (k + 1 < part.Count && part[k + 1] is Group) k++; }
				else if (x.Is("NOT") && TokAt(part, k + 1)?.Is("NULL") == true) { notNull = true; k++; }
				else if (x.Is("PRIMARY")) { pk = true; k++; if (TokAt(part, k + 1) is { } cl && (cl.Is("CLUSTERED") || cl.Is("NONCLUSTERED"))) k++; }
				else if (x.Is("CONSTRAINT")) k++;
				else if (x.Is("DEFAULT"))
				{
					var expr = new List<Node> { part[k + 1] };
					k++;
					if (part[k] is TokNode fnTok && fnTok.T.Type == TT.Word && k + 1 < part.Count && part[k + 1] is Group fg) { expr.Add(fg); k++; }
					if (part[k] is TokNode sign && sign.T.Type == TT.Op && k + 1 < part.Count) { expr.Add(part[k + 1]); k++; }
					var esb = new StringBuilder(); Emit(Level(expr, false), esb);
					dflt = "(" + esb + ")";
				}
				else if (x.Is("UNIQUE")) sb.Append(" UNIQUE");
				else if (x.Is("REFERENCES")) break;
			}
			if (identity) { identityCol = col; sb.Clear().Append(Q(col)).Append(" INTEGER PRIMARY KEY AUTOINCREMENT"); cols.Add(sb.ToString()); continue; }
			if (isText) sb.Append(" COLLATE MSSQL");
			if (notNull) sb.Append(" NOT NULL");
			if (dflt != null) sb.Append(" DEFAULT ").Append(dflt);
			if (pk) pkCols = [col];
			cols.Add(sb.ToString());
		}
		if (pkCols.Count > 0 && !(pkCols.Count == 1 && pkCols[0] == identityCol))
			constraints.Insert(0, "PRIMARY KEY (" + string.Join(", ", pkCols.Select(Q)) + ")");
		return $"CREATE TABLE {(ifNotExists ? "IF NOT EXISTS " : "")}{Q(name)} ({string.Join(", ", cols.Concat(constraints))})";
	}

	static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

	static List<List<Node>> Split(List<Node> items)
	{
		var r = new List<List<Node>> { new() };
		foreach (var n in items)
			if (n is TokNode t && t.T.Type == TT.Comma) r.Add([]); else r[^1].Add(n);
		return r.Where(x => x.Count > 0).ToList();
	}
}
