/*
 * Maps the training entities onto the branch SQLite database and takes keys and foreign keys from
 * column names. OnModelCreating runs in a set order: owned types first, then each type's key, then
 * the relations that need explicit columns. A final loop rebinds every foreign key that is still
 * shadow, so it never overwrites the setup done before it.
 */
using DAL.Training.Entities;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Entities;
using System.Linq;

namespace DAL.Training.ApplicationContext
{
    /// <summary>
    /// The training module's context on the branch database, with lazy loading of navigations.
    /// </summary>
    public class TrainingContext : DbContext
    {
        public DbSet<Course> Courses { get; set; }
        public DbSet<CourseMedia> CourseMedias { get; set; }
        public DbSet<CourseOutLine> CourseOutLines { get; set; }
        public DbSet<CoursePlan> CoursePlans { get; set; }
        public DbSet<CoursePlanMedia> CoursePlanMedias { get; set; }
        public DbSet<CoursePlanOutLine> CoursePlanOutLines { get; set; }
        public DbSet<CoursePlanSection> CoursePlanSections { get; set; }
        public DbSet<CoursePlanPosition> CoursePlanPositions { get; set; }
        public DbSet<CoursePlanLevel> CoursePlanLevels { get; set; }
        public DbSet<CoursePlanEmployee> CoursePlanEmployees { get; set; }
        public DbSet<CoursePlanSession> CoursePlanSessions { get; set; }
        public DbSet<CoursePlanSessionAttendance> CoursePlanSessionAttendances { get; set; }
        public DbSet<CoursePlanEmployeeDegree> CoursePlanEmployeeDegrees { get; set; }
        public DbSet<CoursePlanRegistration> CoursePlanRegistrations { get; set; }
        public DbSet<CourseCategory> CourseCategory { get; set; }
        public DbSet<AcademicYear> AcademicYear { get; set; }
        public DbSet<Trainer> Trainers { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EmployeesExtend> EmployeesExtend { get; set; }
        public DbSet<SecurityUser> SecurityUser { get; set; }
        public DbSet<SystemMenu> SystemMenu { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<ConfigParameter> ConfigParameter { get; set; }
        public DbSet<Department> Department { get; set; }
        public DbSet<Division> Division { get; set; }
        public DbSet<Level> Level { get; set; }
        public DbSet<Position> Position { get; set; }
        public DbSet<Section> Section { get; set; }
        public DbSet<Language> Languages { get; set; }

        /// <summary>
        /// The connection string is read when a context is configured, so
        /// AppConfiguration.BranchConnectionString must be set before the first context is built.
        /// Lazy loading loads a navigation on first access.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            => optionsBuilder.UseLazyLoadingProxies().UseSqlite(AppConfiguration.BranchConnectionString);

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Registered before the loops, so CreateModify is an owned value stored in its owner's
            // table and never gets a key of its own.
            modelBuilder.Owned<CreateModify>();

            // Every table is keyed by the column named after its type, e.g. CourseCode.
            foreach (var type in modelBuilder.Model.GetEntityTypes().Select(p => p.ClrType).Where(p => p.GetProperty(p.Name + "Code") != null).ToList())
                modelBuilder.Entity(type).HasKey(type.Name + "Code");
            // EmployeesExtend has no EmployeesExtendCode, so the loop above skipped it; here it is
            // keyed by the employee's code instead.
            modelBuilder.Entity<EmployeesExtend>().HasKey(p => p.EmployeeCode);

            // Outline trees point at their parent through ParentCode, which no convention would
            // link to the key; a null ParentCode marks a root.
            modelBuilder.Entity<CourseOutLine>().HasOne(p => p.ParentCourseOutLine).WithMany(p => p.CourseOutLines).HasForeignKey(p => p.ParentCode);
            modelBuilder.Entity<CoursePlanOutLine>().HasOne(p => p.ParentCoursePlanOutLine).WithMany(p => p.CoursePlanOutLines).HasForeignKey(p => p.ParentCode);
            // Two links to the same trainer table need their own columns. Left to the loop below,
            // both would be bound to one column named after the trainer key.
            modelBuilder.Entity<CoursePlan>().HasOne(p => p.InternalTrainer).WithMany().HasForeignKey(p => p.InternalTrainerCode);
            modelBuilder.Entity<CoursePlan>().HasOne(p => p.ExternalTrainer).WithMany().HasForeignKey(p => p.ExternalTrainerCode);

            // Every other foreign key is the column named after the principal's key, e.g.
            // CourseMedia.CourseCode.
            foreach (var foreignKey in modelBuilder.Model.GetEntityTypes().SelectMany(p => p.GetDeclaredForeignKeys())
                         .Where(p => !p.IsOwnership && p.Properties.All(x => x.IsShadowProperty())).ToList())
                foreignKey.SetProperties(new[] { foreignKey.DeclaringEntityType.FindProperty(foreignKey.PrincipalKey.Properties[0].Name) }, foreignKey.PrincipalKey);
        }
    }
}
