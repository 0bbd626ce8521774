/*
 * Runs report printers against the shipped Word templates and checks what they write. Each test
 * builds a data object with CreateDataObject and fills its collections and labels. It then calls
 * the internal printer's SaveSchedule through Save, passing the argument list that printer
 * expects. Finally it opens the output with the Open XML SDK and compares each table row,
 * flattened by RowText, or the body text. xUnit makes a new instance of the class for each test,
 * so each test writes into its own temporary folder, which the constructor creates and Dispose
 * removes.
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
    /// The printers of SaveAndPrintViewModel.ProcessReport written from the report names (AllAssignmentsAndDutiesByPerson,
    /// GroupFieldServiceSummary, PersonDetailedInformation, CongregationResponsibilitiesByPerson): each test runs the printer's
    /// SaveSchedule on the shipped template (TestData.ShippedTemplate) and reads the result back. The printers are internal, so they are
    /// made and called through reflection; the data object is made without its constructor (WPF DispatcherTimers).
    /// </summary>
    public class PersonAssignmentsAndGroupSummaryPrinterTests : IDisposable
    {
        /// <summary>
        /// A new Guid in "N" format (32 hex digits, no hyphens) makes the folder name unique, so
        /// instances running in parallel never write to the same output files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-printers-person-assignments-group-summary-" + Guid.NewGuid().ToString("N"));

        public PersonAssignmentsAndGroupSummaryPrinterTests()
        {
            // The folder must exist before a printer saves into it; the tests build their output
            // paths with Path.Combine and never create it themselves.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletion is recursive; an IOException, such as a file still held open, is swallowed
            // so cleanup cannot fail a test, while any other exception still propagates.
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AllAssignmentsAndDuties_ListsEachPersonsPartsInTheMonthsByMeetingDate_AndReturnsThePersonsPrinted()
        {
            // CreateDataObject sets the congregation ID to "C1", so the IDs returned by the
            // printer read "C1-1", "C1-2" and so on.
            var data = CreateDataObject();
            string congregationID = data.Congregation.ID;

            // Anna and Jonas belong to group 3; Lena has no group, so the group's cleaning duty is
            // not hers.
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup> { new FieldServiceGroup { ID = 3, Name = "Group North" } };
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", CongregationID = congregationID, FieldServiceGroupID = 3 },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", CongregationID = congregationID, FieldServiceGroupID = 3 },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", CongregationID = congregationID }
            };
            // The report runs from March to April 2024, so the May prayer falls outside it; the
            // test expects only the March Bible reading for Anna.
            data.CLMAssignments = new ObservableCollection<CLMAssignment>
            {
                new CLMAssignment { PersonID = 1, Date = new DateTime(2024, 3, 4), PartType = PartTypes.BibleReading },
                new CLMAssignment { PersonID = 1, Date = new DateTime(2024, 5, 6), PartType = PartTypes.OpeningPrayer } // after the end month
            };
            // A schedule exists for the week of Monday 4 March, and the expected row shows the
            // reading on 2024-03-06, the Wednesday set as midweek meeting day, numbered "3.".
            data.CLMSchedules = new ObservableCollection<CLMSchedule> { new CLMSchedule { Date = new DateTime(2024, 3, 4) } };
            // Jonas's Saturday chairman part (9 March) and his 13 April talk are expected on the
            // following Sundays, 10 and 14 April. The deleted reader part is expected to be absent
            // from Anna's table.
            data.Assignments = new ObservableCollection<Assignment>
            {
                new Assignment { PersonID = 2, Date = new DateTime(2024, 3, 9), Type = AssignmentTypes.Chairman },
                new Assignment { PersonID = 2, Date = new DateTime(2024, 4, 13), Type = AssignmentTypes.LocalPublicTalk, PublicSpeakerCongregationID = congregationID, OutlineNumber = 12, OutlineName = "God's Love" },
                // a visiting speaker with the same number in his own congregation is not Jonas
                new Assignment { PersonID = 2, Date = new DateTime(2024, 4, 20), Type = AssignmentTypes.LocalPublicTalk, PublicSpeakerCongregationID = "other", OutlineNumber = 5 },
                new Assignment { PersonID = 1, Date = new DateTime(2024, 4, 27), Type = AssignmentTypes.WatchtowerReader, Deleted = true }
            };
            // A duty with AssignTo FieldServiceGroup carries the group ID in UserID, so UserID 3
            // here is Group North. It is expected in both members' tables, marked "(Group North)".
            // Anna's 23 March duty moves to Sunday 24 March, and her February duty lies before the
            // start month.
            data.Duties = new ObservableCollection<Duty>
            {
                new Duty { UserID = 3, AssignTo = ScheduleAssignToTypes.FieldServiceGroup, Date = new DateTime(2024, 3, 16), Type = DutyTypes.CleaningType1U1 },
                new Duty { UserID = 1, AssignTo = ScheduleAssignToTypes.Person, Date = new DateTime(2024, 3, 23), Type = DutyTypes.Duty1P1 },
                new Duty { UserID = 1, AssignTo = ScheduleAssignToTypes.Person, Date = new DateTime(2024, 2, 24), Type = DutyTypes.Duty1P1 } // before the start month
            };
            // These names are what the duty and cleaning rows print: Duty1P1 appears as
            // "Microphones" and CleaningType1U1 as "Weekly cleaning".
            data.CongregationSchedule.Duty1Name = "Microphones";
            data.CongregationSchedule.CleaningType1 = "Weekly cleaning";
            data.CongregationLanguageUI.AllAssignmentsAndDutiesByPerson = "All assignments and duties";
            data.CongregationLanguageUI.Date = "Date";
            data.CongregationLanguageUI.Assignments = "Assignments";
            data.CongregationLanguageUI.BibleReading = "Bible Reading";
            data.CongregationLanguageUI.Chairman = "Chairman";
            data.CongregationLanguageUI.LocalPublicTalk = "Public Talk";

            string template = TestData.ShippedTemplate("AllAssignmentsAndDutiesByPerson");

            string word = Path.Combine(folder, "AllAssignmentsOut.docx");
            // Arguments follow SaveSchedule's parameter order: the persons, start month, end
            // month, a flag, name format, template, output path and file format. The boxed result
            // is a tuple of the success flag and the IDs of the persons printed.
            var (success, personIDs) = ((bool, List<string>))Save("JW_Scheduler.ReportPrinters.Persons.AllAssignmentsAndDutiesByPersonPrinter", data,
                data.Persons.ToList(), new Month { Date = new DateTime(2024, 3, 1) }, new Month { Date = new DateTime(2024, 4, 1) }, false,
                NameFormats.FirstLastName, template, word, ReportFileFormats.Word);

            Assert.True(success);
            // Lena has nothing in the period: no section, not returned
            Assert.Equal(new[] { congregationID + "-1", congregationID + "-2" }, personIDs);

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Descendants<W.Table>().ToList();
                // Each printed person gets a header table and a body table, so two persons give
                // four tables; Descendants also finds tables nested deeper in the body.
                Assert.Equal(4, tables.Count);

                // The header cells are the congregation name, the report title, the person and the
                // month range, formatted with the en-US culture set in CreateDataObject.
                Assert.Equal("Congregation Lund|All assignments and duties|Anna Berg|March 2024 - April 2024", RowText(tables[0].Elements<W.TableRow>().First()));
                // midweek part on the Wednesday of its week, her own meeting duty on the Sunday; the group's cleaning on its own date
                Assert.Equal(new[] { "Date|Assignments", "2024-03-06|3. Bible Reading", "2024-03-16|Weekly cleaning (Group North)", "2024-03-24|Microphones" },
                    tables[1].Elements<W.TableRow>().Select(RowText).ToList());

                Assert.Equal("Congregation Lund|All assignments and duties|Jonas Ek|March 2024 - April 2024", RowText(tables[2].Elements<W.TableRow>().First()));
                Assert.Equal(new[] { "Date|Assignments", "2024-03-10|Chairman", "2024-03-16|Weekly cleaning (Group North)", "2024-04-14|Public Talk: #12 God's Love" },
                    tables[3].Elements<W.TableRow>().Select(RowText).ToList());

                // Lena had nothing in the period, so her name must appear nowhere in the document,
                // not just be missing from the returned IDs.
                Assert.DoesNotContain("Lena", document.MainDocumentPart.Document.Body.InnerText);
            }
        }

        [Fact]
        public void GroupFieldServiceSummary_ListsTheGroupsReportsWithTotals_AndTheInactiveWhoDidNotReportApart()
        {
            var data = CreateDataObject();
            // Only reports dated in March 2024 count; Jonas's February report with five studies is
            // outside the month.
            var month = new Month { Date = new DateTime(2024, 3, 1) };

            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup>
            {
                new FieldServiceGroup { ID = 1, Name = "Group North" },
                new FieldServiceGroup { ID = 2, Name = "Group South" }
            };
            // Lena is inactive and sent no report; Olof reports but is in group 2; Per is in group
            // 1 but has no publisher privilege. Only Anna and Jonas are expected in the table.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, FieldServiceGroupID = 1, Active = true },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.PUB, FieldServiceGroupID = 1, Active = true },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", Privilege = Privilege.PUB, FieldServiceGroupID = 1, Active = false },
                new Person { PersonID = 4, FirstName = "Olof", LastName = "Nord", Privilege = Privilege.PUB, FieldServiceGroupID = 2, Active = true },
                new Person { PersonID = 5, FirstName = "Per", LastName = "Alm", Privilege = Privilege.No, FieldServiceGroupID = 1, Active = true }
            };
            data.PublisherReports = new ObservableCollection<PublisherReport>
            {
                new PublisherReport { PersonID = 1, Date = new DateTime(2024, 3, 1), SharedInMinistry = true, BibleStudies = 2, AP = true, Hours = 30, Remarks = "Auxiliary" },
                new PublisherReport { PersonID = 2, Date = new DateTime(2024, 3, 1), SharedInMinistry = true, BibleStudies = 1, Remarks = "" },
                new PublisherReport { PersonID = 2, Date = new DateTime(2024, 2, 1), SharedInMinistry = true, BibleStudies = 5, Remarks = "" },
                new PublisherReport { PersonID = 4, Date = new DateTime(2024, 3, 1), SharedInMinistry = true, BibleStudies = 4, Remarks = "" }
            };
            data.CongregationLanguageUI.GroupFieldServiceSummary = "Group summary";
            data.CongregationLanguageUI.Total = "Total";
            data.CongregationLanguageUI.Inactive = "Inactive";

            string template = TestData.ShippedTemplate("GroupFieldServiceSummary");

            string word = Path.Combine(folder, "GroupSummaryOut.docx");
            // This printer takes the month, the group to summarise, template, output and format,
            // and returns a plain bool.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Secretary.GroupFieldServiceSummaryPrinter", data,
                month, data.FieldServiceGroups[0], template, word, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                // Elements returns only top-level tables. In the expected totals row, two
                // publishers shared in ministry, studies sum to 2 + 1 = 3, one is an auxiliary
                // pioneer and hours sum to 30.
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                Assert.Equal("Congregation Lund|Group summary|Group North|March 2024", RowText(tables[0].Elements<W.TableRow>().First()));

                // ordered by last name; the February report and the other group are not counted; Per is no publisher
                Assert.Equal(new[]
                {
                    "Name||||||",
                    "Anna Berg|þ|2|þ|30||Auxiliary",
                    "Jonas Ek|þ|1|¨|||",
                    "Total|2|3|1|30||"
                }, tables[1].Elements<W.TableRow>().Select(RowText).ToList());

                // InnerText covers the whole body, so the inactive list, which the test expects as
                // "Inactive: Lena Holm", can be checked wherever the template places it.
                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Inactive: Lena Holm", text);
                Assert.DoesNotContain("Olof", text);
                Assert.DoesNotContain("Per Alm", text);
            }
        }

        [Fact]
        public void CongregationResponsibilitiesByPerson_ListsEachPersonsResponsibilities_AssistantsMarked_GroupOnRequest()
        {
            var data = CreateDataObject();
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup> { new FieldServiceGroup { ID = 1, Name = "Group North" } };
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.E, FieldServiceGroupID = 1, GroupResponsibility = GroupResponsibilities.Overseer },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", Privilege = Privilege.MS, FieldServiceGroupID = 1, GroupResponsibility = GroupResponsibilities.Assistant }
            };
            // Jonas is secretary and KH operating committee member 2. Lena is secretary assistant
            // 1 and assistant 2 of the custom responsibility titled "Website". The expected rows
            // mark her assistant roles with "(Assistant)" and end each row with the group role and
            // group name.
            data.Congregation.SecretaryPersonID = 2;
            data.Congregation.SecretaryAssistant1PersonID = 3;
            data.Congregation.KingdomHallOperatingCommittee2PersonID = 2;
            data.Congregation.CustomResponsibility1Title = "Website";
            data.Congregation.CustomResponsibility1Assistant2PersonID = 3;

            ProgramUI ui = data.CongregationLanguageUI;
            ui.CongregationResponsibilitiesByPerson = "Responsibilities by person";
            ui.Secretary = "Secretary";
            ui.Assistant = "Assistant";
            // SPACECHAR is set to a single space so the pieces the printer joins with it match the
            // space-separated expected strings.
            ui.SPACECHAR = " ";
            ui.KHOperatingCommittee = "KH Operating Committee";
            ui.GroupOverseer = "Group overseer";
            ui.GroupAssistant = "Group assistant";

            string template = TestData.ShippedTemplate("CongregationResponsibilitiesByPerson");

            string word = Path.Combine(folder, "ResponsibilitiesOut.docx");
            // The string "Elders and servants" is expected as the header's third cell. The true
            // flag matches the group roles appearing in the expected rows.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Congregation.CongregationResponsibilitiesByPersonPrinter", data,
                data.Persons.ToList(), "Elders and servants", true, NameFormats.FirstLastName, template, word, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                // Anna has no responsibility and is expected to be left out, so the body table has
                // a header row and two person rows.
                Assert.Equal("Congregation Lund|Responsibilities by person|Elders and servants", RowText(tables[0].Elements<W.TableRow>().First()));
                // Anna has none and is left out
                Assert.Equal(new[]
                {
                    "Name|Responsibilities",
                    "Jonas Ek|Secretary KH Operating Committee Group overseer (Group North)",
                    "Lena Holm|Secretary (Assistant) Website (Assistant) Group assistant (Group North)"
                }, tables[1].Elements<W.TableRow>().Select(RowText).ToList());
            }
        }

        [Fact]
        public void PersonDetailedInformation_PrintsASectionPerPerson_SpiritualAndApprovedAssignmentsOnlyWhenIncluded()
        {
            var data = CreateDataObject();
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup> { new FieldServiceGroup { ID = 1, Name = "Group North" } };
            // Anna has contact details, a group, a baptism date and hospitality enabled. Jonas has
            // the weekend chairman and Duty1 uses enabled, which the test expects to read
            // "Chairman Microphones".
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Gender = Gender.Female, Address = "Storgatan 1", Email = "anna@example.org", PhoneMobile = "0701",
                    FieldServiceGroupID = 1, Privilege = Privilege.PUB, Active = true, Regular = true, DateOfBaptism = new DateTime(2010, 6, 5), UseForHospitality = true },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Gender = Gender.Male, Privilege = Privilege.E, Active = true, Regular = true,
                    UseForWeekendChairman = true, UseForDuty1 = true }
            };
            data.CongregationSchedule.Duty1Name = "Microphones";

            ProgramUI ui = data.CongregationLanguageUI;
            ui.PersonDetailedInformation = "Detailed information";
            ui.Address = "Address";
            ui.Mobile = "Mobile";
            ui.Gender = "Gender";
            ui.Male = "Male";
            ui.Female = "Female";
            ui.FieldServiceGroup = "Group";
            ui.Privilege = "Privilege";
            ui.Publisher = "Publisher";
            ui.Elder = "Elder";
            ui.Status = "Status";
            ui.Active = "Active";
            ui.Baptised = "Baptised";
            ui.Anointed = "Anointed";
            ui.CLMStudent = "CLM student";
            ui.Yes = "Yes";
            ui.No = "No";
            ui.Assignments = "Assignments";
            ui.And = "and";
            ui.Duties = "duties";
            ui.SPACECHAR = " ";
            ui.Chairman = "Chairman";
            ui.Hospitality = "Hospitality";

            string template = TestData.ShippedTemplate("PersonDetailedInformation");

            string word = Path.Combine(folder, "DetailedOut.docx");
            // Both inclusion flags are passed true, so the expected section ends with the
            // "Assignments and duties" row.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Persons.PersonDetailedInformationPrinter", data,
                data.Persons.ToList(), true, true, NameFormats.FirstLastName, template, word, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Descendants<W.Table>().ToList();
                // Two tables per person again: a header and a label/value table.
                Assert.Equal(4, tables.Count);
                Assert.Equal("Congregation Lund|Detailed information|Anna Berg", RowText(tables[0].Elements<W.TableRow>().First()));
                // The first row has two empty cells and reads "|". The baptism date uses the
                // yyyy-MM-dd short format. The phone cell prefixes the mobile number with its
                // label.
                Assert.Equal(new[]
                {
                    "|",
                    "Name|Anna Berg",
                    "Address|Storgatan 1",
                    "Phone|Mobile: 0701",
                    "Email|anna@example.org",
                    "Gender|Female",
                    "Group|Group North",
                    "Privilege|Publisher",
                    "Status|Active",
                    "Baptised|2010-06-05",
                    "Anointed|No",
                    "CLM student|No",
                    "Assignments and duties|Hospitality"
                }, tables[1].Elements<W.TableRow>().Select(RowText).ToList());

                Assert.Equal("Congregation Lund|Detailed information|Jonas Ek", RowText(tables[2].Elements<W.TableRow>().First()));
                List<string> jonas = tables[3].Elements<W.TableRow>().Select(RowText).ToList();
                Assert.Contains("Privilege|Elder", jonas);
                // Contains is used for Jonas because only these two rows are checked; his other
                // rows may differ from Anna's.
                Assert.Contains("Assignments and duties|Chairman Microphones", jonas);
            }
        }

        [Fact]
        public void AssignmentSlips_StudentsOnly_PrintsTheStudentsSlipsWithTheirAssistants_NoAssistantsOrOtherPartsSlips()
        {
            var data = CreateDataObject();
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", CongregationID = "C1" },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", CongregationID = "C1" },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", CongregationID = "C1" }
            };
            // 3 March 2025 is a Monday, the date every week, schedule and assignment here shares.
            var monday = new DateTime(2025, 3, 3);
            // One school this week in language group -2, whose first apply part is a
            // starting-a-conversation part.
            data.CLMSchedules = new ObservableCollection<CLMSchedule> { new CLMSchedule { Date = monday, LanguageGroupID = -2, SchoolsThisWeek = 1, Apply1Type = (int)ApplyPartTypes.StartingAConversation } };
            // Anna has a Treasures talk, not a student part. Jonas is the student on Apply1 and
            // Lena is his assistant, so with students-only slips only Jonas should get a slip.
            data.CLMAssignments = new ObservableCollection<CLMAssignment>
            {
                new CLMAssignment { Date = monday, PersonID = 1, PartType = PartTypes.TreasuresTalk, School = 1, LanguageGroupID = -2 },
                new CLMAssignment { Date = monday, PersonID = 2, PartType = PartTypes.Apply1, School = 1, LanguageGroupID = -2 },
                new CLMAssignment { Date = monday, PersonID = 3, PartType = PartTypes.Apply1Assistant, School = 1, LanguageGroupID = -2 }
            };
            // Week is fetched by name, and a List<Week> is built with MakeGenericType so the
            // argument matches the printer's parameter type. Activator.CreateInstance with true
            // also accepts a non-public parameterless constructor.
            Type weekType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.Models.Week", true);
            var weeks = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(weekType));
            object week = Activator.CreateInstance(weekType, true);
            weekType.GetProperty("Date").SetValue(week, monday);
            // The week is marked selected, matching how a week is picked for printing.
            weekType.GetProperty("IsSelected").SetValue(week, true);
            weeks.Add(week);
            string output = Path.Combine(folder, "slips.docx");

            // as ProcessReport calls it, with the slip box's last item
            var (success, persons) = ((bool, List<string>))Save("JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting.AssignmentSlipsPrinter", data,
                data.LanguageGroupsAll.First(), weeks, SlipOptions.StudentOnly, false, false, NameFormats.FirstLastName, TestData.ShippedTemplate("AssignmentSlips"), output, ReportFileFormats.Word);

            Assert.True(success);
            // Only Jonas is returned. Lena's name is expected only as his assistant on his slip,
            // with no slip of her own, and no "*" anywhere in the text.
            Assert.Equal(new[] { "C1-2" }, persons);
            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Jonas Ek", text);
                Assert.Contains("Lena Holm", text);
                Assert.DoesNotContain("Anna Berg", text);
                Assert.DoesNotContain("*", text);
            }
        }

        #region Helpers

        /// <summary>Makes the internal printer with the data object and calls its SaveSchedule.</summary>
        private static object Save(string printerType, JWSchedulerDataObject data, params object[] arguments)
        {
            // Passing true makes a misspelled type name throw at once instead of returning null.
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(printerType, true);
            // The NonPublic flag lets reflection find the printer's non-public constructor, which
            // takes the data object as its only argument.
            object printer = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            // GetMethod throws AmbiguousMatchException if SaveSchedule is overloaded and returns
            // null if it is missing. In that case Invoke fails with a NullReferenceException.
            MethodInfo save = type.GetMethod("SaveSchedule", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The arguments must match the parameters in number and type exactly, with no
            // conversions. An exception thrown inside the printer arrives wrapped in
            // TargetInvocationException, and the result comes back boxed for the caller to cast.
            return save.Invoke(printer, arguments);
        }

        private static JWSchedulerDataObject CreateDataObject()
        {
            var dataObject = TestData.CreateDataObject();

            // The congregation ID and name are what the expected person IDs and header cells are
            // built from in every test.
            dataObject.Congregation.ID = "C1";
            dataObject.Congregation.Name = "Congregation Lund";
            // Meeting days fix the dates in the expected rows: midweek parts move to Wednesday and
            // weekend parts and duties to Sunday.
            dataObject.Congregation.MidweekMeetingDay = DayOfWeek.Wednesday;
            dataObject.Congregation.WeekendMeetingDay = DayOfWeek.Sunday;
            // en-US gives English month names such as "March 2024" in the headers, independent of
            // the machine's culture.
            dataObject.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            // Both date formats are set, so every date the printers write reads like 2024-03-06.
            dataObject.Settings.DateFormat = "yyyy-MM-dd";
            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";
            dataObject.Settings.SelectedNameFormatIndex = (int)NameFormats.FirstLastName;

            // Labels shared by several reports, such as "Name" in table headers and "Phone" and
            // "Email" in the detailed information, are set here once instead of in each test.
            ProgramUI ui = dataObject.CongregationLanguageUI;
            ui.Printed = "Printed";
            ui.Name = "Name";
            ui.Email = "Email";
            ui.Phone = "Phone";
            return dataObject;
        }

        /// <summary>The cells joined by "|", the non-empty lines of a cell joined by a space.</summary>
        private static string RowText(W.TableRow row)
        {
            // Each Text element contributes its text and each Break a newline. A paragraph's
            // pieces are split on those newlines, empty lines dropped and the rest joined with a
            // space, then cells joined with "|". A cell with "a", a break and "b" reads "a b", and
            // a row of two empty cells reads "|".
            return string.Join("|", row.Elements<W.TableCell>().Select(c => string.Join(" ", c.Descendants<W.Paragraph>()
                .SelectMany(p => string.Concat(p.Descendants().Select(e => e is W.Text t ? t.Text : e is W.Break ? "\n" : "")).Split('\n'))
                .Where(t => t.Length > 0))));
        }

        #endregion
    }
}
