namespace SharedKernel.Global.Log
{
    /// <summary>
    /// Who acts and from which menu; the caller sets it on a service so that commits can be
    /// audited. The descriptions are filled from the user and menu rows.
    /// </summary>
    public class LogData
    {
        public int UserCode { get; set; }
        public int MenuCode { get; set; }
        public bool IsAuditingDataEnabled { get; set; }
        public string UserDescription { get; set; }
        public string UserDescriptionAr { get; set; }
        public string MenuDescription { get; set; }
        public string MenuDescriptionAr { get; set; }
    }
}
