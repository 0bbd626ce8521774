/*
 * Fills a Word template with a congregation's figures for one service year and saves it in the
 * chosen format. The one method loads the template and swaps each label placeholder for localized
 * text. It swaps each value placeholder for a figure computed from the shared data object, then
 * strips any leftover angle-bracket tokens before saving. Figures cover September of the previous
 * year through August of the given year. Failures inside the try block are passed to a helper and
 * reported as false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    internal class S10CongregationAnalysisReportPrinter
    {
        /// <summary>
        /// Source of every list, setting and localized string the report reads; it is set once in
        /// the constructor.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public S10CongregationAnalysisReportPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after saving, or false when an exception is caught inside the try block.
        /// The template is loaded before that block, so a failure while loading reaches the caller.
        /// </summary>
        public bool SaveSchedule(Year year, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            Document document = new Document();
            document.LoadFromFile(templateFilePath);

            try
            {
                // Each Replace call is case-sensitive and whole-word. A label token such as
                // <CONGREGATION_NAME> therefore never matches inside <CONGREGATION_NAME_TEXT>,
                // because the literal includes the closing bracket.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationAnalysisReport, true, true);
                document.Replace("<DATE>", year.Number.ToString(), true, true);
                document.Replace("<PRINTED_DATE>", DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationName, true, true);
                document.Replace("<CONGREGATION_NUMBER>", JWSchedulerDataObject.CongregationLanguageUI.CongregationNumber, true, true);
                document.Replace("<AVERAGE_MEETING_ATTENDANCE>", JWSchedulerDataObject.CongregationLanguageUI.AverageMeetingAttendance, true, true);
                document.Replace("<WEEKEND_MEETING>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting, true, true);
                document.Replace("<MIDWEEK_MEETING>", JWSchedulerDataObject.CongregationLanguageUI.MidweekMeeting, true, true);
                document.Replace("<ACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.ActivePublishers, true, true);
                document.Replace("<INACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.InactivePublishers, true, true);
                document.Replace("<REACTIVATED_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.ReactivatedPublishers, true, true);
                document.Replace("<DEAF_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.DeafPublishers, true, true);
                document.Replace("<BLIND_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.BlindPublishers, true, true);
                document.Replace("<INCARCERATED_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.IncarceratedPublishers, true, true);
                document.Replace("<TOTAL_NUMBER_OF_TERRITORIES>", JWSchedulerDataObject.CongregationLanguageUI.TotalNumberOfTerritories, true, true);
                document.Replace("<TERRITORIES_NOT_COMPLETED_IN_LAST_SERVICE_YEAR>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesNotCompletedDuringPastServiceYear, true, true);
                document.Replace("<TERRITORIES_NOT_WORKED_IN_LAST_SERVICE_YEAR>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesNotWorkedDuringPastServiceYear, true, true);
                document.Replace("<COBE>", JWSchedulerDataObject.CongregationLanguageUI.CoordinatorOfTheBodyOfElders, true, true);
                document.Replace("<SECRETARY>", JWSchedulerDataObject.CongregationLanguageUI.Secretary, true, true);


                // From here on, the _TEXT placeholders receive computed values instead of labels.
                document.Replace("<CONGREGATION_NAME_TEXT>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<CONGREGATION_NUMBER_TEXT>", JWSchedulerDataObject.Congregation.Number, true, true);

                // Attendance sums over the year. meetingCount counts months that have records, not
                // individual meetings.
                double weekendTotal = 0;
                double midweekTotal = 0;
                int meetingCount = 0;

                // Months 9–12 belong to the previous calendar year and months 1–8 to year.Number.
                // For year 2024 the loop covers Sept 2023 through Aug 2024. Only records dated
                // exactly on the first of the month are matched.
                for (int i = 1; i <= 12; i++)
                {
                    List<MeetingAttendanceRecord> listMAR;

                    if (i >= 9)
                        listMAR = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date == new DateTime(year.Number - 1, i, 1).Date).ToList();
                    else
                        listMAR = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date == new DateTime(year.Number, i, 1).Date).ToList();

                    foreach (MeetingAttendanceRecord meetingAttendanceRecord in listMAR)
                    {
                        // A missing average counts as zero, and in-person and online figures are
                        // added into one total.
                        midweekTotal += (meetingAttendanceRecord.AverageMidweek ?? 0d) + (meetingAttendanceRecord.AverageMidweekOnline ?? 0d);
                        weekendTotal += (meetingAttendanceRecord.AverageWeekend ?? 0d) + (meetingAttendanceRecord.AverageWeekendOnline ?? 0d);
                    }
                    // A month adds one to the divisor however many records share its date.
                    if (listMAR.Count > 0)
                        meetingCount++;
                }

                // The average is the total divided by the months that have records, rounded to a
                // whole number by the "0" format. For example, 1140 over 12 months gives 95.
                document.Replace("<WEEKEND_MEETING_TEXT>", (weekendTotal / meetingCount).ToString("0"), true, true);
                document.Replace("<MIDWEEK_MEETING_TEXT>", (midweekTotal / meetingCount).ToString("0"), true, true);

                // A publisher is active when not removed, when privilege is not No, and when at
                // least one report from March through August of year.Number has SharedInMinistry
                // set. A person with several such months is still counted once.
                List<Person> listPublishers = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Removed == false && x.Privilege != Privilege.No && JWSchedulerDataObject.PublisherReportsList.Any(z =>
                    z.PersonID == x.PersonID &&
        (z.Date.Date == new DateTime(year.Number, 8, 1).Date && z.SharedInMinistry == true ||
        z.Date.Date == new DateTime(year.Number, 7, 1).Date && z.SharedInMinistry == true ||
        z.Date.Date == new DateTime(year.Number, 6, 1).Date && z.SharedInMinistry == true ||
        z.Date.Date == new DateTime(year.Number, 5, 1).Date && z.SharedInMinistry == true ||
        z.Date.Date == new DateTime(year.Number, 4, 1).Date && z.SharedInMinistry == true ||
        z.Date.Date == new DateTime(year.Number, 3, 1).Date && z.SharedInMinistry == true))).ToList();


                document.Replace("<ACTIVE_PUBLISHERS_TEXT>", listPublishers.Count().ToString(), true, true);
                int inactiveTotal = 0;

                // Sums NewInactivePublishersCount over reports dated from 1 Sept of the previous
                // year inclusive to 1 Sept of year.Number exclusive.
                foreach (CongregationFieldServiceReport congregationFieldServiceReport in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date >= new DateTime(year.Number - 1, 9, 1).Date && x.Date.Date < new DateTime(year.Number, 9, 1).Date))
                {
                    inactiveTotal += congregationFieldServiceReport.NewInactivePublishersCount;
                }
                document.Replace("<INACTIVE_PUBLISHERS_TEXT>", inactiveTotal.ToString(), true, true);

                int reactivatedTotal = 0;
                // Same service-year window as the inactive sum, totalling
                // ReactivatedPublishersCount instead.
                foreach (CongregationFieldServiceReport congregationFieldServiceReport in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date >= new DateTime(year.Number - 1, 9, 1).Date && x.Date.Date < new DateTime(year.Number, 9, 1).Date))
                {
                    reactivatedTotal += congregationFieldServiceReport.ReactivatedPublishersCount;
                }
                document.Replace("<REACTIVATED_PUBLISHERS_TEXT>", reactivatedTotal.ToString(), true, true);

                // These three counts use the same person filter as active publishers but require
                // no ministry report.
                document.Replace("<DEAF_PUBLISHERS_TEXT>", JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Removed == false && x.Privilege != Privilege.No && x.Deaf == true).ToString(), true, true);
                document.Replace("<BLIND_PUBLISHERS_TEXT>", JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Removed == false && x.Privilege != Privilege.No && x.Blind == true).ToString(), true, true);
                document.Replace("<INCARCERATED_PUBLISHERS_TEXT>", JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Removed == false && x.Privilege != Privilege.No && x.Incarcerated == true).ToString(), true, true);

                // Only in-person territories are counted here and in both checks below.
                document.Replace("<TOTAL_NUMBER_OF_TERRITORIES_TEXT>", JWSchedulerDataObject.TerritoriesList.Count(x => x.Type == TerritoryTypes.InPerson).ToString(), true, true);

                int count = 0;
                // A territory counts as not completed when none of its assignments has a
                // completion date inside the service-year window.
                foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.Type == TerritoryTypes.InPerson))
                {
                    if (!JWSchedulerDataObject.TerritoryAssignmentsList.Any(x => x.TerritoryID == territory.ID && x.DateCompleted != null && x.DateCompleted.Value.Date >= new DateTime(year.Number - 1, 9, 1).Date && x.DateCompleted.Value.Date < new DateTime(year.Number, 9, 1).Date))
                        count++;
                }
                document.Replace("<TERRITORIES_NOT_COMPLETED_IN_LAST_SERVICE_YEAR_TEXT>", count.ToString(), true, true);

                count = 0;
                // A territory counts as not worked when no assignment was either assigned or
                // completed inside the window. Every territory counted here was therefore also
                // counted as not completed.
                foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.Type == TerritoryTypes.InPerson))
                {
                    if (!JWSchedulerDataObject.TerritoryAssignmentsList.Any(x => x.TerritoryID == territory.ID &&
                    ((x.DateAssigned != null && x.DateAssigned.Value.Date >= new DateTime(year.Number - 1, 9, 1).Date && x.DateAssigned.Value.Date < new DateTime(year.Number, 9, 1).Date) ||
                    (x.DateCompleted != null && x.DateCompleted.Value.Date >= new DateTime(year.Number - 1, 9, 1).Date && x.DateCompleted.Value.Date < new DateTime(year.Number, 9, 1).Date))))
                        count++;

                }
                document.Replace("<TERRITORIES_NOT_WORKED_IN_LAST_SERVICE_YEAR_TEXT>", count.ToString(), true, true);


                // Looked up in PersonsListHere rather than PersonsListReportHere. An empty string
                // is written when no person matches the configured ID.
                Person cobe = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID);
                document.Replace("<COBE_TEXT>", cobe != null ? cobe.DisplayName : "", true, true);

                Person secretary = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.SecretaryPersonID);
                document.Replace("<SECRETARY_TEXT>", secretary != null ? secretary.DisplayName : "", true, true);

                // The lazy quantifier removes each remaining <...> token on its own, so text
                // between two tokens on one line survives. This clears any placeholder the
                // template has but the code never filled.
                Regex r = new Regex("<.*?>");

                document.Replace(r, "");

                // A format not handled by these branches saves nothing, yet the method still
                // returns true.
                if (fileFormat == ReportFileFormats.Word)
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF)
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS)
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page (index 0) is rendered, as a metafile, and written out as
                    // PNG.
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }


                return true;
            }
            catch (Exception ex)
            {
                // The exception and the program UI go to the shared printing-error handler before
                // false is returned.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
