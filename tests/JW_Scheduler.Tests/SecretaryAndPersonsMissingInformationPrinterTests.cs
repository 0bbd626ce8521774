/*
 * Runs internal report printers end to end and checks the Word files they write. Each test takes a
 * data object from TestData.CreateDataObject and sets the persons, reports, groups and language
 * strings the printer reads. It then calls SaveSchedule through the Save helper, using a shipped
 * template and Word output, into a temporary folder owned by the test instance. The resulting
 * .docx is opened with the Open XML SDK. It is checked either as squeezed text, where line wraps
 * and spacing do not matter, or table by table through RowText, which joins cells with "|".
 * SaveSchedule takes different arguments for each printer, so every call must match that printer's
 * parameters in order and type.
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
    /// Report printers of src/ReportPrinters (Secretary, Persons) filled through the Spire.Doc stand-in: each test runs the
    /// printer's SaveSchedule on the shipped template (TestData.ShippedTemplate) to Word and reads it back. The printers are internal, so they are made and called through reflection; the data object is made without its
    /// constructor (WPF DispatcherTimers), as in FileReaderWriterTests.
    /// </summary>
    public class SecretaryAndPersonsMissingInformationPrinterTests : IDisposable
    {
        // Every printer reads JWSchedulerDataObject.Settings (DateFormat for <PRINTED_DATE>), and Settings keeps a field of the
        // WPF enum WindowState (_lastWindowState), so the Settings type does not load where WPF is missing. The tests pass
        // once that field is stored as an int behind the unchanged LastWindowState property.

        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-printers-secretary-missing-information-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty folder under
        /// the temp path.
        /// </summary>
        public SecretaryAndPersonsMissingInformationPrinterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes the folder with every file the test wrote. An IOException, such as from a
            // file still held open, is swallowed so cleanup does not turn a passing test into a
            // failure.
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void MissingReports_ListsPublishersWithoutMinistryReportByGroup_AndReturnsTheOverseers()
        {
            var data = CreateDataObject();
            // This is the first day of the previous month, built from the year and month of "now
            // minus one month". Run in January, it gives the first of December of the year before.
            DateTime lastMonth = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);
            // One month earlier still. It dates a report that lies before person 3's
            // DateOfFirstMonth.
            DateTime twoMonthsAgo = lastMonth.AddMonths(-1);

            // Two groups, each led by an elder marked as Overseer in the persons below. The report
            // must show both group names as headings.
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup>
            {
                new FieldServiceGroup { ID = 1, Name = "Group North" },
                new FieldServiceGroup { ID = 2, Name = "Group South" }
            };
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, FieldServiceGroupID = 1 },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.PUB, FieldServiceGroupID = 1 },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", Privilege = Privilege.PUB, FieldServiceGroupID = 2, DateOfFirstMonth = lastMonth },
                new Person { PersonID = 4, FirstName = "Peter", LastName = "Lund", Privilege = Privilege.E, FieldServiceGroupID = 1, GroupResponsibility = GroupResponsibilities.Overseer },
                new Person { PersonID = 5, FirstName = "Sara", LastName = "Nord", Privilege = Privilege.E, FieldServiceGroupID = 2, GroupResponsibility = GroupResponsibilities.Overseer }
            };
            // Only person 1's report should count as missing. Person 2 shared in the ministry, and
            // person 3's empty month is dated before DateOfFirstMonth.
            data.PublisherReports = new ObservableCollection<PublisherReport>
            {
                // Anna did not share in the ministry last month, and there is no remark: a missing report
                new PublisherReport { PersonID = 1, Date = lastMonth, SharedInMinistry = false, Remarks = "" },
                // Jonas reported
                new PublisherReport { PersonID = 2, Date = lastMonth, SharedInMinistry = true, Remarks = "" },
                // Lena's empty month lies before her first month as a publisher
                new PublisherReport { PersonID = 3, Date = twoMonthsAgo, SharedInMinistry = false, Remarks = "" }
            };
            // This heading follows the congregation name, and the assertions below read it as
            // "Congregation Lund Missing Reports".
            data.CongregationLanguageUI.MissingReports = "Missing Reports";

            string template = TestData.ShippedTemplate("MissingReports");

            string output = Path.Combine(folder, "MissingReports.docx");
            // This printer returns a (bool, List<string>) tuple, which is cast from the object
            // that reflection gives back. The three false flags, the name format, template, output
            // and format are passed in the order SaveSchedule declares them.
            var (success, overseerIDs) = ((bool, List<string>))Save("JW_Scheduler.ReportPrinters.Secretary.MissingReportsPrinter", data,
                false, false, false, NameFormats.FirstLastName, template, output, ReportFileFormats.Word);

            Assert.True(success);
            // The test expects only Persons[3] back. That is the overseer of group 1, where person
            // 1 is missing. Group 2's overseer is not returned, because nothing is listed as
            // missing in that group.
            Assert.Equal(new[] { data.Persons[3].ID }, overseerIDs);

            // The whole body text is read once, with white space removed, and every expected
            // string below is squeezed the same way.
            string text = WordText(output);
            Assert.Contains(Squeeze("Congregation Lund Missing Reports"), text);
            Assert.Contains(Squeeze("Group North"), text);
            Assert.Contains(Squeeze("Group South"), text);
            // The missing month appears in brackets in "MMM yy" form. Here it is formatted with
            // the thread's current culture.
            Assert.Contains(Squeeze("Anna Berg (" + lastMonth.ToString("MMM yy") + ")"), text);
            Assert.DoesNotContain(Squeeze("Jonas Ek"), text);
            Assert.DoesNotContain(Squeeze("Lena Holm"), text);
            // No "<" left means every placeholder tag of the template was replaced, including
            // <PRINTED_DATE>.
            Assert.DoesNotContain("<", text);
        }

        [Fact]
        public void Pioneers_FillsEachPioneerTable_AndDropsTheEmptySpecialPioneerAndMissionaryTables()
        {
            var data = CreateDataObject();
            // The printed month is March 2024. The April report below must be ignored because it
            // comes after this month.
            var month = new Month { Date = new DateTime(2024, 3, 1) };

            // Persons 3 and 4 are regular pioneers. Person 3 is infirm and has a pioneer school
            // date. Person 5 is a regular pioneer who has moved, and person 2 has no pioneer
            // status at all.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, PioneerStatus = PioneerStatusTypes.AuxiliaryPioneer },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.PUB },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm", Privilege = Privilege.PUB, PioneerStatus = PioneerStatusTypes.RegularPioneer, InfirmRP = true, DateOfRP = new DateTime(2019, 9, 1), DateOfPioneerSchool = new DateTime(2021, 5, 10) },
                new Person { PersonID = 4, FirstName = "Per", LastName = "Lund", Privilege = Privilege.MS, PioneerStatus = PioneerStatusTypes.RegularPioneer, DateOfRP = new DateTime(2022, 9, 1) },
                new Person { PersonID = 5, FirstName = "Olof", LastName = "Moved", Privilege = Privilege.PUB, PioneerStatus = PioneerStatusTypes.RegularPioneer, Moved = true }
            };
            // Person 2 becomes an auxiliary pioneer only through the March AP report. Person 4's
            // March report has AP false, which does not remove him from the regular table.
            data.PublisherReports = new ObservableCollection<PublisherReport>
            {
                new PublisherReport { PersonID = 1, Date = new DateTime(2024, 1, 1), AP = true },
                new PublisherReport { PersonID = 1, Date = new DateTime(2024, 3, 1), AP = true },
                new PublisherReport { PersonID = 1, Date = new DateTime(2024, 4, 1), AP = true }, // after the month printed
                new PublisherReport { PersonID = 2, Date = new DateTime(2024, 3, 1), AP = true }, // auxiliary pioneer for this month only
                new PublisherReport { PersonID = 4, Date = new DateTime(2024, 3, 1), AP = false }
            };
            data.CongregationLanguageUI.Pioneers = "Pioneers";
            data.CongregationLanguageUI.AuxiliaryPioneers = "Auxiliary pioneers";
            data.CongregationLanguageUI.RegularPioneers = "Regular pioneers";
            data.CongregationLanguageUI.Continuous = "Continuous";
            data.CongregationLanguageUI.InfirmPioneer = "Infirm";

            string template = TestData.ShippedTemplate("Pioneers");

            string word = Path.Combine(folder, "PioneersOut.docx");
            // PioneersPrinter takes the month and a true flag before the name format and returns
            // only a bool.
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Secretary.PioneersPrinter", data,
                month, true, NameFormats.FirstLastName, template, word, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                // Three tables remain: the first, which is not inspected here, then the auxiliary
                // and regular pioneer tables. The template's special pioneer and missionary tables
                // are gone because no person fills them.
                Assert.Equal(3, tables.Count);

                List<string> auxiliary = tables[1].Elements<W.TableRow>().Select(RowText).ToList();
                // Person 1, whose status is AuxiliaryPioneer, carries the Continuous text, and his
                // months run newest first: Mar 24, then Jan 24, with April left out. Person 2 is
                // listed through the single March report.
                Assert.Equal(new[] { "Name|Months", "Anna Berg (Continuous)|Mar 24, Jan 24", "Jonas Ek|Mar 24" }, auxiliary);

                List<string> regular = tables[2].Elements<W.TableRow>().Select(RowText).ToList();
                // Dates follow the yyyy-MM-dd formats set in CreateDataObject. The infirm text is
                // placed after the name, and a missing pioneer school date leaves the last cell
                // empty.
                Assert.Equal(new[] { "Name|Start date|Last pioneer school", "Lena Holm (Infirm)|2019-09-01|2021-05-10", "Per Lund|2022-09-01|" }, regular);

                string text = document.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Congregation Lund", text);
                Assert.Contains("March 2024", text);
                // Each count in brackets matches the rows of its table. The moved pioneer is not
                // counted.
                Assert.Contains("Auxiliary pioneers (2)", text);
                Assert.Contains("Regular pioneers (2)", text);
                Assert.DoesNotContain("Olof", text);
            }
        }

        [Fact]
        public void PersonsMissingInformation_ListsOnlyPersonsHereWithMissingCheckedFields()
        {
            var data = CreateDataObject();
            // Every checked field is switched off except email and phone, so a person is listed
            // only for lacking one of these two.
            data.Settings.MissingPersonInformationFieldsFirstName = false;
            data.Settings.MissingPersonInformationFieldsLastName = false;
            data.Settings.MissingPersonInformationFieldsAddress = false;
            data.Settings.MissingPersonInformationFieldsDateOfBirth = false;
            data.Settings.MissingPersonInformationFieldsFamily = false;
            data.Settings.MissingPersonInformationFieldsDateImmersed = false;
            data.Settings.EmergencyContactsMissingContactDetails = false;
            data.Settings.MissingPersonInformationFieldsEmail = true;
            data.Settings.MissingPersonInformationFieldsPhone = true;

            // Person 3 has a home phone but no mobile, and the phone check accepts that. Person 2
            // has neither field. Person 4 lacks both but has moved, so he is not listed.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Email = "anna@example.org", PhoneMobile = "0701" },
                new Person { PersonID = 2, FirstName = "Lena", LastName = "Holm" },
                new Person { PersonID = 3, FirstName = "Jonas", LastName = "Ek", PhoneHome = "0702" },
                new Person { PersonID = 4, FirstName = "Olof", LastName = "Moved", Moved = true }
            };
            data.CongregationLanguageUI.PersonsMissingInformation = "Persons missing information";
            data.CongregationLanguageUI.MissingPersonInformation = "Missing information";

            string template = TestData.ShippedTemplate("PersonsMissingInformation");

            string word = Path.Combine(folder, "MissingInformationOut.docx");
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Persons.PersonsMissingInformationPrinter", data,
                NameFormats.FirstLastName, template, word, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(word, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                // tables[1] holds the list. RowText gives "name|missing fields", with the heading
                // row first and the missing fields joined by ", ".
                List<string> rows = tables[1].Elements<W.TableRow>().Select(RowText).ToList();
                // ordered by last name; Anna has everything, Olof has moved
                Assert.Equal(new[] { "Name|Missing information", "Jonas Ek|Email", "Lena Holm|Email, Phone" }, rows);
                Assert.Contains("Persons missing information", document.MainDocumentPart.Document.Body.InnerText);
            }
        }

        [Fact]
        public void PublishersFieldServiceSummary_NotSeparatedByGroup_ListsTheInactivePublishers()
        {
            var data = CreateDataObject();
            data.FieldServiceGroups = new ObservableCollection<FieldServiceGroup> { new FieldServiceGroup { ID = 1, Name = "Group North" } };
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, FieldServiceGroupID = 1 },
                new Person { PersonID = 2, FirstName = "Olof", LastName = "Holm", Privilege = Privilege.PUB, FieldServiceGroupID = 1, Active = false, LastPublisherRecordServiceYear = 2022 }
            };
            data.CongregationLanguageUI.Inactive = "Inactive";

            string output = Path.Combine(folder, "PublishersSummaryOut.docx");
            // Arguments in order: month, the publishers to print, a heading text, two false flags,
            // name format, template, output and format. Only person 1 is in the list, so the test
            // expects the printer to find the inactive person 2 in data.Persons by itself.
            var (success, _) = ((bool, List<string>))Save("JW_Scheduler.ReportPrinters.Secretary.PublishersFieldServiceSummaryPrinter", data,
                new Month { Date = new DateTime(2024, 3, 1) }, new List<Person> { data.Persons[0] }, "All groups - Publishers", false, false,
                NameFormats.FirstLastName, TestData.ShippedTemplate("PublishersFieldServiceSummary"), output, ReportFileFormats.Word);

            Assert.True(success);
            // The year in brackets is LastPublisherRecordServiceYear, placed after the Inactive
            // label and the name.
            Assert.Contains(Squeeze("Inactive: Olof Holm (2022)"), WordText(output));
        }

        [Fact]
        public void RegularPioneerHours_PioneerAppointedThisMonth_PrintsAZeroAverage()
        {
            var data = CreateDataObject();
            // DateOfRP is the first day of the current month, so no earlier month of the service
            // year counts as pioneering. The test expects the average column to read 0.0.
            DateTime thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Lena", LastName = "Holm", Privilege = Privilege.PUB, PioneerStatus = PioneerStatusTypes.RegularPioneer, DateOfRP = thisMonth }
            };
            // Year is loaded by its full name. Activator is given nonPublic true, so a non-public
            // parameterless constructor is accepted.
            Type yearType = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.Models.Year", true);
            object serviceYear = Activator.CreateInstance(yearType, true);
            // A service year runs from September and carries the number of the year it ends in.
            // October 2024 gives 2025, and March 2024 gives 2024.
            yearType.GetProperty("Number").SetValue(serviceYear, thisMonth.Month >= 9 ? thisMonth.Year + 1 : thisMonth.Year);

            string output = Path.Combine(folder, "RegularPioneerHoursOut.docx");
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Secretary.RegularPioneerHoursPrinter", data,
                serviceYear, NameFormats.FirstLastName, TestData.ShippedTemplate("RegularPioneerHours"), output, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                // ElementAt(1) twice selects the second table and, within it, the second row,
                // which is the first row after the heading.
                W.TableRow row = document.MainDocumentPart.Document.Body.Elements<W.Table>().ElementAt(1).Elements<W.TableRow>().ElementAt(1);
                // Column 5 of that row holds the average. The text is compared as "0.0", so a
                // different decimal format would fail the test.
                Assert.Equal("0.0", RowText(row).Split('|')[5]);
            }
        }

        [Fact]
        public void UserAccess_ASharedPersonNoLongerInThePersons_KeepsTheOtherNamesAboveTheirOwnAccess()
        {
            var data = CreateDataObject();
            // Person 2 is marked Deleted while the SharedPerson with ID 2 below still exists. This
            // is the mismatch the test covers.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" },
                new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek", Deleted = true },
                new Person { PersonID = 3, FirstName = "Lena", LastName = "Holm" }
            };
            // Shared persons 1 and 2 keep a default UserAccess, and only the third gets Edit for
            // congregation sharing.
            data.SharedPersons = new ObservableCollection<SharedPerson>
            {
                new SharedPerson { ID = 1, FullNameReverse = "Berg, Anna", UserAccess = new UserAccess() },
                new SharedPerson { ID = 2, FullNameReverse = "Ek, Jonas", UserAccess = new UserAccess() },
                new SharedPerson { ID = 3, FullNameReverse = "Holm, Lena", UserAccess = new UserAccess { CongregationSharingAccess = ViewAccessTypes.Edit } }
            };
            data.CongregationLanguageUI.Edit = "Edit";
            data.CongregationLanguageUI.View = "View";
            data.CongregationLanguageUI.None = "None";

            string output = Path.Combine(folder, "UserAccessOut.docx");
            Assert.True((bool)Save("JW_Scheduler.ReportPrinters.Persons.UserAccessPrinter", data,
                NameFormats.FirstLastName, TestData.ShippedTemplate("UserAccess"), output, ReportFileFormats.Word));

            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                // Row 0 of this table holds the names and row 1 the access text beneath them, one
                // column per shared person. Cells are split back out of RowText's "|" joins.
                List<string[]> rows = document.MainDocumentPart.Document.Body.Descendants<W.Table>().ElementAt(1).Elements<W.TableRow>().Select(r => RowText(r).Split('|')).ToList();
                // Jonas was deleted: his column keeps no name, and Lena's name stays above her own access
                Assert.Equal("Anna Berg", rows[0][1]);
                // A default UserAccess prints the None text.
                Assert.Equal("None", rows[1][1]);
                // The third person stays in column 3, so the deleted person's column keeps its
                // place and each name stays above its own access.
                Assert.Equal("Lena Holm", rows[0][3]);
                Assert.Equal("Edit", rows[1][3]);
            }
        }

        #region Helpers

        /// <summary>Makes the internal printer with the data object and calls its SaveSchedule.</summary>
        private static object Save(string printerType, JWSchedulerDataObject data, params object[] arguments)
        {
            // Loads the printer by full type name from the application assembly. The true argument
            // makes a wrong name throw at once instead of returning null.
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(printerType, true);
            // The data object is the only constructor argument. The binding flags also allow a
            // non-public constructor.
            object printer = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            // GetMethod by name alone throws AmbiguousMatchException if a printer declares more
            // than one SaveSchedule.
            MethodInfo save = type.GetMethod("SaveSchedule", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The remaining arguments go to SaveSchedule unchanged, so their count and types must
            // match its parameters. Any exception inside arrives wrapped in
            // TargetInvocationException.
            return save.Invoke(printer, arguments);
        }

        private static JWSchedulerDataObject CreateDataObject()
        {
            // Starts from the shared test data and sets what every printer here reads. The
            // congregation name feeds the headings, and an en-US culture with yyyy-MM-dd formats
            // fixes the month names and dates the assertions expect.
            var dataObject = TestData.CreateDataObject();

            dataObject.Congregation.Name = "Congregation Lund";
            dataObject.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            dataObject.Settings.DateFormat = "yyyy-MM-dd";
            dataObject.Settings.ShortDateFormat = "yyyy-MM-dd";

            // These are the column headings and field names the printers take from the
            // congregation's language strings. Each test adds the further strings its printer
            // needs.
            ProgramUI ui = dataObject.CongregationLanguageUI;
            ui.Printed = "Printed";
            ui.Name = "Name";
            ui.Months = "Months";
            ui.StartDate = "Start date";
            ui.LastPioneerSchool = "Last pioneer school";
            ui.Email = "Email";
            ui.Phone = "Phone";
            return dataObject;
        }

        private static string RowText(W.TableRow row)
        {
            // Cells are joined with "|" and a cell's non-empty paragraphs with a space. An empty
            // cell therefore leaves nothing between its bars, as in "Per Lund|2022-09-01|".
            return string.Join("|", row.Elements<W.TableCell>().Select(c => string.Join(" ", c.Elements<W.Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0))));
        }

        private static string WordText(string path)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, false))
            {
                // Joins every Text element of the body and then removes white space, so text that
                // Word split across runs reads as one string.
                return Squeeze(string.Concat(document.MainDocumentPart.Document.Body.Descendants<W.Text>().Select(t => t.Text)));
            }
        }

        /// <summary>The text without white space, so a line wrap or word spacing does not matter.</summary>
        private static string Squeeze(string text)
        {
            // Applied to both the document text and the expected strings, so the two are compared
            // in the same form.
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        #endregion
    }
}
