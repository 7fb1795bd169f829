using System.Net;
using BLL.Training.Helper;
using netDumbster.smtp;
using SharedKernel.Global.SendEmailSetting;

namespace Training.Tests;

/// <summary>
/// An SMTP server on a free loopback port that keeps what it receives, and the templates and
/// settings that point the services at it.
/// </summary>
public static class Mail
{
    public static SimpleSmtpServer Server() => Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

    public static SendMailData Settings(SimpleSmtpServer server) => new() { Host = "127.0.0.1", Port = server.Configuration.Port, FromAddress = "training@example.com" };

    public static void Template(EmailTemplateTypesCode type, string subject, string body, bool subjectAppendCode = false)
        => TestDatabase.Execute("INSERT INTO EmailTemplate (EmailTemplateTypeCode, Subject, Body, SubjectAppendCode) VALUES ({0}, {1}, {2}, {3})",
            (int)type, subject, body, subjectAppendCode);

    public static string Body(SmtpMessage message) => message.MessageParts[0].BodyData.Trim();
}
