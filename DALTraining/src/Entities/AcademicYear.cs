/*
 * Academic year entity: an audited record with English and Arabic names and an active flag,
 * grouping the courses that point at it through their optional year code.
 */
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class AcademicYear : SharedKernel.Global.Entities.IAudit
    {
        public int AcademicYearCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsActive { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual ICollection<Course> Courses { get; set; }
    }
}
