/*
 * Course plan search filter in which each nullable field is an optional criterion on top of quick
 * search. It covers category, course, date range, trainers, status, manager user and whether
 * degrees apply.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;
using System;

namespace DAL.Training.Model
{
    public class SearchCoursePlanDto : QuickSearchDto
    {
        public int? CourseCategoryCode { get; set; }
        public int? CourseCode { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? InternalTrainerCode { get; set; }
        public int? ExternalTrainerCode { get; set; }
        public int? Status { get; set; }
        public int? ManagerUserCode { get; set; }
        public bool? IsHasDegrees { get; set; }


    }
}
