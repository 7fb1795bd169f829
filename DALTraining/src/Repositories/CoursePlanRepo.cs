/*
 * Persists course plans and their child rows (media links, outline tree, sections, positions,
 * levels and named employees) through the TrainingContext, and answers search and
 * registration-eligibility queries. Add, Edit, Remove and ChangeCoursePlanStatus only stage
 * changes in the context, and nothing here calls SaveChanges, so a caller must save afterwards.
 * Eligibility follows one rule in several places: a plan open to the whole company admits
 * everyone, a plan tied to named employees admits only those listed, and any other plan admits
 * active employees who match its sections, positions and levels. Manager scoping comes from a
 * Dapper query on the branch connection, and active-status codes come from a raw HRStatus query on
 * the context's own connection.
 */
namespace DAL.Training.Repositories;

using System.Data;
using System.Data.SqlClient;
using Dapper;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.IRepositories;
using DAL.Training.Model;
using Microsoft.EntityFrameworkCore;
using SST.Dapper;
using SST.ExtensionMethods;
using SST.ExtensionMethods.Paging;
using SharedKernel.Global.Entities;
using SharedKernel.Training.Enums;

public class CoursePlanRepo : ICoursePlanRepo<CoursePlan>
{
    /// <summary>
    /// The context is the repository's only state; Dispose disposes it and sets the field to null,
    /// so the repository cannot be used after Dispose.
    /// </summary>
    private TrainingContext _context;

    public CoursePlanRepo(TrainingContext context) { _context = context; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the managed path (disposing true) releases the context, and the null check makes a
    /// second Dispose call a no-op.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        if (_context == null)
        {
            return;
        }

        _context.Dispose();
        _context = null;
    }

    public void Add(CoursePlan entity)
    {
        // Incoming media links are treated only as a list of codes: the stored CourseMedias with
        // those codes are loaded, and each one is converted into a new link carrying the plan's
        // Audit and code. A code with no stored media is dropped, and a code sent twice yields one
        // link, because the result is driven by the stored rows.
        if (entity.CoursePlanMedias?.Any() == true)
        {
            var medias = _context.CourseMedias
                .Where(x => entity.CoursePlanMedias.Select(p => p.CourseMediaCode).Contains(x.CourseMediaCode))
                .ToList();
            entity.CoursePlanMedias = medias.Select(x => x.ConvertToCoursePlanMedia(entity.Audit, entity.CoursePlanCode))
                .ToList();
            _context.CoursePlanMedias.AddRange(entity.CoursePlanMedias);
        }

        _context.CoursePlans.Add(entity);

        if (entity.CoursePlanOutLines?.Any() == true)
        {
            // Each outline gets a fresh Guid, but first every outline whose ParentCode equals its
            // old code is re-pointed to that Guid, so the tree survives the re-keying. Example: A
            // has code a and B has ParentCode a; A becomes g1 and B's ParentCode becomes g1, then
            // B itself becomes g2. The loop runs over a ToList snapshot while the same entities
            // are mutated.
            entity.CoursePlanOutLines.ToList().ForEach(p =>
            {
                var newGuid = Guid.NewGuid();
                entity.CoursePlanOutLines.Where(x => x.ParentCode == p.CoursePlanOutLineCode).ToList()
                    .ForEach(x =>
                    {
                        x.ParentCode = newGuid;
                    });

                p.CoursePlanOutLineCode = newGuid;
            });

            // Roots arrive with Guid.Empty as their ParentCode and are stored with a null parent
            // instead.
            entity.CoursePlanOutLines.Where(p => p.ParentCode == Guid.Empty).ToList().ForEach(p =>
            {
                p.ParentCode = null;
            });

            entity.CoursePlanOutLines.ToList().ForEach(p =>
            {
                // Each outline's Audit is the result of CreateModify.FillAuditProperty applied to
                // the plan's Audit and a new CreateModify instance.
                p.Audit = CreateModify.FillAuditProperty(entity.Audit, new CreateModify());
            });

            _context.CoursePlanOutLines.AddRange(entity.CoursePlanOutLines);
        }

        // The remaining child collections are added as sent, with no lookup or re-keying.
        if (entity.CoursePlanSections?.Any() == true)
        {
            _context.CoursePlanSections.AddRange(entity.CoursePlanSections);
        }

        if (entity.CoursePlanPositions?.Any() == true)
        {
            _context.CoursePlanPositions.AddRange(entity.CoursePlanPositions);
        }

        if (entity.CoursePlanLevels?.Any() == true)
        {
            _context.CoursePlanLevels.AddRange(entity.CoursePlanLevels);
        }

        if (entity.CoursePlanEmployees?.Any() == true)
        {
            _context.CoursePlanEmployees.AddRange(entity.CoursePlanEmployees);
        }
    }

    public void Edit(CoursePlan entity)
    {
        // Edit works on the tracked stored plan: incoming scalar values are copied onto it with
        // SetValues, so only properties whose values differ are marked modified, while its
        // collections are reconciled one by one below.
        CoursePlan dbCoursePlan =
            _context.CoursePlans.SingleOrDefault(c => c.CoursePlanCode == entity.CoursePlanCode);
        // Audit is loaded explicitly so the stored creation date and creator can be copied into
        // the incoming Audit; the audit row is then rewritten without losing who created the plan.
        _context.Entry(dbCoursePlan).Reference(p => p.Audit).Load();

        entity.Audit.CreationDate = dbCoursePlan.Audit.CreationDate;
        entity.Audit.CreatedBy = dbCoursePlan.Audit.CreatedBy;
        _context.Entry(dbCoursePlan).CurrentValues.SetValues(entity);
        _context.Entry(dbCoursePlan.Audit).CurrentValues.SetValues(entity.Audit);

        //remove parent from edited lines
        entity.CoursePlanOutLines.Where(p => p.ParentCode == Guid.Empty).ToList().ForEach(p =>
        {
            p.ParentCode = null;
        });

        //removed
        var removedCoursePlanOutLines = dbCoursePlan.CoursePlanOutLines.Where(p =>
            !entity.CoursePlanOutLines.Select(x => x.CoursePlanOutLineCode).Contains(p.CoursePlanOutLineCode)).ToList();

        //added
        var addedCoursePlanOutLines = entity.CoursePlanOutLines.Where(p =>
            !dbCoursePlan.CoursePlanOutLines.Select(x => x.CoursePlanOutLineCode).Contains(p.CoursePlanOutLineCode))
            .ToList();

        //updated lines
        entity.CoursePlanOutLines.Join(
            dbCoursePlan.CoursePlanOutLines,
            e => e.CoursePlanOutLineCode,
            dbE => dbE.CoursePlanOutLineCode,
            (e, dbE) => e)
        .ToList()
        .ForEach(e =>
        {
            // Matched incoming outlines are copied onto the stored instances. This happens before
            // added outlines are re-keyed, so a stored outline whose new ParentCode names an added
            // outline's temporary code is re-pointed by the loop below. SingleOrDefault throws if
            // stored outlines share a code.
            _context.Entry(dbCoursePlan.CoursePlanOutLines.SingleOrDefault(x => x.CoursePlanOutLineCode == e.CoursePlanOutLineCode))
                .CurrentValues.SetValues(e);
        });

        // An incoming outline counts as added only if its code matches no stored outline; a
        // temporary code equal to a stored code is treated as an update instead. Added outlines
        // then get fresh Guids as in Add.
        if (addedCoursePlanOutLines?.Any() == true)
        {
            addedCoursePlanOutLines.ToList().ForEach(p =>
            {
                var newGuid = Guid.NewGuid();
                // Children, added or stored, are re-pointed before their parent gets its new
                // Guid. Only parents inside the added set are followed, so an added child of an
                // existing outline keeps that parent's code.
                addedCoursePlanOutLines.Concat(dbCoursePlan.CoursePlanOutLines).Where(x => x.ParentCode == p.CoursePlanOutLineCode).ToList()
                    .ForEach(x =>
                    {
                        x.ParentCode = newGuid;
                    });

                p.CoursePlanOutLineCode = newGuid;
            });

            addedCoursePlanOutLines.Where(p => p.ParentCode == Guid.Empty).ToList().ForEach(p =>
            {
                p.ParentCode = null;
            });

            _context.CoursePlanOutLines.AddRange(addedCoursePlanOutLines);
        }

        // Stored outlines that are missing from the request are deleted; a child of a removed
        // outline is removed only if it is also missing from the request.
        _context.CoursePlanOutLines.RemoveRange(removedCoursePlanOutLines);

        // Media links are rebuilt only when the request carries some; an empty or null list leaves
        // the stored links untouched.
        if (entity.CoursePlanMedias?.Any() == true)
        {
            var medias = _context.CourseMedias
                .Where(x => entity.CoursePlanMedias.Select(p => p.CourseMediaCode).Contains(x.CourseMediaCode))
                .ToList();
            entity.CoursePlanMedias = medias.Select(x => x.ConvertToCoursePlanMedia(entity.Audit, entity.CoursePlanCode))
                .ToList();

            _context.CoursePlanMedias.RemoveRange(dbCoursePlan.CoursePlanMedias);
            _context.CoursePlanMedias.AddRange(entity.CoursePlanMedias);
        }

        // Positions, sections, levels and named employees are always replaced wholesale: every
        // stored row is removed and the incoming rows are added, with no matching by key.
        _context.CoursePlanPositions.RemoveRange(dbCoursePlan.CoursePlanPositions);
        _context.CoursePlanPositions.AddRange(entity.CoursePlanPositions);
        _context.CoursePlanSections.RemoveRange(dbCoursePlan.CoursePlanSections);
        _context.CoursePlanSections.AddRange(entity.CoursePlanSections);
        _context.CoursePlanLevels.RemoveRange(dbCoursePlan.CoursePlanLevels);
        _context.CoursePlanLevels.AddRange(entity.CoursePlanLevels);
        _context.CoursePlanEmployees.RemoveRange(dbCoursePlan.CoursePlanEmployees);
        _context.CoursePlanEmployees.AddRange(entity.CoursePlanEmployees);
    }

    public IEnumerable<CoursePlan> GetAll() { return _context.CoursePlans.ToList(); }

    /// <summary>
    /// A null course code skips the filter and returns every plan.
    /// </summary>
    public IEnumerable<CoursePlan> GetByCourseCode(int? courseCode)
    {
        return _context.CoursePlans
            .WhereIf(courseCode.HasValue, p => p.CourseCode == courseCode).ToList();
    }

    private IQueryable<CoursePlan> GetSearch(SearchCoursePlanDto search)
    {
        IQueryable<CoursePlan> coursePlans = _context.CoursePlans.AsQueryable();

        // The detailed filters and the quick search exclude each other, and the flag picks one. A
        // quick search with empty text applies no filter at all and returns every plan.
        if (!search.IsQuickSearch)
        {
            // The date filters require the plan to lie inside the range: with a range from day 1
            // to day 30, a plan running from day 5 to day 20 is kept, and one running from day 25
            // to day 35 is dropped.
            coursePlans = coursePlans
                .WhereIf(search.CourseCategoryCode.HasValue, p => p.Course.CourseCategoryCode == search.CourseCategoryCode)
                .WhereIf(search.CourseCode.HasValue, p => p.CourseCode == search.CourseCode)
                .WhereIf(search.FromDate.HasValue, p => p.FromDate >= search.FromDate)
                .WhereIf(search.ToDate.HasValue, p => p.ToDate <= search.ToDate)
                .WhereIf(search.ExternalTrainerCode.HasValue,
                    p => p.ExternalTrainerCode == search.ExternalTrainerCode)
                .WhereIf(search.InternalTrainerCode.HasValue,
                    p => p.InternalTrainerCode == search.InternalTrainerCode)
                .WhereIf(search.Status.HasValue, p => p.Status == search.Status)
                .WhereIf(search.IsHasDegrees.HasValue, p => p.IsHasDegrees == search.IsHasDegrees);
        }
        else if(search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch))
        {
            // The text is matched against category, course and trainer names in both languages and
            // against the course's text fields; any single hit keeps the plan.
            coursePlans = coursePlans.Where(p => p.Course.CourseCategory.Arabic_Name.Contains(search.SrchQuickSearch) ||
                p.Course.CourseCategory.Name.Contains(search.SrchQuickSearch) ||
                p.Course.Arabic_Name.Contains(search.SrchQuickSearch) || p.Course.Name.Contains(search.SrchQuickSearch) 
                || p.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                p.Course.CourseRequirments.Contains(search.SrchQuickSearch) || 
                p.Course.CourseInfo.Contains(search.SrchQuickSearch) || p.Course.CourseContents.Contains(search.SrchQuickSearch) || 
                p.InternalTrainer.Name.Contains(search.SrchQuickSearch) || p.InternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch) || 
                p.ExternalTrainer.Name.Contains(search.SrchQuickSearch) || p.ExternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch)
            );
        }

        return coursePlans;
    }

    public PagingResult<CoursePlan> GetPagedSearch(SearchCoursePlanDto search)
    {
        // The query is passed on still unmaterialized, so paging is applied to it.
        return GetSearch(search).ToPagingResult(search.PagingRequest);
    }

    public IList<CoursePlan> GetAllSearch(SearchCoursePlanDto search)
    {
        // Manager filtering happens in memory after every match has been loaded. Each plan not
        // tied to named employees triggers its own status and employee queries through the private
        // overload.
        var coursePlans = GetSearch(search).ToList();

        if (search.ManagerUserCode != null)
        {
            var allCompanyCoursePlans =
                coursePlans.Where(p => p.IsForAllCompany).ToList(); //for all company records

            var managerEmployeeCodes = GetEmployeeCodesByManagerUserCode(search.ManagerUserCode.GetValueOrDefault());

            // Plans tied to named employees must list one of the manager's employees. The three
            // sets are built from separate conditions and joined by AddRange; a plan found by more
            // than one of them is returned once.
            var employeeCoursePlans = coursePlans.Where(p =>
                p.IsDependOnEmployee &&
                p.CoursePlanEmployees.Select(x => x.EmployeeCode).Intersect(managerEmployeeCodes).Any()).ToList();

            // A targeted plan qualifies when any active employee it targets belongs to the
            // manager. A plan whose three lists are all empty targets every active employee.
            var targetedCoursePlans = coursePlans.Where(p =>
                    !p.IsDependOnEmployee && GetEmployeesCodeByPositionsAndLevelsAndSections(
                            p.CoursePlanSections.Select(x => x.SectionCode).ToList(),
                            p.CoursePlanPositions.Select(x => x.PositionCode).ToList(),
                            p.CoursePlanLevels.Select(x => x.LevelCode).ToList()).ToList()
                        .Intersect(managerEmployeeCodes).Any())
                .ToList();

            var coursePlanList = new List<CoursePlan>();

            coursePlanList.AddRange(allCompanyCoursePlans);
            coursePlanList.AddRange(employeeCoursePlans);
            coursePlanList.AddRange(targetedCoursePlans);

            return coursePlanList.Distinct().ToList();
        }

        // Without a manager code, the search result is returned unscoped.
        return coursePlans.ToList();
    }


    public bool CheckCourseMediaFileExistsInCoursePlanMedias(string fileName)
    {
        // Both sides are lower-cased, so "Intro.PDF" and "intro.pdf" count as the same file.
        return _context.CoursePlanMedias.Any(x => x.FileName.ToLower() == fileName.ToLower());
    }

    public int GetNextCoursePlanNumber()
    {
        // Numbers continue from the highest stored value, not from the row count: with plans
        // numbered 3 and 41 the next one is 42, and an empty table gives 1.
        return (_context.CoursePlans.Any() ? _context.CoursePlans.Max(x => x.CoursePlanNumber) : 0) + 1;
    }

    public CoursePlan GetById(int id)
    {
        // Returns null when no plan has that code.
        return _context.CoursePlans.FirstOrDefault(x => x.CoursePlanCode == id);
    }

    public void Remove(CoursePlan entity)
    {
        // Removal uses the collections already on the passed entity, children first and the plan
        // last; sessions are cleared here but nowhere else in this repository.
        _context.CoursePlanMedias.RemoveRange(entity.CoursePlanMedias);
        _context.CoursePlanOutLines.RemoveRange(entity.CoursePlanOutLines);
        _context.CoursePlanSections.RemoveRange(entity.CoursePlanSections);
        _context.CoursePlanPositions.RemoveRange(entity.CoursePlanPositions);
        _context.CoursePlanLevels.RemoveRange(entity.CoursePlanLevels);
        _context.CoursePlanEmployees.RemoveRange(entity.CoursePlanEmployees);
        _context.CoursePlanSessions.RemoveRange(entity.CoursePlanSessions);

        _context.CoursePlans.Remove(entity);
    }

    public void ChangeCoursePlanStatus(CoursePlan entity)
    {
        // Only the status and the audit change: the stored creation date and creator are kept, the
        // audit row takes the incoming values, and Status is marked modified explicitly.
        var coursePlan = _context.CoursePlans.FirstOrDefault(x => x.CoursePlanCode == entity.CoursePlanCode);
        _context.Entry(coursePlan).Reference(p => p.Audit).Load();

        entity.Audit.CreationDate = coursePlan.Audit.CreationDate;
        entity.Audit.CreatedBy = coursePlan.Audit.CreatedBy;
        _context.Entry(coursePlan.Audit).CurrentValues.SetValues(entity.Audit);
        coursePlan.Status = entity.Status;

        _context.CoursePlans.Attach(coursePlan);

        _context.Entry(coursePlan).Property(x => x.Status).IsModified = true;
    }

    public List<Employee> GetEmployeesCodeByPositionsAndLevelsAndSections(int coursePlanCode)
    {
        var coursePlan = GetById(coursePlanCode);

        var statusList = new List<int>();

        // The active HR status codes are read with Dapper on the context's own connection string.
        // They are used only when the country code is not "EG"; for "EG", the employee's Active
        // flag decides instead.
        using (IDbConnection connection = new SqlConnection(_context.Database.GetConnectionString()))
        {
            statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1")
                .ToList();
        }

        // A missing plan or an empty child list skips that filter, so an unknown plan code returns
        // every active employee.
        return _context.Employees
            .WhereIf(coursePlan?.CoursePlanSections?.Any() == true,
                p => coursePlan.CoursePlanSections.Select(x => x.SectionCode).Contains(p.SectionCode))
            .WhereIf(coursePlan?.CoursePlanPositions?.Any() == true,
                p => coursePlan.CoursePlanPositions.Select(x => x.PositionCode).Contains(p.PositionCode))
            .WhereIf(coursePlan?.CoursePlanLevels?.Any() == true,
                p => coursePlan.CoursePlanLevels.Select(x => x.LevelCode).Contains((byte)p.LevelCode))
            .Where(p => ApplicationContext.AppConfiguration.CountryCode == "EG" ? p.Active == (byte?)EmployeeStatus.Active : statusList.Contains(p.HRStatusCode.Value))
            .ToList();
    }

    public PagingResult<CoursePlan> GetPagedSearch(SearchCoursePlanRegistrationDto search)
    {
        // The database-side filters run up to the ToList. The employee check then runs in memory
        // for each plan: a company-wide plan always passes, a named plan must list the employee,
        // and a targeted plan must include the employee in its derived set, which costs one query
        // per targeted plan. Ordering and paging happen on the in-memory list, so every approved
        // match is loaded before a page is cut.
        return _context.CoursePlans.AsQueryable().Where(p => p.Status == (int?)CoursePlanStatus.Approved)
            .WhereIf(search.CourseCategoryCode.HasValue,
                p => p.Course.CourseCategoryCode == (search.CourseCategoryCode))
            .WhereIf(search.IsHasFees.HasValue, p => p.Fees.HasValue == search.IsHasFees)
            .WhereIf(search.CourseCode.HasValue, p => p.CourseCode == (search.CourseCode))
            .WhereIf(search.FromDate.HasValue, p => p.FromDate >= (search.FromDate))
            .WhereIf(search.ToDate.HasValue, p => p.ToDate <= (search.ToDate))
            .WhereIf(search.CoursePlanCode.HasValue, p => p.CoursePlanCode == (search.CoursePlanCode))
            .WhereIf(search.InternalTrainerCode.HasValue,
                p => p.InternalTrainerCode == (search.InternalTrainerCode))
            .WhereIf(search.ExternalTrainerCode.HasValue,
                p => p.ExternalTrainerCode == (search.ExternalTrainerCode))
            .WhereIf(search.CourseLevel.HasValue, p => p.Course.CourseLevel == (search.CourseLevel))
            .WhereIf(search.LanguageCode.HasValue, p => p.LanguageCode == (search.LanguageCode))
            .WhereIf(search.IsQuickSearch && !string.IsNullOrEmpty(search.SrchQuickSearch), p => p.Course.CourseCategory.Arabic_Name.Contains(search.SrchQuickSearch) ||
                p.Course.CourseCategory.Name.Contains(search.SrchQuickSearch) ||
                p.Course.Arabic_Name.Contains(search.SrchQuickSearch) || p.Course.Name.Contains(search.SrchQuickSearch)
                 || p.Course.CourseDescription.Contains(search.SrchQuickSearch) ||
                p.Course.CourseRequirments.Contains(search.SrchQuickSearch) ||
                p.Course.CourseInfo.Contains(search.SrchQuickSearch) || p.Course.CourseContents.Contains(search.SrchQuickSearch) ||
                p.InternalTrainer.Name.Contains(search.SrchQuickSearch) || p.InternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch) ||
                p.ExternalTrainer.Name.Contains(search.SrchQuickSearch) || p.ExternalTrainer.Arabic_Name.Contains(search.SrchQuickSearch))
            .ToList()
            .WhereIf(search.EmployeeCode.HasValue,
                p => (!p.IsForAllCompany && p.IsDependOnEmployee &&
                      p.CoursePlanEmployees.Any(x => x.EmployeeCode == search.EmployeeCode)) ||
                     (!p.IsForAllCompany && !p.IsDependOnEmployee &&
                      GetEmployeesCodeByPositionsAndLevelsAndSections(p.CoursePlanSections.Select(x => x.SectionCode).ToList(),
                              p.CoursePlanPositions.Select(x => x.PositionCode).ToList(),
                              p.CoursePlanLevels.Select(x => x.LevelCode).ToList()).Contains(
                                  search.EmployeeCode.GetValueOrDefault())) ||
                     p.IsForAllCompany)
            .ToList()
            .AsQueryable()
            .OrderBy(p => p.FromDate)
            .ToPagingResult(search.PagingRequest);
    }

    public List<Employee> GetCoursePlanAllowedToRegisterEmployees(int coursePlanCode, int managerUserCode)
    {
        var coursePlan = _context.CoursePlans.FirstOrDefault(p => p.CoursePlanCode == coursePlanCode);
        var employeeCodeList = GetEmployeeCodesByManagerUserCode(managerUserCode);

        // The manager's employee codes bound every branch: the company-wide case returns all of
        // them, and the named case returns those the plan also lists.
        if (coursePlan?.IsForAllCompany == true)
        {
            return _context.Employees
                .Where(p => employeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }

        if (coursePlan?.IsDependOnEmployee == true)
        {
            var coursePlanEmployeeCodeList = coursePlan.CoursePlanEmployees.Where(p => employeeCodeList.Contains(p.EmployeeCode)).Select(p => p.EmployeeCode).ToList();

            return _context.Employees
                .Where(p => coursePlanEmployeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }
        else
        {
            // Targeted plans are narrowed to the manager's employees too. A plan code that does
            // not exist throws at this point.
            var coursePlanEmployeeCodeList = GetEmployeesCodeByPositionsAndLevelsAndSections(coursePlan.CoursePlanSections.Select(x => x.SectionCode).ToList(), coursePlan.CoursePlanPositions.Select(x => x.PositionCode).ToList(),
                    coursePlan.CoursePlanLevels.Select(x => x.LevelCode).ToList());

            return _context.Employees.Where(p => coursePlanEmployeeCodeList.Contains(p.EmployeeCode) && employeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }
    }

    public CoursePlanEmployee GetCoursePlanForRegistrationByEmployeeCode(int coursePlanCode, int employeeCode)
    {
        var coursePlan = _context.CoursePlans.FirstOrDefault(p => p.CoursePlanCode == coursePlanCode);
        // The single code is wrapped in a list so that the three eligibility branches mirror
        // GetCoursePlanAllowedToRegisterEmployees, here without manager scoping.
        var employeeCodeList = new List<int>() { employeeCode };

        var coursePlanEmployeeCodeList = new List<int>();
        var employees = new List<Employee>();

        if (coursePlan?.IsForAllCompany == true)
        {
            employees = _context.Employees
                .Where(p => employeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }
        else if (coursePlan?.IsDependOnEmployee == true)
        {
            coursePlanEmployeeCodeList = coursePlan.CoursePlanEmployees.Where(p => employeeCodeList.Contains(p.EmployeeCode)).Select(p =>p.EmployeeCode).ToList();

            employees = _context.Employees
                .Where(p => coursePlanEmployeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }
        else
        {
            coursePlanEmployeeCodeList = GetEmployeesCodeByPositionsAndLevelsAndSections(coursePlan.CoursePlanSections.Select(x => x.SectionCode).ToList(), coursePlan.CoursePlanPositions.Select(x => x.PositionCode).ToList(),
                    coursePlan.CoursePlanLevels.Select(x => x.LevelCode).ToList()).ToList();

            employees = _context.Employees.Where(p => coursePlanEmployeeCodeList.Contains(p.EmployeeCode) && employeeCodeList.Contains(p.EmployeeCode))
                .ToList();
        }

        // An eligible employee yields a link filled with both codes, the plan and the employee. An
        // ineligible employee, or a code with no employee row, yields a default CoursePlanEmployee
        // rather than null.
        return employees.Count > 0
            ? new CoursePlanEmployee
            {
                EmployeeCode = employeeCode,
                CoursePlanCode = coursePlanCode,
                CoursePlan = coursePlan,
                Employee = employees[0]
            }
            : new CoursePlanEmployee();
    }

    public int GetCoursePlanAllowedToRegisterEmployeesCount(int employeeCode)
    {
        // Only approved plans starting today or later count. DateTime.Today is midnight, so a plan
        // starting later today still counts.
        var coursePlanList = _context.CoursePlans.Where(p => p.Status == (int)CoursePlanStatus.Approved && p.FromDate >= DateTime.Today).ToList();

        var coursePlanCodes = new List<int>();

        // Each plan falls into exactly one branch, tested in order: company-wide, named employees,
        // then targeted. The targeted branch uses the int overload, which reloads the plan and
        // runs its own status and employee queries for each plan.
        coursePlanList.ForEach(coursePlan =>
        {
            if (coursePlan.IsForAllCompany)
            {
                coursePlanCodes.Add(coursePlan.CoursePlanCode);
            }
            else if (coursePlan.IsDependOnEmployee)
            {
                if (coursePlan.CoursePlanEmployees.Any(p => p.EmployeeCode == employeeCode))
                {
                    coursePlanCodes.Add(coursePlan.CoursePlanCode);
                }
            }
            else if (!coursePlan.IsDependOnEmployee)
            {
                if (GetEmployeesCodeByPositionsAndLevelsAndSections(coursePlan.CoursePlanCode).Any(p => p.EmployeeCode == employeeCode))
                {
                    coursePlanCodes.Add(coursePlan.CoursePlanCode);
                }
            }
        });

        // Registrations are counted per distinct plan and only for plans already counted as open,
        // so the subtraction below never goes below zero.
        var registeredEmployeeCoursePlanCount =
            _context.CoursePlanRegistrations.Where(p => p.EmployeeCode == employeeCode && coursePlanCodes.Contains(p.CoursePlanCode))
                .Select(p => p.CoursePlanCode).Distinct().Count();

        // Open plans minus the plans the employee has already registered for. With 5 open plans
        // and 2 registered plans, the result is 3; several registrations for one plan count once.
        return coursePlanCodes.Count - registeredEmployeeCoursePlanCount;
    }

    private static List<int> GetEmployeeCodesByManagerUserCode(int managerUserCode)
    {
        // Manager scope comes from the security-user-to-employee table on the branch connection,
        // with the user code sent as a parameter. A user with no linked employees gives an empty
        // list; GetAllSearch then keeps only company-wide plans, and
        // GetCoursePlanAllowedToRegisterEmployees returns no employees.
        return DapperDataLayer
            .Query<int>(ConnectionManager.BranchConnectionString,
                "SELECT EmployeeCode FROM SecurityUserEmployee WHERE SecurityUserCode=@SecurityUserCode",
                new Dictionary<string, object> { { "SecurityUserCode", managerUserCode } })
            .ToList();
    }

    /// <summary>
    /// Applies the same rule as the public overload, but takes the lists directly and returns only
    /// codes as a deferred query. The HRStatus codes are read at call time, while the employee
    /// query runs only when the caller enumerates it, calls Contains or calls ToList. Null or empty
    /// lists skip their filter.
    /// </summary>
    private IQueryable<int> GetEmployeesCodeByPositionsAndLevelsAndSections(List<string> sections, List<string> positions, List<byte> levels)
    {
        var statusList = new List<int>();

        using (IDbConnection connection = new SqlConnection(_context.Database.GetConnectionString()))
        {
            statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1")
                .ToList();
        }

        return _context.Employees
            .WhereIf(sections?.Any() == true,
                p => sections.Contains(p.SectionCode))
            .WhereIf(positions?.Any() == true,
                p => positions.Contains(p.PositionCode))
            .WhereIf(levels?.Any() == true,
                p => levels.Contains((byte)p.LevelCode))
            .Where(p => ApplicationContext.AppConfiguration.CountryCode == "EG"
                ? p.Active == (byte?)EmployeeStatus.Active
                : statusList.Contains(p.HRStatusCode.Value))
            .Select(p => p.EmployeeCode);
    }
}
