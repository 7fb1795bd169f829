/*
 * Course media operations. GetById and SaveAsync are asynchronous, and GetById also takes client
 * and branch codes; in the example the saved bytes come back from GetById.
 */
using DAL.Training.Model;
using Models.Training;
using SST.ExtensionMethods.Paging;

namespace BLL.Training._IAppServices
{
    public interface ICourseMediaService
    {
        IList<CourseMediaDto> GetAll();
        PagingResult<CourseMediaDto> GetAllSearch(SearchCourseMediaDto search);
        Task<CourseMediaDto> GetById(int id, int clientCode, int branchId);
        IList<CourseMediaDto> GetList();
        int Remove(int id);
        Task<int> SaveAsync(CourseMediaDto model, int id = 0);
    }
}
