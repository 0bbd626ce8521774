/*
 * Builds the MIME message first, then connects to Gmail's SMTP server, upgrades to TLS with
 * STARTTLS, signs in with the account's OAuth 2.0 access token and sends. Every outcome comes back
 * as an SMTPEmailResult with Sent or Error, and no exception leaves SendEmail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using Google.Apis.Auth.OAuth2;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Sends e-mail from a Gmail account the user signed in to (Settings.SendFromGmail): SMTP with the account's OAuth 2.0 access token.
    /// </summary>
    public static class GoogleEmailer
    {
        private const string GMAIL_SMTP_SERVER = "smtp.gmail.com";
        /// <summary>
        /// Port 587 is the submission port, where the session starts in plain text and is upgraded
        /// by STARTTLS, which the Connect call asks for.
        /// </summary>
        private const int GMAIL_SMTP_PORT = 587;

        public static SMTPEmailResult SendEmail(UserCredential userCredential, string fromEmail, string fromName, List<string> toEmails, List<string> ccEmails, List<string> bccEmails, string subjectText, string messageText, List<EmailAttachment> attachments)
        {
            try
            {
                // Built before any connection, so a malformed address fails with ParseException in
                // the outer catch without touching the network.
                MimeMessage message = CreateMessage(fromEmail, fromName, toEmails, ccEmails, bccEmails, subjectText, messageText, attachments);

                // Refreshes the access token when it has expired
                string accessToken = userCredential.GetAccessTokenForRequestAsync().Result;

                using (SmtpClient client = new SmtpClient())
                {
                    // MailKit's timeout is in milliseconds: 200000 is 200 seconds per operation.
                    client.Timeout = 200000;

                    try
                    {
                        client.Connect(GMAIL_SMTP_SERVER, GMAIL_SMTP_PORT, SecureSocketOptions.StartTls);
                        // XOAUTH2 pairs the account address with the access token; the address is
                        // trimmed as in the message's From.
                        client.Authenticate(new SaslMechanismOAuth2(fromEmail.Trim(), accessToken));
                        client.Send(message);
                        // Disconnect(true) sends QUIT before closing.
                        client.Disconnect(true);

                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Sent;
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Connection, sign-in and send failures come back with the full exception
                        // text, not the invalid-address message.
                        SMTPEmailResult result = new SMTPEmailResult();
                        result.ResultType = EmailResultTypes.Error;
                        result.ErrorMessage = ex.ToString();
                        return result;
                    }
                }
            }
            catch (ParseException)
            {
                // MailboxAddress.Parse in CreateMessage throws ParseException for an address it
                // cannot read, and that case gets this short message.
                SMTPEmailResult invalidResult = new SMTPEmailResult();
                invalidResult.ResultType = EmailResultTypes.Error;
                invalidResult.ErrorMessage = "Email Address Not Valid.";
                return invalidResult;
            }
            catch (Exception ex)
            {
                // Any other failure, including getting the access token, ends here.
                SMTPEmailResult invalidResult = new SMTPEmailResult();
                invalidResult.ResultType = EmailResultTypes.Error;
                invalidResult.ErrorMessage = ex.ToString();
                return invalidResult;
            }
        }

        /// <summary>
        /// The message as SMTPEmailer builds it: HTML body with the sender's footer, reply-to the sender, existing attachment files.
        /// </summary>
        public static MimeMessage CreateMessage(string fromEmail, string fromName, List<string> toEmails, List<string> ccEmails, List<string> bccEmails, string subjectText, string messageText, List<EmailAttachment> attachments)
        {
            MimeMessage message = new MimeMessage();
            // Sender and reply-to are both the signed-in address, so replies go to it.
            message.From.Add(new MailboxAddress(fromName, fromEmail.Trim()));
            message.ReplyTo.Add(new MailboxAddress(fromName, fromEmail.Trim()));

            foreach (string toEmail in toEmails)
            {
                // Every recipient is trimmed and parsed; one unreadable address throws and no
                // message is made.
                message.To.Add(MailboxAddress.Parse(toEmail.Trim()));
            }

            foreach (string ccEmail in ccEmails)
            {
                message.Cc.Add(MailboxAddress.Parse(ccEmail.Trim()));
            }

            foreach (string bccEmail in bccEmails)
            {
                message.Bcc.Add(MailboxAddress.Parse(bccEmail.Trim()));
            }

            message.Subject = subjectText;

            BodyBuilder bodyBuilder = new BodyBuilder();
            // Name and address in the footer are HTML-encoded; messageText is placed in the body
            // as given, so it may carry HTML.
            bodyBuilder.HtmlBody = "<p>" + messageText + "</p>" + "<BR><BR>" + "<i>This email was sent by " + WebUtility.HtmlEncode(fromName) + " (" + WebUtility.HtmlEncode(fromEmail.Trim()) + ") using New World Scheduler.</i>" + "</p>";

            foreach (EmailAttachment attachment in attachments)
            {
                // Attachments whose file is missing are skipped without an error; the given name
                // is reduced to its file name by Path.GetFileName, and every file is sent as
                // application/octet-stream.
                if (File.Exists(attachment.FilePath))
                {
                    bodyBuilder.Attachments.Add(Path.GetFileName(attachment.Name), File.ReadAllBytes(attachment.FilePath), new ContentType("application", "octet-stream"));
                }
            }

            message.Body = bodyBuilder.ToMessageBody();
            return message;
        }
    }
}
