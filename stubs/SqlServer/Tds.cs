// Stand-in for Microsoft SQL Server: TDS 7.4 packet framing, tokens and data type encodings.
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

public enum Kind { Int, Bit, Decimal, Float, NVarChar, DateTime, Guid, VarBinary }

// One result column: Size is bytes for Int/Float, characters for NVarChar and bytes for VarBinary (-1 = max).
public sealed record Col(string Name, Kind Kind, int Size, byte Precision = 0, byte Scale = 0);

public sealed class TdsStream(NetworkStream net)
{
	public int PacketSize = 4096;
	byte _packetId;
	readonly MemoryStream _out = new();
	public BinaryWriter W => _w ??= new BinaryWriter(_out, Encoding.Unicode, true);
	BinaryWriter? _w;

	// Reads one message; returns its packet type and payload, or null at end of stream.
	public (byte Type, byte Status, byte[] Data)? Read()
	{
		var data = new MemoryStream();
		var header = new byte[8];
		byte type = 0, status0 = 0;
		bool first = true;
		while (true)
		{
			if (!Fill(header)) return null;
			int len = (header[2] << 8) | header[3];
			var body = new byte[len - 8];
			if (!Fill(body)) return null;
			if (first) { type = header[0]; status0 = header[1]; first = false; }
			data.Write(body);
			if ((header[1] & 1) != 0) return (type, status0, data.ToArray());
		}
	}

	bool Fill(byte[] buf)
	{
		int off = 0;
		while (off < buf.Length)
		{
			int n = net.Read(buf, off, buf.Length - off);
			if (n <= 0) return false;
			off += n;
		}
		return true;
	}

	// Sends what was written as one message of packets of type 4 (tabular result) or 18 (prelogin reply).
	public void Flush(byte type = 4)
	{
		W.Flush();
		var data = _out.ToArray();
		_out.SetLength(0);
		int max = PacketSize - 8, off = 0;
		do
		{
			int n = Math.Min(max, data.Length - off);
			var h = new byte[8];
			h[0] = type; h[1] = (byte)(off + n >= data.Length ? 1 : 0);
			h[2] = (byte)((n + 8) >> 8); h[3] = (byte)(n + 8); h[6] = ++_packetId;
			net.Write(h);
			net.Write(data, off, n);
			off += n;
		} while (off < data.Length);
		net.Flush();
	}

	// ----- tokens -----
	public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS

	public void BVarchar(string s) { W.Write((byte)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }
	public void UsVarchar(string s) { W.Write((ushort)s.Length); W.Write(Encoding.Unicode.GetBytes(s)); }

	public void LoginAck(uint tdsVersion)
	{
		var name = "Microsoft SQL Server";
		// The program name and version written here are fixed, whatever the server; SQL Server
		// reports its own product name and build in this token.
		W.Write((byte)0xAD); W.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
		W.Write((byte)1);
		W.Write((byte)(tdsVersion >> 24)); W.Write((byte)(tdsVersion >> 16)); W.Write((byte)(tdsVersion >> 8)); W.Write((byte)tdsVersion);
		BVarchar(name);
		W.Write((byte)16); W.Write((byte)0); W.Write((byte)0x10); W.Write((byte)0x00); // 16.0.4096
	}

	public void EnvString(byte type, string newValue, string oldValue)
	{
		W.Write((byte)0xE3); W.Write((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
		W.Write(type); BVarchar(newValue); BVarchar(oldValue);
	}

	public void EnvBytes(byte type, byte[] newValue, byte[] oldValue)
	{
		W.Write((byte)0xE3); W.Write((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
		W.Write(type); W.Write((byte)newValue.Length); W.Write(newValue); W.Write((byte)oldValue.Length); W.Write(oldValue);
	}

	public void Info(bool error, int number, byte state, byte cls, string msg, string proc = "", int line = 1)
	{
		var server = "SQLSTANDIN";
		W.Write((byte)(error ? 0xAA : 0xAB));
		W.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4));
		W.Write(number); W.Write(state); W.Write(cls); UsVarchar(msg); BVarchar(server); BVarchar(proc); W.Write(line);
	}

	public const ushort DoneMore = 1, DoneError = 2, DoneInXact = 4, DoneCount = 0x10, DoneAttn = 0x20;
	public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

	public void Done(byte token, ushort status, ushort cmd, long rows)
	{
		W.Write(token); W.Write(status); W.Write(cmd); W.Write(rows);
	}

	public void ReturnStatus(int value) { W.Write((byte)0x79); W.Write(value); }

	public void ReturnValue(ushort ordinal, string name, Col col, object? value)
	{
		W.Write((byte)0xAC); W.Write(ordinal); BVarchar(name); W.Write((byte)1);
		W.Write(0); W.Write((ushort)1); TypeInfo(col); Value(col, value);
	}

	public void ColMetadata(IReadOnlyList<Col> cols)
	{
		W.Write((byte)0x81); W.Write((ushort)cols.Count);
		foreach (var c in cols)
		{
			// Every column is flagged as nullable with unknown updatability, whatever its data;
			// SQL Server sets these flags from the real column, for example clearing the nullable
			// bit for a NOT NULL column.
			W.Write(0); W.Write((ushort)0x0009); // user type; nullable, updatable unknown
			TypeInfo(c);
			BVarchar(c.Name);
		}
	}

	public void Row(IReadOnlyList<Col> cols, object?[] values)
	{
		W.Write((byte)0xD1);
		for (int i = 0; i < cols.Count; i++) Value(cols[i], values[i]);
	}

	void TypeInfo(Col c)
	{
		switch (c.Kind)
		{
			case Kind.Int: W.Write((byte)0x26); W.Write((byte)c.Size); break;
			case Kind.Bit: W.Write((byte)0x68); W.Write((byte)1); break;
			case Kind.Float: W.Write((byte)0x6D); W.Write((byte)c.Size); break;
			// The decimal length is always 17 bytes here, for any precision; SQL Server sizes it
			// by precision: 5, 9, 13 or 17 bytes for precisions up to 9, 19, 28 or 38.
			case Kind.Decimal: W.Write((byte)0x6A); W.Write((byte)17); W.Write(c.Precision); W.Write(c.Scale); break;
			case Kind.DateTime: W.Write((byte)0x6F); W.Write((byte)8); break;
			case Kind.Guid: W.Write((byte)0x24); W.Write((byte)16); break;
			case Kind.NVarChar: W.Write((byte)0xE7); W.Write((ushort)(c.Size < 0 ? 0xFFFF : c.Size * 2)); W.Write(Collation); break;
			case Kind.VarBinary: W.Write((byte)0xA5); W.Write((ushort)(c.Size < 0 ? 0xFFFF : c.Size)); break;
		}
	}

	static readonly DateTime Base1900 = new(1900, 1, 1);

	void Value(Col c, object? v)
	{
		switch (c.Kind)
		{
			case Kind.Int:
				if (v is null) { W.Write((byte)0); break; }
				var l = Convert.ToInt64(v);
				W.Write((byte)c.Size);
				if (c.Size == 1) W.Write((byte)l); else if (c.Size == 2) W.Write((short)l); else if (c.Size == 4) W.Write((int)l); else W.Write(l);
				break;
			case Kind.Bit:
				if (v is null) { W.Write((byte)0); break; }
				W.Write((byte)1); W.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
			case Kind.Float:
				if (v is null) { W.Write((byte)0); break; }
				W.Write((byte)c.Size);
				if (c.Size == 4) W.Write((float)Convert.ToDouble(v)); else W.Write(Convert.ToDouble(v));
				break;
			case Kind.Decimal:
				if (v is null) { W.Write((byte)0); break; }
				var d = Math.Round(Convert.ToDecimal(v), c.Scale, MidpointRounding.AwayFromZero);
				var big = BigInteger.Abs(new BigInteger(d * Pow10(c.Scale)));
				W.Write((byte)17); W.Write((byte)(d < 0 ? 0 : 1));
				var bytes = new byte[16];
				big.TryWriteBytes(bytes, out _, isUnsigned: true);
				W.Write(bytes);
				break;
			case Kind.DateTime:
				if (v is null) { W.Write((byte)0); break; }
				var dt = (DateTime)v;
				// Dates before the 1900 base are sent as the base itself here; SQL Server's
				// datetime carries them as a negative day count, back to 1753.
				if (dt < Base1900) dt = Base1900;
				W.Write((byte)8);
				W.Write((dt.Date - Base1900).Days);
				W.Write((uint)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3));
				break;
			case Kind.Guid:
				if (v is null) { W.Write((byte)0); break; }
				W.Write((byte)16); W.Write(((Guid)v).ToByteArray()); break;
			case Kind.NVarChar:
				{
					var b = v is null ? null : Encoding.Unicode.GetBytes((string)v);
					if (c.Size < 0) Plp(b); else if (b is null) W.Write((ushort)0xFFFF); else { W.Write((ushort)b.Length); W.Write(b); }
					break;
				}
			case Kind.VarBinary:
				{
					var b = (byte[]?)v;
					if (c.Size < 0) Plp(b); else if (b is null) W.Write((ushort)0xFFFF); else { W.Write((ushort)b.Length); W.Write(b); }
					break;
				}
		}
	}

	static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }

	void Plp(byte[]? b)
	{
		if (b is null) { W.Write(ulong.MaxValue); return; }
		W.Write((ulong)b.Length);
		if (b.Length > 0) { W.Write(b.Length); W.Write(b); }
		W.Write(0);
	}
}

// Values between SQLite and TDS.
public static class Tds
{
	// ----- values from SQLite to TDS -----

	// Converts a SQLite value (long, double, string, byte[], null) to the .NET value sent for kind k; throws when it cannot.
	public static object? ToKind(object? v, Kind k)
	{
		if (v is null) return null;
		switch (k)
		{
			case Kind.Int: return v is string s ? long.Parse(s.Trim(), CultureInfo.InvariantCulture) : v is double dd ? (dd == Math.Floor(dd) ? (long)dd : throw new FormatException()) : Convert.ToInt64(v);
			case Kind.Bit:
				if (v is string sb) return sb.Trim() switch { "1" => true, "0" => false, _ => bool.Parse(sb) };
				return Convert.ToDouble(v) != 0;
			case Kind.Float: return v is string sf ? double.Parse(sf, CultureInfo.InvariantCulture) : Convert.ToDouble(v);
			case Kind.Decimal:
				if (v is string sd) return decimal.Parse(sd.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
				if (v is double dv) return (decimal)dv;
				return Convert.ToDecimal(v);
			case Kind.DateTime:
				if (v is string st) return ParseDate(st) ?? throw new FormatException();
				throw new FormatException();
			case Kind.Guid: return v is byte[] gb && gb.Length == 16 ? new Guid(gb) : Guid.Parse(v.ToString()!);
			case Kind.NVarChar: return v is byte[] ? throw new FormatException() : v is double d2 ? d2.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
			case Kind.VarBinary: return v as byte[] ?? (v is string sv ? Encoding.UTF8.GetBytes(sv) : throw new FormatException());
		}
		return v;
	}

	static readonly string[] DateFormats = ["yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm"];

	public static DateTime? ParseDate(string s)
	{
		if (DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
		if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
		return null;
	}

	public static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
}
