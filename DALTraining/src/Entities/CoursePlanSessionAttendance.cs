using SharedKernel.Global.Entities;

namespace DAL.Training.Entities
{
    /// <summary>
    /// Attendance of an employee at a session; Status holds an AttendanceStatus value.
    /// </summary>
    public class CoursePlanSessionAttendance : IAudit
    {
        public int CoursePlanSessionAttendanceCode { get; set; }
        public int CoursePlanSessionCode { get; set; }
        public int EmployeeCode { get; set; }
        public byte Status { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual CoursePlanSession CoursePlanSession { get; set; }
    }
}
