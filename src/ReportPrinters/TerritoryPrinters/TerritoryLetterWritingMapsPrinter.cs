/*
 * Fills a Word template with each territory's letter-writing address list and saves it as Word,
 * PDF, XPS or PNG, either as one combined document or as one file per territory. Save drives the
 * work: for each territory it loads or appends a copy of the template, replaces angle-bracket
 * placeholders with congregation-language labels and territory values, writes one table row per
 * address or apartment, and drops the columns the caller chose to hide. RemoveHeadingsAndClean
 * must run after the body is filled, because it trims the matching header columns and then strips
 * every placeholder still left. In per-territory mode each saved file is named for, and returned
 * with the ID of, the publisher or group overseer holding that territory's latest assignment.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    /// <summary>
    /// All lookups (addresses, apartments, assignments, persons, labels and settings) go through
    /// the shared data object passed to the constructor.
    /// </summary>
    internal class TerritoryLetterWritingMapsPrinter
    {
        #region --Constructors
        /// <summary>
        /// Shared program data read for labels, settings, address lists, assignments and persons;
        /// Save also resets its waiting-progress value.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public TerritoryLetterWritingMapsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        #endregion

        /// <summary>
        /// Returns success plus the IDs of people a per-territory file was saved for; in combined
        /// mode the list stays empty. outputFile is only used as given in combined mode, since
        /// per-territory mode overwrites it with a path in the attachments folder.
        /// </summary>
        public (bool success, List<string> publisherIDs) Save(List<Territory> territories, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool showAddressStatus, bool includeAddressNotes, bool showCitySuburb, bool showPostalCode, bool showStateProvince , bool showName, bool showPhone, bool sendIndividually, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> publisherIDs = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                _ = 100d / territories.Count();

                Document templateDocument = new Document();
                templateDocument = new Document();
                // Loaded once up front; the first territory in either mode works on this copy.
                templateDocument.LoadFromFile(templateFilePath);

                int sectionNumber = 0;
                foreach (Territory territory in territories)
                {
                    // Per-territory mode reloads the template so each territory starts from a
                    // fresh copy; combined mode instead appends another copy after the first
                    // territory, giving one block per territory.
                    if(sendIndividually && territory != territories.First())
                    {
                        templateDocument.LoadFromFile(templateFilePath);
                    }
                    else if(sectionNumber > 0)
                    {
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }
                    
                    // Replace acts on the whole document, but in combined mode earlier copies
                    // already had their placeholders replaced, so the values set here land only in
                    // the newly appended copy. mapNumber is reused for the file name in
                    // per-territory mode.
                    string mapNumber = JWSchedulerDataObject.GetTerritoryCodeAndName(territory.ID);
                    //Replace the field codes with the congregation language
                    templateDocument.Replace("<LETTER_WRITING>", JWSchedulerDataObject.CongregationLanguageUI.LetterWriting, true, true);
                    templateDocument.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
                    templateDocument.Replace("<STATUS>", JWSchedulerDataObject.CongregationLanguageUI.Status, true, true);
                    templateDocument.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    templateDocument.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                    templateDocument.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
                    templateDocument.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);
                    templateDocument.Replace("<SENT>", JWSchedulerDataObject.CongregationLanguageUI.Sent, true, true);
                    // The Printed label is followed by a space and today's date in the settings
                    // date format.
                    templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + System.DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    // When a notes flag is off, its placeholders are left here and later blanked
                    // by the regex in RemoveHeadingsAndClean. Blank or whitespace-only notes
                    // replace the text placeholder with an empty string.
                    if (includeTerritoryCardsNotes1)
                    {
                        templateDocument.Replace("<CUSTOM1_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1, true, true);
                        if (!string.IsNullOrWhiteSpace(territory.CustomNotes1))
                        {
                            templateDocument.Replace("<CUSTOM1_TEXT>", territory.CustomNotes1, true, true);
                        }
                        else
                        {
                            templateDocument.Replace("<CUSTOM1_TEXT>", "", true, true);
                        }
                    }
                    if (includeTerritoryCardsNotes2)
                    {
                        templateDocument.Replace("<CUSTOM2_HEADING>", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2, true, true);
                        if (!string.IsNullOrWhiteSpace(territory.CustomNotes2))
                        {
                            templateDocument.Replace("<CUSTOM2_TEXT>", territory.CustomNotes2, true, true);
                        }
                        else
                        {
                            templateDocument.Replace("<CUSTOM2_TEXT>", "", true, true);
                        }
                    }
                    templateDocument.Replace("<MAP_NUMBER>", mapNumber, true, true);
                    // An AreaID of 0 means no area, so the placeholder is blanked instead of
                    // looked up.
                    if (territory.AreaID != 0)
                    {
                        templateDocument.Replace("<AREA>", JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID), true, true);
                    }
                    else
                    {
                        templateDocument.Replace("<AREA>", "", true, true);
                    }

                    // In per-territory mode sectionNumber stays 0; in combined mode it points at
                    // the copy just appended, which holds only while each inserted template adds
                    // exactly one section. Cells 0 to 5 of this table receive address, status,
                    // sent date, name, phone and notes.
                    Table contentTable = templateDocument.Sections[sectionNumber].Tables[0] as Table;
                    // Counts rows written and doubles as the index of the row to fill.
                    int addressCounter = 0;
                    // Addresses marked dead or gone are skipped; the rest sort by suburb, then
                    // street, then whatever GetNumbersFromString extracts from the house number.
                    foreach (var address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID && x.Status != (int)TerritoryAddressStatuses.DeadOrGone).OrderBy(x => x.Suburb).ThenBy(x => x.Street).ThenBy(x=> HelperMethods.GetNumbersFromString(x.Number)).ToList())
                    {
                        // An apartment building gets one row per apartment, ordered by apartment
                        // number, and no row of its own; the continue after the inner loop skips
                        // the single-address row below.
                        if (address.AddressType == (int)TerritoryAddressTypes.Apartment)
                        {
                            foreach (var apartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID).OrderBy(x=> HelperMethods.GetNumbersFromString(x.Number)))
                            {
                                // The apartment number is passed into the display text where
                                // single addresses pass an empty string.
                                var addressDisplay = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, apartment.Number, showCitySuburb, showPostalCode, showStateProvince, false, false);
                                // The stored status number indexes the list of status names; an
                                // index outside the list yields null.
                                var status = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(apartment.Status);
                                string sentDate = "";
                                // DateTime.MinValue marks an unset sent date and leaves the cell
                                // empty.
                                if (apartment.Date1 != System.DateTime.MinValue) { sentDate = apartment.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                                // The template table's first row is reused for the first entry by
                                // overwriting the first paragraph of each cell; every later entry
                                // adds a row.
                                if (addressCounter == 0)
                                {
                                    ((Body)contentTable.Rows[addressCounter].Cells[0]).Paragraphs[0].Text = addressDisplay;
                                    ((Body)contentTable.Rows[addressCounter].Cells[1]).Paragraphs[0].Text = status;
                                    ((Body)contentTable.Rows[addressCounter].Cells[2]).Paragraphs[0].Text = sentDate;
                                    ((Body)contentTable.Rows[addressCounter].Cells[3]).Paragraphs[0].Text = apartment.Name;
                                    ((Body)contentTable.Rows[addressCounter].Cells[4]).Paragraphs[0].Text = apartment.Phone;
                                    ((Body)contentTable.Rows[addressCounter].Cells[5]).Paragraphs[0].Text = apartment.Notes;
                                }
                                else
                                {
                                    // AddRow(true) appends a row carrying the previous row's
                                    // formatting; Rows[addressCounter] is that new row only if the
                                    // template table began with a single row. Each cell's text
                                    // goes into a newly added paragraph.
                                    contentTable.AddRow(true);
                                    ((Body)contentTable.Rows[addressCounter].Cells[0]).AddParagraph().AppendText(addressDisplay);
                                    ((Body)contentTable.Rows[addressCounter].Cells[1]).AddParagraph().AppendText(status);
                                    ((Body)contentTable.Rows[addressCounter].Cells[2]).AddParagraph().AppendText(sentDate);
                                    ((Body)contentTable.Rows[addressCounter].Cells[3]).AddParagraph().AppendText(apartment.Name);
                                    ((Body)contentTable.Rows[addressCounter].Cells[4]).AddParagraph().AppendText(apartment.Phone);
                                    ((Body)contentTable.Rows[addressCounter].Cells[5]).AddParagraph().AppendText(apartment.Notes);
                                }
                                addressCounter++;
                                continue;
                            }
                            continue;
                        }

                        // Single addresses pass an empty apartment number.
                        var PrimaryAddressDisplay = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, "", showCitySuburb, showPostalCode, showStateProvince, false, false);
                        var PrimaryStatus = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(address.Status);
                        string PrimarySentDate = "";
                        // Same rule as for apartments: an unset date leaves the sent cell empty.
                        if (address.Date1 != System.DateTime.MinValue) { PrimarySentDate = address.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat); }
                        if (addressCounter == 0)
                        {
                            ((Body)contentTable.Rows[addressCounter].Cells[0]).Paragraphs[0].Text = PrimaryAddressDisplay;
                            ((Body)contentTable.Rows[addressCounter].Cells[1]).Paragraphs[0].Text = PrimaryStatus;
                            ((Body)contentTable.Rows[addressCounter].Cells[2]).Paragraphs[0].Text = PrimarySentDate;
                            ((Body)contentTable.Rows[addressCounter].Cells[3]).Paragraphs[0].Text = address.Name;
                            ((Body)contentTable.Rows[addressCounter].Cells[4]).Paragraphs[0].Text = address.Phone;
                            ((Body)contentTable.Rows[addressCounter].Cells[5]).Paragraphs[0].Text = address.Notes;
                        }
                        else
                        {
                            contentTable.AddRow(true);
                            ((Body)contentTable.Rows[addressCounter].Cells[0]).AddParagraph().AppendText(PrimaryAddressDisplay);
                            ((Body)contentTable.Rows[addressCounter].Cells[1]).AddParagraph().AppendText(PrimaryStatus);
                            ((Body)contentTable.Rows[addressCounter].Cells[2]).AddParagraph().AppendText(PrimarySentDate);
                            ((Body)contentTable.Rows[addressCounter].Cells[3]).AddParagraph().AppendText(address.Name);
                            ((Body)contentTable.Rows[addressCounter].Cells[4]).AddParagraph().AppendText(address.Phone);
                            ((Body)contentTable.Rows[addressCounter].Cells[5]).AddParagraph().AppendText(address.Notes);
                        }
                        addressCounter++;
                        continue;
                    }

                    // Columns are removed from the highest index down so lower indices stay valid.
                    // Example: with name and status hidden, removing cell 3 shifts phone and notes
                    // down, but cells 2 and 1 are still sent date and status when removed next.
                    // Only this copy's table is touched; earlier copies were trimmed in their own
                    // pass.
                    if (!includeAddressNotes)
                    {
                        for (int i = 0; i < contentTable.Rows.Count; i++)
                        {
                            contentTable.Rows[i].Cells.RemoveAt(5);
                        }
                    }

                    if (!showPhone)
                    {
                        for (int i = 0; i < contentTable.Rows.Count; i++)
                        {
                            contentTable.Rows[i].Cells.RemoveAt(4);
                        }
                    }

                    if (!showName)
                    {
                        for (int i = 0; i < contentTable.Rows.Count; i++)
                        {
                            contentTable.Rows[i].Cells.RemoveAt(3);
                        }
                    }

                    // Hiding status drops both the sent date and status cells; 2 is removed first
                    // so that 1 still points at status.
                    if (!showAddressStatus)
                    {
                        for (int i = 0; i < contentTable.Rows.Count; i++)
                        {
                            contentTable.Rows[i].Cells.RemoveAt(2);
                            contentTable.Rows[i].Cells.RemoveAt(1);
                        }
                    }

                    // Only combined mode moves on to the next section; per-territory mode always
                    // reads section 0.
                    if (!sendIndividually)
                    {
                        sectionNumber++;
                    }

                    if (sendIndividually)
                    {
                        // Headers are trimmed and placeholders cleared before saving so this
                        // file's header columns match its table.
                        RemoveHeadingsAndClean(templateDocument, includeTerritoryCardsNotes1, includeTerritoryCardsNotes2, showAddressStatus, includeAddressNotes, showName, showPhone);

                        // Sorting newest first before FirstOrDefault picks this territory's most
                        // recent assignment.
                        var territoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList.OrderByDescending(x => x.DateAssigned).FirstOrDefault(x => x.TerritoryID == territory.ID);
                        if (territoryAssignment != null)
                        {
                            // A direct publisher assignment wins; otherwise a group assignment
                            // goes to that group's overseer. If neither ID is positive or no
                            // person matches, no file is saved for this territory and no ID is
                            // added.
                            Person person = null;
                            if (territoryAssignment.PublisherID > 0)
                            {
                                person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == territoryAssignment.PublisherID);
                            }
                            else if (territoryAssignment.FieldServiceGroupID > 0)
                            {
                                person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == territoryAssignment.FieldServiceGroupID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                            }
                            if (person != null)
                            {
                                // A person holding several territories is added once per file
                                // saved for them.
                                publisherIDs.Add(person.ID);

                                // The file name joins person ID, underscore, display name, map
                                // number and the letter-writing label, cleaned for file use, plus
                                // the extension for the chosen format.
                                var fileNameInEmail = HelperMethods.CleanFileName(person.ID + "_" + person.DisplayName + " " + mapNumber + " " + JWSchedulerDataObject.CongregationLanguageUI.LetterWriting) + HelperMethods.GetAttachmentExtension(fileFormat);
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + fileNameInEmail;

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
                                    // Image output renders page 0 only and saves it as PNG.
                                    templateDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png); 
                                }
                            }
                        }
                        // Closed after each territory; the next iteration loads the template
                        // again.
                        templateDocument.Close();
                    }
                }
                // Combined mode trims and saves once, after all copies are filled; with no
                // territories it still saves the template with its placeholders stripped.
                if (!sendIndividually)
                {
                    RemoveHeadingsAndClean(templateDocument, includeTerritoryCardsNotes1, includeTerritoryCardsNotes2, showAddressStatus, includeAddressNotes, showName, showPhone);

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
                        // Every page is rendered and passed to CombinePageImages, whose result is
                        // saved as a single PNG.
                        HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }
                    templateDocument.Close();
                }
                return (true, publisherIDs);
            }
            catch (System.Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                // Any exception is routed to the printing handler, and the IDs gathered so far are
                // returned with false; files already saved stay on disk.
                return (false, publisherIDs);
            }
        }

        /// <summary>
        /// Trims the first section's header, then clears placeholders in the whole document. It has
        /// to run after all text has been placed, because the regex would also wipe placeholders
        /// that were not yet replaced.
        /// </summary>
        private void RemoveHeadingsAndClean(Document templateDocument, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool showAddressStatus, bool includeAddressNotes, bool showName, bool showPhone)
        {
            // Header child 4 of the first section is taken as the column heading table; it is
            // fetched before the removal of child 2 below, which would shift it to index 3.
            Table headerTable = templateDocument.Sections[0].HeadersFooters.Header.ChildObjects[4] as Table;
            // Uses the same indices and the same high-to-low order as the body table so headings
            // stay aligned with their columns.
            if (!includeAddressNotes)
            {
                headerTable.Rows[0].Cells.RemoveAt(5);
            }
            if (!showPhone)
            {
                headerTable.Rows[0].Cells.RemoveAt(4);
            }
            if (!showName)
            {
                headerTable.Rows[0].Cells.RemoveAt(3);
            }
            if (!showAddressStatus)
            {
                headerTable.Rows[0].Cells.RemoveAt(2);
                headerTable.Rows[0].Cells.RemoveAt(1);
            }
            // Header child 2 is removed only when both notes flags are off; with just one on it
            // stays, and the other's placeholders are simply blanked.
            if (!includeTerritoryCardsNotes1 && !includeTerritoryCardsNotes2)
            {
                templateDocument.Sections[0].HeadersFooters.Header.ChildObjects.RemoveAt(2);
            }

            // The lazy match removes each bracketed token on its own, so two tokens with text
            // between them lose only the tokens. This blanks placeholders for disabled notes and
            // any others left unreplaced.
            templateDocument.Replace(new Regex(@"\<.*?\>"), "");
        }

    }
}
