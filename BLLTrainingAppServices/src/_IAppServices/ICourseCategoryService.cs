/*
 * Category operations: a plain list, a quick-search page of grid rows, one category by code,
 * removal, and a Save whose id defaults to 0.
 */
using Models.Training;
using SharedKernel.Global.Dto;
using SST.ExtensionMethods.Paging;

namespace BLL.Training._IAppServices
{
    public interface ICourseCategoryService
    {
        IList<CourseCategoryGridDto> GetAll();
        PagingResult<CourseCategoryGridDto> GetAllSearch(QuickSearchDto search);
        CourseCategoryDto GetById(int id);
        IList<CourseCategoryDto> GetList();
        int Remove(int id);
        int Save(CourseCategoryDto model, int id = 0);
    }
}
