/*
 * Tests the course media and plan media services end to end against a test database and file
 * storage: each test seeds a course plan, saves uploads whose content becomes files, reads them
 * back by id, searches, replaces and removes them, and checks which files remain. Both services
 * write into one course folder, and a file that another row still names is kept when the row being
 * saved replaces it. The local tests use a fresh temp branch folder, while the Azure test reads a
 * connection string from the environment and lists the blob container the services wrote to.
 */
using System.Security.Cryptography;
using Azure.Storage.Blobs;
using BLL.Training.AppServices;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.Model;
using Models.Training;
using SharedKernel.Global.Entities;
using SST.Exceptions;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class MediaServiceTests
{
    /// <summary>
    /// AppConfiguration.BranchFolder is static, so it is set to a fresh temp directory on each call
    /// before seeding; folder listings then hold only files written by the current test.
    /// </summary>
    private static CoursePlan SeedLocalFolder()
    {
        AppConfiguration.BranchFolder = Path.Combine(Path.GetTempPath(), $"training-files-{Guid.NewGuid():N}");
        return SeedPlan();
    }

    /// <summary>
    /// Sorted file names under Training/0000001 in the branch folder; both services write there for
    /// the seeded plan, so course and plan media are checked with one listing.
    /// </summary>
    private static IEnumerable<string> CourseFolderFiles()
        => Directory.GetFiles(Path.Combine(AppConfiguration.BranchFolder, "Training", "0000001")).Select(Path.GetFileName).Order();

    [Fact]
    public async Task CourseMedia_IsSavedWithItsFileReadSearchedReplacedAndRemoved()
    {
        using var unitOfWork = Create();
        var plan = SeedLocalFolder();
        // Each call builds a service over a new Open() result, so every step reads what earlier
        // steps saved rather than objects an earlier service still holds.
        CourseMediaService Service() => new(Open(), Mapper) { LogData = Log() };
        CourseMediaDto Upload(string fileName, byte[] content) => new() { CourseCode = plan.CourseCode, Title = "Slides", FileName = fileName, Content = content, Audit = AuditDto() };

        var model = Upload("notes.pdf", [1, 2, 3]);
        await Service().SaveAsync(model);
        // SaveAsync renames the upload: the name written back into the DTO is 36 GUID-style
        // characters followed by the original extension.
        Assert.Matches("^[0-9a-f-]{36}\\.pdf$", model.FileName);
        Assert.Equal([1, 2, 3], (await Service().GetById(model.CourseMediaCode, 1, 1)).Content);
        Assert.Single(Service().GetAll());
        Assert.Single(Service().GetList());
        Assert.Single(Service().GetAllSearch(new SearchCourseMediaDto { CourseCode = plan.CourseCode }).Items);
        // A search that matches no media throws CustomException rather than returning an empty
        // page.
        Assert.Throws<CustomException>(() => Service().GetAllSearch(new SearchCourseMediaDto { CourseCode = plan.CourseCode + 1 }));

        var replacement = Upload("notes.pdf", [4, 5]);
        await Service().SaveAsync(replacement, model.CourseMediaCode);
        // Saving with an existing code replaces the row's file and deletes the old one, so only
        // the replacement's file is left.
        Assert.Equal([replacement.FileName], CourseFolderFiles());
        Assert.Equal([4, 5], (await Service().GetById(model.CourseMediaCode, 1, 1)).Content);

        // A second row now names the replacement's file, so the next replacement must leave that
        // file on disk and add its own.
        Seed(new CoursePlanMedia { CoursePlanCode = plan.CoursePlanCode, FileName = replacement.FileName, Audit = Audit() });
        var third = Upload("notes.pdf", [6]);
        await Service().SaveAsync(third, model.CourseMediaCode);
        Assert.Equal(new[] { replacement.FileName, third.FileName }.Order(), CourseFolderFiles());

        Service().Remove(model.CourseMediaCode);
        Assert.Empty(Service().GetAll());

        // A link-only media has no file; saving an upload with its code must attach one that then
        // reads back.
        var link = new CourseMediaDto { CourseCode = plan.CourseCode, Title = "Video", Link = "https://videos.example/1", Audit = AuditDto() };
        await Service().SaveAsync(link);
        await Service().SaveAsync(Upload("clip.mp4", [9]), link.CourseMediaCode);
        Assert.Equal([9], (await Service().GetById(link.CourseMediaCode, 1, 1)).Content);
    }

    [Fact]
    public async Task PlanMedia_IsSavedInItsCoursesFolderReadSearchedReplacedAndRemoved()
    {
        using var unitOfWork = Create();
        var plan = SeedLocalFolder();
        CoursePlanMediaService Service() => new(Open(), Mapper) { LogData = Log() };
        CoursePlanMediaDto Upload(byte[] content) => new() { CoursePlanCode = plan.CoursePlanCode, Title = "Map", FileName = "map.png", Content = content, Audit = AuditDto() };

        var model = Upload([1, 2, 3]);
        await Service().SaveAsync(model);
        Assert.Equal([1, 2, 3], (await Service().GetById(model.CoursePlanMediaCode, 1, 1)).Content);
        Assert.Single(Service().GetAll());
        Assert.Single(Service().GetList());
        // The quick search text is not in this media's own fields, so the match must come from the
        // seeded plan or course data.
        Assert.Equal(model.FileName, Assert.Single(Service().GetAllSearch(new SearchCoursePlanMediaDto { IsQuickSearch = true, SrchQuickSearch = "Safety" }).Items).FileName);
        Assert.Throws<CustomException>(() => Service().GetAllSearch(new SearchCoursePlanMediaDto { CoursePlanCode = plan.CoursePlanCode + 1 }));

        var replacement = Upload([4, 5]);
        await Service().SaveAsync(replacement, model.CoursePlanMediaCode);
        Assert.Equal([replacement.FileName], CourseFolderFiles());

        Seed(new CoursePlanMedia { CoursePlanCode = plan.CoursePlanCode, FileName = replacement.FileName, Audit = Audit() });
        var third = Upload([6]);
        await Service().SaveAsync(third, model.CoursePlanMediaCode);
        Assert.Equal(new[] { replacement.FileName, third.FileName }.Order(), CourseFolderFiles());
        Assert.Equal([6], (await Service().GetById(model.CoursePlanMediaCode, 1, 1)).Content);

        Service().Remove(model.CoursePlanMediaCode);
        // The row seeded above still exists, so one row remains after the removal.
        Assert.Single(Service().GetAll());

        var link = new CoursePlanMediaDto { CoursePlanCode = plan.CoursePlanCode, Title = "Video", Link = "https://videos.example/1", Audit = AuditDto() };
        await Service().SaveAsync(link);
        await Service().SaveAsync(Upload([9]), link.CoursePlanMediaCode);
        Assert.Equal([9], (await Service().GetById(link.CoursePlanMediaCode, 1, 1)).Content);

        // A plan media copied from a course media shares its file, which the course media keeps.
        var courseMedia = new CourseMediaDto { CourseCode = plan.CourseCode, Title = "Slides", FileName = "s.pdf", Content = [7], Audit = AuditDto() };
        await new CourseMediaService(Open(), Mapper) { LogData = Log() }.SaveAsync(courseMedia);
        var copy = new CoursePlanMedia { CoursePlanCode = plan.CoursePlanCode, FileName = courseMedia.FileName, Audit = Audit() };
        Seed(copy);
        // Replacing the copy's file must leave the course media's file in place, so the course
        // media still reads back as 7.
        await Service().SaveAsync(Upload([8]), copy.CoursePlanMediaCode);
        Assert.Equal([7], (await new CourseMediaService(Open(), Mapper).GetById(courseMedia.CourseMediaCode, 1, 1)).Content);
    }

    [Fact]
    public async Task MediaFiles_AreSavedReplacedAndReadBackThroughAzureStorage()
    {
        using var unitOfWork = Create();
        // The test fails instead of skipping when no storage connection string is set in the
        // environment.
        AppConfiguration.AzureStorageConnectionString = Environment.GetEnvironmentVariable("TRAINING_AZURE_STORAGE")
            ?? throw new InvalidOperationException("TRAINING_AZURE_STORAGE is not set: run ./test.sh, which starts Azurite");
        var plan = SeedPlan();
        // With this parameter seeded the services store files in blob storage, which the container
        // listing below confirms.
        Seed(new ConfigParameter { ConfigKey = "AzureWorked", ConfigValue = "true" });
        // A random client code gives the container a new name each run, so blobs left by earlier
        // runs do not reach the listing.
        var clientCode = RandomNumberGenerator.GetInt32(1000000);
        var content = RandomNumberGenerator.GetBytes(5000);

        var media = new CourseMediaDto { CourseCode = plan.CourseCode, FileName = "a.bin", Content = [1], ClientCode = clientCode, BranchId = 2, Audit = AuditDto() };
        await new CourseMediaService(Open(), Mapper) { LogData = Log() }.SaveAsync(media);
        var replacement = new CourseMediaDto { CourseCode = plan.CourseCode, FileName = "a.bin", Content = content, ClientCode = clientCode, BranchId = 2, Audit = AuditDto() };
        await new CourseMediaService(Open(), Mapper) { LogData = Log() }.SaveAsync(replacement, media.CourseMediaCode);
        Assert.Equal(content, (await new CourseMediaService(Open(), Mapper).GetById(media.CourseMediaCode, clientCode, 2)).Content);

        var planMedia = new CoursePlanMediaDto { CoursePlanCode = plan.CoursePlanCode, FileName = "b.bin", Content = content, ClientCode = clientCode, BranchId = 2, Audit = AuditDto() };
        await new CoursePlanMediaService(Open(), Mapper) { LogData = Log() }.SaveAsync(planMedia);
        Assert.Equal(content, (await new CoursePlanMediaService(Open(), Mapper).GetById(planMedia.CoursePlanMediaCode, clientCode, 2)).Content);

        // The container name combines client code and branch id, and blob names repeat the local
        // folder layout; only two blobs exist because replacing the first upload deleted its blob.
        var blobs = new BlobContainerClient(AppConfiguration.AzureStorageConnectionString, $"medium-{clientCode}-2").GetBlobs().Select(p => p.Name);
        Assert.Equal(new[] { $"Training/0000001/{replacement.FileName}", $"Training/0000001/{planMedia.FileName}" }.Order(), blobs.Order());

        var copy = new CoursePlanMedia { CoursePlanCode = plan.CoursePlanCode, FileName = replacement.FileName, Audit = Audit() };
        Seed(copy);
        planMedia.Content = [2];
        // The copy names the course media's blob, so saving new content through it must leave that
        // blob holding the 5000 random bytes.
        await new CoursePlanMediaService(Open(), Mapper) { LogData = Log() }.SaveAsync(planMedia, copy.CoursePlanMediaCode);
        Assert.Equal(content, (await new CourseMediaService(Open(), Mapper).GetById(media.CourseMediaCode, clientCode, 2)).Content);
    }
}
