using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;

namespace DAL.Training.Extensions
{
    public static class DbContextExtensions
    {
        /// <summary>
        /// Runs sql on a connection of its own to the context's database and returns the first
        /// column of the first row, or null when there is no row.
        /// </summary>
        public static object GetSqlQueryScalar(this DbContext context, string sql)
        {
            using (var cnn = new SqlConnection(context.Database.GetConnectionString()))
            {
                cnn.Open();
                using (var cmd = cnn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
