// Stand-in for Microsoft SQL Server: a TDS server on 127.0.0.1 executing T-SQL on SQLite.
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace SqlServerStandIn;

public static class Program
{
	/// <summary>The only login accepted, when given as 3rd/4th arguments; otherwise any login is accepted.</summary>
	public static (string User, string Password)? Credentials;

	public static int Main(string[] args)
	{
		if (args.Length < 2 || !int.TryParse(args[0], out var port))
		{
			Console.Error.WriteLine("usage: SqlServer <port> <dbfile> [<user> <password>]");
			return 2;
		}
		if (args.Length >= 4) Credentials = (args[2], args[3]);
		SQLitePCL.Batteries_V2.Init();
		try { Catalog.Init(args[1]); }
		catch (Exception e) { Console.Error.WriteLine("database setup failed: " + e.Message); return 1; }
		// Binds the loopback address only, so unlike SQL Server, which can be set up to take
		// remote connections, this server takes none.
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		bool stopping = false;
		void Stop(PosixSignalContext c) { c.Cancel = true; stopping = true; listener.Stop(); }
		using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
		using var intr = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
		Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, database {Catalog.DbFile}, {Procedures.All.Count} procedures");
		while (!stopping)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) when (stopping) { break; }
			client.NoDelay = true;
			new Thread(new Session(client).Run) { IsBackground = true }.Start();
		}
		return 0;
	}
}
