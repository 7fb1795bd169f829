/*
 * CourseRepository is tested directly through the unit of work, with no service layer in between.
 * AddCourse seeds a category and commits a course with one media file and a three-node outline
 * keyed by fixed Guids. The tests then search, list, edit and remove that course, checking that
 * the child rows follow it. Edit is expected to merge outlines by key, and the media check to
 * compare file names exactly.
 */
using DAL.Training.Entities;
using DAL.Training.Model;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CourseRepoTests
{
    /// <summary>
    /// Root is the outline root; Kept survives the edit, and Dropped is left out of it.
    /// </summary>
    private static readonly Guid Root = Guid.NewGuid(), Kept = Guid.NewGuid(), Dropped = Guid.NewGuid();

    private static Course AddCourse(DAL.Training.UnitOfWork unitOfWork)
    {
        var category = new CourseCategory { Name = "Safety", Audit = Audit() };
        Seed(category);
        var course = new Course
        {
            Name = "Fire Safety", CourseCategoryCode = category.CourseCategoryCode, CourseLevel = 2, Audit = Audit(),
            CourseMedias = [new CourseMedia { Title = "Slides", FileName = "a.pdf", Audit = Audit() }],
            CourseOutLines =
            [
                new CourseOutLine { CourseOutLineCode = Root, Name = "Intro", ParentCode = Guid.Empty, Audit = Audit() },
                new CourseOutLine { CourseOutLineCode = Kept, Name = "Alarms", ParentCode = Root, Audit = Audit() },
                new CourseOutLine { CourseOutLineCode = Dropped, Name = "Drills", ParentCode = Root, Audit = Audit() }
            ]
        };
        unitOfWork.CourseRepository.Add(course);
        unitOfWork.Commit();
        return course;
    }

    [Fact]
    public void Course_IsAddedWithChildrenFoundAndRemovedWithThem()
    {
        using var unitOfWork = Create();
        var course = AddCourse(unitOfWork);
        Assert.Null(Read(c => c.CourseOutLines.Find(Root)).ParentCode);

        // The search combines the level filter with the quick search on the name; level 3 matches
        // nothing and returns an empty page rather than throwing.
        Assert.Single(unitOfWork.CourseRepository.GetAllSearch(new SearchCourseDto { CourseLevel = 2, SrchQuickSearch = "Fire" }).Items);
        Assert.Empty(unitOfWork.CourseRepository.GetAllSearch(new SearchCourseDto { CourseLevel = 3 }).Items);
        Assert.Single(unitOfWork.CourseRepository.GetByCourseCategoryCode(course.CourseCategoryCode));

        // GetById loads the course so that Remove can delete it together with its media and
        // outlines.
        unitOfWork.CourseRepository.Remove(unitOfWork.CourseRepository.GetById(course.CourseCode));
        unitOfWork.Commit();
        Assert.Equal((0, 0, 0), Read(c => (c.Courses.Count(), c.CourseMedias.Count(), c.CourseOutLines.Count())));
    }

    [Fact]
    public void CourseEdit_UpdatesMatchingOutlinesAddsNewOnesAndDeletesMissingOnes()
    {
        using var unitOfWork = Create();
        var course = AddCourse(unitOfWork);
        var added = Guid.NewGuid();

        // The edited course carries Root and Kept with new data plus one new outline, and omits
        // Dropped; the Root entry has no ParentCode.
        unitOfWork.CourseRepository.Edit(new Course
        {
            CourseCode = course.CourseCode, Name = "Fire Safety 2", CourseCategoryCode = course.CourseCategoryCode, Audit = Audit(user: 5),
            CourseOutLines =
            [
                new CourseOutLine { CourseOutLineCode = Root, CourseCode = course.CourseCode, Name = "Intro", Audit = Audit() },
                new CourseOutLine { CourseOutLineCode = Kept, CourseCode = course.CourseCode, Name = "Fire alarms", ParentCode = Root, Audit = Audit() },
                new CourseOutLine { CourseOutLineCode = added, CourseCode = course.CourseCode, Name = "Exits", ParentCode = Root, Audit = Audit() }
            ]
        });
        unitOfWork.Commit();

        var outlines = Read(c => c.CourseOutLines.OrderBy(p => p.Name).Select(p => p.Name).ToList());
        Assert.Equal(["Exits", "Fire alarms", "Intro"], outlines);
        // CreatedBy stays 1 even though the edit's Audit names user 5.
        Assert.Equal(1, Read(c => c.Courses.Single().Audit.CreatedBy));
    }

    [Fact]
    public void MediaFileCheck_MatchesTheExactFileNameOnly()
    {
        using var unitOfWork = Create();
        AddCourse(unitOfWork);

        Assert.True(unitOfWork.CourseRepository.CheckCoursePlanMediaFileExistsInCourseMedias("a.pdf"));
        // A name that differs only in case is not matched, so the comparison is case-sensitive.
        Assert.False(unitOfWork.CourseRepository.CheckCoursePlanMediaFileExistsInCourseMedias("A.pdf"));
    }
}
