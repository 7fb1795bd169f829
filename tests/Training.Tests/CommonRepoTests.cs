/*
 * The test seeds configuration keys, an employee linked to a user, a second user with no employee,
 * a language and one mail template. It then checks that each CommonRepo lookup reads its value
 * back, including the typed conversion of the "true" and "5" config values. It ends by adding a
 * notification through the same repository and committing the unit of work, which shows the
 * repository's writes are saved by the unit of work's commit.
 */
using BLL.Training.Helper;
using SharedKernel.Global.Entities;
using static Training.Tests.TestDatabase;

namespace Training.Tests;

public class CommonRepoTests
{
    [Fact]
    public void Lookups_ReadConfigurationTemplatesEmployeesUsersAndLanguages()
    {
        using var unitOfWork = Create();
        Seed(new ConfigParameter { ConfigKey = "AzureWorked", ConfigValue = "true" },
             new ConfigParameter { ConfigKey = "AppPath", ConfigValue = "https://training.example" },
             new ConfigParameter { ConfigKey = "TRNGMaximumCourseLevel", ConfigValue = "5" },
             new Employee { EmployeeCode = 40, Name = "Sara" },
             new SecurityUser { SecurityUserCode = 4, EmployeeCode = 40, Name = "sara" },
             new SecurityUser { SecurityUserCode = 5, Name = "admin" },
             new Language { LanguageCode = 1, Name = "English", Arabic_Name = "الإنجليزية" });
        // The template is registered for CoursePlanRegistrationReceived, and the test expects it
        // back under code 2 while code 3 returns null, so the lookup goes by template type code.
        Mail.Template(EmailTemplateTypesCode.CoursePlanRegistrationReceived, "Received", "Hello", subjectAppendCode: true);
        var common = unitOfWork.CommonRepo;

        Assert.True(common.GetIsAzureWorked());
        Assert.Equal("https://training.example", common.GetAppPath());
        Assert.Equal(5, common.GetMaximumCourseLevel());
        var template = common.GetEmailTemplate(2);
        Assert.Equal(("Received", true), (template.Subject, template.SubjectAppendCode));
        Assert.Null(common.GetEmailTemplate(3));
        Assert.Equal("Sara", common.GetEmployee(40).Name);
        Assert.Equal(40, common.GetEmployeeByUser(4).EmployeeCode);
        // Only user 4 is tied to employee 40; user 5 has no employee and is left out of the
        // result.
        Assert.Equal(4, Assert.Single(common.GetUsersByEmployees([40])).SecurityUserCode);
        Assert.Equal("الإنجليزية", Assert.Single(common.GetLanguages()).Arabic_Name);

        common.AddNotification(new Notification());
        unitOfWork.Commit();
        Assert.Equal(1, Read(c => c.Notifications.Count()));
        // The count of 2 includes the user that has no employee.
        Assert.Equal(2, unitOfWork.SecurityUserRepository.GetAll().Count());
    }
}
