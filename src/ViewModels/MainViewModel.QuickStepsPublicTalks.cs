/*
 * Most handlers here prefill the email page for public talk and maintenance quick steps: they
 * reset the email filters, gather recipients, load a template chosen by category and specific
 * message, and then navigate to the email view. Several handlers first set QuickStepOption and
 * show QuickStepOptionsView with this view model as its DataContext. They read back the choices
 * bound there, such as copy flags, email type and month range, only when the dialog returns true.
 * In the speaker reminders, coordinators are built as transient Person objects and put in CC, and
 * every problem found is gathered into one warning dialog. The month-range handlers instead
 * configure SaveAndPrintViewModel and run its EmailExecute on a worker thread.
 */
#nullable enable
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static JW_Scheduler.Models.JWSchedulerDataObject;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels
{
    partial class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Builds the To list and message for one maintenance task occurrence: the tuple's ID
        /// selects the task in MaintenanceTasksList, and its date is written into the message.
        /// ResetEmailToFilters and ClearExistingEmails run first so earlier recipients don't carry
        /// over. The template is loaded before any placeholder replacement because MessageText is
        /// what the template produced. If no task has that ID, the template stays loaded, but no
        /// recipients are added and the email page is not opened.
        /// </summary>
        void QuickStepSendMaintenanceTaskDetailsExecute((int ID, DateTime date) tuple)
        {
            var ID = tuple.ID;
            var date = tuple.date;
            ResetEmailToFilters();

            EmailViewModel.ClearExistingEmails();
            QuickStepLoadEmailTemplate((int)CategoryTypes.AfterUpdatingTheMaintenancePage, (int)SpecificEmailMessageForAfterUpdatingTheMaintenancePage.MaintenanceTask);

            // FirstOrDefault returns null for an unknown ID, which skips everything below.
            var maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.ID == ID);

            if (maintenanceTask != null)
            {
                // personsToEmail collects unique recipients across all duties;
                // assignedPersonsString collects one display name per duty.
                var personsToEmail = new List<Person>();
                var assignedPersonsString = "";

                // Each duty linked to the task resolves recipients by its AssignTo kind, and
                // duty.UserID is read as a person ID, a field service group ID or an other-group
                // ID depending on that kind.
                foreach (var duty in JWSchedulerDataObject.DutiesList.Where(x => x.MaintenanceTaskID == maintenanceTask.ID))
                {
                    if (duty.AssignTo == ScheduleAssignToTypes.Person)
                    {
                        var personToEmail = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == duty.UserID);
                        if (personToEmail != null && !personsToEmail.Contains(personToEmail))
                        {
                            personsToEmail.Add(personToEmail);
                        }
                    }
                    else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                    {
                        // For a field service group, only the first person in that group whose
                        // responsibility is Overseer is emailed, not the whole group.
                        var personToEmail = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == duty.UserID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (personToEmail != null && !personsToEmail.Contains(personToEmail))
                        {
                            personsToEmail.Add(personToEmail);
                        }
                    }
                    else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                    {
                        var otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == duty.UserID);

                        if (otherGroup != null)
                        {
                            // Every member of the other group is considered; members not found in
                            // PersonsListHere are skipped.
                            foreach (var personID in otherGroup.PersonsInGroup)
                            {
                                var personToEmail = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.ID == personID);
                                if (personToEmail != null && !personsToEmail.Contains(personToEmail))
                                {
                                    personsToEmail.Add(personToEmail);
                                }
                            }
                        }
                    }

                    // A name is appended for every duty, even when no recipient was found for it,
                    // so the assigned-persons text can list more names than there are recipients.
                    assignedPersonsString += JWSchedulerDataObject.GetDutyUserName(duty) + ", ";
                }

                EmailViewModel.AddEmails(personsToEmail, EmailSendTypes.To);

                // Strips the trailing separator: "A, B, " becomes "A, B," after TrimEnd(' ') and
                // "A, B" after TrimEnd(','). With no duties the string stays empty.
                assignedPersonsString = assignedPersonsString.TrimEnd(' ').TrimEnd(',');

                // Each placeholder is replaced wherever it appears in the template text; the date
                // uses the format from Settings.DateFormat.
                EmailViewModel.MessageText = EmailViewModel.MessageText.Replace("[MAINTENANCE_TASK_DATE]", date.ToString(JWSchedulerDataObject.Settings.DateFormat));
                EmailViewModel.MessageText = EmailViewModel.MessageText.Replace("[MAINTENANCE_TASK_ASSIGNED_PERSONS]", assignedPersonsString);
                EmailViewModel.MessageText = EmailViewModel.MessageText.Replace("[MAINTENANCE_TASK_NAME]", maintenanceTask.Name);
                EmailViewModel.MessageText = EmailViewModel.MessageText.Replace("[MAINTENANCE_TASK_DESCRIPTION]", maintenanceTask.Description);
                EmailViewModel.MessageText = EmailViewModel.MessageText.Replace("[MAINTENANCE_TASK_LINK]", maintenanceTask.Link);

                NavigateEmailExecute();
            }
        }
        /// <summary>
        /// Each read of a command property builds a new RelayCommand; its type argument is the type
        /// of the command parameter handed to the Execute method.
        /// </summary>
        public ICommand QuickStepSendPublicTalkReminder
        {
            get
            {
                return new RelayCommand<DateTime?>(QuickStepSendPublicTalkReminderExecute);
            }
        }
        /// <summary>
        /// Prepares a reminder to a public speaker and optionally copies coordinators. The options
        /// dialog sets the copy flags, which are read only after it returns true. Cancelling leaves
        /// the recipients cleared and stays on the current page.
        /// </summary>
        void QuickStepSendPublicTalkReminderExecute(DateTime? date)
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.PublicSpeakerReminder;
            EmailViewModel.ClearExistingEmails();

            if (date.HasValue)
            {
                // When a date is passed, the specific-date option replaces the general one set
                // just above.
                QuickStepOption = QuickStepOptions.PublicSpeakerReminderSpecificDate;
                // FindIndex picks the first period whose start is strictly before the date and
                // whose start plus six days is on or after it. With a period starting on day D, a
                // date of D+3 matches but D itself does not; no match yields -1.
                EmailViewModel.SelectedEmailFilterPeriod = EmailViewModel.EmailFilterPeriods.FindIndex(x => x.Date.Date < date.Value && x.Date.AddDays(6) >= date.Value);
            }

            var view = new Views.MeViews.QuickStepOptionsView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (view.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;
                QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.ReminderToAwayPublicSpeaker);
                EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.PublicSpeaker;

                EmailViewModel.AddQuickStepEmails();

                var personsToEmail = new List<Person>();
                var errorString = "";

                // The first entry of PersonsToEmail after AddQuickStepEmails is treated as the
                // speaker. If there is none, no coordinator is copied and no warning is raised.
                var speaker = EmailViewModel.PersonsToEmail.FirstOrDefault();

                if (speaker != null)
                {
                    // Their coordinator is copied only when the speaker's congregation exists with
                    // a name and a coordinator email, the speaker has an email, and the two emails
                    // differ. The comparison uses ToUpper on both, so addresses differing only in
                    // letter case count as equal and add a warning instead.
                    if (QuickStepCopyTheirPublicTalkCoordinator)
                    {
                        var speakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == speaker.CongregationID);

                        if (speakerCongregation != null)
                        {
                            if (!string.IsNullOrWhiteSpace(speakerCongregation.Name) && !string.IsNullOrWhiteSpace(speakerCongregation.PTCEmail) && !string.IsNullOrWhiteSpace(speaker.Email) && speaker.Email.ToUpper() != speakerCongregation.PTCEmail.ToUpper())
                            {
                                // A transient Person is built from the congregation's coordinator
                                // fields so AddEmails can take it. It is only placed in
                                // personsToEmail here, not in PersonsListHere.
                                var newPtcPerson = new Person()
                                {
                                    CongregationID = speakerCongregation.ID,
                                    PersonID = JWSchedulerDataObject.PersonsNextID(),

                                    FirstName = speakerCongregation.PTCFirstName,
                                    LastName = speakerCongregation.PTCLastName,
                                    Gender = Gender.Male,
                                    Email = speakerCongregation.PTCEmail,
                                };

                                if (newPtcPerson != null && !personsToEmail.Contains(newPtcPerson))
                                {
                                    personsToEmail.Add(newPtcPerson);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(speaker.Email) && !string.IsNullOrWhiteSpace(speakerCongregation.PTCEmail) && speaker.Email.ToUpper() == speakerCongregation.PTCEmail.ToUpper())
                            {
                                errorString += Environment.NewLine + Environment.NewLine + "Public Talk Coordinator Email is the same as the Public Speaker Email (" + JWSchedulerDataObject.ProgramUI.NeighborCongregation + ")" + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFoundMessage;
                            }
                            else
                            {
                                errorString += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFound + " (" + JWSchedulerDataObject.ProgramUI.NeighborCongregation + ")" + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFoundMessage;
                            }
                        }
                        else
                        {
                            errorString += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFound + " (" + JWSchedulerDataObject.ProgramUI.NeighborCongregation + ")" + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFoundMessage;
                        }
                    }

                    // Your own coordinator is found through
                    // Congregation.PublicTalkCoordinatorPersonID. When that person is not in
                    // PersonsListHere, nothing is added and no warning is shown.
                    if (QuickStepCopyYourPublicTalkCoordinator)
                    {
                        var myPtcPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);

                        if (myPtcPerson != null)
                        {
                            var FirstName = myPtcPerson.FirstName;
                            var LastName = myPtcPerson.LastName;
                            var Email = myPtcPerson.Email;

                            // The congregation-wide public talks email replaces the person's own
                            // address only when it is enabled and non-blank; the name still comes
                            // from the person.
                            if (JWSchedulerDataObject.CongregationSchedule.UseCongregationPublicTalksEmail && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail))
                            {
                                Email = JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail;
                            }

                            // Unlike the block above, a speaker without an email does not block
                            // copying, since a blank speaker email cannot collide with yours.
                            if (!string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(Email) && (string.IsNullOrWhiteSpace(speaker.Email) || speaker.Email.ToUpper() != Email.ToUpper()))
                            {
                                var newPtcPerson = new Person()
                                {
                                    CongregationID = JWSchedulerDataObject.Congregation.ID,
                                    PersonID = JWSchedulerDataObject.PersonsNextID(),

                                    FirstName = FirstName,
                                    LastName = LastName,
                                    Gender = Gender.Male,
                                    Email = Email,
                                };

                                if (newPtcPerson != null && !personsToEmail.Contains(newPtcPerson))
                                {
                                    personsToEmail.Add(newPtcPerson);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(speaker.Email) && !string.IsNullOrWhiteSpace(Email) && speaker.Email.ToUpper() == Email.ToUpper())
                            {
                                errorString += Environment.NewLine + Environment.NewLine + "Your Public Talk Coordinator Email is the same as the Public Speaker Email (" + JWSchedulerDataObject.ProgramUI.NeighborCongregation + ")" + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFoundMessage;
                            }
                            else
                            {
                                // Reached when the first name or the chosen email is blank; this
                                // message names your own congregation.
                                errorString += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFound + " (" + JWSchedulerDataObject.Congregation.Name + ")";
                            }
                        }
                    }
                }

                // Coordinators go to CC; nothing is added when neither one was copied.
                if (personsToEmail.Count > 0)
                {
                    EmailViewModel.AddEmails(personsToEmail, EmailSendTypes.CC);
                }

                // All warnings collected above are shown together in one modal dialog; it does not
                // cancel the email, and navigation follows once it closes.
                if (!string.IsNullOrEmpty(errorString))
                {
                    var dialogView = new Views.OtherViews.CustomWarningInformationMediumView(errorString)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    dialogView.ShowDialog();
                }

                // IsProcessingQuickStep brackets the work after the options dialog and is cleared
                // before navigation.
                IsProcessingQuickStep = false;

                NavigateEmailExecute();
            }
        }

        public ICommand QuickStepSendPublicTalkReminderConfirmationOrInvitation
        {
            get
            {
                return new RelayCommand<DateTime?>(QuickStepSendPublicTalkReminderConfirmationOrInvitationExecute);
            }
        }
        /// <summary>
        /// Follows the same flow as the reminder, but the dialog's
        /// QuickStepSelectedPublicTalkEmailType picks the template: 0 loads the reminder, 1 loads
        /// not yet confirmed and 2 loads the invitation. Any other value loads no template.
        /// QuickStepOption is the same whether or not a date is given; a date only preselects the
        /// filter period, using the same window as above.
        /// </summary>
        void QuickStepSendPublicTalkReminderConfirmationOrInvitationExecute(DateTime? date)
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.PublicTalkReminderConfirmationOrInvitation;
            EmailViewModel.ClearExistingEmails();

            if (date.HasValue)
            {
                EmailViewModel.SelectedEmailFilterPeriod = EmailViewModel.EmailFilterPeriods.FindIndex(x => x.Date.Date < date.Value && x.Date.AddDays(6) >= date.Value);
            }

            var view = new Views.MeViews.QuickStepOptionsView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (view.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                if (QuickStepSelectedPublicTalkEmailType == 0)
                {
                    QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.ReminderToAwayPublicSpeaker);
                }
                else if (QuickStepSelectedPublicTalkEmailType == 1)
                {
                    QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.SpeakerHaveNotYetConfirmed);
                }
                else if (QuickStepSelectedPublicTalkEmailType == 2)
                {
                    QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.InvitationToPublicSpeaker);
                }

                EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.PublicSpeaker;

                EmailViewModel.AddQuickStepEmails();

                var personsToEmail = new List<Person>();
                var errorString = "";

                var speaker = EmailViewModel.PersonsToEmail.FirstOrDefault();
                // A missing speaker, or one without an email, adds a warning, but processing
                // continues so coordinators can still be copied.
                if (speaker == null || (speaker != null && string.IsNullOrWhiteSpace(speaker.Email)))
                {
                    errorString += Environment.NewLine + Environment.NewLine + "Public Speaker not found in Congregation > Public Speakers, or does not have a valid Email Address";
                }

                // Here their coordinator needs only an existing congregation with a name and a
                // coordinator email; the speaker's email is not compared. A null speaker skips
                // this block without adding a further warning.
                if (QuickStepCopyTheirPublicTalkCoordinator && speaker != null)
                {
                    var speakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == speaker.CongregationID);

                    if (speakerCongregation != null && !string.IsNullOrWhiteSpace(speakerCongregation.Name) && !string.IsNullOrWhiteSpace(speakerCongregation.PTCEmail))
                    {
                        var newPtcPerson = new Person()
                        {
                            CongregationID = speakerCongregation.ID,
                            PersonID = JWSchedulerDataObject.PersonsNextID(),

                            FirstName = speakerCongregation.PTCFirstName,
                            LastName = speakerCongregation.PTCLastName,
                            Gender = Gender.Male,
                            Email = speakerCongregation.PTCEmail,
                        };

                        if (newPtcPerson != null && !personsToEmail.Contains(newPtcPerson))
                        {
                            personsToEmail.Add(newPtcPerson);
                        }
                    }
                    else
                    {
                        errorString += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFound + " (" + JWSchedulerDataObject.ProgramUI.NeighborCongregation + ")" + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFoundMessage;
                    }
                }

                if (QuickStepCopyYourPublicTalkCoordinator)
                {
                    var myPtcPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);

                    if (myPtcPerson != null)
                    {
                        var FirstName = myPtcPerson.FirstName;
                        var LastName = myPtcPerson.LastName;
                        var Email = myPtcPerson.Email;

                        if (JWSchedulerDataObject.CongregationSchedule.UseCongregationPublicTalksEmail && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail))
                        {
                            Email = JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail;
                        }

                        // Your coordinator is copied whenever a first name and an email exist,
                        // with no comparison to the speaker's email.
                        if (!string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(Email))
                        {
                            var newPtcPerson = new Person()
                            {
                                CongregationID = JWSchedulerDataObject.Congregation.ID,
                                PersonID = JWSchedulerDataObject.PersonsNextID(),

                                FirstName = FirstName,
                                LastName = LastName,
                                Gender = Gender.Male,
                                Email = Email,
                            };

                            if (newPtcPerson != null && !personsToEmail.Contains(newPtcPerson))
                            {
                                personsToEmail.Add(newPtcPerson);
                            }
                        }
                        else
                        {
                            errorString += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.NoPublicTalkCoordinatorFound + " (" + JWSchedulerDataObject.Congregation.Name + ")";
                        }
                    }
                }

                if (personsToEmail.Count > 0)
                {
                    EmailViewModel.AddEmails(personsToEmail, EmailSendTypes.CC);
                }

                if (!string.IsNullOrEmpty(errorString))
                {
                    var dialogView = new Views.OtherViews.CustomWarningInformationMediumView(errorString)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    dialogView.ShowDialog();
                }

                IsProcessingQuickStep = false;

                NavigateEmailExecute();
            }
        }

        public ICommand QuickStepSendAwayPublicTalkReminderConfirmation
        {
            get
            {
                return new RelayCommand<Assignment>(QuickStepSendAwayPublicTalkReminderConfirmationExecute);
            }
        }
        /// <summary>
        /// Prepares a reminder or a confirmation for one of your speakers who is visiting
        /// elsewhere, described by the Assignment. A null assignment only resets the filters and
        /// clears recipients, and no dialog is shown. Email type 0 loads the visiting reminder and
        /// 1 loads the confirmation.
        /// </summary>
        void QuickStepSendAwayPublicTalkReminderConfirmationExecute(Assignment assignment)
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.PublicTalkReminderOrConfirmation;
            EmailViewModel.ClearExistingEmails();

            if (assignment != null)
            {
                // Preselects the filter period around the assignment date, using the same
                // strict-start, six-day window as the other handlers.
                EmailViewModel.SelectedEmailFilterPeriod = EmailViewModel.EmailFilterPeriods.FindIndex(x => x.Date.Date < assignment.Date && x.Date.AddDays(6) >= assignment.Date);

                var view = new Views.MeViews.QuickStepOptionsView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                if (view.ShowDialog() == true)
                {
                    IsProcessingQuickStep = true;

                    if (QuickStepSelectedPublicTalkEmailType == 0)
                    {
                        QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.ReminderToAwayPublicSpeakerThatIsVisiting);
                    }
                    else if (QuickStepSelectedPublicTalkEmailType == 1)
                    {
                        QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.ConfirmationToAwayPublicSpeakerThatIsVisiting);
                    }

                    // The recipient is looked up by PersonID in the current filtered list. If the
                    // person is absent, the email page still opens with no To recipient.
                    var sendTo = EmailViewModel.EmailToPersonsFilteredList.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                    if (sendTo != null)
                    {
                        EmailViewModel.AddEmails(new List<Person>() { sendTo }, EmailSendTypes.To);
                    }

                    IsProcessingQuickStep = false;

                    NavigateEmailExecute();
                }
            }
        }

        public ICommand QuickStepSendUpcomingPublicTalkAssignmentsToAppointedBrothers
        {
            get
            {
                return new RelayCommand(QuickStepSendUpcomingPublicTalkAssignmentsToAppointedBrothersExecute);
            }
        }
        /// <summary>
        /// Prepares the public talk assignments report, emailed to everyone in it. The month list
        /// holds the current month and the next twelve, 13 entries in all, and the start and end
        /// default to the first and last. After the dialog is confirmed, the report settings and
        /// the template are set before EmailExecute is started.
        /// </summary>
        async void QuickStepSendUpcomingPublicTalkAssignmentsToAppointedBrothersExecute()
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.Months;

            QuickStepMonthsList.Clear();
            // Day 1 of the current month. The loop compares against that same day plus twelve
            // months, so the last month is included.
            var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            while (date <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(12))
            {
                QuickStepMonthsList.Add(new Month() { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
                date = date.AddMonths(1);
            }

            QuickStepSelectedStartMonth = QuickStepMonthsList.FirstOrDefault();
            QuickStepSelectedEndMonth = QuickStepMonthsList.LastOrDefault();

            var view = new Views.MeViews.QuickStepOptionsView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (view.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                // The report type, month range and SendIndividually are all assigned on
                // SaveAndPrintViewModel before EmailExecute starts, so it runs with this
                // configuration.
                SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicTalkAssignments;

                SaveAndPrintViewModel.SelectedStartMonth = QuickStepSelectedStartMonth;
                SaveAndPrintViewModel.SelectedEndMonth = QuickStepSelectedEndMonth;
                SaveAndPrintViewModel.SendIndividually = true;

                QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.UpdatedPublicTalkAssignmentToAppointedBrothers);

                // EmailExecute runs on a thread-pool thread through Task.Run with the
                // EveryoneInReport filter. Awaiting it in this async void handler keeps the UI
                // thread free while it runs.
                await Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }

        public ICommand QuickStepSendVisitingSpeakerInvitationsToPublicTalkCoordinators
        {
            get
            {
                return new RelayCommand(QuickStepSendVisitingSpeakerInvitationsToPublicTalkCoordinatorsExecute);
            }
        }
        /// <summary>
        /// Follows the same month-range flow as the assignments handler, but uses the visiting
        /// speaker invitations report and the template for visiting speakers you will host, sent to
        /// everyone in that report.
        /// </summary>
        async void QuickStepSendVisitingSpeakerInvitationsToPublicTalkCoordinatorsExecute()
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.Months;

            QuickStepMonthsList.Clear();
            var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            while (date <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(12))
            {
                QuickStepMonthsList.Add(new Month() { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
                date = date.AddMonths(1);
            }

            QuickStepSelectedStartMonth = QuickStepMonthsList.FirstOrDefault();
            QuickStepSelectedEndMonth = QuickStepMonthsList.LastOrDefault();

            var view = new Views.MeViews.QuickStepOptionsView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            if (view.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.VisitingSpeakerInvitations;

                SaveAndPrintViewModel.SelectedStartMonth = QuickStepSelectedStartMonth;
                SaveAndPrintViewModel.SelectedEndMonth = QuickStepSelectedEndMonth;
                SaveAndPrintViewModel.SendIndividually = true;

                QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.VisitingPublicSpeakerWeWillBeHosting);

                await Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }

        public ICommand QuickStepSendConfirmationRequestsToPublicTalkCoordinators
        {
            get
            {
                return new RelayCommand(QuickStepSendConfirmationRequestsToPublicTalkCoordinatorsExecute);
            }
        }
        /// <summary>
        /// Emails, without any dialog, each person in the PublicSpeakerCongregation-filtered list
        /// whose congregation still has an unconfirmed local public talk today or later. The
        /// special filter is set before EmailToPersonsFilteredList is read.
        /// </summary>
        void QuickStepSendConfirmationRequestsToPublicTalkCoordinatorsExecute()
        {
            ResetEmailToFilters();

            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.PublicSpeakerCongregation;

            var personsToEmail = new List<Person>();
            foreach (var publicTalkCoordinator in EmailViewModel.EmailToPersonsFilteredList)
            {
                // A congregation with a local public talk next week and SpeakerConfirmed false is
                // included. If all its upcoming talks are confirmed, or only past ones are
                // unconfirmed, it is left out. Comparing Date.Date against DateTime.Now.Date
                // ignores the time of day.
                if (JWSchedulerDataObject.AssignmentsList.Any(x => x.Date.Date >= DateTime.Now.Date && x.Type == AssignmentTypes.LocalPublicTalk && x.PublicSpeakerCongregationID == publicTalkCoordinator.CongregationID && !x.SpeakerConfirmed))
                {
                    if (publicTalkCoordinator != null && !personsToEmail.Contains(publicTalkCoordinator))
                    {
                        personsToEmail.Add(publicTalkCoordinator);
                    }
                }
            }

            if (personsToEmail.Count > 0)
            {
                EmailViewModel.AddEmails(personsToEmail, EmailSendTypes.To);
            }

            // The template is loaded after recipients are added, and the email page opens even
            // when nobody qualifies.
            QuickStepLoadEmailTemplate((int)CategoryTypes.PublicTalks, (int)SpecificEmailMessageForPublicTalks.SpeakerAvailabilityConfirmationRequest);

            NavigateEmailExecute();
        }

        public ICommand QuickStepSendPublicTalkCoordinatorEmail
        {
            get
            {
                return new RelayCommand<string>(QuickStepSendPublicTalkCoordinatorEmailExecute);
            }
        }

        /// <summary>
        /// Opens an email to one neighbor congregation's coordinator; congregationID is matched as
        /// a string against the IDs in PublicSpeakerCongregationsList. An unknown ID does nothing
        /// beyond resetting filters. A known one opens the email page even when no matching person
        /// is found, and no template is loaded here.
        /// </summary>
        void QuickStepSendPublicTalkCoordinatorEmailExecute(string congregationID)
        {
            ResetEmailToFilters();
            var publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == congregationID);

            if (publicSpeakerCongregation != null)
            {
                EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.PublicSpeakerCongregation;

                // The first filtered person with that CongregationID is taken as the recipient.
                var person = EmailViewModel.EmailToPersonsFilteredList.FirstOrDefault(x => x.CongregationID == publicSpeakerCongregation.ID);

                if (person != null)
                {
                    EmailViewModel.AddEmails(new List<Person>() { person }, EmailSendTypes.To);
                }

                NavigateEmailExecute();
            }
        }

        /// <summary>
        /// Exposes the hospitality reminder; like the other properties, it wraps a parameterless
        /// execute method in a new RelayCommand on each read.
        /// </summary>
        public ICommand QuickStepSendPublicSpeakerHospitalityReminder
        {
            get
            {
                return new RelayCommand(QuickStepSendPublicSpeakerHospitalityReminderExecute);
            }
        }
    }
}
