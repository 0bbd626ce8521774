/*
 * Builds a garden care schedule from a Spire.Doc Word template and saves it as Word, PDF, XPS or a
 * PNG of the first page. Each table row covers one month or one week, depending on the
 * congregation's GardenCareAssignByPeriod setting. SaveSchedule replaces the template
 * placeholders, then walks the periods from the start month to the end of the end month. For each
 * period's start date it looks up up to two assignees for each of the two garden care types and
 * writes their resolved names into the second table. Alongside the success flag it returns the IDs
 * of every assignment found, gathered in the personsWithPart field, which is reset on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

using Spire.Doc;
using Spire.Doc.Documents;

namespace JW_Scheduler.ReportPrinters.Duties
{
    internal class GardenCareSchedulePrinter
    {
        #region Properties

        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// IDs, as strings, of every garden care duty found during the current SaveSchedule call.
        /// There is one entry per duty found, so an ID repeats for each period it is assigned, and
        /// group or congregation assignments add their UserID too.
        /// </summary>
        private List<string> personsWithPart;

        #endregion Properties

        #region Constructors

        public GardenCareSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion Constructors


        #region Public Methods

        /// <summary>
        /// On success returns (true, collected IDs). On an exception the error goes to
        /// HelperMethods.HandlePrintingException, and the IDs gathered before the failure are
        /// returned with false.
        /// </summary>
        public (bool, List<string>) SaveSchedule(Month startMonth, Month endMonth, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                personsWithPart = new List<string>();

                string monthRange = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                // Placeholders are replaced case-sensitively and as whole words. The two garden
                // care type titles come from the congregation schedule, not from the UI language
                // object.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.GardenCareSchedule, true, true);
                document.Replace("<DATE_RANGE>", monthRange, true, true);
                document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                document.Replace("<GARDEN_CARE_TYPE1>", JWSchedulerDataObject.CongregationSchedule.GardenCareType1, true, true);
                document.Replace("<GARDEN_CARE_TYPE2>", JWSchedulerDataObject.CongregationSchedule.GardenCareType2, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                int tableRow = 1;
                string strDate = "";
                // Tables[1] is the schedule grid. Rows are written from index 1 on, leaving row 0
                // untouched.
                Table table = document.Sections[0].Tables[1] as Table;

                // Monthly periods start at startMonth.Date. Weekly periods start at the Monday
                // returned by HelperMethods.GetNextWeekday for that date, and each later week
                // starts 7 days on, so every weekly row begins on a Monday.
                DateTime date = startMonth.Date;
                if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Week)
                {
                    date = HelperMethods.GetNextWeekday(startMonth.Date, DayOfWeek.Monday);
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress rises by a fixed 20 per period rather than a share of the period count:
                // five periods reach 100, and further periods go past it.
                int j = 20;
                // Stops before one month after endMonth.Date. In monthly mode with the same start
                // and end month this yields exactly one row; in weekly mode every Monday before
                // that bound gets a row.
                while (date < endMonth.Date.AddMonths(1))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += j;

                    if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month)
                    {
                        // The monthly label is the full month name and year in the congregation
                        // culture.
                        strDate = date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }
                    else
                    {
                        // The weekly label spans the start day to 6 days later. Within one month
                        // only the end day number is appended ("Mar 03-09" style in an English
                        // culture); across months the end gets its own month abbreviation ("Mar
                        // 31-Apr 06" style). The lone end day uses "dd" with the current culture.
                        if (date.Month == date.AddDays(6).Month)
                            strDate = date.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + date.AddDays(6).ToString("dd");
                        else
                            strDate = date.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + date.AddDays(6).ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }

                    // Each slot takes the first duty of its type dated exactly on the period start
                    // day that has a UserID or a neighbor congregation ID, so a duty stored on
                    // another day of the week or month is not matched. Type1 U1/U2 feed the first
                    // names column, and Type2 U1/U2 the second.
                    var gardenCareType1User1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U1).FirstOrDefault();
                    var gardenCareType1User2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType1U2).FirstOrDefault();
                    var gardenCareType2User1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U1).FirstOrDefault();
                    var gardenCareType2User2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == date.Date && (x.UserID != 0 || x.NeighborCongregationID != "") && x.Type == DutyTypes.GardenCareType2U2).FirstOrDefault();

                    string strU1 = "";
                    string strU2 = "";
                    string strU3 = "";
                    string strU4 = "";

                    if (gardenCareType1User1 != null)
                    {
                        // The UserID is recorded as soon as the duty is found, before its name is
                        // resolved. An assignment whose AssignTo matches none of the four branches
                        // is therefore still recorded but shows an empty name.
                        personsWithPart.Add(gardenCareType1User1.UserID.ToString());
                        // The name source follows AssignTo: a person name in the chosen format, a
                        // field service group, another group, or a neighbor congregation. The
                        // congregation is looked up by NeighborCongregationID rather than UserID.
                        if (gardenCareType1User1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            strU1 = JWSchedulerDataObject.GetPersonName(gardenCareType1User1.UserID, nameFormat, "", false);
                        }
                        else if (gardenCareType1User1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            strU1 = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1User1.UserID);
                        }
                        else if (gardenCareType1User1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            strU1 = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1User1.UserID);
                        }
                        else if (gardenCareType1User1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                        {
                            strU1 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1User1.NeighborCongregationID);
                        }
                    }

                    if (gardenCareType1User2 != null)
                    {
                        personsWithPart.Add(gardenCareType1User2.UserID.ToString());
                        if (gardenCareType1User2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            strU2 = JWSchedulerDataObject.GetPersonName(gardenCareType1User2.UserID, nameFormat, "", false);
                        }
                        else if (gardenCareType1User2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            strU2 = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1User2.UserID);
                        }
                        else if (gardenCareType1User2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            strU2 = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1User2.UserID);
                        }
                        else if (gardenCareType1User2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                        {
                            strU2 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1User2.NeighborCongregationID);
                        }
                    }

                    if (gardenCareType2User1 != null)
                    {
                        personsWithPart.Add(gardenCareType2User1.UserID.ToString());
                        if (gardenCareType2User1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            strU3 = JWSchedulerDataObject.GetPersonName(gardenCareType2User1.UserID, nameFormat, "", false);
                        }
                        else if (gardenCareType2User1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            strU3 = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2User1.UserID);
                        }
                        else if (gardenCareType2User1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            strU3 = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2User1.UserID);
                        }
                        else if (gardenCareType2User1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                        {
                            strU3 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2User1.NeighborCongregationID);
                        }
                    }

                    if (gardenCareType2User2 != null)
                    {
                        personsWithPart.Add(gardenCareType2User2.UserID.ToString());
                        if (gardenCareType2User2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            strU4 = JWSchedulerDataObject.GetPersonName(gardenCareType2User2.UserID, nameFormat, "", false);
                        }
                        else if (gardenCareType2User2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            strU4 = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2User2.UserID);
                        }
                        else if (gardenCareType2User2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            strU4 = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2User2.UserID);
                        }
                        else if (gardenCareType2User2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
                        {
                            strU4 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2User2.NeighborCongregationID);
                        }
                    }

                    // The second assignee goes on a new line only when it has visible text. With
                    // only the second set, the cell starts with an empty line; with neither, it
                    // stays empty.
                    string strCT1 = !string.IsNullOrWhiteSpace(strU2) ? strU1 + Environment.NewLine + strU2 : strU1;
                    string strCT2 = !string.IsNullOrWhiteSpace(strU4) ? strU3 + Environment.NewLine + strU4 : strU3;

                    // The template's first data row is filled through its existing paragraphs,
                    // keeping the template alignment. Each later period appends a row and sets
                    // alignment explicitly: date right, names left.
                    if (tableRow == 1)
                    {
                        table.Rows[tableRow].Cells[0].Paragraphs[0].Text = strDate;
                        table.Rows[tableRow].Cells[1].Paragraphs[0].Text = strCT1;
                        table.Rows[tableRow].Cells[2].Paragraphs[0].Text = strCT2;
                    }
                    else
                    {
                        table.AddRow(true);
                        var paragraph = table.Rows[tableRow].Cells[0].AddParagraph();
                        paragraph.Text = strDate;
                        paragraph.Format.HorizontalAlignment = HorizontalAlignment.Right;

                        var paragraph2 = table.Rows[tableRow].Cells[1].AddParagraph();
                        paragraph2.Text = strCT1;
                        paragraph2.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        var paragraph3 = table.Rows[tableRow].Cells[2].AddParagraph();
                        paragraph3.Text = strCT2;
                        paragraph3.Format.HorizontalAlignment = HorizontalAlignment.Left;
                    }

                    tableRow++;

                    // Advances by a calendar month or by 7 days, matching the label format chosen
                    // above.
                    if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month)
                    {
                        date = date.AddMonths(1);
                    }
                    else
                    {
                        date = date.AddDays(7);
                    }
                }

                // An unlisted format value writes nothing, and Image renders only page 0 as a
                // metafile saved in PNG format.
                if (fileFormat == ReportFileFormats.Word)
                    document.SaveToFile(outputFile, FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF)
                    document.SaveToFile(outputFile, FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS)
                    document.SaveToFile(outputFile, FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image)
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);

                document.Close();

                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        #endregion Public Methods
    }
}
