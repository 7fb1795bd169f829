namespace DAL.Training.ApplicationContext
{
    /// <summary>
    /// Connection strings: the branch database's comes from AppConfiguration, the audit log's is
    /// set by the caller.
    /// </summary>
    public static class ConnectionManager
    {
        public static string BranchConnectionString => AppConfiguration.BranchConnectionString;
        public static string BranchLogConnectionString { get; set; }
    }
}
