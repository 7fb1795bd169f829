/*
 * Shared lookups for the training module: configuration values from the ConfigParameter table,
 * employees and security users, email templates and languages, plus notification staging. Most
 * reads go through the injected TrainingContext, while the email template and language queries run
 * through Dapper on connections built from branch connection strings. AddNotification only stages
 * the entity on the context, so it is persisted when the caller saves. Disposing the repository
 * also disposes the context it was given.
 */
using Dapper;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using DAL.Training.Extensions;
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using SST.Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAL.Training.Repositories
{
    public class CommonRepo : IRepositories.ICommonRepo, IDisposable
    {
        TrainingContext _context;

        public CommonRepo(TrainingContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path releases the context; a later call finds the field
            // null and returns without disposing twice.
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

        public bool GetIsAzureWorked()
        {
            // The scalar goes through Convert.ToBoolean, so the stored text must be a boolean
            // string such as true or false.
            return Convert.ToBoolean(_context.GetSqlQueryScalar("SELECT TOP (1) [ConfigValue] FROM [dbo].[ConfigParameter] WHERE [ConfigKey]=N'AzureWorked'"));
        }

        public string GetAppPath()
        {
            return _context.GetSqlQueryScalar("SELECT TOP (1) [ConfigValue] FROM [dbo].[ConfigParameter] WHERE [ConfigKey]=N'AppPath'").ToString();
        }


        public EmailTemplate GetEmailTemplate(int templateTypeCode)
        {
            return SST.Dapper.DapperDataLayer.Query<EmailTemplate>(ConnectionManager.BranchConnectionString, $"select Subject,Body,SubjectAppendCode,EmailTemplateTypeCode from EmailTemplate  where EmailTemplateTypeCode='{templateTypeCode}'").FirstOrDefault();
        }

        public Employee GetEmployee(int employeeCode)
        {
            // FirstOrDefault yields null when no employee has the code.
            return _context.Employees.Where(p => p.EmployeeCode == employeeCode).FirstOrDefault();
        }

        public Employee GetEmployeeByUser(int userCode)
        {
            var user = _context.SecurityUser.Where(p => p.SecurityUserCode == userCode).FirstOrDefault();
            return _context.Employees.Where(p => p.EmployeeCode == user.EmployeeCode).FirstOrDefault();
        }

        public List<SecurityUser> GetUsersByEmployees(List<int> employeeCodes)
        {
            // Users without an employee get 0 from GetValueOrDefault. For example, with codes [5,
            // 8] such users never match, and they would match only if 0 were in the list.
            return _context.SecurityUser.Where(p => employeeCodes.Contains(p.EmployeeCode.GetValueOrDefault())).ToList();
        }

        public void AddNotification(Notification entity)
        {
            _context.Notifications.Add(entity);
        }

        public int GetMaximumCourseLevel()
        {
            // The stored ConfigValue is converted with Convert.ToInt32, so it must hold an integer
            // string.
            return Convert.ToInt32(_context.GetSqlQueryScalar("SELECT TOP (1) [ConfigValue] FROM [dbo].[ConfigParameter] WHERE [ConfigKey]=N'TRNGMaximumCourseLevel'"));
        }

        public List<LanguageDto> GetLanguages()
        {
            // The connection is disposed by using, and ToList materialises the rows before that
            // happens.
            using (IDbConnection cnn = new SqlConnection(AppConfiguration.BranchConnectionString))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"SELECT LanguageCode ,Name ,Arabic_Name  from Languages");
                return cnn.Query<LanguageDto>(sb.ToString()).ToList();
            }
        }

    }
}
