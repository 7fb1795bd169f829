/*
 * Covers CoursePlanService for saving, editing, status changes and audience-based search. NewPlan
 * builds a plan DTO on the seeded plan's course and language, with a two-level outline keyed by
 * the static Guids and one section, position and level. Each test saves such a plan, reads it back
 * through a service on a new connection, and compares the result. Outline keys sent by the client
 * are expected to be replaced on insert with parent links kept consistent, and matched by key on
 * edit. Status changes mail the targeted employees on publishing and enforce the registration and
 * publish-deadline rules.
 */
using BLL.Training.AppServices;
using BLL.Training.Helper;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using Models.Training.Resource;
using SharedKernel.Global.Entities;
using SharedKernel.Training.Enums;
using SST.Exceptions;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CoursePlanServiceTests
{
    /// <summary>
    /// These keys are generated once per run and shared by the tests in the class, so assertions
    /// compare against them rather than against fixed values.
    /// </summary>
    private static readonly Guid Root = Guid.NewGuid(), Child = Guid.NewGuid();

    private static CoursePlanDto NewPlan(CoursePlan seeded, int number) => new()
    {
        CourseCode = seeded.CourseCode, LanguageCode = seeded.LanguageCode, CoursePlanNumber = number, Capacity = 5,
        FromDate = DateTime.Today.AddDays(20), ToDate = DateTime.Today.AddDays(21), Audit = AuditDto(),
        CoursePlanOutLines =
        [
            new() { CoursePlanOutLineCode = Root, Name = "Intro", ParentCode = Guid.Empty },
            new() { CoursePlanOutLineCode = Child, Name = "Alarms", ParentCode = Root }
        ],
        CoursePlanSections = [new() { SectionCode = "HR" }], CoursePlanPositions = [new() { PositionCode = "CLERK" }],
        CoursePlanLevels = [new() { LevelCode = 2 }]
    };

    [Fact]
    public void Plan_IsAddedWithCourseMediaRekeyedOutlinesAndAudience_ThenReadSearchedAndRemoved()
    {
        using var unitOfWork = Create();
        // Sets a static base address that the cover photo URL is built from; because it is static,
        // it stays set for later tests in the process.
        AppConfiguration.BranchFolderUrl = "https://files.example/branch";
        var seeded = SeedPlan();
        var media = new CourseMedia { CourseCode = seeded.CourseCode, Title = "Slides", FileName = "s.pdf", Audit = Audit() };
        Seed(media, new Position { PositionCode = "CLERK" }, new Level { LevelCode = 2 });
        var service = new CoursePlanService(unitOfWork, Mapper) { LogData = Log() };

        // The seeded plan already holds number 1, so the next number is expected to be 2.
        var model = NewPlan(seeded, service.GetNextCoursePlanNumber());
        // Only the media code is sent; the read-back expects Title and FileName to be copied from
        // the course media.
        model.CoursePlanMedias = [new() { CourseMediaCode = media.CourseMediaCode }];
        service.Save(model);

        var read = new CoursePlanService(Open(), Mapper).GetById(model.CoursePlanCode, 1, 1);
        Assert.Equal(2, read.CoursePlanNumber);
        Assert.Equal("https://files.example/branch/Training/0000001/cover.png", read.Course.CoverPhotoFileURL);
        Assert.Equal(("Slides", "s.pdf"), (Assert.Single(read.CoursePlanMedias).Title, read.CoursePlanMedias[0].FileName));
        var root = Assert.Single(read.CoursePlanOutLines, p => p.ParentCode == null);
        // The root's stored key differs from the client's Root Guid, yet the child still points at
        // the stored root, so keys and parent links are remapped together.
        Assert.NotEqual(Root, root.CoursePlanOutLineCode);
        Assert.Equal("Alarms", Assert.Single(read.CoursePlanOutLines, p => p.ParentCode == root.CoursePlanOutLineCode).Name);
        Assert.Equal(("HR", "CLERK", (byte)2), (read.CoursePlanSections.Single().SectionCode, read.CoursePlanPositions.Single().PositionCode, read.CoursePlanLevels.Single().LevelCode));

        Assert.Equal(2, service.GetAll().Count);
        Assert.Equal(2, service.GetList(seeded.CourseCode).Count);
        // Only the new plan starts after today plus 15 days; the seeded plan is expected to start
        // before that.
        Assert.Equal(model.CoursePlanCode, Assert.Single(service.GetPagedSearch(new SearchCoursePlanDto { FromDate = DateTime.Today.AddDays(15) }).Items).CoursePlanCode);
        // Quick search on "Safety" matches both plans through the course name, and a search with
        // no match throws.
        Assert.Equal(2, service.GetPagedSearch(new SearchCoursePlanDto { IsQuickSearch = true, SrchQuickSearch = "Safety" }).TotalCount);
        Assert.Throws<CustomException>(() => service.GetPagedSearch(new SearchCoursePlanDto { IsQuickSearch = true, SrchQuickSearch = "Finance" }));

        service.Remove(model.CoursePlanCode);
        // Removing the plan also deletes its outlines and media links, and the seeded plan stays.
        Assert.Equal((1, 0, 0), Read(c => (c.CoursePlans.Count(), c.CoursePlanOutLines.Count(), c.CoursePlanMedias.Count())));
    }

    [Fact]
    public void PlanEdit_UpdatesKeptOutlinesAddsNewOnesDropsMissingOnesAndReplacesTheAudience()
    {
        using var unitOfWork = Create();
        var seeded = SeedPlan();
        Seed(new Position { PositionCode = "CLERK" }, new Level { LevelCode = 2 });
        var service = new CoursePlanService(unitOfWork, Mapper) { LogData = Log() };
        var model = NewPlan(seeded, 2);
        service.Save(model);
        // The stored root key, which is not NewPlan's Root, is read back so that the edit can
        // refer to it.
        var root = Read(c => c.CoursePlanOutLines.Single(p => p.ParentCode == null).CoursePlanOutLineCode);

        var edit = NewPlan(seeded, 2);
        edit.Audit = AuditDto(user: 4);
        var newRoot = Guid.NewGuid();
        // The edit keeps the stored root but renames it and moves it under a new outline, adds a
        // child of it and adds a new root. The original child "Alarms" is left out, so it must be
        // deleted.
        edit.CoursePlanOutLines =
        [
            new() { CoursePlanOutLineCode = root, Name = "Welcome", ParentCode = newRoot },
            new() { CoursePlanOutLineCode = Guid.NewGuid(), Name = "Exits", ParentCode = root, Audit = AuditDto(user: 4) },
            new() { CoursePlanOutLineCode = newRoot, Name = "Drills", ParentCode = Guid.Empty, Audit = AuditDto(user: 4) }
        ];
        edit.CoursePlanSections = [new() { SectionCode = "IT" }];
        // Passing the existing plan code makes Save take the edit path.
        new CoursePlanService(Open(), Mapper) { LogData = Log() }.Save(edit, model.CoursePlanCode);

        var read = new CoursePlanService(Open(), Mapper).GetById(model.CoursePlanCode, 1, 1);
        Assert.Equal(["Drills", "Exits", "Welcome"], read.CoursePlanOutLines.Select(p => p.Name).Order());
        Assert.Equal(root, read.CoursePlanOutLines.Single(p => p.Name == "Exits").ParentCode);
        // The new root's key is regenerated on save, and the kept outline's parent link follows
        // it.
        Assert.Equal(read.CoursePlanOutLines.Single(p => p.Name == "Drills").CoursePlanOutLineCode, read.CoursePlanOutLines.Single(p => p.Name == "Welcome").ParentCode);
        Assert.Equal("IT", Assert.Single(read.CoursePlanSections).SectionCode);
        // CreatedBy keeps the original user 1, while ModifiedBy becomes 4.
        Assert.Equal((1, 4), (read.Audit.CreatedBy, read.Audit.ModifiedBy));
    }

    [Fact]
    public void StatusChange_RefusesDraftOnceRegisteredAndLatePublishing_PublishMailsTheTargetedEmployees()
    {
        using var unitOfWork = Create();
        using var smtp = Mail.Server();
        // The plan targets section HR and must be published at least 2 days before it starts.
        var plan = SeedPlan(p => { p.IsForAllCompany = false; p.PublishBeforeStartDaysCount = 2; p.CoursePlanSections = [new() { SectionCode = "HR" }]; });
        Seed(new Employee { EmployeeCode = 10, Name = "Omar", SectionCode = "HR", Active = 1 },
             new Employee { EmployeeCode = 11, Name = "Hala", SectionCode = "HR", Active = 1, Email = "hala@example.com" },
             new Employee { EmployeeCode = 12, Name = "Nour", SectionCode = "IT", Active = 1, Email = "nour@example.com" },
             new SecurityUser { SecurityUserCode = 1, EmployeeCode = 10, Name = "omar" });
        Mail.Template(EmailTemplateTypesCode.CoursePlanPublished, "Plan published", "{EmployeeName}: {CourseName} from {FromDate}, by {ActionBy}");
        var service = new CoursePlanService(unitOfWork, Mapper) { LogData = Log(), SendMailData = Mail.Settings(smtp) };
        CoursePlanDto Status(CoursePlanStatus status) => new() { CoursePlanCode = plan.CoursePlanCode, Status = (int)status, Audit = AuditDto() };

        service.ChangeCoursePlanStatus(Status(CoursePlanStatus.Published));
        // Among the HR employees only 11 has an email address, and 12 is in IT, so exactly one
        // mail is sent.
        var mail = Assert.Single(smtp.ReceivedEmail);
        Assert.Equal("hala@example.com", Assert.Single(mail.ToAddresses).Address);
        Assert.Equal($"Hala: Safety Basics from {plan.FromDate:yyyy-MM-dd}, by Omar", Mail.Body(mail));
        // After publishing, the plan is listed by GetByStatus under Approved.
        Assert.Equal(plan.CoursePlanCode, Assert.Single(service.GetByStatus(null, CoursePlanStatus.Approved)).CoursePlanCode);

        Seed(new CoursePlanRegistration { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = 11, Audit = Audit() });
        // Once a registration exists, moving the plan back to Draft is refused.
        Assert.Equal(TrainingCommonRes.CoursePlanWasRegistered, Assert.Throws<CustomException>(() => service.ChangeCoursePlanStatus(Status(CoursePlanStatus.Draft))).Message);

        // Cancelling is still allowed while a registration exists.
        service.ChangeCoursePlanStatus(Status(CoursePlanStatus.Cancelled));
        Assert.Equal((int)CoursePlanStatus.Cancelled, Read(c => c.CoursePlans.Single().Status));

        var late = SeedPlan(p => p.PublishBeforeStartDaysCount = 11);
        // Status 1 is refused because the publish deadline, the start less 11 days, was yesterday;
        // the stored status stays 0.
        var error = Assert.Throws<CustomException>(() => service.ChangeCoursePlanStatus(new() { CoursePlanCode = late.CoursePlanCode, Status = 1, Audit = AuditDto() }));
        Assert.EndsWith(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), error.Message);
        Assert.Equal(0, Read(c => c.CoursePlans.Find(late.CoursePlanCode).Status));
    }

    [Fact]
    public void ManagerSearchAndOpenPlanCount_FollowEachPlansAudience()
    {
        using var unitOfWork = Create();
        Seed(new Employee { EmployeeCode = 1, Name = "Mine", SectionCode = "HR", Active = 1 },
             new Employee { EmployeeCode = 2, Name = "Other", SectionCode = "IT", Active = 1 });
        // User 9 manages only employee 1, who is in section HR.
        Execute("INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode) VALUES (9, 1)");
        var all = SeedPlan(p => p.Status = 1);
        SeedPlan(p => { p.IsForAllCompany = false; p.IsDependOnEmployee = true; p.CoursePlanEmployees = [new() { EmployeeCode = 2 }]; p.Status = 1; });
        var mine = SeedPlan(p => { p.IsForAllCompany = false; p.IsDependOnEmployee = true; p.CoursePlanEmployees = [new() { EmployeeCode = 1 }]; p.Status = 1; });
        var section = SeedPlan(p => { p.IsForAllCompany = false; p.CoursePlanSections = [new() { SectionCode = "HR" }]; p.Status = 1; });
        var service = new CoursePlanService(unitOfWork, Mapper);

        // The manager sees the company-wide plan, the plan naming employee 1 and the HR section
        // plan, but not the plan naming employee 2.
        Assert.Equal([all.CoursePlanCode, mine.CoursePlanCode, section.CoursePlanCode],
            service.GetAllSearch(new SearchCoursePlanDto { ManagerUserCode = 9 }).Select(p => p.CoursePlanCode));
        // Without a manager filter, all four plans are returned.
        Assert.Equal(4, service.GetAllSearch(new SearchCoursePlanDto()).Count);
        Assert.Equal(section.CoursePlanCode, Assert.Single(service.GetAllSearch(new SearchCoursePlanDto { CourseCategoryCode = section.Course.CourseCategoryCode })).CoursePlanCode);

        Seed(new CoursePlanRegistration { CoursePlanCode = all.CoursePlanCode, EmployeeCode = 1, Audit = Audit() });
        // Employee 1 can reach three plans but is already registered in one, which leaves 2;
        // employee 2 reaches the company-wide plan and the plan naming it.
        Assert.Equal(2, service.GetCoursePlanAllowedToRegisterEmployeesCount(1));
        Assert.Equal(2, service.GetCoursePlanAllowedToRegisterEmployeesCount(2));
    }
}
