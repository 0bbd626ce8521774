/*
 * Provides the territory screen's commands for managing categories, areas, territories,
 * boundaries, map labels and addresses. Most commands pair an execute method with a can-execute
 * predicate that rejects free-trial status and anything short of edit access to territories, and
 * many also need a current selection. Dialogs open modally, owned by the main window, with this
 * view model as their DataContext, so they read and write the same selection properties that the
 * execute methods then save through JWSchedulerDataObject. Map changes go out through optional
 * callbacks such as DeleteSelectedTerritoryBoundary or FindCoordinatesByAddress, followed by
 * UpdateDisplay and, where the territory list changes, SetTerritoriesListFiltered.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JW_Scheduler.UI_Objects;
using System.Windows;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    partial class TerritoriesViewModel : ObservableObject
    {
        #region Properties/Accessors        

        #region Buttons
        
        public ICommand OpenTerritoryCategories
        {
            // Each read of the property builds a new RelayCommand, so the command keeps no state
            // between reads; the same is true of every command property below.
            get => new RelayCommand(OpenTerritoryCategoriesExecute);
        }

        void OpenTerritoryCategoriesExecute()
        {
            // Copying the current category into the edit slot makes the dialog open on it. If no
            // category is selected, the edit slot keeps whatever it held before.
            if (SelectedTerritoryCategory != null)
            {
                SelectedEditTerritoryCategory = SelectedTerritoryCategory;
            }

            TerritoriesTypesView territoriesTypesView = new TerritoriesTypesView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            // ShowDialog blocks until the dialog closes, so the reset and refresh below run only
            // after editing is finished.
            territoriesTypesView.ShowDialog();

            // Selecting index 0 moves the selection back to the first category once the dialog has
            // closed, and the callback then lets the map rebuild its category layers.
            SelectedTerritoryCategoryIndex = 0;
            RefreshTerritoryCategoryLayers?.Invoke();
        }

        public ICommand NewTerritoryCategory
        {
            get => new RelayCommand(NewTerritoryCategoryExecute, CanNewTerritoryCategoryExecute);
        }

        bool CanNewTerritoryCategoryExecute()
        {
            // Same gate as most commands here: no free trial, and edit access to territories.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void NewTerritoryCategoryExecute()
        {
            // Clears any territory multi-selection before a new category is created.
            foreach (Territory invertedSelection in JWSchedulerDataObject.TerritoriesList.Where(x => x.IsSelected))
            {
                invertedSelection.IsSelected = false;
            }

            // The placeholder name wraps the localized Name text in angle brackets, so a Name text
            // of "Name" gives "<Name>".
            SelectedEditTerritoryCategory = new TerritoryCategory()
            {
                ID = JWSchedulerDataObject.TerritoryCategoriesNextID(),
                Name = $"<{JWSchedulerDataObject.ProgramUI.Name}>",
            };
            // The new category is stored straight away, before the user edits it, so it already
            // exists even if the dialog edit is abandoned.
            JWSchedulerDataObject.AddUpdateTerritoryCategory(SelectedEditTerritoryCategory, false);
        }

        public ICommand DeleteTerritoryCategory
        {
            get => new RelayCommand(DeleteTerritoryCategoryExecute, CanDeleteTerritoryCategoryExecute);
        }

        bool CanDeleteTerritoryCategoryExecute()
        {
            // ID > 0 keeps the command disabled for an entry whose ID is zero or less, and 0 is
            // the value that territories fall back to when their category is deleted.
            return SelectedEditTerritoryCategory != null &&
                   SelectedEditTerritoryCategory.ID > 0 &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void DeleteTerritoryCategoryExecute()
        {
            CustomWarningSmallView warningDialog = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = warningDialog.ShowDialog();
            // Only an explicit confirmation counts; closing the dialog returns false or null and
            // deletes nothing.
            if (warningResult == true)
            {
                // Territories in the category are moved to category 0 before the category itself
                // is deleted, so none of them keeps an ID that no longer exists. ToList takes a
                // snapshot before the loop changes the field the filter tests.
                foreach (Territory setCategoryToNone in JWSchedulerDataObject.TerritoriesList.Where(x => x.CategoryID == SelectedEditTerritoryCategory.ID).ToList())
                {
                    setCategoryToNone.CategoryID = 0;
                }
                JWSchedulerDataObject.DeleteTerritoryCategory(SelectedEditTerritoryCategory.ID);
            }
        }

        public ICommand OpenTerritoryAreas
        {
            get => new RelayCommand(OpenTerritoryAreasExecute);
        }

        void OpenTerritoryAreasExecute()
        {
            TerritoriesAreasView territoriesAreasView = new TerritoriesAreasView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            territoriesAreasView.ShowDialog();
        }

        public ICommand ClearTerritoryArea
        {
            get => new RelayCommand(ClearTerritoryAreasExecute, CanClearTerritoryAreasExecute);
        }

        bool CanClearTerritoryAreasExecute()
        {
            // Needs only a selected territory, because the action clears that territory's area
            // link.
            return SelectedTerritory != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void ClearTerritoryAreasExecute()
        {
            CustomAreYouSure areYouSure = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = areYouSure.ShowDialog();
            if (warningResult == true)
            {
                // 0 is the same "no area" value that DeleteTerritoryAreaExecute assigns.
                SelectedTerritory.AreaID = 0;
                UpdateDisplay();
            }
        }

        public ICommand NewTerritoryArea
        {
            get => new RelayCommand(NewTerritoryAreaExecute, CanNewTerritoryAreaExecute);
        }

        bool CanNewTerritoryAreaExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void NewTerritoryAreaExecute()
        {
            SelectedEditTerritoryArea = new TerritoryArea()
            {
                ID = JWSchedulerDataObject.TerritoryAreasNextID(),
                Name = $"<{JWSchedulerDataObject.ProgramUI.Name}>",
            };
            // As with categories, the new area is saved at once under the next free ID and a
            // bracketed placeholder name.
            JWSchedulerDataObject.AddUpdateTerritoryArea(SelectedEditTerritoryArea, false);
        }

        public ICommand DeleteTerritoryArea
        {
            get => new RelayCommand(DeleteTerritoryAreaExecute, CanDeleteTerritoryAreaExecute);
        }

        bool CanDeleteTerritoryAreaExecute()
        {
            // The ID > 0 test matches the category case, so an entry with ID 0 cannot be deleted.
            return SelectedEditTerritoryArea != null &&
                   SelectedEditTerritoryArea.ID > 0 &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void DeleteTerritoryAreaExecute()
        {
            CustomWarningSmallView warningDialog = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = warningDialog.ShowDialog();
            if (warningResult == true)
            {
                // Unlinks every territory from the area first, so that none refers to a deleted
                // area ID.
                foreach (Territory setAreaToNone in JWSchedulerDataObject.TerritoriesList.Where(x => x.AreaID == SelectedEditTerritoryArea.ID).ToList())
                {
                    setAreaToNone.AreaID = 0;
                }
                JWSchedulerDataObject.DeleteTerritoryArea(SelectedEditTerritoryArea.ID);
            }
        }

        public ICommand NewTerritory
        {
            get => new RelayCommand(NewTerritoryExecute, CanNewTerritoryExecute);
        }

        bool CanNewTerritoryExecute()
        {
            // A selected category is required because NewTerritoryExecute reads its ID.
            return SelectedTerritoryCategory != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void NewTerritoryExecute()
        {
            // Territory caps depend on the program status: 100 for Individual and
            // CongregationBronze, 500 for CongregationSilver, and 1000 otherwise.
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual ||
                JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze)
            {
                // With 100 territories already present, Count >= 100 is true, the dialog explains
                // the cap, and nothing is created.
                if (JWSchedulerDataObject.TerritoriesList.Count >= 100)
                {
                    CustomMessageInformationSmallView maxTerritoriesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded100Territories)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };
                    maxTerritoriesInfoDialog.ShowDialog();
                    return;
                }
            }

            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
            {
                if (JWSchedulerDataObject.TerritoriesList.Count >= 500)
                {
                    CustomMessageInformationSmallView maxTerritoriesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded500Territories)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };
                    maxTerritoriesInfoDialog.ShowDialog();
                    return;
                }
            }
            else
            {
                // This else branch also runs for Individual and Bronze, but those statuses have
                // already returned at 100, so the 1000 test never fires for them.
                if (JWSchedulerDataObject.TerritoriesList.Count >= 1000)
                {
                    CustomMessageInformationSmallView maxTerritoriesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureExceeded1000Territories)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };
                    maxTerritoriesInfoDialog.ShowDialog();
                    return;
                }
            }

            // The snapshot lets IsSelected be cleared without changing the query while the loop
            // runs, so that only the new territory ends up selected.
            foreach (Territory invertedSelection in JWSchedulerDataObject.TerritoriesList.Where(x => x.IsSelected).ToList())
            {
                invertedSelection.IsSelected = false;
            }

            int editCategoryID = 0;
            // A category ID of 0 or less becomes 0, so a territory is never given a negative
            // category ID.
            if (SelectedTerritoryCategory.ID > 0)
            {
                editCategoryID = SelectedTerritoryCategory.ID;
            }
            SelectedTerritory = new Territory()
            {
                ID = JWSchedulerDataObject.TerritoriesNextID(),
                CategoryID = editCategoryID,
            };
            // The territory is saved before UpdateDisplay and the list refilter, so both of them
            // see it.
            JWSchedulerDataObject.AddUpdateTerritory(SelectedTerritory, false);

            UpdateDisplay();
            SetTerritoriesListFiltered();
        }

        public ICommand DeleteTerritories
        {
            get => new RelayCommand(DeleteTerritoriesExecute, CanDeleteTerritoriesExecute);
        }

        bool CanDeleteTerritoriesExecute()
        {
            // Only SelectedTerritory is checked; the set actually deleted is every territory
            // flagged IsSelected.
            return SelectedTerritory != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void DeleteTerritoriesExecute()
        {
            List<Territory> territoriesToDelete = JWSchedulerDataObject.TerritoriesList.Where(s => s.IsSelected).ToList();

            // A batch larger than 50 is refused outright, with no partial delete. Exactly 50 is
            // still allowed.
            if(territoriesToDelete.Count() > 50)
            {
                CustomWarningInformationView warningDialog = new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.OnlyDelete50Territories)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                };
                warningDialog.ShowDialog();
                return;
            }

            // The warning appends the count on a new line, for example the delete warning, then
            // "3", a space character and the localized "Territories" word.
            CustomWarningSmallView warningDialog1 = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData + System.Environment.NewLine + territoriesToDelete.Count().ToString() + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Territories, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = warningDialog1.ShowDialog();
            if (warningResult == true)
            {
                //Delete Territory
                foreach (Territory territory in territoriesToDelete)
                {
                    // Each territory is deleted by its ID, one call per territory.
                    JWSchedulerDataObject.DeleteTerritory(territory.ID);
                }

                // After the data is deleted, the callback removes the drawn boundary from the map.
                DeleteSelectedTerritoryBoundary?.Invoke();

                // The selection is cleared because the selected territory may be among those just
                // deleted.
                SelectedTerritory = null;
                UpdateDisplay();
                SetTerritoriesListFiltered();
            }
        }

        public ICommand DeleteTerritoryBoundary
        {
            get => new RelayCommand(DeleteTerritoryBoundaryExecute, CanDeleteTerritoryBoundaryExecute);
        }

        bool CanDeleteTerritoryBoundaryExecute()
        {
            // A boundary exists when either MapPolygon or GeoJson is non-blank. The command is
            // also blocked while map functions are running.
            return (SelectedTerritory != null) &&
                   (!IsPerformingMapFunctions) &&
                   (!string.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon) || 
                    !string.IsNullOrWhiteSpace(SelectedTerritory.GeoJson)) && 
                      JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                      JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void DeleteTerritoryBoundaryExecute()
        {
            CustomWarningSmallView warningDialog = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = warningDialog.ShowDialog();
            if (warningResult == true)
            {
                // Coordinates of this territory's addresses are cleared along with the boundary.
                foreach (TerritoryAddress address in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID).ToList())
                {
                    address.Latitude = null;
                    address.Longitude = null;
                }

                // Both boundary representations are emptied, so the can-execute test that checks
                // either one becomes false.
                SelectedTerritory.MapPolygon = "";
                SelectedTerritory.GeoJson = "";

                DeleteSelectedTerritoryBoundary?.Invoke();

                UpdateDisplay();
            }
        }

        public ICommand AddEditLabels
        {
            get => new RelayCommand(AddEditLabelsExecute, CanAddEditLabelsExecute);
        }

        bool CanAddEditLabelsExecute()
        {
            return (SelectedTerritory != null) && 
                   (!string.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon) ||
                    !string.IsNullOrWhiteSpace(SelectedTerritory.GeoJson)) &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void AddEditLabelsExecute()
        {
            // Toggles the label-editing mode, so the same command switches it on and off.
            IsAddingEditingLabels = !IsAddingEditingLabels;
        }

        public ICommand MoveLabels
        {
            get => new RelayCommand(MoveLabelsExecute, CanMoveLabelsExecute);
        }

        bool CanMoveLabelsExecute()
        {
            return (SelectedTerritory != null) &&
                   (!string.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon) ||
                    !string.IsNullOrWhiteSpace(SelectedTerritory.GeoJson)) &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void MoveLabelsExecute()
        {
            // The callback runs before the flag flips, so it sees the old value of IsMovingLabels.
            MoveLabelsAction?.Invoke();

            IsMovingLabels = !IsMovingLabels;
        }

        public ICommand RemoveAllLabels
        {
            get => new RelayCommand(RemoveAllLabelsExecute, CanRemoveAllLabelsExecute);
        }

        bool CanRemoveAllLabelsExecute()
        {
            return SelectedTerritory != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        void RemoveAllLabelsExecute()
        {
            CustomWarningSmallView warningDialog = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };
            bool? warningResult = warningDialog.ShowDialog();
            if (warningResult == true)
            {
                // The snapshot avoids changing TerritoryLabelsList while it is being enumerated,
                // because each delete removes an item.
                foreach (TerritoryLabel label in JWSchedulerDataObject.TerritoryLabelsList.Where(x => x.TerritoryID == SelectedTerritory.ID).ToList())
                {
                    JWSchedulerDataObject.DeleteTerritoryLabel(label.ID);
                }

                // Redraws the labels on the map after the deletions.
                AddLabelsToMap?.Invoke();

                UpdateDisplay();
            }
        }

        public ICommand MapRightClick
        {
            get => new RelayCommand(RightClickExecute);
        }

        void RightClickExecute()
        {
            if (SelectedTerritory != null)
            {
                // The spinner is skipped while a shape or an address marker is being drawn or
                // edited.
                if (!IsDrawingShape &&
                    !IsEditingShape &&
                    !IsEditingAddressMarker)
                {
                    StartMapLoading(5);
                }
            }
        }
        /// <summary>
        /// Shows the map spinner for a fixed time, not until a task finishes. Because there is no
        /// counter, when calls overlap the first delay to end hides the spinner.
        /// </summary>
        public async void StartMapLoading(int timeoutSeconds)
        {
            IsMapLoading = true; // Show the spinner
            // Seconds are converted to milliseconds, so 5 gives a delay of 5000 ms.
            await Task.Delay(timeoutSeconds * 1000);
            IsMapLoading = false; // Hide the spinner
        }

        public ICommand NewTerritoryAddress
        {
            get => new RelayCommand<TerritoryAddress>(NewTerritoryAddressExecute, CanNewTerritoryAddressExecute);
        }

        bool CanNewTerritoryAddressExecute(TerritoryAddress territoryAddress)
        {
            return SelectedTerritory != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// The parameter may carry prefilled address fields and may be null. The method checks
        /// limits, then builds a new address and saves it only if the dialog confirms it.
        /// </summary>
        public void NewTerritoryAddressExecute(TerritoryAddress territoryAddress)
        {
            // The assignment warning applies only when the congregation app shows territories and
            // the territory has an assigned date.
            if(JWSchedulerDataObject.CongregationApp.AppShowTerritories == true)
            {
                if (SelectedTerritoryDateAssigned != null)
                {
                    CustomWarningSmallView warningDialog = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningTerritoryCurrentlyAssignedWarning, JWSchedulerDataObject.ProgramUI.AreYouSure)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };
                    bool? warningResult = warningDialog.ShowDialog();
                    // Anything but an explicit yes, including closing the dialog, cancels the add.
                    if (warningResult != true)
                    {
                        return;
                    }
                }
            }

            // The free-trial cap counts addresses across all territories, not just the selected
            // one.
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
            {
                CustomMessageInformationSmallView maxAddressesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimitFreeTrial)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                };
                maxAddressesInfoDialog.ShowDialog();
                return;
            }

            // Statuses other than CongregationGold are held to the same overall address cap, with
            // a message that points to CongregationGold.
            if(JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold && JWSchedulerDataObject.TerritoryAddressesList.Count >= ProgramConstants.TRIAL_PERIOD_MAX_ADDRESSES)
            {
                CustomMessageInformationSmallView maxAddressesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                };
                maxAddressesInfoDialog.ShowDialog();
                return;
            }

            // The test is strictly greater than, so a territory holding exactly
            // MAX_ADDRESSES_PER_TERRITORY addresses can still take one more.
            if (JWSchedulerDataObject.TerritoryAddressesList.Where(x=>x.TerritoryID == SelectedTerritory.ID).Count() > ProgramConstants.MAX_ADDRESSES_PER_TERRITORY)
            {
                CustomMessageInformationSmallView maxAddressesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressLimit)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                };
                maxAddressesInfoDialog.ShowDialog();
                return;
            }

            // Addresses and apartments of this territory are summed against a combined cap, again
            // with a strictly-greater-than test.
            if ((JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == SelectedTerritory.ID).Count() + JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryID == SelectedTerritory.ID).Count()) > ProgramConstants.MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY)
            {
                CustomMessageInformationSmallView maxAddressesInfoDialog = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryExceedAddressAndApartmentLimit)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this,
                };
                maxAddressesInfoDialog.ShowDialog();
                return;
            }

            // Clears the address multi-selection so that only the new address is current.
            foreach (TerritoryAddress invertedSelection in JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.IsSelected).ToList())
            {
                invertedSelection.IsSelected = false;
            }

            // Phone territories need no boundary and use a separate phone-number dialog.
            if (SelectedTerritory.Type == TerritoryTypes.Phone)
            {
                SelectedTerritoryAddress = new TerritoryAddress()
                {
                    ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                    TerritoryID = SelectedTerritory.ID
                };

                TerritoriesPhoneNumberAddEditView territoriesAddressAddView = new TerritoriesPhoneNumberAddEditView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                territoriesAddressAddView.ShowDialog();

                // The phone address is kept only if a phone number was entered, whatever result
                // the dialog returned.
                if (!String.IsNullOrWhiteSpace(SelectedTerritoryAddress.Phone))
                {
                    JWSchedulerDataObject.AddUpdateTerritoryAddress(SelectedTerritoryAddress, false, false);
                    UpdateDisplay();
                }
                else
                {
                    SelectedTerritoryAddress = null;
                }
                // This path returns before TerritoryAddressApartmentsToAdd is cleared at the end.
                return;
            }

            if (SelectedTerritory.Type == TerritoryTypes.InPerson || SelectedTerritory.Type == TerritoryTypes.Business)
            {
                // In-person and business territories must have a boundary before they can take
                // addresses; other types skip this check.
                if (String.IsNullOrWhiteSpace(SelectedTerritory.MapPolygon) && String.IsNullOrWhiteSpace(SelectedTerritory.GeoJson))
                {
                    // The message is shown through the application dispatcher, so it runs on the
                    // UI thread.
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        CustomMessageInformationSmallView territoryBoundaryMissing = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.TerritoryFirstAddTerritoryBoundary)
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this,
                        };
                        territoryBoundaryMissing.ShowDialog();
                    });
                    return;
                }
            }

            SelectedTerritoryAddress = new TerritoryAddress()
            {
                ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                TerritoryID = SelectedTerritory.ID,
            };

            // Hides any spinner, such as the one started by a map right-click, before the dialog
            // opens.
            IsMapLoading = false;

            // Copies the prefilled fields, including coordinates, so the dialog opens already
            // filled in.
            if (territoryAddress != null)
            {
                SelectedTerritoryAddress.Number = territoryAddress.Number;
                SelectedTerritoryAddress.Street = territoryAddress.Street;
                SelectedTerritoryAddress.Suburb = territoryAddress.Suburb;
                SelectedTerritoryAddress.State = territoryAddress.State;
                SelectedTerritoryAddress.PostalCode = territoryAddress.PostalCode;
                SelectedTerritoryAddress.Name = territoryAddress.Name;
                SelectedTerritoryAddress.Phone = territoryAddress.Phone;
                SelectedTerritoryAddress.Latitude = territoryAddress.Latitude;
                SelectedTerritoryAddress.Longitude = territoryAddress.Longitude;
            }

            TerritoriesAddressAddView territoriesAddressView = new TerritoriesAddressAddView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };
            bool? dialogResult = territoriesAddressView.ShowDialog();
            if (dialogResult == true)
            {
                // The address is saved before its staged apartments.
                JWSchedulerDataObject.AddUpdateTerritoryAddress(SelectedTerritoryAddress, false, false);

                // Save Apartments
                foreach (TerritoryAddressApartment territoryAddressApartment in TerritoryAddressApartmentsToAdd)
                {
                    // Apartments gathered while the dialog was open are saved only once the
                    // address is confirmed.
                    JWSchedulerDataObject.AddUpdateTerritoryAddressApartment(territoryAddressApartment, false, false);
                }

                UpdateDisplay();
            }
            else
            {
                // On cancel, the unsaved address is dropped from the selection.
                SelectedTerritoryAddress = null;
            }

            // Empties the staging list on both outcomes, so apartments do not carry over into the
            // next add.
            TerritoryAddressApartmentsToAdd.Clear();
        }

        public ICommand LocateTerritoryAddress
        {
            get => new RelayCommand(LocateTerritoryAddressExecute, CanLocateTerritoryAddressExecute);
        }

        bool CanLocateTerritoryAddressExecute()
        {
            // Enabled only for a selected address that lacks coordinates and has non-blank
            // LogAddress text.
            return SelectedTerritory != null &&
                   SelectedTerritoryAddress != null &&
                   !SelectedTerritoryAddress.HasCoordinates &&
                   !string.IsNullOrWhiteSpace(SelectedTerritoryAddress.LogAddress) &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Looks up coordinates for several selected addresses after a confirmation, or for the
        /// current address alone.
        /// </summary>
        async void LocateTerritoryAddressExecute()
        {
            // Find Coordinates for the selected addresses
            List<TerritoryAddress> addressesToFindCoordinates = TerritoryAddressesFiltered.Where(x => x.IsSelected && !x.HasCoordinates).ToList();
            // Only more than one pending address triggers the batch path; zero or one falls
            // through to the single-address branch.
            if (addressesToFindCoordinates.Count > 1)
            {
                CustomQuestionMediumView warningDialog = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.TerritoryLocateMultipleAddressesMessage, JWSchedulerDataObject.ProgramUI.AreYouSure, "")
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                bool? dialogResult = warningDialog.ShowDialog();
                if (dialogResult == true)
                {
                    if (addressesToFindCoordinates.Count > 0)
                    {
                        // The spinner time is the address count plus 5 seconds. For 4 addresses
                        // that gives 9 seconds, while the loop itself takes about 4 × 1.5 = 6
                        // seconds.
                        StartMapLoading(addressesToFindCoordinates.Count + 5);
                        foreach (TerritoryAddress territoryAddress in addressesToFindCoordinates)
                        {
                            // true marks this as a batch lookup; the single-address branch passes
                            // false.
                            FindCoordinatesByAddress?.Invoke(territoryAddress, true);
                            // The 1.5 s pause spaces out lookups, and the await keeps the UI
                            // responsive between them.
                            await Task.Delay(1500);
                            // Each address becomes current after its lookup, so the last one
                            // processed stays selected.
                            SelectedTerritoryAddress = territoryAddress;
                        }
                    }
                }
            }
            else
            {
                if (SelectedTerritoryAddress != null)
                {
                    // The reference is captured locally, so the lookup targets the address that
                    // was current at this moment.
                    TerritoryAddress territoryAddress = SelectedTerritoryAddress;
                    StartMapLoading(3);
                    FindCoordinatesByAddress?.Invoke(territoryAddress, false);
                }
            }
        }

        public ICommand EditTerritoryAddress
        {
            get => new RelayCommand(EditTerritoryAddressExecute, CanEditTerritoryAddressExecute);
        }

        bool CanEditTerritoryAddressExecute()
        {
            // Editing needs only a selected address, not a selected territory.
            return SelectedTerritoryAddress != null &&
                   JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial &&
                   JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }
        #endregion
        #endregion
    }
}
