/*
 * Builds HTML email and sends it over SMTP with SSL and username/password credentials, reporting
 * success or failure through an SMTPEmailResult. A general sender takes caller-supplied
 * recipients, subject, body and attachments. A password-reset sender mails a new password to one
 * address. A beta-report sender mails HTML-encoded feedback text and attachments to a fixed
 * support mailbox. Each method builds a MailMessage first, then opens an SmtpClient in a using
 * block for a single Send call. Callers check ResultType and read ErrorMessage when it is Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Runtime.CompilerServices;

using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    public static class SMTPEmailer
    {
        /// <summary>
        /// Every list argument is enumerated, so a null list or null fromEmail throws inside the
        /// outer try and returns an Error result carrying the exception text. Empty lists add no
        /// addresses.
        /// </summary>
        public static SMTPEmailResult SendEmail(string fromName, string fromEmail, string SMTPServer, int SMTPPort, string SMTPUsername, string SMTPPassword, List<string> toEmails, List<string> ccEmails, List<string> bccEmails, string subjectText, string messageText, List<EmailAttachment> attachments)
        {
            try
            {
                // From and ReplyTo both use the trimmed sender address. A malformed address makes
                // MailAddress throw FormatException, which the outer catch reports as an invalid
                // address.
                MailMessage message = new MailMessage
                {
                    IsBodyHtml = true,
                    From = new MailAddress(fromEmail.Trim(), fromName)
                };

                message.ReplyToList.Add(new MailAddress(fromEmail.Trim(), fromName));
                // Each address is trimmed before parsing, so spaces around an entry don't cause a
                // failure. A single malformed entry in any list aborts the whole send.
                foreach (string toEmail in toEmails)
                {
                    message.To.Add(new MailAddress(toEmail.Trim()));
                }

                foreach (string ccEmail in ccEmails)
                {
                    message.CC.Add(new MailAddress(ccEmail.Trim()));
                }

                foreach (string bccEmail in bccEmails)
                {
                    message.Bcc.Add(new MailAddress(bccEmail.Trim()));
                }

                message.Subject = subjectText;
                // messageText is inserted as raw HTML markup. The sender name and address are
                // HTML-encoded in the footer, so characters such as < or & display literally.
                string fullMessageText = "<p>" + messageText + "</p>" + "<BR><BR>" + "<i>This email was sent by " + WebUtility.HtmlEncode(fromName) + " (" + WebUtility.HtmlEncode(fromEmail.Trim()) + ") using New World Scheduler.</i>" + "</p>";
                message.Body = fullMessageText;

                foreach (EmailAttachment attachment in attachments)
                {
                    // An attachment whose FilePath does not exist at send time is skipped without
                    // any error.
                    if (File.Exists(attachment.FilePath))
                    {
                        // The recipient sees only the file-name part of Name, so a Name of
                        // "C:\out\roster.pdf" shows as "roster.pdf", while the content is read
                        // from FilePath. The octet-stream type marks the attachment as generic
                        // binary data.
                        ContentType cType = new ContentType { MediaType = MediaTypeNames.Application.Octet, Name = Path.GetFileName(attachment.Name) };
                        message.Attachments.Add(new Attachment(attachment.FilePath, cType));
                    }
                }

                // Disposing the message also disposes its attachments, which releases the files
                // opened by the Attachment constructors.
                using (message)
                using (SmtpClient client = new SmtpClient(SMTPServer, SMTPPort))
                {
                    client.Credentials = new NetworkCredential(SMTPUsername, SMTPPassword);
                    client.EnableSsl = true;
                    // Timeout is in milliseconds, so 200000 allows 200 seconds for the send.
                    client.Timeout = 200000;

                    try
                    {
                        client.Send(message);

                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Sent;
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Send failures, such as authentication or connection errors, return the
                        // full exception text, including the stack trace.
                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Error;
                        result.ErrorMessage = ex.ToString();
                        return result;
                    }
                };
            }
            catch (FormatException)
            {
                // A FormatException raised while building the message, usually from MailAddress
                // parsing, is reported with a fixed text instead of the exception details.
                SMTPEmailResult invalidResult = new SMTPEmailResult();
                invalidResult.ResultType = EmailResultTypes.Error;
                invalidResult.ErrorMessage = "Email Address Not Valid.";
                return invalidResult;
            }
            catch (Exception ex)
            {
                SMTPEmailResult invalidResult = new SMTPEmailResult();
                invalidResult.ResultType = EmailResultTypes.Error;
                invalidResult.ErrorMessage = ex.ToString();
                return invalidResult;
            }
        }

        /// <summary>
        /// The sender address is the SMTP username, shown with a fixed display name, and the new
        /// password is HTML-encoded into the body. Only the recipient parse and Send are inside the
        /// try. A malformed SMTPUsername therefore throws from the From assignment to the caller,
        /// while a malformed toAddress returns an Error result.
        /// </summary>
        public static SMTPEmailResult SendResetPasswordEmail(string SMTPServer, string SMTPUsername, string SMTPPassword, int SMTPPort, string toAddress, string newPassword)
        {
            string fromAddress = SMTPUsername;
            string fromDisplayName = "NW Scheduler Support";
            string to = toAddress;
            string subject = "New World Scheduler Password Recovery";
            string server = SMTPServer;
            string username = SMTPUsername;
            string password = SMTPPassword;
            int port = SMTPPort;
            string body = "<p>Your New World Scheduler password has been reset." + "<p>Your new password is: " + WebUtility.HtmlEncode(newPassword) + "</p>" + "<p>Please use this new password to open NW Scheduler, and then change your password." + "</p>" + "<p>To change your password: <br>1) Open NW Scheduler<br>2) Click <b>Settings</b><br>3) Un-tick and then re-tick <b>Password Protect NW Scheduler</b></p>" + "<p><u>Please do not reply to this email.</u></p>" + "<p><i>Kind Regards,</i><BR>New World Scheduler Support</p>";
            MailMessage message = new MailMessage();
            message.IsBodyHtml = true;
            message.Subject = subject;
            message.Body = body;
            message.From = new MailAddress(fromAddress, fromDisplayName);

            using (SmtpClient client = new SmtpClient(server, port))
            {
                client.Credentials = new NetworkCredential(username, password);
                client.EnableSsl = true;
                // 20000 milliseconds gives this send 20 seconds.
                client.Timeout = 20000;
                try
                {
                    message.To.Add(new MailAddress(to));
                    client.Send(message);

                    SMTPEmailResult result = new SMTPEmailResult();
                    result.ResultType = EmailResultTypes.Sent;
                    return result;
                }
                catch (Exception ex)
                {
                    SMTPEmailResult result = new SMTPEmailResult();
                    result.ResultType = EmailResultTypes.Error;
                    result.ErrorMessage = "Error: " + ex.ToString();
                    return result;
                }
            };
        }

        /// <summary>
        /// The reporter's name is the display name on the SMTP account's address. fromEmail goes
        /// into ReplyTo, so replies reach the reporter. All user text is HTML-encoded, and the
        /// subject carries the program and build versions. Building the message and the attachments
        /// happens outside the try, so exceptions there propagate to the caller.
        /// </summary>
        public static SMTPEmailResult SendBetaReportEmail(string SMTPServer, string SMTPUsername, string SMTPPassword, int SMTPPort, string fromName, string fromEmail, string betaProblemsFoundText, string betaCommentsText, List<EmailAttachment> attachments)
        {
            string fromAddress = SMTPUsername;
            string fromDisplayName = fromName;
            string to = "support@helpdesk.example";
            string subject = "Beta Testing Report - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION;
            string server = SMTPServer;
            string username = SMTPUsername;
            string password = SMTPPassword;
            int port = SMTPPort;
            string body = "<p>" + "<b>From:</b> " + WebUtility.HtmlEncode(fromName) + " " + WebUtility.HtmlEncode(fromEmail) + "</p>" + "<p><b>Problems or Bugs</b></p>" + "<p>" + WebUtility.HtmlEncode(betaProblemsFoundText) + "</p>" + "<p><b>Other Comments</b></p>" + "<p>" + WebUtility.HtmlEncode(betaCommentsText) + "</p>";
            MailMessage message = new MailMessage
            {
                IsBodyHtml = true,
                From = new MailAddress(fromAddress, fromDisplayName),
                Subject = subject,
                Body = body
            };

            foreach (EmailAttachment attachment in attachments)
            {
                if (File.Exists(attachment.FilePath))
                {
                    ContentType cType = new ContentType(MediaTypeNames.Application.Octet);
                    cType.Name = Path.GetFileName(attachment.Name);
                    message.Attachments.Add(new Attachment(attachment.FilePath, cType));
                }
            }

            using (message)
            using (SmtpClient client = new SmtpClient(server, port))
            {
                {
                    client.Credentials = new NetworkCredential(username, password);
                    client.EnableSsl = true;
                    client.Timeout = 20000;
                    try
                    {
                        // These string overloads parse the address, and they sit inside the try. A
                        // malformed fromEmail therefore returns an Error result instead of
                        // throwing.
                        message.ReplyToList.Add(fromEmail);
                        message.To.Add(to);
                        client.Send(message);

                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Sent;
                        return result;
                    }
                    catch (Exception ex)
                    {
                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Error;
                        result.ErrorMessage = "Error: " + ex.ToString();
                        return result;
                    }
                };
            }
        }
    }

    /// <summary>
    /// Holds the outcome of one send. ErrorMessage is left null when ResultType is Sent.
    /// </summary>
    public class SMTPEmailResult
    {
        public EmailResultTypes ResultType;
        public string ErrorMessage;
    }
}
