/*
 * Committing the unit of work is expected to write audit rows into a separate log database, but
 * only once LogData turns auditing on. AuditRows reads that log table back through Dapper in
 * insertion order, so the test can match rows by position to the two entities added in the second
 * commit.
 */
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using SharedKernel.Global.Entities;
using SharedKernel.Global.Log;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class AuditLogTests
{
    /// <summary>
    /// Dapper fills the value tuple by column position, so the SELECT column order must match the
    /// tuple's field order; ordering by AuditDataCode makes index 0 the first entity added.
    /// </summary>
    private static List<(string TableName, string Action, string NewValues, string UserDescription, string MenuDescription)> AuditRows()
    {
        using var connection = new System.Data.SqlClient.SqlConnection(ConnectionManager.BranchLogConnectionString);
        return Dapper.SqlMapper.Query<(string, string, string, string, string)>(connection,
            "SELECT TableName, Action, NewValues, UserDescription, MenuDescription FROM AuditData ORDER BY AuditDataCode").ToList();
    }

    [Fact]
    public void Commit_WritesOneAuditRowPerChangedEntity_OnlyWhenAuditingIsEnabled()
    {
        using var unitOfWork = Create();
        Seed(new SecurityUser { SecurityUserCode = 1, Name = "admin" }, new SystemMenu { SystemMenuCode = 6, Name = "Categories" });

        // LogData is not set yet, so this commit must leave the audit table empty.
        unitOfWork.CourseCategoryRepository.Add(new CourseCategory { Name = "Silent", Audit = Audit() });
        unitOfWork.Commit();
        Assert.Empty(AuditRows());

        unitOfWork.LogData = new LogData { UserCode = 1, MenuCode = 6, IsAuditingDataEnabled = true };
        unitOfWork.CourseCategoryRepository.Add(new CourseCategory { Name = "Safety", Audit = Audit() });
        unitOfWork.AcademicYearRepository.Add(new AcademicYear { Name = "2026", Audit = Audit() });
        unitOfWork.Commit();

        var rows = AuditRows();
        Assert.Equal(2, rows.Count);
        // The user and menu descriptions are expected to be the names of the seeded user and menu,
        // looked up from codes 1 and 6 in LogData.
        Assert.Equal(("CourseCategory", "Added", "admin", "Categories"), (rows[0].TableName, rows[0].Action, rows[0].UserDescription, rows[0].MenuDescription));
        Assert.Contains("\"Name\":\"Safety\"", rows[0].NewValues);
        Assert.Equal("AcademicYear", rows[1].TableName);
    }
}
