/*
 * A language's code and its names in two languages, as the common repository lists them.
 */
namespace SharedKernel.Global.Dto
{
    public class LanguageDto
    {
        public int LanguageCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
