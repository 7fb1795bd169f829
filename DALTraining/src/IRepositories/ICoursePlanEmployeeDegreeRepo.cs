/*
 * Adds list versions of Add and Edit to the domain repository, and a degree search that returns
 * every match rather than a page.
 */
using DAL.Training.Model;
using SST.ArchitectureBase.IRepositories;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanEmployeeDegreeRepo<T> : IDomainRepository<T>
    {
        void Add(List<T> entities);
        void Edit(List<T> entities);
        IList<T> GetAllSearch(SearchCoursePlanEmployeeDegreeDto search);
    }
}
