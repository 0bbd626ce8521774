/*
 * Fills a Word template with territory cards and saves them as Word, PDF, XPS or PNG. Save walks
 * the territories, replacing numbered placeholders such as <MAP_NUMBER1> in the loaded template
 * and adding a QR code and a scaled map picture to each card's table. In combined mode it appends
 * another copy of the template for each new page and saves once at the end. When sending
 * individually it saves one file per territory for the publisher of its latest assignment, then
 * closes the document and reloads the template. Which card is being filled is tracked by the page
 * and cardOnPage counters, and placeholders still left are blanked before every save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;

using QRCoder;

using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Fields.Shape;

namespace JW_Scheduler.ReportPrinters.TerritoryPrinters
{
    class TerritoryCardsPrinter
    {
        /// <summary>
        /// Source of the territory lists, lookups, UI strings, settings and the progress percentage
        /// used throughout Save.
        /// </summary>
        private readonly Models.JWSchedulerDataObject JWSchedulerDataObject;
        private readonly QRCodeGenerator qrGenerator = new QRCodeGenerator();
        /// <summary>
        /// Lazy match, so "&lt;A1&gt; x &lt;B1&gt;" yields two matches rather than one spanning
        /// both; used to blank any placeholder that was not replaced.
        /// </summary>
        private readonly Regex regex = new Regex("<.*?>");

        public TerritoryCardsPrinter(Models.JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        //-----------------------------------------------------------------------------------------
        // PRINTING - TERRITORY CARDS
        //-----------------------------------------------------------------------------------------
        public (bool, List<string>) Save(List<Territory> territories, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, bool includeAddresses, int selectedAddressStatusType, bool showAddressStatus, bool showAddressNotes, bool showCitySuburb, bool showPostalCode, bool showStateProvince, bool showName, bool showPhone, bool includeQRCode, bool sendIndividually, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Returns a success flag and the IDs of publishers who received an individual file;
            // the list only grows when sendIndividually is true, and it is returned on failure
            // too.
            List<string> personsIDs = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // For example, four territories give a step of 25; an empty list gives a double
                // division by zero, which yields infinity rather than throwing.
                double waitingProgressStep = 100.0 / territories.Count();

                Document document = new Document();
                int page = 0;
                int cardOnPage = 1;

                document = new Document();

                // The first territory is always written into this first loaded copy, whichever
                // mode is used.
                document.LoadFromFile(templateFilePath);

                foreach (Territory territory in territories)
                {
                    if (sendIndividually)
                    {
                        // In individual mode the previous card's document was saved and closed at
                        // the end of the last iteration, so every later territory starts from a
                        // fresh template with card 1 placeholders.
                        if (!ReferenceEquals(territory, territories.First()))
                        {
                            cardOnPage = 1;
                            document.LoadFromFile(templateFilePath);
                        }
                    }
                    else if ((cardOnPage == 1) && (page > 0))
                    {
                        // In combined mode each new page appends another template copy; indexing
                        // Sections by page below relies on each copy adding exactly one section.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    // Card N uses table N-1 of the current section. In "1 per page" templates,
                    // table1 is the following table (index 1 when cardOnPage is 1), whose cells
                    // are removed below when their content is switched off.
                    Table table = document.Sections[page].Tables[cardOnPage - 1] as Table;

                    Table table1 = table;
                    if (templateFilePath.Contains("1 per page"))
                    {
                        table1 = document.Sections[page].Tables[cardOnPage] as Table;
                    }

                    string territoryName = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                    // Placeholder names carry the card number, so the second card of a
                    // two-per-page template is filled through <MAP_NUMBER2> and so on.
                    document.Replace("<MAP_NUMBER" + cardOnPage + ">", territoryName, true, true);

                    // AreaID 0 means the territory has no area, so the area placeholder is
                    // blanked.
                    if (territory.AreaID != 0)
                        document.Replace("<AREA" + cardOnPage + ">", JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID), true, true);
                    else
                        document.Replace("<AREA" + cardOnPage + ">", "", true, true);

                    string categoryName = JWSchedulerDataObject.GetTerritoryCategoryName(territory.CategoryID);
                    document.Replace("<CATEGORY" + cardOnPage + ">", categoryName, true, true);

                    // Notes 2 count only when they are switched on and the territory's text is not
                    // blank.
                    bool hasNotes2 = includeTerritoryCardsNotes2 && !String.IsNullOrWhiteSpace(territory.CustomNotes2);
                    if (hasNotes2)
                    {
                        document.Replace("<CUSTOM2_HEADING" + cardOnPage + ">", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2, true, true);
                        document.Replace("<CUSTOM2_TEXT" + cardOnPage + ">", territory.CustomNotes2, true, true);
                    }
                    else
                    {
                        // In one-per-page templates an unused notes 2 area is removed as the third
                        // cell of table1's first row instead of being blanked.
                        if (templateFilePath.Contains("1 per page"))
                            table1.Rows[0].Cells.RemoveAt(2);
                        else
                        {
                            document.Replace("<CUSTOM2_HEADING" + cardOnPage + ">", "", true, true);
                            document.Replace("<CUSTOM2_TEXT" + cardOnPage + ">", "", true, true);
                        }
                    }

                    // Unlike notes 2, unused notes 1 placeholders are always blanked and never
                    // removed.
                    bool hasNotes1 = includeTerritoryCardsNotes1 && !String.IsNullOrWhiteSpace(territory.CustomNotes1);
                    if (hasNotes1)
                    {
                        document.Replace("<CUSTOM1_HEADING" + cardOnPage + ">", JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1, true, true);
                        document.Replace("<CUSTOM1_TEXT" + cardOnPage + ">", territory.CustomNotes1, true, true);
                    }
                    else
                    {
                        document.Replace("<CUSTOM1_HEADING" + cardOnPage + ">", "", true, true);
                        document.Replace("<CUSTOM1_TEXT" + cardOnPage + ">", "", true, true);
                    }

                    if (includeAddresses)
                    {
                        // Status type 0 means all addresses. Any other value is an index into the
                        // "with all" list, and the filters below compare it minus one to each
                        // Status; for example, selection 2 keeps addresses whose Status is 1.
                        if (selectedAddressStatusType == 0)
                        {
                            document.Replace("<ADDRESS_LIST_HEADING" + cardOnPage + ">", JWSchedulerDataObject.CongregationLanguageUI.Addresses, true, true);
                        }
                        else
                        {
                            document.Replace("<ADDRESS_LIST_HEADING" + cardOnPage + ">", JWSchedulerDataObject.TerritoryAddressStatusTypesWithAll.ElementAtOrDefault(selectedAddressStatusType), true, true);
                        }

                        string address_list = "";

                        // Addresses of this territory are ordered by suburb, then street, then the
                        // helper's result for the house number.
                        foreach (TerritoryAddress address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID && (selectedAddressStatusType == 0 || (selectedAddressStatusType - 1) == x.Status)).OrderBy(x => x.Suburb).ThenBy(x => x.Street).ThenBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                        {
                            string status = "";

                            // An apartment address first gets one line per matching apartment,
                            // showing that apartment's status and notes; the address itself then
                            // gets its own line below as well.
                            if (address.AddressType == (int)TerritoryAddressTypes.Apartment)
                            {
                                foreach (TerritoryAddressApartment apartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID && (selectedAddressStatusType == 0 || (selectedAddressStatusType - 1) == x.Status)).OrderBy(x => HelperMethods.GetNumbersFromString(x.Number)))
                                {
                                    if (showAddressStatus == true)
                                    {
                                        // ElementAtOrDefault returns null instead of throwing when
                                        // a status index is outside the list.
                                        status = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(apartment.Status);

                                        // A default DateTime counts as no date, so no date is
                                        // appended; the date shown on apartment lines comes from
                                        // the parent address.
                                        if (address.Date1 != default)
                                            status += " " + address.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                                    }

                                    string new_display = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, apartment.Number, showCitySuburb, showPostalCode, showStateProvince, showName, showPhone, status);

                                    if (showAddressNotes == true && !String.IsNullOrWhiteSpace(apartment.Notes))
                                        new_display += " | " + apartment.Notes;

                                    address_list += new_display + Environment.NewLine;
                                }
                            }
                            {
                                if (showAddressStatus == true)
                                {
                                    status = JWSchedulerDataObject.TerritoryAddressStatusTypesCongregationLanguage.ElementAtOrDefault(address.Status);

                                    if (address.Date1 != default)
                                        status += " " + address.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                                }
                            }

                            // An empty apartment number makes the helper format the address line
                            // itself.
                            string display = HelperMethods.GetTerritoryAddressDisplay(JWSchedulerDataObject, address, "", showCitySuburb, showPostalCode, showStateProvince, showName, showPhone, status);

                            if (showAddressNotes == true && !String.IsNullOrWhiteSpace(address.Notes))
                                display += " | " + address.Notes;

                            address_list += display + Environment.NewLine;
                        }

                        address_list = address_list.TrimEnd('\n');

                        // The whole list fills one placeholder, one address per line.
                        document.Replace("<ADDRESS_LIST" + cardOnPage + ">", address_list, true, true);
                    }
                    else
                    {
                        // Removing cell 0 after the notes 2 cell at index 2 keeps both indexes
                        // valid; removing them in the other order would shift the second cell's
                        // index.
                        if (templateFilePath.Contains("1 per page"))
                            table1.Rows[0].Cells.RemoveAt(0);
                    }

                    // With no addresses and neither set of notes, table1 at index cardOnPage is
                    // removed entirely.
                    if ((templateFilePath.Contains("1 per page")) && (includeAddresses == false) && (hasNotes1 == false) && (hasNotes2 == false))                    
                        document.Sections[page].Tables.RemoveAt(cardOnPage);

                    // QR data comes from Link1 at error-correction level Q, at 2 pixels per
                    // module, centred in front of the text in row 1, cell 0 of the card's table,
                    // the same cell the map uses.
                    if ((includeQRCode == true) && !String.IsNullOrWhiteSpace(territory.Link1))
                    {
                        var qrCodeData = qrGenerator.CreateQrCode(territory.Link1, QRCodeGenerator.ECCLevel.Q);
                        var qrCode = new QRCode(qrCodeData);
                        var qrCodeImage = qrCode.GetGraphic(2);

                        Spire.Doc.Fields.DocPicture qrImage = table.Rows[1].Cells[0].Paragraphs[0].AppendPicture(qrCodeImage);
                        qrImage.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                        qrImage.HorizontalAlignment = ShapeHorizontalAlignment.Center;
                        qrImage.VerticalAlignment = ShapeVerticalAlignment.Center;
                    }

                    int newWidth;
                    int newHeight;

                    // Pixel bounds for the map depend on substrings of the template path, and the
                    // first match wins. Longer names such as "1 per page (A4) (Print on Back)"
                    // must be tested before "1 per page (A4)", which they contain. Any other
                    // landscape template gets 1350 by 900, and unmatched paths fall back to 928 by
                    // 560.
                    if (templateFilePath.Contains("1 per page (A4 Landscape)"))
                    {
                        newHeight = 670;
                        newWidth = 1140;
                    }
                    else if (templateFilePath.Contains("1 per page (Letter Landscape)"))
                    {
                        newHeight = 650;
                        newWidth = 1200;
                    }
                    else if (templateFilePath.Contains("Landscape"))
                    {
                        newWidth = 1350;
                        newHeight = 900;
                    }
                    else if (templateFilePath.Contains("1 per page (A4) (Print on Back)"))
                    {
                        newHeight = 900;
                        newWidth = 928;
                    }
                    else if (templateFilePath.Contains("1 per page (A4)"))
                    {
                        newHeight = 560;
                        newWidth = 928;
                    }
                    else if (templateFilePath.Contains("1 per page (Letter) (Print on Back)"))
                    {
                        newHeight = 900;
                        newWidth = 928;
                    }
                    else if (templateFilePath.Contains("1 per page (Letter)"))
                    {
                        newHeight = 560;
                        newWidth = 950;
                    }
                    else if (templateFilePath.Contains("2 per page (A4) (Print on Back)"))
                    {
                        newHeight = 620;
                        newWidth = 950;
                    }
                    else if (templateFilePath.Contains("2 per page (Letter) (Print on Back)"))
                    {
                        newHeight = 580;
                        newWidth = 950;
                    }
                    else if (templateFilePath.Contains("2 per page (A4)"))
                    {
                        newHeight = 450;
                        newWidth = 950;
                    }
                    else if (templateFilePath.Contains("2 per page (Letter)"))
                    {
                        newHeight = 405;
                        newWidth = 950;
                    }
                    else if (templateFilePath.Contains("Letter"))
                    {
                        newHeight = 530;
                        newWidth = 950;
                    }
                    else
                    {
                        newHeight = 560;
                        newWidth = 928;
                    }

                    // A map is used only when a file name is set, the upper-cased name does not
                    // contain "PDF", and the file exists in the maps folder.
                    if (!String.IsNullOrWhiteSpace(territory.MapFileName) && !territory.MapFileName.ToUpper().Contains("PDF") && System.IO.File.Exists(ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName))
                    {
                        Paragraph paragraph = table.Rows[1].Cells[0].Paragraphs[0];
                        try
                        {
                            using (System.IO.FileStream file = new System.IO.FileStream(ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                using (Image img = Image.FromStream(file))
                                {
                                    if (img != null)
                                    {
                                        int width = img.Width;
                                        int height = img.Height;

                                        // Height is fitted first, then width, keeping the aspect
                                        // ratio from the original size. Example with 928 by 560
                                        // bounds and a 2000 by 1000 image: height becomes 560 and
                                        // width round(0.56 × 2000) = 1120; 1120 exceeds 928, so
                                        // width becomes 928 and height round(0.464 × 1000) = 464,
                                        // giving 928 by 464.
                                        if (height > newHeight)
                                        {
                                            height = newHeight;
                                            width = (int)Math.Round((double)newHeight / (double)img.Height * img.Width, 0);
                                        }

                                        if (width > newWidth)
                                        {
                                            width = newWidth;
                                            height = (int)Math.Round((double)newWidth / (double)img.Width * img.Height, 0);
                                        }

                                        // The original image is used when no scaling was needed.
                                        var newImage = img;

                                        if (width != img.Width || height != img.Height)
                                        {
                                            newImage = ResizeImage(img, width, height);
                                        }

                                        DocPicture picture = paragraph.AppendPicture(newImage);
                                        // The map sits behind the text, anchored top-left, so the
                                        // card's text prints over it.
                                        picture.IsUnderText = true;
                                        picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                        picture.HorizontalAlignment = ShapeHorizontalAlignment.Left;
                                        picture.VerticalAlignment = ShapeVerticalAlignment.Top;

                                        // When the map overlay setting is 3, the paragraph is
                                        // right-aligned and a 5-point attribution text is appended
                                        // after the picture.
                                        if (JWSchedulerDataObject.Settings.SelectedMapOverlayIndex == 3)
                                        {
                                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Right;

                                            TextRange textRange3 = paragraph.AppendText("openstreetmap.org/copyright ");
                                            textRange3.CharacterFormat.FontSize = 5;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure reading or placing the map shows a modal dialog on the
                            // UI thread, and Invoke waits until it is closed; the whole save then
                            // stops with false, and files already written individually stay on
                            // disk.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                CustomErrorMediumView customErrorView = new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.TerritoryMapImageError1, JWSchedulerDataObject.ProgramUI.Territory + ": " + territoryName + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.TerritoryMapImageError2)
                                {
                                    Owner = System.Windows.Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customErrorView.ShowDialog();
                            }));
                            return (false, personsIDs);
                        }
                    }

                    document.JPEGQuality = 100;

                    // On a two-per-page template the first card moves on to card 2 of the same
                    // page. Otherwise the counter resets to 1, and only in combined mode does the
                    // page advance, so the next territory appends a new template copy.
                    if (templateFilePath.Contains("2 per page") && cardOnPage == 1)
                        cardOnPage = 2;
                    else
                    {
                        cardOnPage = 1;

                        if (!sendIndividually)
                            page += 1;
                    }

                    if (sendIndividually)
                    {
                        // Placeholders that were not filled, such as an unused second card, are
                        // blanked before this card's file is written.
                        document.Replace(regex, "");

                        // Takes the assignment with the latest DateAssigned for this territory.
                        // With no assignment, a PublisherID of 0 or no matching person, no file is
                        // written, but the document is still closed.
                        var territoryAssignment = JWSchedulerDataObject.TerritoryAssignmentsList.OrderByDescending(x => x.DateAssigned).FirstOrDefault(x => x.TerritoryID == territory.ID);
                        if (territoryAssignment != null && territoryAssignment.PublisherID > 0)
                        {
                            // The person is matched on PersonID, but the value recorded and used
                            // in the file name is the person's ID property.
                            Person publisher = this.JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == territoryAssignment.PublisherID);
                            if (publisher != null)
                            {
                                personsIDs.Add(publisher.ID);

                                // Written to the attachments folder as ID_name, the card label and
                                // the territory name, passed through CleanFileName, with the
                                // extension for the chosen format.
                                string outputFilenameIndividuals = ProgramConstants.ATTACHMENTS_FOLDER + HelperMethods.CleanFileName(publisher.ID + "_" + publisher.DisplayName + " " + this.JWSchedulerDataObject.CongregationLanguageUI.TerritoryCard + " " + territoryName) + HelperMethods.GetAttachmentExtension(fileFormat);

                                if (fileFormat == ReportFileFormats.Word)
                                {
                                    document.SaveToFile(outputFilenameIndividuals, FileFormat.Docx);
                                }
                                else if (fileFormat == ReportFileFormats.PDF)
                                {
                                    document.SaveToFile(outputFilenameIndividuals, FileFormat.PDF);
                                }
                                else if (fileFormat == ReportFileFormats.XPS)
                                {
                                    document.SaveToFile(outputFilenameIndividuals, FileFormat.XPS);
                                }
                                else if (fileFormat == ReportFileFormats.Image)
                                {
                                    // Image output writes only the first page, as PNG.
                                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFilenameIndividuals, System.Drawing.Imaging.ImageFormat.Png);
                                }
                            }
                        }

                        // Closed after each territory; the next iteration reloads the template
                        // into this same object.
                        document.Close();
                    }
                }

                // Combined mode blanks the remaining placeholders once across all pages and writes
                // a single output file.
                if (!sendIndividually)
                {
                    document.Replace(regex, "");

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
                        // For image output, all page images are joined by the helper into one PNG.
                        HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }

                    document.Close();
                }

                return (true, personsIDs);
            }
            catch (Exception ex)
            {
                // Any other exception is passed to the shared printing handler, and the save
                // reports failure.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsIDs);
            }
        }

        /// <summary>
        /// Draws the whole source image into a new bitmap of the given size and keeps the source's
        /// DPI. SourceCopy overwrites pixels instead of blending them, and the TileFlipXY wrap mode
        /// mirrors edge pixels so interpolation does not pull in a border from outside the image.
        /// The caller owns the returned bitmap.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {

            var rect = new System.Drawing.Rectangle(0, 0, width, height);
            var destImage = new Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }
    }
}
