/*
 * Degree filter holding only an optional plan code, with no quick search or paging base.
 */
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.Model
{
    public class SearchCoursePlanEmployeeDegreeDto
    {
        public int? CoursePlanCode { get; set; }
    }
}
