/*
 * Stores and queries course plan session attendance rows through a TrainingContext that the
 * repository receives and later disposes. Add, Edit and Remove only stage changes on the context.
 * Nothing here calls SaveChanges, so the caller must save on the same context. Both Edit overloads
 * keep the stored creation audit fields and copy every other value onto the tracked row.
 * GetAllSearch chooses between structured filters and a free-text match across the related course
 * and trainers.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Entities;
using SST.ExtensionMethods;

namespace DAL.Training.Repositories;

public class CoursePlanSessionAttendanceRepo : ICoursePlanSessionAttendanceRepo<CoursePlanSessionAttendance>
{
    #region Private Fields

    /// <summary>
    /// Owned by this repository: Dispose releases it and sets it to null, so no other method can be
    /// used after disposal.
    /// </summary>
    private TrainingContext _context;

    #endregion Private Fields

    #region Public Constructors

    public CoursePlanSessionAttendanceRepo(TrainingContext context)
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

    /// <summary>
    /// Only the disposing path releases the context; a second call finds the field null and
    /// returns, so the context is disposed at most once.
    /// </summary>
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

    #region ICoursePlanSessionAttendance_Dal Members

    public void Add(CoursePlanSessionAttendance entity)
    {
        _context.CoursePlanSessionAttendances.Add(entity);
    }

    public void Add(List<CoursePlanSessionAttendance> entities)
    {
        _context.CoursePlanSessionAttendances.AddRange(entities);
    }

    public void Edit(CoursePlanSessionAttendance entity)
    {
        // The stored row is fetched by its code, and its Audit reference is loaded next so the
        // stored creation values are available to copy.
        var dbCoursePlanSessionAttendance = _context.CoursePlanSessionAttendances.SingleOrDefault(c => c.CoursePlanSessionAttendanceCode == entity.CoursePlanSessionAttendanceCode);
        _context.Entry(dbCoursePlanSessionAttendance).Reference(p => p.Audit).Load();
        // Copying the stored creation date and creator onto the incoming entity before the
        // SetValues calls keeps them unchanged, while every other value of the row and its Audit
        // is replaced by what the caller sent.
        entity.Audit.CreationDate = dbCoursePlanSessionAttendance.Audit.CreationDate;
        entity.Audit.CreatedBy = dbCoursePlanSessionAttendance.Audit.CreatedBy;
        _context.Entry(dbCoursePlanSessionAttendance).CurrentValues.SetValues(entity);
        _context.Entry(dbCoursePlanSessionAttendance.Audit).CurrentValues.SetValues(entity.Audit);
    }

    public void Edit(List<CoursePlanSessionAttendance> entities)
    {
        // One query loads every stored row whose code appears among the incoming codes, and each
        // stored row is then paired with its incoming counterpart. Example: incoming codes 4 and 9
        // with only 4 stored updates row 4, and 9 is skipped because only stored rows are visited.
        // With duplicate incoming codes, the first one wins.
        _context.CoursePlanSessionAttendances.Where(c => entities.Select(p => p.CoursePlanSessionAttendanceCode).Contains(c.CoursePlanSessionAttendanceCode)).ToList().ForEach(dbCoursePlanSessionAttendance =>
        {
            var e = entities.FirstOrDefault(c => c.CoursePlanSessionAttendanceCode == dbCoursePlanSessionAttendance.CoursePlanSessionAttendanceCode);
            _context.Entry(dbCoursePlanSessionAttendance).Reference(p => p.Audit).Load();
            e.Audit.CreationDate = dbCoursePlanSessionAttendance.Audit.CreationDate;
            e.Audit.CreatedBy = dbCoursePlanSessionAttendance.Audit.CreatedBy;
            _context.Entry(dbCoursePlanSessionAttendance).CurrentValues.SetValues(e);
            _context.Entry(dbCoursePlanSessionAttendance.Audit).CurrentValues.SetValues(e.Audit);
        });
    }

    public IEnumerable<CoursePlanSessionAttendance> GetAll()
    {
        return _context.CoursePlanSessionAttendances.ToList();
    }

    public List<CoursePlanSessionAttendance> GetAllSearch(SearchCoursePlanSessionAttendanceDto search)
    {
        var result = _context.CoursePlanSessionAttendances
                                  .AsQueryable();

        // Structured mode adds a filter only for criteria that have a value. The date pair keeps
        // plans that start on or after FromDate and end on or before ToDate.
        if (!search.IsQuickSearch)
        {
            result = result.WhereIf(search.CoursePlanCode.HasValue  , p => p.CoursePlanSession.CoursePlanCode == search.CoursePlanCode)
                   .WhereIf(search.FromDate.HasValue     , p => p.CoursePlanSession.CoursePlan.FromDate       >= search.FromDate)
                   .WhereIf(search.ToDate.HasValue       , p => p.CoursePlanSession.CoursePlan.ToDate       <= search.ToDate)
                   .WhereIf(search.ExternalTrainerCode.HasValue, p => p.CoursePlanSession.CoursePlan.ExternalTrainerCode == search.ExternalTrainerCode)
                   .WhereIf(search.InternalTrainerCode.HasValue, p => p.CoursePlanSession.CoursePlan.InternalTrainerCode == search.InternalTrainerCode);
        }
        else if (search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
        {
            // Quick mode with text matches it against the course's names, description,
            // requirements, info and contents, and against both trainers' names in either
            // language. Quick mode with null or empty text applies no filter and returns every
            // row.
            result = result.Where(p => p.CoursePlanSession.CoursePlan.Course.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                       p.CoursePlanSession.CoursePlan.Course.Name.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.Course.CourseRequirments.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.Course.CourseInfo.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.Course.CourseContents.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.InternalTrainer.Name.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.InternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.ExternalTrainer.Name.Contains(search.SrchQuickSearch) ||
                                                   p.CoursePlanSession.CoursePlan.ExternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch));
        }

        // Unlike the session and course searches, the whole result is materialized with no paging.
        return result.ToList();
    }

    /// <summary>
    /// Returns null when no row has the code.
    /// </summary>
    public CoursePlanSessionAttendance GetById(int id)
    {
        return _context.CoursePlanSessionAttendances
                       .FirstOrDefault(x => x.CoursePlanSessionAttendanceCode == id);
    }

    public void Remove(CoursePlanSessionAttendance entity)
    {
        _context.CoursePlanSessionAttendances.Remove(entity);
    }

    #endregion
}
