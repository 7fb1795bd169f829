namespace SharedKernel.Global.Entities
{
    /// <summary>
    /// Mail template of one type; SubjectAppendCode adds the plan number to the subject.
    /// </summary>
    public class EmailTemplate
    {
        public int EmailTemplateTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool SubjectAppendCode { get; set; }
    }
}
