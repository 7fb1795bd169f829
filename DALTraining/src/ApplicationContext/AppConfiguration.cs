namespace DAL.Training.ApplicationContext
{
    /// <summary>
    /// Settings of the branch that the caller sets before using the module.
    /// </summary>
    public static class AppConfiguration
    {
        public static string BranchConnectionString { get; set; }
        public static string CountryCode { get; set; }
        /// <summary>
        /// Root folder of the branch's files when they are kept on the local disk.
        /// </summary>
        public static string BranchFolder { get; set; }
        /// <summary>
        /// Address at which the branch folder is served; course cover photos are linked below it.
        /// </summary>
        public static string BranchFolderUrl { get; set; }
        public static string AzureStorageConnectionString { get; set; }
    }
}
