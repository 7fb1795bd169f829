/*
 * Drives CourseCategoryService through save, update, read, quick search and removal on one
 * database. The second Save passes the existing code, so it updates the row in place; the
 * read-back shows CreatedBy kept from the first save (3) while ModifiedBy takes the updater's user
 * (5).
 */
using BLL.Training.AppServices;
using Models.Training;
using SharedKernel.Global.Dto;
using SST.Exceptions;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CourseCategoryServiceTests
{
    [Fact]
    public void Category_IsSavedSearchedReadAndRemoved()
    {
        using var unitOfWork = Create();
        var service = new CourseCategoryService(unitOfWork, Mapper) { LogData = Log() };
        var model = new CourseCategoryDto { Name = "Safety", Arabic_Name = "السلامة", Audit = AuditDto(user: 3) };
        service.Save(model);
        service.Save(new CourseCategoryDto { Name = "Safety Basics", Audit = AuditDto(user: 5) }, model.CourseCategoryCode);
        service.Save(new CourseCategoryDto { Name = "Leadership", Audit = AuditDto() });

        var read = service.GetById(model.CourseCategoryCode);
        Assert.Equal(("Safety Basics", 3, 5), (read.Name, read.Audit.CreatedBy, read.Audit.ModifiedBy));
        Assert.Equal(2, service.GetAll().Count);
        Assert.Equal(2, service.GetList().Count);

        // "Safe" matches only "Safety Basics"; a search with no match throws CustomException
        // rather than returning an empty page.
        var page = service.GetAllSearch(new QuickSearchDto { IsQuickSearch = true, SrchQuickSearch = "Safe" });
        Assert.Equal((1, "Safety Basics"), (page.TotalCount, Assert.Single(page.Items).Name));
        Assert.Throws<CustomException>(() => service.GetAllSearch(new QuickSearchDto { IsQuickSearch = true, SrchQuickSearch = "Finance" }));

        service.Remove(model.CourseCategoryCode);
        Assert.Throws<CustomException>(() => service.GetById(model.CourseCategoryCode));
        // Removing a code that was already removed also throws.
        Assert.Throws<CustomException>(() => service.Remove(model.CourseCategoryCode));
    }
}
