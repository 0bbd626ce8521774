/*
 * Checks two things: the export of territory addresses to CSV, and the territories object built
 * for the app. CreateDataWithTerritories sets up three territories. The first has a category, a
 * house, an apartment building of two apartments and a deleted address. The second has one house,
 * and the third is deleted. Export calls the view model's non-public export method by reflection
 * and returns its message, which is empty on success. The CSV is read back with
 * HelperMethods.GetCSVRecords as dictionaries keyed by column name. The app object is decrypted
 * with the congregation data key and decompressed from GZip before its JSON is parsed. Temporary
 * files are removed in finally blocks.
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
using JW_Scheduler.ViewModels.CongregationViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The Import and Export page's territory address export (written to CSV, read back with the program's own CSV reader)
    /// and the territories document sent to the app (AppObjectCreator.CreateTerritoriesObject, read back by decrypting and
    /// decompressing it). The data object is made without its constructor (WPF DispatcherTimers), as in FileReaderWriterTests;
    /// the territory category is made without its field initialisers (a WPF BrushConverter).
    /// </summary>
    public class ImportExportTests
    {
        /// <summary>
        /// The short date format fixes how the exported date column reads, so it can be compared as
        /// year-month-day text.
        /// </summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";
            return dataObject;
        }

        /// <summary>
        /// Created without running constructors or field initialisers, so only ID, Code and Name
        /// are set and every other member keeps its default value.
        /// </summary>
        private static TerritoryCategory Category(int id, string code, string name)
        {
            // GetUninitializedObject allocates the object without running any of its code, so
            // nothing the category's initialisers would create is present.
            var category = (TerritoryCategory)RuntimeHelpers.GetUninitializedObject(typeof(TerritoryCategory));
            category.ID = id;
            category.Code = code;
            category.Name = name;
            return category;
        }

        /// <summary>A data object with territory B-12 (a house and an apartment building of two apartments) and territory 3 (one house).</summary>
        private static JWSchedulerDataObject CreateDataWithTerritories()
        {
            var dataObject = CreateDataObject();
            // Category code B is what makes territory number 12 appear as B-12 in the export.
            dataObject.TerritoryCategories = new ObservableCollection<TerritoryCategory> { Category(1, "B", "Business") };
            dataObject.Territories = new ObservableCollection<Territory>
            {
                new Territory { ID = 10, Number = 12, CategoryID = 1, Type = TerritoryTypes.InPerson },
                new Territory { ID = 20, Number = 3, CategoryID = 0, Type = TerritoryTypes.InPerson },
                new Territory { ID = 30, Number = 4, CategoryID = 0, Type = TerritoryTypes.InPerson, Deleted = true }
            };
            // Address 2 is an apartment building, so it is exported through its apartments rather
            // than as a row of its own; address 4 is deleted.
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 10, Number = "14", Street = "Long Street", Suburb = "Northtown", Latitude = 51.5, Longitude = -0.25, Status = (int)TerritoryAddressStatusTypes.DoNotCall, Date1 = new DateTime(2024, 5, 6) },
                new TerritoryAddress { ID = 2, TerritoryID = 10, Number = "20", Street = "Long Street", Suburb = "Northtown", AddressType = (int)TerritoryAddressTypes.Apartment },
                new TerritoryAddress { ID = 3, TerritoryID = 20, Number = "1", Street = "Short Road", Suburb = "Southtown" },
                new TerritoryAddress { ID = 4, TerritoryID = 10, Number = "99", Street = "Gone Street", Deleted = true }
            };
            // The apartments are listed with 2B before 1A, so the test can see the export put them
            // in number order.
            dataObject.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>
            {
                new TerritoryAddressApartment { ID = 7, TerritoryID = 10, TerritoryAddressID = 2, Number = "2B", Name = "Smith" },
                new TerritoryAddressApartment { ID = 6, TerritoryID = 10, TerritoryAddressID = 2, Number = "1A", Phone = "555-0101" }
            };
            return dataObject;
        }

        private static string Export(JWSchedulerDataObject dataObject, string fileName, Territory territory)
        {
            var viewModel = new ImportExportViewModel(dataObject, null);
            // The export method is non-public, hence the NonPublic instance flags; passing null as
            // the territory exports every territory.
            MethodInfo method = typeof(ImportExportViewModel).GetMethod("ProcessExportTerritoryAddressesToCSV", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)method.Invoke(viewModel, new object[] { fileName, territory });
        }

        [Fact]
        public void TerritoryAddresses_ExportedToCSV_ReadBack_OneLinePerAddressAndApartment()
        {
            var dataObject = CreateDataWithTerritories();
            string fileName = Path.Combine(Path.GetTempPath(), "nws-export-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                // An empty message from the export means the file was written.
                Assert.Equal("", Export(dataObject, fileName, dataObject.Territories.First(x => x.ID == 10)));

                // Records come back as dynamic objects that are also string-keyed dictionaries,
                // which is how the columns are read below.
                List<dynamic> records = HelperMethods.GetCSVRecords(fileName);
                var rows = records.Select(x => (IDictionary<string, object>)x).ToList();

                // The house, then the apartment building's apartments in number order; the deleted address and the other territory are left out.
                Assert.Equal(3, rows.Count);
                // Each pair is id and parent: the house has no parent, and apartments 6 and 7
                // follow in apartment number order (1A, then 2B).
                Assert.Equal(new[] { ("1", ""), ("6", "1A"), ("7", "2B") }, rows.Select(x => ((string)x["id"], (string)x["parent"])).ToArray());
                Assert.All(rows, x => Assert.Equal("B-12", (string)x["territorynumber"]));
                Assert.All(rows, x => Assert.Equal("Business", (string)x["categoryname"]));

                var house = rows[0];
                Assert.Equal(("14", "Long Street", "Northtown"), ((string)house["number"], (string)house["street"], (string)house["city"]));
                // Coordinates are written with a dot as the decimal separator, so 51.5 and -0.25
                // read back unchanged.
                Assert.Equal(("51.5", "-0.25"), ((string)house["latitude"], (string)house["longitude"]));
                Assert.Equal(("DoNotCall", "2024-05-06"), ((string)house["status"], (string)house["date"]));

                // An apartment carries its own name and phone and its building's street.
                Assert.Equal(("20", "Long Street", "555-0101", "Apartment"), ((string)rows[1]["number"], (string)rows[1]["street"], (string)rows[1]["phone"], (string)rows[1]["addresstype"]));
                // The second apartment's own name appears on its row.
                Assert.Equal("Smith", (string)rows[2]["name"]);
            }
            finally
            {
                // File.Delete does not throw when the file is already gone, so this cleanup is
                // harmless after the test deletes the file itself.
                File.Delete(fileName);
            }
        }

        [Fact]
        public void AllTerritoryAddresses_Export_CoversEveryTerritoryNotDeleted_AndNothingToExportWritesNoFile()
        {
            var dataObject = CreateDataWithTerritories();
            string fileName = Path.Combine(Path.GetTempPath(), "nws-export-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                // With no territory given, the export covers all territories.
                Assert.Equal("", Export(dataObject, fileName, null));
                var rows = HelperMethods.GetCSVRecords(fileName).Select(x => (IDictionary<string, object>)x).ToList();
                // Territory B-12 gives three rows (its house and two apartments) and territory 3
                // gives one; the deleted third territory adds none. Both sides are sorted, so row
                // order does not matter.
                Assert.Equal(new[] { "B-12", "B-12", "B-12", "3" }.OrderBy(x => x), rows.Select(x => (string)x["territorynumber"]).OrderBy(x => x));
                File.Delete(fileName);

                // A territory without addresses: nothing is written.
                Assert.NotEqual("", Export(dataObject, fileName, new Territory { ID = 40, Number = 5 }));
                // A territory with no addresses returns a non-empty message and creates no file.
                Assert.False(File.Exists(fileName));
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void TerritoriesAppObject_IsEncryptedWithTheCongregationKey_AndCarriesCategoryAndAssignment()
        {
            var dataObject = CreateDataWithTerritories();
            dataObject.Congregation.ID = "1234-5678-9012";
            dataObject.Settings.CongregationPIN = "4321";
            // The first territory's assignment is still open, while the second's has a completion
            // date.
            dataObject.TerritoryAssignments = new ObservableCollection<TerritoryAssignment>
            {
                new TerritoryAssignment { ID = 1, TerritoryID = 10, PublisherID = 77, DateAssigned = new DateTime(2025, 2, 3) },
                new TerritoryAssignment { ID = 2, TerritoryID = 20, PublisherID = 88, DateAssigned = new DateTime(2024, 1, 1), DateCompleted = new DateTime(2024, 3, 1) }
            };

            // The second tuple item holds the text for what could not be created, and it must be
            // empty.
            var (territoriesObject, notCreated) = AppObjectCreator.CreateTerritoriesObject(dataObject, dataObject.TerritoriesList, false);

            Assert.Equal("", notCreated);
            // Field d is decrypted with AppCongregationDataKey first and then GZip-decompressed
            // into JSON.
            string json = StringCompressor.DecompressGZip(StringCipher.DecryptAppDataLight((string)territoriesObject["d"], dataObject.AppCongregationDataKey));
            var territories = JArray.Parse(json);
            // Only the two territories that are not deleted are sent.
            Assert.Equal(2, territories.Count);

            var assigned = territories.Single(x => (int)x["t"]["ID"] == 10);
            // Category code and name, publisher ID and assignment date travel under the short keys
            // cC, cN, aP and dA.
            Assert.Equal(("B", "Business", "77", "2025-02-03"), ((string)assigned["cC"], (string)assigned["cN"], (string)assigned["aP"], (string)assigned["dA"]));
            // The assigned territory carries no "a" entry.
            Assert.Null(assigned["a"]);

            // Territory 3's assignment is completed: it goes without assignment.
            var open = territories.Single(x => (int)x["t"]["ID"] == 20);
            // A completed assignment leaves both aP and dA absent.
            Assert.Null(open["aP"]);
            Assert.Null(open["dA"]);
        }
    }
}
