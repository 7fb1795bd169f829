/*
 * Join entity linking a course plan to one employee by their codes, carrying no audit data.
 */
namespace DAL.Training.Entities
{
    public class CoursePlanEmployee
    {
        public int CoursePlanEmployeeCode { get; set; }

        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
        public virtual SharedKernel.Global.Entities.Employee Employee { get; set; }
    }
}
