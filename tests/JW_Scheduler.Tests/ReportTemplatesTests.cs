/*
 * Checks the shipped report templates against the report printing code, driving
 * SaveAndPrintViewModel and the midweek schedule printer through reflection. A helper builds the
 * view model without its constructor, loads the templates with FileReader.LoadTemplates and links
 * the Templates folder when it is missing. Two tests set the view model's private selection fields
 * and read back TemplatesAvailable and ReportTypesAvailable. The third fills the shipped
 * LifeAndMinistrySchedule template for two weeks into a temporary Word file and reads its tables
 * back with the Open XML SDK.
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
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace JW_Scheduler.Tests
{
    /// <summary>
    /// The report templates that ship beside the program (src/Templates): FileReader.LoadTemplates lists them and
    /// SaveAndPrintViewModel.TemplatesAvailable offers one for every report type that ProcessReport prints.
    /// </summary>
    public class ReportTemplatesTests
    {
        [Fact]
        public void EveryReportTypeThatProcessReportPrints_HasAShippedTemplateThatLoadTemplatesLists()
        {
            object viewModel = SaveAndPrintViewModelWithShippedTemplates(out Type type);
            // The selected report type is written straight into the private field, so anything a
            // property setter would do on selection is skipped; TemplatesAvailable is read back
            // after each change.
            FieldInfo reportType = type.GetField("_selectedReportType", BindingFlags.Instance | BindingFlags.NonPublic);
            PropertyInfo templatesAvailable = type.GetProperty("TemplatesAvailable");

            // Every enum value except the two that print nothing, NotSelected and PersonsNoReport.
            var printed = Enum.GetValues<ReportTypes>().Except(new[] { ReportTypes.NotSelected, ReportTypes.PersonsNoReport }).ToList();
            // The count pins the enum: adding or removing a report type fails here until this
            // number and the one in the category test are updated.
            Assert.Equal(89, printed.Count);
            foreach (ReportTypes report in printed)
            {
                reportType.SetValue(viewModel, report);
                var templates = (List<Template>)templatesAvailable.GetValue(viewModel);
                Assert.True(templates.Count > 0, report + " has no template");
                // A template passes only when its file exists on disk and its display name has no
                // underscore; the file path is the failure message.
                Assert.All(templates, t => Assert.True(File.Exists(t.FilePath) && !t.Name.Contains('_'), t.FilePath));
            }
        }

        // A SaveAndPrintViewModel (made without its WPF constructor) on the shipped templates as LoadTemplates lists them.
        // TEMPLATES_FOLDER ends in "\": where that is no separator it names a folder "Templates\" beside the program,
        // which is made a link to the shipped folder.
        private static object SaveAndPrintViewModelWithShippedTemplates(out Type type)
        {
            // The link is made only when the folder is absent, so later tests and runs reuse it;
            // it points at the Templates folder in the test output directory.
            if (!Directory.Exists(ProgramConstants.TEMPLATES_FOLDER))
            {
                Directory.CreateSymbolicLink(ProgramConstants.TEMPLATES_FOLDER, Path.Combine(AppContext.BaseDirectory, "Templates"));
            }
            var data = TestData.CreateDataObject();
            // LoadTemplates reads the folder the link makes visible, and its list is put on the
            // data object the view model is given below.
            data.Templates = new FileReader(data).LoadTemplates();
            type = typeof(JWSchedulerDataObject).Assembly.GetType("JW_Scheduler.ViewModels.PrintingViewModels.SaveAndPrintViewModel", true);
            // No constructor runs, so every field of the view model starts at its default value.
            object viewModel = RuntimeHelpers.GetUninitializedObject(type);
            // Writes the field behind the JWSchedulerDataObject property directly; it is the one
            // piece of state the two template tests set here.
            type.GetField("<JWSchedulerDataObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, data);
            return viewModel;
        }

        // The type box offers the selected category's report types, those whose templates sit in its folder: each printed type
        // is chosen with one category, and the CO's also offers those that MainViewModel's CO commands choose with it.
        [Fact]
        public void ReportTypesAvailable_OffersEachPrintedReportTypeInTheCategoryOfItsTemplatesFolder()
        {
            object viewModel = SaveAndPrintViewModelWithShippedTemplates(out Type type);

            // Maps each report type to the single non-CO category offering it; Add throws on a
            // repeated key, so a type listed in two such categories fails the test.
            var categoryOf = new Dictionary<ReportTypes, int>();
            var coReports = new List<ReportTypes>();
            // Category indexes 0 to 9 are walked; index 9 is the CO's, whose list may repeat types
            // from other categories and so is kept apart.
            for (int category = 0; category < 10; category++)
            {
                // Set through the private field so each index is read without the view model's
                // selection logic.
                type.GetField("_selectedReportCategoryIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, category);
                foreach (ReportTypes report in (List<ReportTypes>)type.GetProperty("ReportTypesAvailable").GetValue(viewModel))
                {
                    if (category == 9)
                    {
                        coReports.Add(report);
                    }
                    else
                    {
                        categoryOf.Add(report, category);
                    }
                }
            }

            // the CO's category also offers the reports that MainViewModel chooses with it from other screens
            Assert.Equal(89, categoryOf.Keys.Union(coReports).Count());
            // Spot checks of the mapping; for example the territory records sit in category 7 and
            // are also offered in the CO's category 9.
            Assert.Equal(0, categoryOf[ReportTypes.S88MeetingAttendanceRecord]);
            Assert.Contains(ReportTypes.TerritoryAssignmentRecords, coReports);
            Assert.Equal(7, categoryOf[ReportTypes.TerritoryAssignmentRecords]);
            Assert.Equal(1, categoryOf[ReportTypes.S10CongregationAnalysisReport]);
            Assert.Equal(3, categoryOf[ReportTypes.LifeAndMinistrySchedule]);
            Assert.Equal(8, categoryOf[ReportTypes.MaintenanceScheduleYearly]);
            Assert.Contains(ReportTypes.CODetailsHostShepherdingMeals, coReports);
            Assert.Contains(ReportTypes.S21PublisherCardsForCO, coReports);
        }

        [Fact]
        public void MidweekMeetingSchedule_FillsTheShippedTemplate_OnlyTheWeeksPrinted()
        {
            var data = TestData.CreateDataObject();
            data.Congregation.Name = "Congregation Lund";
            data.CongregationLanguageCultureInfo = CultureInfo.GetCultureInfo("en-US");
            data.Settings.DateFormat = "yyyy-MM-dd";
            data.Settings.ShortDateFormat = "yyyy-MM-dd";
            data.CongregationLanguageUI.MidweekMeetingSchedule = "Midweek meeting schedule";
            // The two assignments below point at these person IDs, and both full names must appear
            // in the first week's table.
            data.Persons = new ObservableCollection<Person> { new Person { PersonID = 1, FirstName = "Anna", LastName = "Berg" }, new Person { PersonID = 2, FirstName = "Jonas", LastName = "Ek" } };
            var monday = new DateTime(2025, 3, 3);
            // One schedule for the first week only, in language group -2 with a single school; the
            // assignments use the same group and school so they match it.
            data.CLMSchedules = new ObservableCollection<CLMSchedule> { new CLMSchedule { Date = monday, LanguageGroupID = -2, SchoolsThisWeek = 1 } };
            // The Memorial starts nine days after the Monday, inside the second week, which has no
            // schedule, so that week prints as an event page.
            data.CongregationEvents = new ObservableCollection<CongregationEvent> { new CongregationEvent { Type = EventTypes.Memorial, Name = "Memorial", StartDate = monday.AddDays(9) } };
            data.CLMAssignments = new ObservableCollection<CLMAssignment>
            {
                new CLMAssignment { Date = monday, PersonID = 1, PartType = PartTypes.TreasuresTalk, School = 1, LanguageGroupID = -2 },
                new CLMAssignment { Date = monday, PersonID = 2, PartType = PartTypes.BibleReading, School = 1, LanguageGroupID = -2 }
            };
            string template = TestData.ShippedTemplate("LifeAndMinistrySchedule");
            // A unique temporary file name, so repeated or parallel runs do not collide.
            string output = Path.Combine(Path.GetTempPath(), "nws-midweek-" + Guid.NewGuid().ToString("N") + ".docx");

            Assembly assembly = typeof(JWSchedulerDataObject).Assembly;
            Type weekType = assembly.GetType("JW_Scheduler.Models.Week", true);
            // Week is reached by name, so the list is made as List<Week> through MakeGenericType
            // to match the parameter SaveSchedule takes.
            var weeks = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(weekType));
            // Passing true lets Activator use a non-public parameterless constructor.
            object week = Activator.CreateInstance(weekType, true);
            weekType.GetProperty("Date").SetValue(week, monday);
            weeks.Add(week);
            object eventWeek = Activator.CreateInstance(weekType, true);
            weekType.GetProperty("Date").SetValue(eventWeek, monday.AddDays(7));
            weeks.Add(eventWeek);
            Type printerType = assembly.GetType("JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting.LifeAndMinistrySchedulePrinter", true);
            object printer = Activator.CreateInstance(printerType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
            // Arguments in order: the first language group, the two weeks, the name format, the
            // template, the output path and Word as file format; the result is unboxed as a (bool,
            // List<string>) tuple.
            var result = ((bool, List<string>))printerType.GetMethod("SaveSchedule").Invoke(printer, new object[]
            {
                data.LanguageGroupsAll.First(), weeks, NameFormats.FirstLastName, new Template { Type = "LifeAndMinistrySchedule", Name = "Midweek meeting schedule (1 Week)", FilePath = template }, output, ReportFileFormats.Word
            });

            Assert.True(result.Item1);
            using (WordprocessingDocument document = WordprocessingDocument.Open(output, false))
            {
                List<W.Table> tables = document.MainDocumentPart.Document.Body.Elements<W.Table>().ToList();
                // The first table is the header, whose text runs the congregation name, the report
                // title and the month with its year together with no separators.
                Assert.Equal("Congregation LundMidweek meeting scheduleMarch 2025", tables[0].InnerText);
                // each week's page: its date above its table of parts; the event week's page holds its date and event, no table
                Assert.Equal(3, tables.Count);
                // The first week's page shows a date two days after its Monday, in the yyyy-MM-dd
                // format set above.
                Assert.StartsWith("2025-03-05", tables[1].PreviousSibling().InnerText);
                // The event page follows the last table: the event's own start date and its name,
                // joined by " | ".
                Assert.Equal("2025-03-12 | Memorial", tables[2].NextSibling().InnerText);
                Assert.Contains("Anna Berg", tables[1].InnerText);
                Assert.Contains("Jonas Ek", tables[1].InnerText);
                Assert.DoesNotContain("<", document.MainDocumentPart.Document.Body.InnerText);
            }
            // Reached only when every assertion passes; a failing run leaves the file in the
            // temporary folder.
            File.Delete(output);
        }
    }
}
