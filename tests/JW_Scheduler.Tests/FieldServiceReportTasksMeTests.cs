/*
 * Tests three things: the congregation field service report being submitted and undone, the
 * program's own automatic tasks, and the Me view's missing-reports alert. Each test uses a data
 * object from CreateDataObject with two active persons, each with a report for last month. The
 * first person did not share in ministry. The second, an elder, shared and has two Bible studies,
 * so submitting should count one publisher, two studies and one elder. The Me view model is
 * internal, so it is created and driven by reflection, with SetMe called before its display
 * properties are read.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The congregation's field service report submitted and undone, the program's automatic tasks, and the Me view's alerts.
    /// (Submit and Undo run after a WPF dialog, ProcessSubmit/ProcessUnsubmitFieldServiceReport are what they call; the user
    /// tasks of the month are added through JWSchedulerDataObject.AddUpdateTaskUser, which goes through
    /// Application.Current.Dispatcher, so only the automatic tasks they come from are tested.)
    /// </summary>
    public class FieldServiceReportTasksMeTests
    {
        /// <summary>
        /// The first day of the previous month, fixed from the clock when the class loads; run in
        /// January it is the 1st of December of the year before, so the year rolls back too.
        /// </summary>
        private static readonly DateTime LastMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, Active = true },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.E, Active = true }
            };
            // Both reports are dated LastMonth, the month the submitted report covers; the first
            // has SharedInMinistry false, and the Me test expects that person listed as missing.
            dataObject.PublisherReports = new ObservableCollection<PublisherReport>
            {
                new PublisherReport { PersonID = 1, Date = LastMonth, SharedInMinistry = false, Remarks = "" },
                new PublisherReport { PersonID = 2, Date = LastMonth, SharedInMinistry = true, BibleStudies = 2, Remarks = "" }
            };
            return dataObject;
        }

        [Fact]
        public void FieldServiceReport_SubmitKeepsTheMonthsCounts_UndoClearsThem()
        {
            var dataObject = CreateDataObject();
            // The report's month matches the publisher reports, so submitting it finds and counts
            // them.
            var report = new CongregationFieldServiceReport { Date = LastMonth };
            dataObject.CongregationFieldServiceReports = new ObservableCollection<CongregationFieldServiceReport> { report };
            var viewModel = new CongregationFieldServiceReportViewModel(dataObject);

            // Calls the processing step that the Submit command runs after its dialog, so no
            // window is needed.
            viewModel.ProcessSubmitFieldServiceReport(report);

            Assert.True(report.Submitted);
            // Only the second person shared in ministry, giving one publisher and that person's
            // two Bible studies; the same person's Privilege.E gives the single elder.
            Assert.Equal(1, report.PublishersCount);
            Assert.Equal(2, report.PublishersBibleStudies);
            Assert.Equal(1, report.Elders);

            // Undoing must clear the submitted flag and reset the counts to zero.
            viewModel.ProcessUnsubmitFieldServiceReport(report);

            Assert.False(report.Submitted);
            Assert.Equal(0, report.PublishersCount);
        }

        [Fact]
        public void SystemAutomaticTasks_AreTheProgramsOwn_WithTheirNamesMonthsAndRoles()
        {
            var dataObject = CreateDataObject();
            dataObject.ProgramUI.TaskCOBEArrangeAuditName = "Arrange the audit";

            var tasks = TaskCreator.CreateSystemAutomaticTasks(dataObject);

            // The count of distinct IDs equals the task count only when no ID repeats.
            Assert.Equal(tasks.Count, tasks.Select(x => x.ID).Distinct().Count());
            // Every program-made task must be enabled, not user created, and have an ID below
            // 200000.
            Assert.All(tasks, x => Assert.True(x.Enabled && !x.UserCreated && x.ID < 200000));
            TaskAutomatic audit = tasks.Single(x => x.Name == "Arrange the audit");
            // The audit task starts in month 9 and repeats every 3 months.
            Assert.Equal((9, 3), (audit.StartMonth, audit.RepeatMonths));
            Assert.Equal(new[] { Roles.COBE }, audit.TargetRoles);
        }

        [Fact]
        public void SetMe_AlertsTheReportsServantOfMissingReports()
        {
            var dataObject = CreateDataObject();
            // The same person is both the reports servant and the settings' shared person, so
            // SetMe treats the user as that servant.
            dataObject.Congregation.ReportsServantPersonID = 2;
            dataObject.Settings.SharedPersonID = 2;
            dataObject.Settings.ShowMissingReports = true;
            dataObject.ProgramUI.MissingReports = "missing reports";
            // The space separates the count from the text, which yields "1 missing reports" below.
            dataObject.ProgramUI.SPACECHAR = " ";
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.MeViewModels.MeViewModel", true);
            object viewModel = Activator.CreateInstance(type, dataObject);

            type.GetMethod("SetMe").Invoke(viewModel, null);

            Assert.True((bool)type.GetProperty("ShowPublisherReports").GetValue(viewModel));
            Assert.Equal("1 missing reports", type.GetProperty("SecretaryMissingReportsDisplay").GetValue(viewModel));
            // The first missing entry starts with the person's first and last name and then the
            // month in yyyy-MM form.
            Assert.StartsWith("Anna Berg " + LastMonth.ToString("yyyy-MM"), (string)type.GetProperty("SecretaryMissingReportPerson1Display").GetValue(viewModel));
        }
    }
}
