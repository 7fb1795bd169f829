/*
 * Turns a context's pending changes into audit rows and inserts them with Dapper. CopyObject fills
 * a LogDataModel from the caller's LogData. GetLogEntries stamps each row with that model's user
 * and menu beside the entry's state and values. Log then writes the whole list in one call.
 * GetLogEntries must run before saving, while states and original values still describe the
 * change.
 */
using Dapper;
using Logging.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using SharedKernel.Global.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.Json;

namespace Logging
{
    /// <summary>
    /// Builds audit rows from the changes a context is about to save and writes them to the log
    /// database.
    /// </summary>
    public class AuditingDataRepository
    {
        private readonly string _connectionString;

        public AuditingDataRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CopyObject(LogData source, ref LogDataModel target)
        {
            // Copies only the six user and menu fields; anything else the target holds stays as it
            // was.
            target.UserCode = source.UserCode;
            target.UserDescription = source.UserDescription;
            target.UserDescriptionAr = source.UserDescriptionAr;
            target.MenuCode = source.MenuCode;
            target.MenuDescription = source.MenuDescription;
            target.MenuDescriptionAr = source.MenuDescriptionAr;
        }

        /// <summary>
        /// One row per added, modified or deleted entity; owned values such as the audit columns
        /// belong to their owner and get no row of their own. Keys not generated yet are left out.
        /// </summary>
        public List<AuditDataModel> GetLogEntries(List<EntityEntry> entries, LogDataModel logData)
        {
            // Read once, so every row from one save shares the same ActionDate.
            var now = DateTime.Now;
            // KeyValues skips temporary values, so a row added with a store-generated key logs {}
            // as its key. Example: a Modified row whose Name went from A to B logs OldValues
            // {"Name":"A"} and NewValues {"Name":"B"}. An Added row has null OldValues and all its
            // real values; a Deleted row has null NewValues and all its original values.
            return entries.Where(p => !p.Metadata.IsOwned()).Select(entry => new AuditDataModel
            {
                TableName = entry.Metadata.GetTableName(),
                Action = entry.State.ToString(),
                KeyValues = ToJson(entry.Properties.Where(p => p.Metadata.IsPrimaryKey() && !p.IsTemporary), p => p.CurrentValue),
                OldValues = entry.State == EntityState.Added ? null
                    : ToJson(entry.Properties.Where(p => entry.State == EntityState.Deleted || p.IsModified), p => p.OriginalValue),
                NewValues = entry.State == EntityState.Deleted ? null
                    : ToJson(entry.Properties.Where(p => !p.IsTemporary && (entry.State == EntityState.Added || p.IsModified)), p => p.CurrentValue),
                UserCode = logData.UserCode,
                UserDescription = logData.UserDescription,
                UserDescriptionAr = logData.UserDescriptionAr,
                MenuCode = logData.MenuCode,
                MenuDescription = logData.MenuDescription,
                MenuDescriptionAr = logData.MenuDescriptionAr,
                ActionDate = now
            }).ToList();
        }

        public void Log(List<AuditDataModel> entries)
        {
            using (IDbConnection cnn = new SqlConnection(_connectionString))
            {
                // Given a list, Dapper runs the insert once per element, and an empty list inserts
                // nothing. The connection is opened and closed around the call.
                cnn.Execute(@"INSERT INTO AuditData (TableName, Action, KeyValues, OldValues, NewValues, UserCode, UserDescription,
                    UserDescriptionAr, MenuCode, MenuDescription, MenuDescriptionAr, ActionDate)
                    VALUES (@TableName, @Action, @KeyValues, @OldValues, @NewValues, @UserCode, @UserDescription,
                    @UserDescriptionAr, @MenuCode, @MenuDescription, @MenuDescriptionAr, @ActionDate)", entries);
            }
        }

        /// <summary>
        /// Property names are unique within an entry, so ToDictionary never meets a duplicate key.
        /// </summary>
        private static string ToJson(IEnumerable<PropertyEntry> properties, Func<PropertyEntry, object> value)
            => JsonSerializer.Serialize(properties.ToDictionary(p => p.Metadata.Name, value));
    }
}
