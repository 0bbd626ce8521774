/*
 * Fills a Word template with the congregation name, the report title, up to nine duty names, the
 * print date and, for each duty, a list of the active persons marked for it along with their
 * count. It then deletes the table columns of duties whose names are blank and saves the result as
 * Word, PDF, XPS or a PNG image. All the work happens in one call to SaveSchedule, which only
 * reads from the data object given to the constructor. The call returns true after saving, or
 * false once any exception has been handed to the shared printing error handler.
 */
using Enums = JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using Spire.Doc;
using Spire.Doc.Collections;
using System;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Duties
{
    internal class DutiesPersonListPrinter
    {
        /// <summary>
        /// Supplies everything the report reads: the congregation, the schedule's duty names,
        /// translated UI labels, the date format setting, the active persons, name formatting and
        /// the program UI used when reporting errors.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public DutiesPersonListPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true when the document was built and the save step ran, and false when anything
        /// threw, including a missing template, an absent table or a failed save.
        /// </summary>
        public bool SaveSchedule(Enums.NameFormats nameFormat, string templateFilePath, string outputFile, Enums.ReportFileFormats fileFormat)
        {
            try
            {
                var document = new Document();
                // The template must contain the placeholder tags below and at least two tables in
                // its first section, or a later step throws and the method returns false.
                document.LoadFromFile(templateFilePath);

                // Every occurrence of the tag is replaced, with the two flags asking for
                // case-sensitive, whole-word matching, so tags must appear in the template exactly
                // as written here.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.DutiesPersonList, true, true);
                // Duty names are written even when blank, so an unused duty's heading becomes
                // empty text before its column is removed further down.
                document.Replace("<DUTY1>", JWSchedulerDataObject.CongregationSchedule.Duty1Name, true, true);
                document.Replace("<DUTY2>", JWSchedulerDataObject.CongregationSchedule.Duty2Name, true, true);
                document.Replace("<DUTY3>", JWSchedulerDataObject.CongregationSchedule.Duty3Name, true, true);
                document.Replace("<DUTY4>", JWSchedulerDataObject.CongregationSchedule.Duty4Name, true, true);
                document.Replace("<DUTY5>", JWSchedulerDataObject.CongregationSchedule.Duty5Name, true, true);
                document.Replace("<DUTY6>", JWSchedulerDataObject.CongregationSchedule.Duty6Name, true, true);
                document.Replace("<DUTY7>", JWSchedulerDataObject.CongregationSchedule.Duty7Name, true, true);
                document.Replace("<DUTY8>", JWSchedulerDataObject.CongregationSchedule.Duty8Name, true, true);
                document.Replace("<DUTY9>", JWSchedulerDataObject.CongregationSchedule.Duty9Name, true, true);

                // The date comes from the local clock at print time, formatted with the user's
                // date format setting and prefixed by the translated "printed" label and a space.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                //DUTY 1
                string list = "";
                // The active persons are filtered once into a list, so Last() and Count() below
                // work on the same fixed set of Person objects.
                var personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty1).ToList();
                foreach (Person duty in personsList)
                {
                    // Each name is formatted with the caller's nameFormat and appended to the
                    // running text for this duty.
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    // A line break is added after each name except the last one, found by object
                    // identity. For example, persons A, B and C give "A", newline, "B", newline,
                    // "C". An empty list leaves the text empty and the count at 0.
                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY1_LIST>", list, true, true);
                // The count matches the number of names just joined, so the heading number and the
                // list length agree.
                document.Replace("<DUTY1_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 2
                list = "";
                // Duty 2 repeats the duty 1 steps. The text is reset first so names from the
                // previous duty don't carry over, and the same holds for duties 3 to 9.
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty2).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY2_LIST>", list, true, true);
                document.Replace("<DUTY2_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 3
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty3).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY3_LIST>", list, true, true);
                document.Replace("<DUTY3_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 4
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty4).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY4_LIST>", list, true, true);
                document.Replace("<DUTY4_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 5
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty5).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY5_LIST>", list, true, true);
                document.Replace("<DUTY5_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 6
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty6).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY6_LIST>", list, true, true);
                document.Replace("<DUTY6_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 7
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty7).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY7_LIST>", list, true, true);
                document.Replace("<DUTY7_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 8
                list = "";
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty8).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY8_LIST>", list, true, true);
                document.Replace("<DUTY8_COUNT>", personsList.Count().ToString(), true, true);

                //DUTY 9
                list = "";
                // The last duty block fills the ninth column's tags before any column is deleted,
                // so the tags are replaced whether or not that column survives.
                personsList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForDuty9).ToList();
                foreach (Person duty in personsList)
                {
                    list = list + JWSchedulerDataObject.GetPersonName(duty.PersonID, nameFormat, "", false);

                    if (!ReferenceEquals(duty, personsList.Last()))
                    {
                        list = list + Environment.NewLine;
                    }
                }
                document.Replace("<DUTY9_LIST>", list, true, true);
                document.Replace("<DUTY9_COUNT>", personsList.Count().ToString(), true, true);

                // The second table in the first section is expected to hold one column per duty,
                // from duty 1 at index 0 to duty 9 at index 8.
                var table = document.Sections[0].Tables[1] as Table;
                // Columns are removed from the highest index down, so every removal leaves the
                // lower columns at their original indexes. For example, if duties 9 and 3 are
                // blank, index 8 goes first and then index 2, leaving seven columns. In ascending
                // order, each removal would shift later columns left and the wrong cells would be
                // deleted.
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        // The same cell position is removed from every row, so headings, lists and
                        // counts stay aligned. Each row must still have a cell at that index or
                        // this throws.
                        table.Rows[i].Cells.RemoveAt(8);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(7);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(6);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(5);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(4);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(3);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(2);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(1);
                    }
                }
                // Duty 1 is checked last because index 0 is the lowest. Once all higher removals
                // have run, index 0 still holds duty 1's cells.
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name))
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(0);
                    }
                }

                // Only these four formats have a save branch. For any other value nothing is
                // written, but the method still returns true.
                if (fileFormat == Enums.ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == Enums.ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == Enums.ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == Enums.ReportFileFormats.Image)
                {
                    // Only the first page is rendered, as a bitmap, and that image is written to
                    // outputFile in PNG format.
                    document.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                // The document is closed only after a successful save, just before the method
                // reports success.
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from loading, replacing, editing the table or saving ends up here.
                // It is passed with the program UI to the shared handler, and the caller sees
                // false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
