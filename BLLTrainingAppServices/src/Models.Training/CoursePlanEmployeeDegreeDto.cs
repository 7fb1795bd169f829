/*
 * One employee's degree in one plan, held as a double, with its audit; degrees are saved one at a
 * time or as a list.
 */
namespace Models.Training
{
    public class CoursePlanEmployeeDegreeDto
    {
        public int CoursePlanEmployeeDegreeCode { get; set; }
        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
        public double Degree { get; set; }
        public CreateModifyDto Audit { get; set; }
    }
}
