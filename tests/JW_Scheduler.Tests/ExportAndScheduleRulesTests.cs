using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The Import and Export page's CSV export of territories (value tuples written by CsvHelper) and the deletion of a local need
    /// from the local needs screen.
    /// </summary>
    public class ExportAndScheduleRulesTests
    {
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
            Assert.StartsWith("20,,,3,,,Phone,", lines[1]);
            Assert.StartsWith("10,,,12,b,,InPerson,https://maps.example/12,", lines[2]);
        }

        [Fact]
        public void DeletingALocalNeed_ClearsItFromEveryWeekThatUsesIt()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.UserAccess.ScheduleLocalNeedsAccess = ViewAccessTypes.Edit;
            dataObject.CLMSchedules = new ObservableCollection<CLMSchedule>
            {
                new CLMSchedule { Date = new DateTime(2025, 3, 3), Living1LocalNeedsID = 7 },
                new CLMSchedule { Date = new DateTime(2025, 3, 10), Living1LocalNeedsID = 7, Living2LocalNeedsID = 7 },
                new CLMSchedule { Date = new DateTime(2025, 3, 17), Living2LocalNeedsID = 7, Living3LocalNeedsID = 8 },
            };
            var viewModel = new LocalNeedsViewModel(dataObject) { SelectedLocalNeed = new LocalNeed { ID = 7 } };

            viewModel.DeleteLocalNeed.Execute(null);

            Assert.All(dataObject.CLMSchedules, x => Assert.DoesNotContain(7, new[] { x.Living1LocalNeedsID, x.Living2LocalNeedsID, x.Living3LocalNeedsID }));
            Assert.Equal(8, dataObject.CLMSchedules[2].Living3LocalNeedsID);
        }
    }
}
