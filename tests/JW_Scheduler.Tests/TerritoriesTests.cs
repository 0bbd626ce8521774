/*
 * Exercises territory code in the view models and helpers. This covers the CSV export of
 * addresses, a congregation border imported from KML, a territory's app data object and its size,
 * the address status filter and the not-at-home time label. View models are created with
 * RuntimeHelpers.GetUninitializedObject, so no constructor runs, and the data object is written
 * into the <JWSchedulerDataObject>k__BackingField field by reflection. Private methods, fields and
 * properties are reached by name in the same way, so renaming them breaks these tests only at run
 * time. Files go to the temp folder under unique names and are deleted after being read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The territory rule the Territories view models rest on: the size of a territory's app data (the "very large territory"
    /// warning). The data object is made without its constructor (WPF DispatcherTimers), as in
    /// FileReaderWriterTests.
    /// </summary>
    public class TerritoriesTests
    {
        [Fact]
        public void ExportTerritoryAddressesToCSV_WritesOnlyTheTickedStatuses_OfHousesAndApartments()
        {
            var dataObject = TestData.CreateDataObject();
            // The territory is not added to dataObject.Territories. It is passed straight to the
            // export method.
            var territory = new Territory { ID = 5, Number = 12 };
            // Three house addresses with different statuses, plus address 4, an apartment building
            // whose units come from the apartments below.
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 5, Number = "1", Status = (int)TerritoryAddressStatusTypes.Available },
                new TerritoryAddress { ID = 2, TerritoryID = 5, Number = "2", Status = (int)TerritoryAddressStatusTypes.NotHome },
                new TerritoryAddress { ID = 3, TerritoryID = 5, Number = "3", Status = (int)TerritoryAddressStatusTypes.DoNotCall },
                new TerritoryAddress { ID = 4, TerritoryID = 5, Number = "4", AddressType = (int)TerritoryAddressTypes.Apartment }
            };
            dataObject.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>
            {
                new TerritoryAddressApartment { ID = 41, TerritoryAddressID = 4, Number = "A", Status = (int)TerritoryAddressStatusTypes.NotHome },
                new TerritoryAddressApartment { ID = 42, TerritoryAddressID = 4, Number = "B", Status = (int)TerritoryAddressStatusTypes.DoNotCall }
            };
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.TerritoriesViewModels.TerritoriesViewModel", true);
            // No constructor runs, so every field of the view model keeps its default except those
            // set by reflection here.
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, dataObject);
            string fileName = Path.Combine(Path.GetTempPath(), "nws-territory-addresses-" + Guid.NewGuid().ToString("N") + ".csv");

            // Available and Not at home ticked, as the export command hands them on
            var ticked = new List<TerritoryAddressStatusTypes> { TerritoryAddressStatusTypes.Available, TerritoryAddressStatusTypes.NotHome };
            // The private method takes the file name, the territory and the ticked statuses, and
            // returns a string. The test expects that string to be empty.
            Assert.Equal("", type.GetMethod("ProcessExportTerritoryAddressesToCSV", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, new object[] { fileName, territory, ticked }));

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            // After the header row, field 3 is the ID and field 13 the status. Both DoNotCall
            // entries are left out, apartment 41 appears, and address 4 has no row of its own.
            Assert.Equal(new[] { "1,Available", "2,NotHome", "41,NotHome" }, lines.Skip(1).Select(x => x.Split(',')[3] + "," + x.Split(',')[13]));
        }

        [Fact]
        public void ExportTerritoryAddressesToCSV_ApartmentRows_CarryTheTerritoryCodeAsTheHouseRowsDo()
        {
            var dataObject = TestData.CreateDataObject();
            // (the category's constructor sets its WPF colour)
            var category = (TerritoryCategory)RuntimeHelpers.GetUninitializedObject(typeof(TerritoryCategory));
            category.ID = 3;
            category.Code = "N";
            category.Name = "North";
            dataObject.TerritoryCategories = new ObservableCollection<TerritoryCategory> { category };
            // CategoryID 3 links the territory to the category above.
            var territory = new Territory { ID = 5, Number = 12, CategoryID = 3 };
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 5, Number = "1" },
                new TerritoryAddress { ID = 4, TerritoryID = 5, Number = "4", AddressType = (int)TerritoryAddressTypes.Apartment }
            };
            dataObject.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>
            {
                new TerritoryAddressApartment { ID = 41, TerritoryAddressID = 4, Number = "A" }
            };
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.TerritoriesViewModels.TerritoriesViewModel", true);
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, dataObject);
            string fileName = Path.Combine(Path.GetTempPath(), "nws-territory-addresses-" + Guid.NewGuid().ToString("N") + ".csv");

            var ticked = new List<TerritoryAddressStatusTypes> { TerritoryAddressStatusTypes.Available };
            Assert.Equal("", type.GetMethod("ProcessExportTerritoryAddressesToCSV", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, new object[] { fileName, territory, ticked }));

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            // Field 1 holds the territory code, built from the category code, the number and the
            // category name: "N", 12 and "North" give "N-12 North". Apartment 41 carries the same
            // code as house 1.
            Assert.Equal(new[] { "1,N-12 North", "41,N-12 North" }, lines.Skip(1).Select(x => x.Split(',')[3] + "," + x.Split(',')[1]));
        }

        [Fact]
        public void MasterMapImportBoundaryFromKML_CoordinatesOnTheirOwnWindowsLine_SetTheCongregationBorder()
        {
            var dataObject = TestData.CreateDataObject();
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.TerritoriesViewModels.TerritoriesMasterMapViewModel", true);
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, dataObject);
            string fileName = Path.Combine(Path.GetTempPath(), "nws-border-" + Guid.NewGuid().ToString("N") + ".kml");
            // The coordinates stand on their own lines with Windows line ends around them, and the
            // ring closes on its first point.
            File.WriteAllText(fileName, "<kml><Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>\r\n"
                + "174.7,-36.8,0 174.8,-36.8,0 174.8,-36.9,0 174.7,-36.8,0\r\n</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></kml>\r\n");

            // ProcessImportBoundaryFromKML is public, so GetMethod needs no binding flags. It
            // returns the log text and writes the border into the data object.
            string log = (string)type.GetMethod("ProcessImportBoundaryFromKML").Invoke(viewModel, new object[] { fileName });
            File.Delete(fileName);

            // The border is stored as text starting with POLYGON. The ?? makes a null border fail
            // as a plain StartsWith mismatch.
            Assert.StartsWith("POLYGON", dataObject.CongregationTerritory.CongregationBorderPolygon ?? "", StringComparison.Ordinal);
            // The KML order longitude,latitude,altitude becomes "longitude latitude" in the log,
            // with the altitude dropped.
            Assert.Contains("Adding Boundary: POLYGON((174.7 -36.8,", log);
        }

        [Fact]
        public void TerritoryObject_CarriesTheAddresses_OnlyWhenAsked_AndTheSizeGrowsWithThem()
        {
            var dataObject = TestData.CreateDataObject();
            var territory = new Territory { ID = 5, Number = 12, Type = TerritoryTypes.InPerson };
            dataObject.Territories = new ObservableCollection<Territory> { territory };
            dataObject.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>();
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>();

            // The size with empty address lists is the baseline the size with addresses is
            // compared to.
            int emptySize = AppObjectCreator.GetTerritoryObjectSize(dataObject, territory);

            // Address 2 belongs to territory 6, so only address 1 should go into territory 5's
            // object.
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 5, Number = "14", Street = "Long Street", Notes = "Dog in the garden" },
                new TerritoryAddress { ID = 2, TerritoryID = 6, Number = "1", Street = "Other Territory Road" },
            };

            IDictionary<string, object> withAddresses = AppObjectCreator.CreateTerritoryObject(dataObject, territory, true);
            IDictionary<string, object> withoutAddresses = AppObjectCreator.CreateTerritoryObject(dataObject, territory, false);

            // Key "t" holds the very same territory instance, and key "a" holds a dictionary of
            // the territory's addresses keyed by address ID as text.
            Assert.Same(territory, withAddresses["t"]);
            Assert.Equal(new[] { "1" }, ((IDictionary<string, object>)withAddresses["a"]).Keys.ToArray());
            // With false passed for the addresses, the "a" key is left out entirely rather than
            // set to an empty dictionary.
            Assert.False(withoutAddresses.ContainsKey("a"));
            Assert.True(AppObjectCreator.GetTerritoryObjectSize(dataObject, territory) > emptySize);
            // the app's territories document hands the choice on
            dataObject.Settings.CongregationPIN = "4321";
            Assert.Contains("Long Street", StringCompressor.DecompressGZip(StringCipher.DecryptAppDataLight((string)AppObjectCreator.CreateTerritoriesObject(dataObject, dataObject.TerritoriesList, true).TerritoriesObject["d"], dataObject.AppCongregationDataKey)));
        }

        [Fact]
        public void TerritoryAddressesFiltered_StatusFilter_KeepsTheSelectedTerritorysAddressesOfStatusIndexMinusOne()
        {
            var dataObject = TestData.CreateDataObject();
            var territory = new Territory { ID = 5, Number = 12 };
            var notHome = new TerritoryAddress { ID = 2, TerritoryID = 5, Number = "2", Status = (int)TerritoryAddressStatusTypes.NotHome };
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 5, Number = "1", Status = (int)TerritoryAddressStatusTypes.Available },
                notHome,
                new TerritoryAddress { ID = 3, TerritoryID = 6, Number = "3", Status = (int)TerritoryAddressStatusTypes.NotHome }
            };
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.TerritoriesViewModels.TerritoriesViewModel", true);
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, dataObject);
            // The backing field is set directly, so no setter logic or change notification of
            // SelectedTerritory runs.
            type.GetField("_selectedTerritory", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, territory);

            // the status box lists TerritoryAddressStatusTypesWithAll: "All", then the statuses
            type.GetProperty("SelectedTerritoryStatusTypeFilterIndex").SetValue(viewModel, (int)TerritoryAddressStatusTypes.NotHome + 1);

            // Only address 2 matches both territory 5 and NotHome. Address 3 is also NotHome but
            // belongs to territory 6, so the selected territory filters as well.
            Assert.Equal(new[] { notHome }, (List<TerritoryAddress>)type.GetProperty("TerritoryAddressesFiltered").GetValue(viewModel));
        }

        [Fact]
        public void GetTerritoryNotHomeDateString_TwelveHourTime_LabelsAnAfternoonVisitPM()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.ProgramUI.AM = "AM";
            dataObject.ProgramUI.PM = "PM";
            dataObject.Settings.UserTimeFormat = 0;
            var afternoon = new DateTime(2018, 1, 20, 15, 44, 0);
            // The helper is static and non-public, so it is invoked with a null target. Its
            // arguments are the data object, the visit time, a date format and a time format.
            MethodInfo notHomeDateString = typeof(HelperMethods).GetMethod("GetTerritoryNotHomeDateString", BindingFlags.Static | BindingFlags.NonPublic);

            // date format 4 shows no date; time format 0 is the AM/PM label alone, 1 the hour with it
            Assert.Equal(" PM", notHomeDateString.Invoke(null, new object[] { dataObject, afternoon, 4, 0 }));
            // 15:44 gives "03" with the PM label: a two-digit twelve-hour hour with no minutes.
            // Every result here starts with a space.
            Assert.Equal(" 03PM", notHomeDateString.Invoke(null, new object[] { dataObject, afternoon, 4, 1 }));
            // A morning visit at 10:44 gives "10" with the AM label.
            Assert.Equal(" 10AM", notHomeDateString.Invoke(null, new object[] { dataObject, new DateTime(2018, 1, 20, 10, 44, 0), 4, 1 }));
        }
    }
}
