// Stand-in for Microsoft SQL Server: a TDS server on 127.0.0.1 executing T-SQL on SQLite.
namespace SqlServerStandIn;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine(Procedures.All.Count);
		return 0;
	}
}
