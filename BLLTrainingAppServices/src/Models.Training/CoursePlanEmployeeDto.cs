/*
 * Links one employee to one plan by their codes.
 */
namespace Models.Training
{
    public class CoursePlanEmployeeDto
    {
        public int CoursePlanEmployeeCode { get; set; }
        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
    }
}
