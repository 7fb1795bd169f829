/*
 * Registration search filter in which every nullable field is an optional criterion layered on
 * quick search. It covers category, course, plan, date range, internal and external trainers,
 * employee, whether fees apply, course level and language.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;
using System;

namespace DAL.Training.Model
{
    public class SearchCoursePlanRegistrationDto : QuickSearchDto
    {
        public int? CourseCategoryCode { get; set; }
        public int? CourseCode { get; set; }
        public int? CoursePlanCode { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? InternalTrainerCode { get; set; }
        public int? ExternalTrainerCode { get; set; }
        public int? EmployeeCode { get; set; }
        public bool? IsHasFees { get; set; }
        public int? CourseLevel { get; set; }
        public int? LanguageCode { get; set; }


    }
}
