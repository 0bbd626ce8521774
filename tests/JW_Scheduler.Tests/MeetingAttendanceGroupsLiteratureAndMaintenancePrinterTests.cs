/*
 * Builds a data object with a few records and has a report printer fill its shipped template into
 * a .docx in a temp folder of its own. It then opens that output with the Open XML SDK and
 * compares the tables' text row by row. Save creates the printer with the data object and calls
 * its SaveSchedule with the arguments that printer takes. RowText, CellText and CellLines flatten
 * rows and cells into strings. CreateDataObject fixes the congregation name, the en-US culture and
 * yyyy-MM-dd date formats, so the expected strings can be written out in full.
 */
using System;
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
    /// The S-88 meeting attendance, other groups, literature requests and maintenance calendar printers, filled through the
    /// Spire.Doc stand-in from the shipped template (TestData.ShippedTemplate) and read back. The printers are internal: made and called
    /// through reflection; the data object is made without its constructor (WPF DispatcherTimers).
    /// </summary>
    public class MeetingAttendanceGroupsLiteratureAndMaintenancePrinterTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the output folders of parallel tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-printers-attendance-groups-literature-maintenance-" + Guid.NewGuid().ToString("N"));

        public MeetingAttendanceGroupsLiteratureAndMaintenancePrinterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            try
            {
                // Removes every output the test wrote. An IOException, such as from a document
                // still open, is ignored so that cleanup does not fail the test.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        #region S-88

        /// <summary>
        /// Builds one month's record, with each array giving weeks 1 to 5 in order. A missing array
        /// leaves all five weeks null. A shorter array leaves its later weeks null, because
        /// ElementAtOrDefault returns null past the end.
        /// </summary>
        private static MeetingAttendanceRecord Record(int year, int month, int languageGroupID, int?[] midweek, int?[] midweekOnline = null, int?[] weekend = null)
        {
            var record = new MeetingAttendanceRecord { Date = new DateTime(year, month, 1), LanguageGroupID = languageGroupID };
            midweek = midweek ?? new int?[5];
            midweekOnline = midweekOnline ?? new int?[5];
            weekend = weekend ?? new int?[5];
            record.Week1Midweek = midweek.ElementAtOrDefault(0); record.Week2Midweek = midweek.ElementAtOrDefault(1); record.Week3Midweek = midweek.ElementAtOrDefault(2);
            record.Week4Midweek = midweek.ElementAtOrDefault(3); record.Week5Midweek = midweek.ElementAtOrDefault(4);
            record.Week1MidweekOnline = midweekOnline.ElementAtOrDefault(0); record.Week2MidweekOnline = midweekOnline.ElementAtOrDefault(1); record.Week3MidweekOnline = midweekOnline.ElementAtOrDefault(2);
            record.Week4MidweekOnline = midweekOnline.ElementAtOrDefault(3); record.Week5MidweekOnline = midweekOnline.ElementAtOrDefault(4);
            record.Week1Weekend = weekend.ElementAtOrDefault(0); record.Week2Weekend = weekend.ElementAtOrDefault(1); record.Week3Weekend = weekend.ElementAtOrDefault(2);
            record.Week4Weekend = weekend.ElementAtOrDefault(3); record.Week5Weekend = weekend.ElementAtOrDefault(4);
            return record;
        }

        private JWSchedulerDataObject S88Data()
        {
            var data = CreateDataObject();
            // Group 7 is a language group, so its records can be printed on their own or added
            // into the congregation's.
            data.OtherGroups = new ObservableCollection<OtherGroup> { new OtherGroup { ID = 7, Name = "Spanish", IsLanguageGroup = true } };
            data.MeetingAttendanceRecords = new ObservableCollection<MeetingAttendanceRecord>
            {
                // service year 2024 (September 2023 - August 2024)
                Record(2023, 9, -2, new int?[] { 50, 60, 70, null, null }, new int?[] { 10, 10, 10, null, null }, new int?[] { 80, 90, null, null, null }),
                Record(2023, 10, -2, new int?[] { 40, 40, 40, 40, null }),
                Record(2023, 9, 7, new int?[] { 20, 20, null, null, null }),
                // service year 2023
                Record(2022, 9, -2, new int?[] { 30, 30, null, null, null }),
                // before both service years
                Record(2022, 8, -2, new int?[] { 99, 99, 99, 99, null })
            };
            // The template's labels come from these UI strings, so the expected header rows read
            // "Service year 2024|Meetings|Total|Average" and "Average each month".
            ProgramUI ui = data.CongregationLanguageUI;
            ui.S88MeetingAttendanceRecords = "Meeting attendance record";
            ui.MidweekMeeting = "Midweek meeting";
            ui.WeekendMeeting = "Weekend meeting";
            ui.ServiceYear = "Service year";
            ui.NumberOfMeetings = "Meetings";
            ui.TotalAttendance = "Total";
            ui.AverageAttendanceEachWeek = "Average";
            ui.AverageAttendanceEachMonth = "Average each month";
            return data;
        }

        private object S88Year(int number)
        {
            Type yearType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.Models.Year", true);
            // Year is reached by name, and the true argument lets Activator use a non-public
            // parameterless constructor. Only Number is set.
            object year = Activator.CreateInstance(yearType, true);
            yearType.GetProperty("Number").SetValue(year, number);
            return year;
        }

        private List<List<string>> SaveS88(JWSchedulerDataObject data, MeetingAttendanceTypesWithCombined type, OtherGroup group, bool combined, string template, string name)
        {
            string output = Path.Combine(folder, name + ".docx");
            // The arguments follow SaveSchedule's order: attendance type, group, year, two byte
            // arrays passed empty, whether to add all groups together, template, output path and
            // file format.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Secretary.S88MeetingAttendancePrinter", data,
                type, group, S88Year(2024), Array.Empty<byte>(), Array.Empty<byte>(), combined, template, output, ReportFileFormats.Word));
            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                // Each table becomes a list of row strings, in the order the tables appear in the
                // body.
                return document.MainDocumentPart.Document.Body.Elements<W.Table>().Select(t => t.Elements<W.TableRow>().Select(RowText).ToList()).ToList();
            }
        }

        [Fact]
        public void S88_FillsTwoServiceYearsByMonth_InPersonOnly_ForTheCongregation()
        {
            var data = S88Data();
            string template = TestData.ShippedTemplate("S88MeetingAttendanceRecord");
            List<List<string>> tables = SaveS88(data, MeetingAttendanceTypesWithCombined.InPerson, data.LanguageGroupsAll[0], false, template, "S88InPerson");

            // There are five tables: the title, then midweek for 2023 and 2024, then weekend for
            // 2023 and 2024, as the indexes below show.
            Assert.Equal(5, tables.Count);
            Assert.Equal("Congregation Lund|Meeting attendance record", tables[0][0]);

            List<string> midweek2024 = tables[2];
            // The 2024 table has a header row, twelve month rows from September to August and an
            // average row: 14 in all.
            Assert.Equal(14, midweek2024.Count);
            Assert.Equal("Service year 2024|Meetings|Total|Average", midweek2024[0]);
            // September 2023: 50 + 60 + 70 = 180 over 3 meetings, an average of 60. October: 4 ×
            // 40 = 160, an average of 40.
            Assert.Equal("September|3|180|60", midweek2024[1]);
            Assert.Equal("October|4|160|40", midweek2024[2]);
            // Months with no record leave their cells empty. The monthly average is (60 + 40) / 2
            // = 50.
            Assert.Equal("November|||", midweek2024[3]);
            Assert.Equal("August|||", midweek2024[12]);
            // the average of the months that had meetings
            Assert.Equal("Average each month|||50", midweek2024[13]);

            // The 2023 table holds only September 2022: 30 + 30 = 60, an average of 30. The August
            // 2022 record is before both service years and appears nowhere, and the language
            // group's record is not counted for the congregation.
            List<string> midweek2023 = tables[1];
            Assert.Equal("Service year 2023|Meetings|Total|Average", midweek2023[0]);
            Assert.Equal("September|2|60|30", midweek2023[1]);
            Assert.Equal("Average each month|||30", midweek2023[13]);

            // Weekend September 2023: 80 + 90 = 170 over 2 meetings, an average of 85. The 2023
            // weekend table has no figures.
            Assert.Equal("September|2|170|85", tables[4][1]);
            Assert.Equal("October|||", tables[4][2]);
            Assert.Equal("September|||", tables[3][1]);
        }

        [Fact]
        public void S88_CombinedType_AddsOnlineAttendance()
        {
            var data = S88Data();
            // Combined adds each week's online count to the in-person count.
            List<List<string>> tables = SaveS88(data, MeetingAttendanceTypesWithCombined.Combined, null, false, TestData.ShippedTemplate("S88MeetingAttendanceRecord"), "S88Combined");

            // September: (50+10) + (60+10) + (70+10) = 210, an average of 70. October has no
            // online figures and stays at 160 and 40. The monthly average becomes (70 + 40) / 2 =
            // 55.
            Assert.Equal("September|3|210|70", tables[2][1]);
            Assert.Equal("October|4|160|40", tables[2][2]);
            Assert.Equal("Average each month|||55", tables[2][13]);
        }

        [Fact]
        public void S88_LanguageGroup_OrAllGroupsCombined()
        {
            var data = S88Data();
            OtherGroup spanish = data.LanguageGroupsAll.Single(x => x.ID == 7);

            List<List<string>> group = SaveS88(data, MeetingAttendanceTypesWithCombined.InPerson, spanish, false, TestData.ShippedTemplate("S88MeetingAttendanceRecord"), "S88Group");
            // The group's name is added to the title and only its own records count: September is
            // 20 + 20 = 40 over 2 meetings, an average of 20, and October has none.
            Assert.Equal("Congregation Lund - Spanish|Meeting attendance record", group[0][0]);
            Assert.Equal("September|2|40|20", group[2][1]);
            Assert.Equal("October|||", group[2][2]);

            // all groups added: the meetings are the most any group held, the totals and averages are added
            List<List<string>> all = SaveS88(data, MeetingAttendanceTypesWithCombined.InPerson, spanish, true, TestData.ShippedTemplate("S88MeetingAttendanceRecord"), "S88All");
            Assert.Equal("Congregation Lund|Meeting attendance record", all[0][0]);
            // September: meetings are max(3, 2) = 3, the total is 180 + 40 = 220 and the average
            // is 60 + 20 = 80. October has the congregation's figures alone, and the title drops
            // the group's name.
            Assert.Equal("September|3|220|80", all[2][1]);
            Assert.Equal("October|4|160|40", all[2][2]);
        }

        #endregion

        [Fact]
        public void OtherGroups_ListsEachGroupWithItsPersonsHere_CaptainFirst()
        {
            var data = CreateDataObject();
            // All persons share CongregationID "C1", so a group entry "C1-" followed by a PersonID
            // names one of them. The fourth person is marked as moved.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, CongregationID = "C1", FirstName = "Anna", LastName = "Berg" },
                new Person { PersonID = 2, CongregationID = "C1", FirstName = "Jonas", LastName = "Ek" },
                new Person { PersonID = 3, CongregationID = "C1", FirstName = "Lena", LastName = "Holm" },
                new Person { PersonID = 4, CongregationID = "C1", FirstName = "Olof", LastName = "Moved", Moved = true }
            };
            data.OtherGroups = new ObservableCollection<OtherGroup>
            {
                new OtherGroup { ID = 1, Name = "Hall cleaning", PersonsInGroup = new ObservableCollection<string> { "C1-1", "C1-2", "C1-3", "C1-4" }, CaptainID = "C1-3" },
                new OtherGroup { ID = 2, Name = "Car group", PersonsInGroup = new ObservableCollection<string> { "C1-2" } },
                new OtherGroup { ID = 3, Name = "Empty group" },
                new OtherGroup { ID = 4, Name = "Deleted group", Deleted = true }
            };
            data.CongregationLanguageUI.OtherGroups = "Other groups";
            data.CongregationLanguageUI.Captain = "Captain";
            data.CongregationLanguageUI.None = "None";

            string template = TestData.ShippedTemplate("OtherGroups");
            string output = Path.Combine(folder, "OtherGroupsOut.docx");
            // This printer takes the name format, template, output path and file format.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Congregation.OtherGroupsPrinter", data, NameFormats.FirstLastName, template, output, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                Assert.Equal("Congregation Lund|Other groups", RowText(tables[0].Elements<W.TableRow>().First()));
                List<W.TableRow> rows = tables[1].Elements<W.TableRow>().ToList();
                // A header row plus one row for each group left after the deleted one is dropped.
                // The groups come out in name order: Car, Empty, Hall.
                Assert.Equal(4, rows.Count);
                Assert.Equal("Group|Persons", RowText(rows[0]));
                Assert.Equal("Car group (1)|Jonas Ek", RowText(rows[1]));
                // A group with no persons shows a count of 0 and the UI string "None".
                Assert.Equal("Empty group (0)|None", RowText(rows[2]));
                // The count is 3, not 4, because the moved person is left out. The captain comes
                // first with the "Captain" label, and each person is on a line of their own in the
                // cell, which CellLines splits.
                Assert.Equal("Hall cleaning (3)", CellText(rows[3], 0));
                Assert.Equal(new[] { "Lena Holm (Captain)", "Anna Berg", "Jonas Ek" }, CellLines(rows[3], 1));
                Assert.DoesNotContain("Olof", document.MainDocumentPart.Document.Body.InnerText);
            }
        }

        [Fact]
        public void LiteratureRequests_ListsOpenRequestsOnly_OrderedByStatusThenDate()
        {
            var data = CreateDataObject();
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek" }
            };
            data.LiteratureItems = new ObservableCollection<LiteratureItem> { new LiteratureItem { ID = 10, ItemNumber = "5414", Title = "Enjoy Life Forever!", Symbol = "lff" } };
            // Only requests 1 to 3, with Status 0 or 1, are expected in the printout. Those with
            // Status 3, 4 and 5 and the deleted one are left out.
            data.LiteratureRequests = new ObservableCollection<LiteratureRequest>
            {
                new LiteratureRequest { ID = 1, Date = new DateTime(2024, 3, 5), PersonID = 1, LiteratureItemID = 10, Language = "E", Quantity = 2, Status = 0 },
                new LiteratureRequest { ID = 2, Date = new DateTime(2024, 1, 9), PersonID = 2, LiteratureItemFreeText = "Large print Bible", Language = "E", Quantity = 1, Notes = "Urgent", Status = 0 },
                new LiteratureRequest { ID = 3, Date = new DateTime(2023, 12, 1), PersonID = 1, LiteratureItemFreeText = "Songbook", Language = "S", Quantity = 3, Status = 1 },
                new LiteratureRequest { ID = 4, Date = new DateTime(2023, 11, 1), PersonID = 1, LiteratureItemFreeText = "Delivered item", Quantity = 1, Status = 3 },
                new LiteratureRequest { ID = 5, Date = new DateTime(2023, 11, 1), PersonID = 1, LiteratureItemFreeText = "Cancelled item", Quantity = 1, Status = 4 },
                new LiteratureRequest { ID = 6, Date = new DateTime(2023, 11, 1), PersonID = 1, LiteratureItemFreeText = "Recurring item", Quantity = 1, Status = 5 },
                new LiteratureRequest { ID = 7, Date = new DateTime(2023, 11, 1), PersonID = 1, LiteratureItemFreeText = "Deleted item", Quantity = 1, Deleted = true }
            };
            data.CongregationLanguageUI.LiteratureRequests = "Literature requests";

            string template = TestData.ShippedTemplate("LiteratureRequests");
            string output = Path.Combine(folder, "LiteratureRequestsOut.docx");
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Congregation.LiteratureRequestsPrinter", data, NameFormats.FirstLastName, template, output, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                List<string> rows = document.MainDocumentPart.Document.Body.Elements<W.Table>().ElementAt(1).Elements<W.TableRow>().Select(RowText).ToList();
                // Rows sort by Status first, then Date. The two Status 0 requests come in date
                // order (9 January, then 5 March 2024), then the Status 1 request from December
                // 2023 despite its earlier date. A catalogue item prints as number, title and
                // symbol in parentheses; free text prints as written.
                Assert.Equal(new[]
                {
                    "Date|Publisher|Literature|Language|Quantity|Notes",
                    "2024-01-09|Jonas Ek|Large print Bible|E|1|Urgent",
                    "2024-03-05|Anna Berg|5414 Enjoy Life Forever! (lff)|E|2|",
                    "2023-12-01|Anna Berg|Songbook|S|3|"
                }, rows);
                // The title from the UI string appears in the body.
                Assert.Contains("Literature requests", document.MainDocumentPart.Document.Body.InnerText);
            }
        }

        [Fact]
        public void MaintenanceCalendar_OneTablePerCategoryWithTasks_MarksScheduledAndCompletedMonths()
        {
            var data = CreateDataObject();
            data.CongregationLanguageUI.MaintenanceCalendar = "Maintenance calendar";
            // Tasks whose CategoryID 0 matches no category are grouped under this ProgramUI label.
            data.ProgramUI.NoCategory = "No category";
            data.MaintenanceTaskCategories = new ObservableCollection<MaintenanceTaskCategory>
            {
                new MaintenanceTaskCategory { ID = 1, Name = "Building" },
                new MaintenanceTaskCategory { ID = 2, Name = "Civil" }
            };
            data.MaintenanceTasks = new ObservableCollection<MaintenanceTask>
            {
                new MaintenanceTask { ID = 11, CategoryID = 1, Name = "Roof", DatesCompleted = new List<DateTime> { new DateTime(2024, 2, 1), new DateTime(2023, 5, 1) } },
                new MaintenanceTask { ID = 12, CategoryID = 1, Name = "Gutters" },
                new MaintenanceTask { ID = 13, CategoryID = 0, Name = "Fire alarm" }
            };
            // For 2024, Roof has duties in February (also a completed date) and June. Gutters has
            // duties in October (assigned to a neighbor congregation), November (UserID 0) and
            // January 2025. The fire alarm's duty is deleted.
            data.Duties = new ObservableCollection<Duty>
            {
                new Duty { ID = 1, Date = new DateTime(2024, 2, 1), MaintenanceTaskID = 11, UserID = 5, Type = DutyTypes.MaintenanceTaskU1 },
                new Duty { ID = 2, Date = new DateTime(2024, 6, 1), MaintenanceTaskID = 11, UserID = 5, Type = DutyTypes.MaintenanceTaskU1 },
                new Duty { ID = 3, Date = new DateTime(2024, 10, 1), MaintenanceTaskID = 12, NeighborCongregationID = "N1", Type = DutyTypes.MaintenanceTaskU1 },
                new Duty { ID = 4, Date = new DateTime(2024, 11, 1), MaintenanceTaskID = 12, UserID = 0, Type = DutyTypes.MaintenanceTaskU1 },
                new Duty { ID = 5, Date = new DateTime(2025, 1, 1), MaintenanceTaskID = 12, UserID = 5, Type = DutyTypes.MaintenanceTaskU1 },
                new Duty { ID = 6, Date = new DateTime(2024, 3, 1), MaintenanceTaskID = 13, UserID = 5, Type = DutyTypes.MaintenanceTaskU1, Deleted = true }
            };

            string[] header = new[] { "<CATEGORY>", "<JAN>", "<FEB>", "<MAR>", "<APR>", "<MAY>", "<JUN>", "<JUL>", "<AUG>", "<SEP>", "<OCT>", "<NOV>", "<DEC>" };
            string template = TestData.ShippedTemplate("MaintenanceCalendar");
            string output = Path.Combine(folder, "MaintenanceCalendarOut.docx");
            // The year to print is passed as the int 2024.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Maintenance.MaintenanceCalendarPrinter", data, 2024, template, output, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                List<List<string>> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().Select(t => t.Elements<W.TableRow>().Select(RowText).ToList()).ToList();
                // the template table is replaced by one table for each category that has tasks ("No category" first, Civil has none)
                Assert.Equal(3, tables.Count);
                Assert.Equal("Congregation Lund|Maintenance calendar|2024", tables[0][0]);
                // The fire alarm's only duty is deleted, so its row is empty.
                Assert.Equal(new[] { "No category|Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec", "Fire alarm||||||||||||" }, tables[1]);
                // Roof: February has both a duty and a completion, giving ✓, and June has a duty
                // only, giving X; the May 2023 completion is outside the year. Gutters: the
                // October neighbor-congregation duty gives X, November with UserID 0 gives
                // nothing, and January 2025 is outside the year.
                Assert.Equal(new[]
                {
                    "Building|Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec",
                    "Gutters||||||||||X||",
                    "Roof||✓||||X||||||"
                }, tables[2]);
            }
        }

        [Fact]
        public void MaintenanceDutiesByPerson_APersonsDuty_IsNotListedUnderTheGroupWithTheSameID()
        {
            var data = CreateDataObject();
            data.CongregationLanguageUI.MaintenanceDutiesByPerson = "Maintenance duties by person";
            // The person's ID is 1, the same as the first group's ID, while the person belongs to
            // group 2.
            data.Persons = new ObservableCollection<Person> { new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", FieldServiceGroupID = 2 } };
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup>
            {
                new FieldServiceGroup { ID = 1, Name = "Group North" },
                new FieldServiceGroup { ID = 2, Name = "Group South" }
            };
            data.MaintenanceTaskCategories = new ObservableCollection<MaintenanceTaskCategory> { new MaintenanceTaskCategory { ID = 1, Name = "Building" } };
            data.MaintenanceTasks = new ObservableCollection<MaintenanceTask> { new MaintenanceTask { ID = 11, CategoryID = 1, Name = "Roof" } };
            data.Duties = new ObservableCollection<Duty>
            {
                new Duty { ID = 1, Date = new DateTime(2024, 2, 1), MaintenanceTaskID = 11, AssignTo = ScheduleAssignToTypes.Person, UserID = 1, Type = DutyTypes.MaintenanceTaskU1 }
            };

            string output = Path.Combine(folder, "MaintenanceDutiesByPersonOut.docx");
            // Prints January to March 2024. The false flag and the name format come before
            // template, path and format. This printer returns a success flag together with a list
            // of strings.
            var (success, _) = ((bool, List<string>))Save("JW_Scheduler.ReportPrinters.Maintenance.MaintenanceDutiesByPersonPrinter", data,
                new Month { Date = new DateTime(2024, 1, 1) }, new Month { Date = new DateTime(2024, 3, 1) }, false, NameFormats.FirstLastName,
                TestData.ShippedTemplate("MaintenanceDutiesByPerson"), output, ReportFileFormats.Word);

            Assert.True(success);
            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Anna Berg", text);
                Assert.Contains("Building Roof", text);
                // The absence of "Group North" shows that the duty is listed under the person
                // only.
                Assert.DoesNotContain("Group North", text);
            }
        }

        #region Helpers

        private static object Save(string printerType, JWSchedulerDataObject data, params object[] arguments)
        {
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(printerType, true);
            // Non-public binding flags let a non-public constructor be found, and the data object
            // is its only argument.
            object printer = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            // SaveSchedule is looked up by name, so it must not be overloaded. The arguments are
            // passed in the printer's own order, and the result comes back boxed: a bool for most
            // printers here and a tuple for MaintenanceDutiesByPersonPrinter.
            MethodInfo save = type.GetMethod("SaveSchedule", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return save.Invoke(printer, arguments);
        }

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            dataObject.Congregation.Name = "Congregation Lund";
            // en-US makes the month names read "September" and "Jan".
            dataObject.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            // Dates print as yyyy-MM-dd, as in the literature rows.
            dataObject.Settings.DateFormat = "yyyy-MM-dd";
            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";
            dataObject.CongregationLanguageUI.Printed = "Printed";
            return dataObject;
        }

        private static string CellText(W.TableRow row, int cell)
        {
            // Joins the cell's paragraphs with a space and drops empty ones, so a cell with a
            // blank paragraph reads the same as one without.
            return string.Join(" ", row.Elements<W.TableCell>().ElementAt(cell).Elements<W.Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0));
        }

        /// <summary>The lines of a cell: its paragraphs, and the line breaks within them.</summary>
        private static string[] CellLines(W.TableRow row, int cell)
        {
            // Walks each paragraph's descendants in order, turning Text into its string and Break
            // into a newline, then splits on newlines. A line break inside one paragraph therefore
            // gives two lines, just as two paragraphs would.
            return row.Elements<W.TableCell>().ElementAt(cell).Elements<W.Paragraph>()
                .SelectMany(p => string.Concat(p.Descendants().Select(e => e is W.Text t ? t.Text : e is W.Break ? "\n" : "")).Split('\n'))
                .Where(t => t.Length > 0).ToArray();
        }

        private static string RowText(W.TableRow row)
        {
            // Joins cells with "|" and keeps empty ones, so "November|||" is a month name followed
            // by three empty cells.
            return string.Join("|", Enumerable.Range(0, row.Elements<W.TableCell>().Count()).Select(i => CellText(row, i)));
        }


        #endregion
    }
}
