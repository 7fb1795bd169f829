/*
 * Course media filter adding an optional course code to quick search.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
    public class SearchCourseMediaDto : QuickSearchDto
    {
        public int? CourseCode { get; set; }

    }
}
