namespace SharedKernel.Global.SendEmailSetting
{
    /// <summary>
    /// A service that sends mail through the server that the caller's SendMailData names.
    /// </summary>
    public interface ISendMailData
    {
        SendMailData SendMailData { get; set; }
    }
}
