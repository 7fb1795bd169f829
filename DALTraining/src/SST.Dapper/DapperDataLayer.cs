using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SST.Dapper
{
    /// <summary>
    /// Runs a query on its own connection, with the parameters passed by name.
    /// </summary>
    public static class DapperDataLayer
    {
        public static List<T> Query<T>(string connectionString, string sql, Dictionary<string, object> parameters = null)
        {
            using (IDbConnection cnn = new SqlConnection(connectionString))
            {
                return cnn.Query<T>(sql, parameters == null ? null : new DynamicParameters(parameters)).ToList();
            }
        }
    }
}
