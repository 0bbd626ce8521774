/*
 * Turns plain address strings into Microsoft Graph Recipient objects and builds a Graph send-mail
 * request body around them. SendEmailAsync converts the to, cc and bcc lists one at a time, then
 * wraps the message text in an HTML paragraph followed by an italic line naming the sender. The
 * request body sets SaveToSentItems to false.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Identity.Client;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    class MicrosoftEmailer
    {

        private static readonly GraphServiceClient _userClient;
        private static string[] scopes = new string[] { "User.Read" };

        /// <summary>
        /// fromEmail must not be null, because it is trimmed while the HTML body is built; the
        /// subject is passed through unchanged.
        /// </summary>
        public async Task SendEmailAsync(AuthenticationResult authenticationResult, string fromEmail, string fromName, List<string> toEmails, List<string> ccEmails, List<string> bccEmails, string subjectText, string messageText, List<JW_Scheduler.Models.EmailAttachment> attachments)
        {
            // Each address becomes its own Recipient whose EmailAddress carries only Address, with
            // no display name; an empty list gives an empty recipient list, and a null list throws
            // when enumerated.
            var toRecipients = new List<Recipient>();
            foreach (string toEmail in toEmails)
            {
                Recipient curRecipient = new Recipient()
                {
                    EmailAddress = new Microsoft.Graph.Models.EmailAddress
                    {
                        Address = toEmail
                    }
                };

                toRecipients.Add(curRecipient);
            }

            // Cc addresses are converted the same way as the to list, so two strings yield two
            // Recipient entries in the same order.
            var ccRecipients = new List<Recipient>();
            foreach (string ccEmail in ccEmails)
            {
                Recipient curRecipient = new Recipient()
                {
                    EmailAddress = new Microsoft.Graph.Models.EmailAddress
                    {
                        Address = ccEmail
                    }
                };

                ccRecipients.Add(curRecipient);
            }

            // Bcc addresses go through the same conversion before being placed on the message.
            var bccRecipients = new List<Recipient>();
            foreach (string bccEmail in bccEmails)
            {
                Recipient curRecipient = new Recipient()
                {
                    EmailAddress = new Microsoft.Graph.Models.EmailAddress
                    {
                        Address = bccEmail
                    }
                };

                bccRecipients.Add(curRecipient);
            }

            // Message
            SendMailPostRequestBody sendMailPostRequestBody = new SendMailPostRequestBody
            {
                Message = new Microsoft.Graph.Models.Message
                {
                    Subject = subjectText,
                    Body = new Microsoft.Graph.Models.ItemBody
                    {
                        ContentType = BodyType.Html,
                        Content = "<p>" + messageText + "</p><BR><BR><i>This email was sent by " + fromName + " (" + fromEmail.Trim() + ") using New World Scheduler.</i></p>",
                    },
                    ToRecipients = toRecipients,
                    CcRecipients = ccRecipients,
                    BccRecipients = bccRecipients,
                },

                // SaveToSentItems
                SaveToSentItems = false,
            };
        }
    }
}
