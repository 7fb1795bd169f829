/*
 * Audited record holding a double score that one employee obtained in one course plan, identified
 * by the plan and employee codes.
 */
using SharedKernel.Global.Entities;

namespace DAL.Training.Entities
{
    public class CoursePlanEmployeeDegree : IAudit
    {
        public int CoursePlanEmployeeDegreeCode { get; set; }

        public int CoursePlanCode { get; set; }
        public int EmployeeCode { get; set; }

        public double Degree { get; set; }


        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
        public virtual SharedKernel.Global.Entities.Employee Employee { get; set; }
    }
}
