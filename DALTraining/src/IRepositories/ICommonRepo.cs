/*
 * Lookups that several training services share: two configuration reads, an email template, an
 * employee by code or by user, the users of given employees, the highest course level, languages,
 * and adding a notification.
 */
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using System.Collections.Generic;

namespace DAL.Training.IRepositories
{
    public interface ICommonRepo
    {
        bool GetIsAzureWorked();
        string GetAppPath();
        EmailTemplate GetEmailTemplate(int templateTypeCode);
        Employee GetEmployee(int employeeCode);
        Employee GetEmployeeByUser(int userCode);
        List<SecurityUser> GetUsersByEmployees(List<int> employeeCodes);
        void AddNotification(Notification entity);
        int GetMaximumCourseLevel();
        List<LanguageDto> GetLanguages();
    }
}
