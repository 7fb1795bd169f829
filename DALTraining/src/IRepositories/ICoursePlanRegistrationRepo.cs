/*
 * Registration storage: batch add, lookups by plan or by plan and employee, a count of a plan's
 * registrations in one status, and a call that adds attendance and degree lines for an employee
 * under a given audit.
 */
using SharedKernel.Global.Entities;
using SharedKernel.Training.Enums;
using SST.ArchitectureBase.IRepositories;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICoursePlanRegistrationRepo<T> : IDomainRepository<T>
    {
        void Add(List<T> entities);
        void AddAttendenaceAndDegreesLines(int coursePlanCode, int employeeCode, CreateModify audit);
        IEnumerable<T> GetByCoursePlan(int coursePlanCode);
        T GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode);
        int GetCoursePlanRegistrationCount(int coursePlanCode, RegistrationStatus registrationStatus, int coursePlanRegistrationCode);
    }
}
