namespace DAL.Training.Entities
{
    /// <summary>
    /// Links a plan to a section; SectionCode is a string key.
    /// </summary>
    public class CoursePlanSection
    {
        public int CoursePlanSectionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public string SectionCode { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
    }
}
