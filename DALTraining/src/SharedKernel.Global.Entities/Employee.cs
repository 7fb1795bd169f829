namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// An employee of the company; Active is used in Egypt, HRStatusCode elsewhere.
    /// </summary>
    public class Employee
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Email { get; set; }
        public string SectionCode { get; set; }
        public string PositionCode { get; set; }
        public byte? LevelCode { get; set; }
        public byte? Active { get; set; }
        public int? HRStatusCode { get; set; }
        public bool IsInternalTrainer { get; set; }
    }
}
