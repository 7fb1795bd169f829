/*
 * Searching before any degree exists yields one unsaved row (code 0, degree 0) for each
 * registration with status 1, so employee 12, whose status is 0, gets none. Saving a list inserts
 * rows without a code and updates rows that have one. Saving a single DTO with a code overwrites
 * that row, and removing a row makes GetById throw.
 */
using BLL.Training.AppServices;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using SharedKernel.Global.Entities;
using SST.Exceptions;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CoursePlanEmployeeDegreeServiceTests
{
    [Fact]
    public void Degrees_StartAsBlankRowsOfSeatedStudents_ThenAreSavedInBatchesEditedAndRemoved()
    {
        using var unitOfWork = Create();
        var plan = SeedPlan();
        Seed(new Employee { EmployeeCode = 11, Name = "Hala" }, new Employee { EmployeeCode = 12, Name = "Nour" }, new Employee { EmployeeCode = 13, Name = "Sami" },
             new CoursePlanRegistration { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = 11, RegistrationStatus = 1, Audit = Audit() },
             new CoursePlanRegistration { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = 12, RegistrationStatus = 0, Audit = Audit() });
        // A new service is built for each step, so no step reuses another step's service instance.
        CoursePlanEmployeeDegreeService Service() => new(Open(), Mapper) { LogData = Log() };
        var search = new SearchCoursePlanEmployeeDegreeDto { CoursePlanCode = plan.CoursePlanCode };

        var blank = Assert.Single(Service().GetAllSearch(search));
        Assert.Equal((0, 11, 0.0), (blank.CoursePlanEmployeeDegreeCode, blank.EmployeeCode, blank.Degree));

        blank.Degree = 70;
        Service().Save([blank]);
        var stored = Service().GetAllSearch(search).ToList();
        Assert.Equal(70, Assert.Single(stored).Degree);

        stored[0].Degree = 75;
        // Employee 13 has no registration, yet the batch save still stores a degree for it.
        stored.Add(new() { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = 13, Degree = 60, Audit = AuditDto() });
        Service().Save(stored);
        Assert.Equal([(11, 75.0), (13, 60.0)], Service().GetAll().Select(p => (p.EmployeeCode, p.Degree)));

        var single = new CoursePlanEmployeeDegreeDto { CoursePlanCode = plan.CoursePlanCode, EmployeeCode = 13, Degree = 90, Audit = AuditDto() };
        // The code of the second listed row is taken, and that row is then overwritten with
        // employee 13's degree of 90.
        var code = Service().GetList()[1].CoursePlanEmployeeDegreeCode;
        Service().Save(single, code);
        Assert.Equal(90, Service().GetById(code).Degree);

        Service().Remove(code);
        Assert.Throws<CustomException>(() => Service().GetById(code));
        // After the removal only employee 11's row remains.
        Assert.Single(Service().GetAll());
    }
}
