using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The Import and Export page's CSV export of territories (value tuples written by CsvHelper), the deletion of a local need
    /// from the local needs screen, the circuit overseer's visit entered on the Events screen, and the persons the cleaning rota
    /// picks from. The Events screen and the cleaning view model are internal, so they are reached by reflection.
    /// </summary>
    public class ExportAndScheduleRulesTests
    {
        /// <summary>
        /// A header plus one row per territory. Rows do not follow the collection's order:
        /// territory 3 (ID 20) comes before territory 12 (ID 10).
        /// </summary>
        [Fact]
        public void TerritoriesExportedToCSV_WritesOneRowPerTerritory()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.Territories = new ObservableCollection<Territory>
            {
                new Territory { ID = 10, Number = 12, Suffix = "b", Type = TerritoryTypes.InPerson, Link1 = "https://maps.example/12" },
                new Territory { ID = 20, Number = 3, Type = TerritoryTypes.Phone },
            };
            string fileName = Path.Combine(Path.GetTempPath(), "nws-territories-" + Guid.NewGuid().ToString("N") + ".csv");
            var viewModel = new ImportExportViewModel(dataObject, null);

            string result = (string)typeof(ImportExportViewModel).GetMethod("ProcessExportTerritoriesToCSV", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, new object[] { fileName });

            Assert.Equal("", result);
            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            Assert.Equal(3, lines.Length);
            // The empty columns sit between ID and Number. The type is written by name ("Phone"),
            // not by number.
            Assert.StartsWith("20,,,3,,,Phone,", lines[1]);
            Assert.StartsWith("10,,,12,b,,InPerson,https://maps.example/12,", lines[2]);
        }

        [Fact]
        public void DeletingALocalNeed_ClearsItFromEveryWeekThatUsesIt()
        {
            var dataObject = TestData.CreateDataObject();
            // Edit access to local needs, as a user who may delete them would have.
            dataObject.UserAccess.ScheduleLocalNeedsAccess = ViewAccessTypes.Edit;
            dataObject.CLMSchedules = new ObservableCollection<CLMSchedule>
            {
                new CLMSchedule { Date = new DateTime(2025, 3, 3), Living1LocalNeedsID = 7 },
                new CLMSchedule { Date = new DateTime(2025, 3, 10), Living1LocalNeedsID = 7, Living2LocalNeedsID = 7 },
                new CLMSchedule { Date = new DateTime(2025, 3, 17), Living2LocalNeedsID = 7, Living3LocalNeedsID = 8 },
            };
            // Only the ID is set, since the weeks refer to a local need by ID alone.
            var viewModel = new LocalNeedsViewModel(dataObject) { SelectedLocalNeed = new LocalNeed { ID = 7 } };

            viewModel.DeleteLocalNeed.Execute(null);

            // Every slot holding 7 is cleared, including the week that uses 7 in two slots.
            Assert.All(dataObject.CLMSchedules, x => Assert.DoesNotContain(7, new[] { x.Living1LocalNeedsID, x.Living2LocalNeedsID, x.Living3LocalNeedsID }));
            // Another need's ID in the same weeks must survive the deletion.
            Assert.Equal(8, dataObject.CLMSchedules[2].Living3LocalNeedsID);
        }

        /// <summary>
        /// The visit of the circuit overseer entered on the Events screen (a new event is an assembly; "Circuit overseer" is index 2 of
        /// ProgramUI.EventTypes): it is stored as CircuitOverseer under the visit's own name, and that week's midweek meeting is on Tuesday. The screen's date rules (start on
        /// Tuesday, end five days later: CheckCODates and CheckEndDate, run by ValidateDates) cannot run here: both open an information
        /// dialog (CustomMessageInformationSmallView, a WPF window), so compiling them loads PresentationFramework even for a Tuesday start.
        /// </summary>
        [Fact]
        public void CircuitOverseerVisitFromTheEventsScreen_IsNamedAsTheVisitAndMovesThatWeeksMidweekMeetingToTuesday()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.Congregation = new Congregation { MidweekMeetingDay = DayOfWeek.Wednesday, MidweekMeetingTime = new DateTime(2000, 1, 1, 19, 0, 0) };
            dataObject.CongregationLanguageUI = new ProgramUI { CircuitAssembly = "Circuit assembly", CircuitOverseerVisit = "Circuit overseer visit" };
            // The event starts as an assembly carrying the default assembly name. 22 December 2026
            // is a Tuesday.
            var visit = new CongregationEvent { ID = 1, LanguageGroupID = -2, Type = EventTypes.Assembly, Name = "Circuit assembly", StartDate = new DateTime(2026, 12, 22) };
            dataObject.CongregationEvents.Add(visit);
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.CongregationViewModels.CongregationEventsViewModel");
            object viewModel = Activator.CreateInstance(viewModelType, dataObject);
            viewModelType.GetProperty("SelectedCongregationEvent").SetValue(viewModel, visit);

            // Setting the index alone switches the type and renames the event. No save command
            // runs.
            viewModelType.GetProperty("CongregationEventTypeIndex").SetValue(viewModel, 2);

            Assert.Equal(EventTypes.CircuitOverseer, visit.Type);
            Assert.Equal("Circuit overseer visit", visit.Name);
            // Monday 21 December maps to Tuesday the 22nd instead of the usual Wednesday, at 19:00
            // taken from MidweekMeetingTime.
            Assert.Equal(new DateTime(2026, 12, 22, 19, 0, 0), new DateTime(2026, 12, 21).MondayDateToCongregationMidweekMeetingDateTime(dataObject));
        }

        /// <summary>
        /// The persons the cleaning auto-assign picks from (SetCleaningUsersList, as SetAutoAssign calls it; adding the duty itself goes
        /// through Application.Current.Dispatcher): a person who moved away is not among them.
        /// </summary>
        [Fact]
        public void CleaningAutoAssign_PicksNoPersonWhoMoved()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { CongregationID = "C1", PersonID = 1, FirstName = "Anna", LastName = "Berg", UseForCleaningType1 = true, Moved = true },
                new Person { CongregationID = "C1", PersonID = 2, FirstName = "Ben", LastName = "Ek", UseForCleaningType1 = true }
            };
            Type viewModelType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.ScheduleViewModels.CleaningScheduleViewModel");
            object viewModel = Activator.CreateInstance(viewModelType, dataObject);

            // 28 December 2026 is a Monday. Assignment is to single persons for the first cleaning
            // duty.
            viewModelType.GetMethod("SetCleaningUsersList", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(viewModel, new object[] { new DateTime(2026, 12, 28), DutyTypes.CleaningType1U1, ScheduleAssignToTypes.Person, true });

            var picked = (ObservableCollection<SelectDutyPersonItem>)viewModelType.GetProperty("SelectDutyUserList").GetValue(viewModel);
            // GroupID carries the PersonID here. Anna is marked for cleaning type 1 but has moved,
            // so only Ben (2) remains.
            Assert.Equal(new[] { 2 }, picked.Select(x => x.GroupID));
        }
    }
}
