/*
 * One outline node of a plan, keyed by a Guid; ParentCode points at the parent node and is null
 * for a top-level node.
 */
namespace Models.Training
{
    public class CoursePlanOutLineDto
    {
        public Guid CoursePlanOutLineCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CoursePlanCode { get; set; }
        public Guid? ParentCode { get; set; }
        public CreateModifyDto Audit { get; set; }
    }
}
