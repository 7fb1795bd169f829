/*
 * Tests the trainer repository: add, search, edit keeping the creator, and remove, plus which
 * employees count as active internal trainers in each country.
 */
using DAL.Training.Entities;
using DAL.Training.Model;
using SharedKernel.Global.Entities;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class TrainerRepoTests
{
    [Fact]
    public void Trainer_IsAddedFoundEditedAndRemoved()
    {
        using var unitOfWork = Create();
        Seed(new SecurityUser { SecurityUserCode = 7, Name = "Mona Adel" });
        var trainer = new Trainer { Name = "Ali", SecurityUserCode = 7, Audit = Audit(user: 3) };
        unitOfWork.TrainerRepository.Add(trainer);
        unitOfWork.Commit();

        // The search text comes from the linked security user's name, not the trainer's own Name,
        // so the match goes through SecurityUserCode 7.
        var found = unitOfWork.TrainerRepository.GetAllSearch(new SearchTrainerDto { SrchQuickSearch = "Mona" });
        Assert.Equal(trainer.TrainerCode, Assert.Single(found.Items).TrainerCode);

        unitOfWork.TrainerRepository.Edit(new Trainer { TrainerCode = trainer.TrainerCode, Name = "Ali Hassan", SecurityUserCode = 7, Audit = new CreateModify { CreatedBy = 9, ModifiedBy = 9 } });
        unitOfWork.Commit();
        var stored = Read(c => c.Trainers.Single());
        Assert.Equal(("Ali Hassan", 3, 9), (stored.Name, stored.Audit.CreatedBy, stored.Audit.ModifiedBy));

        unitOfWork.TrainerRepository.Remove(unitOfWork.TrainerRepository.GetById(trainer.TrainerCode));
        unitOfWork.Commit();
        // GetById returns null rather than throwing for a removed trainer.
        Assert.Null(unitOfWork.TrainerRepository.GetById(trainer.TrainerCode));
    }

    [Theory]
    [InlineData("EG", 1)]
    [InlineData("SY", 2)]
    public void InternalTrainers_AreActiveByFlagInEgyptAndByHrStatusElsewhere(string countryCode, int expectedEmployee)
    {
        // The country code passed to Create decides the rule: for EG employee 1 passes by its
        // Active flag despite inactive HR status 20; for SY employee 2 passes by active HR status
        // 10 despite Active 0.
        using var unitOfWork = Create(countryCode);
        Seed(new Employee { EmployeeCode = 1, Name = "Flag active", Active = 1, HRStatusCode = 20 },
             new Employee { EmployeeCode = 2, Name = "Status active", Active = 0, HRStatusCode = 10 },
             new Employee { EmployeeCode = 3, Name = "Not a trainer", Active = 1, HRStatusCode = 10 });
        // HRStatus rows go in by raw SQL: status 10 is active, 20 is not.
        Execute("INSERT INTO HRStatus (HRStatusCode, HRActive) VALUES (10, 1), (20, 0)");

        // Employee 3 is active both ways but never marked, so only marked employees can be
        // returned.
        unitOfWork.TrainerRepository.SetEmployeeAsInternalTrainer(1, true);
        unitOfWork.TrainerRepository.SetEmployeeAsInternalTrainer(2, true);
        unitOfWork.Commit();

        Assert.Equal(expectedEmployee, Assert.Single(unitOfWork.TrainerRepository.GetInternalTrainers()).EmployeeCode);
    }
}
