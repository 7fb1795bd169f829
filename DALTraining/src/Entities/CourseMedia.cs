/*
 * Media item attached to a course, taking its shared media fields from MediaObject and adding
 * audit data. ConvertToCoursePlanMedia copies one item into a new CoursePlanMedia so a plan can
 * reuse course-level material.
 */
using DAL.Training.Entities.ValueObjects;
using SharedKernel.Global.Entities;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class CourseMedia : MediaObject, IAudit
    {       
        public int CourseMediaCode { get; set; }
        public int CourseCode { get; set; }

        public virtual Course Course { get; set; }

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual ICollection<CoursePlanMedia> CoursePlanMedias { get; set; }

        /// <summary>
        /// Copies Description, Link, FileName and Title, keeps a back-reference through
        /// CourseMediaCode and targets the given plan. The audit is a fresh CreateModify filled
        /// from the passed audit according to fillOption, which defaults to All. The new object is
        /// only returned here, not added to any context.
        /// </summary>
        public CoursePlanMedia ConvertToCoursePlanMedia(SharedKernel.Global.Entities.CreateModify audit, int coursePlanCode,SharedKernel.Global.Entities.CreateModify.FillOptions fillOption = SharedKernel.Global.Entities.CreateModify.FillOptions.All)
        {

            var mediaCoursePlan = new CoursePlanMedia()
            {
                CourseMediaCode = this.CourseMediaCode,
                Description = this.Description,
                Link = this.Link,
                FileName = this.FileName,
                Title = this.Title,
                CoursePlanCode = coursePlanCode,
                Audit = SharedKernel.Global.Entities.CreateModify.FillAuditProperty(audit, new SharedKernel.Global.Entities.CreateModify(), fillOption)
            };

            return mediaCoursePlan;
        }

    }
}
