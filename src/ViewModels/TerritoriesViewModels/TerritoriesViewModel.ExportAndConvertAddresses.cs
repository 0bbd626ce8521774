/*
 * Exports one territory's addresses to a CSV file, filtered by the ticked status types and
 * optionally by one address language, and copies addresses of chosen statuses into a new
 * letter-writing territory. For export, the command handler opens a dialog bound to this view
 * model, builds a file name from the ticked statuses, asks for a save path, and runs
 * ProcessExportTerritoryAddressesToCSV on a worker thread. That method returns an empty string on
 * success or message text otherwise, which decides whether an error or an "open now" prompt
 * follows. For conversion, the CanExecute guard and a territory-count limit come first, then a
 * dialog, then the copied territory, addresses and apartment units are saved and the new territory
 * is selected. Both flows share the ConvertType flags and the language selection held on this view
 * model.
 */
using CsvHelper;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Microsoft.Win32;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ThinkGeo.UI.Wpf;
using JW_Scheduler.UI_Objects;
using System.IO;
using System.Media;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// Async void handler, so exceptions are not returned to a caller. The dialog's DataContext
        /// is this view model, so the ConvertType flags, ShowAddressLanguage and
        /// SelectedLanguageIndex read below hold whatever state the dialog left.
        /// </summary>
        private async void ExportSelectedAddressTypesToCSVExecute()
        {
            TerritoriesExportSelectedAddressTypesView exportDialog = new TerritoriesExportSelectedAddressTypesView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            };
            if (exportDialog.ShowDialog() == true)
            {
                // With no status ticked the export stops here without a message or a file.
                if (ConvertTypeAvailable == false && ConvertTypeAtHome == false && ConvertTypeNotHome == false && ConvertTypeDoNotCall == false && ConvertTypeCustom1 == false && ConvertTypeCustom2 == false && ConvertTypeCustom3 == false)
                {
                    return;
                }

                // Types are appended in the fixed order of the checks below, not the order the
                // user ticked them, and the same order shapes the file name.
                List<TerritoryAddressStatusTypes> addressStatusTypesToConvert = new List<TerritoryAddressStatusTypes>();

                // Each part ends with a space, and the final Trim removes the trailing one.
                // Example: territory 12 with Available and Not Home ticked gives "<Territory> 12
                // <TerritoryAddresses> <Available> <NotHome>", each label in the UI language.
                string fileName = JWSchedulerDataObject.CongregationLanguageUI.Territory + " " + SelectedTerritory.DisplayNumber + " " + JWSchedulerDataObject.CongregationLanguageUI.TerritoryAddresses + " ";

                if (ConvertTypeAvailable == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationLanguageUI.Available + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.Available);
                }
                if (ConvertTypeAtHome == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationLanguageUI.AtHome + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.Home);
                }
                if (ConvertTypeNotHome == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationLanguageUI.NotHome + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.NotHome);
                }
                if (ConvertTypeDoNotCall == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationLanguageUI.DoNotCall + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.DoNotCall);
                }
                if (ConvertTypeCustom1 == true)
                {
                    // The three custom statuses are named by their configured button texts rather
                    // than UI language strings.
                    fileName = fileName + JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.Custom1);
                }
                if (ConvertTypeCustom2 == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.Custom2);
                }
                if (ConvertTypeCustom3 == true)
                {
                    fileName = fileName + JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText + " ";
                    addressStatusTypesToConvert.Add(TerritoryAddressStatusTypes.Custom3);
                }
                if (ShowAddressLanguage == true)
                {
                    // ElementAtOrDefault yields null for an out-of-range index, and the ?. then
                    // appends null, which adds nothing to the string, so no exception is raised
                    // here.
                    fileName += AddressLanguages.ElementAtOrDefault(SelectedLanguageIndex)?.Name;
                }

                fileName = fileName.Trim();

                // Only the suggested name is set; the user may change it, and dialogSave.FileName
                // is what the export uses.
                SaveFileDialog dialogSave = new SaveFileDialog()
                {
                    FileName = fileName,
                    DefaultExt = ".csv",
                    Filter = "CSV (.csv)|*.csv"
                };

                if (dialogSave.ShowDialog() == true)
                {
                    // The await continues on the UI thread's context, so IsLoading is cleared
                    // there once the worker finishes.
                    IsLoading = true;

                    // Only the path, territory and status list are passed; the language settings
                    // are read inside the worker when it runs. An empty result means the file was
                    // written.
                    string importLog = await Task.Run(() => ProcessExportTerritoryAddressesToCSV(dialogSave.FileName, SelectedTerritory, addressStatusTypesToConvert));

                    IsLoading = false;

                    // Any non-blank result is shown as an error, including the ProgramUI.None text
                    // returned when no row matched or the selected language was missing.
                    if (string.IsNullOrWhiteSpace(importLog) == false)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            CustomErrorMediumView dialog = new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, importLog)
                            {
                                Owner = System.Windows.Application.Current.MainWindow,
                                DataContext = this
                            };
                            dialog.ShowDialog();
                        }));
                    }
                    else
                    {
                        CustomQuestionMediumView questionDialog = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.SavedSuccessfully, JWSchedulerDataObject.ProgramUI.OpenNow, "")
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        };
                        // Opening is offered only after a successful write and only if the user
                        // confirms.
                        if (questionDialog.ShowDialog() == true)
                        {
                            Process process = new Process();
                            process.StartInfo.FileName = dialogSave.FileName;
                            // Shell execution opens the .csv with whatever program the system
                            // associates with it; the empty verb leaves the default action.
                            process.StartInfo.UseShellExecute = true;
                            process.StartInfo.Verb = "";
                            try
                            {
                                process.Start();
                            }
                            catch (Exception)
                            {
                                // A failed start, for example when no program is associated with
                                // .csv, shows a message instead of letting the exception escape
                                // the async void handler.
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    CustomMessageInformationMedium dialog = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, "", "")
                                    {
                                        Owner = System.Windows.Application.Current.MainWindow,
                                        DataContext = this
                                    };
                                    dialog.ShowDialog();
                                }));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one CSV row per standalone address and one per apartment unit of the territory,
        /// filtered by status and optionally by language. Addresses are ordered by Number, then
        /// Street, then Suburb, and units by Number under their building. Returns an empty string
        /// on success, a UI message for the empty, missing-language and file-in-use cases, or the
        /// full exception text otherwise.
        /// </summary>
        private string ProcessExportTerritoryAddressesToCSV(string fileName, Territory selectedTerritory, List<TerritoryAddressStatusTypes> addressStatusTypesToConvert)
        {
            Language selectedAddressLanguage = AddressLanguages.ElementAtOrDefault(SelectedLanguageIndex);
            // With language filtering on, a missing language would make the comparisons below
            // dereference null, so the method stops first and writes no file.
            if (ShowAddressLanguage == true && selectedAddressLanguage is null) return JWSchedulerDataObject.ProgramUI.None;

            // Rows are anonymous objects; CsvHelper writes a header from their property names, in
            // declaration order, then one line per row.
            List<dynamic> dataToWrite = new List<dynamic>();

            foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == selectedTerritory.ID).OrderBy(x => x.Number).ThenBy(x => x.Street).ThenBy(x => x.Suburb))
            {
                // Apartment buildings are never written as rows themselves; only their units are
                // written, in the branch below.
                if (territoryAddress.AddressType != (int)TerritoryAddressTypes.Apartment)
                {
                    // When ShowAddressLanguage is false, the || short-circuits, so
                    // selectedAddressLanguage is not read and may be null.
                    if ((ShowAddressLanguage == false || territoryAddress.LanguageID == selectedAddressLanguage.ID) && addressStatusTypesToConvert.Contains((TerritoryAddressStatusTypes)territoryAddress.Status))
                    {
                        // Parent stays empty for standalone addresses. Coordinates use the
                        // invariant culture, so a decimal point is written whatever the user's
                        // locale, while Date follows the configured short-date format.
                        dataToWrite.Add(new
                        {
                            TerritoryID = territoryAddress.TerritoryID,
                            TerritoryCode = JWSchedulerDataObject.GetTerritoryCodeAndName(0, selectedTerritory),
                            CategoryName = JWSchedulerDataObject.GetTerritoryCategoryName(selectedTerritory.CategoryID),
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
                            Language = ShowAddressLanguage ? selectedAddressLanguage.Name : "",
                            Notes = territoryAddress.Notes,
                            NotesFromPublisher = territoryAddress.NotesFromPublisher
                        });
                    }
                }
                else
                {
                    // Each unit takes its status, name, phone, date and notes from the unit, but
                    // its street fields, coordinates, address type and language check from the
                    // parent building. Parent holds the unit number.
                    foreach (TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == territoryAddress.ID).OrderBy(x => x.Number))
                    {
                        // The language test uses the building's LanguageID, since units carry none
                        // here.
                        if ((ShowAddressLanguage == false || territoryAddress.LanguageID == selectedAddressLanguage.ID) && addressStatusTypesToConvert.Contains((TerritoryAddressStatusTypes)territoryAddressApartment.Status))
                        {
                            dataToWrite.Add(new
                            {
                                TerritoryID = territoryAddressApartment.TerritoryID,
                                TerritoryCode = JWSchedulerDataObject.GetTerritoryCodeAndName(0, selectedTerritory),
                                CategoryName = JWSchedulerDataObject.GetTerritoryCategoryName(selectedTerritory.CategoryID),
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
                                Language = ShowAddressLanguage ? selectedAddressLanguage.Name : "",
                                Notes = territoryAddressApartment.Notes,
                                NotesFromPublisher = territoryAddressApartment.NotesFromPublisher
                            });
                        }
                    }
                }
            }

            // Nothing matched, so no file is created or overwritten.
            if (dataToWrite.Count == 0)
            {
                return JWSchedulerDataObject.ProgramUI.None;
            }

            try
            {
                // FileMode.Create replaces an existing file. Encoding.UTF8 writes a byte-order
                // mark, and the invariant culture fixes the comma delimiter and number formatting.
                // leaveOpen false makes the CsvWriter dispose the StreamWriter and the file stream
                // with it.
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create), Encoding.UTF8))
                using (CsvWriter csvWriter = new CsvWriter(streamWriter, CultureInfo.InvariantCulture, leaveOpen: false))
                {
                    csvWriter.WriteRecords(dataToWrite);
                }
                return "";
            }
            catch (IOException)
            {
                // An IOException, such as the file being held open by another program, becomes a
                // "please close" message. Other exceptions return their full text, which the
                // caller shows in the error dialog.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        public ICommand ConvertAddressesToLetterWriting
        {
            get
            {
                // A new RelayCommand is created on every get; the command calls the CanExecute
                // method below to decide whether it is enabled.
                return new RelayCommand(ConvertAddressesToLetterWritingExecute, CanConvertAddressesToLetterWritingExecute);
            }
        }

        private bool CanConvertAddressesToLetterWritingExecute()
        {
            // Enabled only for an in-person or business territory, a program status other than
            // None, and edit access to territories.
            if (SelectedTerritory is not null && (SelectedTerritory.Type == TerritoryTypes.InPerson || SelectedTerritory.Type == TerritoryTypes.Business) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.None)
            {
                return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
            }
            return false;
        }

        /// <summary>
        /// Creation is blocked once the territory count reaches the plan limit: 100 for Individual
        /// and Bronze, 500 for Silver, 1000 for any other status. Example: a Bronze congregation
        /// with exactly 100 territories sees the message and gets no new territory.
        /// </summary>
        private void ConvertAddressesToLetterWritingExecute()
        {
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                {
                    CustomMessageInformationSmallView dialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    };
                    dialog.ShowDialog();

                    return;
                }
            }
            else if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                {
                    CustomMessageInformationSmallView dialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    };
                    dialog.ShowDialog();

                    return;
                }
            }
            else
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
                {
                    CustomMessageInformationSmallView dialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    };
                    dialog.ShowDialog();

                    return;
                }
            }

            // The new territory reuses the source number with the letter-writing suffix and area.
            // Its ID is drawn now, before the user confirms or cancels.
            NewLetterWritingTerritory = new Territory()
            {
                ID = JWSchedulerDataObject.TerritoriesNextID(),
                Type = TerritoryTypes.LetterWriting,
                Number = SelectedTerritory.Number,
                Suffix = JWSchedulerDataObject.ProgramUI.LetterWritingAbbreviation,
                AreaID = SelectedTerritory.AreaID
            };
            // Category and area objects are looked up so the dialog can show and change them;
            // either is null if no matching ID exists.
            NewLetterWritingTerritoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.ID == SelectedTerritory.CategoryID);
            NewLetterWritingTerritoryArea = JWSchedulerDataObject.TerritoryAreasList.FirstOrDefault(x => x.ID == SelectedTerritory.AreaID);

            // Preselects Not Home only and clears the other flags listed here; these are the same
            // flags the export dialog uses.
            ConvertTypeNotHome = true;
            ConvertTypeAtHome = ConvertTypeDoNotCall = ConvertTypeCustom1 = ConvertTypeCustom2 = ConvertTypeCustom3 = false;

            TerritoriesConvertNotHomeToLetterWritingView convertDialog = new TerritoriesConvertNotHomeToLetterWritingView()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            };
            if (convertDialog.ShowDialog() == true)
            {
                // Dialog choices are applied only when not null; otherwise the area copied from
                // the source stays and CategoryID keeps its default.
                if (NewLetterWritingTerritoryCategory is not null)
                {
                    NewLetterWritingTerritory.CategoryID = NewLetterWritingTerritoryCategory.ID;
                }
                if (NewLetterWritingTerritoryArea is not null)
                {
                    NewLetterWritingTerritory.AreaID = NewLetterWritingTerritoryArea.ID;
                }

                List<TerritoryAddress> newTerritoryAddresses = new List<TerritoryAddress>();
                List<TerritoryAddressApartment> newTerritoryAddressApartments = new List<TerritoryAddressApartment>();

                // ToList takes a snapshot of the source addresses before new ones are built.
                foreach (TerritoryAddress territoryAddress in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID).ToList())
                {
                    if (territoryAddress.AddressType == (int)TerritoryAddressTypes.Apartment)
                    {
                        #region Apartment

                        // A building copy is kept only if at least one of its units qualifies. Its
                        // ID is drawn here regardless, and its status, date, coordinates and
                        // language are not copied.
                        bool apartmentMeetsStatusCriteria = false;
                        TerritoryAddress newTerritoryAddress = new TerritoryAddress()
                        {
                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                            TerritoryID = NewLetterWritingTerritory.ID,
                            AddressType = territoryAddress.AddressType,
                            Number = territoryAddress.Number,
                            Street = territoryAddress.Street,
                            Suburb = territoryAddress.Suburb,
                            State = territoryAddress.State,
                            PostalCode = territoryAddress.PostalCode,
                            Name = territoryAddress.Name,
                            Phone = territoryAddress.Phone,
                            Notes = territoryAddress.Notes
                        };

                        // Units draw IDs from the same TerritoryAddressesNextID sequence as
                        // addresses. Their status and date are not copied, so the new rows keep
                        // their default values.
                        foreach (TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == territoryAddress.ID && ShouldConvertAddress((TerritoryAddressStatusTypes)x.Status)).ToList())
                        {
                            if (ShouldConvertAddress((TerritoryAddressStatusTypes)territoryAddressApartment.Status))
                            {
                                TerritoryAddressApartment newTerritoryAddressApartment = new TerritoryAddressApartment()
                                {
                                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                    TerritoryID = NewLetterWritingTerritory.ID,
                                    TerritoryAddressID = newTerritoryAddress.ID,
                                    Number = territoryAddressApartment.Number,
                                    Name = territoryAddressApartment.Name,
                                    Phone = territoryAddressApartment.Phone,
                                    Notes = territoryAddressApartment.Notes
                                };

                                newTerritoryAddressApartments.Add(newTerritoryAddressApartment);
                                apartmentMeetsStatusCriteria = true;
                            }
                        }

                        if (apartmentMeetsStatusCriteria)
                        {
                            newTerritoryAddresses.Add(newTerritoryAddress);
                        }
                        #endregion
                    }
                    else
                    {
                        // A standalone address is copied only if its status passes
                        // ShouldConvertAddress; fields not listed in the initializer keep their
                        // defaults.
                        if (ShouldConvertAddress((TerritoryAddressStatusTypes)territoryAddress.Status))
                        {
                            TerritoryAddress newTerritoryAddress = new TerritoryAddress()
                            {
                                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                                TerritoryID = NewLetterWritingTerritory.ID,
                                AddressType = territoryAddress.AddressType,
                                Number = territoryAddress.Number,
                                Street = territoryAddress.Street,
                                Suburb = territoryAddress.Suburb,
                                State = territoryAddress.State,
                                PostalCode = territoryAddress.PostalCode,
                                Name = territoryAddress.Name,
                                Phone = territoryAddress.Phone,
                                Notes = territoryAddress.Notes
                            };
                            newTerritoryAddresses.Add(newTerritoryAddress);
                        }
                    }
                }

                // With no qualifying address, the new territory is not saved and a "cannot create"
                // message is shown.
                if (newTerritoryAddresses.Count > 0)
                {
                    // Saving order is the territory, then its addresses, then the apartment units
                    // that point at those address IDs.
                    JWSchedulerDataObject.AddUpdateTerritory(NewLetterWritingTerritory, false);

                    foreach (TerritoryAddress territoryAddress in newTerritoryAddresses)
                    {
                        JWSchedulerDataObject.AddUpdateTerritoryAddress(territoryAddress, false, false);
                    }
                    foreach (TerritoryAddressApartment territoryAddressApartment in newTerritoryAddressApartments)
                    {
                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(territoryAddressApartment, false, false);
                    }

                    // The new territory becomes the selection, so the display refresh below shows
                    // it.
                    SelectedTerritory = NewLetterWritingTerritory;

                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CustomMessageInformationSmallView dialog = new CustomMessageInformationSmallView(NewLetterWritingTerritory.DisplayNumber + " " + JWSchedulerDataObject.ProgramUI.Created)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        };
                        dialog.ShowDialog();
                    }));
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CustomMessageInformationSmallView dialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryCannotCreateTerritory)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        };
                        dialog.ShowDialog();
                    }));
                }

                // The refresh runs after any confirmed dialog, whether or not a territory was
                // created.
                UpdateDisplay();
                SetTerritoriesListFiltered();
            }
        }

        public ICommand ConvertAddressesToPhoneWitnessing
        {
            get
            {
                // Same pattern as the letter-writing command: a new RelayCommand on each get,
                // gated by the method below.
                return new RelayCommand(ConvertAddressesToPhoneWitnessingExecute, CanConvertAddressesToPhoneWitnessingExecute);
            }
        }

        private bool CanConvertAddressesToPhoneWitnessingExecute()
        {
            // Same rule as the letter-writing command: an in-person or business territory, a
            // program status other than None, and edit access.
            if (SelectedTerritory is not null && (SelectedTerritory.Type == TerritoryTypes.InPerson || SelectedTerritory.Type == TerritoryTypes.Business) && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.None)
            {
                return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
            }
            return false;
        }
    }
}
