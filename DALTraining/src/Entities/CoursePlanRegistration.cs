/*
 * Registration of an employee in a course plan with an integer RegistrationStatus. It carries an
 * Audit property but does not implement IAudit, so GenericAuditRepository cannot be used for it.
 */
using SharedKernel.Global.Entities;

namespace DAL.Training.Entities
{
    public class CoursePlanRegistration
    {
        public int CoursePlanRegistrationCode { get; set; }

        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }
        public int RegistrationStatus { get; set; }


        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
        public virtual SharedKernel.Global.Entities.Employee Employee { get; set; }
    }
}
