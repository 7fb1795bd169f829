/*
 * Catalogue definition of a course, keyed by CourseCode, with descriptive text, a level, a cover
 * photo file name, a required category and an optional academic year. Its outlines and media hang
 * off the course itself, and CoursePlans hold its concrete scheduled runs.
 */
using DAL.Training.Entities.ValueObjects;
using SharedKernel.Global.Entities;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class Course : IAudit
    {
        public int CourseCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CourseCategoryCode { get; set; }
        public string CourseInfo { get; set; }
        public string CourseDescription { get; set; }
        public int CourseLevel { get; set; }
        public string CourseRequirments { get; set; }
        public string CourseContents { get; set; }
        public string CoverPhotoFileName { get; set; }
        /// <summary>
        /// Nullable, so a course can exist without an academic year; the AcademicYear navigation is
        /// then null.
        /// </summary>
        public int? AcademicYearCode { get; set; }


        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }
        public virtual CourseCategory CourseCategory { get; set; }
        public virtual AcademicYear AcademicYear { get; set; }


        public virtual ICollection<CourseOutLine> CourseOutLines { get; set; }
        public virtual ICollection<CourseMedia> CourseMedias { get; set; }
        public virtual ICollection<CoursePlan> CoursePlans { get; set; }

    }
}
