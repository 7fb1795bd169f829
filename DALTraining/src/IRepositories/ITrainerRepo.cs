/*
 * Trainer storage: a paged search, the employees who serve as internal trainers, and a switch that
 * marks or unmarks an employee as one.
 */
using DAL.Training.Model;
using SharedKernel.Global.Entities;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods.Paging;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ITrainerRepo<T> : IDomainRepository<T>
    {
        PagingResult<T> GetAllSearch(SearchTrainerDto search);
        void SetEmployeeAsInternalTrainer(int employeeCode, bool status);
        IEnumerable<Employee> GetInternalTrainers();
    }
}
