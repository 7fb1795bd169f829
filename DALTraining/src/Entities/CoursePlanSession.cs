using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    /// <summary>
    /// One session of a plan on a given date and time, with its attendance rows.
    /// </summary>
    public class CoursePlanSession : IAudit
    {
        public int CoursePlanSessionCode { get; set; }
        public int CoursePlanCode { get; set; }
        public DateTime SessionDate { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }

        public virtual ICollection<CoursePlanSessionAttendance> CoursePlanSessionAttendances { get; set; }
    }
}
