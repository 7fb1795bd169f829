namespace Logging.Model
{
    /// <summary>
    /// The user and menu that every audit row of one commit names.
    /// </summary>
    public class LogDataModel
    {
        public int UserCode { get; set; }
        public string UserDescription { get; set; }
        public string UserDescriptionAr { get; set; }
        public int MenuCode { get; set; }
        public string MenuDescription { get; set; }
        public string MenuDescriptionAr { get; set; }
    }
}
