/*
 * One section a plan targets, by its string section code.
 */
namespace Models.Training
{
    public class CoursePlanSectionDto
    {
        public int CoursePlanSectionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string SectionCode { get; set; }
    }
}
