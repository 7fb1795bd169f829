/*
 * Entity Framework repository for course plan registrations and the attendance and degree rows
 * tied to them, working over one injected TrainingContext. Add, Edit, Remove and the attendance
 * helper only stage changes in the context; no method here calls SaveChanges. Registering an
 * employee pairs with AddAttendenaceAndDegreesLines, which seeds rows that Remove later deletes
 * again for that employee. After Dispose the context field is null, so any later call fails on the
 * null-forgiving dereference.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using SharedKernel.Global.Entities;
using SharedKernel.Training.Enums;

namespace DAL.Training.Repositories
{
    public class CoursePlanRegistrationRepo : ICoursePlanRegistrationRepo<CoursePlanRegistration>
    {
        /// <summary>
        /// Nullable so Dispose can release the context and mark it as gone.
        /// </summary>
        private TrainingContext? _context;

        public CoursePlanRegistrationRepo(TrainingContext context)
        {
            _context = context;
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) the managed context is left alone.
            if (!disposing) return;
            // A second Dispose call finds the field null and does nothing.
            if (_context == null) return;
            _context.Dispose();
            _context = null;
        }

        public void Add(CoursePlanRegistration entity)
        {
            _context!.CoursePlanRegistrations.Add(entity);
        }
        public void Add(List<CoursePlanRegistration> entities)
        {
            _context!.CoursePlanRegistrations.AddRange(entities);
        }
        public void AddAttendenaceAndDegreesLines(int coursePlanCode,int employeeCode, CreateModify audit)
        {
            var coursePlan =_context!.CoursePlans.FirstOrDefault(p=>p.CoursePlanCode==coursePlanCode);
            var sessions = _context!.CoursePlanSessions.Where(p => p.CoursePlanCode==coursePlanCode).ToList();

            List<CoursePlanSessionAttendance> coursePlanSessionAttendances = new List<CoursePlanSessionAttendance>();
            // One attendance row per session of the plan, all starting as Absent; a plan with 3
            // sessions yields 3 rows for the employee.
            sessions.ForEach(p =>
            {


                coursePlanSessionAttendances.Add(new CoursePlanSessionAttendance() {
                CoursePlanSessionCode = p.CoursePlanSessionCode,
                EmployeeCode= employeeCode,
                Status=(byte)AttendanceStatus.Absent,
                Audit = CreateModify.FillAuditProperty(audit, new CreateModify())
                });

            });
            _context!.CoursePlanSessionAttendances.AddRange(coursePlanSessionAttendances);
            // The single zero-degree row is added only for plans flagged as having degrees.
            if (coursePlan.IsHasDegrees)
            {
                _context!.CoursePlanEmployeeDegrees.Add(new CoursePlanEmployeeDegree() { CoursePlanCode= coursePlanCode ,EmployeeCode=employeeCode, Degree=0, Audit= CreateModify.FillAuditProperty(audit, new CreateModify()) });
            }
        }

        public void Edit(CoursePlanRegistration entity)
        {
            var dbCoursePlanRegistration = _context!.CoursePlanRegistrations.SingleOrDefault(c => c.CoursePlanRegistrationCode == entity.CoursePlanRegistrationCode);

            // Audit is loaded explicitly so its creation values can be read below.
            _context!.Entry(dbCoursePlanRegistration).Reference(p => p.Audit).Load();
            // Carrying the stored creation date and creator onto the incoming entity keeps the
            // SetValues calls from overwriting them.
            entity.Audit.CreationDate = dbCoursePlanRegistration!.Audit!.CreationDate;
            entity.Audit.CreatedBy = dbCoursePlanRegistration!.Audit!.CreatedBy;
            // SetValues copies scalar values only, so the Audit values are copied onto the tracked
            // Audit in a separate step.
            _context!.Entry(dbCoursePlanRegistration).CurrentValues.SetValues(entity);
            _context!.Entry(dbCoursePlanRegistration.Audit).CurrentValues.SetValues(entity.Audit);
        }

        public IEnumerable<CoursePlanRegistration> GetAll()
        {
            return _context!.CoursePlanRegistrations.ToList();
        }

        public IEnumerable<CoursePlanRegistration> GetByCoursePlan(int coursePlanCode)
        {
            // Highest RegistrationStatus value comes first; ties are ordered by ascending
            // registration code.
            return _context!.CoursePlanRegistrations.Where(p=>p.CoursePlanCode==coursePlanCode).OrderByDescending(p=>p.RegistrationStatus).ThenBy(p=>p.CoursePlanRegistrationCode).ToList();
        }

        public CoursePlanRegistration GetCoursePlanRegistrationByEmployeeCode(int coursePlanCode, int employeeCode)
        {
            // Returns null when the employee has no registration in that plan.
            return _context!.CoursePlanRegistrations.FirstOrDefault(p=>p.CoursePlanCode==coursePlanCode && p.EmployeeCode==employeeCode);
        }

        public CoursePlanRegistration GetById(int id)
        {
            return _context!.CoursePlanRegistrations.FirstOrDefault(x => x.CoursePlanRegistrationCode == id);
        }

        public void Remove(CoursePlanRegistration entity)
        {
            // Relies on the plan's sessions, their attendances and the plan's degrees being
            // reachable through the passed entity's navigations.
            entity.CoursePlan.CoursePlanSessions.ToList()?.ForEach(p =>
            {
                _context!.CoursePlanSessionAttendances.RemoveRange(p.CoursePlanSessionAttendances.Where(x => x.EmployeeCode == entity.EmployeeCode));
            });
            _context!.CoursePlanEmployeeDegrees.RemoveRange(entity.CoursePlan.CoursePlanEmployeeDegrees.Where(x => x.EmployeeCode == entity.EmployeeCode));
            _context!.CoursePlanRegistrations.Remove(entity);
        }

        public int GetCoursePlanRegistrationCount(int coursePlanCode, RegistrationStatus registrationStatus, int coursePlanRegistrationCode)
        {
            // The given registration is left out of the count: with registrations 5, 6 and 7 in
            // the status and code 6 passed, the result is 2.
            return _context!.CoursePlanRegistrations
                .Count(p => p.CoursePlanCode == coursePlanCode && p.RegistrationStatus == (int)registrationStatus && p.CoursePlanRegistrationCode != coursePlanRegistrationCode);
        }
    }

}
