/*
 * Stores and queries courses together with their media and outline rows through a TrainingContext
 * it receives and disposes. Add and Remove stage the course and its child collections together.
 * Edit replaces the course's values, keeps its creation audit fields and reconciles outlines by
 * code, leaving media untouched. None of the methods save, so the caller commits on the same
 * context. The search combines optional category, level and text filters and returns a page.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Entities;
using SST.ExtensionMethods;
using SST.ExtensionMethods.Paging;
namespace DAL.Training.Repositories;
public class CourseRepo : ICourseRepo<Course>
{
    #region Private Fields

    private TrainingContext _context;
    #endregion

    #region Public Constructors

    public CourseRepo(TrainingContext context)
    {
        _context = context;
    }

    #endregion Public Constructors

    #region Public Methods

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion Public Methods

    #region Protected Methods

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
            return;
        if (_context == null)
            return;
        _context.Dispose();
        _context = null!;
    }

    #endregion

    #region Course_Dal Members

    public void Add(Course entity)
    {
        _context.Courses.Add(entity);
        _context.CourseMedias.AddRange(entity.CourseMedias);
        // Outlines whose ParentCode is the empty Guid get null before they are added, so top-level
        // outlines are stored without a parent reference.
        entity.CourseOutLines.Where(p => p.ParentCode == Guid.Empty).ToList().ForEach(p => { p.ParentCode = null!; });
        _context.CourseOutLines.AddRange(entity.CourseOutLines);
    }

    public void Edit(Course entity)
    {
        var dbCourse = _context.Courses.SingleOrDefault(c => c.CourseCode == entity.CourseCode);
        // Loading the stored Audit lets its creation date and creator be copied onto the incoming
        // entity before SetValues, so those fields keep their stored values.
        _context.Entry(dbCourse).Reference(p => p.Audit).Load();
        entity.Audit.CreationDate = dbCourse.Audit.CreationDate;
        entity.Audit.CreatedBy = dbCourse.Audit.CreatedBy;
        _context.Entry(dbCourse).CurrentValues.SetValues(entity);
        _context.Entry(dbCourse.Audit).CurrentValues.SetValues(entity.Audit);
        // Normalizing empty parents before the comparison means updated and added outlines both
        // carry null rather than the empty Guid.
        entity.CourseOutLines.Where(p => p.ParentCode == Guid.Empty).ToList().ForEach(p => { p.ParentCode = null!; });
        // Outlines are reconciled by CourseOutLineCode. Stored outlines that were not sent are
        // removed, sent outlines that are not stored are added, and outlines in both get the sent
        // values. Example: stored {A, B} and sent {B, C} removes A, adds C and updates B.
        var removedCourseOutLines = dbCourse.CourseOutLines.Where(p => !entity.CourseOutLines.Select(x => x.CourseOutLineCode).Contains(p.CourseOutLineCode)).ToList();
        var addedCourseOutLines = entity.CourseOutLines.Where(p => !dbCourse.CourseOutLines.Select(x => x.CourseOutLineCode).Contains(p.CourseOutLineCode)).ToList();

        entity.CourseOutLines.Join(dbCourse.CourseOutLines,
             e => e.CourseOutLineCode,
             dbE => dbE.CourseOutLineCode,
             (e, dbE) => e)
            .ToList().ForEach(e =>
            {
                // Values are copied onto the stored instance, which is the one the context tracks,
                // instead of attaching the sent outline.
                var existingCourseOutLine = dbCourse.CourseOutLines.SingleOrDefault(x => x.CourseOutLineCode == e.CourseOutLineCode);
                _context.Entry(existingCourseOutLine).CurrentValues.SetValues(e);
            });
        _context.CourseOutLines.AddRange(addedCourseOutLines);
        _context.CourseOutLines.RemoveRange(removedCourseOutLines);
    }

    public IEnumerable<Course> GetAll()
    {
        return _context.Courses.ToList();
    }

    public IEnumerable<Course> GetByCourseCategoryCode(int? courseCategoryCode)
    {
        // A null category applies no filter and returns every course.
        return _context.Courses.WhereIf(courseCategoryCode.HasValue, p => p.CourseCategoryCode == courseCategoryCode)
                               .ToList();
    }

    public PagingResult<Course> GetAllSearch(SearchCourseDto search)
    {
        // Unlike the session searches, the text filter is combined with the category and level
        // filters rather than replacing them, and each filter applies only when set.
        return _context.Courses
                                  .AsQueryable()
                                  .WhereIf(search.CourseCategoryCode.HasValue, p => p.CourseCategoryCode == search.CourseCategoryCode)
                                  .WhereIf(search.CourseLevel.HasValue, p => p.CourseLevel == search.CourseLevel)
                                  .WhereIf(!string.IsNullOrEmpty(search.SrchQuickSearch), p => p.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                                   p.Name.Contains(search.SrchQuickSearch) ||
                                                   p.CourseInfo.Contains(search.SrchQuickSearch) ||
                                                   p.CourseDescription.Contains(search.SrchQuickSearch) ||
                                                   p.CourseRequirments.Contains(search.SrchQuickSearch) ||
                                                   p.CourseContents.Contains(search.SrchQuickSearch))
                                  .ToPagingResult(search.PagingRequest);
    }

    public Course GetById(int id)
    {
        return _context.Courses.FirstOrDefault(x => x.CourseCode == id);
    }

    public void Remove(Course entity)
    {
        // The entity's media and outlines are marked deleted along with the course in the same
        // pending set of changes.
        _context.CourseMedias.RemoveRange(entity.CourseMedias);
        _context.CourseOutLines.RemoveRange(entity.CourseOutLines);
        _context.Courses.Remove(entity);
    }

    #endregion

    #region Public Method

    public bool CheckCoursePlanMediaFileExistsInCourseMedias(string fileName)
    {
        // Matches the exact file name across the media of all courses, not just one course.
        return _context.CourseMedias.Any(x => x.FileName == fileName);
    }
    #endregion
}
