/*
 * Plan media operations, shaped like course media: an asynchronous GetById with client and branch
 * codes, SaveAsync, and a search that returns a page of lighter grid rows.
 */
using DAL.Training.Model;
using Models.Training;
using SST.ExtensionMethods.Paging;

namespace BLL.Training._IAppServices
{
    public interface ICoursePlanMediaService
    {
        IList<CoursePlanMediaDto> GetAll();
        PagingResult<CoursePlanMediaGridDto> GetAllSearch(SearchCoursePlanMediaDto search);
        Task<CoursePlanMediaDto> GetById(int id, int clientCode, int branchId);
        IList<CoursePlanMediaDto> GetList();
        int Remove(int id);
        Task<int> SaveAsync(CoursePlanMediaDto model, int id = 0);
    }
}
