/*
 * Media item attached to a course plan. CourseMediaCode is nullable: ConvertToCoursePlanMedia sets
 * it when an item is copied from course media, and it may be null for media added to the plan
 * directly.
 */
using DAL.Training.Entities.ValueObjects;
using SharedKernel.Global.Entities;

namespace DAL.Training.Entities
{
    public class CoursePlanMedia : MediaObject, IAudit
    {
        public int CoursePlanMediaCode { get; set; }
        public int? CourseMediaCode { get; set; }
        public int CoursePlanCode { get; set; }

        public virtual CoursePlan CoursePlan { get; set; }
        public virtual CourseMedia CourseMedia { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

    }
}
