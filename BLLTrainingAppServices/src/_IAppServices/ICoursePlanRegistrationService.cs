/*
 * Registration operations for one plan and one employee, plus two reads for planning: the
 * employees a manager user may register and the seat statistics.
 */
using DAL.Training.Model;
using Models.Training;
using SST.ExtensionMethods.Paging;

namespace BLL.Training._IAppServices
{
    public interface ICoursePlanRegistrationService
    {
        IList<CoursePlanRegistrationDto> GetAll();
        IList<CoursePlanRegistrationDto> GetByCoursePlan(int coursePlanCode);
        IList<EmployeeListDto> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode);
        /// <summary>
        /// Returns plan grid rows, not registrations.
        /// </summary>
        PagingResult<CoursePlanGridDto> GetAllSearch(SearchCoursePlanRegistrationDto search);
        CoursePlanRegistrationDto GetById(int id);
        CoursePlanRegistrationDto GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode);
        IList<CoursePlanRegistrationDto> GetList();
        int Remove(int id);
        int Save(CoursePlanRegistrationDto model);
        /// <summary>
        /// Status changes go through their own call rather than through Save.
        /// </summary>
        int ChangeCoursePlanRegistrationStatus(CoursePlanRegistrationDto model);
        CoursePlanRegistrationStatisticsDto GetCoursePlanRegistrationStatistics(int coursePlanCode);
    }
}
