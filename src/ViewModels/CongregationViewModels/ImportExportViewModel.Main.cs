/*
 * Imports files from other programs into the shared data object and exports territory addresses to
 * CSV. Each import opens a file dialog, then sets ProcessingImportExport while the importer runs
 * on a pool thread through Task.Run, and stores the text the importer returns in ImportLog. Back
 * on the UI thread, most imports raise refresh notifications and pass the log to
 * SaveOpenImportLog, which shows a completion message and offers to save and open the log. The
 * importers change the lists of the data object received in the constructor. The export builds one
 * anonymous record per address or apartment and writes them all with CsvHelper.
 */
using CsvHelper;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Microsoft.Win32;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Import and Export page: the imports from other programs (CSV, Territory Assistant, Hourglass, Majestic KHS) and the
    /// exports to CSV. Raises "RefreshTerritories" and "RefreshTerritoryAddresses" (MainViewModel refreshes the territories
    /// view model) after imports that change them.
    /// </summary>
    public partial class ImportExportViewModel : ObservableObject
    {
        #region Constructor

        /// <summary>
        /// The report view model may be null; the Hourglass and KHS imports call SetAllData on it
        /// only through ?. after they finish.
        /// </summary>
        public ImportExportViewModel(JWSchedulerDataObject jwSchedulerDataObject, CongregationFieldServiceReportViewModel congregationFieldServiceReportViewModel)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            CongregationFieldServiceReportViewModel = congregationFieldServiceReportViewModel;
        }

        #endregion

        #region Properties

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        public CongregationFieldServiceReportViewModel CongregationFieldServiceReportViewModel { get; }

        /// <summary>
        /// The equality check keeps PropertyChanged from firing when the value stays the same. It
        /// is true only between the start and end of an importer or export run.
        /// </summary>
        private bool _processingImportExport;
        public bool ProcessingImportExport { get { return _processingImportExport; } set { if (_processingImportExport != value) { _processingImportExport = value; RaisePropertyChanged("ProcessingImportExport"); } } }

        /// <summary>
        /// Starts as "" and holds whatever the last run returned. The export also writes into it,
        /// so after an export it holds "", the ProgramUI.None text or an error, not the last import
        /// log.
        /// </summary>
        private string _importLog = "";
        public string ImportLog { get { return _importLog; } set { if (_importLog != value) { _importLog = value; RaisePropertyChanged("ImportLog"); } } }

        #endregion

        #region Import Commands

        /// <summary>
        /// Each read of the property builds a new RelayCommand. All three territory imports share
        /// CanImportTerritoriesExecute.
        /// </summary>
        public ICommand ImportTerritoriesFromCSV => new RelayCommand(ImportTerritoriesFromCSVExecute, CanImportTerritoriesExecute);

        private bool CanImportTerritoriesExecute()
        {
            // Any access value other than None lets the territory imports run; None disables all
            // three.
            return JWSchedulerDataObject.UserAccess.TerritoriesAccess != ViewAccessTypes.None;
        }

        /// <summary>
        /// The dialog runs on the UI thread and only the importer goes to the thread pool. The code
        /// after the await resumes on the UI thread, so the property setters and notifications that
        /// follow run there.
        /// </summary>
        private async void ImportTerritoriesFromCSVExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "CSV (.csv)|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                ImportLog = await Task.Run(() => DataImporterCSV.ImportTerritoriesFromCSV(dialog.FileName, JWSchedulerDataObject));
                ProcessingImportExport = false;

                // Raised after the await so a listener reloads territories only once the importer
                // has changed them; raising it earlier would refresh stale data.
                RaisePropertyChanged("RefreshTerritories");
                // The second argument becomes the part in parentheses of the suggested log file
                // name, which is the date, then " Import Log (", then the Territories text, then
                // ")".
                SaveOpenImportLog(ImportLog, JWSchedulerDataObject.ProgramUI.Territories);
            }
        }

        public ICommand ImportTerritoryAddressesFromCSV => new RelayCommand(ImportTerritoryAddressesFromCSVExecute, CanImportTerritoriesExecute);

        private async void ImportTerritoryAddressesFromCSVExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "CSV (.csv)|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                // GetCSVRecords is inside the lambda, so reading and parsing the file also happen
                // on the worker thread.
                ProcessingImportExport = true;
                // No territory selected here: the importer matches each address to its territory (ID, category, number) or creates it.
                ImportLog = await Task.Run(() => DataImporterCSV.ImportTerritoryAddressesFromCSV(HelperMethods.GetCSVRecords(dialog.FileName), JWSchedulerDataObject, null));
                ProcessingImportExport = false;

                // The import can add territories as well as addresses, so both views are told to
                // refresh.
                RaisePropertyChanged("RefreshTerritories");
                RaisePropertyChanged("RefreshTerritoryAddresses");
                SaveOpenImportLog(ImportLog, JWSchedulerDataObject.ProgramUI.TerritoryAddresses);
            }
        }

        public ICommand ImportTerritoryAddressesFromTerritoryAssistant => new RelayCommand(ImportTerritoryAddressesFromTerritoryAssistantExecute, CanImportTerritoriesExecute);

        /// <summary>
        /// Follows the same flow as the CSV address import. The difference is that this importer
        /// takes the file path and the settings' short date format instead of already parsed CSV
        /// records.
        /// </summary>
        private async void ImportTerritoryAddressesFromTerritoryAssistantExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "CSV (.csv)|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                ImportLog = await Task.Run(() => DataImporterTerritoryAssistant.ImportTerritoryAddressesFromTerritoryAssistant(dialog.FileName, JWSchedulerDataObject, JWSchedulerDataObject.Settings.ShortDateFormat));
                ProcessingImportExport = false;

                RaisePropertyChanged("RefreshTerritories");
                RaisePropertyChanged("RefreshTerritoryAddresses");
                SaveOpenImportLog(ImportLog, JWSchedulerDataObject.ProgramUI.TerritoryAddresses);
            }
        }

        /// <summary>
        /// Imports a Hourglass export (JSON); the parameter says which data: all (congregation, persons, groups, reports,
        /// attendance, territories), persons only or territories only.
        /// </summary>
        public ICommand ImportFromHourglass => new RelayCommand<HourglassDataToImportTypes>(ImportFromHourglassExecute);

        /// <summary>
        /// The enum value arrives as the command parameter from the view. Afterwards the reports
        /// reload, and both territory refreshes are raised whichever kind of data was imported,
        /// even persons only.
        /// </summary>
        private async void ImportFromHourglassExecute(HourglassDataToImportTypes hourglassDataToImport)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "JSON (.json)|*.json" };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                ImportLog = await Task.Run(() => DataImporterHourglass.ImportFromHourglass(hourglassDataToImport, JWSchedulerDataObject, dialog.FileName));
                ProcessingImportExport = false;

                CongregationFieldServiceReportViewModel?.SetAllData();
                RaisePropertyChanged("RefreshTerritories");
                RaisePropertyChanged("RefreshTerritoryAddresses");
                SaveOpenImportLog(ImportLog, "Hourglass");
            }
        }

        /// <summary>
        /// Imports a Majestic KHS export (JSON); the parameter is the kinds of data to import (the items chosen in the view).
        /// </summary>
        public ICommand ImportFromKHS => new RelayCommand<System.Collections.IList>(x => ImportFromKHSExecute(x?.Cast<KHSDataToImportTypes>().ToList()));

        /// <summary>
        /// Returns before any dialog when nothing is chosen. A null list comes from a null command
        /// parameter through the ?. in ImportFromKHS, and Cast throws if a selected item is not a
        /// KHSDataToImportTypes value.
        /// </summary>
        private async void ImportFromKHSExecute(List<KHSDataToImportTypes> kHSDataToImportTypes)
        {
            if (kHSDataToImportTypes == null || kHSDataToImportTypes.Count == 0)
            {
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog() { Filter = "JSON (.json)|*.json" };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                ImportLog = await Task.Run(() => DataImporterKHS.ImportDataFromKHSNew(JWSchedulerDataObject, dialog.FileName, kHSDataToImportTypes));
                ProcessingImportExport = false;

                // Unlike the Hourglass import, this import raises no territory refresh.
                CongregationFieldServiceReportViewModel?.SetAllData();
                SaveOpenImportLog(ImportLog, "KHS");
            }
        }

        #endregion

        #region Export Territory Addresses

        /// <summary>
        /// A null territory returns at once, so this path exports one territory only, even though
        /// ProcessExportTerritoryAddressesToCSV treats null as all territories.
        /// </summary>
        private async void ExportSelectedTerritoryAddressesToCSVExecute(Territory selectedTerritory)
        {
            if (selectedTerritory == null)
            {
                return;
            }

            // The suggested name is the congregation name, the territory code and name, and then
            // the congregation language's word for territory addresses, not the program UI's word.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, selectedTerritory) + " " + JWSchedulerDataObject.CongregationLanguageUI.TerritoryAddresses,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                ImportLog = await Task.Run(() => ProcessExportTerritoryAddressesToCSV(dialog.FileName, selectedTerritory));
                ProcessingImportExport = false;
                // Any non-blank result counts as a failure. That includes the ProgramUI.None text
                // for a territory with no rows, which then appears in the error view.
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
                    // After the await this method is already on the UI thread, so Invoke runs the
                    // dialog at once on that same thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorMediumView customMessage = new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ImportLog)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };
                        _ = customMessage.ShowDialog();
                    });
                }
                else if (new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
                {
                    // UseShellExecute opens the CSV with whatever program Windows associates with
                    // its extension, and the empty Verb takes that program's default action.
                    Process proc = new Process();
                    proc.StartInfo.FileName = dialog.FileName;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.Verb = "";
                    try
                    {
                        proc.Start();
                    }
                    catch (Exception)
                    {
                        // Start throws when no program can open the file; the catch turns any such
                        // failure into a message instead of a crash.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CustomMessageInformationMedium customMessage = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile)
                            {
                                Owner = Application.Current.MainWindow,
                                DataContext = this
                            };
                            _ = customMessage.ShowDialog();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Writes the addresses of a territory (of all territories when selectedTerritory is null) to a CSV file, one line per
        /// address and one per apartment of an apartment building (its building number in "Parent"). Returns "" when written,
        /// ProgramUI.None when there was nothing to write, otherwise the error.
        /// </summary>
        private string ProcessExportTerritoryAddressesToCSV(string fileName, Territory selectedTerritory)
        {
            // All territories are ordered by category code, then by Number, so the rows of each
            // category stay together.
            List<Territory> territories = selectedTerritory != null
                ? new List<Territory> { selectedTerritory }
                : JWSchedulerDataObject.TerritoriesList.OrderBy(x => JWSchedulerDataObject.GetTerritoryCategoryCode(x.CategoryID)).ThenBy(x => x.Number).ToList();

            // CsvHelper writes the header from the first record's property names, and the columns
            // follow the order in which the initializers declare them. Both initializers below
            // must keep the same names in the same order, or rows would not line up under the
            // header.
            List<dynamic> dataToWrite = new List<dynamic>();

            foreach (Territory territory in territories)
            {
                // The number and category name are looked up once per territory and then repeated
                // on each of its rows.
                string territoryNumber = JWSchedulerDataObject.GetTerritoryNumber(0, territory);
                string categoryName = JWSchedulerDataObject.GetTerritoryCategoryName(territory.CategoryID);

                // Only addresses whose TerritoryID matches this territory are included, ordered by
                // number, street, then suburb. A territory with no addresses adds no rows.
                foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territory.ID).OrderBy(x => x.Number).ThenBy(x => x.Street).ThenBy(x => x.Suburb))
                {
                    // Only apartment-type addresses expand into their apartments. An apartment
                    // building with no apartments therefore adds no row at all, including no row
                    // for the building itself.
                    if (territoryAddress.AddressType != (int)TerritoryAddressTypes.Apartment)
                    {
                        // Suburb is written under the City column. The enum casts make CsvHelper
                        // write the member names, not the numbers. Coordinates use the invariant
                        // culture so a decimal point is written whatever the computer's culture
                        // is.
                        dataToWrite.Add(new
                        {
                            TerritoryID = territoryAddress.TerritoryID,
                            TerritoryNumber = territoryNumber,
                            CategoryName = categoryName,
                            ID = territoryAddress.ID,
                            Parent = "",
                            Number = territoryAddress.Number,
                            Street = territoryAddress.Street,
                            City = territoryAddress.Suburb,
                            Postalcode = territoryAddress.PostalCode,
                            State = territoryAddress.State,
                            Name = territoryAddress.Name,
                            Phone = territoryAddress.Phone,
                            AddressType = (TerritoryAddressTypes)territoryAddress.AddressType,
                            Status = (TerritoryAddressStatusTypes)territoryAddress.Status,
                            Date = territoryAddress.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat),
                            Latitude = Convert.ToString(territoryAddress.Latitude, CultureInfo.InvariantCulture),
                            Longitude = Convert.ToString(territoryAddress.Longitude, CultureInfo.InvariantCulture),
                            Notes = territoryAddress.Notes,
                            NotesFromPublisher = territoryAddress.NotesFromPublisher
                        });
                    }
                    else
                    {
                        foreach (TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == territoryAddress.ID).OrderBy(x => x.Number))
                        {
                            // Apartment rows take the apartment's ID, TerritoryID, name, phone,
                            // status, date and notes. They take the building's number, street,
                            // place, type and coordinates, and the apartment's own number goes in
                            // Parent.
                            dataToWrite.Add(new
                            {
                                TerritoryID = territoryAddressApartment.TerritoryID,
                                TerritoryNumber = territoryNumber,
                                CategoryName = categoryName,
                                ID = territoryAddressApartment.ID,
                                Parent = territoryAddressApartment.Number,
                                Number = territoryAddress.Number,
                                Street = territoryAddress.Street,
                                City = territoryAddress.Suburb,
                                Postalcode = territoryAddress.PostalCode,
                                State = territoryAddress.State,
                                Name = territoryAddressApartment.Name,
                                Phone = territoryAddressApartment.Phone,
                                AddressType = (TerritoryAddressTypes)territoryAddress.AddressType,
                                Status = (TerritoryAddressStatusTypes)territoryAddressApartment.Status,
                                Date = territoryAddressApartment.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat),
                                Latitude = Convert.ToString(territoryAddress.Latitude, CultureInfo.InvariantCulture),
                                Longitude = Convert.ToString(territoryAddress.Longitude, CultureInfo.InvariantCulture),
                                Notes = territoryAddressApartment.Notes,
                                NotesFromPublisher = territoryAddressApartment.NotesFromPublisher
                            });
                        }
                    }
                }
            }

            // When there are no rows, no file is created, and ProgramUI.None is returned instead
            // of "" so the caller does not take it for success.
            if (dataToWrite.Count == 0)
            {
                return JWSchedulerDataObject.ProgramUI.None;
            }

            try
            {
                // FileMode.Create replaces any existing file, and Encoding.UTF8 makes the writer
                // start the file with a byte order mark.
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), Encoding.UTF8))
                using (CsvWriter csvWriter = new CsvWriter(streamWriter, CultureInfo.InvariantCulture, leaveOpen: false))
                {
                    csvWriter.WriteRecords(dataToWrite);
                }
                return "";
            }
            catch (IOException)
            {
                // An IOException, as when another program holds the file open, becomes the text
                // asking the user to close the file.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception ex)
            {
                // Any other failure returns the full exception text, including its stack trace,
                // which the caller shows in its error view.
                return ex.ToString();
            }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Tells the import is done and offers to save the import log (and to open it).
        /// </summary>
        private void SaveOpenImportLog(string log, string program)
        {
            // The completion message must be closed before the save dialog appears. This method's
            // callers run it after their await, so it is already on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                new CustomMessageInformationBig(JWSchedulerDataObject.ProgramUI.ImportCompleted, JWSchedulerDataObject.ProgramUI.PleaseSaveImportLog)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            });

            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = DateTime.Now.ToString("yyyy-MM-dd") + " Import Log (" + program + ")",
                DefaultExt = ".txt",
                Filter = "TXT (.txt)|*.txt"
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // Writes the log as given and replaces any content already in the chosen file.
                    File.WriteAllText(dialog.FileName, log);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // An IOException shows the text asking the user to close the file, and
                    // UnauthorizedAccessException shows its own message. The return after that
                    // skips the offer to open the file, and other exception types are not caught
                    // here.
                    new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex is IOException ? JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose : ex.Message) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                    return;
                }
                if (new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.LogFileSavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog() == true)
                {
                    // Opens the saved log with its associated program, the same way the export
                    // opens its CSV.
                    Process proc = new Process();
                    proc.StartInfo.FileName = dialog.FileName;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.Verb = "";
                    try
                    {
                        proc.Start();
                    }
                    catch (Exception)
                    {
                        // Any failure to start a program for the log ends in this message, and the
                        // saved file is left in place.
                        new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                    }
                }
            }
        }

        #endregion
    }
}
