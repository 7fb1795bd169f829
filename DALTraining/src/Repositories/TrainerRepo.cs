/*
 * Repository for external trainers, plus the employee flag that marks employees as internal
 * trainers. CRUD methods stage changes on the injected TrainingContext for the caller to save, and
 * Edit preserves the original creation audit the same way GenericAuditRepository does.
 * GetAllSearch filters by quick-search text over trainer and linked security-user names, then
 * pages the result. GetInternalTrainers reads active HR status codes with Dapper and then selects
 * flagged employees, choosing the activity test by country code.
 */
using Dapper;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Entities;
using SharedKernel.Training.Enums;
using SST.ArchitectureBase.IRepositories;
using SST.ExtensionMethods;
using SST.ExtensionMethods.Paging;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DAL.Training.Repositories
{
    public class TrainerRepo : IRepositories.ITrainerRepo<Trainer>, IDisposable
    {
        private TrainingContext _context;

        public TrainerRepo(TrainingContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path releases the context, and a second call finds it null and
        /// returns.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_context == null)
            {
                return;
            }

            _context.Dispose();
            _context = null;
        }


        public void Add(Trainer entity)
        {
            _context.Trainers.Add(entity);
        }

        public void Edit(Trainer entity)
        {

            // SingleOrDefault throws if more than one trainer has the code, and it yields null
            // when none does.
            var original = _context.Trainers.Where(c => c.TrainerCode == entity.TrainerCode).SingleOrDefault();
            // Audit is loaded so the stored creation stamp can be copied before any values are
            // overwritten.
            _context.Entry(original).Reference<CreateModify>(p => p.Audit).Load();

            //UPDATE ENTITY AUDIT
            entity.Audit.CreationDate = original.Audit.CreationDate;
            entity.Audit.CreatedBy = original.Audit.CreatedBy;


            // The creation fields were copied onto the incoming audit first, so overwriting the
            // tracked Audit keeps them.
            _context.Entry(original)
                .CurrentValues
                .SetValues(entity);

            _context.Entry(original.Audit)
               .CurrentValues
               .SetValues(entity.Audit);
        }

        public IEnumerable<Trainer> GetAll()
        {
            return _context.Trainers.ToList();
        }

        public PagingResult<Trainer> GetAllSearch(SearchTrainerDto search)
        {
            // WhereIf applies the name filter only when quick-search text is given, and otherwise
            // every trainer is paged. For example, the text "Ali" matches trainers whose English
            // or Arabic name, or whose security user's name, contains it.
            var result = _context.Trainers.AsQueryable()
                .WhereIf(!string.IsNullOrEmpty(search.SrchQuickSearch), p => p.Arabic_Name.Contains(search.SrchQuickSearch) || p.Name.Contains(search.SrchQuickSearch) || p.SecurityUser.Name.Contains(search.SrchQuickSearch) || p.SecurityUser.Arabic_Name.Contains(search.SrchQuickSearch))
                .AsQueryable();
            return result.ToPagingResult(search.PagingRequest);
        }

        public Trainer GetById(int id)
        {
            var trainer = _context.Trainers
                .Where(x => x.TrainerCode == id)
                .FirstOrDefault();

            return trainer;
        }

        public void Remove(Trainer entity)
        {
            _context.Trainers.Remove(entity);
        }

        ////============================================================ Non CRUD Functions ==========================================///

        public void SetEmployeeAsInternalTrainer(int employeeCode, bool status)
        {
            // Sets the flag on the loaded employee and marks only IsInternalTrainer as modified,
            // so saving updates that property alone.
            var employee = _context.Employees.Where(x => x.EmployeeCode == employeeCode).FirstOrDefault();
            employee.IsInternalTrainer = status;
            _context.Employees.Attach(employee);
            _context.Entry(employee).Property<bool>(x=>x.IsInternalTrainer).IsModified = true;
        }
        /// <summary>
        /// To Get List Of Internal Trainers From Employee
        /// </summary>
        public IEnumerable<Employee> GetInternalTrainers () {
            var statusList = new List<int>();
            // A separate Dapper connection is opened with the context's own connection string and
            // is disposed once the codes are read.
            using (System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(_context.Database.GetConnectionString()))
            {
                statusList = cnn.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // When CountryCode is "EG", an employee counts as active if Active equals
            // EmployeeStatus.Active; otherwise its HRStatusCode must be one of the codes read
            // above. In both cases IsInternalTrainer must be true.
            return _context.Employees.Where(x => (AppConfiguration.CountryCode == "EG" ? x.Active == (byte?)EmployeeStatus.Active : statusList.Contains(x.HRStatusCode.Value)) && x.IsInternalTrainer == true).ToList();
        }
    }
}
