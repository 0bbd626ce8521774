/*
 * Produces a one-table report listing each person in PersonsListHere who has missing personal or
 * emergency-contact details, with the gaps described beside the name. SaveSchedule loads the Word
 * template with Spire.Doc and replaces its placeholders. It then walks the persons in name order,
 * asks the helper methods what is missing, and adds a row only when something is. Along the way it
 * raises WaitingProgressPercent and records listed persons' IDs in personsWithPart, then writes
 * the document in the requested format. Any exception goes to the shared printing handler and the
 * method returns false.
 */
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Prints the persons missing information report
    /// </summary>
    class PersonsMissingInformationPrinter
    {
        /// <summary>
        /// Initiailizes the printer
        /// </summary>
        /// <param name="jWSchedulerDataObject">The program's data</param>
        public PersonsMissingInformationPrinter(Models.JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// A list of persons with assignments part
        /// </summary>
        private List<string> personsWithPart;
        private readonly Models.JWSchedulerDataObject JWSchedulerDataObject;

        public bool SaveSchedule(Enums.NameFormats nameFormat, string templateFilePath, string outputFile, Enums.ReportFileFormats fileFormat)
        {
            try
            {
                // Reset on every call, so it holds only the persons listed by the latest report.
                personsWithPart = new List<string>();

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each person advances progress by an equal share, so 40 persons give 2.5 each and
                // the value reaches about 100 after the last one, whether listed or not. With no
                // persons the division gives infinity, but the loop then never runs.
                var percentPerPerson = 100d / JWSchedulerDataObject.PersonsListHere.Count();

                var templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                // report name
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonsMissingInformation, true, true);
                templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                templateDocument.Replace("<MISSING_PERSON_INFORMATION>", JWSchedulerDataObject.CongregationLanguageUI.MissingPersonInformation, true, true);
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // The second table of the first section is the data table; row 1 is its
                // placeholder row.
                var tableBlock = templateDocument.Sections[0].Tables[1] as Table;

                var placeholderRowIndex = 1;

                foreach (var person in JWSchedulerDataObject.PersonsListHere.OrderBy(x => x.FullNameReverse))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += percentPerPerson;

                    var name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);

                    var missingInformation = Helpers.HelperMethods.GetMissingPersonInformation(JWSchedulerDataObject, person);
                    // Only this person's emergency contacts are passed, so the helper reports gaps
                    // for them alone.
                    var emergencyContactInformation = Helpers.HelperMethods.GetEmergencyContactsMissing(JWSchedulerDataObject, JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).ToList());

                    // check if there is any missing information at all
                    var missingInfo = "";
                    // Joins the two texts on separate lines when both have content, otherwise
                    // keeps whichever is non-blank; whitespace-only results count as nothing
                    // missing.
                    if (!string.IsNullOrWhiteSpace(missingInformation) && !string.IsNullOrWhiteSpace(emergencyContactInformation))
                    {
                        missingInfo = missingInformation + Environment.NewLine + emergencyContactInformation;
                    }
                    else if (!string.IsNullOrWhiteSpace(missingInformation))
                    {
                        missingInfo = missingInformation;
                    }
                    else if (!string.IsNullOrWhiteSpace(emergencyContactInformation))
                    {
                        missingInfo = emergencyContactInformation;
                    }

                    // Persons with nothing missing get no row and are not recorded.
                    if (!string.IsNullOrWhiteSpace(missingInfo))
                    {
                        personsWithPart.Add(person.ID);

                        // The first listed person fills the placeholder row, and later ones get
                        // appended rows with copied formatting and new left-aligned paragraphs. If
                        // nobody is listed, the placeholder row stays as it is in the template.
                        if (placeholderRowIndex == 1)
                        {
                            // name
                            tableBlock.Rows[placeholderRowIndex].Cells[0].Paragraphs[0].Text = name;

                            // missing information
                            tableBlock.Rows[placeholderRowIndex].Cells[1].Paragraphs[0].Text = missingInfo;
                        }
                        else
                        {
                            tableBlock.AddRow(true);

                            // name
                            var paragraph0 = tableBlock.Rows[placeholderRowIndex].Cells[0].AddParagraph();
                            paragraph0.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
                            paragraph0.Text = name;

                            // missing information
                            var paragraph1 = tableBlock.Rows[placeholderRowIndex].Cells[1].AddParagraph();
                            paragraph1.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
                            paragraph1.Text = missingInfo;
                        }

                        placeholderRowIndex++;
                    }
                }

                switch (fileFormat)
                {
                    case Enums.ReportFileFormats.Word:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                        break;
                    case Enums.ReportFileFormats.PDF:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                        break;
                    case Enums.ReportFileFormats.XPS:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                        break;
                    case Enums.ReportFileFormats.Image:
                        // Image output renders only the first page as PNG.
                        templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                }

                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Errors are shown through the shared handler instead of propagating to the
                // caller.
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
