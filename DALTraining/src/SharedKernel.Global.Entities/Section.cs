/*
 * A section keyed by a string code, not a number.
 */
namespace SharedKernel.Global.Entities
{
    public class Section
    {
        public string SectionCode { get; set; }
    }
}
