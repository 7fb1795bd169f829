/*
 * Audited bilingual lookup that each Course references through CourseCategoryCode, with the
 * inverse Courses collection.
 */
using SharedKernel.Global.Entities;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class CourseCategory : IAudit
    {
        public int CourseCategoryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual ICollection<Course> Courses { get; set; }
    }
}
