/*
 * Hands out every repository a training service uses. Shared tables such as employees, positions
 * and users come as read-only repositories; the training tables come as audited or specialised
 * ones with their own queries. In the example each step opens its own unit, and a unit that
 * commits directly is disposed afterwards.
 */
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;
using System;

namespace DAL.Training
{
    /// <summary>
    /// The repositories of the training module over one context, saved together by Commit.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Holds the user and menu fields that AuditingDataRepository.CopyObject copies into log
        /// rows.
        /// </summary>
        LogData LogData { get; set; }
        int Commit();
        IGenericReadRepository<ConfigParameter> ConfigParameterRepository { get; }
        IGenericReadRepository<Department> DepartmentRepository { get; }
        IGenericReadRepository<Division> DivisionRepository { get; }
        IGenericReadRepository<Employee> EmployeeRepository { get; }
        IGenericReadRepository<EmployeesExtend> EmployeesExtendRepository { get; }
        IGenericReadRepository<Level> LevelRepository { get; }
        IGenericReadRepository<Position> PositionRepository { get; }
        IGenericReadRepository<Section> SectionRepository { get; }
        IGenericReadRepository<SecurityUser> SecurityUserRepository { get; }
        /// <summary>
        /// CommonRepo is the one member that is not tied to a single table.
        /// </summary>
        ICommonRepo CommonRepo { get; }
        IGenericAuditRepository<CourseCategory> CourseCategoryRepository { get; }
        IGenericAuditRepository<AcademicYear> AcademicYearRepository { get; }
        ITrainerRepo<Trainer> TrainerRepository { get; }
        ICourseRepo<Course> CourseRepository { get; }
        ICoursePlanRepo<CoursePlan> CoursePlanRepository { get; }
        ICoursePlanEmployeeDegreeRepo<CoursePlanEmployeeDegree> CoursePlanEmployeeDegreeRepository { get; }
        ICoursePlanSessionAttendanceRepo<CoursePlanSessionAttendance> CoursePlanSessionAttendanceRepository { get; }
        ICoursePlanRegistrationRepo<CoursePlanRegistration> CoursePlanRegistrationRepository { get; }
        ICoursePlanSessionRepo<CoursePlanSession> CoursePlanSessionRepository { get; }
        ICourseMediaRepo<CourseMedia> CourseMediaRepository { get; }
        ICoursePlanMediaRepo<CoursePlanMedia> CoursePlanMediaRepository { get; }
    }
}
