namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// Extra data of an employee, keyed by the employee's code.
    /// </summary>
    public class EmployeesExtend
    {
        public int EmployeeCode { get; set; }
    }
}
