/*
 * Session search filter adding an optional plan, a date range and internal or external trainer
 * criteria to quick search.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;
using System;

namespace DAL.Training.Model
{
    public class SearchCoursePlanSessionDto : QuickSearchDto
    {
        public int? CoursePlanCode { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? InternalTrainerCode { get; set; }
        public int? ExternalTrainerCode { get; set; }

    }
}
