/*
 * Covers the session and attendance repositories through the unit of work: adding, editing,
 * searching and removing sessions, the duplicate-date check, and attendance rows added or edited
 * one at a time or as a collection. Edits pass detached entities that carry a different creator,
 * and the tests check that the creator stored at add time is kept.
 */
using DAL.Training.Entities;
using DAL.Training.Model;
using SharedKernel.Global.Entities;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class SessionRepoTests
{
    [Fact]
    public void Session_IsAddedEditedFoundAndRemoved()
    {
        using var unitOfWork = Create();
        var plan = SeedPlan();
        var session = new CoursePlanSession { CoursePlanCode = plan.CoursePlanCode, SessionDate = plan.FromDate.AddHours(9), Audit = Audit(user: 2) };
        unitOfWork.CoursePlanSessionRepository.Add(session);
        unitOfWork.Commit();

        // The detached entity asks for creator 4; the stored row must keep creator 2 from the add
        // while taking the new time.
        unitOfWork.CoursePlanSessionRepository.Edit(new CoursePlanSession { CoursePlanSessionCode = session.CoursePlanSessionCode, CoursePlanCode = plan.CoursePlanCode, SessionDate = plan.FromDate.AddHours(10), Audit = Audit(user: 4) });
        unitOfWork.Commit();
        Assert.Equal((plan.FromDate.AddHours(10), 2), Read(c => (c.CoursePlanSessions.Single().SessionDate, c.CoursePlanSessions.Single().Audit.CreatedBy)));

        // The session itself sets no text, so the quick search match must come from its plan's
        // data.
        Assert.Single(unitOfWork.CoursePlanSessionRepository.GetAllSearch(new SearchCoursePlanSessionDto { IsQuickSearch = true, SrchQuickSearch = "Safety" }).Items);
        // Unlike the media services, this search returns empty Items for an unmatched plan instead
        // of throwing.
        Assert.Empty(unitOfWork.CoursePlanSessionRepository.GetAllSearch(new SearchCoursePlanSessionDto { CoursePlanCode = plan.CoursePlanCode + 1 }).Items);

        unitOfWork.CoursePlanSessionRepository.Remove(unitOfWork.CoursePlanSessionRepository.GetById(session.CoursePlanSessionCode));
        unitOfWork.Commit();
        Assert.Empty(unitOfWork.CoursePlanSessionRepository.GetAll());
    }

    [Fact]
    public void SessionDate_IsDuplicatedOnlyByAnotherSessionOfTheSamePlan()
    {
        using var unitOfWork = Create();
        var plan = SeedPlan();
        var date = plan.FromDate.AddHours(9);
        var session = new CoursePlanSession { CoursePlanCode = plan.CoursePlanCode, SessionDate = date, Audit = Audit() };
        Seed(session);

        var repo = unitOfWork.CoursePlanSessionRepository;
        // The third argument is the session code to ignore, null for a new session. Traced: the
        // same plan and time is a duplicate; ignoring the session itself is not; ignoring some
        // other code still is.
        Assert.True(repo.CheckIfCoursePlanSessionDateDuplicated(plan.CoursePlanCode, date, null));
        Assert.False(repo.CheckIfCoursePlanSessionDateDuplicated(plan.CoursePlanCode, date, session.CoursePlanSessionCode));
        Assert.True(repo.CheckIfCoursePlanSessionDateDuplicated(plan.CoursePlanCode, date, session.CoursePlanSessionCode + 1));
        // Only the exact time counts: an hour later, or the same time in another plan, is not a
        // duplicate.
        Assert.False(repo.CheckIfCoursePlanSessionDateDuplicated(plan.CoursePlanCode, date.AddHours(1), null));
        Assert.False(repo.CheckIfCoursePlanSessionDateDuplicated(plan.CoursePlanCode + 1, date, null));
    }

    [Fact]
    public void Attendance_IsAddedEditedOneOrManyFoundAndRemoved()
    {
        using var unitOfWork = Create();
        var plan = SeedPlan();
        var session = new CoursePlanSession { CoursePlanCode = plan.CoursePlanCode, SessionDate = plan.FromDate, Audit = Audit() };
        Seed(session);
        var repo = unitOfWork.CoursePlanSessionAttendanceRepository;
        var first = new CoursePlanSessionAttendance { CoursePlanSessionCode = session.CoursePlanSessionCode, EmployeeCode = 1, Audit = Audit(user: 2) };
        var second = new CoursePlanSessionAttendance { CoursePlanSessionCode = session.CoursePlanSessionCode, EmployeeCode = 2, Audit = Audit(user: 2) };
        repo.Add(first);
        repo.Add([second]);
        unitOfWork.Commit();

        // Builds a detached copy with the same keys, Status 1 and creator 8; the assertion below
        // expects creator 2 to be kept.
        CoursePlanSessionAttendance Present(CoursePlanSessionAttendance row) => new()
        {
            CoursePlanSessionAttendanceCode = row.CoursePlanSessionAttendanceCode, CoursePlanSessionCode = row.CoursePlanSessionCode,
            EmployeeCode = row.EmployeeCode, Status = 1, Audit = new CreateModify { CreatedBy = 8 }
        };
        repo.Edit(Present(first));
        repo.Edit([Present(second)]);
        unitOfWork.Commit();
        Assert.All(Read(c => c.CoursePlanSessionAttendances.ToList()), p => Assert.Equal((1, 2), (p.Status, p.Audit.CreatedBy)));

        // Attendance search returns a plain collection counted directly, not a page with Items.
        Assert.Equal(2, repo.GetAllSearch(new SearchCoursePlanSessionAttendanceDto { CoursePlanCode = plan.CoursePlanCode }).Count);
        // A FromDate one day after the only session's date filters out both rows.
        Assert.Empty(repo.GetAllSearch(new SearchCoursePlanSessionAttendanceDto { FromDate = plan.FromDate.AddDays(1) }));

        repo.Remove(repo.GetById(first.CoursePlanSessionAttendanceCode));
        unitOfWork.Commit();
        Assert.Equal(second.CoursePlanSessionAttendanceCode, Assert.Single(repo.GetAll()).CoursePlanSessionAttendanceCode);
    }
}
