// The training module joined as a caller joins it: a fresh SQLite database made from the model and
// the schema file, a few rows, and a few service calls on them, with their results printed.
using AutoMapper;
using BLL.Training.AppServices;
using BLL.Training.Mapping;
using DAL.Training;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using Models.Training;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;
using SharedKernel.Training.Enums;

// Deletes the folder from any earlier run, so the database file below is always new and
// EnsureCreated builds it from the current model.
var folder = Path.Combine(Path.GetTempPath(), "training-example");
if (Directory.Exists(folder))
    Directory.Delete(folder, true);
Directory.CreateDirectory(folder);
// Set before the first TrainingContext is built, because its OnConfiguring reads this string.
AppConfiguration.BranchConnectionString = $"Data Source={Path.Combine(folder, "branch.db")}";
ConnectionManager.BranchLogConnectionString = AppConfiguration.BranchConnectionString;
AppConfiguration.CountryCode = "EG";
AppConfiguration.BranchFolder = folder;
AppConfiguration.BranchFolderUrl = "https://files.example.com/branch";

using (var context = new TrainingContext())
{
    // EnsureCreated makes the tables from the model, then schema.sql from the program's output
    // folder runs on top, so that file must be copied there.
    context.Database.EnsureCreated();
    context.Database.ExecuteSqlRaw(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
    // Two employees with Active 1, which is EmployeeStatus.Active. User 1 is tied to employee 10
    // and matches the LogData below; language 1 is the plan's LanguageCode.
    context.AddRange(new Employee { EmployeeCode = 10, Name = "Omar", Active = 1 }, new Employee { EmployeeCode = 11, Name = "Hala", Active = 1 },
        new SecurityUser { SecurityUserCode = 1, EmployeeCode = 10, Name = "omar" }, new Language { LanguageCode = 1, Name = "English" });
    context.SaveChanges();
}

var mapper = new MapperConfiguration(p => p.AddProfile<TrainingProfile>()).CreateMapper();
var log = new LogData { UserCode = 1 };
var audit = new CreateModifyDto { CreatedBy = 1, ModifiedBy = 1, CreationDate = DateTime.Now };
// Each step gets a unit of work of its own, as each request of a web layer would.
UnitOfWork Open() => new(new TrainingContext());

var category = new CourseCategoryDto { Name = "Safety", Audit = audit };
new CourseCategoryService(Open(), mapper) { LogData = log }.Save(category);
// Prints the CourseCategoryCode held by the same DTO that was passed to Save, so it shows whatever
// key Save left in it.
Console.WriteLine($"Category {category.CourseCategoryCode}: {category.Name}");

var course = new Course
{
    Name = "Fire Safety", CourseCategoryCode = category.CourseCategoryCode, CoverPhotoFileName = "cover.png",
    Audit = new CreateModify { CreatedBy = 1, CreationDate = DateTime.Now }, CourseMedias = [], CourseOutLines = []
};
// The course goes straight through the repository as an entity; after Commit EF has filled
// course.CourseCode, which the media and the plan use.
using (var unitOfWork = Open())
{
    unitOfWork.CourseRepository.Add(course);
    unitOfWork.Commit();
}

// The u8 literal gives the content as UTF-8 bytes, and the print below decodes it the same way, so
// the same text comes back after a full round trip.
var media = new CourseMediaDto { CourseCode = course.CourseCode, Title = "Slides", FileName = "slides.txt", Content = "Exits and alarms"u8.ToArray(), Audit = audit };
await new CourseMediaService(Open(), mapper) { LogData = log }.SaveAsync(media);
// Read through a new unit, so the bytes come from what was stored rather than from an object still
// tracked by the saving context.
var readMedia = await new CourseMediaService(Open(), mapper).GetById(media.CourseMediaCode, 1, 1);
Console.WriteLine($"Media {readMedia.FileName}: \"{System.Text.Encoding.UTF8.GetString(readMedia.Content)}\"");

var plans = new CoursePlanService(Open(), mapper) { LogData = log };
// The plan number comes from the service before saving; the plan has one seat and one waiting
// place and starts two weeks ahead.
var plan = new CoursePlanDto
{
    CourseCode = course.CourseCode, LanguageCode = 1, CoursePlanNumber = plans.GetNextCoursePlanNumber(), Capacity = 1, CapacityWaitingList = 1,
    FromDate = DateTime.Today.AddDays(14), ToDate = DateTime.Today.AddDays(15), IsForAllCompany = true, IsHasDegrees = true, Audit = audit,
    CoursePlanMedias = [new() { CourseMediaCode = media.CourseMediaCode }]
};
plans.Save(plan);
// Only code, status and audit are sent, with the status cast from the enum to the DTO's int.
new CoursePlanService(Open(), mapper) { LogData = log }.ChangeCoursePlanStatus(new CoursePlanDto { CoursePlanCode = plan.CoursePlanCode, Status = (int)CoursePlanStatus.Published, Audit = audit });
var readPlan = new CoursePlanService(Open(), mapper).GetById(plan.CoursePlanCode, 1, 1);
Console.WriteLine($"Plan {readPlan.CoursePlanNumber} of {readPlan.Course.Name}, status {readPlan.Status}, {readPlan.CoursePlanMedias.Count} media, cover {readPlan.Course.CoverPhotoFileURL}");

// Two registrations against one seat and one waiting place; the statistics show how the service
// split them.
foreach (var employeeCode in new[] { 10, 11 })
    new CoursePlanRegistrationService(Open(), mapper) { LogData = log }.Save(new CoursePlanRegistrationDto { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = employeeCode, Audit = audit });
var statistics = new CoursePlanRegistrationService(Open(), mapper).GetCoursePlanRegistrationStatistics(plan.CoursePlanCode);
Console.WriteLine($"Registrations: {statistics.CountRegistrationBasic} of {statistics.CapacityBasic} seats taken, {statistics.CountRegistrationWaitingList} waiting");

// The plan was saved with IsHasDegrees true; this lists whatever degree rows it has after the two
// registrations.
var degrees = new CoursePlanEmployeeDegreeService(Open(), mapper).GetAllSearch(new SearchCoursePlanEmployeeDegreeDto { CoursePlanCode = plan.CoursePlanCode });
Console.WriteLine($"Degrees: {string.Join(", ", degrees.Select(p => $"employee {p.EmployeeCode}: {p.Degree}"))}");
