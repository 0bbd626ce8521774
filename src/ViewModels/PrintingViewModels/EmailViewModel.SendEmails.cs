/*
 * Prepares and sends the email batch for the email view. AddEmails turns people into Email
 * recipients, one per valid address, and marks each as CC or BCC by send type. AddEmailAttachments
 * queues attachments on the UI thread. SendAllEmailsAsync sorts the pending recipients into To, CC
 * and BCC lists, then sends either one message per To recipient or one combined message. Each send
 * goes through SendEmailAsync, which chooses that recipient's attachments, fills the tags in the
 * subject and body through AddTagsToText, sends by Gmail or SMTP and records the outcome.
 * Email.Result is the shared state: recipients already Sent or Sending are left out of every later
 * selection, while Error or Unsent recipients are picked up again on the next call.
 */
using Google.Apis.Auth.OAuth2;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    partial class EmailViewModel : ObservableObject
    {
        /// <summary>
        /// Adds up to two entries per person, one for Email and one for Email2, each only if
        /// HelperMethods.EmailAddressValid accepts it. Both entries carry the same PersonID and
        /// names. When emailSendType is neither CC nor BCC, both flags stay false and the entry
        /// becomes a To recipient. Entries already in Emails are not checked for duplicates.
        /// </summary>
        public void AddEmails(List<Person> personsToEmail, EmailSendTypes emailSendType)
        {
            foreach (Person person in personsToEmail)
            {
                if (HelperMethods.EmailAddressValid(person.Email))
                {
                    Emails.Add(new Email()
                    {
                        SendCc = emailSendType == EmailSendTypes.CC,
                        SendBcc = emailSendType == EmailSendTypes.BCC,
                        PersonID = person.ID,
                        EmailAddress = person.Email,
                        DisplayName = person.DisplayName,
                        FirstName = person.FirstName,
                        LastName = person.LastName,
                        Result = EmailResultTypes.Unsent
                    });
                }
                // The second address is checked separately, so a person whose first address is
                // invalid can still be added through Email2.
                if (HelperMethods.EmailAddressValid(person.Email2))
                {
                    Emails.Add(new Email()
                    {
                        SendCc = emailSendType == EmailSendTypes.CC,
                        SendBcc = emailSendType == EmailSendTypes.BCC,
                        PersonID = person.ID,
                        EmailAddress = person.Email2,
                        DisplayName = person.DisplayName,
                        FirstName = person.FirstName,
                        LastName = person.LastName,
                        Result = EmailResultTypes.Unsent
                    });
                }
            }

            // The notifications are raised once, after all people have been added, not once per
            // address.
            RaisePropertyChanged("Emails");
            RaisePropertyChanged("EmailsList");

            RaisePropertyChanged("ToText");
            RaisePropertyChanged("CcText");
            RaisePropertyChanged("BccText");
        }

        /// <summary>
        /// Dispatcher.Invoke runs the add synchronously on the UI thread, so a background caller
        /// can add to a collection that bindings may be watching, and the item is already present
        /// when the notification below fires.
        /// </summary>
        public void AddEmailAttachments(EmailAttachment emailAttachment)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EmailAttachments.Add(emailAttachment);
            }));

            RaisePropertyChanged("EmailAttachments");
        }

        public async Task SendAllEmailsAsync(CancellationTokenSource cancellationToken)
        {
            // Called with an empty string before any send, ahead of the per-message entries that
            // SendEmailAsync adds.
            JWSchedulerDataObject.UpdateEmailLog("");

            // In individual mode this list is replaced for each recipient; in combined mode it
            // collects every pending To address.
            List<string> toEmails = new List<string>();
            List<string> ccEmails = new List<string>();
            // The CC and BCC lists are built once and passed to every send. In individual mode,
            // each CC and BCC address therefore gets a copy of every message: 3 To recipients plus
            // 1 CC gives 3 messages, each copied to that CC address.
            foreach (Email email in Emails.Where(x => x.SendCc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
            {
                ccEmails.Add(email.EmailAddress);
            }

            List<string> bccEmails = new List<string>();
            foreach (Email email in Emails.Where(x => x.SendBcc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
            {
                bccEmails.Add(email.EmailAddress);
            }

            // A credential is obtained only for Gmail sending, and it is awaited once before any
            // message, so all messages share it. On the SMTP path it stays null and is not used.
            UserCredential userCredential = null;
            if (JWSchedulerDataObject.Settings.SendFromGmail == true)
            {
                userCredential = await GoogleAccessConnector.AuthenticateGoogle(JWSchedulerDataObject.Settings.SenderEmail);
            }

            // SendEmailAsync does all its work synchronously and returns an already completed
            // task. Each send therefore finishes before the loop moves on, and WhenAll below
            // completes at once.
            List<Task> tasks = new List<Task>();
            Email firstEmail = null;

            if (SendIndividually)
            {
                // Each pending To recipient gets their own message with only their address in To.
                // ToList takes a snapshot before the loop changes Result values.
                foreach (Email email in Emails.Where(x => !x.SendCc && !x.SendBcc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
                {
                    toEmails = new List<string>() { email.EmailAddress };

                    // The entry is marked Sending before the two-second pause, so any other
                    // selection already skips it. With 5 recipients the pauses alone add at least
                    // 10 seconds.
                    email.Result = EmailResultTypes.Sending;
                    await Task.Delay(2000);

                    var newTask = SendEmailAsync(email, toEmails, ccEmails, bccEmails, userCredential, cancellationToken);
                    tasks.Add(newTask);
                }
            }
            else
            {
                // With SendToAsBCC, all To recipients go into the BCC list and the To list stays
                // empty; otherwise they all go into To.
                if (SendToAsBCC)
                {
                    foreach (Email email in Emails.Where(x => !x.SendCc && !x.SendBcc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
                    {
                        bccEmails.Add(email.EmailAddress);
                    }
                }
                else
                {
                    foreach (Email email in Emails.Where(x => !x.SendCc && !x.SendBcc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
                    {
                        toEmails.Add(email.EmailAddress);
                    }
                }

                // The single combined message takes its tags, attachments and PersonID from the
                // first entry in Emails, whatever its role or Result. For example, [TO_NAME]
                // becomes that entry's display name for every recipient. If Emails is empty,
                // nothing is sent.
                firstEmail = Emails.FirstOrDefault();
                if (firstEmail  != null)
                {
                    // Every pending To recipient is marked Sending before the one send, so the
                    // step after WhenAll can find them and give them the outcome.
                    foreach (Email email in Emails.Where(x => !x.SendCc && !x.SendBcc && x.Result != EmailResultTypes.Sent && x.Result != EmailResultTypes.Sending).ToList())
                    {
                        email.Result = EmailResultTypes.Sending;
                    }
                    await Task.Delay(2000);

                    var newTask = SendEmailAsync(firstEmail, toEmails, ccEmails, bccEmails, userCredential, cancellationToken);
                    tasks.Add(newTask);
                }
            }

            await Task.WhenAll(tasks);

            // Update the status if sent
            if (SendIndividually == false && firstEmail != null)
            {
                // Uses firstEmail's Result if it is Sent or Error, otherwise Unsent. If
                // cancellation stopped the send, firstEmail stays at Sending, so the recipients go
                // back to Unsent and can be sent on a later call.
                EmailResultTypes combinedResult = firstEmail.Result == EmailResultTypes.Sent || firstEmail.Result == EmailResultTypes.Error ? firstEmail.Result : EmailResultTypes.Unsent;
                // Only entries still at Sending get the result. A first entry that was itself a To
                // recipient already holds its own outcome.
                foreach (Email email in Emails.Where(x => !x.SendCc && !x.SendBcc && x.Result == EmailResultTypes.Sending).ToList())
                {
                    email.Result = combinedResult;   // Same result as the combined send
                }
            }

            // Set to Sent whatever the outcome of each message, and also after cancellation.
            SendingStatus = EmailResultTypes.Sent;
        }

        /// <summary>
        /// Cancellation is checked once, on entry; a send that has started is not interrupted. When
        /// cancellation was requested, nothing happens and Result is left unchanged. Otherwise the
        /// method resolves attachments and tags for this email, sends, sets Result to Sent or Error
        /// and adds a log line with the time (in the settings' short date and time formats),
        /// display name, address, subject and outcome.
        /// </summary>
        private Task SendEmailAsync(Email email, List<string> toEmails, List<string> ccEmails, List<string> bccEmails, UserCredential userCredential, CancellationTokenSource cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested == false)
            {
                JWSchedulerDataObject.DiagnosticsReport.EmailedReports = true;
                // Attachments are resolved before the tags are filled, because [ATTACHMENT_NAME]
                // takes the name of the first resolved attachment.
                List<EmailAttachment> emailAttachments = GetAttachmentsThisEmail(email);

                // isPreview is false, so line breaks become <br> in both the subject and the body.
                string subject = AddTagsToText(false, SubjectText, email, emailAttachments);
                string messageBody = AddTagsToText(false, MessageText, email, emailAttachments);

                // Set result
                email.Result = EmailResultTypes.Sending;

                // Send the email
                SMTPEmailResult result;
                
                // The Gmail path uses the OAuth credential from SendAllEmailsAsync. The SMTP path
                // uses the server, port, username and password from Settings.
                if (JWSchedulerDataObject.Settings.SendFromGmail == true)
                {
                    result = GoogleEmailer.SendEmail(userCredential, JWSchedulerDataObject.Settings.SenderEmail, JWSchedulerDataObject.Settings.SenderName, toEmails, ccEmails, bccEmails, subject, messageBody, emailAttachments);
                }
                else
                {
                    result = SMTPEmailer.SendEmail(JWSchedulerDataObject.Settings.SenderName, JWSchedulerDataObject.Settings.SenderEmail, JWSchedulerDataObject.Settings.SMTPServer, JWSchedulerDataObject.Settings.SMTPPort, JWSchedulerDataObject.Settings.SMTPUsername, JWSchedulerDataObject.Settings.SMTPPassword, toEmails, ccEmails, bccEmails, subject, messageBody, emailAttachments);
                }

                // Set result
                if (result.ResultType == EmailResultTypes.Sent)
                {
                    email.Result = EmailResultTypes.Sent;
                    JWSchedulerDataObject.UpdateEmailLog(DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat + " " + JWSchedulerDataObject.Settings.TimeFormat) + ": " + email.DisplayName + " " + email.EmailAddress + " " + subject + " - " + JWSchedulerDataObject.ProgramUI.Sent);
                }
                else
                {
                    // Any ResultType other than Sent is recorded as Error, and the log line
                    // includes the result's ErrorMessage.
                    email.Result = EmailResultTypes.Error;
                    JWSchedulerDataObject.UpdateEmailLog(DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat + " " + JWSchedulerDataObject.Settings.TimeFormat) + ": " + email.DisplayName + " " + email.EmailAddress + " " + subject + " - " + JWSchedulerDataObject.ProgramUI.Error + ": " + result.ErrorMessage);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A single-file attachment goes to every recipient. A MultiplePersons attachment treats
        /// FilePath as a directory and picks the files whose name, before the first underscore,
        /// matches the recipient. For example, "17_report.pdf" splits into "17" and "report.pdf",
        /// so its prefix is "17". A file name with no underscore gets an empty prefix.
        /// </summary>
        private List<EmailAttachment> GetAttachmentsThisEmail(Email email)
        {
            List<EmailAttachment> emailAttachments = new List<EmailAttachment>();

            foreach (EmailAttachment emailAttachment in EmailAttachments)
            {
                if (emailAttachment.MultiplePersons)
                {
                    string[] fileList = Directory.GetFiles(emailAttachment.FilePath);

                    foreach (string fileName in fileList)
                    {
                        // With the group overseer filter, the prefix is a group ID. The file
                        // matches a recipient whose PersonID is that prefix plus "-0":
                        // "5_list.pdf" goes to PersonID "5-0". Its name is the attachment's Name
                        // plus the file extension.
                        if (SelectedSpecialEmailFilter == (int)EmailSpecialFilterTypes.PersonFieldServiceGroupOverseer)
                        {
                            string gid = "";
                            string[] gids = Path.GetFileName(fileName).Split('_');
                            if (gids.Length >= 2)
                            {
                                gid = gids[0];
                            }

                            if (gid + "-0" == email.PersonID)
                            {
                                emailAttachments.Add(
                                    new EmailAttachment()
                                    {
                                        Name = emailAttachment.Name + Path.GetExtension(fileName),
                                        FilePath = fileName
                                    });
                            }
                        }
                        else
                        {
                            string personID = "";
                            string[] ids = Path.GetFileName(fileName).Split('_');
                            if (ids.Length >= 2)
                            {
                                personID = ids[0];
                            }

                            if (personID == email.PersonID)
                            {
                                // With ShowGroupName, the field service group of the matched
                                // person is added to the name. If that person is not in
                                // PersonsList, group ID 0 is passed instead.
                                if (emailAttachment.ShowGroupName)
                                {
                                    var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personID);
                                    emailAttachments.Add(
                                        new EmailAttachment()
                                        {
                                            Name = emailAttachment.Name + " " + JWSchedulerDataObject.GetFieldServiceGroupName(person?.FieldServiceGroupID ?? 0) + Path.GetExtension(fileName),
                                            FilePath = fileName
                                        });
                                }
                                else
                                {
                                    // Otherwise the recipient's display name is added, so a Name
                                    // of "Schedule" with file "17_x.pdf" becomes "Schedule", a
                                    // space, that person's name and ".pdf".
                                    emailAttachments.Add(
                                        new EmailAttachment()
                                        {
                                            Name = emailAttachment.Name + " " + JWSchedulerDataObject.GetPersonName(0, NameFormats.DisplayName, personID, false) + Path.GetExtension(fileName),
                                            FilePath = fileName
                                        });
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The extension is added to the shared attachment object itself. Later
                    // recipients see the extended name, and this check stops it being added twice.
                    // For example, Name "Schedule" with a FilePath ending ".pdf" becomes
                    // "Schedule.pdf" once.
                    if (emailAttachment.Name.EndsWith(Path.GetExtension(emailAttachment.FilePath)) == false)
                    {
                        emailAttachment.Name = emailAttachment.Name + Path.GetExtension(emailAttachment.FilePath);
                    }
                    emailAttachments.Add(emailAttachment);
                }
            }
            return emailAttachments;
        }

        /// <summary>
        /// Replaces each bracketed tag found in text with values for this recipient or the
        /// congregation. Each tag is tested with Contains first, so its lookup runs only if the tag
        /// is used. A tag whose lookup finds nothing may stay in the text. Returns an empty string
        /// when text or email is null.
        /// </summary>
        private string AddTagsToText(bool isPreview, string text, Email email, List<EmailAttachment> attachments)
        {
            // Raised on every call, even when the method returns early below.
            RaisePropertyChanged("PersonsToEmail");

            if (text == null || email == null)
            {
                return "";
            }

            // Name tags
            if (text.Contains("[TO_NAME]"))
            {
                text = text.Replace("[TO_NAME]", email.DisplayName);
            }

            if (text.Contains("[TO_FIRST_NAME]"))
            {
                text = text.Replace("[TO_FIRST_NAME]", email.FirstName);
            }

            // Unlike [TO_FIRST_NAME], this tag looks the person up in PersonsListHere; if no one
            // matches, the tag stays in the text.
            if (text.Contains("[FIRST_NAME]"))
            {
                Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.ID == email.PersonID);
                if (person != null)
                {
                    text = text.Replace("[FIRST_NAME]", person.FirstName);
                }
            }

            if (text.Contains("[TO_LAST_NAME]"))
            {
                text = text.Replace("[TO_LAST_NAME]", email.LastName);
            }

            if (text.Contains("[TO_GENDER_TITLE]"))
            {
                text = text.Replace("[TO_GENDER_TITLE]", GetPersonGenderString(email.PersonID));
            }

            if (text.Contains("[CONGREGATION_NAME]"))
            {
                text = text.Replace("[CONGREGATION_NAME]", JWSchedulerDataObject.Congregation.Name);
            }

            if (text.Contains("[SENDER_NAME]"))
            {
                text = text.Replace("[SENDER_NAME]", JWSchedulerDataObject.Settings.SenderName);
            }

            if (text.Contains("[SENDER_EMAIL]"))
            {
                text = text.Replace("[SENDER_EMAIL]", JWSchedulerDataObject.Settings.SenderEmail);
            }

            // Messages
            if (text.Contains("[CLM_ASSIGNMENTS_ALL]"))
            {
                // Every assignment and duty tag uses the period chosen by
                // SelectedEmailFilterPeriod, an index into EmailFilterPeriods.
                text = text.Replace("[CLM_ASSIGNMENTS_ALL]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.CLMAll, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[CLM_ASSIGNMENTS_SCHOOL]"))
            {
                text = text.Replace("[CLM_ASSIGNMENTS_SCHOOL]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.CLMSchool, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[CLM_ASSIGNMENTS_NON-SCHOOL]"))
            {
                text = text.Replace("[CLM_ASSIGNMENTS_NON-SCHOOL]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.CLMNonSchool, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[WEEKEND_ASSIGNMENTS]"))
            {
                text = text.Replace("[WEEKEND_ASSIGNMENTS]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.Weekend, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[FIELD_SERVICE_ASSIGNMENTS]"))
            {
                text = text.Replace("[FIELD_SERVICE_ASSIGNMENTS]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.FieldService, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[DUTIES]"))
            {
                text = text.Replace("[DUTIES]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.Duties, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[ANY_ASSIGNMENTS_DUTIES]"))
            {
                text = text.Replace("[ANY_ASSIGNMENTS_DUTIES]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.All, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[TERRITORIES_OVERDUE]"))
            {
                text = text.Replace("[TERRITORIES_OVERDUE]", GetTerritoriesOverdueText(email.PersonID));
            }

            if (text.Contains("[PUBLIC_TALK]"))
            {
                text = text.Replace("[PUBLIC_TALK]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.LocalPublicTalk, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[AWAY_PUBLIC_TALK]"))
            {
                text = text.Replace("[AWAY_PUBLIC_TALK]", GetAssignmentsDutiesText(email.PersonID, EmailAssignmentDutiesTypes.AwayPublicTalk, EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }

            if (text.Contains("[HOSPITALITY]"))
            {
                // Hospitality details depend only on the chosen period, not on the recipient.
                text = text.Replace("[HOSPITALITY]", GetHospitalityDetails(EmailFilterPeriods[SelectedEmailFilterPeriod]));
            }
            
            if (text.Contains("[KINGDOM_HALL_ADDRESS]"))
            {
                // The Kingdom Hall address, online meeting details, empty public talk dates and
                // available speakers below are the same for every recipient.
                text = text.Replace("[KINGDOM_HALL_ADDRESS]", GetKingdomHallAddress(null));
            }

            if (text.Contains("[ONLINE_MEETING_DETAILS]"))
            {
                text = text.Replace("[ONLINE_MEETING_DETAILS]", GetOnlineMeetingDetails());
            }

            if (text.Contains("[PUBLIC_TALK_EMPTY_DATES]"))
            {
                text = text.Replace("[PUBLIC_TALK_EMPTY_DATES]", GetPublicTalkEmptyDates());
            }

            if (text.Contains("[AVAILABLE_SPEAKERS]"))
            {
                text = text.Replace("[AVAILABLE_SPEAKERS]", GetAvailableSpeakers());
            }

            if (text.Contains("[PUBLIC_TALKS_NOT_CONFIRMED]"))
            {
                text = text.Replace("[PUBLIC_TALKS_NOT_CONFIRMED]", GetPublicTalksNotConfirmed(email.PersonID));
            }

            // If there are no attachments, [ATTACHMENT_NAME] is left in the text as written.
            if (attachments.Count() > 0 && text.Contains("[ATTACHMENT_NAME]"))
            {
                text = text.Replace("[ATTACHMENT_NAME]", attachments.First().Name);
            }

            if (text.Contains("[APP_REGION]"))
            {
                var appServer = JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.AppServerID);
                // Becomes "UNKNOWN" if no app server matches the configured AppServerID.
                text = text.Replace("[APP_REGION]", appServer?.DisplayName ?? "UNKNOWN");
            }

            if (text.Contains("[CONGREGATION_ID]"))
            {
                text = text.Replace("[CONGREGATION_ID]", JWSchedulerDataObject.Congregation.ID);
            }

            if (text.Contains("[CONGREGATION_REGION]"))
            {
                // Becomes empty if no sharing region matches the configured SharingServerRegion.
                text = text.Replace("[CONGREGATION_REGION]", JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.DisplayName ?? "");
            }

            if (text.Contains("[CONGREGATION_PIN]"))
            {
                // Replaced only when the PIN is longer than four characters, with a hyphen after
                // the fourth: "12345678" becomes "1234-5678". A shorter PIN leaves the tag in
                // place.
                if (JWSchedulerDataObject.Settings.CongregationPIN.Length > 4)
                {
                    text = text.Replace("[CONGREGATION_PIN]", JWSchedulerDataObject.Settings.CongregationPIN.Insert(4, "-"));
                }
            }

            if (text.Contains("[PERSON_PIN]"))
            {
                text = text.Replace("[PERSON_PIN]", GetPersonPIN(email.PersonID));
            }

            if (text.Contains("[MISSING_REPORT_DATE]"))
            {
                // Names the month before the current one, with its year, formatted in the
                // congregation's culture.
                text = text.Replace("[MISSING_REPORT_DATE]", DateTime.Now.AddMonths(-1).ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
            }

            if (text.Contains("[PERSONS_MISSING_INFORMATION]"))
            {
                text = text.Replace("[PERSONS_MISSING_INFORMATION]", GetPersonsMissingInformation(email.PersonID));
            }

            if (text.Contains("[FIELD_SERVICE_GROUP]"))
            {
                text = text.Replace("[FIELD_SERVICE_GROUP]", GetFieldServiceGroupName(email.PersonID));
            }

            if (text.Contains("[FIELD_SERVICE_GROUP_OVERSEER]"))
            {
                // The overseer is looked up again for each of the three overseer tags; if none is
                // found, each becomes empty.
                text = text.Replace("[FIELD_SERVICE_GROUP_OVERSEER]", GetFieldServiceOverseer(email.PersonID)?.DisplayName ?? "");
            }

            if (text.Contains("[FIELD_SERVICE_GROUP_OVERSEER_PHONE]"))
            {
                text = text.Replace("[FIELD_SERVICE_GROUP_OVERSEER_PHONE]", GetFieldServiceOverseer(email.PersonID)?.PhoneMobile ?? "");
            }

            if (text.Contains("[FIELD_SERVICE_GROUP_OVERSEER_EMAIL]"))
            {
                text = text.Replace("[FIELD_SERVICE_GROUP_OVERSEER_EMAIL]", GetFieldServiceOverseer(email.PersonID)?.Email ?? "");
            }

            // Convert returns to HTML breaks
            if (isPreview == false)
            {
                // Only Environment.NewLine sequences are converted, and previews keep their plain
                // line breaks.
                text = text.Replace(Environment.NewLine, "<br>");
            }

            return text;
        }

        /// <summary>
        /// Returns Sister for any gender other than Male. Returns Brother for Male and also when
        /// the person is not found.
        /// </summary>
        private string GetPersonGenderString(string personID)
        {
            var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personID);
            if (person != null)
            {
                if (person.Gender != Gender.Male)
                {
                    return JWSchedulerDataObject.CongregationLanguageUI.Sister;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationLanguageUI.Brother;
                }
            }
            else
            {
                return JWSchedulerDataObject.CongregationLanguageUI.Brother;
            }
        }

        /// <summary>
        /// The special ID, made of the congregation ID plus "-1000000", uses the congregation app's
        /// COPIN. Any other ID uses the person's AppPIN. A person not found in PersonsList gives
        /// the text "PERSON DOES NOT EXIST", with no hyphen. Found PINs get a hyphen after the
        /// fourth digit, so 123456 becomes "1234-56".
        /// </summary>
        private string GetPersonPIN(string personID)
        {
            string pin = "";

            // COPIN
            if (personID == JWSchedulerDataObject.Congregation.ID + "-1000000")
            {
                pin = JWSchedulerDataObject.CongregationApp.AppCOPIN.ToString();
            }
            else
            {
                var person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personID);
                if (person != null)
                {
                    // 100000 is the smallest six-digit number, so a PIN with at least six digits
                    // is kept. A lower value, such as 99999 or 0, is replaced by a newly generated
                    // PIN, which is stored on the Person object.
                    if (person.AppPIN >= 100000)
                    {
                        pin = person.AppPIN.ToString();
                    }
                    else
                    {
                        // Update the person to have an app PIN
                        person.AppPIN = HelperMethods.GenerateAppPersonPIN();
                        pin = person.AppPIN.ToString();
                    }
                }
                else
                {
                    return "PERSON DOES NOT EXIST";
                }
            }

            // Add "-" after the 4th digit
            pin = pin.Insert(4, "-");

            // By this point pin has the hyphen after its fourth character.
            return pin;
        }
    }
}
