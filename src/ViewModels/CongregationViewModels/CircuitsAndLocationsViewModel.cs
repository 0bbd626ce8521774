/*
 * Backs a WPF screen that edits circuits and field service locations held in a shared
 * JWSchedulerDataObject, switching between the two lists by a type index. The selected circuit,
 * location and neighbouring congregation are kept as properties whose setters raise change
 * notifications for the flags derived from them, so the view re-reads permissions, button
 * visibility and the filtered congregation list. Commands create or delete items through the data
 * object and ask for confirmation in modal dialogs owned by the main window before deleting or
 * unlocking. Circuit editing is guarded by a lock that only matters while public speaker sharing
 * is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public class CircuitsAndLocationsViewModel : ObservableObject
    {
        #region Properties

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        #region CircuitID
        /// <summary>
        /// Index of the chosen list type; it is cast directly to CircuitsLocationsAreasTypes, so it
        /// must match that enum's numeric values.
        /// </summary>
        private int _selectedTypeIndex;
        public int SelectedTypeIndex
        {
            get
            {
                return _selectedTypeIndex;
            }

            set
            {
                if(_selectedTypeIndex != value)
                {
                    _selectedTypeIndex = value;
                    RaisePropertyChanged("SelectedTypeIndex");
                    // The enum view of the index is derived from it, so it is raised as well.
                    RaisePropertyChanged("SelectedCircuitsLocationsAreas");

                    // Switching the list type drops both selections, so a circuit or location
                    // chosen under the old type does not stay active.
                    ClearSelections();
                }
            }
        }

        /// <summary>
        /// Helper variable to implement radio buttons.
        /// </summary>
        public CircuitsLocationsAreasTypes SelectedCircuitsLocationsAreas => (CircuitsLocationsAreasTypes)SelectedTypeIndex;

        private void ClearSelections()
        {
            SelectedCircuit = null;
            SelectedLocation = null;
        }

        private FieldServiceLocation _selectedLocation;
        public FieldServiceLocation SelectedLocation
        {
            get
            {
                return _selectedLocation;
            }

            set
            {
                if (_selectedLocation != value)
                {
                    _selectedLocation = value;
                    RaisePropertyChanged(nameof(SelectedLocation));
                    RaisePropertyChanged(nameof(IsLocationSelected));
                }
            }
        }

        public bool IsLocationSelected => SelectedLocation != null;

        /// <summary>
        /// Starts locked; CanEditCircuit and CanDeleteCircuit consult it only while public speaker
        /// sharing is enabled.
        /// </summary>
        private bool _circuitLocked = true;

        private Circuit _selectedCircuit;
        public Circuit SelectedCircuit
        {
            get
            {
                return _selectedCircuit;
            }

            set
            {
                if(_selectedCircuit != value)
                {
                    _selectedCircuit = value;
                    RaisePropertyChanged(nameof(SelectedCircuit));

                    // Every list and flag that depends on the selected circuit is re-raised here,
                    // including the filtered congregations.
                    RefreshCircuitInformation();
                }
            }
        }

        /// <summary>
        /// True when the selected circuit's ID equals the congregation's own CircuitID; false with
        /// no selection.
        /// </summary>
        public bool IsMyCircuit
        {
            get
            {
                return SelectedCircuit != null && SelectedCircuit.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID;
            }
            set
            {
                // If the selected circuit is not yet the congregation's own, any assignment makes
                // it so; if it already is, only false clears CircuitID to an empty string.
                // Example: own ID "A", selected "B", set true gives CircuitID "B".
                if (SelectedCircuit != null && SelectedCircuit.ID != JWSchedulerDataObject.CongregationSchedule.CircuitID)
                {
                    JWSchedulerDataObject.CongregationSchedule.CircuitID = SelectedCircuit.ID;
                    RaisePropertyChanged(nameof(IsMyCircuit));
                }
                else if(SelectedCircuit != null && !value)
                {
                    JWSchedulerDataObject.CongregationSchedule.CircuitID = "";
                    RaisePropertyChanged(nameof(IsMyCircuit));
                }
            }
        }

        public bool CircuitLocked
        {
            get
            {
                return _circuitLocked;
            }
            set
            {
                if (_circuitLocked != value)
                {
                    _circuitLocked = value;
                    RaisePropertyChanged(nameof(CircuitLocked));
                    
                    // The edit, delete and lock-button states all read CircuitLocked, so each is
                    // re-raised.
                    RaisePropertyChanged(nameof(CanEditCircuit));
                    RaisePropertyChanged(nameof(CanDeleteCircuit));
                    RaisePropertyChanged(nameof(ShowUnlock));
                    RaisePropertyChanged(nameof(ShowLock));
                }
            }
        }

        #endregion CircuitID

        #region Public Speaker Congregations

        /// <summary>
        /// Rebuilt on every read by filtering PublicSpeakerCongregationsWithSelf to the selected
        /// circuit's ID; an empty list when no circuit is selected, so bindings never get null.
        /// </summary>
        public List<PublicSpeakerCongregation> PublicSpeakerCongregations => SelectedCircuit == null
            ? new List<PublicSpeakerCongregation>()
            : JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.Where(x => x.CircuitID == SelectedCircuit.ID)
                .ToList();

        private PublicSpeakerCongregation _selectedCongregation;
        public PublicSpeakerCongregation SelectedCongregation
        {
            get
            {
                return _selectedCongregation;
            }

            set
            {
                if (_selectedCongregation != value)
                {
                    _selectedCongregation = value;
                    RaisePropertyChanged(nameof(SelectedCongregation));
                    // Both of these are derived from the selected congregation.
                    RaisePropertyChanged(nameof(CanChangeCircuitID));
                    RaisePropertyChanged(nameof(SelectedCircuitID));
                }
            }
        }

        /// <summary>
        /// Property pattern: false for a null circuit, true when its Status is anything other than
        /// NotRequested.
        /// </summary>
        public bool IsSelectedCircuitShared => SelectedCircuit is { Status: not CircuitSharedCongregationStatuses.NotRequested };

        /// <summary>
        /// Requires a selected congregation other than the user's own, a program not in the
        /// ReadOnlyForInvalidator state, and edit access to public talk scheduling.
        /// </summary>
        public bool CanChangeCircuitID => SelectedCongregation != null && SelectedCongregation.ID != JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;

        public string SelectedCircuitID
        {
            get
            {
                // An empty string stands in when nothing is selected, so the binding never
                // receives null.
                return SelectedCongregation == null ? "" : SelectedCongregation.CircuitID;
            }
            set
            {
                if(SelectedCongregation != null && SelectedCongregation.CircuitID != value)
                {
                    // The user's own congregation stores its circuit in CongregationSchedule
                    // rather than on the congregation object; while speaker sharing is enabled the
                    // change is refused with an error dialog instead.
                    if(SelectedCongregation.ID == JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled)
                    {
                        CustomErrorView customErrorViewDialog = new CustomErrorView(JWSchedulerDataObject.ProgramUI.PleaseChangeCircuitInPublicSpeakerSharing) { Owner = Application.Current.MainWindow, DataContext = this };
                        customErrorViewDialog.ShowDialog();
                    }
                    else if (SelectedCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                    {
                        JWSchedulerDataObject.CongregationSchedule.CircuitID = value;
                    }
                    else
                    {
                        SelectedCongregation.CircuitID = value;
                    }

                    // Raised even when the dialog refused the change, so a bound control re-reads
                    // and shows the unchanged value.
                    RaisePropertyChanged(nameof(SelectedCircuitID));
                    // The selection is cleared and the list refreshed because the congregation may
                    // no longer match the selected circuit's filter.
                    SelectedCongregation = null;
                    RefreshCongregations();
                }
            }
        }

        #endregion Public Speaker Congregations

        #region Can Edit, Can Delete, Show Lock, Show Unlock

        /// <summary>
        /// An unselected circuit or the "0000-0000" circuit cannot be edited; otherwise editing
        /// needs the lock off or sharing disabled.
        /// </summary>
        public bool CanEditCircuit => SelectedCircuit != null && SelectedCircuit.ID != "0000-0000" && (CircuitLocked == false || JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled == false);

        /// <summary>
        /// Same as CanEditCircuit, except that a circuit whose Status is NotRequested can be
        /// deleted even while locked under sharing.
        /// </summary>
        public bool CanDeleteCircuit => SelectedCircuit != null && SelectedCircuit.ID != "0000-0000" && (CircuitLocked == false || JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled == false || SelectedCircuit.Status == CircuitSharedCongregationStatuses.NotRequested);

        /// <summary>
        /// The lock and unlock buttons appear only with a selection and sharing enabled, and
        /// CircuitLocked decides which one of the two shows.
        /// </summary>
        public bool ShowUnlock => SelectedCircuit != null && CircuitLocked && JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled;
        public bool ShowLock => SelectedCircuit != null && CircuitLocked == false && JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled;

        #endregion

        #endregion Properties

        public CircuitsAndLocationsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Only the filtered list is re-raised; called after a congregation's circuit changes.
        /// </summary>
        private void RefreshCongregations()
        {
            RaisePropertyChanged(nameof(PublicSpeakerCongregations));
        }

        private void RefreshCircuitInformation()
        {
            RaisePropertyChanged(nameof(PublicSpeakerCongregations));
            RaisePropertyChanged(nameof(IsSelectedCircuitShared));
            RaisePropertyChanged(nameof(IsMyCircuit));
            RaisePropertyChanged(nameof(CanEditCircuit));
            RaisePropertyChanged(nameof(CanDeleteCircuit));
            RaisePropertyChanged(nameof(ShowUnlock));
            RaisePropertyChanged(nameof(ShowLock));
        }

        #region Commands

        #region New Circuit

        /// <summary>
        /// Each read of the property builds a new RelayCommand around the same two handlers.
        /// </summary>
        public ICommand NewCircuit => new RelayCommand(NewCircuitExecute, CanNewCircuitExecute);

        private bool CanNewCircuitExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private void NewCircuitExecute()
        {
            // The new circuit is selected before it is stored, so RefreshCircuitInformation runs
            // for the ID from CircuitNextID; AddUpdateCircuit then receives that same instance.
            SelectedCircuit = new Circuit { ID = JWSchedulerDataObject.CircuitNextID() };
            JWSchedulerDataObject.AddUpdateCircuit(SelectedCircuit);
        }

        #endregion New Circuit

        #region New Location

        public ICommand NewLocation => new RelayCommand(NewLocationExecute, CanNewLocationExecute);

        private bool CanNewLocationExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
        }

        private void NewLocationExecute()
        {
            // A new location gets the ID from FieldServiceLocationsNextID and a placeholder name
            // made of ProgramUI.Name in angle brackets, then is stored.
            SelectedLocation = new FieldServiceLocation { ID = JWSchedulerDataObject.FieldServiceLocationsNextID(), Name = $"<{JWSchedulerDataObject.ProgramUI.Name}>" };
            JWSchedulerDataObject.AddUpdateFieldServiceLocation(SelectedLocation);
        }

        #endregion New Location

        #region Delete Circuit

        public ICommand DeleteCircuit => new RelayCommand(DeleteCircuitExecute, CanDeleteCircuitExecute);

        private bool CanDeleteCircuitExecute()
        {
            // Besides program state and edit access to public talks, a circuit must be selected
            // and must not be "0000-0000".
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit && SelectedCircuit != null && SelectedCircuit.ID != "0000-0000";
        }

        private void DeleteCircuitExecute()
        {
            bool? result = new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true deletes, so closing the
            // dialog any other way keeps the data.
            if (result == true)
            {
                JWSchedulerDataObject.DeleteCircuit(SelectedCircuit.ID);
                // Clearing the selection after deletion re-raises every circuit-dependent flag
                // through the setter.
                SelectedCircuit = null;
            }
        }

        #endregion

        #region Delete Location

        public ICommand DeleteLocation => new RelayCommand(DeleteLocationExecute, CanDeleteLocationExecute);

        private bool CanDeleteLocationExecute()
        {
            // Locations are gated by field service access, not by the public talk access used for
            // circuits.
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.ReadOnlyForInvalidator && JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess == ViewAccessTypes.Edit;
        }

        private void DeleteLocationExecute()
        {
            bool? result = new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            if (result == true)
            {
                JWSchedulerDataObject.DeleteFieldServiceLocation(SelectedLocation.ID);
                SelectedLocation = null;
            }
        }

        #endregion

        #region Unlock or Lock Edit Circuit

        public ICommand UnlockEditCircuit => new RelayCommand(UnlockEditCircuitExecute);

        private void UnlockEditCircuitExecute()
        {
            // Unlocking asks for confirmation with the sharing warning; any result other than true
            // leaves the circuit locked.
            bool? result = new CustomQuestionBigView(JWSchedulerDataObject.ProgramUI.WarningPublicSpeakerSharingEnabledMessage, JWSchedulerDataObject.ProgramUI.AreYouSure)
                { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
            if (result == true)
            {
                CircuitLocked = false;
            }
        }

        public ICommand LockEditCircuit => new RelayCommand(LockEditCircuitExecute);

        private void LockEditCircuitExecute()
        {
            // Relocking needs no confirmation.
            CircuitLocked = true;
        }

        #endregion

        #endregion
    }
}
