// Stand-in for ServiceStack.Data.IDbConnectionFactory (ServiceStack.Interfaces).
using System.Data;

namespace ServiceStack.Data
{
    public interface IDbConnectionFactory
    {
        /// <summary>A new, opened connection.</summary>
        IDbConnection OpenDbConnection();
        /// <summary>A new connection, not yet opened.</summary>
        IDbConnection CreateDbConnection();
    }
}
