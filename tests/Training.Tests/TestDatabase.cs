using AutoMapper;
using BLL.Training.Mapping;
using DAL.Training;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Training.Tests;

/// <summary>
/// A fresh SQLite database file made from the model and the schema file, with the settings a
/// caller sets pointed at it.
/// </summary>
public static class TestDatabase
{
    public static readonly IMapper Mapper = new MapperConfiguration(p => p.AddProfile<TrainingProfile>()).CreateMapper();

    public static LogData Log(int user = 1) => new() { UserCode = user };

    public static CreateModifyDto AuditDto(int user = 1) => new() { CreatedBy = user, ModifiedBy = user, CreationDate = DateTime.Today };

    public static UnitOfWork Create(string countryCode = "EG")
    {
        var file = Path.Combine(Path.GetTempPath(), $"training-{Guid.NewGuid():N}.db");
        AppConfiguration.BranchConnectionString = $"Data Source={file}";
        ConnectionManager.BranchLogConnectionString = $"Data Source={file}";
        AppConfiguration.CountryCode = countryCode;
        var context = new TrainingContext();
        context.Database.EnsureCreated();
        context.Database.ExecuteSqlRaw(File.ReadAllText("schema.sql"));
        return new UnitOfWork(context);
    }

    /// <summary>
    /// Another unit of work on the same database, as the next request of a caller gets.
    /// </summary>
    public static UnitOfWork Open() => new(new TrainingContext());

    public static CreateModify Audit(int user = 1) => new() { CreatedBy = user, CreationDate = DateTime.Today.AddDays(-1) };

    /// <summary>
    /// Saves rows through a context of their own, as data that is already there.
    /// </summary>
    public static void Seed(params object[] rows)
    {
        using var context = new TrainingContext();
        context.AddRange(rows);
        context.SaveChanges();
    }

    /// <summary>
    /// Runs sql with its values passed as parameters {0}, {1}, ….
    /// </summary>
    public static void Execute(string sql, params object[] parameters)
    {
        using var context = new TrainingContext();
        context.Database.ExecuteSqlRaw(sql, parameters);
    }

    public static T Read<T>(Func<TrainingContext, T> query)
    {
        using var context = new TrainingContext();
        return query(context);
    }

    /// <summary>
    /// A category, a course and a language, and a plan of that course starting in ten days.
    /// </summary>
    public static CoursePlan SeedPlan(Action<CoursePlan> configure = null)
    {
        var plan = new CoursePlan
        {
            Course = new Course
            {
                Name = "Safety Basics", CourseCategory = new CourseCategory { Name = "Safety", Audit = Audit() },
                CoverPhotoFileName = "cover.png", Audit = Audit()
            },
            Language = new Language { Name = "English" },
            CoursePlanNumber = 1, FromDate = DateTime.Today.AddDays(10), ToDate = DateTime.Today.AddDays(12),
            Capacity = 1, CapacityWaitingList = 1, IsForAllCompany = true, Audit = Audit()
        };
        configure?.Invoke(plan);
        Seed(plan);
        return plan;
    }
}
