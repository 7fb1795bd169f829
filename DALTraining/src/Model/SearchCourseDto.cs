/*
 * Course search filter adding optional category and level criteria to quick search.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
    public class SearchCourseDto : QuickSearchDto
    {
        public int? CourseCategoryCode { get; set; }
        public int? CourseLevel { get; set; }

    }
}
