namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// A user of the system, linked to the employee it belongs to when there is one.
    /// </summary>
    public class SecurityUser
    {
        public int SecurityUserCode { get; set; }
        public int? EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
