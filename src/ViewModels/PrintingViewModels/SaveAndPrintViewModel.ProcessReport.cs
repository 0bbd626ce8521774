/*
 * Turns the print dialog's current choices into one saved report. ProcessReport first copies the
 * chosen people and territories into the print lists. It then checks that the selected template
 * file exists, stores it as the default, and switches on SelectedReportType to build a printer
 * around JWSchedulerDataObject. Each printer gets the output path and file format and returns
 * success as a bool; many also return the people with a part, which is written to
 * JWSchedulerDataObject.PersonsWithPart. Chart-bearing reports build their chart bytes and run the
 * save inside Application.Current.Dispatcher.Invoke, while a missing template shows a modal error
 * and the method returns false.
 */
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using JW_Scheduler.ReportPrinters.CircuitOverseer;
using JW_Scheduler.ReportPrinters.Congregation;
using JW_Scheduler.ReportPrinters.Duties;
using JW_Scheduler.ReportPrinters.FieldService;
using JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting;
using JW_Scheduler.ReportPrinters.Maintenance;
using JW_Scheduler.ReportPrinters.Persons;
using JW_Scheduler.ReportPrinters.PublicTalks;
using JW_Scheduler.ReportPrinters.Secretary;
using JW_Scheduler.ReportPrinters.TerritoryPrinters;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Task = System.Threading.Tasks.Task;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class SaveAndPrintViewModel : ObservableObject
    {
        #region Methods
        /// <summary>
        /// Process the report for printing
        /// </summary>
        private bool ProcessReport(string outputFile, ReportFileFormats fileFormat)
        {
            // The print list is replaced only when the selection is not empty. With nothing
            // selected, SelectedPersonsToPrint keeps whatever it held before, so the person-based
            // reports below receive that earlier list rather than an empty one.
            if (SelectedPersonObjects.Count > 0)
            {
                // Clearing first keeps people from an earlier run out of the new list. For
                // example, a previous list of 5 and a new selection of 2 leaves exactly those 2,
                // not 7.
                SelectedPersonsToPrint.Clear();
                // The items are copied one by one into the existing collection instead of
                // assigning a new one. The instance stays the same, only its contents change, and
                // the order follows SelectedPersonObjects.
                foreach (Person selectedItem in SelectedPersonObjects)
                {
                    // Every selected person is added as it is. No duplicate or null check is made
                    // here, so the print list mirrors the selection exactly.
                    SelectedPersonsToPrint.Add(item: selectedItem);
                }
            }
            // Territories follow the same rule as people: only a non-empty selection replaces
            // SelectedTerritorysToPrint, and an empty one leaves the previous contents in place.
            if (SelectedTerritoryObjects.Count > 0)
            {
                // This clear has the same purpose as for people: the territory list holds only the
                // current selection after the copy, never a mix with an earlier one.
                SelectedTerritorysToPrint.Clear();
                foreach (Territory selectedItem in SelectedTerritoryObjects)
                {
                    // SelectedTerritorysToPrint is later passed without a ToList copy to the
                    // territory cards, addresses, maps and notes printers, so they read this same
                    // collection.
                    SelectedTerritorysToPrint.Add(item: selectedItem);
                }
            }
            // The result stays false on every path that never assigns it. That covers a missing
            // template file, and a report type with no matching case, because the switch below has
            // no default branch.
            bool result = false;
            // Template existence is checked once, up front. If the file is absent, no printer is
            // created and no default template is saved; only the error dialog in the else branch
            // runs.
            if (File.Exists(SelectedTemplate.FilePath))
            {
                // The template is stored as the default before the report is generated. The choice
                // is therefore kept even if the printer below returns false.
                SaveDefaultTemplate(selectedTemplateName: SelectedTemplate.Name);
                // PersonsWithPart is reset so that reports whose printer returns only a bool leave
                // it empty instead of holding the people from a previously generated report. The
                // tuple-returning cases overwrite it with their own list.
                JWSchedulerDataObject.PersonsWithPart = [];
                // Splitting output by group is turned off when only one group is selected or when
                // CanSeparateByGroup is false. In either case there is nothing to split.
                if (JWSchedulerDataObject.IsSingleGroupSelected || !CanSeparateByGroup)
                {
                    // This assigns the view model property itself, not a local. The option
                    // therefore stays off after this call, as well as for every printer below that
                    // reads SeparateByGroup.
                    SeparateByGroup = false;
                }
                // Exactly one case runs per call. Most cases cast the integer setting
                // SelectedNameFormatIndex to NameFormats and pass the template path, outputFile
                // and fileFormat; they differ in which dialog options they forward.
                switch (SelectedReportType)
                {
                    // Only the selected weeks are sent, in the order they appear in Weeks. This
                    // printer receives the whole SelectedTemplate object rather than just its file
                    // path. Its tuple return sets both the success flag and PersonsWithPart.
                    case ReportTypes.WeeklyOverview:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new WeeklyOverviewPrinter(JWSchedulerDataObject).SaveSchedule(selectedLanguageGroup: SelectedLanguageGroup, weeks: Weeks.Where(predicate: x => x.IsSelected).ToList(), includeFieldService: IncludeFieldService, includeAddresses: IncludeAddresses, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, template: SelectedTemplate, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // The field service groups report returns only a bool, so PersonsWithPart
                    // stays empty for it.
                    case ReportTypes.FieldServiceGroups:
                        // The grouping, totals, inactive, children and student switches are passed
                        // straight through. None of them is checked or combined here, so any
                        // combination the dialog allows reaches the printer unchanged.
                        result = new FieldServiceGroupsPrinter(JWSchedulerDataObject).SaveSchedule(
                            groupByFamily: GroupByFamily,
                            includeTotals: IncludeTotals,
                            includeFieldServiceMeetings: IncludeFieldServiceMeetings,
                            includeAddresses: IncludeAddresses,
                            includePrivilegeTags: IncludePrivilegeTags,
                            showUnassigned: ShowUnassigned,
                            showFamilyHeadsOnly: ShowFamilyHeadsOnly,
                            includeInactive: IncludeInactive,
                            includeChildren: IncludeChildren,
                            includeCLMStudents: IncludeCLMStudents,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Apart from the name format and the template, nothing from the dialog's
                    // selection is sent. The output therefore depends only on what
                    // JWSchedulerDataObject holds.
                    case ReportTypes.OtherGroups:
                        result = new OtherGroupsPrinter(JWSchedulerDataObject).SaveSchedule(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.CongregationAnnouncements:
                        // The announcements printer exposes Save rather than SaveSchedule and
                        // takes no name format from the dialog.
                        result = new CongregationAnnouncementsPrinter(JWSchedulerDataObject).Save(templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        // The diagnostics flag is set after the call whatever the printer
                        // returned, so a failed save still marks it true.
                        JWSchedulerDataObject.DiagnosticsReport.CongregationAnnouncements = true;
                        break;
                    case ReportTypes.CongregationEvents:
                        // The start and end month pickers define the range. The same pair also
                        // feeds the usage histories, duties, cleaning, garden care and public talk
                        // reports further down.
                        result = new CongregationEventsPrinter(JWSchedulerDataObject).Save(startMonth: SelectedStartMonth, endMonth: SelectedEndMonth, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        // As with announcements, this flag is set regardless of whether the events
                        // save succeeded.
                        JWSchedulerDataObject.DiagnosticsReport.CongregationEvents = true;
                        break;
                    case ReportTypes.CongregationSummary:
                        // The whole SelectedMonth object is passed here, whereas the maintenance
                        // and availability reports further down pass only SelectedMonth.Date.
                        result = new CongregationSummaryPrinter(JWSchedulerDataObject).SaveSchedule(selectedMonth: SelectedMonth, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.CongregationResponsibilities:
                        // Like the other group and list reports that return only a bool, this one
                        // leaves PersonsWithPart empty.
                        result = new CongregationResponsibilitiesPrinter(JWSchedulerDataObject).SaveSchedule(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.S88MeetingAttendanceRecord:
                        // With graphs on, both attendance charts are built and the save runs
                        // inside the dispatcher call. With graphs off, the printer receives empty
                        // byte arrays where the charts would go.
                        if (IncludeGraphs)
                        {
                            // Dispatcher.Invoke runs the delegate on the dispatcher's thread and
                            // blocks the caller until it finishes. result is therefore set before
                            // the break is reached and can be returned. Both chart creation and
                            // the save happen on that thread.
                            Application.Current.Dispatcher.Invoke(callback: delegate
                            {
                                // The year is the first YearsList entry with IsSelected set. The
                                // same query is repeated for the weekend chart and again for the
                                // printer. All three see the same year because nothing changes the
                                // selection in between on this thread.
                                var midweekChart = _chartGenerator.CreateMidweekMeetingAttendanceChart(selectedMeetingAttendanceType: SelectedMeetingAttendanceType, selectedLanguageGroup: SelectedLanguageGroup, year: YearsList.Where(predicate: x => x.IsSelected).FirstOrDefault().Number);
                                // The weekend chart uses the same attendance type, language group
                                // and year as the midweek chart, so both graphs cover the same
                                // year.
                                var weekendChart = _chartGenerator.CreateWeekendMeetingAttendanceChart(selectedMeetingAttendanceType: SelectedMeetingAttendanceType, selectedLanguageGroup: SelectedLanguageGroup, year: YearsList.Where(predicate: x => x.IsSelected).FirstOrDefault().Number);
                                // The printer receives the selected year item itself, while the
                                // two charts above received only its Number.
                                result = new S88MeetingAttendancePrinter(JWSchedulerDataObject).SaveSchedule(
                                    midweekMeetingAttendanceType: SelectedMeetingAttendanceType,
                                    selectedLanguageGroup: SelectedLanguageGroup,
                                    selectedYear: YearsList.Where(predicate: x => x.IsSelected).FirstOrDefault(),
                                    midweekChart: midweekChart,
                                    weekendChart: weekendChart,
                                    combinedMeetingAttendance: CombinedMeetingAttendance,
                                    templateFilePath: SelectedTemplate.FilePath,
                                    outputFile: outputFile,
                                    fileFormat: fileFormat);
                            });
                        }
                        else
                        {
                            // This is the same call as in the graph branch, but with empty arrays
                            // for both charts. It runs directly on the calling thread, with no
                            // dispatcher hop.
                            result = new S88MeetingAttendancePrinter(JWSchedulerDataObject).SaveSchedule(
                                        midweekMeetingAttendanceType: SelectedMeetingAttendanceType,
                                        selectedLanguageGroup: SelectedLanguageGroup,
                                        selectedYear: YearsList.Where(predicate: x => x.IsSelected).FirstOrDefault(),
                                        midweekChart: Array.Empty<byte>(),
                                        weekendChart: Array.Empty<byte>(),
                                        combinedMeetingAttendance: CombinedMeetingAttendance,
                                        templateFilePath: SelectedTemplate.FilePath,
                                        outputFile: outputFile,
                                        fileFormat: fileFormat);
                        }
                        break;
                    case ReportTypes.LiteratureRequests:
                        // Literature requests pass only the name format and template details; no
                        // persons or dates from the dialog are used.
                        result = new LiteratureRequestsPrinter(JWSchedulerDataObject).SaveSchedule(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.LiteratureRequestsRecurring:
                        // The recurring requests printer uses Save rather than SaveSchedule but
                        // takes the same arguments as the one-off requests report.
                        result = new LiteratureRequestsRecurringPrinter(JWSchedulerDataObject).Save(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // The print list is passed as the collection itself, not as a ToList copy like
                    // most person reports below. The start and end months bound the period, and
                    // the tuple return replaces PersonsWithPart.
                    case ReportTypes.AllAssignmentsAndDutiesByPerson:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new AllAssignmentsAndDutiesByPersonPrinter(JWSchedulerDataObject).SaveSchedule(
                            persons: SelectedPersonsToPrint,
                            startDate: SelectedStartMonth,
                            endDate: SelectedEndMonth,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.S10CongregationAnalysisReport:
                        // The SelectedYear object is passed whole. MaintenanceCalendar and the
                        // yearly maintenance schedule pass only SelectedYear.Number.
                        result = new S10CongregationAnalysisReportPrinter(JWSchedulerDataObject).SaveSchedule(year: SelectedYear, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // People are sorted by FullNameReverse before printing, so cards come out in
                    // that order whatever order they were selected in. Every selected year is
                    // sent, and outputFile is passed as the printer's outputFolder parameter.
                    case ReportTypes.S21PublisherCards:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublisherCardsPrinter(JWSchedulerDataObject).SavePublisherCards(
                            SelectedPersonsToPrint.OrderBy(keySelector: x => x.FullNameReverse).ToList(),
                            years: YearsList.Where(predicate: x => x.IsSelected).ToList(),
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            combineInto1File: CombineInto1File,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFolder: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // No person list or years are passed from the dialog for this variant. Like
                    // the card report above, it honours CombineInto1File, uses outputFile as
                    // outputFolder, and returns only a bool.
                    case ReportTypes.S21PublisherCardsForCO:
                        result = new PublisherCardsPrinter(JWSchedulerDataObject).SavePublisherCardsForCO(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            combineInto1File: CombineInto1File,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFolder: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.CongregationFieldServiceSummary:
                        // This follows the same graph or no-graph split as the attendance record.
                        // Here there is a single Bible studies chart, ending at the selected
                        // month's date.
                        if (IncludeGraphs)
                        {
                            // The chart is created and the summary saved inside the blocking
                            // dispatcher call. result holds the printer's answer once Invoke
                            // returns.
                            Application.Current.Dispatcher.Invoke(callback: delegate
                            {
                                // The chart covers the period ending at SelectedMonth.Date, the
                                // same month the summary itself is built for.
                                var chart = _chartGenerator.CreateFieldServiceBibleStudiesChart(endDate: SelectedMonth.Date);
                                result = new CongregationFieldServiceSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                                    selectedMonth: SelectedMonth,
                                    bibleStudiesChart: chart,
                                    templateFilePath: SelectedTemplate.FilePath,
                                    outputFile: outputFile,
                                    fileFormat: fileFormat);
                            });
                        }
                        else
                        {
                            // Without graphs, an empty array takes the chart's place and the save
                            // runs on the calling thread.
                            result = new CongregationFieldServiceSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                                    selectedMonth: SelectedMonth,
                                    bibleStudiesChart: Array.Empty<byte>(),
                                    templateFilePath: SelectedTemplate.FilePath,
                                    outputFile: outputFile,
                                    fileFormat: fileFormat);
                        }
                        break;
                    case ReportTypes.GroupFieldServiceSummary:
                        // A fallback group with ID 0 is used whenever
                        // SelectedFieldServiceGroupIndex does not point at an existing entry.
                        FieldServiceGroup group = new()
                        {
                            ID = 0,
                        };
                        // ElementAtOrDefault returns null for an index outside the list, negative
                        // ones included, instead of throwing. For example, index 3 with three
                        // groups (0 to 2) keeps the ID 0 fallback, while index 1 picks the second
                        // group.
                        if (JWSchedulerDataObject.FieldServiceGroupsList.ElementAtOrDefault(index: SelectedFieldServiceGroupIndex) != null)
                        {
                            // The lookup is repeated to fetch the group once it is known to exist
                            // at that index.
                            group = group = JWSchedulerDataObject.FieldServiceGroupsList.ElementAtOrDefault(index: SelectedFieldServiceGroupIndex);
                        }
                        // The printer always receives a group object, either a real one or the ID
                        // 0 placeholder, never null.
                        result = new GroupFieldServiceSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedMonth: SelectedMonth,
                            group: group,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The censored filter text is sent along with a ToList snapshot of the print
                    // list. SeparateByGroup may already have been forced off near the top of this
                    // method.
                    case ReportTypes.PublishersFieldServiceSummary:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublishersFieldServiceSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                            month: SelectedMonth,
                            persons: SelectedPersonsToPrint.ToList(),
                            filterText: GetSelectedFilterText(censor: true),
                            separateByGroup: SeparateByGroup,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.JWOrgSummary:
                        // The organisation summary takes only the selected month and the output
                        // settings.
                        result = new JWOrgSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedMonth: SelectedMonth,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // This report is driven by the selected month and the per-person option, not
                    // by the person selection, and its tuple return replaces PersonsWithPart.
                    case ReportTypes.GroupFieldServiceReportsCollection:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new GroupFieldServiceReportsCollectionPrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedMonth: SelectedMonth,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The one-page-per-group, inactive and per-person options pass through. No
                    // month or person list is taken from the dialog.
                    case ReportTypes.MissingReports:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new MissingReportsPrinter(JWSchedulerDataObject).SaveSchedule(
                            onePagePerGroup: OnePagePerGroup,
                            includeInactive: IncludeInactive,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.Pioneers:
                        // Pioneers are reported for SelectedMonth, with ShowDetails switching the
                        // extra detail on. The printer returns only a bool.
                        result = new PioneersPrinter(JWSchedulerDataObject).SaveSchedule(
                            month: SelectedMonth,
                            showDetails: ShowDetails,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.RegularPioneerHours:
                        // SelectedYear is passed whole as the service year.
                        result = new RegularPioneerHoursPrinter(JWSchedulerDataObject).SaveSchedule(
                            serviceYear: SelectedYear,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.Baptised1Year:
                        // This report uses no dialog selection beyond the name format and the
                        // template.
                        result = new Baptised1YearPrinter(JWSchedulerDataObject).SaveSchedule(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PersonList:
                        // A ToList snapshot of the print list goes in with the censored filter
                        // text of the current selection. The privilege tags option applies, and
                        // the bool-only return leaves PersonsWithPart empty.
                        result = new PersonListPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            includePrivilegeTags: IncludePrivilegeTags,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Contact information takes the grouping, family and per-person options
                    // together with the censored filter text. Its tuple return replaces
                    // PersonsWithPart.
                    case ReportTypes.PersonContactInformation:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PersonContactInformationPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            separateByGroup: SeparateByGroup,
                            groupByFamily: GroupByFamily,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PersonDetailedInformation:
                        // Access rights override the dialog. If the user has no access to
                        // spiritual details, that option is switched off before printing, whatever
                        // the checkbox held.
                        if (JWSchedulerDataObject.UserAccess.PersonSpiritualAccess == ViewAccessTypes.None)
                        {
                            // The property itself is cleared, so the option stays off in the view
                            // model after the report is produced.
                            IncludeSpiritual = false;
                        }
                        // The same override applies to assignment details when PersonAssignAccess
                        // is None.
                        if (JWSchedulerDataObject.UserAccess.PersonAssignAccess == ViewAccessTypes.None)
                        {
                            IncludeAssign = false;
                        }
                        // The printer receives the possibly overridden flags and returns only a
                        // bool.
                        result = new PersonDetailedInformationPrinter(JWSchedulerDataObject).SaveSchedule(persons: SelectedPersonsToPrint.ToList(), includeSpiritual: IncludeSpiritual, includeAssign: IncludeAssign, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // The information-check report sends a snapshot of the people with the
                    // per-person option, and its tuple return fills PersonsWithPart.
                    case ReportTypes.PersonInformationCheck:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PersonInformationCheckPrinter(JWSchedulerDataObject).SaveSchedule(SelectedPersonsToPrint.ToList(), sendIndividually: SendIndividually, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.PersonsMissingInformation:
                        // The missing-information report works from JWSchedulerDataObject alone;
                        // no person selection is passed.
                        result = new PersonsMissingInformationPrinter(JWSchedulerDataObject).SaveSchedule(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The full emergency list takes coordinates, grouping and family options plus
                    // the censored filter text. Unlike the condensed version below, it returns
                    // PersonsWithPart.
                    case ReportTypes.EmergencyContactList:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new EmergencyContactListPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            includeCoordinates: IncludeCoordinates,
                            GetSelectedFilterText(censor: true),
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            separateByGroup: SeparateByGroup,
                            groupByFamily: GroupByFamily,
                            sendIndividually: SendIndividually,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.EmergencyContactListCondensed:
                        // The condensed variant adds options for addresses, emergency notes and
                        // first contact only. It returns just a bool, so PersonsWithPart stays
                        // empty for it.
                        result = new EmergencyContactListCondensedPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            includeCoordinates: IncludeCoordinates,
                            GetSelectedFilterText(censor: true),
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            separateByGroup: SeparateByGroup,
                            groupByFamily: GroupByFamily,
                            includeAddresses: IncludeAddresses,
                            showEmergencyNotes: ShowEmergencyNotes,
                            showFirstEmergencyContactOnly: ShowFirstEmergencyContactOnly,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The spiritual summary uses the same grouping, family and per-person options
                    // as contact information, with the censored filter text.
                    case ReportTypes.PersonsSpiritualSummary:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PersonsSpiritualSummaryPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            separateByGroup: SeparateByGroup,
                            groupByFamily: GroupByFamily,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The name format is passed by name, while the template path is passed
                    // positionally after it. The printer's parameter order must keep that
                    // position.
                    case ReportTypes.PersonAwayPeriods:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PersonAwayPeriodsPrinter(JWSchedulerDataObject).SaveSchedule(persons: SelectedPersonsToPrint.ToList(), showAwayPeriodConflicts: ShowAwayPeriodConflicts, filterText: GetSelectedFilterText(censor: true), separateByGroup: SeparateByGroup, groupByFamily: GroupByFamily, sendIndividually: SendIndividually, shortDateFormat: UseShortDateFormat, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // The last-visited report sends a snapshot of the people and the short-date
                    // option, and its tuple return fills PersonsWithPart.
                    case ReportTypes.LastVisited:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new LastVisitedPrinter(JWSchedulerDataObject).Save(SelectedPersonsToPrint.ToList(), filterText: GetSelectedFilterText(censor: true), separateByGroup: SeparateByGroup, sendIndividually: SendIndividually, shortDateFormat: UseShortDateFormat, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // This report uses the same snapshot, filter text, group separation and
                    // per-person pattern as the last-visited report.
                    case ReportTypes.AppPersons:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new AppPersonsPrinter(JWSchedulerDataObject).SaveSchedule(SelectedPersonsToPrint.ToList(), filterText: GetSelectedFilterText(censor: true), separateByGroup: SeparateByGroup, sendIndividually: SendIndividually, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.PersonsWithPrintedPublications:
                        // Publications holders can be grouped by field service group. No person
                        // selection is passed.
                        result = new PersonsWithPrintedPublicationsPrinter(JWSchedulerDataObject).SaveSchedule(
                            groupByFieldServiceGroup: GroupByFieldServiceGroup,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PersonsWithKingdomHallKey:
                        // The key holders list takes only the name format and the template
                        // details.
                        result = new PersonsWithKingdomHallKeyPrinter(JWSchedulerDataObject).SaveSchedule(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.CongregationResponsibilitiesByPerson:
                        // This is the only report here that asks for the uncensored filter text
                        // (censor: false); every other filter-text call passes censor: true.
                        result = new CongregationResponsibilitiesByPersonPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: false),
                            includeGroupResponsibilities: IncludeGroupResponsibilities,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.UserAccess:
                        // The user access report takes only the name format and the template
                        // details.
                        result = new UserAccessPrinter(JWSchedulerDataObject).SaveSchedule(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.ApprovedAssignmentsAndDutiesByPerson:
                        // Approved assignments take a snapshot of the people and the censored
                        // filter text, with group separation.
                        result = new ApprovedAssignmentsAndDutiesByPersonPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            separateByGroup: SeparateByGroup,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Like WeeklyOverview, this printer gets SelectedTemplate itself rather than
                    // its path, plus only the selected weeks in list order.
                    case ReportTypes.LifeAndMinistrySchedule:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new LifeAndMinistrySchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedLanguageGroup: SelectedLanguageGroup,
                            weeks: Weeks.Where(predicate: x => x.IsSelected).ToList(),
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            template: SelectedTemplate,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // The chairman outline covers the selected weeks for the chosen language
                    // group. The per-person option passes through, and the tuple return replaces
                    // PersonsWithPart.
                    case ReportTypes.ChairmanOutline:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new ChairmanOutlinePrinter(JWSchedulerDataObject).SaveSchedule(selectedLanguageGroup: SelectedLanguageGroup, weeks: Weeks.Where(predicate: x => x.IsSelected).ToList(), sendIndividually: SendIndividually, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // SelectedSlipOption is held as a number and cast to SlipOptions in the call.
                    // Contact details and per-person output are optional.
                    case ReportTypes.AssignmentSlips:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new AssignmentSlipsPrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedLanguageGroup: SelectedLanguageGroup,
                            weeks: Weeks.Where(predicate: x => x.IsSelected).ToList(),
                            selectedSlipOption: (SlipOptions)SelectedSlipOption,
                            showContactDetails: ShowContactDetails,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Worksheets take the same week, language group and per-person inputs as the
                    // chairman outline.
                    case ReportTypes.SchoolWorksheets:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new SchoolWorksheetsPrinter(JWSchedulerDataObject).SaveSchedule(selectedLanguageGroup: SelectedLanguageGroup, weeks: Weeks.Where(predicate: x => x.IsSelected).ToList(), sendIndividually: SendIndividually, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.ApprovedCLMAssignmentsByPerson:
                        // This printer returns only a bool, unlike the slip and worksheet printers
                        // above, which also return the people with a part.
                        result = new ApprovedCLMAssignmentsByPerson(JWSchedulerDataObject).SaveSchedule(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            separateByGroup: SeparateByGroup,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.SchoolUsageHistory:
                        // School usage history is bounded by the start and end month pickers.
                        result = new SchoolUsageHistoryPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.NonSchoolUsageHistory:
                        // Non-school usage history uses the same month range as the school
                        // history.
                        result = new NonSchoolUsageHistoryPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.LocalNeeds:
                        // Local needs pass only the name format and the template details to Save.
                        result = new LocalNeedsPrinter(JWSchedulerDataObject).Save(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicTalkSchedule:
                        // The variant is chosen by the template's file path. A path containing
                        // "Alternate" (an ordinal, case-sensitive match) uses
                        // SaveAlternateSchedule; any other path uses SaveSchedule with identical
                        // arguments.
                        if (SelectedTemplate.FilePath.Contains(value: "Alternate"))
                        {
                            // The alternate layout receives the language group, month range,
                            // outline number, hospitality and away-speaker options.
                            result = new PublicTalkSchedulePrinter(JWSchedulerDataObject).SaveAlternateSchedule(
                                selectedLanguageGroup: SelectedLanguageGroup,
                                startMonth: SelectedStartMonth,
                                endMonth: SelectedEndMonth,
                                showOutlineNumbers: ShowOutlineNumbers,
                                includeHospitality: IncludeHospitality,
                                includeAwaySpeakers: IncludeAwaySpeakers,
                                nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                                templateFilePath: SelectedTemplate.FilePath,
                                outputFile: outputFile,
                                fileFormat: fileFormat);
                        }
                        else
                        {
                            // The standard layout receives exactly the same arguments as the
                            // alternate one above.
                            result = new PublicTalkSchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            selectedLanguageGroup: SelectedLanguageGroup,
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            showOutlineNumbers: ShowOutlineNumbers,
                            includeHospitality: IncludeHospitality,
                            includeAwaySpeakers: IncludeAwaySpeakers,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        }
                        break;
                    // Public talk assignments span the month range with per-person output, and the
                    // tuple return fills PersonsWithPart.
                    case ReportTypes.PublicTalkAssignments:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublicTalkAssignmentsPrinter(JWSchedulerDataObject).SaveSchedule(startMonth: SelectedStartMonth, endMonth: SelectedEndMonth, sendIndividually: SendIndividually, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // The ShowContactDetails option feeds the printer's includeContactDetails
                    // parameter.
                    case ReportTypes.AwayPublicTalksList:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new AwayPublicTalksListPrinter(JWSchedulerDataObject).SaveSchedule(
                            includeContactDetails: ShowContactDetails,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicSpeakersList:
                        // The congregations are first narrowed to those whose ID matches the
                        // selection. If none match, the list is empty.
                        _selectedPublicSpeakerCongregations = JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.Where(predicate: x => x.ID == SelectedPublicSpeakerCongregationID).ToList();
                        // The literal "ALL" replaces the filtered list with every entry of
                        // PublicSpeakerCongregationsWithSelf. For example, with four
                        // congregations, "ALL" sends four and a matching ID sends one.
                        if (SelectedPublicSpeakerCongregationID == "ALL")
                        {
                            // Here the source collection itself is assigned, not a new list as the
                            // ID filter produced.
                            _selectedPublicSpeakerCongregations = JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf;
                        }
                        // The field _selectedPublicSpeakerCongregations keeps this choice after
                        // the call; the exchange history case below overwrites it.
                        result = new PublicSpeakersListPrinter(JWSchedulerDataObject).SaveSchedule(
                            publicSpeakerCongregations: _selectedPublicSpeakerCongregations,
                            includeLocalSpeakers: IncludeLocalSpeakers,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicSpeakersAvailability:
                        // SelectedMonth.Date is the availability start date, and local speakers
                        // can be included.
                        result = new PublicSpeakersAvailabilityPrinter(JWSchedulerDataObject).SaveSchedule(
                            startDate: SelectedMonth.Date,
                            includeLocalSpeakers: IncludeLocalSpeakers,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Upcoming speakers cover the month range, optionally visiting speakers only,
                    // and the tuple return fills PersonsWithPart.
                    case ReportTypes.UpcomingPublicSpeakers:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new UpcomingPublicSpeakersPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            visitingOnly: VisitingSpeakersOnly,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // Invitations use the month range with online meeting, other speakers and
                    // per-person options.
                    case ReportTypes.VisitingSpeakerInvitations:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new VisitingSpeakerInvitationsPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            includeOnlineMeetingDetails: IncludeOnlineMeetingDetails,
                            includeOtherSpeakers: IncludeOtherSpeakers,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicTalkHistory:
                        // Public talk history takes only the language group from the dialog, along
                        // with the output settings.
                        result = new PublicTalkHistoryPrinter(
                            jwSchedulerDataObject: JWSchedulerDataObject).SaveSchedule(
                            selectedLanguageGroup: SelectedLanguageGroup,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // A snapshot of the print list and the per-person option are passed. The
                    // person history returns PersonsWithPart, unlike the plain history above.
                    case ReportTypes.PublicTalkHistoryByPerson:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublicTalkHistoryByPersonPrinter(
                            jwSchedulerDataObject: JWSchedulerDataObject).SaveSchedule(
                            persons: SelectedPersonsToPrint.ToList(),
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicSpeakersExchangeSummary:
                        // FirstOrDefault leaves publicSpeakerCongregation null when no entry of
                        // PublicSpeakerCongregationsList has the selected ID. That value is passed
                        // on as it is.
                        PublicSpeakerCongregation publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedPublicSpeakerCongregationID);
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublicSpeakersExchangeSummaryPrinter(JWSchedulerDataObject).SaveSchedule(publicSpeakerCongregation, ShowContactDetails, (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicSpeakersExchangeHistory:
                        // This is the same ID-or-"ALL" pattern as the speakers list, but drawn
                        // from PublicSpeakerCongregationsList rather than the WithSelf collection.
                        _selectedPublicSpeakerCongregations = JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => x.ID == SelectedPublicSpeakerCongregationID).ToList();
                        if (SelectedPublicSpeakerCongregationID == "ALL")
                        {
                            // In this case "ALL" takes a ToList copy rather than the source
                            // collection.
                            _selectedPublicSpeakerCongregations = JWSchedulerDataObject.PublicSpeakerCongregationsList.ToList();
                        }
                        (result, JWSchedulerDataObject.PersonsWithPart) = new PublicSpeakersExchangeHistoryPrinter(JWSchedulerDataObject).SaveSchedule(
                            _selectedPublicSpeakerCongregations,
                            FutureDatesOnly,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicTalkOutlineAvailability:
                        // Outline availability takes no dialog options at all, only the template
                        // path and output settings.
                        result = new PublicTalkOutlineAvailabilityPrinter(JWSchedulerDataObject).SaveSchedule(
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.WeekendAssignmentsPersonList:
                        // The weekend assignments person list takes only the name format and the
                        // template details.
                        result = new WeekendAssignmentsPersonListPrinter(JWSchedulerDataObject).SaveSchedule(
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.FieldServiceSchedule:
                        // The template path picks the layout, and the checks are made in order. A
                        // path containing "1 Week" prints week by week from the selected weeks
                        // sorted by date. Otherwise "Monthly" prints SelectedMonth with weeks
                        // null, and any other path prints the selected weeks with month null.
                        if (SelectedTemplate.FilePath.Contains(value: "1 Week"))
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new FieldServiceSchedulePrinter(JWSchedulerDataObject).SaveScheduleWeek(weeks: Weeks.Where(predicate: x => x.IsSelected).OrderBy(keySelector: x => x.Date).ToList(), includeTerritories: IncludeTerritories, includeAddresses: IncludeAddresses, simplifyGroupArrangements: SimplifyGroupArrangements, hideGroupArrangements: HideGroupArrangements, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        }
                        else if (SelectedTemplate.FilePath.Contains(value: "Monthly"))
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new FieldServiceSchedulePrinter(JWSchedulerDataObject).SaveScheduleMonth(month: SelectedMonth, weeks: null, includeTerritories: IncludeTerritories, includeAddresses: IncludeAddresses, simplifyGroupArrangements: SimplifyGroupArrangements, hideGroupArrangements: HideGroupArrangements, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        }
                        else
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new FieldServiceSchedulePrinter(JWSchedulerDataObject).SaveScheduleMonth(weeks: Weeks.Where(predicate: x => x.IsSelected).OrderBy(keySelector: x => x.Date).ToList(), month: null, includeTerritories: IncludeTerritories, includeAddresses: IncludeAddresses, simplifyGroupArrangements: SimplifyGroupArrangements, hideGroupArrangements: HideGroupArrangements, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        }
                        break;
                    case ReportTypes.PublicWitnessingSchedule:
                        // The same path-driven choice applies, but the second test is "Month". A
                        // path containing "Monthly" therefore also takes the month branch, while
                        // "1 Week" still wins when both substrings appear.
                        if (SelectedTemplate.FilePath.Contains(value: "1 Week"))
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new PublicWitnessingSchedulePrinter(JWSchedulerDataObject).SaveScheduleWeek(
                                weeks: Weeks.Where(predicate: x => x.IsSelected).OrderBy(keySelector: x => x.Date).ToList(),
                                showReservedShiftsOnly: ShowReservedShiftsOnly,
                                nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                                templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile,
                                fileFormat: fileFormat);
                        }
                        else if (SelectedTemplate.FilePath.Contains(value: "Month"))
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new PublicWitnessingSchedulePrinter(JWSchedulerDataObject).SaveScheduleMonth(selectedMonth: SelectedMonth, showReservedShiftsOnly: ShowReservedShiftsOnly, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        }
                        else
                        {
                            (result, JWSchedulerDataObject.PersonsWithPart) = new PublicWitnessingSchedulePrinter(JWSchedulerDataObject).SaveScheduleWeeks(
                                weeks: Weeks.Where(predicate: x => x.IsSelected).OrderBy(keySelector: x => x.Date).ToList(),
                                showReservedShiftsOnly: ShowReservedShiftsOnly,
                                nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                                templateFilePath: SelectedTemplate.FilePath,
                                outputFile: outputFile,
                                fileFormat: fileFormat);
                        }
                        break;
                    case ReportTypes.PublicWitnessingLocationsUtilization:
                        // Location utilization takes no selection from the dialog.
                        result = new PublicWitnessingLocationsUtilizationPrinter(JWSchedulerDataObject).Save(
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.PublicWitnessingPublishersReservations:
                        // The reservations report takes a snapshot of the people and the censored
                        // filter text, and returns only a bool.
                        result = new PublicWitnessingPublishersReservationsPrinter(JWSchedulerDataObject).Save(
                            SelectedPersonsToPrint.ToList(),
                            GetSelectedFilterText(censor: true),
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.TerritoryAssignmentRecords:
                        // The selected service years are ordered by Number ascending before
                        // printing; for example, a selection of 5 and 3 is sent as 3, 5. The
                        // territory type, category and area filters pass through unchanged.
                        result = new TerritoryAssignmentRecordsPrinter(JWSchedulerDataObject).SaveSchedule(
                            serviceYears: YearsList.Where(predicate: x => x.IsSelected).OrderBy(keySelector: x => x.Number).ToList(),
                            selectedTerritoryTypeIndex: SelectedTerritoryTypeIndex,
                            selectedTerritoryCategory: SelectedTerritoryCategory,
                            selectedTerritoryAreaIndex: SelectedTerritoryAreaIndex,
                            useActualLastCompletedDate: UseActualLastCompletedDate,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    // This report is driven by the per-person option only, and its tuple return
                    // fills PersonsWithPart.
                    case ReportTypes.TerritoriesAssigned:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new TerritoriesAssignedPrinter(JWSchedulerDataObject).SaveSchedule(
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.AvailableTerritories:
                        // Available territories take no options beyond the template and output
                        // settings.
                        result = new AvailableTerritoriesPrinter(JWSchedulerDataObject).SaveSchedule(
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.TerritoryCoverage:
                        // This is the same graph switch as the other chart reports. With graphs
                        // on, the coverage chart is built and the save runs inside the dispatcher
                        // call.
                        if (IncludeGraphs)
                        {
                            // Invoke blocks until the delegate finishes, so result is set before
                            // the break that follows.
                            Application.Current.Dispatcher.Invoke(callback: delegate
                            {
                                // The coverage chart is created without arguments, so the type,
                                // category and area filters below do not shape it here.
                                var chart = _chartGenerator.CreateTerritoryCoverageChart();
                                result = new TerritoryCoveragePrinter(JWSchedulerDataObject).SaveSchedule(
                                    territoryCoverageChart: chart,
                                    selectedTerritoryTypeIndex: SelectedTerritoryTypeIndex,
                                    selectedTerritoryCategory: SelectedTerritoryCategory,
                                    selectedTerritoryAreaIndex: SelectedTerritoryAreaIndex,
                                    templateFilePath: SelectedTemplate.FilePath,
                                    outputFile: outputFile,
                                    fileFormat: fileFormat);
                            });
                        }
                        else
                        {
                            // Without graphs, an empty array replaces the chart and the save runs
                            // on the calling thread.
                            result = new TerritoryCoveragePrinter(JWSchedulerDataObject).SaveSchedule(
                                territoryCoverageChart: Array.Empty<byte>(),
                                selectedTerritoryTypeIndex: SelectedTerritoryTypeIndex,
                                selectedTerritoryCategory: SelectedTerritoryCategory,
                                selectedTerritoryAreaIndex: SelectedTerritoryAreaIndex,
                                templateFilePath: SelectedTemplate.FilePath,
                                outputFile: outputFile,
                                fileFormat: fileFormat);
                        }
                        break;
                    // The shared territory print list is passed itself. The show and include flags
                    // map one to one onto printer parameters, and TerritoryAddressStatusTypeIndex
                    // serves as the address status filter.
                    case ReportTypes.TerritoryCards:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new TerritoryCardsPrinter(JWSchedulerDataObject).Save(
                            SelectedTerritorysToPrint, 
                            includeTerritoryCardsNotes1: IncludeTerritoryCardsNotes1, 
                            includeTerritoryCardsNotes2: IncludeTerritoryCardsNotes2, 
                            includeAddresses: IncludeAddresses, 
                            selectedAddressStatusType: TerritoryAddressStatusTypeIndex, 
                            showAddressStatus: ShowAddressStatus, 
                            showAddressNotes: ShowAddressNotes, 
                            showCitySuburb: ShowCitySuburb, 
                            showPostalCode: ShowPostalCode, 
                            showStateProvince: ShowStateProvince, 
                            showName: ShowName, 
                            showPhone: ShowPhone, 
                            includeQRCode: IncludeTerritoryCardsQRCode, 
                            sendIndividually: SendIndividually, 
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // Address lists use the same territory list and display flags as the cards,
                    // plus the not-home and home columns option.
                    case ReportTypes.TerritoryAddresses:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new TerritoryAddressesPrinter(JWSchedulerDataObject).Save(
                            SelectedTerritorysToPrint, 
                            selectedAddressStatusType: TerritoryAddressStatusTypeIndex, 
                            includeTerritoryCardsNotes1: IncludeTerritoryCardsNotes1, 
                            includeTerritoryCardsNotes2: IncludeTerritoryCardsNotes2, 
                            showAddressStatus: ShowAddressStatus, 
                            includeAddressNotes: ShowAddressNotes, 
                            showCitySuburb: ShowCitySuburb, 
                            showPostalCode: ShowPostalCode, 
                            showStateProvince: ShowStateProvince, 
                            showName: ShowName, 
                            showPhone: ShowPhone, 
                            includeNotHomeAtHomeColumns: IncludeNotHomeAndHomeColumns, 
                            sendIndividually: SendIndividually, 
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // Letter writing maps take the territory list with the notes and address
                    // display flags, but no QR code or address status type.
                    case ReportTypes.LetterWritingMaps:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new TerritoryLetterWritingMapsPrinter(JWSchedulerDataObject).Save(
                            SelectedTerritorysToPrint, 
                            includeTerritoryCardsNotes1: IncludeTerritoryCardsNotes1, 
                            includeTerritoryCardsNotes2: IncludeTerritoryCardsNotes2, 
                            showAddressStatus: ShowAddressStatus, 
                            includeAddressNotes: ShowAddressNotes, 
                            showCitySuburb: ShowCitySuburb, 
                            showPostalCode: ShowPostalCode, 
                            showStateProvince: ShowStateProvince, 
                            showName: ShowName, 
                            showPhone: ShowPhone, 
                            sendIndividually: SendIndividually, 
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    // Phone witnessing maps use only the two notes options and per-person output.
                    case ReportTypes.PhoneWitnessingMaps:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new TerritoryPhoneWitnessingMapsPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedTerritorysToPrint, 
                            includeTerritoryCardsNotes1: IncludeTerritoryCardsNotes1, 
                            includeTerritoryCardsNotes2: IncludeTerritoryCardsNotes2, 
                            sendIndividually: SendIndividually, 
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.TerritoryNotes:
                        // A SelectedTerritoryNotesType of 0 means the notes are about territories;
                        // any other value passes false.
                        result = new TerritoryNotesPrinter(JWSchedulerDataObject).SaveSchedule(
                            SelectedTerritorysToPrint, 
                            notesAreAboutTerritories: SelectedTerritoryNotesType == 0, 
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.AddressNotesFromPublishers:
                        // Publisher address notes take no dialog options.
                        result = new AddressNotesFromPublishersPrinter(JWSchedulerDataObject).Save(
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.Campaigns:
                        // Campaigns take no dialog options either, only the template and output
                        // settings.
                        result = new TerritoryCampaignsPrinter(JWSchedulerDataObject).Save(
                            templateFilePath: SelectedTemplate.FilePath, 
                            outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.FieldServiceAssignmentsPersonList:
                        // The field service assignments person list passes only the name format
                        // and the template details.
                        result = new FieldServiceAssignmentsPersonListPrinter(JWSchedulerDataObject).SaveSchedule(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.DutiesSchedule:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new DutiesSchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            showDayNames: ShowDayNames,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.CleaningSchedule:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new CleaningSchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            includeCleaningDescription: IncludeCleaningDescription,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.GardenCareSchedule:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new GardenCareSchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.DutiesPersonList:
                        // The duties person list takes only the name format and the template
                        // details.
                        result = new DutiesPersonListPrinter(JWSchedulerDataObject).SaveSchedule(nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.DutiesUsageHistory:
                        // Duties usage history is bounded by the start and end month pickers.
                        result = new DutiesUsageHistoryPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.MaintenanceCalendar:
                        // Only the year's Number is passed, not the SelectedYear object.
                        result = new MaintenanceCalendarPrinter(JWSchedulerDataObject).SaveSchedule(year: SelectedYear.Number, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.MaintenanceScheduleYearly:
                        // The yearly schedule also uses SelectedYear.Number, plus the name format.
                        result = new MaintenanceScheduleYearlyPrinter(JWSchedulerDataObject).SaveSchedule(year: SelectedYear.Number, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.MaintenanceScheduleMonthly:
                        // Only SelectedMonth.Date is passed as the month.
                        result = new MaintenanceScheduleMonthlyPrinter(JWSchedulerDataObject).SaveSchedule(month: SelectedMonth.Date, nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex, templateFilePath: SelectedTemplate.FilePath, outputFile: outputFile, fileFormat: fileFormat);
                        break;
                    case ReportTypes.MaintenanceDutiesByPerson:
                        (result, JWSchedulerDataObject.PersonsWithPart) = new MaintenanceDutiesByPersonPrinter(JWSchedulerDataObject).SaveSchedule(
                            startMonth: SelectedStartMonth,
                            endMonth: SelectedEndMonth,
                            sendIndividually: SendIndividually,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.CircuitOverseerReport:
                        // Unlike the other chart reports, this one does not check IncludeGraphs.
                        // Both charts are always created, and the save always runs inside the
                        // blocking dispatcher call.
                        Application.Current.Dispatcher.Invoke(callback: delegate
                        {
                            // The meeting chart uses the first entry of LanguageGroupsAll rather
                            // than SelectedLanguageGroup.
                            var meetingChart = _chartGenerator.CreateMeetingAttendanceChart(selectedLanguageGroup: JWSchedulerDataObject.LanguageGroupsAll.FirstOrDefault());
                            // The Bible studies chart ends at SelectedMonth.Date, while the report
                            // period itself comes from the start and end month pickers.
                            var fieldServiceChart = _chartGenerator.CreateFieldServiceBibleStudiesChart(endDate: SelectedMonth.Date);
                            // The printer takes the .Date of each month picker as the report's
                            // start and end.
                            result = new CircuitOverseerReportPrinter(JWSchedulerDataObject).Save(
                            startDate: SelectedStartMonth.Date,
                            endDate: SelectedEndMonth.Date,
                            meetingAttendanceChart: meetingChart,
                            bibleStudiesChart: fieldServiceChart,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        });
                        break;
                    case ReportTypes.CircuitOverseerVisitSchedule:
                        // As with the public talk schedule, a template path containing "Alternate"
                        // selects SaveScheduleAlternate. Other paths use SaveSchedule with the
                        // same arguments.
                        if (SelectedTemplate.FilePath.Contains(value: "Alternate"))
                        {
                            result = new COVisitSchedulePrinter(JWSchedulerDataObject).SaveScheduleAlternate(
                            nextCOVisit: NextCOVisit,
                            includeAddresses: IncludeAddresses,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        }
                        else
                        {
                            result = new COVisitSchedulePrinter(JWSchedulerDataObject).SaveSchedule(
                            nextCOVisit: NextCOVisit,
                            includeAddresses: IncludeAddresses,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        }
                        break;
                    case ReportTypes.CODetailsHostShepherdingMeals:
                        // NextCOVisit is passed as the visit event whose host, shepherding and
                        // meal details are printed.
                        result = new CODetailsHostShepherdingMealsPrinter(JWSchedulerDataObject).SaveSchedule(
                            coVisitEvent: NextCOVisit,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                    case ReportTypes.COListScheduledFieldMinistry:
                        // The scheduled field ministry list also uses NextCOVisit as its event.
                        result = new COListScheduledFieldMinistryPrinter(JWSchedulerDataObject).SaveSchedule(
                            coVisitEvent: NextCOVisit,
                            nameFormat: (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex,
                            templateFilePath: SelectedTemplate.FilePath,
                            outputFile: outputFile,
                            fileFormat: fileFormat);
                        break;
                }
            }
            else
            {
                // The dialog is raised through the dispatcher so it is created on the UI thread.
                // Invoke waits until ShowDialog closes, so the method returns false only after the
                // user dismisses it.
                Application.Current.Dispatcher.Invoke(callback: delegate
                {
                    // The message joins two ProgramUI strings with the expected template path, so
                    // the user sees which file was looked for. The dialog is owned by the main
                    // window, bound to this view model, and not kept afterwards.
                    _ = new CustomErrorSmallView(message1: $"{JWSchedulerDataObject.ProgramUI.TemplateNotExist} {JWSchedulerDataObject.ProgramUI.Expecting}: {SelectedTemplate.FilePath}", message2: "")
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    }.ShowDialog();
                });
            }

            // The result is true only when the chosen printer reported success. It is false for a
            // missing template, an unmatched report type, or a failed save.
            return result;
        }
        #endregion
    }
}
