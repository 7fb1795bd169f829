using System;

namespace Logging.Model
{
    /// <summary>
    /// One row of the audit log: a change to one entity, with its values as JSON.
    /// </summary>
    public class AuditDataModel : LogDataModel
    {
        public string TableName { get; set; }
        public string Action { get; set; }
        public string KeyValues { get; set; }
        public string OldValues { get; set; }
        public string NewValues { get; set; }
        public DateTime ActionDate { get; set; }
    }
}
