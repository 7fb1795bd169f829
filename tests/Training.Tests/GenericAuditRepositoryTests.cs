/*
 * Runs the generic audited repository through one unit of work on AcademicYear rows: add, edit,
 * find by predicate, get by id, remove and list, committing after each change so the later reads
 * see stored data.
 */
using DAL.Training.Entities;
using SharedKernel.Global.Entities;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class GenericAuditRepositoryTests
{
    [Fact]
    public void AcademicYear_IsAddedEditedWithItsCreatorKeptFoundAndRemoved()
    {
        using var unitOfWork = Create();
        var year = new AcademicYear { Name = "2026", IsActive = true, Audit = Audit(user: 3) };
        unitOfWork.AcademicYearRepository.Add(year);
        unitOfWork.Commit();

        // The incoming entity leaves IsActive unset and carries CreatedBy 9, yet the stored row
        // must keep CreatedBy 3 and its creation date while taking the new name, a false IsActive
        // and ModifiedBy 9.
        unitOfWork.AcademicYearRepository.Edit(year.AcademicYearCode, new AcademicYear
        {
            AcademicYearCode = year.AcademicYearCode, Name = "2026/27", Audit = new CreateModify { CreatedBy = 9, ModifiedBy = 9 }
        });
        unitOfWork.Commit();
        var stored = Read(c => c.AcademicYear.Single());
        Assert.Equal(("2026/27", false, 3, DateTime.Today.AddDays(-1), 9), (stored.Name, stored.IsActive, stored.Audit.CreatedBy, stored.Audit.CreationDate, stored.Audit.ModifiedBy));

        Assert.Single(unitOfWork.AcademicYearRepository.Find(p => p.Name.StartsWith("2026/")));
        unitOfWork.AcademicYearRepository.Remove(unitOfWork.AcademicYearRepository.GetById(year.AcademicYearCode));
        unitOfWork.Commit();
        Assert.Empty(unitOfWork.AcademicYearRepository.GetAll());
    }
}
