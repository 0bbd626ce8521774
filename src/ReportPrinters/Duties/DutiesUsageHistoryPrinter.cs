/*
 * Builds a duties usage history report from a Spire.Doc Word template and saves it as Word, PDF,
 * XPS or a PNG image of the first page. SaveSchedule fills the template's text placeholders with
 * localized labels. It then fills the second table with male persons and the third with female
 * persons who are enabled for at least one duty, listing each person's standard person-assigned
 * duties in the month range with their dates and a count. UseForDuties decides who is listed.
 * WaitingProgressPercent on the shared data object is reset at the start and raised once per
 * listed person, so a progress display can follow the build.
 */
using System;
using System.Linq;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

using Spire.Doc;
using Spire.Doc.Documents;

namespace JW_Scheduler.ReportPrinters.Duties
{
    public class DutiesUsageHistoryPrinter
    {
        #region Properties

        /// <summary>
        /// Shared application data source: every name, list, label and setting the report uses is
        /// read from it, and the progress value is written back to it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        #endregion Properties

        #region Constructors

        public DutiesUsageHistoryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion Constructors


        #region Public Methods

        /// <summary>
        /// Returns true once the save step is reached. Any exception is passed to
        /// HelperMethods.HandlePrintingException and turned into false, so the caller never sees
        /// the exception itself.
        /// </summary>
        public bool SaveSchedule(Month startMonth, Month endMonth, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress step per listed person: with 50 persons flagged CLMStudent, each listed
                // person adds 2. The divisor counts CLMStudent persons, independent of who is
                // listed below. Because the division is in double, a count of zero gives positive
                // infinity rather than an exception.
                double n = 100d / JWSchedulerDataObject.PersonsListHere.Where(x => x.CLMStudent == true).Count();

                string monthRange = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // Each Replace is case-sensitive and matches whole words only, swapping a template
                // placeholder for a localized label, the congregation name, the month range or the
                // print timestamp.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.DutiesUsageHistory, true, true);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<PERIOD>", monthRange, true, true);
                document.Replace("<BROTHERS>", JWSchedulerDataObject.CongregationLanguageUI.Brothers, true, true);
                document.Replace("<SISTERS>", JWSchedulerDataObject.CongregationLanguageUI.Sisters, true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<DUTIES>", JWSchedulerDataObject.CongregationLanguageUI.Duties, true, true);
                document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                document.Replace("<COUNT>", JWSchedulerDataObject.CongregationLanguageUI.Count, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Tables[1] receives the brothers and Tables[2] the sisters. Row 0 of each is left
                // untouched, and filling starts at row 1.
                Table table = document.Sections[0].Tables[1] as Table;
                int tableRow = 1;

                // Males with at least one of the eight duty flags set, kept in PersonsListHere
                // order.
                var availablePersons = JWSchedulerDataObject.PersonsListHere.Where(x => UseForDuties(x) && x.Gender == Gender.Male).ToList();
                for (int i = 0; i < availablePersons.Count(); i++)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += n;

                    // The first data row already exists in the template, so its cells are written
                    // through their first paragraph. Every later person gets a row appended by
                    // AddRow(true), whose cells are filled by adding a paragraph.
                    if (tableRow == 1)
                    {
                        table.Rows[tableRow].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(availablePersons[i].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[tableRow].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(availablePersons[i].PersonID, nameFormat, "", false);
                    }

                    string strDuty = "";
                    string strDutyDate = "";
                    // Keeps only duties assigned directly to this person whose type passes
                    // IsStandardDuty, sorted by date. The day must lie from startMonth.Date up to,
                    // but not including, one month after endMonth.Date. For example, with
                    // startMonth.Date on the 1st of January and endMonth.Date on the 1st of March,
                    // the window runs through the last day of March.
                    var assignedDuties = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && x.UserID == availablePersons[i].PersonID && HelperMethods.IsStandardDuty(x.Type) &&
                    x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date).OrderBy(x => x.Date).ToList();

                    // Builds two parallel multi-line texts, one duty name or date per line, with
                    // no newline after the last entry. Two duties give "Name1\nName2" plus the
                    // matching dates, and a person with no duties gets empty texts.
                    foreach (Duty duty in assignedDuties)
                    {
                        if (duty == assignedDuties.Last())
                        {
                            strDuty = strDuty + JWSchedulerDataObject.GetDutyName(duty.Type);
                            strDutyDate = strDutyDate + duty.Date.ToString(JWSchedulerDataObject.Settings.DateFormat);
                        }
                        else
                        {
                            strDuty = strDuty + JWSchedulerDataObject.GetDutyName(duty.Type) + Environment.NewLine;
                            strDutyDate = strDutyDate + duty.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + Environment.NewLine;
                        }
                    }
                    if (tableRow == 1)
                    {
                        table.Rows[tableRow].Cells[1].Paragraphs[0].Text = strDuty;
                        table.Rows[tableRow].Cells[2].Paragraphs[0].Text = strDutyDate;
                    }
                    else
                    {
                        table.Rows[tableRow].Cells[1].AddParagraph().Text = strDuty;
                        table.Rows[tableRow].Cells[2].AddParagraph().Text = strDutyDate;
                    }

                    // The count column holds the number of duties in the window, which equals the
                    // line count of the duty cells (0 when none).
                    if (tableRow == 1)
                        table.Rows[tableRow].Cells[3].Paragraphs[0].Text = assignedDuties.Count().ToString();
                    else
                        table.Rows[tableRow].Cells[3].AddParagraph().Text = assignedDuties.Count().ToString();

                    tableRow++;
                }

                // The sisters table is filled the same way as the brothers table and uses the same
                // progress step.
                table = document.Sections[0].Tables[2] as Table;
                tableRow = 1;
                availablePersons = JWSchedulerDataObject.PersonsListHere.Where(x => UseForDuties(x) && x.Gender == Gender.Female).ToList();
                for (int i = 0; i < availablePersons.Count(); i++)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += n;

                    if (tableRow == 1)
                    {
                        table.Rows[tableRow].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(availablePersons[i].PersonID, nameFormat, "", false);
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[tableRow].Cells[0].AddParagraph().Text = JWSchedulerDataObject.GetPersonName(availablePersons[i].PersonID, nameFormat, "", false);
                    }

                    string strDuty = "";
                    string strDutyDate = "";
                    var assignedDuties = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && x.UserID == availablePersons[i].PersonID && HelperMethods.IsStandardDuty(x.Type) &&
                    x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date).OrderBy(x => x.Date).ToList();

                    foreach (Duty duty in assignedDuties)
                    {
                        if (duty == assignedDuties.Last())
                        {
                            strDuty = strDuty + JWSchedulerDataObject.GetDutyName(duty.Type);
                            strDutyDate = strDutyDate + duty.Date.ToString(JWSchedulerDataObject.Settings.DateFormat);
                        }
                        else
                        {
                            strDuty = strDuty + JWSchedulerDataObject.GetDutyName(duty.Type) + Environment.NewLine;
                            strDutyDate = strDutyDate + duty.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + Environment.NewLine;
                        }
                    }
                    if (tableRow == 1)
                    {
                        table.Rows[tableRow].Cells[1].Paragraphs[0].Text = strDuty;
                        table.Rows[tableRow].Cells[2].Paragraphs[0].Text = strDutyDate;
                    }
                    else
                    {
                        table.Rows[tableRow].Cells[1].AddParagraph().Text = strDuty;
                        table.Rows[tableRow].Cells[2].AddParagraph().Text = strDutyDate;
                    }

                    if (tableRow == 1)
                        table.Rows[tableRow].Cells[3].Paragraphs[0].Text = assignedDuties.Count().ToString();
                    else
                        table.Rows[tableRow].Cells[3].AddParagraph().Text = assignedDuties.Count().ToString();

                    tableRow++;
                }
                // availablePersons now holds the female list, so the sisters table is dropped when
                // no female qualifies. The brothers table is always kept, even with no males.
                if (availablePersons.Count == 0)
                {
                    document.Sections[0].Tables.RemoveAt(2);
                }


                // Any other format value skips saving while the method still returns true. Image
                // renders only page 0 as a metafile and saves it in PNG format.
                if (fileFormat == ReportFileFormats.Word)
                    document.SaveToFile(outputFile, FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF)
                    document.SaveToFile(outputFile, FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS)
                    document.SaveToFile(outputFile, FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image)
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);

                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// True when any of the eight UseForDuty flags is set; only such persons appear in either
        /// table.
        /// </summary>
        private bool UseForDuties(Person person)
        {
            return person.UseForDuty1 || person.UseForDuty2 || person.UseForDuty3 || person.UseForDuty4 || person.UseForDuty5 || person.UseForDuty6 || person.UseForDuty7 || person.UseForDuty8;
        }

        #endregion Public Methods
    }
}
