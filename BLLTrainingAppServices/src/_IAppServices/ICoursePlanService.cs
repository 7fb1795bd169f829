/*
 * Plan operations: lists and searches in grid rows, the full plan by code with client and branch
 * codes, save, removal, status change and number allocation.
 */
using DAL.Training.Model;
using Models.Training;
using SharedKernel.Training.Enums;
using SST.ExtensionMethods.Paging;

namespace BLL.Training._IAppServices
{
    public interface ICoursePlanService
    {
        IList<CoursePlanGridDto> GetAll();
        PagingResult<CoursePlanGridDto> GetPagedSearch(SearchCoursePlanDto search);
        List<CoursePlanGridDto> GetAllSearch(SearchCoursePlanDto search);
        CoursePlanDto GetById(int id, int clientCode, int branchId);
        IList<CoursePlanGridDto> GetList(int? courseCode);
        int Remove(int id);
        int Save(CoursePlanDto model, int id = 0);
        int ChangeCoursePlanStatus(CoursePlanDto model);
        /// <summary>
        /// The example calls this before building a plan and puts the result in CoursePlanNumber.
        /// </summary>
        int GetNextCoursePlanNumber();
        List<CoursePlanGridDto> GetByStatus(int? courseCode, CoursePlanStatus coursePlanStatus);
        int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode);
    }
}
