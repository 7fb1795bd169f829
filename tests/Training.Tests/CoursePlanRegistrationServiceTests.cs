/*
 * Registrations for a course plan are tested against a local SMTP server, and each test checks
 * both the database rows and the mail bodies sent. Registrations fill the basic seats first, then
 * the waiting list, and are refused after that; a seated registration also gets a session
 * attendance row and a degree row. Other tests cover manager lists built from
 * SecurityUserEmployee, plans aimed at one section, the registration deadline, promotion from the
 * waiting list after a removal, and the rule that only the creating user may remove a
 * registration. Each service is built with LogData for the acting user and mail settings for the
 * test server.
 */
using BLL.Training.AppServices;
using BLL.Training.Helper;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using Models.Training.Resource;
using netDumbster.smtp;
using SharedKernel.Global.Entities;
using SST.Exceptions;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CoursePlanRegistrationServiceTests
{
    /// <summary>
    /// An approved plan with one seat, one waiting place, one session and degrees; employees 11 to
    /// 13 with addresses, and user 1, who is employee 10.
    /// </summary>
    private static CoursePlan SeedRegistrationData(Action<CoursePlan> configure = null)
    {
        // configure runs inside SeedPlan's callback after the defaults are set, so a test can
        // override any plan field, such as RegisterBeforeStartDaysCount, before the plan is
        // stored.
        var plan = SeedPlan(p =>
        {
            p.Status = 1;
            p.IsHasDegrees = true;
            // A single session on the start date is why a seated registration yields exactly one
            // attendance row.
            p.CoursePlanSessions = [new() { SessionDate = p.FromDate, Audit = Audit() }];
            configure?.Invoke(p);
        });
        Seed(new Employee { EmployeeCode = 10, Name = "Omar" }, new SecurityUser { SecurityUserCode = 1, EmployeeCode = 10, Name = "omar" },
             new Employee { EmployeeCode = 11, Name = "Hala", Email = "hala@example.com" },
             new Employee { EmployeeCode = 12, Name = "Nour", Email = "nour@example.com" },
             new Employee { EmployeeCode = 13, Name = "Sami", Email = "sami@example.com" });
        Mail.Template(EmailTemplateTypesCode.CoursePlanRegistrationReceived, "Registration", "{EmployeeName}: {Status}");
        Mail.Template(EmailTemplateTypesCode.CoursePlanRegistrationCanceled, "Canceled", "{EmployeeName}: {Status} by {ActionBy}");
        Mail.Template(EmailTemplateTypesCode.CoursePlanRegistrationStatusChanged, "Status", "{EmployeeName}: {Status} by {ActionBy}");
        return plan;
    }

    /// <summary>
    /// User 1 is the default actor and maps to employee 10, whose name is expected to fill
    /// {ActionBy} in the mails.
    /// </summary>
    private static CoursePlanRegistrationService Service(SimpleSmtpServer smtp, int user = 1)
        => new(Open(), Mapper) { LogData = Log(user), SendMailData = Mail.Settings(smtp) };

    private static CoursePlanRegistrationDto Registration(CoursePlan plan, int employee)
        => new() { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = employee, Audit = AuditDto() };

    /// <summary>
    /// AsEnumerable moves the tuple projection into memory after the database has sorted the rows
    /// by EmployeeCode.
    /// </summary>
    private static List<(int, int)> Registrations()
        => Read(c => c.CoursePlanRegistrations.OrderBy(p => p.EmployeeCode).AsEnumerable().Select(p => (p.EmployeeCode, p.RegistrationStatus)).ToList());

    [Fact]
    public void Registrations_AreListedReadAndSearchedForEmployeesAndManagers()
    {
        using var unitOfWork = Create();
        using var smtp = Mail.Server();
        var plan = SeedRegistrationData();
        // User 1 manages employees 11 and 12, so both are offered for registration even though
        // only 11 is registered.
        Execute("INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode) VALUES (1, 11), (1, 12)");
        var first = Registration(plan, 11);
        Service(smtp).Save(first);
        var service = Service(smtp);

        Assert.Single(service.GetAll());
        Assert.Single(service.GetList());
        Assert.Single(service.GetByCoursePlan(plan.CoursePlanCode));
        Assert.Equal(11, service.GetById(first.CoursePlanRegistrationCode).EmployeeCode);
        Assert.Equal([11, 12], service.GetCoursePlanAllowedToRegisterEmployees(plan.CoursePlanCode, 1).Select(p => p.EmployeeCode));
        var found = Assert.Single(service.GetAllSearch(new SearchCoursePlanRegistrationDto { EmployeeCode = 12 }).Items);
        Assert.EndsWith("/Training/0000001/cover.png", found.Course.CoverPhotoFileURL);
        Assert.Equal(1, service.GetCoursePlanRegistrationByEmployeeCode(plan.CoursePlanCode, 11).RegistrationStatus);
        // An employee with no registration gets back status -1 rather than null.
        Assert.Equal(-1, service.GetCoursePlanRegistrationByEmployeeCode(plan.CoursePlanCode, 12).RegistrationStatus);
    }

    [Fact]
    public void TargetedPlan_IsOpenOnlyToItsAudience_AndAManagerIsOfferedOnlyTheirOwnEmployees()
    {
        using var unitOfWork = Create();
        // The plan targets only section HR, and employee 13 is in IT.
        var plan = SeedPlan(p => { p.Status = 1; p.IsForAllCompany = false; p.CoursePlanSections = [new() { SectionCode = "HR" }]; });
        Seed(new Employee { EmployeeCode = 11, Name = "Hala", SectionCode = "HR", Active = 1 },
             new Employee { EmployeeCode = 12, Name = "Nour", SectionCode = "HR", Active = 1 },
             new Employee { EmployeeCode = 13, Name = "Sami", SectionCode = "IT", Active = 1 });
        Execute("INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode) VALUES (1, 11), (1, 13)");
        var service = new CoursePlanRegistrationService(Open(), Mapper);

        // User 1 manages employees 11 and 13, but only 11 is in the plan's section, so the offered
        // list is the overlap of managed employees and the plan's audience.
        Assert.Equal([11], service.GetCoursePlanAllowedToRegisterEmployees(plan.CoursePlanCode, 1).Select(p => p.EmployeeCode));
        Assert.Equal(plan.CoursePlanCode, service.GetCoursePlanRegistrationByEmployeeCode(plan.CoursePlanCode, 11).CoursePlan.CoursePlanCode);
        var outsider = service.GetCoursePlanRegistrationByEmployeeCode(plan.CoursePlanCode, 13);
        Assert.Equal(-1, outsider.RegistrationStatus);
        // For an employee outside the audience no plan is attached to the result, only status -1.
        Assert.Null(outsider.CoursePlan);
    }

    [Fact]
    public void Register_SeatsTheFirstWithAttendanceAndDegree_QueuesTheNext_TurnsAwayWhenFull()
    {
        using var unitOfWork = Create();
        using var smtp = Mail.Server();
        var plan = SeedRegistrationData();

        Service(smtp).Save(Registration(plan, 11));
        Service(smtp).Save(Registration(plan, 12));
        // With the one seat and the one waiting place taken, the third registration fails with the
        // full-capacity message.
        var error = Assert.Throws<CustomException>(() => Service(smtp).Save(Registration(plan, 13)));

        Assert.Equal(TrainingCommonRes.RegistrationCoursePlanFullCapacity, error.Message);
        // Status 1 marks the seated registration and 0 the waiting one.
        Assert.Equal([(11, 1), (12, 0)], Registrations());
        // Only the seated employee gets an attendance row (status 0) and a degree row (0.0).
        Assert.Equal((11, (byte)0), Read(c => c.CoursePlanSessionAttendances.AsEnumerable().Select(p => (p.EmployeeCode, p.Status)).Single()));
        Assert.Equal((11, 0.0), Read(c => c.CoursePlanEmployeeDegrees.AsEnumerable().Select(p => (p.EmployeeCode, p.Degree)).Single()));
        var statistics = Service(smtp).GetCoursePlanRegistrationStatistics(plan.CoursePlanCode);
        Assert.Equal((1, 1, 1, 1), (statistics.CapacityBasic, statistics.CapacityWaitingList, statistics.CountRegistrationBasic, statistics.CountRegistrationWaitingList));
        // The bodies are sorted so that the order of sending does not matter. The refused third
        // registration still mails employee 13 twice: a cancellation naming the acting user's
        // employee, and a rejection.
        Assert.Equal(["Hala: Registered", "Nour: On the waiting list", "Sami: Canceled by Omar", "Sami: Rejected"], smtp.ReceivedEmail.Select(Mail.Body).Order());
    }

    [Fact]
    public void Register_IsRefusedAfterTheRegistrationDeadline()
    {
        using var unitOfWork = Create();
        using var smtp = Mail.Server();
        // The expected message shows a deadline of yesterday, the plan's start less 11 days, so
        // the registration is refused and nothing is stored.
        var plan = SeedRegistrationData(p => p.RegisterBeforeStartDaysCount = 11);

        var error = Assert.Throws<CustomException>(() => Service(smtp).Save(Registration(plan, 11)));

        Assert.Equal(TrainingCommonRes.CoursePlanRegisterMaximumDate + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), error.Message);
        Assert.Empty(Registrations());
    }

    [Fact]
    public void WaitingRegistration_IsPromotedOnceASeatIsFreedByItsCreator()
    {
        using var unitOfWork = Create();
        using var smtp = Mail.Server();
        var plan = SeedRegistrationData();
        var first = Registration(plan, 11);
        var second = Registration(plan, 12);
        Service(smtp).Save(first);
        Service(smtp).Save(second);

        // Promoting the waiting registration while the only seat is taken fails with the
        // capacity-exceeded message.
        Assert.Equal(TrainingCommonRes.CoursePlanCapacityExceeded, Assert.Throws<CustomException>(() => Service(smtp).ChangeCoursePlanRegistrationStatus(second)).Message);
        // User 2 did not create the first registration, so its removal is refused.
        Assert.Equal(TrainingCommonRes.RegistrationRemovingBySameUser, Assert.Throws<CustomException>(() => Service(smtp, user: 2).Remove(first.CoursePlanRegistrationCode)).Message);
        Service(smtp).Remove(first.CoursePlanRegistrationCode);
        // Once the creator frees the seat, employee 12 is promoted and the attendance and degree
        // rows move to employee 12.
        Service(smtp).ChangeCoursePlanRegistrationStatus(second);
        // A user with no employee of its own registers and removes a registration.
        Seed(new SecurityUser { SecurityUserCode = 3, Name = "admin" });
        var third = Registration(plan, 13);
        third.Audit = AuditDto(user: 3);
        // Employee 13 lands on the waiting list, and once it is removed by its creating user 3, no
        // row is left for it.
        Service(smtp, user: 3).Save(third);
        Service(smtp, user: 3).Remove(third.CoursePlanRegistrationCode);

        Assert.Equal([(12, 1)], Registrations());
        Assert.Equal(12, Read(c => c.CoursePlanSessionAttendances.Single().EmployeeCode));
        Assert.Equal(12, Read(c => c.CoursePlanEmployeeDegrees.Single().EmployeeCode));
        // The cancellation mail for employee 13 ends at "by" because user 3 has no employee whose
        // name could fill {ActionBy}.
        Assert.Equal(["Hala: Canceled by Omar", "Hala: Registered", "Nour: On the waiting list", "Nour: Registered by Omar", "Sami: Canceled by", "Sami: On the waiting list"],
            smtp.ReceivedEmail.Select(Mail.Body).Order());
    }
}
