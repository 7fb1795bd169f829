/*
 * Scheduled run of a course: a plan ties a Course to a language, dates, venue, fees, capacity,
 * trainer and grading settings. It owns the per-plan outlines, media, sessions, registrations and
 * degrees, plus targeting lists of sections, positions, levels and employees. The trainer is given
 * either as an internal Employee or as an external Trainer, through two separate nullable codes.
 */
using DAL.Training.Entities.ValueObjects;
using SharedKernel.Global.Entities;
using System;
using System.Collections.Generic;

namespace DAL.Training.Entities
{
    public class CoursePlan : IAudit
    {
        public int CoursePlanCode { get; set; }
        public int CourseCode { get; set; }
        public int LanguageCode { get; set; }
        public string CoursePlanRequirments { get; set; }
        public string CoursePlanContents { get; set; }
        public int CoursePlanNumber { get; set; }
        /// <summary>
        /// Nullable, so a plan can be stored with no fee value at all.
        /// </summary>
        public double? Fees { get; set; }
        public string Location { get; set; }
        public string LocationAddress { get; set; }
        public string LocationMapLink { get; set; }
        /// <summary>
        /// FromDate, ToDate, DaysCount and MinimumAttendanceDaysCount are stored independently, and
        /// nothing here derives one from another, so callers must keep them consistent.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int DaysCount { get; set; }
        public int MinimumAttendanceDaysCount { get; set; }
        /// <summary>
        /// InternalTrainerCode maps to the InternalTrainer employee and ExternalTrainerCode to the
        /// ExternalTrainer record.
        /// </summary>
        public int? InternalTrainerCode { get; set; }
        public int? ExternalTrainerCode { get; set; }
        /// <summary>
        /// Capacity and CapacityWaitingList are plain counts; the entity itself enforces no limit
        /// on registrations.
        /// </summary>
        public int Capacity { get; set; }
        public int CapacityWaitingList { get; set; }
        public bool IsEvaluatedAfterFinish { get; set; }
        public bool IsHasDegrees { get; set; }
        /// <summary>
        /// Nullable, and the entity does not tie these to IsHasDegrees or check that the pass
        /// degree stays within MaxDegree.
        /// </summary>
        public double? MaxDegree { get; set; }
        public double? SuccessDegree { get; set; } //Pass Degree
        public int? PublishBeforeStartDaysCount { get; set; } //when this content will be published
        public int? RegisterBeforeStartDaysCount { get; set; } //Before this Days Count Cant Register
        public int Status { get; set; } //0 New - 1 Started - 2 Completed - 3 Cancelled


        //Auto Approve Settings
        public bool IsForAllCompany { get; set; }
        public bool IsDependOnEmployee { get; set; }

        //Syria Additions
        public string SemesterTypes { get; set; } //Semester Types Codes Separator comma

        public virtual SharedKernel.Global.Entities.CreateModify Audit { get; set; }

        public virtual ICollection<CoursePlanOutLine> CoursePlanOutLines { get; set; }
        public virtual ICollection<CoursePlanMedia> CoursePlanMedias { get; set; }
        public virtual ICollection<CoursePlanSession> CoursePlanSessions { get; set; }
        public virtual ICollection<CoursePlanEmployeeDegree> CoursePlanEmployeeDegrees { get; set; }
        public virtual ICollection<CoursePlanRegistration> CoursePlanRegistrations { get; set; }
        public virtual ICollection<CoursePlanSection> CoursePlanSections { get; set; }
        public virtual ICollection<CoursePlanPosition> CoursePlanPositions { get; set; }
        public virtual ICollection<CoursePlanLevel> CoursePlanLevels { get; set; }
        public virtual ICollection<CoursePlanEmployee> CoursePlanEmployees { get; set; }


        public virtual Course Course { get; set; }
        public virtual Trainer ExternalTrainer { get; set; }
        /// <summary>
        /// Language and InternalTrainer are shared kernel entities matched by LanguageCode and
        /// InternalTrainerCode.
        /// </summary>
        public virtual SharedKernel.Global.Entities.Language Language { get; set; }
        public virtual SharedKernel.Global.Entities.Employee InternalTrainer { get; set; }
    }
}
