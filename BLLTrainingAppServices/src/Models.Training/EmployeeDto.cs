/*
 * An employee's code, names in two languages and email address.
 */
namespace Models.Training
{
    public class EmployeeDto
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Email { get; set; }
    }
}
