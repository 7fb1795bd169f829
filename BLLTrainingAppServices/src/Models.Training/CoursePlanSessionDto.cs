/*
 * One dated session of a plan with its audit; session dates are checked for duplicates within each
 * plan.
 */
namespace Models.Training
{
    public class CoursePlanSessionDto
    {
        public int CoursePlanSessionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public DateTime SessionDate { get; set; }
        public CreateModifyDto Audit { get; set; }
    }
}
