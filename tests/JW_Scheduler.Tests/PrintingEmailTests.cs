/*
 * Checks the e-mail helpers without any network traffic. GoogleEmailer.CreateMessage is inspected
 * directly as a MimeKit message. The send methods of GoogleEmailer and SMTPEmailer are called with
 * recipient addresses that are expected to be refused, so each result must come back as an error.
 * The attachment test writes one real temporary file and points a second attachment at a path that
 * was never written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MimeKit;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// E-mail: the Gmail message GoogleEmailer sends, and SMTPEmailer's sends to a malformed address.
    /// </summary>
    public class PrintingEmailTests
    {
        // GoogleEmailer: the message Gmail sends is built as SMTPEmailer builds it
        [Fact]
        public void GmailMessage_HasRecipientsFooterAndOnlyExistingAttachments()
        {
            // A GUID in the name keeps repeated or parallel runs from sharing the file. The second
            // attachment below appends ".missing" to this path, so it names a file that does not
            // exist.
            string file = Path.Combine(Path.GetTempPath(), "nws-attachment-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(file, "report");

            // The sender is passed with spaces around it and the display name contains an
            // ampersand. This lets the assertions show that the address is trimmed and the name is
            // HTML-encoded in the footer.
            MimeMessage message = GoogleEmailer.CreateMessage(" sender@example.org ", "Anna & Jonas",
                new List<string> { "to@example.org" }, new List<string> { "cc@example.org" }, new List<string> { "bcc@example.org" },
                "Schedule", "Your assignments",
                new List<EmailAttachment> { new EmailAttachment { Name = "Schedule.pdf", FilePath = file }, new EmailAttachment { Name = "Gone.pdf", FilePath = file + ".missing" } });

            // From and Reply-To each hold exactly one mailbox, and both carry the trimmed sender
            // address.
            Assert.Equal("sender@example.org", message.From.Mailboxes.Single().Address);
            Assert.Equal("sender@example.org", message.ReplyTo.Mailboxes.Single().Address);
            Assert.Equal(new[] { "to@example.org" }, message.To.Mailboxes.Select(x => x.Address));
            Assert.Equal(new[] { "cc@example.org" }, message.Cc.Mailboxes.Select(x => x.Address));
            Assert.Equal(new[] { "bcc@example.org" }, message.Bcc.Mailboxes.Select(x => x.Address));
            Assert.Contains("<p>Your assignments</p>", message.HtmlBody);
            // The ampersand of the display name appears as &amp;, so the name is encoded before it
            // goes into the HTML footer.
            Assert.Contains("This email was sent by Anna &amp; Jonas (sender@example.org)", message.HtmlBody);
            // Only the attachment whose file exists is attached. The one pointing at the missing
            // path is left out, and no exception is thrown.
            Assert.Equal(new[] { "Schedule.pdf" }, message.Attachments.Select(x => x.ContentDisposition.FileName));
        }

        [Fact]
        public void GmailSend_ToAnInvalidAddress_ReportsItWithoutSending()
        {
            // The first argument is null, so the test relies on the recipient check rejecting "not
            // an address@@" before that argument is used.
            SMTPEmailResult result = GoogleEmailer.SendEmail(null, "sender@example.org", "Anna",
                new List<string> { "not an address@@" }, new List<string>(), new List<string>(), "Subject", "Text", new List<EmailAttachment>());

            Assert.Equal(EmailResultTypes.Error, result.ResultType);
            Assert.Equal("Email Address Not Valid.", result.ErrorMessage);
        }

        // SMTPEmailer: an address the e-mail check lets through but MailAddress refuses
        [Fact]
        public void SmtpBetaReportAndPasswordReset_ToAMalformedAddress_ReturnAnError()
        {
            // The recipient domain has two dots in a row. For both the beta report and the
            // password reset, only the result type is asserted, not the error text.
            SMTPEmailResult betaResult = SMTPEmailer.SendBetaReportEmail("smtp.example.org", "sender@example.org", "password", 587,
                "Anna", "anna@example..org", "Problems", "Comments", new List<EmailAttachment>());
            SMTPEmailResult resetResult = SMTPEmailer.SendResetPasswordEmail("smtp.example.org", "sender@example.org", "password", 587,
                "anna@example..org", "newpassword");

            Assert.Equal(EmailResultTypes.Error, betaResult.ResultType);
            Assert.Equal(EmailResultTypes.Error, resetResult.ResultType);
        }
    }
}
