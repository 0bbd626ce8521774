/*
 * Prepares the shared email screen for one-click "quick step" sends, and handles several account,
 * app and feedback commands on the main view model. Each quick step follows the same path:
 * ResetEmailToFilters clears recipients and filters, QuickStepLoadEmailTemplate picks a custom or
 * default template, recipients are added either directly or through a special filter with
 * AddQuickStepEmails, and NavigateEmailExecute shows the result. In most of them,
 * IsProcessingQuickStep is raised while the template and recipients are set up and lowered before
 * navigating. Password entry compares SHA-256 hashes with the stored setting. A reset mails a
 * random password and stores only its hash once the mail is sent. SelectInitialViewModel chooses
 * the first screen from the settings, the congregation and the version state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using MicroMvvm;
using JW_Scheduler.Models;
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using System.Security.Policy;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Builds a reminder email to the local public talk speaker and the hospitality host for
        /// the coming Saturday. Recipients are added before the checks near the end, so when a
        /// warning stops the method they stay in the email view, but no template is loaded and no
        /// navigation happens.
        /// </summary>
        private void QuickStepSendPublicSpeakerHospitalityReminderExecute()
        {
            ResetEmailToFilters();
            EmailViewModel.ClearExistingEmails();

            // Assignments and duties below are matched against this Saturday on the date part
            // only, so any time stored on them is ignored.
            var nextSaturday = HelperMethods.GetNextWeekday(DateTime.Now, DayOfWeek.Saturday); // next saturday

            // FindIndex picks the first filter period dated no earlier than five days ago, and
            // yields -1 when no period qualifies.
            EmailViewModel.SelectedEmailFilterPeriod = EmailViewModel.EmailFilterPeriods.FindIndex(x => x.Date >= DateTime.Now.AddDays(-5));

            // Despite its name, this list collects the To recipients; the Contains checks skip a
            // person who is already in it.
            var personsToExclude = new List<Person> {};
            // Stays null when no speaker is found, and that null later triggers the
            // missing-speaker warning.
            Person personToEmail = null;

            // publicTalkSpeaker
            var personAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.LocalPublicTalk && x.Date.Date == nextSaturday.Date);
            if (personAssignment != null)
            {
                // A speaker from the user's own congregation is looked up in PersonsList, and any
                // other speaker in PublicSpeakersList, both by SpeakerID.
                if (personAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    personToEmail = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personAssignment.SpeakerID);
                    if (personToEmail != null && !personsToExclude.Contains(personToEmail)) { personsToExclude.Add(personToEmail); }
                }
                else
                {
                    personToEmail = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == personAssignment.SpeakerID);
                    if (personToEmail != null && !personsToExclude.Contains(personToEmail)) { personsToExclude.Add(personToEmail); }
                }
            }

            // hospitality
            var schedule = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Hospitality && x.Date.Date == nextSaturday.Date);
            if (schedule != null)
            {
                // A hospitality duty's UserID is a PersonID when it is assigned to a person, or a
                // group ID when it is assigned to a field service group; in the group case only
                // the first overseer found for the group is emailed.
                if (schedule.AssignTo == ScheduleAssignToTypes.Person)
                {
                    var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == schedule.UserID);
                    if (person != null && !personsToExclude.Contains(person)) { personsToExclude.Add(person); }
                }
                else if (schedule.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                {
                    var fieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == schedule.UserID);
                    if (fieldServiceGroup != null)
                    {
                        var overseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == fieldServiceGroup.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (overseer != null && !personsToExclude.Contains(overseer)) { personsToExclude.Add(overseer); }
                    }
                }
            }

            // if person
            if (personsToExclude.Count > 0)
            {
                EmailViewModel.AddEmails(personsToExclude, EmailSendTypes.To);
            }

            // check for errors
            if (schedule == null)
            {
                // The missing hospitality duty is checked first, so when both the duty and the
                // speaker are missing only this warning appears.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    new CustomWarningInformationView("No Hospitality Assignment found on weekend of " + nextSaturday.Date.ToString(JWSchedulerDataObject.Settings.DateFormat)) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });

                return;
            }
            else if (personToEmail == null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.NoPublicSpeakerEmail) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });

                return;
            }

            // Reached only when both a hospitality duty and a speaker were found; it loads the
            // combined reminder template from the Meetings category.
            QuickStepLoadEmailTemplate((int)CategoryTypes.Meetings, (int)(ScheduleEmailTemplateOptions.SendReminderForPublicSpeakerAndHospitality));

            NavigateEmailExecute();
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand; its parameter is the ID of the
        /// selected shared person.
        /// </summary>
        public ICommand QuickStepSendInvitationEmailToSelectedSharedPerson
        {
            get
            {
                return new RelayCommand<int?>(QuickStepSendInvitationEmailToSelectedSharedPersonExecute, CanQuickStepSendInvitationEmailToSelectedSharedPersonExecute);
            }
        }

        /// <summary>
        /// Availability depends only on the user having Edit access to congregation sharing, not on
        /// the ID passed in.
        /// </summary>
        private bool CanQuickStepSendInvitationEmailToSelectedSharedPersonExecute(int? selectedSharedPersonID)
        {
            return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        private void QuickStepSendInvitationEmailToSelectedSharedPersonExecute(int? selectedSharedPersonID)
        {
            // With a null ID the lifted comparison is false, so null, zero and negative IDs all do
            // nothing.
            if (selectedSharedPersonID > 0)
            {
                // The shared person is matched on PersonID in PersonsListHere; when there is no
                // match, nothing happens.
                var sharedPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == selectedSharedPersonID);

                if (sharedPerson != null)
                {
                    ResetEmailToFilters();

                    IsProcessingQuickStep = true;

                    // Here the template is loaded before existing emails are cleared, and then the
                    // one shared person is added as the only To recipient.
                    QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.OtherInvitationToLinkAccountEmail);

                    EmailViewModel.ClearExistingEmails();

                    EmailViewModel.AddEmails(new List<Person> { sharedPerson }, EmailSendTypes.To);

                    IsProcessingQuickStep = false;

                    NavigateEmailExecute();
                }
            }
        }

        public ICommand QuickStepSendInvitationEmailToAllNotConnectedSharedPersons
        {
            get
            {
                return new RelayCommand(QuickStepSendInvitationEmailToAllNotConnectedSharedPersonsExecute, CanQuickStepSendInvitationEmailToAllNotConnectedSharedPersonsExecute);
            }
        }

        private bool CanQuickStepSendInvitationEmailToAllNotConnectedSharedPersonsExecute()
        {
            return JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Instead of naming recipients, this sets the special filter for shared persons who aren't
        /// connected, and AddQuickStepEmails adds whoever that filter yields; the filter must be
        /// set after ResetEmailToFilters, which puts it back to Everyone.
        /// </summary>
        private void QuickStepSendInvitationEmailToAllNotConnectedSharedPersonsExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.OtherInvitationToLinkAccountEmail);
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.OtherSharedPersonNotConnected;
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendAppInvitationEmailToNotConnectedAppPersons
        {
            get
            {
                return new RelayCommand(QuickStepSendAppInvitationEmailToNotConnectedAppPersonsExecute);
            }
        }

        /// <summary>
        /// Same pattern as the shared-person invitation, but with the app invitation template and
        /// the filter for app persons who aren't connected.
        /// </summary>
        private void QuickStepSendAppInvitationEmailToNotConnectedAppPersonsExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.AppInvitationToLinkAccountEmail);
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.AppPersonNotConnected;
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendAppInvitationEmailToPerson
        {
            get
            {
                return new RelayCommand<Person>(QuickStepSendAppInvitationEmailToPersonExecute);
            }
        }

        /// <summary>
        /// A null person does nothing; otherwise the app invitation goes to that one person, and
        /// earlier recipients are cleared only by ResetEmailToFilters.
        /// </summary>
        private void QuickStepSendAppInvitationEmailToPersonExecute(Person person)
        {
            if (person != null)
            {
                ResetEmailToFilters();

                IsProcessingQuickStep = true;

                QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.AppInvitationToLinkAccountEmail);
                EmailViewModel.AddEmails(new List<Person> { person }, EmailSendTypes.To);

                IsProcessingQuickStep = false;

                NavigateEmailExecute();
            }
        }

        public ICommand QuickStepSendAppInvitationEmailToCO
        {
            get
            {
                return new RelayCommand(QuickStepSendAppInvitationEmailToCOExecute);
            }
        }

        /// <summary>
        /// Sends the same app invitation template, but to the circuit overseer filter.
        /// </summary>
        private void QuickStepSendAppInvitationEmailToCOExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.AppInvitationToLinkAccountEmail);
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.AppCircuitOverseerNotConnected;
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendEmailToAppPersonsWithOldVersion
        {
            get
            {
                return new RelayCommand(QuickStepSendEmailToAppPersonsWithOldVersionExecute);
            }
        }

        /// <summary>
        /// Pairs the template for app users on an old program version with the matching special
        /// filter.
        /// </summary>
        private void QuickStepSendEmailToAppPersonsWithOldVersionExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.AccountLinking, (int)AccountLinkingOptions.AppInvitationWithOldProgramEmail);
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.AppPersonOldProgram;
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendEmailToFieldServiceGroup
        {
            get
            {
                return new RelayCommand(QuickStepSendEmailToFieldServiceGroupExecute, CanQuickStepSendEmailToFieldServiceGroupExecute);
            }
        }

        /// <summary>
        /// Enabled only while a field service group is selected; the execute method reads that
        /// selection again and relies on this check.
        /// </summary>
        private bool CanQuickStepSendEmailToFieldServiceGroupExecute()
        {
            return GroupsAndFamiliesFieldServiceGroupsViewModel.SelectedFieldServiceGroup != null;
        }

        private void QuickStepSendEmailToFieldServiceGroupExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            // Every person here whose FieldServiceGroupID equals the selected group's ID becomes a
            // To recipient; an empty group adds an empty list.
            EmailViewModel.AddEmails(JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == GroupsAndFamiliesFieldServiceGroupsViewModel.SelectedFieldServiceGroup.ID).ToList(), EmailSendTypes.To);

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendEmailToOtherGroup
        {
            get
            {
                return new RelayCommand(QuickStepSendEmailToOtherGroupExecute, CanQuickStepSendEmailToOtherGroupExecute);
            }
        }

        /// <summary>
        /// Requires a selected other group that lists at least one person ID.
        /// </summary>
        private bool CanQuickStepSendEmailToOtherGroupExecute()
        {
            return GroupsAndFamiliesOtherGroupsViewModel.SelectedOtherGroup != null && GroupsAndFamiliesOtherGroupsViewModel.SelectedOtherGroup.PersonsInGroup.Count > 0;
        }

        private void QuickStepSendEmailToOtherGroupExecute()
        {
            ResetEmailToFilters();

            IsProcessingQuickStep = true;

            var personsBeingEmailed = new List<Person> { };

            // PersonsInGroup holds IDs that are matched against Person.ID; unknown IDs are
            // skipped, and a person is added to the list only once.
            foreach (var personID in GroupsAndFamiliesOtherGroupsViewModel.SelectedOtherGroup.PersonsInGroup)
            {
                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.ID == personID);
                if (person != null && !personsBeingEmailed.Contains(person)) { personsBeingEmailed.Add(person); }

                EmailViewModel.AddEmails(personsBeingEmailed, EmailSendTypes.To);
            }

            IsProcessingQuickStep = false;

            NavigateEmailExecute();
        }

        /// <summary>
        /// Prefers a custom template in the category whose LinkID equals templateID; without one,
        /// it falls back to the default template whose own ID equals templateID, so the same number
        /// selects both kinds. EmailTemplatesCustomSelected ends up matching the kind that was
        /// chosen before LoadEmailTemplateExecute(false) applies it.
        /// </summary>
        private void QuickStepLoadEmailTemplate(int categoryID, int templateID)
        {
            // The group index is reset to its first entry before the category is switched.
            JWSchedulerDataObject.SelectedGroupIndex = 0;
            EmailViewModel.SelectedEmailTemplateCategory = categoryID;
            EmailViewModel.EmailTemplatesCustomSelected = true;
            EmailViewModel.SelectedCustomEmailTemplate = EmailViewModel.EmailTemplatesInCategory.FirstOrDefault(x => x.CategoryID == categoryID && x.LinkID == templateID && x.Custom == true);

            if (EmailViewModel.SelectedCustomEmailTemplate == null)
            {
                EmailViewModel.EmailTemplatesCustomSelected = false;
                EmailViewModel.SelectedDefaultEmailTemplate = EmailViewModel.EmailTemplatesInCategory.FirstOrDefault(x => x.CategoryID == categoryID && x.ID == templateID);
            }

            EmailViewModel.LoadEmailTemplateExecute(false);
        }

        /// <summary>
        /// Returns the email view to a blank state: no emails or persons, both To filters and the
        /// group index at 0, the special filter at Everyone, and the filtered person list rebuilt
        /// from those values. Each quick step calls this first, so recipients from an earlier send
        /// are not carried over.
        /// </summary>
        private void ResetEmailToFilters()
        {
            EmailViewModel.Emails.Clear();
            EmailViewModel.PersonsToEmail.Clear();
            JWSchedulerDataObject.SelectedEmailToAssignFilter = 0;
            JWSchedulerDataObject.SelectedEmailToPersonsFilter = 0;
            JWSchedulerDataObject.SelectedGroupIndex = 0;
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.Everyone;
            EmailViewModel.SetEmailToPersonsFilteredList();
        }

        public ICommand SendDataToApp
        {
            get
            {
                return new RelayCommand(SendDataToAppExecute);
            }
        }

        /// <summary>
        /// Opens the send view only when the app connector reports Connected; any other status
        /// opens the app view instead.
        /// </summary>
        private void SendDataToAppExecute()
        {
            if (JWSchedulerDataObject.AppConnector.AppStatus == AppStatus.Connected)
            {
                SelectSendAppDataViewExecute();
            }
            else
            {
                SelectAppViewExecute();
            }
        }

        public ICommand ClearAppDataToSend
        {
            get
            {
                return new RelayCommand(ClearAppDataToSendExecute);
            }
        }

        private void ClearAppDataToSendExecute()
        {
            // App data of all types is cleared only when the confirmation dialog returns true.
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                JWSchedulerDataObject.ClearAppDataToSend(AppDataToSendTypes.All);
            }
        }

        public ICommand EnterPassword
        {
            get
            {
                return new RelayCommand(EnterPasswordExecuteAsync, CanEnterPasswordExecute);
            }
        }

        /// <summary>
        /// Enabled once the password field holds any non-whitespace text.
        /// </summary>
        private bool CanEnterPasswordExecute()
        {
            return !string.IsNullOrWhiteSpace(Password);
        }

        private async void EnterPasswordExecuteAsync()
        {
            // Clears an earlier failure flag so its message doesn't remain during this attempt.
            JWSchedulerDataObject.PasswordIncorrect = false;

            // The typed password is hashed with SHA-256 and compared with the hash stored in
            // ProgramPassword.
            if (HelperMethods.GetStringSha256Hash(Password) == JWSchedulerDataObject.Settings.ProgramPassword)
            {
                // Clearing the bound Password makes CanEnterPasswordExecute return false until new
                // text is typed.
                Password = "";
                JWSchedulerDataObject.PasswordValid = true;

                try
                {
                    // The update check runs on a thread-pool thread and is awaited, so the version
                    // comparison below waits for it; an exception it throws is caught, and the
                    // method carries on.
                    if (UpdateConnector != null) { await Task.Run(() =>
                        {
                            UpdateConnector.CheckForUpdatesExecute(); // check for updates after login success
                        });
                    }
                }
                catch (Exception)
                {

                }

                // CurrentProgramVersion records the last version seen; copying ProgramVersion into
                // it before the updates view opens makes that view appear once per new version.
                if (JWSchedulerDataObject.Settings.CurrentProgramVersion != JWSchedulerDataObject.Settings.ProgramVersion)
                {
                    JWSchedulerDataObject.Settings.CurrentProgramVersion = JWSchedulerDataObject.Settings.ProgramVersion;
                    SelectUpdatesViewExecute();
                }
            }
            else
            {
                // After a wrong password, PasswordWaiting stays true for two seconds before
                // PasswordIncorrect is raised, so each failed try costs that delay.
                JWSchedulerDataObject.PasswordWaiting = true;
                await Task.Delay(2000);
                JWSchedulerDataObject.PasswordWaiting = false;
                JWSchedulerDataObject.PasswordIncorrect = true;
            }
        }

        public ICommand ResetPassword
        {
            get
            {
                return new RelayCommand(ResetPasswordExecute);
            }
        }

        /// <summary>
        /// A reset needs confirmation and a valid email address in the settings; the new password
        /// is sent to that address.
        /// </summary>
        private void ResetPasswordExecute()
        {
            if ((bool)new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog())
            {
                if (HelperMethods.EmailAddressValid(JWSchedulerDataObject.Settings.Email))
                {
                    // Builds an 8-character password: Repeat yields the 31-character set eight
                    // times, and each copy gives one character at an independently chosen secure
                    // random index.
                    string resetPassword = new string(Enumerable.Repeat("abcdefghijkmnpqrstvwxyz23456789", 8).Select(s => s[GetSecureRandomIndex(s.Length)]).ToArray());

                    var emailResult = SMTPEmailer.SendResetPasswordEmail(JWSchedulerDataObject.Config.SMTP_HOST, JWSchedulerDataObject.Config.SMTP_USERNAME, JWSchedulerDataObject.Config.SMTP_PASSWORD, JWSchedulerDataObject.Config.SMTP_PORT, JWSchedulerDataObject.Settings.Email, resetPassword);

                    // The stored hash is replaced only after a successful send, so a failed mail
                    // leaves the old password in force and shows the mailer's error message
                    // instead.
                    if (emailResult.ResultType == EmailResultTypes.Sent)
                    {
                        JWSchedulerDataObject.Settings.ProgramPassword = HelperMethods.GetStringSha256Hash(resetPassword);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.PasswordResetMessage, JWSchedulerDataObject.ProgramUI.PasswordRecoveryEmail + ": " + JWSchedulerDataObject.Settings.Email, "") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            new CustomErrorSmallView(emailResult.ErrorMessage, "") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.ValidPasswordRecoveryEmailNotFound, "") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                    });
                }
            }
        }

        /// <summary>
        /// Reads four cryptographically random bytes as an unsigned 32-bit value and maps it into 0
        /// to length-1 by remainder; for example, a value of 100 with length 31 gives 100 % 31 = 7.
        /// A length of zero throws DivideByZeroException.
        /// </summary>
        private static int GetSecureRandomIndex(int length)
        {
            var bytes = new byte[4];
            // A new generator is created and disposed for each index.
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)length);
        }

        public ICommand OpenBetaAttachments
        {
            get
            {
                return new RelayCommand(OpenBetaAttachmentsExecute);
            }
        }

        /// <summary>
        /// After the modal attachments window closes, AttachmentsText is raised as changed so that
        /// bindings read it again.
        /// </summary>
        private void OpenBetaAttachmentsExecute()
        {
            new EmailAttachmentsView { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            RaisePropertyChanged("AttachmentsText");
        }

        public ICommand AddEmailAttachmentFromFile
        {
            get
            {
                return new RelayCommand(AddEmailAttachmentFromFileExecute, CanAddEmailAttachmentFromFileExecute);
            }
        }

        /// <summary>
        /// The command stays enabled while five or fewer attachments are held, so an add is still
        /// possible with five already listed.
        /// </summary>
        private bool CanAddEmailAttachmentFromFileExecute()
        {
            return EmailAttachments.Count <= 5;
        }

        private void AddEmailAttachmentFromFileExecute()
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();

            if ((bool)fileDialog.ShowDialog())
            {
                // An empty file name or a file that doesn't exist is ignored; otherwise the entry
                // keeps both the bare file name and the full path.
                if (fileDialog.FileName != "" && File.Exists(fileDialog.FileName))
                {
                    EmailAttachments.Add(new EmailAttachment { Name = Path.GetFileName(fileDialog.FileName), FilePath = fileDialog.FileName });
                }
            }
        }

        public ICommand RemoveEmailAttachment
        {
            get
            {
                return new RelayCommand(RemoveEmailAttachmentExecute, CanRemoveEmailAttachmentExecute);
            }
        }

        /// <summary>
        /// Enabled only when an attachment is selected, so Remove always receives a non-null item.
        /// </summary>
        private bool CanRemoveEmailAttachmentExecute()
        {
            return SelectedEmailAttachment != null;
        }

        private void RemoveEmailAttachmentExecute()
        {
            EmailAttachments.Remove(SelectedEmailAttachment);
        }

        public ICommand OpenSendBetaReportView
        {
            get
            {
                return new RelayCommand(OpenSendBetaReportViewExecute);
            }
        }

        private void OpenSendBetaReportViewExecute()
        {
            new BetaVersionTestingSendView { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        public ICommand SendBetaReport
        {
            get
            {
                return new RelayCommand(SendBetaReportExecute, CanSendBetaReportExecute);
            }
        }

        /// <summary>
        /// Enabled when either the problems text or the comments text contains non-whitespace.
        /// </summary>
        private bool CanSendBetaReportExecute()
        {
            return !string.IsNullOrWhiteSpace(BetaProblemsFoundText) || !string.IsNullOrWhiteSpace(BetaCommentsText);
        }

        private void SendBetaReportExecute()
        {
            // The current program version is recorded as reported before the address check, so it
            // is stored even when no valid email is set and nothing is sent.
            JWSchedulerDataObject.Settings.LastBetaReportSent = ProgramConstants.PROGRAM_VERSION;

            if (HelperMethods.EmailAddressValid(JWSchedulerDataObject.Settings.Email))
            {
                // ToList passes a separate list of the current attachments; the success message is
                // shown after the call returns.
                SMTPEmailer.SendBetaReportEmail(JWSchedulerDataObject.Config.SMTP_HOST, JWSchedulerDataObject.Config.SMTP_USERNAME, JWSchedulerDataObject.Config.SMTP_PASSWORD, JWSchedulerDataObject.Config.SMTP_PORT, JWSchedulerDataObject.Settings.FirstName, JWSchedulerDataObject.Settings.Email, BetaProblemsFoundText, BetaCommentsText, EmailAttachments.ToList());

                Application.Current.Dispatcher.Invoke(() =>
                {
                    new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.SentSuccessfully) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
            }
        }

        public ICommand FeedbackRemindLater
        {
            get
            {
                return new RelayCommand(FeedbackRemindLaterExecute);
            }
        }

        /// <summary>
        /// Sets FeedbackProvided back to false and empties the positive feedback text.
        /// </summary>
        private void FeedbackRemindLaterExecute()
        {
            JWSchedulerDataObject.Settings.FeedbackProvided = false;
            JWSchedulerDataObject.FeedbackPositiveText = "";
        }

        /// <summary>
        /// Welcome's way on, once the user's first name and e-mail are entered: the first screen the start would choose
        /// </summary>
        public ICommand GetStarted
        {
            get
            {
                return new RelayCommand(new Action(SelectInitialViewModel));
            }
        }

        /// <summary>
        /// Checks run in priority order, and the first match wins: a missing first name or email
        /// shows the welcome screen; an invalid congregation ID opens getting started; a changed
        /// version after a valid password opens updates; otherwise the saved InitialView picks the
        /// congregation or schedule view, and any other value falls back to the Me view.
        /// </summary>
        private void SelectInitialViewModel()
        {
            if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.FirstName) || string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.Email))
            {
                SelectedViewModel = WelcomeViewModel;
                // Recording the version here keeps a fresh setup from later opening the updates
                // view for this same version.
                JWSchedulerDataObject.Settings.CurrentProgramVersion = JWSchedulerDataObject.Settings.ProgramVersion;
            }
            else if (!HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID))
            {
                // Also reached when the ?. chain passes a null ID because the data object or the
                // congregation is missing.
                SelectedViewModel = GettingStartedViewModel;
                SelectedMainView = MainViews.CongregationView;
            }
            else if (JWSchedulerDataObject.Settings.CurrentProgramVersion != JWSchedulerDataObject.Settings.ProgramVersion && JWSchedulerDataObject.PasswordValid == true)
            {
                JWSchedulerDataObject.Settings.CurrentProgramVersion = JWSchedulerDataObject.Settings.ProgramVersion;
                SelectUpdatesViewExecute();
            }
            else if (JWSchedulerDataObject.Settings.InitialView == (int)MainViews.CongregationView)
            {
                SelectCongregationViewExecute();
            }
            else if (JWSchedulerDataObject.Settings.InitialView == (int)MainViews.ScheduleView)
            {
                SelectScheduleViewExecute();
            }
            else
            {
                SelectMeViewExecute();
            }
        }
    }
}
