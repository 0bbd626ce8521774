/*
 * Checks that two report printers fill the shipped Word template with a few records and save a
 * .docx. Each test builds a data object with a fixed culture, date formats and
 * congregation-language texts. It then creates the printer, which is an internal class, through
 * reflection with that data object, calls its save method by name and asserts the success flag.
 * Finally it opens the saved file with the Open XML SDK and compares its paragraphs. xUnit creates
 * a new instance of the class for each test, so each test writes into its own temporary folder,
 * which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// Report printers that fill a Word template (through the Spire.Doc stand-in): the shipped template
    /// (TestData.ShippedTemplate) is filled through the printer with a few records, and the saved .docx is read back.
    /// </summary>
    public class CongregationEventsAndPersonListPrinterTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" format (32 hex digits, no hyphens) gives each instance its own folder,
        /// so tests that run side by side never share output files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nws-printers-events-person-list-" + Guid.NewGuid().ToString("N"));

        public CongregationEventsAndPersonListPrinterTests()
        {
            // The folder must exist before a printer saves into it.
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes recursively. Only an IOException, such as a file still held open, is
            // swallowed so cleanup cannot fail a passing test; any other exception still
            // propagates.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        #region Data object and documents

        /// <summary>
        /// The data object without its constructor (which creates WPF DispatcherTimers): its fields are created as its
        /// field initialisers would (as in FileReaderWriterTests), and the congregation language is set up as a loaded
        /// program would have it.
        /// </summary>
        private static JWSchedulerDataObject CreateDataObject()
        {
            // Starts from the shared test data object, then sets only the values the expected
            // texts below depend on.
            var dataObject = TestData.CreateDataObject();

            // The expected headings use English month names.
            dataObject.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            dataObject.Congregation.Name = "Riverside";
            // The expected event lines follow these patterns: a single-day event with times shows
            // day, full month name and year; a multi-day event uses the range pattern, month name
            // then two-digit day, with the end day and year appended.
            dataObject.Settings.DateFormat = "dd MMMM yyyy";
            dataObject.Settings.ShortDateFormat = "dd/MM/yyyy";
            dataObject.Settings.DateRangeFormat = "MMMM dd";
            dataObject.Settings.UserTimeFormat = 1;
            // The title is expected as the congregation name, " - " and CongregationEvents. "None"
            // is the expected line when a month range has no events. Each event paragraph begins
            // with its type name from EventTypes.
            dataObject.CongregationLanguageUI = new ProgramUI
            {
                Printed = "Printed",
                None = "None",
                CongregationEvents = "Congregation Events",
                // In the order of HelperMethods.EventTypeToIndex.
                EventTypes = new List<string> { "Assembly", "Convention", "Special event", "Memorial", "Meeting day change", "No meeting", "Service overseer visit", "Other" },
                Everyone = "Everyone"
            };
            // The program's own UI texts stay at their defaults; only congregation-language texts
            // appear in the checked output.
            dataObject.ProgramUI = new ProgramUI();
            return dataObject;
        }

        /// <summary>The text of a paragraph as Word shows it: line breaks as "\n".</summary>
        private static string ParagraphText(W.Paragraph paragraph)
        {
            // Walks every descendant in document order, so text split across several runs is
            // joined. A Break becomes "\n" and a TabChar becomes "\t"; all other elements add
            // nothing. For example, a run "Assembly | Circuit assembly", a Break and a run with
            // the dates give two lines joined by "\n".
            var text = new StringBuilder();
            foreach (OpenXmlElement element in paragraph.Descendants())
            {
                if (element is W.Text t) text.Append(t.Text);
                else if (element is W.Break) text.Append('\n');
                else if (element is W.TabChar) text.Append('\t');
            }
            return text.ToString();
        }

        /// <summary>
        /// Returns only the top-level paragraphs of the body: paragraphs inside tables and headers
        /// are not included, so list indexes match the printed order.
        /// </summary>
        private static List<string> BodyParagraphs(string docxPath)
        {
            using var package = WordprocessingDocument.Open(docxPath, false);
            // ToList runs the query before the using declaration disposes the package at the end
            // of the method; a lazy Select would read a closed package.
            return package.MainDocumentPart.Document.Body.Elements<W.Paragraph>().Select(ParagraphText).ToList();
        }

        /// <summary>
        /// Collects every paragraph at any depth in the body and in each header part, joined by
        /// "\n". Footers are not searched. The DoesNotContain checks use it so that text anywhere
        /// in those parts is caught.
        /// </summary>
        private static string AllText(string docxPath)
        {
            using var package = WordprocessingDocument.Open(docxPath, false);
            IEnumerable<OpenXmlElement> roots = new OpenXmlElement[] { package.MainDocumentPart.Document.Body }
                .Concat(package.MainDocumentPart.HeaderParts.Select(p => (OpenXmlElement)p.Header));
            return string.Join("\n", roots.SelectMany(r => r.Descendants<W.Paragraph>()).Select(ParagraphText));
        }

        /// <summary>The printers are internal classes of the program: made and called through reflection.</summary>
        private static object Printer(string typeName, JWSchedulerDataObject data)
        {
            // throwOnError true makes a wrong type name fail the test at once instead of returning
            // null.
            Type type = typeof(JWSchedulerDataObject).Assembly.GetType(typeName, true);
            // NonPublic is included so a constructor that is not public and takes the data object
            // can be found.
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
        }

        private static object Call(object printer, string method, params object[] arguments)
        {
            // The method is looked up by name alone. An overloaded name would throw
            // AmbiguousMatchException, and an exception inside the printer arrives wrapped in
            // TargetInvocationException.
            return printer.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(printer, arguments);
        }

        /// <summary>The success flag of a printer's (bool, ...) result.</summary>
        private static bool Succeeded(object result) => result is bool b ? b : (bool)((ITuple)result)[0];

        #endregion

        #region Congregation events

        /// <summary>
        /// Four events: two inside the chosen months, one in the month after the last chosen month,
        /// and one deleted event inside the range. Only the first two must be printed.
        /// </summary>
        [Fact]
        public void CongregationEventsPrinter_ListsTheEventsOfTheChosenMonths()
        {
            var data = CreateDataObject();
            data.CongregationEvents = new ObservableCollection<CongregationEvent>
            {
                new CongregationEvent { ID = 1, Type = EventTypes.Assembly, Name = "Circuit assembly", Description = "Bring lunch", StartDate = new DateTime(2024, 3, 9), EndDate = new DateTime(2024, 3, 10) },
                new CongregationEvent { ID = 2, Type = EventTypes.NoMeeting, Name = "Hall cleaning", Description = "No meeting", StartDate = new DateTime(2024, 4, 20), StartTime = new DateTime(2024, 4, 20, 9, 0, 0), EndTime = new DateTime(2024, 4, 20, 12, 30, 0) },
                new CongregationEvent { ID = 3, Type = EventTypes.Convention, Name = "Regional convention", StartDate = new DateTime(2024, 5, 10), EndDate = new DateTime(2024, 5, 12) },
                new CongregationEvent { ID = 4, Type = EventTypes.Assembly, Name = "Deleted assembly", StartDate = new DateTime(2024, 3, 23), Deleted = true }
            };
            // The test reads the template file that ships with the program, not a copy made for
            // the test.
            string template = TestData.ShippedTemplate("CongregationEvents");
            // Both months start on day 1. Save takes the first and the last month, and the last
            // month counts to its end, so the April event is included.
            var march = new Month { Date = new DateTime(2024, 3, 1) };
            var april = new Month { Date = new DateTime(2024, 4, 1) };
            var printer = Printer("JW_Scheduler.ReportPrinters.Congregation.CongregationEventsPrinter", data);

            string word = Path.Combine(folder, "events.docx");
            // The argument order is first month, last month, template path, output path, format.
            Assert.True(Succeeded(Call(printer, "Save", march, april, template, word, ReportFileFormats.Word)));

            // Index 0 is the title, index 1 is the month range, and every paragraph after that
            // holds one event.
            List<string> paragraphs = BodyParagraphs(word);
            Assert.Equal("Riverside - Congregation Events", paragraphs[0]);
            Assert.Equal("March 2024 - April 2024", paragraphs[1]);
            // One paragraph per event of March and April (the last month counts to its end), in date order.
            Assert.Equal(4, paragraphs.Count);
            // The paragraph has three lines: type and name, dates, and description. The multi-day
            // event gets a day range, while the single-day event gets its date followed by start
            // and end times.
            Assert.Equal("Assembly | Circuit assembly\nMarch 09-10 2024\nBring lunch", paragraphs[2]);
            Assert.Equal("No meeting | Hall cleaning\n20 April 2024 09:00-12:30\nNo meeting", paragraphs[3]);
            Assert.DoesNotContain("Regional convention", AllText(word));
            Assert.DoesNotContain("Deleted assembly", AllText(word));
        }

        /// <summary>
        /// With no events and the same month given as both first and last, the range heading is
        /// that single month and one "None" paragraph follows. The body must hold exactly these
        /// three paragraphs.
        /// </summary>
        [Fact]
        public void CongregationEventsPrinter_WithoutEvents_PrintsNone()
        {
            var data = CreateDataObject();
            data.CongregationEvents = new ObservableCollection<CongregationEvent>();
            string template = TestData.ShippedTemplate("CongregationEvents");
            var june = new Month { Date = new DateTime(2024, 6, 1) };

            string word = Path.Combine(folder, "events.docx");
            Assert.True(Succeeded(Call(Printer("JW_Scheduler.ReportPrinters.Congregation.CongregationEventsPrinter", data), "Save", june, june, template, word, ReportFileFormats.Word)));

            Assert.Equal(new[] { "Riverside - Congregation Events", "June 2024", "None" }, BodyParagraphs(word));
        }

        #endregion

        #region Person list

        [Fact]
        public void PersonListPrinter_ListsThePersonsByNameWithTheirPrivilegeTags()
        {
            var data = CreateDataObject();
            // Privilege tags are printed from these abbreviations, for example "(P)" for a
            // publisher and "(RP)" for a regular pioneer.
            data.CongregationLanguageUI.ElderAbbreviation = "E";
            data.CongregationLanguageUI.MinisterialServantAbbreviation = "MS";
            data.CongregationLanguageUI.PublisherAbbreviation = "P";
            data.CongregationLanguageUI.RegularPioneerAbbreviation = "RP";
            // The input order differs from the expected output order. In the expected output, both
            // first and last names happen to be alphabetical, so the test does not show which name
            // the sort uses.
            data.Persons = new ObservableCollection<Person>
            {
                new Person { PersonID = 1, FirstName = "Jonas", LastName = "Ek", Privilege = Privilege.E },
                new Person { PersonID = 2, FirstName = "Anna", LastName = "Berg", Privilege = Privilege.PUB, PioneerStatus = PioneerStatusTypes.RegularPioneer },
                new Person { PersonID = 3, FirstName = "Carl", LastName = "Dahl", Privilege = Privilege.MS }
            };
            string template = TestData.ShippedTemplate("PersonList");
            var printer = Printer("JW_Scheduler.ReportPrinters.Persons.PersonListPrinter", data);
            string word = Path.Combine(folder, "persons.docx");

            // The arguments are the persons, the group heading ("Everyone", which is asserted as a
            // paragraph), a bool, the name format, the template, the output path and the format.
            Assert.True(Succeeded(Call(printer, "SaveSchedule", data.Persons.ToList(), "Everyone", true, NameFormats.FirstLastName, template, word, ReportFileFormats.Word)));

            List<string> paragraphs = BodyParagraphs(word);
            Assert.Equal("Riverside", paragraphs[0]);
            Assert.Contains("Everyone", paragraphs);
            // All persons share one paragraph separated by line breaks. RemoveEmptyEntries drops
            // blank lines, so exactly one line per person is expected.
            string[] lines = paragraphs.Single(p => p.Contains("Anna Berg")).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, lines.Length);
            // StartsWith allows further text after the tags. The publisher privilege and the
            // regular pioneer status each add their own tag, in that order.
            Assert.StartsWith("Anna Berg (P) (RP)", lines[0]);
            Assert.StartsWith("Carl Dahl (MS)", lines[1]);
            Assert.StartsWith("Jonas Ek (E)", lines[2]);
        }

        #endregion
    }
}
