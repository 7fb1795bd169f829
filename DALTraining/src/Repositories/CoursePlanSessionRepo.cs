/*
 * Stores, queries and validates course plan sessions through a TrainingContext it receives and
 * disposes. Add, Edit and Remove stage changes without saving. Edit keeps the stored creation
 * audit fields while copying every other value onto the tracked session. GetAllSearch filters
 * either by plan and trainer codes or by free text, and passes the query and the request's paging
 * settings to ToPagingResult. CheckIfCoursePlanSessionDateDuplicated lets callers detect a second
 * session on the same plan and date.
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
public class CoursePlanSessionRepo : ICoursePlanSessionRepo<CoursePlanSession>
{
    #region Private Fields

    /// <summary>
    /// Released and set to null by Dispose; no other method can be used after disposal.
    /// </summary>
    private TrainingContext _context;

    #endregion Private Fields

    #region Public Constructors

    public CoursePlanSessionRepo(TrainingContext context)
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
    /// A repeated call sees the null field and returns early, so the context is disposed at most
    /// once.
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

    #region ICoursePlanSession_Dal Members

    public void Add(CoursePlanSession entity)
    {
        _context.CoursePlanSessions.Add(entity);
    }

    public void Edit(CoursePlanSession entity)
    {
        // The stored session's Audit is loaded so its creation date and creator can be copied onto
        // the incoming entity before SetValues runs. This keeps them unchanged while every other
        // value is replaced.
        var dbCoursePlanSession = _context.CoursePlanSessions.SingleOrDefault(c => c.CoursePlanSessionCode == entity.CoursePlanSessionCode);
        _context.Entry(dbCoursePlanSession).Reference(p => p.Audit).Load();
        entity.Audit.CreationDate = dbCoursePlanSession.Audit.CreationDate;
        entity.Audit.CreatedBy = dbCoursePlanSession.Audit.CreatedBy;
        _context.Entry(dbCoursePlanSession).CurrentValues.SetValues(entity);
        _context.Entry(dbCoursePlanSession.Audit).CurrentValues.SetValues(entity.Audit);
    }

    public IEnumerable<CoursePlanSession> GetAll()
    {
        return _context.CoursePlanSessions.ToList();
    }
    public PagingResult<CoursePlanSession> GetAllSearch(SearchCoursePlanSessionDto search)
    {
        var entities = _context.CoursePlanSessions.AsQueryable();
        // Structured mode adds a filter only for criteria that have a value; with none set, all
        // sessions pass.
        if (!search.IsQuickSearch)
        {
            entities = entities
                       .WhereIf(search.CoursePlanCode.HasValue, p => p.CoursePlanCode == search.CoursePlanCode)
                       .WhereIf(search.InternalTrainerCode.HasValue, p => p.CoursePlan.InternalTrainerCode == search.InternalTrainerCode)
                       .WhereIf(search.ExternalTrainerCode.HasValue, p => p.CoursePlan.ExternalTrainerCode == search.ExternalTrainerCode);
        }
        else if (search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
        {
            // Quick mode with non-empty text matches course text fields and trainer names in both
            // languages. Quick mode with empty text leaves the query unfiltered.
            entities = entities
                       .Where(p => p.CoursePlan.Course.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.Course.Name.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.Course.CourseRequirments.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.Course.CourseInfo.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.Course.CourseContents.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.InternalTrainer.Name.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.InternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.ExternalTrainer.Name.Contains(search.SrchQuickSearch) ||
                                   p.CoursePlan.ExternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch));
        }
        return entities.ToPagingResult(search.PagingRequest);
    }

    public CoursePlanSession GetById(int id)
    {
        return _context.CoursePlanSessions
                       .FirstOrDefault(x => x.CoursePlanSessionCode == id);
    }

    public void Remove(CoursePlanSession entity)
    {
        _context.CoursePlanSessions.Remove(entity);
    }

    #endregion

    #region Public Method

    /// <summary>
    /// With no session code, as for a new session, any session of the plan on that date counts as a
    /// duplicate. With a code, as for an edit, that session itself is excluded. Example: editing
    /// session 12 of plan 5 to date D returns true only if a session of plan 5 other than 12
    /// already has date D.
    /// </summary>
    public bool CheckIfCoursePlanSessionDateDuplicated(int coursePlanCode, DateTime sessionDate, int? coursePlanSessionCode)
    {
        if (!coursePlanSessionCode.HasValue)
            return _context.CoursePlanSessions.Any(x => x.CoursePlanCode == coursePlanCode && x.SessionDate == sessionDate);

        return _context.CoursePlanSessions.Any(x => x.CoursePlanCode == coursePlanCode && x.SessionDate == sessionDate && x.CoursePlanSessionCode != coursePlanSessionCode);
    }

    #endregion
}
