/*
 * Owns the training context for one unit of work. Every repository property wraps that same
 * context, so entities staged through any of them are written by a single Commit. Commit can
 * capture audit records from the change tracker before SaveChanges. If rows were written, it sends
 * those records to a separate log database through AuditingDataRepository. Auditing runs only when
 * a LogData with IsAuditingDataEnabled is assigned before Commit. Failures while gathering or
 * writing audit records are caught and do not stop or roll back the save.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Repositories;
using Dapper;
using Logging;
using Logging.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DAL.Training
{
    public class UnitOfWork : IUnitOfWork
    {
        private TrainingContext _context;
        /// <summary>
        /// Read from ConnectionManager on every access rather than stored.
        /// </summary>
        private string LoggingConnectionString { get { return ConnectionManager.BranchLogConnectionString; } }
        /// <summary>
        /// Set by the caller before Commit. Its user and menu codes identify who saved and from
        /// which menu, and GetLogEntries fills in its description fields.
        /// </summary>
        public LogData LogData { get; set; }
        public UnitOfWork(TrainingContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the context shared by every repository this class hands out and clears the
        /// field, so later calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_context == null)
                return;

            _context.Dispose();
            _context = null;
        }

        public int Commit()
        {
            var enableLogging = false;
            var logEntries = new List<AuditDataModel>();

            try
            {
                // Entries must be collected before SaveChanges, which resets tracked entries to
                // Unchanged and would leave nothing Added, Modified or Deleted to describe.
                enableLogging = LogData is not null && LogData.IsAuditingDataEnabled;

                if (enableLogging)
                    logEntries = GetLogEntries();
            }
            catch (Exception)
            {
                //ignored
            }

            // SaveChanges returns the number of state entries written. When it is zero, no audit
            // write is attempted even if logging is on.
            var count = _context.SaveChanges();
            if (enableLogging && count > 0)
                LogSaveChangesData(logEntries);

            return count;
        }

        private List<AuditDataModel> GetLogEntries()
        {
            try
            {
                // Only Added, Deleted and Modified entries become audit records; Unchanged and
                // Detached ones are left out.
                var entitiesChanged = _context.ChangeTracker.Entries().Where(p => (p.State == EntityState.Added
                                                                                   || p.State == EntityState.Deleted
                                                                                   || p.State == EntityState.Modified))
                    .ToList();

                // Returns before the user and menu lookups, so a commit with no changes runs no
                // extra queries.
                if (entitiesChanged.Count == 0)
                    return new List<AuditDataModel>();

                // Looks up the user and menu by the codes carried in LogData to fill both name
                // fields of each description.
                var userInfo = _context.SecurityUser.SingleOrDefault(p => p.SecurityUserCode == LogData.UserCode);
                var menuInfo = _context.SystemMenu.SingleOrDefault(p => p.SystemMenuCode == LogData.MenuCode);

                LogData.UserDescription = userInfo.Name;
                LogData.UserDescriptionAr = userInfo.Arabic_Name;

                LogData.MenuDescription = menuInfo.Name;
                LogData.MenuDescriptionAr = menuInfo.Arabic_Name;

                var logDataModel = new LogDataModel();

                var auditingDataRepository = new AuditingDataRepository(LoggingConnectionString);

                // CopyObject fills logDataModel, passed by reference, from LogData; that copy is
                // what AuditingDataRepository pairs with the changed entries.
                auditingDataRepository.CopyObject(LogData, ref logDataModel);

                return auditingDataRepository.GetLogEntries(entitiesChanged, logDataModel);
            }
            catch (Exception)
            {
                // A failure anywhere above yields an empty list, so Commit still proceeds to
                // SaveChanges.
                return new List<AuditDataModel>();
            }
        }

        private void LogSaveChangesData(List<AuditDataModel> logEntries)
        {
            try
            {
                // Writes through a new repository on the logging connection string, apart from the
                // training context. The already saved data stays in place if this write fails.
                var repo = new AuditingDataRepository(LoggingConnectionString);
                repo.Log(logEntries);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Each property access builds a new repository object over the same _context. Two reads
        /// give different objects whose staged changes go out in the same Commit.
        /// </summary>
        public IGenericReadRepository<ConfigParameter> ConfigParameterRepository => new GenericReadRepository<ConfigParameter>(_context);

        public IGenericReadRepository<Department> DepartmentRepository => new GenericReadRepository<Department>(_context);

        public IGenericReadRepository<Division> DivisionRepository => new GenericReadRepository<Division>(_context);

        public IGenericReadRepository<Employee> EmployeeRepository => new GenericReadRepository<Employee>(_context);

        public IGenericReadRepository<EmployeesExtend> EmployeesExtendRepository => new GenericReadRepository<EmployeesExtend>(_context);

        public IGenericReadRepository<Level> LevelRepository => new GenericReadRepository<Level>(_context);

        public IGenericReadRepository<Position> PositionRepository => new GenericReadRepository<Position>(_context);

        public IGenericReadRepository<Section> SectionRepository => new GenericReadRepository<Section>(_context);

        public IGenericReadRepository<SecurityUser> SecurityUserRepository => new GenericReadRepository<SecurityUser>(_context);
        public ICommonRepo CommonRepo => new CommonRepo(_context);
        public IGenericAuditRepository<CourseCategory> CourseCategoryRepository => new GenericAuditRepository<CourseCategory>(_context);
        public IGenericAuditRepository<AcademicYear> AcademicYearRepository => new GenericAuditRepository<AcademicYear>(_context);
        public ITrainerRepo<Trainer> TrainerRepository => new TrainerRepo(_context);
        public ICourseRepo<Course> CourseRepository => new CourseRepo(_context);
        public ICoursePlanRepo<CoursePlan> CoursePlanRepository => new CoursePlanRepo(_context);
        public ICoursePlanEmployeeDegreeRepo<CoursePlanEmployeeDegree> CoursePlanEmployeeDegreeRepository => new CoursePlanEmployeeDegreeRepo(_context);
        public ICoursePlanSessionAttendanceRepo<CoursePlanSessionAttendance> CoursePlanSessionAttendanceRepository => new CoursePlanSessionAttendanceRepo(_context);
        public ICoursePlanRegistrationRepo<CoursePlanRegistration> CoursePlanRegistrationRepository => new CoursePlanRegistrationRepo(_context);
        public ICoursePlanSessionRepo<CoursePlanSession> CoursePlanSessionRepository => new CoursePlanSessionRepo(_context);

        public ICourseMediaRepo<CourseMedia> CourseMediaRepository => new CourseMediaRepo(_context);

        public ICoursePlanMediaRepo<CoursePlanMedia> CoursePlanMediaRepository => new CoursePlanMediaRepo(_context);
    }
}
