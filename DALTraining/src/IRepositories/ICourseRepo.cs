/*
 * Course storage: courses by an optional category code, a paged search, and whether a course media
 * row uses a given plan media file name.
 */
using DAL.Training.Model;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods.Paging;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICourseRepo<T> : IDomainRepository<T>
    {
        IEnumerable<T> GetByCourseCategoryCode(int? courseCategoryCode);
        PagingResult<T> GetAllSearch(SearchCourseDto search);
        bool CheckCoursePlanMediaFileExistsInCourseMedias(string fileName);
    }
}
