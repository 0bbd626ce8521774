/*
 * Routes navigation and "quick step" commands for the main window, and hands most quick steps on
 * to the save-and-print and email view models. Every public ICommand getter here builds a new
 * RelayCommand around a private Execute method. Navigate-to-print handlers open the save-and-print
 * view, then set a category index and a report type. Dialog-based quick steps reset the email
 * filters and fill QuickStepMonthsList. They then show a modal QuickStepOptionsView bound to this
 * view model and, on accept, copy the choices into SaveAndPrintViewModel, load an email template
 * and run EmailExecute on a worker task. The other quick steps fill EmailViewModel directly and
 * switch to the email view, with IsProcessingQuickStep and the JWSchedulerDataObject filters as
 * shared state.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.Views.MeViews;
using MicroMvvm;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels
{
    partial class MainViewModel : ObservableObject
    {
        #region Variables and Methods
        /// <summary>
        /// Opens the save-and-print view first, then sets the category index before the report
        /// type, the same order every navigate-to-print handler here uses.
        /// </summary>
        private void NavigatePrintPublicWitnessingScheduleExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.FieldService;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicWitnessingSchedule;
        }
        /// <summary>
        /// A new RelayCommand is created on each read of the property, so separate bindings get
        /// separate command objects that all call the same handler.
        /// </summary>
        public ICommand NavigatePrintCOVisitSchedule
        {
            get
            {
                return new RelayCommand(NavigatePrintCOVisitScheduleExecute);

            }
        }
        /// <summary>
        /// Selects the save-and-print view and preselects the CO category with the visit schedule
        /// report.
        /// </summary>
        private void NavigatePrintCOVisitScheduleExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CircuitOverseerVisitSchedule;
        }
        public ICommand NavigatePrintCOReport
        {
            get
            {
                return new RelayCommand(NavigatePrintCOReportExecute);

            }
        }
        /// <summary>
        /// Same steps as the visit schedule handler, but the CO category is paired with the
        /// CircuitOverseerReport type.
        /// </summary>
        private void NavigatePrintCOReportExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CircuitOverseerReport;
        }
        public ICommand NavigatePrintDetailsOfHostShepherdingMeals
        {
            get
            {
                return new RelayCommand(NavigatePrintDetailsOfHostShepherdingMealsExecute);

            }
        }
        /// <summary>
        /// Preselects the CO category with the host, shepherding and meals details report.
        /// </summary>
        private void NavigatePrintDetailsOfHostShepherdingMealsExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CODetailsHostShepherdingMeals;
        }
        public ICommand NavigatePrintPublisherRecordsCO
        {
            get
            {
                return new RelayCommand(NavigatePrintPublisherRecordsCOExecute);

            }
        }
        /// <summary>
        /// Preselects the CO category with the S21 publisher cards report type.
        /// </summary>
        private void NavigatePrintPublisherRecordsCOExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.S21PublisherCardsForCO;
        }
        public ICommand NavigatePrintCOListScheduledFieldMinistry
        {
            get
            {
                return new RelayCommand(NavigatePrintCOListScheduledFieldMinistryExecute);

            }
        }
        /// <summary>
        /// Preselects the CO category with the scheduled field ministry list report.
        /// </summary>
        private void NavigatePrintCOListScheduledFieldMinistryExecute()
        {
            SelectSaveAndPrintViewExecute();
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.COListScheduledFieldMinistry;
        }
        public ICommand NavigateEmail
        {
            get
            {
                return new RelayCommand(NavigateEmailExecute);

            }
        }
        private void NavigateEmailExecute()
        {
            SelectEmailViewExecute();
        }
        /// <summary>
        /// Moves a finished report from the save-and-print view into the email view. It also clears
        /// IsProcessingQuickStep, which the dialog-based quick steps in this file set to true but
        /// never clear themselves after EmailExecute.
        /// </summary>
        private void NavigateEmailFromPrintExecute()
        {
            // The enum value is cast to the integer the email view model stores, and it is set
            // before AddQuickStepEmails gathers recipients.
            EmailViewModel.SelectedSpecialEmailFilter = (int)SaveAndPrintViewModel.EmailSpecialFilter;
            EmailViewModel.AddQuickStepEmails();
            // A report with no attachment still opens the email view, with recipients but nothing
            // attached.
            if (SaveAndPrintViewModel.Attachment != null)
            {
                EmailViewModel.AddEmailAttachments(SaveAndPrintViewModel.Attachment);
            }
            SelectEmailViewExecute();
            IsProcessingQuickStep = false;
        }
        public ICommand NavigateAppPersonsView
        {
            get
            {
                return new RelayCommand(NavigateAppPersonsViewExecute);
            }
        }
        private void NavigateAppPersonsViewExecute()
        {
            SelectAppPersonsViewExecute();
        }
        public ICommand NavigateWelcomeView
        {
            get
            {
                return new RelayCommand(NavigateWelcomeViewExecute);
            }
        }
        /// <summary>
        /// Refreshes FirstName and Email from the saved settings so the welcome view shows current
        /// values rather than ones cached earlier.
        /// </summary>
        private void NavigateWelcomeViewExecute()
        {
            FirstName = JWSchedulerDataObject.Settings.FirstName;
            Email = JWSchedulerDataObject.Settings.Email;

            SelectedViewModel = WelcomeViewModel;
            // The main view selector is set to CongregationView while the welcome view model is
            // the one displayed.
            SelectedMainView = MainViews.CongregationView;
        }
        #endregion
        #region Quick Steps

        public ICommand QuickStepSendWeeklyOverviewToAppointedBrothers
        {
            get
            {
                return new RelayCommand(QuickStepSendWeeklyOverviewToAppointedBrothersExecute);
            }
        }
        /// <summary>
        /// Weekly overview quick step: offers a month and its weeks in the dialog, then emails the
        /// overview to the appointed-brothers recipient filter.
        /// </summary>
        private async void QuickStepSendWeeklyOverviewToAppointedBrothersExecute()
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.Weeks;
            QuickStepMonthsList.Clear();
            // This initial value is overwritten at once by the loop initialiser.
            DateTime dateLoop = DateTime.Now;
            // Walks backwards from the first of the month four months ahead down to the first of
            // last month. For March this yields July, June, May, April, March, February: six
            // entries, newest first.
            for (dateLoop = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(4); dateLoop >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1); dateLoop = dateLoop.AddMonths(-1))
            {
                QuickStepMonthsList.Add(new Month { Date = dateLoop, Number = dateLoop.Month, Name = dateLoop.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
            }
            // Only the month number is compared, which is enough because six consecutive months
            // never repeat a number; this picks the current month.
            QuickStepSelectedMonth = QuickStepMonthsList.Where(x => x.Number == DateTime.Now.Month).FirstOrDefault();

            // The dialog is owned by the main window and binds straight to this view model's quick
            // step properties. ShowDialog blocks until it closes and returns true only when
            // accepted.
            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                // With no week ticked, the method returns before IsProcessingQuickStep is raised,
                // so nothing is sent.
                if (QuickStepWeeks.Count(x => x.IsSelected == true) == 0)
                {
                    return;
                }
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.WeeklyOverview;
                SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
                SaveAndPrintViewModel.Weeks.Clear();
                // Every week is copied, ticked or not; the IsSelected flag on each object carries
                // the user's choice into the report.
                foreach (var quickStepWeek in QuickStepWeeks)
                {
                    SaveAndPrintViewModel.Weeks.Add(quickStepWeek);
                }
                QuickStepLoadEmailTemplate((int)CategoryTypes.Meetings, (int)MeetingTypes.Subtype1);

                // These filters are set after ResetEmailToFilters ran at the start, so they
                // replace the reset values for this send only.
                JWSchedulerDataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.AppointedBrothers_SP;
                JWSchedulerDataObject.SelectedEmailToAssignFilter = (int)EmailToAssignFilterTypes.Person_TO;

                // EmailExecute runs on a thread-pool task to keep the UI responsive; the await
                // then resumes on the UI thread.
                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.Everyone));
            }
        }
        public ICommand QuickStepSendPublicWitnessingSchedule
        {
            get
            {
                return new RelayCommand(QuickStepSendPublicWitnessingScheduleExecute);
            }
        }
        /// <summary>
        /// Public witnessing quick step: same dialog flow as the weekly overview, but the whole
        /// congregation is the recipient filter and an empty week selection is not rejected.
        /// </summary>
        private async void QuickStepSendPublicWitnessingScheduleExecute()
        {
            ResetEmailToFilters();
            QuickStepOption = QuickStepOptions.Weeks;
            QuickStepMonthsList.Clear();
            DateTime dateLoop = DateTime.Now;
            // Covers two months ahead down to last month. For March: May, April, March, February,
            // four entries newest first.
            for (dateLoop = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(2); dateLoop >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1); dateLoop = dateLoop.AddMonths(-1))
            {
                QuickStepMonthsList.Add(new Month { Date = dateLoop, Number = dateLoop.Month, Name = dateLoop.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
            }
            QuickStepSelectedMonth = QuickStepMonthsList.Where(x => x.Number == DateTime.Now.Month).FirstOrDefault();

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                JWSchedulerDataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.Congregation;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicWitnessingSchedule;
                SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
                SaveAndPrintViewModel.Weeks.Clear();
                foreach (var quickStepWeek in QuickStepWeeks)
                {
                    SaveAndPrintViewModel.Weeks.Add(quickStepWeek);
                }
                // One combined message is sent instead of one message per recipient.
                SaveAndPrintViewModel.SendIndividually = false;
                QuickStepLoadEmailTemplate((int)CategoryTypes.Meetings, (int)MeetingTypes.Subtype2);

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.Everyone));
            }
        }
        public ICommand QuickStepSendCongregationDutyScheduleToThoseWithDuties
        {
            get
            {
                return new RelayCommand(QuickStepSendCongregationDutyScheduleToThoseWithDutiesExecute);
            }
        }
        /// <summary>
        /// Duties schedule quick step: the user picks a start and end month, and the report goes to
        /// everyone who appears in it.
        /// </summary>
        private async void QuickStepSendCongregationDutyScheduleToThoseWithDutiesExecute()
        {
            ResetEmailToFilters();
            QuickStepOption = QuickStepOptions.DutiesSchedule;
            QuickStepMonthsList.Clear();
            DateTime dateLoop = DateTime.Now;
            // Counts forwards from the current month to three months ahead. For March: March,
            // April, May, June.
            for (dateLoop = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); dateLoop <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(3); dateLoop = dateLoop.AddMonths(1))
            {
                QuickStepMonthsList.Add(new Month { Date = dateLoop, Number = dateLoop.Month, Name = dateLoop.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
            }
            // The range defaults to the whole list: the current month as start and the month three
            // ahead as end.
            QuickStepSelectedStartMonth = QuickStepMonthsList.FirstOrDefault();
            QuickStepSelectedEndMonth = QuickStepMonthsList.LastOrDefault();

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.DutiesSchedule;
                SaveAndPrintViewModel.SelectedStartMonth = QuickStepSelectedStartMonth;
                SaveAndPrintViewModel.SelectedEndMonth = QuickStepSelectedEndMonth;
                QuickStepLoadEmailTemplate((int)CategoryTypes.Meetings, (int)MeetingTypes.Subtype2);

                // EveryoneInReport limits recipients to people named in the generated schedule,
                // unlike the Everyone filter used by the weekly quick steps.
                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }
        public ICommand QuickStepSendCleaningAndGardenCareSchedule
        {
            get
            {
                return new RelayCommand(QuickStepSendCleaningAndGardenCareScheduleExecute);
            }
        }
        /// <summary>
        /// Cleaning and garden care quick step: the same month-range flow as the duties schedule,
        /// with the cleaning report type and its own option value.
        /// </summary>
        private async void QuickStepSendCleaningAndGardenCareScheduleExecute()
        {
            ResetEmailToFilters();
            QuickStepOption = QuickStepOptions.CleaningGardenCareSchedule;
            QuickStepMonthsList.Clear();
            DateTime dateLoop = DateTime.Now;
            for (dateLoop = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); dateLoop <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(3); dateLoop = dateLoop.AddMonths(1))
            {
                QuickStepMonthsList.Add(new Month { Date = dateLoop, Number = dateLoop.Month, Name = dateLoop.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
            }
            QuickStepSelectedStartMonth = QuickStepMonthsList.FirstOrDefault();
            QuickStepSelectedEndMonth = QuickStepMonthsList.LastOrDefault();

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.CleaningSchedule;
                SaveAndPrintViewModel.SelectedStartMonth = QuickStepSelectedStartMonth;
                SaveAndPrintViewModel.SelectedEndMonth = QuickStepSelectedEndMonth;
                QuickStepLoadEmailTemplate((int)CategoryTypes.Meetings, (int)MeetingTypes.Subtype2);

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }
        public ICommand QuickStepPersonsViewNewPerson
        {
            get
            {
                return new RelayCommand(QuickStepPersonsViewNewPersonExecute);
            }
        }
        /// <summary>
        /// The information view is selected before the persons view, and AddPersonExecute runs only
        /// after both switches have been made.
        /// </summary>
        private void QuickStepPersonsViewNewPersonExecute()
        {
            SelectPersonsInformationViewExecute();
            SelectPersonsViewExecute();
            PersonsViewModel.AddPersonExecute();
        }
        public ICommand QuickStepSendGroupEmergencyContactListToGroupOverseers
        {
            get
            {
                return new RelayCommand(QuickStepSendGroupEmergencyContactListToGroupOverseersExecute);
            }
        }
        /// <summary>
        /// Group emergency contact list quick step. The report type is set before the dialog opens,
        /// so it stays changed even if the dialog is cancelled.
        /// </summary>
        private async void QuickStepSendGroupEmergencyContactListToGroupOverseersExecute()
        {
            ResetEmailToFilters();

            SaveAndPrintViewModel.SelectedReportType = ReportTypes.EmergencyContactList;

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                // The report is grouped by family, split per field service group, and sent as
                // separate messages.
                SaveAndPrintViewModel.GroupByFamily = true;
                SaveAndPrintViewModel.SeparateByGroup = true;
                SaveAndPrintViewModel.SendIndividually = true;

                // Both selection lists are cleared, then every person in PersonsListHere is added
                // to SelectedPersonsToPrint; SelectedPersonObjects is left empty.
                SaveAndPrintViewModel.SelectedPersonObjects.Clear();
                SaveAndPrintViewModel.SelectedPersonsToPrint.Clear();
                foreach (var person in JWSchedulerDataObject.PersonsListHere)
                {
                    SaveAndPrintViewModel.SelectedPersonsToPrint.Add(person);
                }
                QuickStepLoadEmailTemplate((int)CategoryTypes.Persons, (int)PersonTypes.Subtype1);

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }
        public ICommand QuickStepSendCongregationEmergencyContactListToAllElders
        {
            get
            {
                return new RelayCommand(QuickStepSendCongregationEmergencyContactListToAllEldersExecute);
            }
        }
        /// <summary>
        /// Congregation emergency contact list quick step: the dialog chooses between the condensed
        /// and the full report, and the result goes to elders.
        /// </summary>
        private async void QuickStepSendCongregationEmergencyContactListToAllEldersExecute()
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.EmergencyContactListCondensed;

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                // SendIndividually is set to false only in the full-list branch; the condensed
                // branch keeps whatever value was set before.
                if (QuickStepEmergencyContactListCondensed)
                {
                    SaveAndPrintViewModel.SelectedReportType = ReportTypes.EmergencyContactListCondensed;
                }
                else
                {
                    SaveAndPrintViewModel.SelectedReportType = ReportTypes.EmergencyContactList;
                    SaveAndPrintViewModel.SendIndividually = false;
                }
                SaveAndPrintViewModel.GroupByFamily = true;
                SaveAndPrintViewModel.SeparateByGroup = false;

                SaveAndPrintViewModel.SelectedPersonObjects.Clear();
                SaveAndPrintViewModel.SelectedPersonsToPrint.Clear();
                foreach (var person in JWSchedulerDataObject.PersonsListHere)
                {
                    SaveAndPrintViewModel.SelectedPersonsToPrint.Add(person);
                }
                QuickStepLoadEmailTemplate((int)CategoryTypes.Persons, (int)PersonTypes.Subtype2);

                // The persons filter admits everyone, and the Elders special filter passed to
                // EmailExecute narrows the recipients.
                JWSchedulerDataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.Everyone;

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.Elders));
            }
        }
        public ICommand QuickStepSendMissingInformationOrEmergencyContactsToGroupOverseers
        {
            get
            {
                return new RelayCommand(QuickStepSendMissingInformationOrEmergencyContactsToGroupOverseersExecute);
            }
        }
        /// <summary>
        /// Runs without a dialog or worker task. The template and persons filter are set first so
        /// that AddQuickStepEmails collects recipients under them, and then the email view opens.
        /// </summary>
        private void QuickStepSendMissingInformationOrEmergencyContactsToGroupOverseersExecute()
        {
            ResetEmailToFilters();

            QuickStepLoadEmailTemplate((int)CategoryTypes.Persons, (int)PersonTypes.Subtype4);

            JWSchedulerDataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.WhereMissingInformationOrEmergencyContacts;
            EmailViewModel.AddQuickStepEmails();

            NavigateEmailExecute();
        }
        public ICommand QuickStepSendPublishersFieldServiceGroup
        {
            get
            {
                return new RelayCommand(QuickStepSendPublishersFieldServiceGroupExecute);
            }
        }
        /// <summary>
        /// Addresses the message To every person in PersonsListHere whose Privilege is anything
        /// other than No, then opens the email view.
        /// </summary>
        private void QuickStepSendPublishersFieldServiceGroupExecute()
        {
            ResetEmailToFilters();

            QuickStepLoadEmailTemplate((int)CategoryTypes.Persons, (int)PersonTypes.Subtype6);

            EmailViewModel.AddEmails(JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No).ToList(), EmailSendTypes.To);

            // The flag is cleared although this path never raises it, so the window leaves any
            // busy state before the email view shows.
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
        public ICommand QuickStepSendPersonvCard
        {
            get
            {
                return new RelayCommand<Person>(QuickStepSendPersonvCardExecute);
            }
        }
        /// <summary>
        /// Raises the busy flag, builds the vCard email on a worker task, and clears the flag after
        /// the await before opening the email view.
        /// </summary>
        private async void QuickStepSendPersonvCardExecute(Person person)
        {
            ResetEmailToFilters();
            IsProcessingQuickStep = true;
            await System.Threading.Tasks.Task.Run(() => ProcessSendPersonvCard(person));
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
        /// <summary>
        /// Writes the person's vCard to the attachments folder as DisplayName plus ".vcf".
        /// File.WriteAllText replaces an existing file of the same name.
        /// </summary>
        private void ProcessSendPersonvCard(Person person)
        {
            var personvCard = HelperMethods.GetPersonvCard(person);
            string filePath = ProgramConstants.ATTACHMENTS_FOLDER + person.DisplayName + ".vcf";
            System.IO.File.WriteAllText(filePath, personvCard);

            // Existing recipients and attachments are cleared first, so the message carries only
            // this card.
            EmailViewModel.ClearExistingEmails();
            QuickStepLoadEmailTemplate((int)CategoryTypes.Persons, (int)PersonTypes.Subtype5);
            // The name is prefixed after the template loads, so it goes in front of the template
            // subject. A template subject "Contact" for person "X" becomes "X Contact".
            EmailViewModel.SubjectText = person.DisplayName + " " + EmailViewModel.SubjectText;
            EmailViewModel.AddEmailAttachments(new EmailAttachment { Name = Path.GetFileName(filePath), FilePath = filePath });
        }
        public ICommand QuickStepSendMissingReportsListToGroupOverseers
        {
            get
            {
                return new RelayCommand(QuickStepSendMissingReportsListToGroupOverseersExecute);
            }
        }
        /// <summary>
        /// Missing reports quick step: after the dialog, sends the report as separate messages to
        /// those it names.
        /// </summary>
        private async void QuickStepSendMissingReportsListToGroupOverseersExecute()
        {
            ResetEmailToFilters();

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.MissingReports;
                SaveAndPrintViewModel.SendIndividually = true;
                QuickStepLoadEmailTemplate((int)CategoryTypes.PublisherReporting, (int)PublisherReportingTypes.Subtype1);

                // Uses the missing-information persons filter, together with the EveryoneInReport
                // special filter passed below.
                JWSchedulerDataObject.SelectedEmailToPersonsFilter = (int)EmailToPersonsFilterTypes.WhereMissingInformationOrEmergencyContacts;

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }
        public ICommand QuickStepSendPublishersReportNotReceivedReminders
        {
            get
            {
                return new RelayCommand(QuickStepSendPublishersReportNotReceivedRemindersExecute);
            }
        }
        /// <summary>
        /// Runs synchronously, so the busy flag is raised and cleared within this one call before
        /// the email view opens.
        /// </summary>
        private void QuickStepSendPublishersReportNotReceivedRemindersExecute()
        {
            ResetEmailToFilters();
            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.PublisherReporting, (int)PublisherReportingTypes.Subtype2);
            // Integer form of the months-reports-not-received filter, set before
            // AddQuickStepEmails so the recipient list follows it.
            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.MonthsReportsNotReceived;
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
        public ICommand QuickStepSendFieldServiceGroupReportNotReceivedReminders
        {
            get
            {
                return new RelayCommand(QuickStepSendFieldServiceGroupReportNotReceivedRemindersExecute);
            }
        }
        /// <summary>
        /// Same as the publisher reminders, but first narrows the selected group to the field
        /// service group of the person linked to these settings.
        /// </summary>
        private void QuickStepSendFieldServiceGroupReportNotReceivedRemindersExecute()
        {
            ResetEmailToFilters();
            IsProcessingQuickStep = true;

            QuickStepLoadEmailTemplate((int)CategoryTypes.PublisherReporting, (int)PublisherReportingTypes.Subtype2);

            EmailViewModel.SelectedSpecialEmailFilter = (int)EmailSpecialFilterTypes.MonthsReportsNotReceived;

            // Finds the settings' own person by SharedPersonID. When no match exists, the group
            // selection keeps its previous value.
            var me = JWSchedulerDataObject.PersonsList.Where(x => x.PersonID == JWSchedulerDataObject.Settings.SharedPersonID).FirstOrDefault();
            if (me != null)
            {
                // FindIndex returns -1 when the group is absent from the list that includes "All",
                // and that value is never written to SelectedGroupIndex.
                var selectedGroupIndex = JWSchedulerDataObject.FieldServiceGroupsListWithAll.FindIndex(x => x.ID == me.FieldServiceGroupID);
                if (selectedGroupIndex >= 0)
                {
                    JWSchedulerDataObject.SelectedGroupIndex = selectedGroupIndex;
                }
            }
            // Called after the group index is set so that the gathered recipients reflect that
            // group.
            EmailViewModel.AddQuickStepEmails();

            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
        public ICommand QuickStepSendFieldServiceCollectionToGroupOverseers
        {
            get
            {
                return new RelayCommand(QuickStepSendFieldServiceCollectionToGroupOverseersExecute);
            }
        }
        /// <summary>
        /// Group report collection quick step: the user picks one recent month, and each person
        /// named in the report gets their own message.
        /// </summary>
        private async void QuickStepSendFieldServiceCollectionToGroupOverseersExecute()
        {
            ResetEmailToFilters();

            QuickStepOption = QuickStepOptions.FieldServiceReportCollection;
            QuickStepMonthsList.Clear();
            DateTime dateLoop = DateTime.Now;
            // Counts backwards from the current month to six months ago, giving seven entries. For
            // March: March back to September, current month first.
            for (dateLoop = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); dateLoop >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-6); dateLoop = dateLoop.AddMonths(-1))
            {
                QuickStepMonthsList.Add(new Month { Date = dateLoop, Number = dateLoop.Month, Name = dateLoop.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
            }
            // With seven entries this check passes, and the first entry, the current month,
            // becomes the default selection.
            if (QuickStepMonthsList.Count > 1)
            {
                QuickStepSelectedMonth = QuickStepMonthsList.FirstOrDefault();
            }

            var window = new QuickStepOptionsView { Owner = Application.Current.MainWindow, DataContext = this };
            if (window.ShowDialog() == true)
            {
                IsProcessingQuickStep = true;

                SaveAndPrintViewModel.SelectedReportType = ReportTypes.GroupFieldServiceReportsCollection;
                SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
                // Each recipient gets a separate message rather than one shared email.
                SaveAndPrintViewModel.SendIndividually = true;
                QuickStepLoadEmailTemplate((int)CategoryTypes.PublisherReporting, (int)PublisherReportingTypes.Subtype3);

                await System.Threading.Tasks.Task.Run(() => SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport));
            }
        }
        /// <summary>
        /// Like the other getters, returns a new RelayCommand on each read.
        /// </summary>
        public ICommand QuickStepSendGroupFieldServiceSummaryToGroupOverseers
        {
            get
            {
                return new RelayCommand(QuickStepSendGroupFieldServiceSummaryToGroupOverseersExecute);
            }
        }
        #endregion
    }
}
