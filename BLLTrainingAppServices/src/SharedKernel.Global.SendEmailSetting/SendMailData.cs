namespace SharedKernel.Global.SendEmailSetting
{
    /// <summary>
    /// The SMTP server that mail goes through and the address it is sent from.
    /// </summary>
    public class SendMailData
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string FromAddress { get; set; }
    }
}
