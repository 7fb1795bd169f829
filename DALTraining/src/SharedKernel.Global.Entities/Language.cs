namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// A language a plan is given in; stored in the Languages table.
    /// </summary>
    public class Language
    {
        public int LanguageCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
