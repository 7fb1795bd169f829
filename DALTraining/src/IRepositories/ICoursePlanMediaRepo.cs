using DAL.Training.Model;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods.Paging;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanMediaRepo<T> : IDomainRepository<T>
    {
        /// <summary>
        /// Returns the replaced file name, or an empty string when the file did not change.
        /// </summary>
        new string Edit(T entity);
        PagingResult<T> GetAllSearch(SearchCoursePlanMediaDto search);
    }
}
