/*
 * Carries every editable field of a plan plus its child lists, and maps both ways with the
 * CoursePlan entity through TrainingProfile.
 */
namespace Models.Training
{
    /// <summary>
    /// A course plan with its outlines, media, sessions and audience, as it is read and saved.
    /// </summary>
    public class CoursePlanDto
    {
        public int CoursePlanCode { get; set; }
        /// <summary>
        /// CourseCode decides the course on save; the Course member below is filled when reading
        /// but ignored when mapping back.
        /// </summary>
        public int CourseCode { get; set; }
        public int LanguageCode { get; set; }
        public string CoursePlanRequirments { get; set; }
        public string CoursePlanContents { get; set; }
        public int CoursePlanNumber { get; set; }
        public double? Fees { get; set; }
        public string Location { get; set; }
        public string LocationAddress { get; set; }
        public string LocationMapLink { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int DaysCount { get; set; }
        public int MinimumAttendanceDaysCount { get; set; }
        public int? InternalTrainerCode { get; set; }
        public int? ExternalTrainerCode { get; set; }
        /// <summary>
        /// Seats and waiting places are counted apart; the example sets both to 1 and then
        /// registers two employees.
        /// </summary>
        public int Capacity { get; set; }
        public int CapacityWaitingList { get; set; }
        public bool IsEvaluatedAfterFinish { get; set; }
        public bool IsHasDegrees { get; set; }
        public double? MaxDegree { get; set; }
        public double? SuccessDegree { get; set; }
        public int? PublishBeforeStartDaysCount { get; set; }
        public int? RegisterBeforeStartDaysCount { get; set; }
        /// <summary>
        /// An int, set from the CoursePlanStatus enum by casting, as the example does for
        /// Published.
        /// </summary>
        public int Status { get; set; }
        public bool IsForAllCompany { get; set; }
        public bool IsDependOnEmployee { get; set; }
        public string SemesterTypes { get; set; }

        public CreateModifyDto Audit { get; set; }
        public CourseDto Course { get; set; }

        public List<CoursePlanOutLineDto> CoursePlanOutLines { get; set; }
        /// <summary>
        /// Each entry can point at an existing course media by CourseMediaCode, as the example
        /// does.
        /// </summary>
        public List<CoursePlanMediaDto> CoursePlanMedias { get; set; }
        public List<CoursePlanSessionDto> CoursePlanSessions { get; set; }
        public List<CoursePlanSectionDto> CoursePlanSections { get; set; }
        public List<CoursePlanPositionDto> CoursePlanPositions { get; set; }
        public List<CoursePlanLevelDto> CoursePlanLevels { get; set; }
        /// <summary>
        /// The employees the plan is aimed at, one row per plan and employee code.
        /// </summary>
        public List<CoursePlanEmployeeDto> CoursePlanEmployees { get; set; }
    }
}
