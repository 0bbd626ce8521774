using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Spire.Doc;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace JW_Scheduler.ViewModels.PrintingViewModels;
internal partial class SaveAndPrintViewModel : ObservableObject
{
    // TERRITORIES
    public ICommand SelectAllTerritories
        => new RelayCommand(SelectAllTerritoriesExecute);

    private void SelectAllTerritoriesExecute()
    {
        foreach (Territory territory in TerritoriesList.ToList())
        {
            territory.IsSelected = true;
        }
    }


    public ICommand UnSelectAllTerritories
        => new RelayCommand(UnSelectAllTerritoriesExecute);

    private void UnSelectAllTerritoriesExecute()
    {
        foreach (Territory territory in TerritoriesList.ToList())
        {
            territory.IsSelected = false;
        }
    }



    // METHODS

    // Preview, Save, Email or Print should only happen if these conditions are true
    private bool CanProcessReport()
        => SelectedTemplate != null
        && SelectedTemplate.FilePath != ""
        && (!ReportNeedsYears || YearsList.Any(x => x.IsSelected))
        && (!ReportNeedsMonth || SelectedMonth != null)
        && (!ReportNeedsMultipleMonths || (SelectedStartMonth != null && SelectedEndMonth != null))
        && (!ReportNeedsWeeks || Weeks.Any(x => x.IsSelected))
        && (!ReportNeedsTerritories || SelectedTerritoryObjects.Count > 0)
        && (SelectedReportType != ReportTypes.S21PublisherCards || SelectedPersonObjects.Count > 0)
        && (SelectedReportType != ReportTypes.S10CongregationAnalysisReport || SelectedYear != null)
        && (SelectedReportType != ReportTypes.PublicSpeakersExchangeSummary
            || (SelectedPublicSpeakerCongregationID != "ALL" && SelectedPublicSpeakerCongregationID != ""))
        && (SelectedReportType != ReportTypes.FieldServiceSchedule || SelectedTemplate is null
            || !SelectedTemplate.FilePath.Contains("4 Weeks") || Weeks.Count(x => x.IsSelected == true) == 4)
        && (!CanSelectPersons || SelectedPersonObjects.Count > 0);


    // Controlling Territory lists

    private void SetTerritoriesListFiltered()
    {
        if (SelectedTerritoryCategory != null)
        {
            if (SelectedTerritoryFilterIndex == 1) //Terrtiroy Type
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (x.Type == (TerritoryType)SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == 2) //Terrtiroy Area
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (x.AreaID == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == 3) //Person Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedPersonID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == 4) //Group Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && (JWSchedulerDataObject.GetTerritoryAssignedFieldServiceGroupID(x.ID) == SelectedTerritoryDataID || SelectedTerritoryDataID == -1)).ToList();

            else if (SelectedTerritoryFilterIndex == 5) //Assigned
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null).ToList();

            else if (SelectedTerritoryFilterIndex == 6) //Self Assign
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1) && x.AllowSelfAssign).ToList();

            else if (SelectedTerritoryFilterIndex == 7) //Assigned But Not Completed Overdue
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) != null
                    && DateTime.Now > JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod)).ToList();

            else if (SelectedTerritoryFilterIndex == 8) //Not completed in 6 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) == null
                    || JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(6) < DateTime.Now)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(6) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 9) //Not completed in 12 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                 && (JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true) == null
                    || JWSchedulerDataObject.GetTerritoryDateAssigned(x.ID, true).Value.AddMonths(12) < DateTime.Now)
                 && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(12) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 10) // Haven't Completed In 6 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(6) < DateTime.Now)).ToList();

            else if (SelectedTerritoryFilterIndex == 11) // Haven't Completed In 12 Months
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => (x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1)
                    && (JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID) == null
                    || JWSchedulerDataObject.GetTerritoryDateLastCompleted(x.ID).Value.AddMonths(12) < DateTime.Now)).ToList();

            else // No Filter Selected
                TerritoriesList = JWSchedulerDataObject.TerritoriesList
                    .Where(x => x.CategoryID == SelectedTerritoryCategory.ID || SelectedTerritoryCategory.ID == -1).ToList();
        }
        else
        {
            TerritoriesList = JWSchedulerDataObject.TerritoriesList.ToList();
        }
    }



    // COMMANDS
    public ICommand Preview => new RelayCommand(PreviewExecute, CanPreviewExecute);
    private bool CanPreviewExecute()
        => CanProcessReport()
        && SelectedReportType != ReportTypes.S21PublisherCards
        && SelectedReportType != ReportTypes.S21PublisherCardsForCO;


    private async void PreviewExecute()
    {
        if (ShowWarningAndStop()) return;

        if (SelectedReportType == ReportTypes.S21PublisherCards && IncludeGraphs && SelectedPersonObjects.Count > 15)
        {
            new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.GraphsCannotBeIncluded)
            { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            return;
        }

        SendIndividually = false;
        string outputFile = ProgramConstants.UPDATES_FOLDER + GetReportName() + "-"
            + JWSchedulerDataObject.Random.Next(999) + ".pdf";
        bool result = false;
        IsProcessing = true;
        await Task.Run(() => result = CreateMergedReport(outputFile));
        IsProcessing = false;

        if (result)
        {
            // open pdf
            Process proc = new();
            proc.StartInfo.FileName = outputFile;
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

        if (SelectedReportType == ReportTypes.S21PublisherCards && IncludeGraphs && SelectedPersonObjects.Count > 15)
            Application.Current.Dispatcher.Invoke(() => { new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.GraphsCannotBeIncluded) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); });

        else
        {
            SendIndividually = false;
            string outputFile = GetOutputFilePath();
            if (outputFile != "")
            {
                bool result = false;
                IsProcessing = true;
                await Task.Run(() => result = CreateMergedReport(outputFile));
                IsProcessing = false;
                if (result)
                {
                    if (new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow, "")
                    { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault())
                    {
                        // open pdf
                        Process proc = new();
                        proc.StartInfo.FileName = outputFile;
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

    private bool CanEmailExecute(EmailSpecialFilterTypes? emailPersonFilter = EmailSpecialFilterTypes.EveryoneInReport)
        => CanProcessReport()
        && SelectedReportType != ReportTypes.S21PublisherCards
        && SelectedReportType != ReportTypes.S21PublisherCardsForCO;


    public async void EmailExecute(EmailSpecialFilterTypes? emailPersonFilter = EmailSpecialFilterTypes.EveryoneInReport)
    {
        if (ShowWarningAndStop()) return;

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

        string outputFile = ProgramConstants.ATTACHMENTS_FOLDER;

        if (!SendIndividually)
            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + GetReportName()
                + HelperMethods.GetAttachmentExtension((ReportFileFormats)JWSchedulerDataObject.Settings.FileOutputFormatIndex);

        bool result = false;
        IsProcessing = true;
        await Task.Run(() => result = CreateMergedReport(outputFile));
        IsProcessing = false;

        if (result)
        {
            if (SelectedReportType != ReportTypes.TerritoriesAssigned
                && SelectedReportType != ReportTypes.TerritoryCards
                && SelectedReportType != ReportTypes.TerritoryAddresses
                && SelectedReportType != ReportTypes.PhoneWitnessingMaps
                && SelectedReportType != ReportTypes.LetterWritingMaps)
            {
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

            Attachment = new()
            {
                Name = GetReportName(),
                FilePath = outputFile,
                MultiplePersons = SendIndividually,
                ShowGroupName = SeparateByGroup
            };
            CreateNewEmail = true;
        }
        else
        {
            Application.Current.Dispatcher.Invoke(ReportNotCreatedMessage);
        }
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
        FileWriter.ClearUpdatesFolder(true);
    }
}
