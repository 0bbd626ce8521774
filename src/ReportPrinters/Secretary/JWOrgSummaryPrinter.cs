/*
 * Fills a Word template with localized labels and one month's submitted congregation service
 * totals, then saves it in the requested format. All label placeholders are replaced first. The
 * month's report is then located by date. If no submitted report exists for that month, a dialog
 * is shown on the UI thread and false is returned without writing a file. Exceptions are passed to
 * HelperMethods and also yield false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    internal class JWOrgSummaryPrinter
    {
        /// <summary>
        /// Supplies the localized text, culture, settings and the list of monthly congregation
        /// reports.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public JWOrgSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(Month selectedMonth, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);

                // Placeholders include both angle brackets, so a short tag like
                // <ACTIVE_PUBLISHERS> cannot match inside <ACTIVE_PUBLISHERS_COUNT>, and <HOURS>
                // cannot match inside <AP_HOURS>. For that reason the replacement order does not
                // matter.
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.S1FieldServiceAndMeetingAttendance.ToUpper(), true, true);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                // The month name is formatted in the congregation's language culture rather than
                // the machine's culture.
                doc.Replace("<DATE>", selectedMonth.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);

                doc.Replace("<ACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.ActivePublishers, true, true);
                doc.Replace("<ACTIVE_PUBLISHERS_EXPLANATION>", JWSchedulerDataObject.CongregationLanguageUI.ActivePublishersExplanation1, true, true);
                doc.Replace("<AVERAGE_WEEKEND_MEETING_ATTENDANCE>", JWSchedulerDataObject.CongregationLanguageUI.AverageWeekendMeetingAttendance, true, true);
                doc.Replace("<PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.Publishers, true, true);
                doc.Replace("<AUXILIARY_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers, true, true);
                doc.Replace("<REGULAR_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers, true, true);
                doc.Replace("<NUMBER_OF_REPORTS>", JWSchedulerDataObject.CongregationLanguageUI.NumberOfReports, true, true);
                doc.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                doc.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);

                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Only the date parts are compared, and the first matching report is used.
                CongregationFieldServiceReport csfr = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == selectedMonth.Date.Date);
                // A report that exists but is not marked Submitted is treated the same as a
                // missing one.
                if (csfr is not null && csfr.Submitted)
                {
                    doc.Replace("<ACTIVE_PUBLISHERS_COUNT>", csfr.ActivePublishersCount.ToString(), true, true);
                    doc.Replace("<AVERAGE_WEEKEND_MEETING_ATTENDANCE_COUNT>", csfr.AverageWeekendMeetingAttendance.ToString(), true, true);

                    doc.Replace("<PUB_NUMBER>", csfr.PublishersCount.ToString(), true, true);
                    doc.Replace("<PUB_BIBLE_STUDIES>", csfr.PublishersBibleStudies.ToString(), true, true);

                    doc.Replace("<AP_NUMBER>", csfr.AuxiliaryPioneersCount.ToString(), true, true);
                    doc.Replace("<AP_HOURS>", csfr.AuxiliaryPioneersHours.ToString(), true, true);
                    doc.Replace("<AP_BIBLE_STUDIES>", csfr.AuxiliaryPioneersBibleStudies.ToString(), true, true);

                    doc.Replace("<RP_NUMBER>", csfr.RegularPioneersCount.ToString(), true, true);
                    doc.Replace("<RP_HOURS>", csfr.RegularPioneersHours.ToString(), true, true);
                    doc.Replace("<RP_BIBLE_STUDIES>", csfr.RegularPioneersBibleStudies.ToString(), true, true);
                }
                else
                {
                    // The dialog is a window, so it is created through the application dispatcher
                    // on the UI thread. Invoke waits until the modal dialog is closed before
                    // returning false.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        CustomErrorSmallView dialog = new(JWSchedulerDataObject.ProgramUI.CongregationFieldServiceReportNotYetSubmitted, "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        dialog.ShowDialog();
                    });
                    return false;
                }


                // Any format value other than these four saves nothing, but the method still
                // returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page is rendered to an image, and it is saved as a PNG.
                    doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                doc.Close();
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
