namespace BLL.Training.Helper
{
    /// <summary>
    /// The EmailTemplateTypeCode of the template each mail is made from.
    /// </summary>
    public enum EmailTemplateTypesCode
    {
        CoursePlanPublished = 1,
        CoursePlanRegistrationReceived = 2,
        CoursePlanRegistrationStatusChanged = 3,
        CoursePlanRegistrationCanceled = 4
    }
}
