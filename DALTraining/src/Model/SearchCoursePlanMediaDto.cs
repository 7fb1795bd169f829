/*
 * Plan media filter adding an optional plan code to quick search.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
    public class SearchCoursePlanMediaDto : QuickSearchDto
    {
        public int? CoursePlanCode { get; set; }

    }
}
