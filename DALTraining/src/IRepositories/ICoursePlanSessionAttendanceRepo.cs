/*
 * Attendance storage with list versions of Add and Edit, and a search that returns all matching
 * rows as a List.
 */
using DAL.Training.Model;
using SST.ArchitectureBase.IRepositories;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanSessionAttendanceRepo<T> : IDomainRepository<T>
    {
        void Add(List<T> entities);
        void Edit(List<T> entities);
        List<T> GetAllSearch(SearchCoursePlanSessionAttendanceDto search);
    }
}
