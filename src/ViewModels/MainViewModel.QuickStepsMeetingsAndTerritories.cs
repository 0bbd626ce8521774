/*
 * Quick-step commands that turn a single click into a prepared report email or reminder batch.
 * Most steps first call ResetEmailToFilters, then fill the shared QuickStepMonthsList and the
 * selected month or months, and show QuickStepOptionsView modally with this view model as its
 * DataContext. Report steps then configure SaveAndPrintViewModel and run its EmailExecute on a
 * thread-pool thread. Reminder steps instead pick a special filter on EmailViewModel, queue
 * messages with AddQuickStepEmails and navigate to the email view. In both paths
 * QuickStepLoadEmailTemplate runs before the send or queueing call, so the chosen template is
 * already loaded when the messages are built.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.Views.MeViews;
using JW_Scheduler.Views.OtherViews;
using JW_Scheduler.Views.ScheduleViews;
using MicroMvvm;
using Spire.Additions.WPF;

namespace JW_Scheduler.ViewModels;

internal partial class MainViewModel : ObservableObject
{
    #region Quick Step From Workspace

    /// <summary>
    /// Fills the list with the six months before the current one, newest first. The loop starts one
    /// month back and stops after six months back, so when the current month is March the entries
    /// run from February back to the previous September. After the dialog it emails a one-month
    /// publisher summary, split by group, to the people in the report.
    /// </summary>
    async void QuickStepSendGroupFieldServiceSummaryToGroupOverseersExecute()
    {
        ResetEmailToFilters();

        // Set before the dialog opens, so the value is already in place when the dialog binds to
        // this view model.
        QuickStepOption = QuickStepOptions.Month;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
             date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-6);
             date = date.AddMonths(-1)) QuickStepMonthsList.Add(new Month
            { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        // The loop always adds exactly six entries, so First cannot find an empty list and
        // preselects last month.
        QuickStepSelectedMonth = QuickStepMonthsList.First();
        // ShowDialog returns a nullable bool, and only true continues. On cancel or close nothing
        // else runs, apart from the filter reset and the month list refill above.
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublishersFieldServiceSummary;
            // Start and end get the same month, so the summary covers exactly one month.
            SaveAndPrintViewModel.SelectedStartMonth = SaveAndPrintViewModel.SelectedEndMonth =
                QuickStepSelectedMonth;
            SaveAndPrintViewModel.SeparateByGroup = true;
            SaveAndPrintViewModel.SendIndividually = true;
            // Both selections are cleared first, and then every active person is added, so the
            // report is built from the full active list rather than an earlier selection.
            SaveAndPrintViewModel.SelectedPersonObjects.Clear();
            SaveAndPrintViewModel.SelectedPersonsToPrint.Clear();
            foreach (var publisher in JWSchedulerDataObject.PersonsListActive)
                SaveAndPrintViewModel.SelectedPersonsToPrint.Add(publisher);
            // The template is loaded before the background send so that EmailExecute uses it.
            QuickStepLoadEmailTemplate(4, 5);
            // EmailExecute runs off the UI thread, and the await resumes on the UI context
            // afterwards. Because the method is async void, an exception from the send is rethrown
            // on that context rather than returned to a caller.
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
            });
        }
    }

    /// <summary>
    /// The expression-bodied property builds a new RelayCommand each time it is read.
    /// </summary>
    public ICommand QuickStepSendCongregationFieldServiceSummaryToAllElders =>
        new RelayCommand(QuickStepSendCongregationFieldServiceSummaryToAllEldersExecute);

    /// <summary>
    /// Uses the same six-month list as the group summary. It sends one congregation-wide summary
    /// with graphs. Recipients come from SelectedEmailToPersonsFilter and the Everyone special
    /// filter, not from the people who appear in the report.
    /// </summary>
    async void QuickStepSendCongregationFieldServiceSummaryToAllEldersExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Month;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
             date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-6);
             date = date.AddMonths(-1)) QuickStepMonthsList.Add(new Month
                { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        QuickStepSelectedMonth = QuickStepMonthsList.First();
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CongregationFieldServiceSummary;
            SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
            SaveAndPrintViewModel.IncludeGraphs = true;
            QuickStepLoadEmailTemplate(4, 6);
            // The person filter is set after the template load and just before EmailExecute reads
            // it.
            JWSchedulerDataObject.SelectedEmailToPersonsFilter = 8;
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.Everyone);
            });
        }
    }

    public ICommand QuickStepCreateServiceOverseerVisitEvent =>
        new RelayCommand(QuickStepCreateServiceOverseerVisitEventExecute);

    /// <summary>
    /// Creates a new event of type ServiceOverseerVisit. It stores the event with
    /// AddUpdateCongregationEvent(…, false), selects it in CongregationEventsViewModel and switches
    /// to the events view so the user can fill in the details. No email is involved.
    /// </summary>
    void QuickStepCreateServiceOverseerVisitEventExecute()
    {
        // The guard is needed because the event below takes its group from FirstOrDefault with a
        // null-forgiving operator, and that would throw on an empty list.
        if (JWSchedulerDataObject.FieldServiceGroupsList.Count == 0)
        {
            new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.NoGroupsMessage)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();
            return;
        }

        // The ID comes from CongregationEventsNextID, and the event starts attached to the first
        // field service group.
        var congregationEvent = new CongregationEvent
        {
            ID = JWSchedulerDataObject.CongregationEventsNextID(),
            Type = EventTypes.ServiceOverseerVisit,
            Name = JWSchedulerDataObject.CongregationLanguageUI.ServiceOverseerVisit,
            FieldServiceGroupID = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault()!.ID
        };
        JWSchedulerDataObject.AddUpdateCongregationEvent(congregationEvent, false);
        // The event is selected before the view switch so the view opens on the new event.
        CongregationEventsViewModel.SelectedCongregationEvent = congregationEvent;
        SelectCongregationEventsViewExecute(false);
    }

    public ICommand QuickStepSendChairmanOutlinesToChairmen =>
        new RelayCommand(QuickStepSendChairmanOutlinesToChairmenExecute);

    /// <summary>
    /// Lists months from four ahead down to one back, six entries newest first. With June as the
    /// current month that is October down to May. Six consecutive months never repeat a month
    /// number, so matching on Number finds exactly the current month.
    /// </summary>
    async void QuickStepSendChairmanOutlinesToChairmenExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Weeks;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(4);
             date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
             date = date.AddMonths(-1)) QuickStepMonthsList.Add(new Month
                { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        QuickStepSelectedMonth = QuickStepMonthsList.Where(x => x.Number == DateTime.Now.Month).FirstOrDefault();
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            // Even after OK, nothing is sent and IsProcessingQuickStep stays unset when no week is
            // ticked.
            if (QuickStepWeeks.Count(x => x.IsSelected) == 0) return;
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.ChairmanOutline;
            SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
            SaveAndPrintViewModel.Weeks.Clear();
            // Every week is copied, selected or not, so the IsSelected flags travel with the weeks
            // into SaveAndPrintViewModel.
            foreach (var week in QuickStepWeeks)
                SaveAndPrintViewModel.Weeks.Add(week);
            SaveAndPrintViewModel.SendIndividually = true;
            // Of the steps shown here, this is the only one that clears previously queued emails
            // before sending.
            EmailViewModel.ClearExistingEmails();
            QuickStepLoadEmailTemplate(2, 1);
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
            });
        }
    }


    public ICommand QuickStepSendAssignmentSlipsToStudents =>
        new RelayCommand(QuickStepSendAssignmentSlipsToStudentsExecute);

    /// <summary>
    /// Uses the same six-month window and week selection as the chairman outlines step. It emails
    /// assignment slips individually to the people in the report.
    /// </summary>
    async void QuickStepSendAssignmentSlipsToStudentsExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.AssignmentSlips;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(4);
             date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
             date = date.AddMonths(-1)) QuickStepMonthsList.Add(new Month
                { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        QuickStepSelectedMonth = QuickStepMonthsList.Where(x => x.Number == DateTime.Now.Month).FirstOrDefault();
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            if (QuickStepWeeks.Count(x => x.IsSelected) == 0) return;
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.AssignmentSlips;
            SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
            SaveAndPrintViewModel.Weeks.Clear();
            foreach (var week in QuickStepWeeks)
                SaveAndPrintViewModel.Weeks.Add(week);
            SaveAndPrintViewModel.SendIndividually = true;
            // The template is looked up by its exact name. If no template has that name,
            // FirstOrDefault yields null and that null is assigned.
            SaveAndPrintViewModel.SelectedTemplate =
                JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Name == "S-89 (1 per page)");
            QuickStepLoadEmailTemplate(2, 2);
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
            });
        }
    }

    public ICommand QuickStepSendSchoolWorksheetsToChairmenAndAuxiliaryCounselors =>
        new RelayCommand(QuickStepSendSchoolWorksheetsToChairmenAndAuxiliaryCounselorsExecute);

    /// <summary>
    /// Uses the same month and week flow as the outlines step. It emails school worksheets
    /// individually to the people in the report with template pair (2, 3).
    /// </summary>
    async void QuickStepSendSchoolWorksheetsToChairmenAndAuxiliaryCounselorsExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Weeks;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(4);
             date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
             date = date.AddMonths(-1)) QuickStepMonthsList.Add(new Month
                { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        QuickStepSelectedMonth = QuickStepMonthsList.Where(x => x.Number == DateTime.Now.Month).FirstOrDefault();
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            if (QuickStepWeeks.Count(x => x.IsSelected) == 0) return;
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.SchoolWorksheets;
            SaveAndPrintViewModel.SelectedMonth = QuickStepSelectedMonth;
            SaveAndPrintViewModel.Weeks.Clear();
            foreach (var week in QuickStepWeeks)
                SaveAndPrintViewModel.Weeks.Add(week);
            SaveAndPrintViewModel.SendIndividually = true;
            QuickStepLoadEmailTemplate(2, 3);
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
            });
        }
    }

    public ICommand QuickStepSendAssignedTerritoriesToGroupOverseers =>
        new RelayCommand(QuickStepSendAssignedTerritoriesToGroupOverseersExecute);

    /// <summary>
    /// No dialog is shown. It sends the assigned-territories report individually to the people in
    /// it, but only if at least one territory has an assigned date.
    /// </summary>
    async void QuickStepSendAssignedTerritoriesToGroupOverseersExecute()
    {
        ResetEmailToFilters();

        // A territory counts as assigned when GetTerritoryDateAssigned(id, true) returns non-null.
        // The count has to be non-zero to continue.
        if (JWSchedulerDataObject.TerritoriesList.Count(x => JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) is not null) ==
            0)
        {
            // Dispatcher.Invoke runs the error dialog synchronously on the UI thread. The method
            // then returns before IsProcessingQuickStep is set.
            Application.Current.Dispatcher.Invoke(() =>
            {
                new CustomErrorSmallView("No Assigned Territories")
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
            });
            return;
        }

        IsProcessingQuickStep = true;
        SaveAndPrintViewModel.SelectedReportType = ReportTypes.TerritoriesAssigned;
        SaveAndPrintViewModel.SendIndividually = true;
        QuickStepLoadEmailTemplate(5, 1);
        await Task.Run(() =>
        {
            SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
        });
    }

    public ICommand QuickStepSendOverdueTerritoriesReminder =>
        new RelayCommand(QuickStepSendOverdueTerritoriesReminderExecute);

    /// <summary>
    /// Builds no report and runs nothing in the background. It loads template (5, 2), queues the
    /// messages selected by special filter 9, and opens the email view so they can be reviewed
    /// before sending.
    /// </summary>
    void QuickStepSendOverdueTerritoriesReminderExecute()
    {
        ResetEmailToFilters();

        QuickStepLoadEmailTemplate(5, 2);
        EmailViewModel.SelectedSpecialEmailFilter = 9;
        EmailViewModel.AddQuickStepEmails();
        NavigateEmailExecute();
    }

    public ICommand QuickStepSendTerritoryCoverageToAllElders =>
        new RelayCommand(QuickStepSendTerritoryCoverageToAllEldersExecute);

    /// <summary>
    /// Runs with no dialog. It sends the territory coverage report with graphs, using person filter
    /// 8 and the Everyone special filter, in the same way as the congregation summary step.
    /// </summary>
    async void QuickStepSendTerritoryCoverageToAllEldersExecute()
    {
        ResetEmailToFilters();

        IsProcessingQuickStep = true;
        SaveAndPrintViewModel.SelectedReportType = ReportTypes.TerritoryCoverage;
        SaveAndPrintViewModel.IncludeGraphs = true;
        QuickStepLoadEmailTemplate(5, 3);
        JWSchedulerDataObject.SelectedEmailToPersonsFilter = 8;
        await Task.Run(() =>
        {
            SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.Everyone);
        });
    }

    public ICommand QuickStepSendLifeAndMinistryMeetingAssignmentReminders =>
        new RelayCommand(QuickStepSendLifeAndMinistryMeetingAssignmentRemindersExecute);

    /// <summary>
    /// The reminder type chosen in the dialog picks both the template and the special filter. For
    /// example, type 1 loads template (1, 2) and filter 3. Any value other than 0, 1 or 2 changes
    /// neither, so AddQuickStepEmails uses whatever template and filter were already set.
    /// </summary>
    void QuickStepSendLifeAndMinistryMeetingAssignmentRemindersExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.CLMReminders;
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            // AddQuickStepEmails runs synchronously here, so the processing flag only brackets
            // that call.
            IsProcessingQuickStep = true;
            if (QuickStepSelectedQuickStepCLMReminderType == 0)
            {
                QuickStepLoadEmailTemplate(1, 1);
                EmailViewModel.SelectedSpecialEmailFilter = 2;
            }
            else if (QuickStepSelectedQuickStepCLMReminderType == 1)
            {
                QuickStepLoadEmailTemplate(1, 2);
                EmailViewModel.SelectedSpecialEmailFilter = 3;
            }
            else if (QuickStepSelectedQuickStepCLMReminderType == 2)
            {
                QuickStepLoadEmailTemplate(1, 3);
                EmailViewModel.SelectedSpecialEmailFilter = 4;
            }

            EmailViewModel.AddQuickStepEmails();
            // The flag is cleared before navigating, because no background work remains for this
            // step.
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
    }

    public ICommand QuickStepSendWeekendMeetingAssignmentReminders =>
        new RelayCommand(QuickStepSendWeekendMeetingAssignmentRemindersExecute);

    /// <summary>
    /// Uses the Period option of the dialog, then queues messages with template (1, 4) and special
    /// filter 5, and opens the email view.
    /// </summary>
    void QuickStepSendWeekendMeetingAssignmentRemindersExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Period;
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            QuickStepLoadEmailTemplate(1, 4);
            EmailViewModel.SelectedSpecialEmailFilter = 5;
            EmailViewModel.AddQuickStepEmails();
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
    }

    public ICommand QuickStepSendFieldServiceAssignmentReminders =>
        new RelayCommand(QuickStepSendFieldServiceAssignmentRemindersExecute);

    /// <summary>
    /// Before applying special filter 6, it zeroes both the person filter and the assignment
    /// filter, so that this batch is selected by the special filter alone.
    /// </summary>
    void QuickStepSendFieldServiceAssignmentRemindersExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Period;
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            QuickStepLoadEmailTemplate(1, 5);
            JWSchedulerDataObject.SelectedEmailToPersonsFilter = 0;
            JWSchedulerDataObject.SelectedEmailToAssignFilter = 0;
            EmailViewModel.SelectedSpecialEmailFilter = 6;
            EmailViewModel.AddQuickStepEmails();
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
    }

    public ICommand QuickStepSendCongregationDutiesReminders =>
        new RelayCommand(QuickStepSendCongregationDutiesRemindersExecute);

    /// <summary>
    /// Follows the same period-dialog pattern as the other reminders, with template (1, 6) and
    /// special filter 7.
    /// </summary>
    void QuickStepSendCongregationDutiesRemindersExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Period;
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            QuickStepLoadEmailTemplate(1, 6);
            EmailViewModel.SelectedSpecialEmailFilter = 7;
            EmailViewModel.AddQuickStepEmails();
            IsProcessingQuickStep = false;
            NavigateEmailExecute();
        }
    }

    public ICommand QuickStepSendUpcomingMaintenanceTasks =>
        new RelayCommand(QuickStepSendUpcomingMaintenanceTasksExecute);

    /// <summary>
    /// Lists months ascending from the current month through six months ahead, seven entries in
    /// all. With January as the current month that is January to July. The range defaults to the
    /// whole list, from first to last entry, and the maintenance-duties-by-person report over that
    /// range is emailed individually.
    /// </summary>
    async void QuickStepSendUpcomingMaintenanceTasksExecute()
    {
        ResetEmailToFilters();

        QuickStepOption = QuickStepOptions.Months;
        QuickStepMonthsList.Clear();
        for (var date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
             date <= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(6);
             date = date.AddMonths(1)) QuickStepMonthsList.Add(new Month
                { Date = date, Number = date.Month, Name = date.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) });
        // FirstOrDefault and LastOrDefault cannot return null here, because the loop always adds
        // seven entries.
        QuickStepSelectedStartMonth = QuickStepMonthsList.FirstOrDefault();
        QuickStepSelectedEndMonth = QuickStepMonthsList.LastOrDefault();
        if (new QuickStepOptionsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog() ==
            true)
        {
            IsProcessingQuickStep = true;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.MaintenanceDutiesByPerson;
            SaveAndPrintViewModel.SelectedStartMonth = QuickStepSelectedStartMonth;
            SaveAndPrintViewModel.SelectedEndMonth = QuickStepSelectedEndMonth;
            SaveAndPrintViewModel.SendIndividually = true;
            QuickStepLoadEmailTemplate(1, 8);
            await Task.Run(() =>
            {
                SaveAndPrintViewModel.EmailExecute(EmailSpecialFilterTypes.EveryoneInReport);
            });
        }
    }

    /// <summary>
    /// The generic RelayCommand passes the command parameter to
    /// QuickStepSendMaintenanceTaskDetailsExecute as an (int, DateTime) tuple.
    /// </summary>
    public ICommand QuickStepSendMaintenanceTaskDetails =>
        new RelayCommand<(int, DateTime)>(QuickStepSendMaintenanceTaskDetailsExecute);

    #endregion
}
