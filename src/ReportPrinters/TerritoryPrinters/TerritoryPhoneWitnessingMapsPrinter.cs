/*
 * Builds phone witnessing sheets for a list of territories from a Word template. Output is either
 * one combined document or one file per territory, addressed to whoever currently holds it. For
 * each territory, template content is reloaded or appended and its placeholders are replaced. The
 * third table of the current section is then filled with that territory's suburbs, phone numbers
 * and names. In individual mode each sheet is stripped of leftover tags, saved to the attachments
 * folder under the assignee's ID and name, and that ID is returned. In combined mode sections
 * accumulate and one file is saved at the end. Failures go to the printing exception handler and
 * return false together with any IDs gathered so far.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    internal class TerritoryPhoneWitnessingMapsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// The lazy pattern matches each "&lt;...&gt;" tag separately, so leftover placeholders can
        /// be blanked without removing the text between them.
        /// </summary>
        private readonly Regex regex = new Regex("<.*?>");

        public TerritoryPhoneWitnessingMapsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// The returned list holds person IDs only when sendIndividually is set. In that mode the
        /// outputFile argument is replaced by per-person paths in the attachments folder.
        /// </summary>
        public (bool saved, List<string> publisherIDs) SaveSchedule(List<Territory> territories, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool sendIndividually, string templateFilePath, string outputFile,
                                                                 ReportFileFormats fileFormat)
        {
            var personIDs = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                Document templateDocument = new Document();
                templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                int ctr = 0;
                foreach (var territory in territories)
                {
                    // In individual mode, every territory after the first starts from a freshly
                    // loaded template. In combined mode, every territory after the first appends
                    // another copy of the template to the same document.
                    if (sendIndividually && territory != territories.First())
                    {
                        templateDocument.LoadFromFile(templateFilePath);
                    }
                    else if (ctr > 0)
                    {
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    // The code and name string fills the map-number tag and, in individual mode,
                    // also becomes part of the file name.
                    var territoryCode = JWSchedulerDataObject.GetTerritoryCodeAndName(territory.ID, null);

                    // General Info
                    templateDocument.Replace("<TELEPHONE_WITNESSING>", JWSchedulerDataObject.CongregationLanguageUI.PhoneWitnessing, true, true);
                    templateDocument.Replace("<SUBURB>", JWSchedulerDataObject.CongregationLanguageUI.CitySuburb, true, true);
                    templateDocument.Replace("<NUMBER>", JWSchedulerDataObject.CongregationLanguageUI.Number, true, true);
                    templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    templateDocument.Replace("<NO_ANSWER>", JWSchedulerDataObject.CongregationLanguageUI.NoAnswer, true, true);
                    templateDocument.Replace("<ANSWERED>", JWSchedulerDataObject.CongregationLanguageUI.Answered, true, true);

                    templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    if (includeTerritoryCardsNotes1)
                    {
                        // When this option is off, the custom tags stay in place until the regex
                        // pass blanks them before saving.
                        templateDocument.Replace("<CUSTOM1_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1, true, true);
                        templateDocument.Replace("<CUSTOM1_TEXT>", territory.CustomNotes1, true, true);
                    }

                    if (includeTerritoryCardsNotes2)
                    {
                        templateDocument.Replace("<CUSTOM2_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2, true, true);
                        templateDocument.Replace("<CUSTOM2_TEXT>", territory.CustomNotes2, true, true);
                    }

                    // headers and footers
                    templateDocument.Replace("<MAP_NUMBER>", territoryCode, true, true);

                    // An AreaID of 0 means no area, so the tag is blanked instead of looked up.
                    if (territory.AreaID != 0)
                        templateDocument.Replace("<AREA>", JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID), true, true);
                    else
                        templateDocument.Replace("<AREA>", "", true, true);

                    Table table1;
                    // The section index is ctr, which advances once per territory only in combined
                    // mode. This assumes each template copy adds exactly one section. The address
                    // table is fetched before any removal, so dropping the notes table does not
                    // change this reference.
                    table1 = templateDocument.Sections[ctr].Tables[2] as Table;

                    // When neither notes option is chosen, the notes table at index 1 is removed
                    // from this territory's section.
                    if (!includeTerritoryCardsNotes1 && !includeTerritoryCardsNotes2)
                    {
                        templateDocument.Sections[ctr].Tables.RemoveAt(1);
                    }

                    // The first address fills the template's data row, and each further address
                    // adds a row. A territory with no addresses keeps the template row unchanged.
                    int counter = 1;
                    foreach (var address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID))
                    {
                        if (counter == 1)
                        {
                            table1.Rows[counter].Cells[0].Paragraphs[0].Text = address.Suburb;
                            table1.Rows[counter].Cells[1].Paragraphs[0].Text = address.Phone;
                            table1.Rows[counter].Cells[2].Paragraphs[0].Text = address.Name;
                        }
                        else
                        {
                            table1.AddRow();
                            table1.Rows[counter].Cells[0].AddParagraph().Text = address.Suburb;
                            table1.Rows[counter].Cells[1].AddParagraph().Text = address.Phone;
                            table1.Rows[counter].Cells[2].AddParagraph().Text = address.Name;
                        }

                        counter++;
                    }

                    // Individual mode always works on section 0 of a reloaded document, so ctr
                    // stays at 0 there.
                    if (!sendIndividually)
                    {
                        ctr++;
                    }

                    if (sendIndividually)
                    {
                        // remove tags left behind
                        templateDocument.Replace(regex, "");
                        // Picks the most recent assignment of this territory by DateAssigned. With
                        // no assignment, or no matching owner, nothing is saved for that
                        // territory, but the document is still closed.
                        var assignment = JWSchedulerDataObject.TerritoryAssignmentsList.OrderByDescending(x => x.DateAssigned).FirstOrDefault(x => x.TerritoryID == territory.ID);
                        if (assignment != null)
                        {
                            Person owner = null;
                            // A publisher assignment takes priority. A group assignment resolves
                            // to the person marked as that group's overseer.
                            if (assignment.PublisherID > 0)
                            {
                                owner = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PublisherID);
                            }
                            else if (assignment.FieldServiceGroupID > 0)
                            {
                                owner = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == assignment.FieldServiceGroupID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                            }

                            if (owner != null)
                            {
                                // The ID is recorded before saving. An exception during the save
                                // still leaves it in the list returned by the catch block.
                                personIDs.Add(owner.ID);
                                // The name is built from owner ID, display name, territory code
                                // and the phone witnessing label, cleaned by the helper, plus the
                                // extension for the chosen format.
                                var individualFilename = HelperMethods.CleanFileName(owner.ID + "_" + owner.DisplayName + " " + territoryCode + " " + JWSchedulerDataObject.CongregationLanguageUI.PhoneWitnessing) + HelperMethods.GetAttachmentExtension(fileFormat);
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + individualFilename;
                                if (fileFormat == ReportFileFormats.Word)
                                {
                                    templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                                }
                                else if (fileFormat == ReportFileFormats.PDF)
                                {
                                    templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                                }
                                else if (fileFormat == ReportFileFormats.XPS)
                                {
                                    templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                                }
                                else if (fileFormat == ReportFileFormats.Image)
                                {
                                    templateDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                                }
                            }
                        }
                        // Closing here is safe because the next territory reloads the template
                        // with LoadFromFile.
                        templateDocument.Close();
                    }
                }

                // Combined output is written once, after every territory has been appended.
                if (!sendIndividually)
                {
                    // remove tags left behind
                    templateDocument.Replace(regex, "");
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // Every page is rendered and joined by the helper into a single PNG,
                        // unlike the individual path, which renders only the first page.
                        HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }

                    templateDocument.Close();
                }

                return (true, personIDs);
            }
            catch (Exception ex)
            {
                // log
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // personIDs may already contain the owners whose files were processed before the
                // failure.
                return (false, personIDs);
            }
        }
    }
}
