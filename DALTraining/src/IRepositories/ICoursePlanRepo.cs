/*
 * Plan storage with the queries the plan and registration services need. It covers lookup by
 * course, paged or full search, the next plan number and status change. It also checks whether
 * plan media use a course media file, and finds the employees a plan reaches by positions, levels
 * and sections or that a manager may register.
 */
using DAL.Training.Entities;
using DAL.Training.Model;
using SharedKernel.Global.Entities;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods.Paging;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanRepo<T> : IDomainRepository<T>
    {
        IEnumerable<T> GetByCourseCode(int? courseCode);
        PagingResult<T> GetPagedSearch(SearchCoursePlanDto search);
        IList<T> GetAllSearch(SearchCoursePlanDto search);
        bool CheckCourseMediaFileExistsInCoursePlanMedias(string fileName);
        int GetNextCoursePlanNumber();
        void ChangeCoursePlanStatus(T entity);
        List<Employee> GetEmployeesCodeByPositionsAndLevelsAndSections(int coursePlanCode);
        PagingResult<T> GetPagedSearch(SearchCoursePlanRegistrationDto search);
        List<Employee> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode);
        CoursePlanEmployee GetCoursePlanForRegistrationByEmployeeCode(int coursePlanCode, int employeeCode);
        int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode);
    }
}
