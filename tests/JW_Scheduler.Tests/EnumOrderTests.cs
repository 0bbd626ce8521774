/*
 * Checks that numbers the program stores for enum-driven choices still mean what the screens
 * expect. Each test builds a three-person congregation through CreateCongregation, reaches
 * internal view models by reflection with the Members flags, sets a numeric filter, period or
 * default type, and asserts on what comes out. The e-mail test reads EmailToPersonsFilteredList
 * again after each change of SelectedSpecialEmailFilter. The garden care test calls
 * SetGardenCareSchedule before reading GardenCareSchedule. The territory test writes a temporary
 * CSV and deletes it once it has been read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Enum members read by number: the e-mail filters (EmailViewModel's filter switch, the persons filter ResetEmailToFilters
    /// sets to 0), the garden care period (CongregationSchedule.GardenCareAssignByPeriod, 1 = month), and the default
    /// territory type.
    /// </summary>
    public class EnumOrderTests
    {
        /// <summary>
        /// The program's assembly, used to look up internal view model types by their full names; a
        /// misspelled name makes GetType return null and Activator.CreateInstance then throws.
        /// </summary>
        private static readonly Assembly Program = typeof(JWSchedulerDataObject).Assembly;
        /// <summary>
        /// Public and non-public instance members, so the helpers find internal constructors,
        /// properties and methods as well as public ones.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// All three persons are active members of congregation C1 with e-mail addresses; only the
        /// second has Privilege.E, so the elders case expects exactly that one person.
        /// </summary>
        private static JWSchedulerDataObject CreateCongregation()
        {
            var dataObject = TestData.CreateDataObject();
            dataObject.Congregation = new Congregation { ID = "C1", Name = "Central" };
            dataObject.Persons = new ObservableCollection<Person>
            {
                new Person { CongregationID = "C1", PersonID = 1, FirstName = "Anna", Email = "anna@example.com", Privilege = Privilege.PUB, Active = true },
                new Person { CongregationID = "C1", PersonID = 2, FirstName = "Ben", Email = "ben@example.com", Privilege = Privilege.E, Gender = Gender.Male, Active = true },
                new Person { CongregationID = "C1", PersonID = 3, FirstName = "Carl", Email = "carl@example.com", Privilege = Privilege.PUB, Gender = Gender.Male, Active = true }
            };
            return dataObject;
        }

        /// <summary>
        /// Passes the data object as the only constructor argument; the null binder and culture
        /// leave the constructor choice to the default binder.
        /// </summary>
        private static object CreateEmailViewModel(JWSchedulerDataObject dataObject)
            => Activator.CreateInstance(Program.GetType("JW_Scheduler.ViewModels.PrintingViewModels.EmailViewModel"), Members, null, new object[] { dataObject }, null);

        /// <summary>
        /// Casts the property value to T; a property name that does not exist makes GetProperty
        /// return null, so the call throws instead of returning a default.
        /// </summary>
        private static T Get<T>(object viewModel, string property) => (T)viewModel.GetType().GetProperty(property, Members).GetValue(viewModel);

        private static void Set(object viewModel, string property, object value) => viewModel.GetType().GetProperty(property, Members).SetValue(viewModel, value);

        // A report e-mailed to everyone in it (SaveAndPrintViewModel.EmailExecute's default) offers only the persons in the report;
        // "everyone" offers all; the persons filter that ResetEmailToFilters sets (0) is everyone, not the appointed brothers.
        [Fact]
        public void EmailFilters_EveryoneInReportAndEveryone_ReadTheFilterSwitchsNumbers()
        {
            var dataObject = CreateCongregation();
            dataObject.SelectedEmailToPersonsFilter = 0;
            // "C1-3" joins congregation ID and person ID, marking only the third person as having
            // a part in the report.
            dataObject.PersonsWithPart = new List<string> { "C1-3" };
            var viewModel = CreateEmailViewModel(dataObject);

            // The enum is cast to its number because the view model's property holds the integer
            // that its filter switch reads.
            Set(viewModel, "SelectedSpecialEmailFilter", (int)EmailSpecialFilterTypes.EveryoneInReport);
            Assert.Equal(new[] { "Carl" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));

            Set(viewModel, "SelectedSpecialEmailFilter", (int)EmailSpecialFilterTypes.Everyone);
            Assert.Equal(new[] { "Anna", "Ben", "Carl" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName).OrderBy(x => x));

            // The quick steps to all elders set the persons filter to 8
            dataObject.SelectedEmailToPersonsFilter = 8;
            // With the persons filter at 8 and the Elders special filter, only the person with
            // Privilege.E should remain.
            Set(viewModel, "SelectedSpecialEmailFilter", (int)EmailSpecialFilterTypes.Elders);
            Assert.Equal(new[] { "Ben" }, Get<List<Person>>(viewModel, "EmailToPersonsFilteredList").Select(x => x.FirstName));
        }

        // GardenCareAssignByPeriod 1 (as the printers, the app objects and the sample congregation read it) shows a schedule by month
        [Fact]
        public void GardenCareSchedule_ByPeriodOne_IsByMonth()
        {
            var dataObject = CreateCongregation();
            // Fixes the culture so that the dates the schedule builds do not depend on the
            // machine's regional settings.
            dataObject.ProgramLanguageCultureInfo = CultureInfo.InvariantCulture;
            dataObject.CongregationSchedule.GardenCareAssignByPeriod = 1;
            var viewModel = Activator.CreateInstance(Program.GetType("JW_Scheduler.ViewModels.ScheduleViewModels.GardenCareViewModel"), Members, null, new object[] { dataObject }, null);

            // Builds the schedule from the period set above, and only then is GardenCareSchedule
            // read.
            viewModel.GetType().GetMethod("SetGardenCareSchedule", Members).Invoke(viewModel, null);

            // Each schedule item's Date is read through reflection, because the item type is not
            // referenced directly.
            var dates = ((System.Collections.IEnumerable)Get<object>(viewModel, "GardenCareSchedule")).Cast<object>().Select(x => Get<DateTime>(x, "Date")).ToList();
            Assert.True(dates.Count > 6);
            // By-month rows each fall on the first day of a month and follow one month apart; for
            // example, a first row on the 1st of March must be followed by one on the 1st of
            // April.
            Assert.All(dates, x => Assert.Equal(1, x.Day));
            Assert.Equal(dates[0].AddMonths(1), dates[1]);
        }

        // A territory made without a type (as the importers make them) is an in-person territory: not in the phone number export
        [Fact]
        public void TerritoryWithoutAType_IsNotExportedAsAPhoneTerritory()
        {
            var dataObject = CreateCongregation();
            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";
            // The first territory gets no Type, so it keeps the enum's default value; the second
            // is set to Phone explicitly.
            dataObject.Territories = new ObservableCollection<Territory> { new Territory { ID = 1, Number = 1 }, new Territory { ID = 2, Number = 2, Type = TerritoryTypes.Phone } };
            dataObject.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 1, Number = "5", Street = "Long Street", Phone = "555-0100" },
                new TerritoryAddress { ID = 2, TerritoryID = 2, Name = "Smith", Phone = "555-0200" }
            };
            // A new GUID in the name keeps repeated or parallel runs from sharing a file.
            string fileName = Path.Combine(Path.GetTempPath(), "nws-phones-" + Guid.NewGuid().ToString("N") + ".csv");

            var viewModel = new JW_Scheduler.ViewModels.CongregationViewModels.ImportExportViewModel(dataObject, null);
            // An empty string from the export method means success; the result is compared as an
            // object, so a null return would also fail.
            Assert.Equal("", typeof(JW_Scheduler.ViewModels.CongregationViewModels.ImportExportViewModel).GetMethod("ProcessExportAllPhoneNumbersToCSV", Members).Invoke(viewModel, new object[] { fileName }));

            string csv = File.ReadAllText(fileName);
            File.Delete(fileName);
            Assert.Contains("555-0200", csv);
            // Only the phone territory's number may be exported, and the typeless territory's
            // number must be absent.
            Assert.DoesNotContain("555-0100", csv);
        }

    }
}
