/*
 * Builds a report of the notes publishers left on territory addresses and apartments by filling a
 * Word template with Spire.Doc and saving it as Word, PDF, XPS or a PNG image. Save fills the
 * placeholders, then walks every territory in TerritoriesList and its addresses in suburb, street
 * and number order, adding a row for each address or apartment that has publisher notes. AddRow
 * fills the model row first and appends after it, so rows must arrive as 1, 2, 3 in turn.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    /// <summary>
    /// Prints the notes the publishers sent about the territory addresses (and apartments), territory by territory.
    /// Table 1 of the template: row 0 the headings, row 1 the model row (Territory | Address | Notes from publisher).
    /// </summary>
    internal class AddressNotesFromPublishersPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public AddressNotesFromPublishersPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool Save(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AddressNotesFromPublishers, true, true);
                document.Replace("<TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.Territory, true, true);
                document.Replace("<ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.Address, true, true);
                document.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.NotesFromPublisher, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table = document.Sections[0].Tables[1] as Table;

                // Starts at the model row, so the first entry overwrites the template row instead
                // of adding one; each AddRow call moves it on by one.
                int row = 1;
                foreach (Territory territory in JWSchedulerDataObject.TerritoriesList)
                {
                    string territoryText = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);

                    foreach (TerritoryAddress address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID)
                        .OrderBy(x => x.Suburb).ThenBy(x => x.Street).ThenBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                    {
                        // The address row depends only on the address's own notes, while its
                        // apartments are checked either way, so an apartment can be listed without
                        // its address.
                        if (address.HasNotesFromPublisher)
                        {
                            AddRow(table, row++, territoryText, HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, "", true, false, false), address.NotesFromPublisher);
                        }

                        foreach (TerritoryAddressApartment apartment in JWSchedulerDataObject.TerritoryAddressApartmentsList
                            .Where(x => x.TerritoryAddressID == address.ID && x.HasNotesFromPublisher)
                            .OrderBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                        {
                            AddRow(table, row++, territoryText, HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, apartment.Number, true, false, false), apartment.NotesFromPublisher);
                        }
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
                    // Only page 0 is rendered, so a longer report gives an image of its first
                    // page; a format other than these four writes no file but still returns true.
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
