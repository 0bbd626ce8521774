/*
 * Builds a table of territory notes from a Word template with Spire.Doc and saves it as Word, PDF,
 * XPS or a PNG image of the first page. SaveSchedule fills the placeholders, then for each given
 * territory either joins its two custom notes and its publisher notes into one row through
 * AddNote, or adds a row for each address and apartment with notes, in suburb, street and number
 * order. AddRow reuses the model row for the first entry and appends after it, and
 * WaitingProgressPercent rises per territory.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    /// <summary>
    /// Prints the notes of the selected territories: either the notes about each territory (its custom notes 1 and 2 under
    /// their congregation headings and the notes from publishers) or the notes kept on its addresses and apartments.
    /// Table 1 of the template: row 0 the headings, row 1 the model row (Territory | Address | Notes); for the notes about
    /// territories the Address column is removed.
    /// </summary>
    internal class TerritoryNotesPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public TerritoryNotesPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(List<Territory> territories, bool notesAreAboutTerritories, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Share of the progress for each territory: with 4 territories each adds 25,
                // reaching 100 at the last; an empty list gives Infinity here, but the loop then
                // adds it no times, so the percent stays 0.
                double progressByTerritory = 100.0 / territories.Count;

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryNotes, true, true);
                document.Replace("<TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.Territory, true, true);
                document.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
                document.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table = document.Sections[0].Tables[1] as Table;

                // Starts at the model row, so the first entry overwrites it and each AddRow call
                // moves the index on by one.
                int row = 1;
                foreach (Territory territory in territories)
                {
                    // Raised before the territory is worked on, so the last territory starts at
                    // 100.
                    JWSchedulerDataObject.WaitingProgressPercent += progressByTerritory;
                    string territoryText = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);

                    if (notesAreAboutTerritories)
                    {
                        string notes = "";
                        // Example: headings "Parking" and "" with notes "Street only" and "Back
                        // door" give "Parking: Street only", a line break, then "Back door"; a
                        // territory whose three notes are all blank gets no row.
                        notes = AddNote(notes, JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1, territory.CustomNotes1);
                        notes = AddNote(notes, JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2, territory.CustomNotes2);
                        notes = AddNote(notes, JWSchedulerDataObject.CongregationLanguageUI.NotesFromPublisher, territory.NotesFromPublisher);
                        if (notes != "")
                        {
                            AddRow(table, row++, territoryText, "", notes);
                        }
                        // Territory notes never read addresses, so the address loop is skipped.
                        continue;
                    }

                    foreach (TerritoryAddress address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID)
                        .OrderBy(x => x.Suburb).ThenBy(x => x.Street).ThenBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                    {
                        // Blank or whitespace-only notes get no row; the apartments below are
                        // checked whether or not the address has notes.
                        if (!string.IsNullOrWhiteSpace(address.Notes))
                        {
                            AddRow(table, row++, territoryText, HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, "", true, false, false), address.Notes);
                        }

                        foreach (TerritoryAddressApartment apartment in JWSchedulerDataObject.TerritoryAddressApartmentsList
                            .Where(x => x.TerritoryAddressID == address.ID && !string.IsNullOrWhiteSpace(x.Notes))
                            .OrderBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                        {
                            AddRow(table, row++, territoryText, HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, apartment.Number, true, false, false), apartment.Notes);
                        }
                    }
                }

                // Must run after all rows are filled, since AddRow writes notes into cell 2;
                // dropping cell 1 from every row, heading included, moves Notes into the second
                // column.
                if (notesAreAboutTerritories)
                {
                    // Remove the Address column
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        table.Rows[i].Cells.RemoveAt(1);
                    }
                }

                // Clears any placeholder the replacements above left; the lazy match takes "<A>
                // and <B>" as two tags and leaves " and ".
                document.Replace(new Regex("<.*?>"), "");

                if (fileFormat == ReportFileFormats.Word)
                { document.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF)
                { document.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS)
                { document.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only page 0 is rendered; a format other than these four writes no file but
                    // still returns true.
                    document.SaveToImages(0, ImageType.Emf)
                        .Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a template without a second table, ends here and the
                // caller gets false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// Appends a note on its own line, under its heading when the heading is set; an empty note is left out.
        /// </summary>
        private static string AddNote(string notes, string heading, string note)
        {
            // A blank or whitespace-only note leaves the text unchanged, so its heading never
            // appears alone.
            if (string.IsNullOrWhiteSpace(note))
            {
                return notes;
            }
            // The line break goes only between notes, so the first note has no leading break.
            if (notes != "")
            {
                notes += Environment.NewLine;
            }
            return notes + (string.IsNullOrWhiteSpace(heading) ? note : heading + ": " + note);
        }

        /// <summary>
        /// Row 1 already has a paragraph in each cell, so its text is set in place; for later rows
        /// AddRow(true) appends after the last row, which is index row only because rows arrive in
        /// order.
        /// </summary>
        private static void AddRow(Table table, int row, string territory, string address, string notes)
        {
            if (row == 1)
            {
                table.Rows[row].Cells[0].Paragraphs[0].Text = territory;
                table.Rows[row].Cells[1].Paragraphs[0].Text = address;
                table.Rows[row].Cells[2].Paragraphs[0].Text = notes;
            }
            else
            {
                table.AddRow(true);
                table.Rows[row].Cells[0].AddParagraph().Text = territory;
                table.Rows[row].Cells[1].AddParagraph().Text = address;
                table.Rows[row].Cells[2].AddParagraph().Text = notes;
            }
        }
    }
}
