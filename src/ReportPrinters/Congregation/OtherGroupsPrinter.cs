/*
 * Fills a Word template with one row for each other group, sorted by group name. Each row holds
 * the group name with its member count, and its members one per line with the captain first.
 * Members come from PersonsListHere by matching their ID against the group's PersonsInGroup, so
 * IDs with no person here are not counted. The first group uses the template's model row and later
 * ones appended rows. The result is saved as Word, PDF, XPS or a PNG of the first page, and any
 * exception is reported and gives false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// The other groups of the congregation (OtherGroupsList) with the persons in each group, the captain first.
    /// Template: Tables[1], row 0 the headings, row 1 the model row: cell 0 the group, cell 1 the persons in the group.
    /// </summary>
    class OtherGroupsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public OtherGroupsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.OtherGroups, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table = document.Sections[0].Tables[1] as Table;
                int i = 1;
                foreach (OtherGroup otherGroup in JWSchedulerDataObject.OtherGroupsList.OrderBy(x => x.Name))
                {
                    // Members are sorted by FullNameReverse, which sets the order of everyone
                    // after the captain.
                    List<Person> groupPersons = JWSchedulerDataObject.PersonsListHere.Where(x => otherGroup.PersonsInGroup.Contains(x.ID)).OrderBy(x => x.FullNameReverse).ToList();

                    string persons = "";
                    // The captain is sought only among the members, so a CaptainID that is not in
                    // PersonsInGroup prints no captain line.
                    Person captain = groupPersons.FirstOrDefault(x => x.ID == otherGroup.CaptainID);
                    if (captain != null)
                    {
                        persons += JWSchedulerDataObject.GetPersonName(captain.PersonID, nameFormat, "", false) + " (" + JWSchedulerDataObject.CongregationLanguageUI.Captain + ")" + Environment.NewLine;
                    }
                    // Each name ends with a line break; the TrimEnd below drops the one after the
                    // last name.
                    foreach (Person person in groupPersons.Where(x => x.ID != otherGroup.CaptainID))
                    {
                        persons += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false) + Environment.NewLine;
                    }
                    // An empty group shows the None text instead, and its heading carries a count
                    // of 0.
                    if (groupPersons.Count == 0)
                    {
                        persons = JWSchedulerDataObject.CongregationLanguageUI.None;
                    }
                    persons = persons.TrimEnd('\r', '\n');

                    // A group named Cart with three members, captain included, is headed "Cart
                    // (3)".
                    string groupName = otherGroup.Name + " (" + groupPersons.Count.ToString() + ")";

                    // The first group fills the model row, and each later group appends a row and
                    // writes into a new paragraph of each cell; with no groups, row 1 keeps its
                    // template content.
                    if (i == 1)
                    {
                        table.Rows[1].Cells[0].Paragraphs[0].Text = groupName;
                        table.Rows[1].Cells[1].Paragraphs[0].Text = persons;
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[i].Cells[0].AddParagraph().Text = groupName;
                        table.Rows[i].Cells[1].AddParagraph().Text = persons;
                    }
                    i++;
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
    }
}
