using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    /// <summary>
    /// Congregation Meeting Attendance Record (S-88): the selected service year and the one before it (the two service
    /// years the attendance charts show), month by month from September to August, from MeetingAttendanceRecords.
    /// Template: Tables[1] midweek meeting of the previous service year, Tables[2] midweek meeting of the selected service
    /// year, Tables[3] and Tables[4] the same for the weekend meeting. In each: row 0 the headings (service year, number of
    /// meetings, total attendance, average attendance each week), rows 1-12 September to August, row 13 the average
    /// attendance each month. With graphs, Tables[5] and Tables[6] hold the midweek and weekend charts (row 0, cell 0);
    /// without, those two tables are removed.
    /// </summary>
    class S88MeetingAttendancePrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public S88MeetingAttendancePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <param name="midweekMeetingAttendanceType">Combined: in person and online; InPerson: in person only.</param>
        /// <param name="selectedLanguageGroup">The congregation (ID -2) or a language group whose records are printed.</param>
        /// <param name="combinedMeetingAttendance">The records of the congregation and all its language groups added together.</param>
        public bool SaveSchedule(MeetingAttendanceTypesWithCombined midweekMeetingAttendanceType, OtherGroup selectedLanguageGroup, Year selectedYear, byte[] midweekChart, byte[] weekendChart,
            bool combinedMeetingAttendance, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // No group selected means the congregation itself, with ID -2.
                int languageGroupID = selectedLanguageGroup?.ID ?? -2;
                string congregationName = JWSchedulerDataObject.Congregation.Name;
                // The group name is added only when one language group is printed on its own.
                if (!combinedMeetingAttendance && languageGroupID != -2)
                {
                    congregationName += " - " + JWSchedulerDataObject.GetOtherGroupName(languageGroupID);
                }

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", congregationName, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.S88MeetingAttendanceRecords, true, true);
                document.Replace("<MIDWEEK_MEETING>", JWSchedulerDataObject.CongregationLanguageUI.MidweekMeeting, true, true);
                document.Replace("<WEEKEND_MEETING>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                int serviceYear = selectedYear.Number;
                FillTable(document.Sections[0].Tables[1] as Table, serviceYear - 1, true, midweekMeetingAttendanceType, languageGroupID, combinedMeetingAttendance);
                FillTable(document.Sections[0].Tables[2] as Table, serviceYear, true, midweekMeetingAttendanceType, languageGroupID, combinedMeetingAttendance);
                FillTable(document.Sections[0].Tables[3] as Table, serviceYear - 1, false, midweekMeetingAttendanceType, languageGroupID, combinedMeetingAttendance);
                FillTable(document.Sections[0].Tables[4] as Table, serviceYear, false, midweekMeetingAttendanceType, languageGroupID, combinedMeetingAttendance);

                // Charts are handled only when the template has at least seven tables.
                if (document.Sections[0].Tables.Count > 6)
                {
                    if (midweekChart.Length > 0 || weekendChart.Length > 0)
                    {
                        // If only one chart is given, both chart tables stay and the other one is
                        // left empty.
                        if (midweekChart.Length > 0)
                        {
                            (document.Sections[0].Tables[5] as Table).Rows[0].Cells[0].Paragraphs[0].AppendPicture(System.Drawing.Image.FromStream(new MemoryStream(midweekChart)));
                        }
                        if (weekendChart.Length > 0)
                        {
                            (document.Sections[0].Tables[6] as Table).Rows[0].Cells[0].Paragraphs[0].AppendPicture(System.Drawing.Image.FromStream(new MemoryStream(weekendChart)));
                        }
                    }
                    else
                    {
                        // Index 6 is removed before 5. Removing 5 first would shift the weekend
                        // table to index 5.
                        document.Sections[0].Tables.RemoveAt(6);
                        document.Sections[0].Tables.RemoveAt(5);
                    }
                }

                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page is saved as the image.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>One service year of one meeting: the heading row, a row for each month from September to August and the average row.</summary>
        private void FillTable(Table table, int serviceYear, bool midweek, MeetingAttendanceTypesWithCombined meetingAttendanceType, int languageGroupID, bool combinedMeetingAttendance)
        {
            SetCellText(table, 0, 0, JWSchedulerDataObject.CongregationLanguageUI.ServiceYear + " " + serviceYear.ToString());
            SetCellText(table, 0, 1, JWSchedulerDataObject.CongregationLanguageUI.NumberOfMeetings);
            SetCellText(table, 0, 2, JWSchedulerDataObject.CongregationLanguageUI.TotalAttendance);
            SetCellText(table, 0, 3, JWSchedulerDataObject.CongregationLanguageUI.AverageAttendanceEachWeek);

            List<double> monthAverages = new List<double>();
            // Service year N starts in September N-1. Row 1 is September and row 12 is August.
            DateTime month = new DateTime(serviceYear - 1, 9, 1);
            for (int row = 1; row <= 12; row++, month = month.AddMonths(1))
            {
                // ToList runs the query at once, before the month advances.
                DateTime thisMonth = month;
                List<MeetingAttendanceRecord> records = JWSchedulerDataObject.MeetingAttendanceRecords
                    .Where(x => x.Date.Date == thisMonth.Date && (combinedMeetingAttendance || x.LanguageGroupID == languageGroupID)).ToList();

                // The largest count among the records is used, not the sum. For example, 4 and 4
                // gives 4. Max throws on an empty list, hence the guard.
                int numberOfMeetings = records.Count == 0 ? 0 : records.Max(x => GetNumberOfMeetings(x, midweek, meetingAttendanceType));
                int totalAttendance = records.Sum(x => GetTotalAttendance(x, midweek, meetingAttendanceType));
                // Averages of the records are added together. For example, 80 and 20 gives 100.
                double averageAttendance = records.Sum(x => GetAverageAttendance(x, midweek, meetingAttendanceType));

                SetCellText(table, row, 0, thisMonth.ToString("MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo));
                // A month without meetings stays blank and is left out of the monthly average.
                if (numberOfMeetings > 0)
                {
                    SetCellText(table, row, 1, numberOfMeetings.ToString());
                    SetCellText(table, row, 2, totalAttendance.ToString());
                    SetCellText(table, row, 3, averageAttendance.ToString("0"));
                    monthAverages.Add(averageAttendance);
                }
                else
                {
                    SetCellText(table, row, 1, "");
                    SetCellText(table, row, 2, "");
                    SetCellText(table, row, 3, "");
                }
            }

            SetCellText(table, 13, 0, JWSchedulerDataObject.CongregationLanguageUI.AverageAttendanceEachMonth);
            SetCellText(table, 13, 1, "");
            SetCellText(table, 13, 2, "");
            // Rounded half away from zero. For example, months of 100 and 101 average 100.5, which
            // prints as 101.
            SetCellText(table, 13, 3, monthAverages.Count > 0 ? Math.Round(monthAverages.Average(), 0, MidpointRounding.AwayFromZero).ToString("0") : "");
        }

        /// <summary>The meetings of the month with an attendance; in person and online, the weeks either was held.</summary>
        private static int GetNumberOfMeetings(MeetingAttendanceRecord record, bool midweek, MeetingAttendanceTypesWithCombined meetingAttendanceType)
        {
            List<int?> inPerson = midweek ? record.MidweekMeetings : record.WeekendMeetings;
            List<int?> online = midweek ? record.MidweekOnlineMeetings : record.WeekendOnlineMeetings;
            if (meetingAttendanceType == MeetingAttendanceTypesWithCombined.InPerson)
            {
                // Weeks with in-person attendance above zero.
                return inPerson.Count(x => x.HasValue && x > 0);
            }
            // Weeks 0 to 4 are checked, so both lists must hold at least five entries. Example: in
            // person 50, 0 and online 0, 10 gives 2.
            return Enumerable.Range(0, 5).Count(i => (inPerson[i] ?? 0) > 0 || (online[i] ?? 0) > 0);
        }

        private static int GetTotalAttendance(MeetingAttendanceRecord record, bool midweek, MeetingAttendanceTypesWithCombined meetingAttendanceType)
        {
            if (meetingAttendanceType == MeetingAttendanceTypesWithCombined.InPerson)
            {
                // Totals are integers; online attendance is added only for Combined.
                return midweek ? record.TotalMidweek : record.TotalWeekend;
            }
            return midweek ? record.TotalMidweek + record.TotalMidweekOnline : record.TotalWeekend + record.TotalWeekendOnline;
        }

        /// <summary>The average attendance each week, in person plus online as the attendance charts add them.</summary>
        private static double GetAverageAttendance(MeetingAttendanceRecord record, bool midweek, MeetingAttendanceTypesWithCombined meetingAttendanceType)
        {
            if (meetingAttendanceType == MeetingAttendanceTypesWithCombined.InPerson)
            {
                return midweek ? record.AverageMidweek.GetValueOrDefault(0) : record.AverageWeekend.GetValueOrDefault(0);
            }
            return midweek ? record.AverageMidweek.GetValueOrDefault(0) + record.AverageMidweekOnline.GetValueOrDefault(0)
                           : record.AverageWeekend.GetValueOrDefault(0) + record.AverageWeekendOnline.GetValueOrDefault(0);
        }

        /// <summary>Writes the cell; a row the template does not have is added after the last one (as AddRow copies it).</summary>
        private static void SetCellText(Table table, int row, int column, string text)
        {
            while (table.Rows.Count <= row)
            {
                table.AddRow(true);
            }
            TableCell cell = table.Rows[row].Cells[column];
            // Only the first paragraph is overwritten; any further paragraphs in the cell stay.
            if (cell.Paragraphs.Count > 0)
            {
                cell.Paragraphs[0].Text = text;
            }
            else
            {
                cell.AddParagraph().Text = text;
            }
        }
    }
}
