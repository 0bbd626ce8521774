/*
 * Exports congregation data to CSV files: CLM assignments, duties, territories and the addresses
 * of phone territories. Each export command has an async handler that asks for a path in a
 * SaveFileDialog and sets ProcessingImportExport. A Process* method then writes the file on a
 * worker thread through Task.Run, and its returned text is stored in ImportLog. An empty result
 * means success and leads to a prompt offering to open the file in its associated program; any
 * other text is shown in an error dialog. The Process* methods sort and project the in-memory
 * lists on JWSchedulerDataObject into tuples or anonymous objects, then write them with CsvHelper
 * under the invariant culture, replacing any existing file.
 */
using CsvHelper;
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
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public partial class ImportExportViewModel : ObservableObject
    {
        #region Commands

        #region Export CLM Schedule
        /// <summary>
        /// Expression-bodied, so every read of the property builds a new RelayCommand; whether it
        /// is enabled comes from CanExportCLMScheduleExecute.
        /// </summary>
        public ICommand ExportCLMSchedule => new RelayCommand(ExportCLMScheduleExecute, CanExportCLMScheduleExecute);

        private bool CanExportCLMScheduleExecute()
        {
            // Any access level other than None enables the export; only users with no access to
            // this area have the command disabled.
            return JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess != ViewAccessTypes.None;
        }

        /// <summary>
        /// Runs on the UI thread when the command fires; after the await it resumes there, so the
        /// dialogs below are created on the UI thread.
        /// </summary>
        private async void ExportCLMScheduleExecute()
        {
            // The date part has '/' replaced by '-' because '/' cannot appear in a Windows file
            // name; a ShortDateFormat of dd/MM/yyyy yields a name starting with dd-MM-yyyy,
            // followed by the congregation name and the localized schedule label.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat).Replace('/', '-') + " " + JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.ProgramUI.CLMSchedule,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            // ShowDialog returns a nullable bool, and only an explicit true (Save pressed)
            // continues; Cancel or closing the dialog leaves everything untouched.
            if (dialog.ShowDialog() == true)
            {
                // The busy flag is cleared right after the await. ProcessExportCLMSchedule catches
                // every exception and returns text instead, so the await completes normally and
                // the flag is always reset.
                ProcessingImportExport = true;
                // Task.Run keeps the LINQ projection and file writing off the UI thread. The
                // returned text doubles as the success signal: empty means the file was written.
                ImportLog = await Task.Run(() => ProcessExportCLMSchedule(dialog.FileName));
                ProcessingImportExport = false;
                // A whitespace-only result is treated the same as success.
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
                    // The continuation is already on the UI thread, so Invoke runs the dialog code
                    // directly through the application dispatcher.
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
                    // Reached only when the user accepts the "open now" question after a
                    // successful save.
                    Process proc = new Process();
                    proc.StartInfo.FileName = dialog.FileName;
                    // With UseShellExecute the CSV path is handed to the Windows shell, which
                    // opens it in the program registered for .csv, and the empty Verb selects that
                    // default action.
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.Verb = "";
                    try
                    {
                        proc.Start();
                    }
                    catch (Exception)
                    {
                        // Any start failure, such as no program being associated with .csv, ends
                        // here. It becomes an informational message, so no exception escapes the
                        // async void handler.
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
        /// Builds the CLM assignment rows and writes them to fileName. It returns "" on success,
        /// the localized "file is open, please close" message on an IOException, or the full
        /// exception text for any other failure.
        /// </summary>
        private string ProcessExportCLMSchedule(string fileName)
        {
            try
            {
                // The extra LanguageGroup column is written only when at least one other group is
                // flagged as a language group. Rows are sorted by Date and then by PartType enum
                // order. A LanguageGroupID of -2 is written as the
                // CongregationLanguageUI.Congregation label; any other ID goes through
                // GetOtherGroupName.
                if (JWSchedulerDataObject.OtherGroupsList.Any(x => x.IsLanguageGroup))
                {
                    // Determine language group for each assignment
                    List<(string DatesAndPartTimes, string LanguageGroup, string AssignedBrother, PartTypes PartType, string PartName, int School)> newData2 = JWSchedulerDataObject.CLMAssignmentsList.OrderBy(x => x.Date).ThenBy(x => x.PartType).Select(x => (x.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), x.LanguageGroupID == -2 ? JWSchedulerDataObject.CongregationLanguageUI.Congregation : JWSchedulerDataObject.GetOtherGroupName(x.LanguageGroupID), JWSchedulerDataObject.GetPersonName(x.PersonID, NameFormats.DisplayName, ""), x.PartType, JWSchedulerDataObject.GetCLMPartTitle(x.Date, x.PartType, x.LanguageGroupID), x.School)).ToList();
                    // FileMode.Create truncates an existing file of the same name. Encoding.UTF8
                    // makes StreamWriter emit a UTF-8 byte-order mark at the start.
                    using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), System.Text.Encoding.UTF8))
                    {
                        // ValueTuple keeps its elements in public fields, not properties, so
                        // MemberTypes.Fields is what lets CsvHelper map them to columns. The
                        // invariant culture keeps number formatting independent of the user's
                        // locale, and the dates are already strings in ShortDateFormat.
                        using (CsvWriter csv = new CsvWriter(streamWriter, new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = CsvHelper.Configuration.MemberTypes.Fields }))
                        {
                            // CsvHelper writes a header row and then one row per tuple. Disposing
                            // the CsvWriter and then the StreamWriter flushes the data before the
                            // method returns.
                            csv.WriteRecords(newData2);
                        }
                    }
                }
                else
                {
                    // Same projection and ordering as the language-group branch, without the
                    // LanguageGroup column; each row still uses LanguageGroupID to look up the
                    // part title.
                    List<(string DatesAndPartTimes, string AssignedBrother, PartTypes PartType, string PartName, int School)> newData = JWSchedulerDataObject.CLMAssignmentsList.OrderBy(x => x.Date).ThenBy(x => x.PartType).Select(x => (x.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), JWSchedulerDataObject.GetPersonName(x.PersonID, NameFormats.DisplayName, ""), x.PartType, JWSchedulerDataObject.GetCLMPartTitle(x.Date, x.PartType, x.LanguageGroupID), x.School)).ToList();
                    using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), System.Text.Encoding.UTF8))
                    {
                        using (CsvWriter csv = new CsvWriter(streamWriter, new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = CsvHelper.Configuration.MemberTypes.Fields }))
                        {
                            csv.WriteRecords(newData);
                        }
                    }
                }

                // The empty string is the success signal that the command handler tests with
                // IsNullOrWhiteSpace.
                return "";
            }
            catch (IOException)
            {
                // IOException covers cases such as the target file being locked by another
                // program. The user gets a short localized hint instead of a stack trace.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception error)
            {
                // Any other failure returns the whole exception text, which the handler shows in
                // the error dialog.
                return error.ToString();
            }
        }

        #endregion

        #region Export Duties
        /// <summary>
        /// Duties export, with the same dialog, worker-thread and result flow as the CLM schedule
        /// export.
        /// </summary>
        public ICommand ExportDuties => new RelayCommand(ExportDutiesExecute, CanExportDutiesExecute);

        private bool CanExportDutiesExecute()
        {
            // Enabled for any ScheduleDutiesAccess level other than None.
            return JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess != ViewAccessTypes.None;
        }

        private async void ExportDutiesExecute()
        {
            // Same date-prefixed file name as the CLM export, with '/' replaced by '-', but ending
            // with the localized Duties label.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat).Replace('/', '-') + " " + JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.ProgramUI.Duties,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                // The result text again selects between the error dialog and the open-file prompt
                // below.
                ImportLog = await Task.Run(() => ProcessExportDuties(dialog.FileName));
                ProcessingImportExport = false;
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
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
                    // Opens the saved CSV through the shell only after the user confirms.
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
                        // A failure to launch a program for the file becomes an information
                        // message.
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
        /// Writes standard duties to fileName. It returns "" on success, the localized "file open"
        /// message on IOException, or the exception text otherwise.
        /// </summary>
        private string ProcessExportDuties(string fileName)
        {
            try
            {
                // Only duties whose type passes HelperMethods.IsStandardDuty are exported, sorted
                // by stored date. A Monday date becomes the congregation's midweek meeting date;
                // every other day goes through the Saturday-to-weekend-meeting conversion. Names
                // use FirstLastName here, while the CLM export uses DisplayName.
                List<(string Date, string Person, DutyTypes DutyType, string DutyName)> newData = JWSchedulerDataObject.DutiesList
                    .Where(x => HelperMethods.IsStandardDuty(x.Type))
                    .OrderBy(x => x.Date)
                    .Select(x => (
            x.Date.DayOfWeek == DayOfWeek.Monday
                ? HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(x.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat)
                : HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(x.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat),
            JWSchedulerDataObject.GetPersonName(x.UserID, NameFormats.FirstLastName, ""),
            x.Type,
            JWSchedulerDataObject.GetDutyName(x.Type)))
                    .ToList();
                // FileMode.Create replaces any existing file.
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), System.Text.Encoding.UTF8))
                {
                    // Fields mapping is needed because the records are value tuples.
                    using (CsvWriter csv = new CsvWriter(streamWriter, new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = CsvHelper.Configuration.MemberTypes.Fields }))
                    {
                        csv.WriteRecords(newData);
                        // Returning inside the using blocks still disposes both writers first, and
                        // an exception thrown while flushing on dispose is caught by the handlers
                        // below.
                        return "";
                    }
                }
            }
            catch (IOException)
            {
                // Maps a locked or otherwise unwritable file to the localized "please close the
                // file" message.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception error)
            {
                return error.ToString();
            }
        }

        #endregion

        #region Export Territories
        /// <summary>
        /// Opens a UI to allow user to export territory
        /// </summary>
        public ICommand ExportTerritories => new RelayCommand(ExportTerritoriesExecute, CanExportTerritoriesExecute);

        private bool CanExportTerritoriesExecute()
        {
            // Territory export options are available for any TerritoriesAccess level other than
            // None.
            return JWSchedulerDataObject.UserAccess.TerritoriesAccess != ViewAccessTypes.None;
        }

        /// <summary>
        /// Opens the export options window modally over the main window. Because this view model is
        /// its DataContext, the window can bind to the export commands defined here.
        /// </summary>
        private void ExportTerritoriesExecute()
        {
            new ExportTerritoriesView
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();
        }

        /// <summary>
        /// No CanExecute predicate is supplied; access is checked by ExportTerritories before the
        /// options window opens.
        /// </summary>
        public ICommand ExportTerritoriesToCSV => new RelayCommand(ExportTerritoriesToCSVExecute);

        private async void ExportTerritoriesToCSVExecute()
        {
            // Unlike the schedule exports, the suggested name has no date prefix, only the
            // congregation name and the localized Territories label.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.Territories,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                // Runs the territory projection and file write on a worker thread.
                ImportLog = await Task.Run(() => ProcessExportTerritoriesToCSV(dialog.FileName));
                ProcessingImportExport = false;
                // Empty text means the file was written.
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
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
                    // Opens the written CSV in its associated program after the user confirms.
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
                        // Shows a message when the shell cannot open the file.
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
        /// Rows are sorted by category code and then by number. Each row carries the ID, category
        /// code and name, number, suffix, area name, type, both links, both custom notes and the
        /// polygon as coordinates. The area name falls back to "" when no area has the territory's
        /// AreaID.
        /// </summary>
        private string ProcessExportTerritoriesToCSV(string fileName)
        {
            // Territories
            var newData = JWSchedulerDataObject.TerritoriesList
                          .OrderBy(x => JWSchedulerDataObject.GetTerritoryCategoryCode(x.CategoryID)).ThenBy(x => x.Number)
                          .Select(x => (x.ID, JWSchedulerDataObject.GetTerritoryCategoryCode(x.CategoryID), JWSchedulerDataObject.GetTerritoryCategoryName(x.CategoryID), x.Number, x.Suffix, JWSchedulerDataObject.TerritoryAreasList.FirstOrDefault(y => y.ID == x.AreaID)?.Name ?? "", x.Type, x.Link1, x.Link2, x.CustomNotes1, x.CustomNotes2, HelperMethods.ConvertMapPolygonToCoordinates(x.MapPolygon)))
                          .ToList();
            // Only the file-writing part is inside the try; the projection above runs before it.
            try
            {
                // The existing file is truncated and UTF-8 text is written.
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), System.Text.Encoding.UTF8))
                {
                    using (CsvWriter csv = new CsvWriter(streamWriter, new CsvHelper.Configuration.CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = CsvHelper.Configuration.MemberTypes.Fields }))
                    {
                        csv.WriteRecords(newData);
                        // Success is reported as an empty string once both writers are disposed.
                        return "";
                    }
                }
            }
            catch (IOException)
            {
                // Locked-file failures become the localized close-the-file message.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception error)
            {
                return error.ToString();
            }
        }
        #endregion

        #region Export Territory Addresses
        /// <summary>
        /// No CanExecute predicate is given, so this command does not check territory access
        /// itself.
        /// </summary>
        public ICommand ExportAllTerritoryAddressesToCSV => new RelayCommand(ExportAllTerritoryAddressesToCSVExecute);
        private async void ExportAllTerritoryAddressesToCSVExecute()
        {
            // The suggested name is the congregation name plus the localized TerritoryAddresses
            // label, with no date.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.TerritoryAddresses,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                // The second argument is null for this all-addresses export.
                ImportLog = await Task.Run(() => ProcessExportTerritoryAddressesToCSV(dialog.FileName, null));
                ProcessingImportExport = false;
                // Non-empty text from the export is shown as an error.
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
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
                    // Launches the saved file through the shell after confirmation.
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
        /// Exports the addresses of phone-type territories; like the other territory commands, it
        /// has no CanExecute predicate.
        /// </summary>
        public ICommand ExportAllTerritoryPhoneNumbersToCSV => new RelayCommand(ExportAllTerritoryPhoneNumbersToCSVExecute);
        private async void ExportAllTerritoryPhoneNumbersToCSVExecute()
        {
            // The suggested name is the congregation name plus the localized PhoneNumbers label.
            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.PhoneNumbers,
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog() == true)
            {
                ProcessingImportExport = true;
                // The phone export runs on a worker thread, and its result text lands in
                // ImportLog.
                ImportLog = await Task.Run(() => ProcessExportAllPhoneNumbersToCSV(dialog.FileName));
                ProcessingImportExport = false;
                if (!string.IsNullOrWhiteSpace(ImportLog))
                {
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
                    // Opens the saved file through the shell after confirmation.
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
        /// Unlike the other exports, this one writes anonymous objects instead of tuples. Rows are
        /// grouped by territory, in category-code then number order, and each territory's addresses
        /// are sorted by Suburb, Number and Notes.
        /// </summary>
        private string ProcessExportAllPhoneNumbersToCSV(string fileName)
        {
            // Only territories whose Type is TerritoryTypes.Phone are included; territories with
            // no addresses add no rows.
            var phoneTerritories = JWSchedulerDataObject.TerritoriesList
                .Where(x => x.Type == TerritoryTypes.Phone)
                .OrderBy(x => JWSchedulerDataObject.GetTerritoryCategoryCode(x.CategoryID))
                .ThenBy(x => x.Number)
                .ToList();

            // A List<object> holds the anonymous-type rows so they can be collected across the
            // nested loops.
            var newData = new List<object>();

            foreach (var territory in phoneTerritories)
            {
                // Filters the whole address list once per phone territory, so the work grows with
                // territories times addresses.
                foreach (var address in JWSchedulerDataObject.TerritoryAddressesList
                    .Where(x => x.TerritoryID == territory.ID)
                    .OrderBy(x => x.Suburb)
                    .ThenBy(x => x.Number)
                    .ThenBy(x => x.Notes))
                {
                    // Each row combines territory details from the outer loop with address fields.
                    // Status is cast to TerritoryAddressStatusTypes so the column holds that enum
                    // value instead of the stored number, and Date1 is formatted with
                    // ShortDateFormat.
                    var addressData = new
                    {
                        TerritoryID = address.TerritoryID,
                        TerritoryNumber = JWSchedulerDataObject.GetTerritoryNumber(0, territory),
                        TerritoryCategoryCode = JWSchedulerDataObject.GetTerritoryCategoryCode(territory.CategoryID),
                        TerritoryCategoryName = JWSchedulerDataObject.GetTerritoryCategoryName(territory.CategoryID),
                        AddressID = address.ID,
                        Name = address.Name,
                        Phone = address.Phone,
                        Suburb = address.Suburb,
                        Notes = address.Notes,
                        Status = (TerritoryAddressStatusTypes)address.Status,
                        Date1 = address.Date1.ToString(JWSchedulerDataObject.Settings.ShortDateFormat)
                    };

                    // Rows are appended in the nested sort order, which becomes the file's row
                    // order.
                    newData.Add(addressData);
                }
            }

            try
            {
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), System.Text.Encoding.UTF8))
                {
                    // This overload takes the culture directly. The false argument is leaveOpen,
                    // so disposing the CsvWriter also disposes the StreamWriter, and the default
                    // property mapping fits the anonymous types' properties.
                    using (CsvWriter csv = new CsvWriter(streamWriter, CultureInfo.InvariantCulture, false))
                    {
                        // Write the records to the CSV file
                        csv.WriteRecords(newData);
                        // Both writers are disposed, flushing the file, before the empty success
                        // string reaches the caller.
                        return "";
                    }
                }
            }
            catch (IOException)
            {
                // Reports a locked or unwritable target with the localized close-the-file message.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception error)
            {
                return error.ToString();
            }
        }
        /// <summary>
        /// Generic RelayCommand whose handler receives the Territory passed as the command
        /// parameter from the binding.
        /// </summary>
        public ICommand ExportSelectedTerritoryAddressesToCSV => new RelayCommand<Territory>(ExportSelectedTerritoryAddressesToCSVExecute);
        #endregion
        #endregion
    }
}
