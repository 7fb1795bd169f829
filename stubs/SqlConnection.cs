// Stand-in for SQL Server's System.Data.SqlClient.SqlConnection: SQL Server does not run here, so
// this is an SQLite connection (Microsoft.Data.Sqlite) whose commands accept the T-SQL forms that
// the module's SQL uses: SELECT TOP (n), N'...' literals and [dbo]. prefixes.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : SqliteConnection
    {
        public SqlConnection(string connectionString) : base(connectionString) { }

        public override SqliteCommand CreateCommand() => new SqlCommand { Connection = this };
    }

    public class SqlCommand : SqliteCommand
    {
        private static readonly Regex Literals = new("('(?:[^']|'')*')");
        private static readonly Regex Top = new(@"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);

        public override string CommandText
        {
            get => base.CommandText;
            set => base.CommandText = ToSqlite(value);
        }

        /// <summary>
        /// Rewrites the text outside string literals: drops the N of N'...' and the [dbo]. prefix,
        /// and turns a leading SELECT TOP (n) into a LIMIT n at the end.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            if (sql == null)
                return null;
            var parts = Literals.Split(sql);
            for (var i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], @"\[dbo\]\.", "", RegexOptions.IgnoreCase);
                if (i + 1 < parts.Length)
                    parts[i] = Regex.Replace(parts[i], @"(?<!\w)[Nn]$", "");
            }
            var limit = Top.Match(parts[0]);
            if (!limit.Success)
                return string.Concat(parts);
            parts[0] = Top.Replace(parts[0], "$1");
            return string.Concat(parts).TrimEnd().TrimEnd(';') + " LIMIT " + limit.Groups[2].Value;
        }
    }
}
