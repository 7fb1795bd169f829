using System.Net.Mail;
using AutoMapper;
using DAL.Training;
using DAL.Training.ApplicationContext;
using DAL.Training.Entities;
using Models.Training;
using SharedKernel.Global.SendEmailSetting;

namespace BLL.Training.Helper
{
    public static class HelperMethods
    {
        private const string courseCodeFormat = "0000000";
        private const string moduleDirectory = "Training";

        /// <summary>
        /// The address of a course's cover photo in the course's folder, e.g.
        /// {BranchFolderUrl}/Training/0000042/cover.png.
        /// </summary>
        public static string GetCourseCoverPhotoFileURL(int courseCode, string fileName)
        {
            return $"{AppConfiguration.BranchFolderUrl}/{moduleDirectory}/{courseCode.ToString(courseCodeFormat)}/{fileName}";
        }

        /// <summary>
        /// Fills the template of the given type for each employee that has an address and mails it
        /// through the server of sendMailData. The template may name {EmployeeName}, {CourseName},
        /// {CoursePlanNumber}, {FromDate}, {ToDate}, {ActionBy} and {Status}. Without a name for who
        /// acted, the employee of user actionBy is named.
        /// </summary>
        public static void SendMail(IMapper mapper, IUnitOfWork unitOfWork, CoursePlan coursePlan, int actionBy, List<EmployeeDto> employees,
            EmailTemplateTypesCode emailTemplateTypesCode, SendMailData sendMailData, string actionByName, string statusName, bool isBodyHtml)
        {
            var template = unitOfWork.CommonRepo.GetEmailTemplate((int)emailTemplateTypesCode);
            var recipients = employees.Where(p => !string.IsNullOrEmpty(p?.Email)).ToList();
            if (template == null || recipients.Count == 0)
                return;

            var plan = mapper.Map<CoursePlanGridDto>(coursePlan);
            if (string.IsNullOrEmpty(actionByName))
                actionByName = unitOfWork.CommonRepo.GetEmployeeByUser(actionBy)?.Name;
            var subject = template.SubjectAppendCode ? $"{template.Subject} {plan.CoursePlanNumber}" : template.Subject;

            using (var client = new SmtpClient(sendMailData.Host, sendMailData.Port))
            {
                foreach (var employee in recipients)
                {
                    string Fill(string text) => text.Replace("{EmployeeName}", employee.Name)
                        .Replace("{CourseName}", plan.Course.Name)
                        .Replace("{CoursePlanNumber}", plan.CoursePlanNumber.ToString())
                        .Replace("{FromDate}", plan.FromDate.ToString("yyyy-MM-dd"))
                        .Replace("{ToDate}", plan.ToDate.ToString("yyyy-MM-dd"))
                        .Replace("{ActionBy}", actionByName)
                        .Replace("{Status}", statusName);

                    using (var message = new MailMessage(sendMailData.FromAddress, employee.Email, Fill(subject), Fill(template.Body)) { IsBodyHtml = isBodyHtml })
                    {
                        client.Send(message);
                    }
                }
            }
        }
    }
}
