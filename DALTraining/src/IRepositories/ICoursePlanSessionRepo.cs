/*
 * Session storage with a paged search and a duplicate-date check per plan that also takes an
 * optional session code.
 */
using DAL.Training.Model;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods.Paging;
using System;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanSessionRepo<T> : IDomainRepository<T>
    {
        PagingResult<T> GetAllSearch(SearchCoursePlanSessionDto search);
        bool CheckIfCoursePlanSessionDateDuplicated(int coursePlanCode, DateTime sessionDate, int? coursePlanSessionCode);
    }
}
