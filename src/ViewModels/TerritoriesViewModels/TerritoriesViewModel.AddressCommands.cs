/*
 * Runs the territory screen's address and apartment editing: editing, moving and deleting
 * addresses, clearing coordinates and publisher notes, and creating or deleting apartments, either
 * saved straight away or held in a pending list. Each ICommand getter builds a new RelayCommand
 * that pairs an Execute method with a Can...Execute predicate. Most predicates require a selected
 * territory and address, a loaded program and Edit access to territories. Data flows through the
 * Selected* properties of this view model into the shared JWSchedulerDataObject lists. After
 * changing those lists, the methods refresh the map through AddAddressesToMap, call UpdateDisplay,
 * or raise PropertyChanged for the affected collection.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        /// <summary>
        /// Edit Address
        /// </summary>       
        void EditTerritoryAddressExecute()
        {
            // The "currently assigned" warning appears only when territories are shown in the app
            // and the selected territory has an assigned date; otherwise editing goes ahead
            // without a prompt.
            if (JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                // signed out check
                if (SelectedTerritoryDateAssigned is not null)
                {
                    var view = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningTerritoryCurrentlyAssignedWarning, JWSchedulerDataObject.ProgramUI.AreYouSure) { Owner = Application.Current.MainWindow, DataContext = this };
                    // The dialog's nullable result is negated and cast to bool, so cancelling the
                    // warning returns before any editor opens.
                    if ((bool)!view.ShowDialog())
                    {
                        return;
                    }
                }
            }

            // Phone territories hold phone numbers rather than street addresses, so they get a
            // separate editor and no map refresh.
            if (SelectedTerritory.Type == TerritoryTypes.Phone)
            {
                var view = new TerritoriesPhoneNumberAddEditView() { Owner = Application.Current.MainWindow, DataContext = this };
                view.ShowDialog();
            }
            else
            {
                // Both editors are modal and bind to this view model through DataContext, so
                // changes are made directly on the selected items while the dialog is open.
                var view = new TerritoriesAddressEditView() { Owner = Application.Current.MainWindow, DataContext = this };
                view.ShowDialog();
                // update map
                AddAddressesToMap?.Invoke();
            }

            // Runs after either editor closes, whatever its result, so the display always reflects
            // the edits made in the dialog.
            UpdateDisplay();
        }


        /// <summary>
        /// Move Address
        /// </summary>        
        public ICommand MoveTerritoryAddresses
        {
            get
            {
                // A new RelayCommand is created on every get, so the binding re-evaluates
                // CanMoveTerritoryAddressesExecute through the fresh instance.
                return new RelayCommand(MoveTerritoryAddressesExecute, CanMoveTerritoryAddressesExecute);
            }
        }
        /// <summary>
        /// Enabled only when a territory and an address are selected, data is loaded and the user
        /// has Edit rights; the same four conditions guard delete and the apartment creation
        /// commands.
        /// </summary>
        private bool CanMoveTerritoryAddressesExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                   && SelectedTerritoryAddress is not null
                   && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                   && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Moves every checked (IsSelected) address of the selected territory, not only
        /// SelectedTerritoryAddress, into the territory chosen in the move dialog.
        /// </summary>
        void MoveTerritoryAddressesExecute()
        {
            if (JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                // signed out check
                if (SelectedTerritoryDateAssigned is not null)
                {
                    var warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningTerritoryCurrentlyAssignedWarning, JWSchedulerDataObject.ProgramUI.AreYouSure) { Owner = Application.Current.MainWindow, DataContext = this };
                    if ((bool)!warningView.ShowDialog())
                    {
                        return;
                    }
                }
            }

            // Preselects the category of the current territory in the move dialog. FindIndex
            // returns -1 when no category in TerritoryCategoriesListWithAll has a matching ID.
            SelectedTerritoryCategoryIndexMoveAddress = JWSchedulerDataObject.TerritoryCategoriesListWithAll.FindIndex(x => x.ID == SelectedTerritory.CategoryID);
            // The territory list must be rebuilt after the category index is set and before the
            // preselection below, because that preselection searches TerritoriesListMoveAddress.
            SetTerritoriesListMoveAddress();
            // Starts the dialog on the address's own territory; FirstOrDefault leaves it null if
            // that territory is not in the rebuilt list, and the move below then does nothing.
            SelectedTerritoryMoveAddressTerritory = TerritoriesListMoveAddress.FirstOrDefault(x => x.ID == SelectedTerritoryAddress.TerritoryID);

            // open window
            var view = new TerritoryAddressesMoveView { Owner = Application.Current.MainWindow, DataContext = this };
            // The move happens only when the dialog returns true and a target territory is still
            // selected, so a cleared target cancels the move just as closing the dialog does.
            if ((bool)view.ShowDialog() && SelectedTerritoryMoveAddressTerritory is not null)
            {
                // move data
                foreach (var address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID && x.IsSelected).ToList())
                {
                    // The addresses are materialized with ToList before this loop, so the set
                    // being moved is fixed before their TerritoryID values change.
                    address.TerritoryID = SelectedTerritoryMoveAddressTerritory.ID;
                    // Apartments carry their own TerritoryID, and the per-territory limit checks
                    // count apartments by that field, so it must follow the parent address to the
                    // new territory.
                    foreach (var apartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID).ToList())
                    {
                        apartment.TerritoryID = SelectedTerritoryMoveAddressTerritory.ID;
                    }
                }

                // update map
                AddAddressesToMap?.Invoke();

                // Both selections are cleared after the move, because the moved address no longer
                // belongs to the territory on screen.
                SelectedTerritoryAddress = null;
                SelectedTerritoryMoveAddressTerritory = null;
                UpdateDisplay();
            }
        }


        /// <summary>
        /// Delete Territory Address
        /// </summary>       
        public ICommand DeleteTerritoryAddresses
        {
            get
            {
                return new RelayCommand(DeleteTerritoryAddressesExecute, CanDeleteTerritoryAddressesExecute);
            }
        }
        /// <summary>
        /// Uses the same guard as moving: selected territory and address, loaded data and Edit
        /// access.
        /// </summary>
        private bool CanDeleteTerritoryAddressesExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                   && SelectedTerritoryAddress is not null
                   && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                   && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Deletes all checked addresses of the selected territory together with their apartments,
        /// after the optional assigned-territory warning and a second, stronger confirmation.
        /// </summary>
        void DeleteTerritoryAddressesExecute()
        {
            if (JWSchedulerDataObject.CongregationApp.AppShowTerritories)
            {
                // signed out check
                if (SelectedTerritoryDateAssigned is not null)
                {
                    var view = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningTerritoryCurrentlyAssignedWarning, JWSchedulerDataObject.ProgramUI.AreYouSure) { Owner = Application.Current.MainWindow, DataContext = this };
                    if ((bool)!view.ShowDialog())
                    {
                        return;
                    }
                }
            }

            // get this
            var SelectedTerritoryAddresses = JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID && x.IsSelected).ToList();

            // are you absolutely sure
            var viewAreSure = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData + Environment.NewLine + SelectedTerritoryAddresses.Count().ToString() + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.TerritoryAddresses, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };
            // The confirmation text includes the count, for example 3 checked addresses gives the
            // delete warning, a new line, then "3", the space character and the addresses label.
            if ((bool)viewAreSure.ShowDialog())
            {
                // delete apartments associated
                foreach (var address in SelectedTerritoryAddresses)
                {
                    // Each address's apartments are deleted before the address itself, and the
                    // query is snapshotted with ToList so the loop walks a fixed list while items
                    // are deleted.
                    foreach (var apartmentNumber in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == address.ID).ToList())
                    {
                        JWSchedulerDataObject.DeleteTerritoryAddressApartment(apartmentNumber.ID, false);
                    }
                    // The address is removed only after all of its apartments have been removed.
                    JWSchedulerDataObject.DeleteTerritoryAddress(address.ID, false);
                }

                // update map
                AddAddressesToMap?.Invoke();

                // The selection is cleared because the selected address may be one of those just
                // deleted.
                SelectedTerritoryAddress = null;
                UpdateDisplay();
            }
        }


        /// <summary>
        /// Clear Address Cordinates
        /// </summary>       
        public ICommand ClearAddressCoordinates
        {
            get
            {
                return new RelayCommand(ClearAddressCoordinatesExecute, CanClearAddressCoordinatesExecute);
            }
        }
        /// <summary>
        /// Unlike most predicates here, this one checks no access level or program status: a
        /// selected address that has coordinates is enough.
        /// </summary>
        private bool CanClearAddressCoordinatesExecute()
        {
            bool Results = false;

            if (SelectedTerritoryAddress is not null
                    && SelectedTerritoryAddress.HasCoordinates)
            {
                Results = true;
            }

            return Results;
        }
        /// <summary>
        /// Asks for plain confirmation and then resets both coordinates of the selected address.
        /// </summary>
        void ClearAddressCoordinatesExecute()
        {
            var view = new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this };
            if ((bool)view.ShowDialog())
            {
                // Both values are set to their type's default in one chained assignment; the map
                // is not refreshed here.
                SelectedTerritoryAddress.Latitude = SelectedTerritoryAddress.Longitude = default;
            }
        }


        /// <summary>
        /// Create New Address Apartment
        /// </summary>       
        public ICommand NewTerritoryAddressApartment
        {
            get
            {
                return new RelayCommand(NewTerritoryAddressApartmentExecute, CanNewTerritoryAddressApartmentExecute);
            }
        }
        /// <summary>
        /// Same guard as the other creation commands; the apartment limit is checked later, inside
        /// the execute method.
        /// </summary>
        private bool CanNewTerritoryAddressApartmentExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                    && SelectedTerritoryAddress is not null
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Creates one apartment with the placeholder number "0" under the selected address and
        /// saves it straight into the shared data.
        /// </summary>
        public void NewTerritoryAddressApartmentExecute()
        {
            // limit reached
            if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == SelectedTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
            {
                var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit) { Owner = Application.Current.MainWindow, DataContext = this };
                view.ShowDialog();
                return;
            }

            // The new apartment takes its ID from TerritoryAddressesNextID and its TerritoryID
            // from the selected address, so it is counted with that address's territory.
            SelectedTerritoryAddressApartment = new TerritoryAddressApartment()
            {
                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                TerritoryID = SelectedTerritoryAddress.TerritoryID,
                TerritoryAddressID = SelectedTerritoryAddress.ID,
                Number = "0"
            };
            JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(SelectedTerritoryAddressApartment, false, false);
            // Tells bindings that the selected address's apartment list has changed so they read
            // it again.
            RaisePropertyChanged(nameof(SelectedTerritoryAddressApartments));
        }


        /// <summary>
        /// Create Address Apartment(s) by Range
        /// </summary>      
        public ICommand NewTerritoryAddressApartmentRange
        {
            get
            {
                return new RelayCommand(NewTerritoryAddressApartmentRangeExecute, CanNewTerritoryAddressApartmentRangeExecute);
            }
        }
        /// <summary>
        /// Also requires a positive range, so a zero or negative count disables the command.
        /// </summary>
        private bool CanNewTerritoryAddressApartmentRangeExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                    && SelectedTerritoryAddress is not null
                    && SelectedTerritoryAddressApartmentRange > 0
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Creates apartments numbered 1 to the range value under the selected address, skipping
        /// numbers that already exist, and saves each one immediately.
        /// </summary>
        public void NewTerritoryAddressApartmentRangeExecute()
        {
            // The range is capped at 99 before the prompt, and the capped value is written back to
            // the property, so the dialog shows the number that will actually be used.
            if (SelectedTerritoryAddressApartmentRange > 99)
            {
                SelectedTerritoryAddressApartmentRange = 99;
            }

            // are you sure
            var view = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.TerritoryAddApartmentNumberRangeMessage + " " + SelectedTerritoryAddressApartmentRange.ToString(), JWSchedulerDataObject.ProgramUI.AreYouSure, "") { Owner = Application.Current.MainWindow, DataContext = this };

            if ((bool)view.ShowDialog())
            {
                // The limit is checked again on each pass because every added apartment raises the
                // count. When the limit is hit, the loop stops, but apartments added before that
                // point are kept and the list is refreshed.
                for (int index = 1; index <= SelectedTerritoryAddressApartmentRange; index++)
                {
                    //limit reached
                    if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == SelectedTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                    {
                        var viewInformation = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit) { Owner = Application.Current.MainWindow, DataContext = this };
                        viewInformation.ShowDialog();
                        RaisePropertyChanged(nameof(SelectedTerritoryAddressApartments));
                        return;
                    }
                    
                    // add
                    if (!SelectedTerritoryAddressApartments.Any(x => x.Number == index.ToString()))
                    {
                        SelectedTerritoryAddressApartment = new TerritoryAddressApartment()
                        {
                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                            TerritoryID = SelectedTerritoryAddress.TerritoryID,
                            TerritoryAddressID = SelectedTerritoryAddress.ID,
                            Number = index.ToString()
                        };
                        // Each apartment is saved as soon as it is built;
                        // SelectedTerritoryAddressApartment ends up as the last one created.
                        JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(SelectedTerritoryAddressApartment, false, false);
                    }
                }
                // A single change notification after the loop refreshes the apartment list once,
                // rather than once per apartment.
                RaisePropertyChanged(nameof(SelectedTerritoryAddressApartments));
            }
        }


        /// <summary>
        /// Delete Address Apartment
        /// </summary>        
        public ICommand DeleteTerritoryAddressApartment
        {
            get
            {
                return new RelayCommand(DeleteTerritoryAddressApartmentExecute, CanDeleteTerritoryAddressApartmentExecute);
            }
        }
        /// <summary>
        /// Requires a selected apartment, but the execute method deletes the checked apartments of
        /// the selected address rather than only the selected one.
        /// </summary>
        private bool CanDeleteTerritoryAddressApartmentExecute()
        {
            bool Results = false;

            if (SelectedTerritoryAddress is not null
                    && SelectedTerritoryAddressApartment is not null
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        void DeleteTerritoryAddressApartmentExecute()
        {
            var viewAreSure = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };
            if ((bool)viewAreSure.ShowDialog())
            {
                // Only apartments of the selected address that are marked IsSelected are deleted.
                // The query is snapshotted with ToList before any deletion.
                foreach (var item in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == SelectedTerritoryAddress.ID && x.IsSelected).ToList())
                {
                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(item.ID, false);
                }
                RaisePropertyChanged(nameof(SelectedTerritoryAddressApartments));
            }
        }

        
        /// <summary>
        /// New Apartment To Add
        /// </summary>        
        public ICommand NewTerritoryAddressApartmentToAdd
        {
            get
            {
                return new RelayCommand(NewTerritoryAddressApartmentToAddExecute, CanNewTerritoryAddressApartmentToAddExecute);
            }
        }

        /// <summary>
        /// Same guard as direct creation, but the execute method only adds the apartment to the
        /// pending TerritoryAddressApartmentsToAdd list.
        /// </summary>
        private bool CanNewTerritoryAddressApartmentToAddExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                    && SelectedTerritoryAddress is not null
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Adds one apartment with the placeholder number "0" to the pending list without saving it
        /// to the shared data.
        /// </summary>
        public void NewTerritoryAddressApartmentToAddExecute()
        {
            // limit reached
            if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == SelectedTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
            {
                var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit) { Owner = Application.Current.MainWindow, DataContext = this };
                view.ShowDialog();
                return;
            }

            SelectedTerritoryAddressApartment = new TerritoryAddressApartment()
            {
                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                TerritoryID = SelectedTerritoryAddress.TerritoryID,
                TerritoryAddressID = SelectedTerritoryAddress.ID,
                Number = "0"
            };
            // The new apartment goes into the pending collection, and the notification below makes
            // bindings read that collection again.
            TerritoryAddressApartmentsToAdd.Add(SelectedTerritoryAddressApartment);
            RaisePropertyChanged(nameof(TerritoryAddressApartmentsToAdd));
        }


        /// <summary>
        /// Create Range Apartment(s) To Add
        /// </summary>
        public ICommand NewTerritoryAddressApartmentRangeToAdd
        {
            get
            {
                return new RelayCommand(NewTerritoryAddressApartmentRangeToAddExecute, CanNewTerritoryAddressApartmentRangeToAddExecute);
            }
        }

        /// <summary>
        /// Requires a positive range, like the direct range command.
        /// </summary>
        private bool CanNewTerritoryAddressApartmentRangeToAddExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                    && SelectedTerritoryAddress is not null
                    && SelectedTerritoryAddressApartmentRange > 0
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Fills the pending list with apartments numbered 1 to the range value (at most 99),
        /// asking for confirmation first with a small warning dialog.
        /// </summary>
        public void NewTerritoryAddressApartmentRangeToAddExecute()
        {
            if (SelectedTerritoryAddressApartmentRange > 99)
            {
                SelectedTerritoryAddressApartmentRange = 99;
            }

            // are you sure
            var view = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.TerritoryAddApartmentNumberRangeMessage + " " + SelectedTerritoryAddressApartmentRange.ToString(), JWSchedulerDataObject.ProgramUI.AreYouSure) { Owner = Application.Current.MainWindow, DataContext = this };

            if ((bool)view.ShowDialog())
            {
                // The limit test inside the loop counts only saved items, and pending additions do
                // not change those counts, so within this loop it gives the same answer on every
                // pass.
                for (int index = 1; index <= SelectedTerritoryAddressApartmentRange; index++)
                {
                    //limit reached
                    if (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == SelectedTerritory.ID) + JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
                    {
                        var viewInformation = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit) { Owner = Application.Current.MainWindow, DataContext = this };
                        viewInformation.ShowDialog();
                        RaisePropertyChanged(nameof(TerritoryAddressApartmentsToAdd));
                        return;
                    }

                    // add
                    if (!SelectedTerritoryAddressApartments.Any(x => x.Number == index.ToString()))
                    {
                        SelectedTerritoryAddressApartment = new TerritoryAddressApartment()
                        {
                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                            TerritoryID = SelectedTerritoryAddress.TerritoryID,
                            TerritoryAddressID = SelectedTerritoryAddress.ID,
                            Number = index.ToString()
                        };
                        TerritoryAddressApartmentsToAdd.Add(SelectedTerritoryAddressApartment);
                    }
                }
                RaisePropertyChanged(nameof(TerritoryAddressApartmentsToAdd));
            }
        }


        /// <summary>
        /// Delete Apartment(s) To Add
        /// </summary>        
        public ICommand DeleteTerritoryAddressApartmentToAdd
        {
            get
            {
                return new RelayCommand(DeleteTerritoryAddressApartmentToAddExecute, CanDeleteTerritoryAddressApartmentToAddExecute);
            }
        }
        /// <summary>
        /// Requires a selected address and apartment, loaded data and Edit access, although the
        /// execute method works only on the pending list.
        /// </summary>
        private bool CanDeleteTerritoryAddressApartmentToAddExecute()
        {
            bool Results = false;

            if (SelectedTerritoryAddress is not null
                    && SelectedTerritoryAddressApartment is not null
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
        /// <summary>
        /// Removes the checked apartments from the pending list only; nothing saved in the shared
        /// data is deleted.
        /// </summary>
        void DeleteTerritoryAddressApartmentToAddExecute()
        {
            var viewAreSure = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure) { Owner = Application.Current.MainWindow, DataContext = this };
            if ((bool)viewAreSure.ShowDialog())
            {
                // The checked items are copied with ToList so that removing them from
                // TerritoryAddressApartmentsToAdd does not change the sequence being iterated.
                foreach (var item in TerritoryAddressApartmentsToAdd.Where(x => x.IsSelected).ToList())
                {
                    TerritoryAddressApartmentsToAdd.Remove(item);
                }
                RaisePropertyChanged(nameof(TerritoryAddressApartmentsToAdd));
            }
        }


        /// <summary>
        /// Clear Notes
        /// </summary>
        public ICommand ClearNotesFromPublisher
        {
            get
            {
                // Created without a can-execute predicate, so the command stays enabled and the
                // method checks for a null selection itself; the three notes commands below work
                // the same way.
                return new RelayCommand(ClearNotesFromPublisherExecute);
            }
        }
        private void ClearNotesFromPublisherExecute()
        {
            if (SelectedTerritoryAddress is not null)
            {
                // Sets the publisher notes to an empty string rather than null.
                SelectedTerritoryAddress.NotesFromPublisher = "";
            }
        }


        /// <summary>
        /// Clear Apartment Notes
        /// </summary>
        public ICommand ClearApartmentNotesFromPublisher
        {
            get
            {
                return new RelayCommand(ClearApartmentNotesFromPublisherExecute);
            }
        }
        private void ClearApartmentNotesFromPublisherExecute()
        {
            if (SelectedTerritoryAddressApartment is not null)
            {
                SelectedTerritoryAddressApartment.NotesFromPublisher = "";
            }
        }


        /// <summary>
        /// Copy Notes
        /// </summary>
        public ICommand CopyNotesFromPublisherToNotes
        {
            get
            {
                return new RelayCommand(CopyNotesFromPublisherToNotesExecute);
            }
        }
        /// <summary>
        /// Moves the publisher notes into Notes, replacing whatever Notes held, and then clears the
        /// publisher notes.
        /// </summary>
        private void CopyNotesFromPublisherToNotesExecute()
        {
            if (SelectedTerritoryAddress is not null)
            {
                // Notes must be assigned before NotesFromPublisher is cleared; reversing the two
                // lines would copy an empty string.
                SelectedTerritoryAddress.Notes = SelectedTerritoryAddress.NotesFromPublisher;
                SelectedTerritoryAddress.NotesFromPublisher = "";
            }
        }


        /// <summary>
        /// Copy Apartment Notes
        /// </summary>
        public ICommand CopyNotesApartmentFromPublisherToNotes
        {
            get
            {
                return new RelayCommand(CopyNotesApartmentFromPublisherToNotesExecute);
            }
        }
        /// <summary>
        /// Does the same copy-then-clear for the selected apartment, again replacing its existing
        /// Notes.
        /// </summary>
        private void CopyNotesApartmentFromPublisherToNotesExecute()
        {
            if (SelectedTerritoryAddressApartment is not null)
            {
                SelectedTerritoryAddressApartment.Notes = SelectedTerritoryAddressApartment.NotesFromPublisher;
                SelectedTerritoryAddressApartment.NotesFromPublisher = "";
            }
        }


        /// <summary>
        /// Export Address Types
        /// </summary>      
        public ICommand ExportSelectedAddressTypesToCSV
        {
            get
            {
                return new RelayCommand(ExportSelectedAddressTypesToCSVExecute, CanExportSelectedAddressTypesToCSVExecute);
            }
        }
        /// <summary>
        /// Needs only a selected territory, loaded data and Edit access; no address has to be
        /// selected.
        /// </summary>
        private bool CanExportSelectedAddressTypesToCSVExecute()
        {
            bool Results = false;

            if (SelectedTerritory is not null
                    && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unloaded
                    && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit)
            {
                Results = true;
            }
            return Results;
        }
    }
}
