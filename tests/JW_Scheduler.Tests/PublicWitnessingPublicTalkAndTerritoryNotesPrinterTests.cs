/*
 * Renders the public witnessing schedules, the location utilization report, the public talk
 * history and the territory notes reports to Word, then checks the tables in those documents. Each
 * test builds a data object with fixed persons, locations, reservations or territories. Call
 * constructs the internal printer with that data object and invokes the named save method by
 * reflection. Tables then reads every table back as rows of pipe-joined cell text. Weeks builds a
 * typed list of the internal Week type the same way. Output goes to a temporary folder for each
 * test instance, which Dispose removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DocumentFormat.OpenXml.Packaging;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The public witnessing and territory notes printers, filled through the Spire.Doc stand-in: each test runs the printer
    /// to Word on the shipped template (TestData.ShippedTemplate) and reads the tables back. The printers are internal,
    /// so they are made and called through reflection; the data object is made without its constructor (WPF DispatcherTimers).
    /// </summary>
    public class PublicWitnessingPublicTalkAndTerritoryNotesPrinterTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the Guid gives every test its own folder
        /// and no two tests write the same file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-printers-public-witnessing-talks-territory-notes-" + Guid.NewGuid().ToString("N"));

        public PublicWitnessingPublicTalkAndTerritoryNotesPrinterTests()
        {
            // The folder is created before any test runs, so the printers can write their output
            // paths straight away.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try
            {
                // The recursive delete removes every document the test wrote.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        #region Public witnessing schedule

        /// <summary>
        /// Schedule fixture. Location 1 (cart 1) is open all of 2024 with 8 March disabled and has
        /// Friday shifts 11 (09–11) and 12 (14–16), plus shift 13, which has no times. Location 2
        /// is open only from 20 to 31 March and has Friday shift 21. Location 3 is deleted. The
        /// reservations cover a normal Friday, a disabled date, a deleted booking and a later
        /// month.
        /// </summary>
        private static JWSchedulerDataObject CreatePublicWitnessingData()
        {
            var data = CreateDataObject();
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek" },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm" }
            };
            data.FieldServiceLocations = new ObservableCollection<FieldServiceLocation>
            {
                new FieldServiceLocation { ID = 7, Name = "Station Square" },
                new FieldServiceLocation { ID = 8, Name = "Market" }
            };
            // 1 March 2024 is a Friday (DayOfWeek 5)
            data.PublicWitnessingLocations = new ObservableCollection<PublicWitnessingLocation>
            {
                new PublicWitnessingLocation
                {
                    // Shift 12 (14:00) is listed before shift 11 (09:00), so the expected row
                    // order in the weeks test shows the printer orders by start time and not by
                    // list order.
                    ID = 1, LocationID = 7, CartNumber = "1",
                    AvailableFrom = new DateTime(2024, 1, 1), AvailableTo = new DateTime(2024, 12, 31),
                    DisabledDates = new List<DateTime> { new DateTime(2024, 3, 8) },
                    PublicWitnessingShifts = new ObservableCollection<PublicWitnessingShift>
                    {
                        new PublicWitnessingShift { ID = 12, DayOfWeek = 5, StartTime = new DateTime(2024, 1, 1, 14, 0, 0), EndTime = new DateTime(2024, 1, 1, 16, 0, 0), MaxPersons = 2 },
                        new PublicWitnessingShift { ID = 11, DayOfWeek = 5, StartTime = new DateTime(2024, 1, 1, 9, 0, 0), EndTime = new DateTime(2024, 1, 1, 11, 0, 0), MaxPersons = 2 },
                        // not fully defined: never printed
                        new PublicWitnessingShift { ID = 13, DayOfWeek = 1, MaxPersons = 2 }
                    }
                },
                new PublicWitnessingLocation
                {
                    ID = 2, LocationID = 8,
                    AvailableFrom = new DateTime(2024, 3, 20), AvailableTo = new DateTime(2024, 3, 31),
                    PublicWitnessingShifts = new ObservableCollection<PublicWitnessingShift>
                    {
                        new PublicWitnessingShift { ID = 21, DayOfWeek = 5, StartTime = new DateTime(2024, 1, 1, 10, 0, 0), EndTime = new DateTime(2024, 1, 1, 12, 0, 0), MaxPersons = 3 }
                    }
                },
                new PublicWitnessingLocation { ID = 3, LocationID = 7, Deleted = true, AvailableFrom = new DateTime(2024, 1, 1), AvailableTo = new DateTime(2024, 12, 31),
                    PublicWitnessingShifts = new ObservableCollection<PublicWitnessingShift> { new PublicWitnessingShift { ID = 31, DayOfWeek = 5, StartTime = new DateTime(2024, 1, 1, 8, 0, 0), EndTime = new DateTime(2024, 1, 1, 9, 0, 0), MaxPersons = 1 } } }
            };
            // Reservations 1 and 2 are added with position 2 first, so the printed names show that
            // the printer orders persons by Position.
            data.PublicWitnessingReservations = new ObservableCollection<PublicWitnessingReservation>
            {
                new PublicWitnessingReservation { ID = 1, ShiftID = 11, Date = new DateTime(2024, 3, 1), PersonID = 2, Position = 2 },
                new PublicWitnessingReservation { ID = 2, ShiftID = 11, Date = new DateTime(2024, 3, 1), PersonID = 1, Position = 1 },
                // on a disabled date of the location
                new PublicWitnessingReservation { ID = 3, ShiftID = 11, Date = new DateTime(2024, 3, 8), PersonID = 3, Position = 1 },
                new PublicWitnessingReservation { ID = 4, ShiftID = 21, Date = new DateTime(2024, 3, 22), PersonID = 3, Position = 1 },
                new PublicWitnessingReservation { ID = 5, ShiftID = 12, Date = new DateTime(2024, 3, 15), PersonID = 1, Position = 1, Deleted = true },
                // another month
                new PublicWitnessingReservation { ID = 6, ShiftID = 11, Date = new DateTime(2024, 4, 5), PersonID = 1, Position = 1 }
            };
            // The expected rows depend on this time format value: times print as 09:00-11:00.
            data.Settings.UserTimeFormat = 1;
            // These labels appear in the title row and in the header row of the schedule tables.
            data.CongregationLanguageUI.PublicWitnessingSchedule = "Public witnessing schedule";
            data.CongregationLanguageUI.Date = "Date";
            data.CongregationLanguageUI.Time = "Time";
            data.CongregationLanguageUI.Persons = "Persons";
            return data;
        }

        [Fact]
        public void PublicWitnessingScheduleMonth_ReservedShiftsOnly_ListsTheReservedShiftsWithTheirPersonsInPositionOrder()
        {
            var data = CreatePublicWitnessingData();
            string output = Path.Combine(folder, "Month.docx");

            // The true argument asks for reserved shifts only. The second result holds one entry
            // for each person with a part, formed as the congregation ID, a hyphen and the person
            // ID.
            var (success, personsWithPart) = ((bool, List<string>))Call("JW_Scheduler.ReportPrinters.FieldService.PublicWitnessingSchedulePrinter", "SaveScheduleMonth", data,
                new Month { Date = new DateTime(2024, 3, 1) }, true, NameFormats.FirstLastName, TestData.ShippedTemplate("PublicWitnessingSchedule"), output, ReportFileFormats.Word);

            Assert.True(success);
            // Persons 1 and 2 come from 1 March and person 3 from 22 March. The deleted booking of
            // 15 March and the April booking add no other entries.
            Assert.Equal(new[] { data.Congregation.ID + "-1", data.Congregation.ID + "-2", data.Congregation.ID + "-3" }, personsWithPart.OrderBy(x => x));

            List<List<string>> tables = Tables(output);
            // The title row holds the congregation name, the schedule label and the month.
            Assert.Equal(new[] { "Congregation Lund|Public witnessing schedule|March 2024" }, tables[0]);
            // Only shifts with bookings appear. The 8 March booking is on a disabled date and the
            // 15 March one is deleted, so both drop out. Location 1 shows its cart number in
            // brackets, and location 2 has none, so no brackets follow its name.
            Assert.Equal(new[]
            {
                "Date|Time|Location|Persons",
                "Friday 2024-03-01|09:00-11:00|Station Square (1)|Anna BergJonas Ek",
                "Friday 2024-03-22|10:00-12:00|Market|Lena Holm"
            }, tables[1]);
        }

        [Fact]
        public void PublicWitnessingScheduleWeeks_AllShifts_SkipsUnavailableDaysAndWritesDateAndLocationOnlyWhereTheyChange()
        {
            var data = CreatePublicWitnessingData();
            string output = Path.Combine(folder, "Weeks.docx");

            // the weeks of 4 March (8 March disabled) and 18 March (the market opens on 20 March); not the week of 11 March
            IList weeks = Weeks(new DateTime(2024, 3, 4), new DateTime(2024, 3, 18));
            // false asks for every shift on an open day, whether or not it has a booking.
            var (success, personsWithPart) = ((bool, List<string>))Call("JW_Scheduler.ReportPrinters.FieldService.PublicWitnessingSchedulePrinter", "SaveScheduleWeeks", data,
                weeks, false, NameFormats.FirstLastName, TestData.ShippedTemplate("PublicWitnessingSchedule"), output, ReportFileFormats.Word);

            Assert.True(success);
            // Only person 3 is reported. The weeks cover 4–10 and 18–24 March, so the bookings of
            // 1 and 15 March fall outside, and the one on 8 March is on a disabled date.
            Assert.Equal(new[] { data.Congregation.ID + "-3" }, personsWithPart);

            List<List<string>> tables = Tables(output);
            // The title runs from the first Monday to the Sunday of the last week: 04 to 24 March.
            Assert.Equal(new[] { "Congregation Lund|Public witnessing schedule|04 - 24 March 2024" }, tables[0]);
            // The week of 4 March adds nothing because its only Friday is disabled. On 22 March,
            // later rows leave Date blank because it repeats, and the 14:00 row also leaves
            // Location blank because Station Square repeats. Unbooked shifts print with an empty
            // Persons cell.
            Assert.Equal(new[]
            {
                "Date|Time|Location|Persons",
                "Friday 2024-03-22|10:00-12:00|Market|Lena Holm",
                "|09:00-11:00|Station Square (1)|",
                "|14:00-16:00||"
            }, tables[1]);
        }

        [Fact]
        public void PublicWitnessingScheduleWeek_PrintsOnePageForEachWeek()
        {
            var data = CreatePublicWitnessingData();
            string output = Path.Combine(folder, "Week.docx");

            // LastCommaFirstName prints each name as last name, comma, first name, as the expected
            // cells show.
            var (success, _) = ((bool, List<string>))Call("JW_Scheduler.ReportPrinters.FieldService.PublicWitnessingSchedulePrinter", "SaveScheduleWeek", data,
                Weeks(new DateTime(2024, 2, 26), new DateTime(2024, 3, 4), new DateTime(2024, 3, 11), new DateTime(2024, 3, 18), new DateTime(2024, 3, 25)), true, NameFormats.LastCommaFirstName, TestData.ShippedTemplate("PublicWitnessingSchedule"), output, ReportFileFormats.Word);

            Assert.True(success);
            List<List<string>> tables = Tables(output);
            // five weeks: 26 February, 4, 11, 18 and 25 March
            Assert.Equal(10, tables.Count);
            // Every week gives two tables, the title and then the schedule, so week n (counting
            // from 0) has its title at index 2n and its rows at 2n+1.
            Assert.Equal("Congregation Lund|Public witnessing schedule|26 February - 03 March 2024", tables[0][0]);
            Assert.Equal(new[] { "Date|Time|Location|Persons", "Friday 2024-03-01|09:00-11:00|Station Square (1)|Berg, AnnaEk, Jonas" }, tables[1]);
            // Index 6 is the fourth week, 18 March. Location 2 opens on 20 March, so its booking
            // of 22 March is printed.
            Assert.Equal("Congregation Lund|Public witnessing schedule|18 - 24 March 2024", tables[6][0]);
            Assert.Equal(new[] { "Date|Time|Location|Persons", "Friday 2024-03-22|10:00-12:00|Market|Holm, Lena" }, tables[7]);
            Assert.Equal("Congregation Lund|Public witnessing schedule|25 - 31 March 2024", tables[8][0]);
            // nothing reserved in the week of 25 March: the model row stays empty
            Assert.Equal(new[] { "Date|Time|Location|Persons", "|||" }, tables[9]);
        }

        [Fact]
        public void PublicWitnessingLocationsUtilization_CountsReservedAgainstOfferedPlacesOnTheAvailableDaysOfEachMonth()
        {
            var data = CreateDataObject();
            // Dates are taken relative to today because the report covers the current month and
            // the three before it.
            DateTime thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DateTime lastMonth = thisMonth.AddMonths(-1);
            data.FieldServiceLocations = new ObservableCollection<FieldServiceLocation> { new FieldServiceLocation { ID = 7, Name = "Station Square" } };
            var shifts = new ObservableCollection<PublicWitnessingShift>();
            // One shift for each weekday from 0 to 6, with two places each, so every open day
            // offers exactly 2 places.
            for (int day = 0; day < 7; day++)
            {
                shifts.Add(new PublicWitnessingShift { ID = 100 + day, DayOfWeek = day, StartTime = new DateTime(2024, 1, 1, 9, 0, 0), EndTime = new DateTime(2024, 1, 1, 11, 0, 0), MaxPersons = 2 });
            }
            data.PublicWitnessingLocations = new ObservableCollection<PublicWitnessingLocation>
            {
                new PublicWitnessingLocation
                {
                    // Open from the start of last month for a year, with the fourth day of this
                    // month disabled. The two oldest report months fall before the location opens.
                    ID = 1, LocationID = 7, CartNumber = "A",
                    AvailableFrom = lastMonth, AvailableTo = thisMonth.AddYears(1),
                    DisabledDates = new List<DateTime> { thisMonth.AddDays(3) },
                    PublicWitnessingShifts = shifts
                }
            };
            data.PublicWitnessingReservations = new ObservableCollection<PublicWitnessingReservation>
            {
                new PublicWitnessingReservation { ID = 1, ShiftID = 100 + (int)thisMonth.DayOfWeek, Date = thisMonth, PersonID = 1, Position = 1 },
                new PublicWitnessingReservation { ID = 2, ShiftID = 100 + (int)thisMonth.DayOfWeek, Date = thisMonth, PersonID = 2, Position = 2 },
                new PublicWitnessingReservation { ID = 3, ShiftID = 100 + (int)thisMonth.AddDays(1).DayOfWeek, Date = thisMonth.AddDays(1), PersonID = 1, Position = 1 },
                new PublicWitnessingReservation { ID = 4, ShiftID = 100 + (int)lastMonth.DayOfWeek, Date = lastMonth, PersonID = 1, Position = 1 }
            };
            data.CongregationLanguageUI.PublicWitnessingLocationsUtilization = "Locations utilization";

            string template = TestData.ShippedTemplate("PublicWitnessingLocationsUtilization");
            string output = Path.Combine(folder, "UtilizationOut.docx");

            Assert.True((bool)Call("JW_Scheduler.ReportPrinters.FieldService.PublicWitnessingLocationsUtilizationPrinter", "Save", data, template, output, ReportFileFormats.Word));

            // Worked example: in a 30-day month with one disabled day there are 2 × 29 = 58
            // places, and 3 bookings give round(300 / 58) = 5, printed as "5% (3/58)". Last month
            // is fully open, so it offers 2 × its number of days.
            int placesThisMonth = 2 * (DateTime.DaysInMonth(thisMonth.Year, thisMonth.Month) - 1);
            int placesLastMonth = 2 * DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month);
            List<List<string>> tables = Tables(output);
            // The header has an empty first cell and then the four months, newest first, as en-US
            // "MMM yy". The location row ends with two empty cells for the months before it
            // opened.
            Assert.Equal(new[]
            {
                "|" + string.Join("|", Enumerable.Range(0, 4).Select(i => thisMonth.AddMonths(-i).ToString("MMM yy", CultureInfo.GetCultureInfo("en-US")))),
                "Station Square (A)|" + Math.Round(300.0 / placesThisMonth) + "% (3/" + placesThisMonth + ")|" + Math.Round(100.0 / placesLastMonth) + "% (1/" + placesLastMonth + ")||"
            }, tables[1]);
        }

        #endregion

        #region Public talks

        [Fact]
        public void PublicTalkHistory_ShowsALocalTalkUnderItsOutlineAndYear_NotATalkGivenAway()
        {
            var data = CreateDataObject();
            data.CongregationLanguageUI.PublicTalkHistory = "Public talk history";
            data.CongregationLanguageOutlines = new List<Outline> { new Outline { Number = 1, Title = "How Well Do You Know God?" } };
            // Years are taken from today because the report columns are last year, this year and
            // next year.
            int year = DateTime.Now.Year;
            // a talk at the congregation's own hall is stored as LocalPublicTalk (PublicTalksLocalViewModel), one given elsewhere as AwayPublicTalk
            data.Assignments = new ObservableCollection<Assignment>
            {
                new Assignment { ID = 1, PersonID = 1, Date = new DateTime(year, 3, 8), Type = AssignmentTypes.LocalPublicTalk, OutlineNumber = 1, LanguageGroupID = -2 },
                new Assignment { ID = 2, PersonID = 1, Date = new DateTime(year - 1, 5, 4), Type = AssignmentTypes.AwayPublicTalk, OutlineNumber = 1, LanguageGroupID = -2 }
            };
            string output = Path.Combine(folder, "PublicTalkHistory.docx");

            // The test relies on the first entry of LanguageGroupsAll being the group that the
            // assignments' LanguageGroupID points to.
            Assert.True((bool)Call("JW_Scheduler.ReportPrinters.PublicTalks.PublicTalkHistoryPrinter", "SaveSchedule", data,
                data.LanguageGroupsAll.First(), TestData.ShippedTemplate("PublicTalkHistory"), output, ReportFileFormats.Word));

            List<string> rows = Tables(output)[0];
            // The header row ends with last year, this year and next year.
            Assert.EndsWith("|" + (year - 1) + "|" + year + "|" + (year + 1), rows[0]);
            // The local talk of 8 March this year prints as 03/08 in this year's column. The away
            // talk of last year leaves last year's column empty.
            Assert.EndsWith("||03/08|", rows[1]);
        }

        #endregion

        #region Territories

        /// <summary>
        /// Territory fixture. Territory number 12 has a category, custom notes 1 and a publisher
        /// note. Numbers 5 and 8 have no notes. Number 7 has only custom notes 2, and its single
        /// address is deleted.
        /// </summary>
        private static JWSchedulerDataObject CreateTerritoryData()
        {
            var data = CreateDataObject();
            // TerritoryCategory keeps a WPF colour: made without its constructor
            var category = (TerritoryCategory)RuntimeHelpers.GetUninitializedObject(typeof(TerritoryCategory));
            category.ID = 1;
            category.Code = "B";
            category.Name = "Business";
            data.TerritoryCategories = new ObservableCollection<TerritoryCategory> { category };
            data.Territories = new ObservableCollection<Territory>
            {
                new Territory { ID = 10, Number = 12, CategoryID = 1, CustomNotes1 = "Park at the back", NotesFromPublisher = "New gate code" },
                new Territory { ID = 11, Number = 5 },
                new Territory { ID = 12, Number = 7, CustomNotes2 = "Bring tracts in Polish" },
                new Territory { ID = 13, Number = 8 }
            };
            // Address 2 is the house that holds both apartments. Address 4 is deleted, so its
            // publisher note should never print.
            data.TerritoryAddresses = new ObservableCollection<TerritoryAddress>
            {
                new TerritoryAddress { ID = 1, TerritoryID = 10, Number = "5", Street = "Main Street", Suburb = "Lund", Notes = "Dog", NotesFromPublisher = "Asked for a visit" },
                new TerritoryAddress { ID = 2, TerritoryID = 10, Number = "3", Street = "Main Street", Suburb = "Lund", AddressType = 1 },
                new TerritoryAddress { ID = 3, TerritoryID = 11, Number = "1", Street = "Side Road", Suburb = "Lund" },
                new TerritoryAddress { ID = 4, TerritoryID = 12, Number = "9", Street = "Hill", Suburb = "Dalby", NotesFromPublisher = "Moved away", Deleted = true }
            };
            data.TerritoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>
            {
                new TerritoryAddressApartment { ID = 1, TerritoryID = 10, TerritoryAddressID = 2, Number = "4", Notes = "Night shift", NotesFromPublisher = "Speaks Arabic" },
                new TerritoryAddressApartment { ID = 2, TerritoryID = 10, TerritoryAddressID = 2, Number = "2" }
            };
            // The separator joins the apartment and house numbers, which gives 4/3 for apartment 4
            // of house 3.
            data.CongregationTerritory.ApartmentSeparator = "/";
            data.CongregationTerritory.CustomTerritoryNotes1 = "Parking";
            // Custom notes 2 has an empty heading, so those notes print without a label.
            data.CongregationTerritory.CustomTerritoryNotes2 = "";
            data.CongregationLanguageUI.Territory = "Territory";
            data.CongregationLanguageUI.Address = "Address";
            data.CongregationLanguageUI.Notes = "Notes";
            data.CongregationLanguageUI.NotesFromPublisher = "Notes from publisher";
            data.CongregationLanguageUI.TerritoryNotes = "Territory notes";
            data.CongregationLanguageUI.AddressNotesFromPublishers = "Address notes from publishers";
            return data;
        }

        [Fact]
        public void AddressNotesFromPublishers_ListsTheNotedAddressesAndApartmentsOfEachTerritory()
        {
            var data = CreateTerritoryData();
            string output = Path.Combine(folder, "AddressNotes.docx");

            Assert.True((bool)Call("JW_Scheduler.ReportPrinters.TerritoryPrinters.AddressNotesFromPublishersPrinter", "Save", data, TestData.ShippedTemplate("AddressNotesFromPublishers"), output, ReportFileFormats.Word));

            List<List<string>> tables = Tables(output);
            Assert.Equal(new[] { "Congregation Lund|Address notes from publishers" }, tables[0]);
            // Only publisher notes count here: the apartment's note and address 1's note. The
            // deleted address of territory 7 is left out. The territory cell combines the category
            // code, the territory number and the category name.
            Assert.Equal(new[]
            {
                "Territory|Address|Notes from publisher",
                "B-12 Business|4/3 Main Street Lund|Speaks Arabic",
                "B-12 Business|5 Main Street Lund|Asked for a visit"
            }, tables[1]);
        }

        [Fact]
        public void TerritoryNotes_AboutTerritories_PrintsEachNotedTerritoryWithHeadingsAndDropsTheAddressColumn()
        {
            var data = CreateTerritoryData();
            string output = Path.Combine(folder, "TerritoryNotesOut.docx");

            // true selects the notes about territories themselves rather than about their
            // addresses.
            Assert.True((bool)Call("JW_Scheduler.ReportPrinters.TerritoryPrinters.TerritoryNotesPrinter", "SaveSchedule", data,
                data.Territories.ToList(), true, TestData.ShippedTemplate("TerritoryNotes"), output, ReportFileFormats.Word));

            List<List<string>> tables = Tables(output);
            // Numbers 5 and 8 have no notes and get no row. For number 12, custom notes 1 carry
            // their Parking heading and the publisher note carries its label, both in one cell.
            // The Address column is removed from the template table.
            Assert.Equal(new[]
            {
                "Territory|Notes",
                "B-12 Business|Parking: Park at the backNotes from publisher: New gate code",
                // no heading for custom notes 2 in this congregation
                "7|Bring tracts in Polish"
            }, tables[1]);
        }

        [Fact]
        public void TerritoryNotes_AboutAddresses_PrintsTheAddressNotesOfTheSelectedTerritoriesOnly()
        {
            var data = CreateTerritoryData();
            string output = Path.Combine(folder, "AddressNotesOut.docx");

            // false selects address notes, and only territories 12 and 5 are passed in.
            Assert.True((bool)Call("JW_Scheduler.ReportPrinters.TerritoryPrinters.TerritoryNotesPrinter", "SaveSchedule", data,
                new List<Territory> { data.Territories[0], data.Territories[1] }, false, TestData.ShippedTemplate("TerritoryNotes"), output, ReportFileFormats.Word));

            List<List<string>> tables = Tables(output);
            // The Notes fields of addresses and apartments print here, not the publisher notes.
            // Apartment 2 and the address in territory 5 have no notes, so they give no row.
            Assert.Equal(new[]
            {
                "Territory|Address|Notes",
                "B-12 Business|4/3 Main Street Lund|Night shift",
                "B-12 Business|5 Main Street Lund|Dog"
            }, tables[1]);
        }

        #endregion

        #region Helpers

        /// <summary>Makes the internal printer with the data object and calls the named method.</summary>
        private static object Call(string printerType, string method, JWSchedulerDataObject data, params object[] arguments)
        {
            // Throws if the printer type name is not found in the program's assembly.
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(printerType, true);
            // The printer is constructed with its public or non-public constructor that takes the
            // data object.
            object printer = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            // The method name must not be overloaded, otherwise GetMethod cannot pick one.
            MethodInfo save = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The arguments must match the method's parameters in order. An exception thrown
            // inside the printer comes back wrapped in TargetInvocationException.
            return save.Invoke(printer, arguments);
        }

        /// <summary>A List&lt;Week&gt; (Week is internal) of the given Mondays.</summary>
        private static IList Weeks(params DateTime[] mondays)
        {
            // The list is made as List of Week, so it can be passed where the printer expects that
            // exact type.
            Type weekType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.Models.Week", true);
            IList weeks = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(weekType));
            foreach (DateTime date in mondays)
            {
                // Every Week is created with its non-public constructor allowed and then marked as
                // selected.
                object week = Activator.CreateInstance(weekType, true);
                weekType.GetProperty("Date").SetValue(week, date);
                weekType.GetProperty("IsSelected").SetValue(week, true);
                weeks.Add(week);
            }
            return weeks;
        }

        /// <summary>
        /// Sets the congregation name, the en-US culture and the yyyy-MM-dd date formats that every
        /// expected string in these tests depends on.
        /// </summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            dataObject.Congregation.Name = "Congregation Lund";
            dataObject.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            dataObject.Settings.DateFormat = "yyyy-MM-dd";
            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";

            ProgramUI ui = dataObject.CongregationLanguageUI;
            ui.Printed = "Printed";
            ui.Unassigned = "Unassigned";
            return dataObject;
        }

        /// <summary>Every table of the document (in the body and its sections), each as its rows' "cell|cell" texts.</summary>
        private static List<List<string>> Tables(string path)
        {
            // The document is opened read-only and closed before returning, so Dispose can delete
            // the folder.
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, false))
            {
                // Descendants also finds tables nested inside cells, in document order, and lists
                // each one as its own entry.
                return document.MainDocumentPart.Document.Body.Descendants<W.Table>()
                    .Select(t => t.Elements<W.TableRow>().Select(RowText).ToList())
                    .ToList();
            }
        }

        private static string RowText(W.TableRow row)
        {
            // Cells are joined with "|", and the non-empty paragraphs of a cell with a space, so
            // blank paragraphs add no stray spaces. A row of four empty cells therefore reads
            // "|||".
            return string.Join("|", row.Elements<W.TableCell>().Select(c => string.Join(" ", c.Elements<W.Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0))));
        }

        #endregion
    }
}
