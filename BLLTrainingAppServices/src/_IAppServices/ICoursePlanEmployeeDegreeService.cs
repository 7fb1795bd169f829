/*
 * Degree operations for employees in a plan. The search returns a plain list rather than a page,
 * and Save has a list overload for many degrees beside the single one.
 */
using DAL.Training.Model;
using Models.Training;

namespace BLL.Training._IAppServices
{
    public interface ICoursePlanEmployeeDegreeService
    {
        IList<CoursePlanEmployeeDegreeDto> GetAll();
        IList<CoursePlanEmployeeDegreeDto> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search);
        CoursePlanEmployeeDegreeDto GetById(int id);
        IList<CoursePlanEmployeeDegreeDto> GetList();
        int Remove(int id);
        int Save(List<CoursePlanEmployeeDegreeDto> model);
        int Save(CoursePlanEmployeeDegreeDto model, int id = 0);
    }
}
