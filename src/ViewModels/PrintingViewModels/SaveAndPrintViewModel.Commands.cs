/*
 * Runs the Preview, Save, Email and Print commands that turn the selected report into a file and
 * then open, email or print it. Each handler first lets ShowWarningAndStop abort. It then builds
 * an output path and sets IsProcessing while CreateMergedReport runs on a worker thread, then acts
 * on its true or false result back on the caller's context. CreateMergedReport chooses the file
 * format from the path's extension and turns any exception from ProcessReport into a logged false.
 * SendIndividually is shared state: Preview, Save and Print set it to false, while Email reads it
 * to choose between a single file and a whole folder.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Spire.Doc;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace JW_Scheduler.ViewModels.PrintingViewModels;
internal partial class SaveAndPrintViewModel : ObservableObject
{
    // COMMANDS
    public ICommand Preview => new RelayCommand(PreviewExecute, CanPreviewExecute);
    /// <summary>
    /// Publisher card reports (S21) can be saved but not previewed, emailed or printed.
    /// </summary>
    private bool CanPreviewExecute()
        => CanProcessReport()
        && SelectedReportType != ReportTypes.S21PublisherCards
        && SelectedReportType != ReportTypes.S21PublisherCardsForCO;


    private async void PreviewExecute()
    {
        // A true return from ShowWarningAndStop ends the command before any file is made.
        if (ShowWarningAndStop()) return;

        if (SelectedReportType == ReportTypes.S21PublisherCards && IncludeGraphs && SelectedPersonObjects.Count > 15)
        {
            new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.GraphsCannotBeIncluded)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            return;
        }

        SendIndividually = false;
        // Next(999) adds a suffix from 0 to 998, so repeated previews of one report usually get
        // different file names.
        string outputFile = ProgramConstants.UPDATES_FOLDER + GetReportName() + "-"
            + JWSchedulerDataObject.Random.Next(999) + ".pdf";
        bool result = false;
        IsProcessing = true;
        // The report is built off the UI thread, and IsProcessing stays true until it finishes or
        // throws.
        await Task.Run(() => result = CreateMergedReport(outputFile));
        IsProcessing = false;

        if (result)
        {
            // open pdf
            Process proc = new();
            // UseShellExecute hands the PDF path to the shell, so the file opens in whatever
            // program is registered for that type.
            proc.StartInfo.FileName = outputFile;
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.Verb = "";
            try
            {
                proc.Start();
            }
            catch (Exception)
            {
                // A failed launch shows the same message as a failed report.
                Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
                IsProcessing = false;
            }
        }
        else
        {
            Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
        }
    }

    public ICommand Save => new RelayCommand(SaveExecute, CanSaveExecute);
    private bool CanSaveExecute() => CanProcessReport();
    private async void SaveExecute()
    {
        if (ShowWarningAndStop()) return;

        // With graphs requested and more than 15 people selected (for example 16 cards), only the
        // warning is shown and nothing is saved.
        if (SelectedReportType == ReportTypes.S21PublisherCards && IncludeGraphs && SelectedPersonObjects.Count > 15)
            Application.Current.Dispatcher.Invoke(() => { new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.GraphsCannotBeIncluded) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); });

        else
        {
            SendIndividually = false;
            string outputFile = GetOutputFilePath();
            // An empty path from GetOutputFilePath ends the save silently, with no file and no
            // message.
            if (outputFile != "")
            {
                bool result = false;
                IsProcessing = true;
                await Task.Run(() => result = CreateMergedReport(outputFile));
                IsProcessing = false;
                if (result)
                {
                    // ShowDialog returns a nullable bool, and GetValueOrDefault treats a closed
                    // dialog (null) as "no", so the file is then left unopened.
                    if (new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow, "")
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault())
                    {
                        // open pdf
                        Process proc = new();
                        proc.StartInfo.FileName = outputFile;
                        proc.StartInfo.UseShellExecute = true;
                        proc.StartInfo.Verb = "";
                        try
                        {
                            proc.Start();
                        }
                        catch (Exception)
                        {
                            Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
                            IsProcessing = false;
                        }
                    }

                }
                else
                {
                    Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
                }
            }
        }
    }

    public ICommand Email => new RelayCommand<EmailSpecialFilterTypes?>(EmailExecute, CanEmailExecute);

    /// <summary>
    /// The default EveryoneInReport value lets the command run without a parameter.
    /// </summary>
    private bool CanEmailExecute(EmailSpecialFilterTypes? emailPersonFilter = EmailSpecialFilterTypes.EveryoneInReport)
        => CanProcessReport()
        && SelectedReportType != ReportTypes.S21PublisherCards
        && SelectedReportType != ReportTypes.S21PublisherCardsForCO;


    public async void EmailExecute(EmailSpecialFilterTypes? emailPersonFilter = EmailSpecialFilterTypes.EveryoneInReport)
    {
        if (ShowWarningAndStop()) return;

        // When individual sending is possible but switched off, the user must confirm. Declining
        // returns before the attachments folder is touched.
        if (CanSendIndividually && !SendIndividually)
        {
            if (!new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.NotSendIndividually,
                JWSchedulerDataObject.ProgramUI.AreYouSure, "")
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault())
            {
                return;
            }
        }

        FileWriter.ClearAttachmentsFolder(true);

        // When sending individually, the target is the folder itself. Because a folder path has no
        // matching extension, CreateMergedReport keeps the Settings format, and ProcessReport
        // writes the separate files into it.
        string outputFile = ProgramConstants.ATTACHMENTS_FOLDER;

        // A single combined attachment gets the report name plus the extension of the format
        // chosen in Settings.
        if (!SendIndividually)
            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + GetReportName()
                + HelperMethods.GetAttachmentExtension((ReportFileFormats)JWSchedulerDataObject.Settings.FileOutputFormatIndex);

        bool result = false;
        IsProcessing = true;
        await Task.Run(() => result = CreateMergedReport(outputFile));
        IsProcessing = false;

        if (result)
        {
            // For the five territory map and card reports, the filter passed in is used unchanged.
            if (SelectedReportType != ReportTypes.TerritoriesAssigned
                && SelectedReportType != ReportTypes.TerritoryCards
                && SelectedReportType != ReportTypes.TerritoryAddresses
                && SelectedReportType != ReportTypes.PhoneWitnessingMaps
                && SelectedReportType != ReportTypes.LetterWritingMaps)
            {
                // Other territory reports go to everyone. For example, a speaker invitation report
                // sent with EveryoneInReport goes only to the public talk coordinators in the
                // report.
                if (SelectedReportCategory == ReportCategories.Territory)
                    emailPersonFilter = EmailSpecialFilterTypes.Everyone;
                else if (emailPersonFilter.GetValueOrDefault() == EmailSpecialFilterTypes.EveryoneInReport)
                {
                    if (SelectedReportType == ReportTypes.VisitingSpeakerInvitations
                        || SelectedReportType == ReportTypes.PublicSpeakersExchangeHistory
                        || SelectedReportType == ReportTypes.PublicSpeakersExchangeSummary)
                        emailPersonFilter = EmailSpecialFilterTypes.PublicTalkCoordinatorsInReport;
                }
            }

            EmailSpecialFilter = emailPersonFilter.Value;

            // MultiplePersons tells the email step whether FilePath is one file or a folder of
            // files per person.
            Attachment = new()
            {
                Name = GetReportName(),
                FilePath = outputFile,
                MultiplePersons = SendIndividually,
                ShowGroupName = SeparateByGroup
            };
            // Raising CreateNewEmail after EmailSpecialFilter and Attachment are set means the
            // email step sees both values.
            CreateNewEmail = true;
        }
        else
        {
            Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
        }
        // The flag is cleared again on both paths, so each successful run changes it from false to
        // true.
        CreateNewEmail = false;
    }

    public ICommand Print => new RelayCommand(PrintExecute, CanPrintExecute);
    private bool CanPrintExecute()
        => CanProcessReport()
        && SelectedReportType != ReportTypes.S21PublisherCards
        && SelectedReportType != ReportTypes.S21PublisherCardsForCO;

    private async void PrintExecute()
    {
        SendIndividually = false;

        if (ShowWarningAndStop()) return;

        // Printing always goes through a .docx file, which the Spire.Doc Document below loads.
        string outputFile = ProgramConstants.UPDATES_FOLDER + GetReportName() + ".docx";

        bool result = false;
        IsProcessing = true;
        await Task.Run(() => result = CreateMergedReport(outputFile));
        IsProcessing = false;

        if (result)
        {
            try
            {
                // Load the Word document
                Document document = new();
                document.LoadFromFile(outputFile);

                // Create a PrinterDialod object for printing the document
                System.Windows.Forms.PrintDialog dialog = new()
                {
                    AllowPrintToFile = true,
                    AllowCurrentPage = true,
                    AllowSomePages = true,
                    UseEXDialog = true
                };
                // Attaching the dialog to the document means the printer and page range chosen in
                // it apply to document.PrintDocument.
                document.PrintDialog = dialog;

                // Get PrintDocument class object form Word document
                System.Drawing.Printing.PrintDocument printDoc = document.PrintDocument;

                // Show the print dialog
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    printDoc.Print();
                }
            }
            catch
            {
                // Any exception while loading the file or printing it shows the printer problem
                // message instead of the report error.
                new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.DefaultPrinterHasProblems, "")
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                IsProcessing = false;
            }
        }
        else
        {
            new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.ErrorReportCouldNotBeCreated, "")
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
        }

        //Wait a few seconds, then clear updates folder
        await Task.Delay(5000);
        // After a five-second delay the updates folder is cleared, and the awaited delay keeps the
        // UI responsive meanwhile.
        FileWriter.ClearUpdatesFolder(true);
    }


    // Fills the selected template with the report's data (ProcessReport) and saves it to outputFile,
    // in the format its extension names (a folder, when sending individually, takes the format in Settings)
    private bool CreateMergedReport(string outputFile)
    {
        // The Settings format is the fallback for paths whose extension is none of the four
        // listed, such as a folder.
        ReportFileFormats fileFormat = (ReportFileFormats)JWSchedulerDataObject.Settings.FileOutputFormatIndex;
        // The lower-casing makes "Report.PDF" select PDF just like "report.pdf".
        switch (Path.GetExtension(outputFile).ToLowerInvariant())
        {
            case ".pdf":
                fileFormat = ReportFileFormats.PDF;
                break;
            case ".docx":
                fileFormat = ReportFileFormats.Word;
                break;
            case ".xps":
                fileFormat = ReportFileFormats.XPS;
                break;
            case ".png":
                fileFormat = ReportFileFormats.Image;
                break;
        }

        // Any exception from ProcessReport is logged with its full text and reported to the caller
        // as false.
        try
        {
            return ProcessReport(outputFile, fileFormat);
        }
        catch (Exception ex)
        {
            LogWriter.WriteErrorLog("CreateMergedReport() - " + ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Shows the generic "report could not be created" error as a modal dialog owned by the main
    /// window.
    /// </summary>
    private void ReportNotCreatedMessage()
    {
        new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.ErrorReportCouldNotBeCreated, "")
        { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
    }
}
