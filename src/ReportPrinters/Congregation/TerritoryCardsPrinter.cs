/*
 * Fills a Word template that holds two territory cards per section for a list of territories, then
 * saves it in one of four formats. Territories are handled in pairs. The first card of a pair uses
 * placeholders ending in 1 and the section's first table, the second uses suffix 2 and the second
 * table, and then the section counter advances. Each later pair gets a new copy of the template
 * appended. Each card gets its type, number, area and optional custom notes, an optional QR code
 * of the territory link and an optional map image, which ResizeImage scales down when needed.
 * Leftover angle-bracket placeholders are stripped before saving, and failures are shown in
 * dialogs and returned as false.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using QRCoder;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    internal class TerritoryCardsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// One QR generator is reused for every card.
        /// </summary>
        private readonly QRCodeGenerator qrGenerator = new();

        public TerritoryCardsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after saving, or false after a handled exception, once the dialog has been
        /// shown.
        /// </summary>
        public bool SaveSchedule(List<Territory> territories, bool includeQRCode, bool includeTerritoryCardsNotes1, bool includeTerritoryCardsNotes2, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.CurrentProgress = 0;
                _ = 100d / territories.Count();

                Document mainDocument = new();

                mainDocument = new();
                mainDocument.LoadFromFile(templateFilePath);

                // subDocCounter is the section index of the current pair, and territoryCounter is
                // 1 or 2 for the card within that section.
                int subDocCounter = 0;
                int territoryCounter = 1;

                foreach (var territory in territories)
                {
                    // A new copy of the template is appended only when a pair after the first
                    // begins; the first pair uses the loaded template, and each copy is expected
                    // to add one section.
                    if (territoryCounter == 1 && subDocCounter > 0)
                    {
                        mainDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                    }

                    mainDocument.Replace("<NOTES_HEADING>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);

                    var terrNumber = territory.DisplayNumber;
                    // TypeID 0 means no type, so the number is shown unchanged. When the type is
                    // found, the number becomes code-number: code "B" and DisplayNumber "12" give
                    // "B-12". When it is not found, the TYPE token stays and the regex removes it
                    // later.
                    if (territory.TypeID != 0)
                    {
                        var terrTag = JWSchedulerDataObject.TerritoryTypes.FirstOrDefault(x => x.ID == territory.TypeID);
                        if (terrTag != null)
                        {
                            mainDocument.Replace("<TYPE" + territoryCounter.ToString() + ">", terrTag.DisplayName, true, true);
                            terrNumber = terrTag.Code + "-" + territory.DisplayNumber;
                        }
                    }

                    mainDocument.Replace("<NAME" + territoryCounter.ToString() + ">", terrNumber, true, true);
                    if (territory.AreaID != 0)
                    {
                        mainDocument.Replace("<AREA" + territoryCounter.ToString() + ">", JWSchedulerDataObject.GetTerritoryAreaName(territory.AreaID), true, true);
                    }

                    // Notes slots work like this: notes1 only fills slot 1 with notes1; notes2
                    // only fills slot 1 with notes2; both fill slot 1 with notes1 and slot 2 with
                    // notes2. Slots left unfilled are removed by the regex.
                    if (includeTerritoryCardsNotes1)
                    {
                        mainDocument.Replace("<CUSTOM1_HEADING" + territoryCounter.ToString() + ">", JWSchedulerDataObject.Congregation.CustomTerritoryNotes1, true, true);
                        mainDocument.Replace("<CUSTOM1_TEXT" + territoryCounter.ToString() + ">", territory.CustomNotes1, true, true);
                    }
                    else if (includeTerritoryCardsNotes2)
                    {
                        mainDocument.Replace("<CUSTOM1_HEADING" + territoryCounter.ToString() + ">", JWSchedulerDataObject.Congregation.CustomTerritoryNotes2, true, true);
                        mainDocument.Replace("<CUSTOM1_TEXT" + territoryCounter.ToString() + ">", territory.CustomNotes2, true, true);
                    }
                    if (includeTerritoryCardsNotes1 & includeTerritoryCardsNotes2)
                    {
                        mainDocument.Replace("<CUSTOM2_HEADING" + territoryCounter.ToString() + ">", JWSchedulerDataObject.Congregation.CustomTerritoryNotes2, true, true);
                        mainDocument.Replace("<CUSTOM2_TEXT" + territoryCounter.ToString() + ">", territory.CustomNotes2, true, true);
                    }

                    // Tables[0] or Tables[1] of the current section, chosen by the card's position
                    // in the pair.
                    var table1 = mainDocument.Sections[subDocCounter].Tables[territoryCounter - 1] as Table;

                    // A QR code is added only when requested and when the link is non-blank and at
                    // most 74 characters. It uses ECC level Q at 2 pixels per module and goes in
                    // row 2, cell 2.
                    if (includeQRCode && !string.IsNullOrWhiteSpace(territory.Link) && territory.Link.Length <= 74)
                    {
                        var qrCodeData = qrGenerator.CreateQrCode(territory.Link, QRCodeGenerator.ECCLevel.Q);
                        var qrCode = new QRCode(qrCodeData);
                        var qrCodeImage = qrCode.GetGraphic(2);
                        var p = table1.Rows[2].Cells[2].Paragraphs[0];
                        p.AppendPicture(qrCodeImage);
                    }

                    int mapHeight;
                    // A template whose path contains "Letter" limits maps to 370 pixels high;
                    // others allow 395.
                    if (templateFilePath.Contains("Letter")) { mapHeight = 370; } else { mapHeight = 395; }

                    // A map needs a file name that does not contain "PDF" in any case and that
                    // exists in the maps folder; it goes in row 1, cell 0.
                    if (!string.IsNullOrWhiteSpace(territory.MapFileName) && !territory.MapFileName.ToUpper().Contains("PDF") && File.Exists(ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName))
                    {
                        var p = table1.Rows[1].Cells[0].Paragraphs[0];
                        var i = System.Drawing.Image.FromFile(ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName);

                        // resize to the map height
                        if (i.Height > mapHeight)
                        {
                            // Width scales in proportion: an 800x1000 image with mapHeight 395
                            // gives 395/1000*800 = 316. Images no taller than the limit are used
                            // at their own size.
                            var newWidth = (int)Math.Round((double)(mapHeight / (double)i.Height * i.Width), 0);
                            i = ResizeImage(i, newWidth, mapHeight);
                        }

                        p.AppendPicture(i);
                    }

                    // Toggles the card slot; after the second card the next section begins.
                    if (territoryCounter == 1)
                    {
                        territoryCounter = 2;
                    }
                    else
                    {
                        territoryCounter = 1;
                        subDocCounter++;
                    }
                }

                // The non-greedy pattern removes each remaining <...> token, such as unused TYPE,
                // AREA or CUSTOM placeholders, along with any text between < and > that came from
                // inserted values.
                Regex htmlRegex = new("<.*?>");
                mainDocument.Replace(htmlRegex, "");

                if (fileFormat == ReportFileFormats.Word)
                {
                    mainDocument.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    mainDocument.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    mainDocument.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // All pages are rendered and merged into one PNG.
                    System.Drawing.Image img = JW_Scheduler.Helpers.HelperMethods.CombinePageImages(mainDocument.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap));
                    img.Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                mainDocument.Close();

                return true;
            }
            catch (IOException)
            {
                // An IOException, such as the output file being open elsewhere, is reported with
                // the localized file-already-exists message.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomErrorView customErrorView = new(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    customErrorView.ShowDialog();
                });

                return false;
            }
            catch (Exception ex)
            {
                // The last trace frame is this method's own, so line points into SaveSchedule; it
                // is 0 without debug symbols.
                var st = new System.Diagnostics.StackTrace(ex, true);
                var frame = st.GetFrame(st.FrameCount - 1);
                var line = frame.GetFileLineNumber();

                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomErrorLargeView customErrorView = new("SaveSchedule() - Line: " + line.ToString() + System.Environment.NewLine + ex.ToString())
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    customErrorView.ShowDialog();
                });

                return false;
            }
        }

        /// <summary>
        /// Draws the whole source image onto a new bitmap of the given size, keeping the source's
        /// resolution and using high-quality bicubic settings. TileFlipXY wrap mode keeps sampling
        /// at the borders from blending in outside pixels. The caller gets the new bitmap, and the
        /// source image is left undisposed.
        /// </summary>
        public static System.Drawing.Bitmap ResizeImage(System.Drawing.Image image, int width, int height)
        {
            var destRect = new System.Drawing.Rectangle(0, 0, width, height);
            var destImage = new System.Drawing.Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = System.Drawing.Graphics.FromImage(destImage))
            {
                // SourceCopy writes source pixels directly instead of blending them with the blank
                // destination.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }
    }
}
