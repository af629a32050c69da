// Stand-in for ServiceStack OrmLite: connection factory, connection/transaction wrappers and the SQL Server dialects.
using System;
using System.Data;
using System.Data.SqlClient;
using ServiceStack.Data;
using ServiceStack.OrmLite.SqlServer;

namespace ServiceStack.OrmLite
{
    public interface IOrmLiteDialectProvider
    {
        string ParamString { get; }
        string GetQuotedName(string name);
        IDbConnection CreateConnection(string connectionString);
        /// <summary>True for SQL Server 2012 and later: paging with OFFSET/FETCH, else ROW_NUMBER().</summary>
        bool UseOffsetFetch { get; }
    }

    public class OrmLiteConnectionFactory : IDbConnectionFactory
    {
        public string ConnectionString { get; set; }
        public IOrmLiteDialectProvider DialectProvider { get; set; }

        public OrmLiteConnectionFactory(string connectionString, IOrmLiteDialectProvider dialectProvider)
        {
            ConnectionString = connectionString;
            DialectProvider = dialectProvider ?? SqlServerDialect.Provider;
        }

        public IDbConnection CreateDbConnection() => new OrmLiteConnection(this);

        public IDbConnection OpenDbConnection()
        {
            var db = CreateDbConnection();
            db.Open();
            return db;
        }
    }

    /// <summary>An OrmLite connection: the ADO.NET connection plus the open transaction and the command timeout,
    /// which every command it creates takes over.</summary>
    public class OrmLiteConnection : IDbConnection
    {
        public OrmLiteConnectionFactory Factory { get; }
        public IOrmLiteDialectProvider DialectProvider => Factory.DialectProvider;
        public IDbConnection DbConnection { get; }
        public IDbTransaction Transaction { get; internal set; }
        public int? CommandTimeout { get; set; }

        public OrmLiteConnection(OrmLiteConnectionFactory factory)
        {
            Factory = factory;
            DbConnection = factory.DialectProvider.CreateConnection(factory.ConnectionString);
            connectionString = factory.ConnectionString;
        }

        string connectionString;
        /// <summary>The connection string as given (SqlConnection hides the password once opened).</summary>
        public string ConnectionString { get => connectionString; set => DbConnection.ConnectionString = connectionString = value; }
        public int ConnectionTimeout => DbConnection.ConnectionTimeout;
        public string Database => DbConnection.Database;
        public ConnectionState State => DbConnection.State;

        public IDbTransaction BeginTransaction() => BeginTransaction(IsolationLevel.ReadCommitted);
        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            if (DbConnection.State != ConnectionState.Open) DbConnection.Open();
            var tx = new OrmLiteTransaction(this, DbConnection.BeginTransaction(il));
            Transaction = tx;
            return tx;
        }

        public void ChangeDatabase(string databaseName) => DbConnection.ChangeDatabase(databaseName);
        public void Close() => DbConnection.Close();
        public void Open() { if (DbConnection.State != ConnectionState.Open) DbConnection.Open(); }

        public IDbCommand CreateCommand()
        {
            var cmd = DbConnection.CreateCommand();
            if (Transaction is OrmLiteTransaction tx) cmd.Transaction = tx.Transaction;
            if (CommandTimeout.HasValue) cmd.CommandTimeout = CommandTimeout.Value;
            return cmd;
        }

        public void Dispose()
        {
            Transaction?.Dispose();
            DbConnection.Dispose();
        }
    }

    public class OrmLiteTransaction : IDbTransaction
    {
        readonly OrmLiteConnection db;
        public IDbTransaction Transaction { get; }

        public OrmLiteTransaction(OrmLiteConnection db, IDbTransaction transaction)
        {
            this.db = db;
            Transaction = transaction;
        }

        public IDbConnection Connection => db;
        public IsolationLevel IsolationLevel => Transaction.IsolationLevel;
        public void Commit() { Transaction.Commit(); Detach(); }
        public void Rollback() { Transaction.Rollback(); Detach(); }
        public void Dispose() { Transaction.Dispose(); Detach(); }
        void Detach() { if (db.Transaction == this) db.Transaction = null; }
    }

    public static class OrmLiteConnectionFactoryExtensions
    {
        public static IDbConnection Open(this IDbConnectionFactory connectionFactory) => connectionFactory.OpenDbConnection();

        /// <summary>The ADO.NET transaction under an OrmLite transaction, for commands made by hand.</summary>
        public static IDbTransaction ToDbTransaction(this IDbTransaction dbTrans) =>
            dbTrans is OrmLiteTransaction tx ? tx.Transaction : dbTrans;
    }

    public static class OrmLiteConfig
    {
        /// <summary>Timeout in seconds for the commands this connection creates from now on.</summary>
        public static void SetCommandTimeout(this IDbConnection db, int? commandTimeout)
        {
            // In this stub, any connection that is not an OrmLiteConnection is silently left
            // unchanged. ServiceStack instead throws NotImplementedException, since it needs an
            // OrmLiteConnection to hold the timeout.
            if (db is OrmLiteConnection conn) conn.CommandTimeout = commandTimeout;
        }
    }

    public class SqlServerDialect { public static IOrmLiteDialectProvider Provider => SqlServerOrmLiteDialectProvider.Instance; }
    /// <summary>
    /// This stub returns the base SQL Server provider for 2008, so the 2008 dialect behaves exactly
    /// like SqlServerDialect here. ServiceStack returns its own SqlServer2008OrmLiteDialectProvider
    /// instance instead.
    /// </summary>
    public class SqlServer2008Dialect { public static IOrmLiteDialectProvider Provider => SqlServerOrmLiteDialectProvider.Instance; }
    public class SqlServer2012Dialect { public static IOrmLiteDialectProvider Provider => SqlServer2012OrmLiteDialectProvider.Instance; }
    public class SqlServer2014Dialect { public static IOrmLiteDialectProvider Provider => SqlServer2014OrmLiteDialectProvider.Instance; }
    public class SqlServer2016Dialect { public static IOrmLiteDialectProvider Provider => SqlServer2016OrmLiteDialectProvider.Instance; }
    public class SqlServer2017Dialect { public static IOrmLiteDialectProvider Provider => SqlServer2017OrmLiteDialectProvider.Instance; }
}

namespace ServiceStack.OrmLite.SqlServer
{
    public class SqlServerOrmLiteDialectProvider : IOrmLiteDialectProvider
    {
        public static SqlServerOrmLiteDialectProvider Instance = new SqlServerOrmLiteDialectProvider();
        public string ParamString => "@";
        public virtual bool UseOffsetFetch => false;
        public string GetQuotedName(string name) => "[" + name.Replace("]", "]]") + "]";
        public IDbConnection CreateConnection(string connectionString) => new SqlConnection(connectionString);
    }

    public class SqlServer2012OrmLiteDialectProvider : SqlServerOrmLiteDialectProvider
    {
        public new static SqlServer2012OrmLiteDialectProvider Instance = new SqlServer2012OrmLiteDialectProvider();
        public override bool UseOffsetFetch => true;
    }

    public class SqlServer2014OrmLiteDialectProvider : SqlServer2012OrmLiteDialectProvider
    {
        public new static SqlServer2014OrmLiteDialectProvider Instance = new SqlServer2014OrmLiteDialectProvider();
    }

    public class SqlServer2016OrmLiteDialectProvider : SqlServer2014OrmLiteDialectProvider
    {
        public new static SqlServer2016OrmLiteDialectProvider Instance = new SqlServer2016OrmLiteDialectProvider();
    }

    public class SqlServer2017OrmLiteDialectProvider : SqlServer2016OrmLiteDialectProvider
    {
        public new static SqlServer2017OrmLiteDialectProvider Instance = new SqlServer2017OrmLiteDialectProvider();
    }
}

namespace ServiceStack.OrmLite.Dapper
{
    /// <summary>Marker: the code imports this namespace but calls nothing in it.</summary>
    public static class SqlMapper { }
}
