/*
 * Runs a screen for sharing public speakers between the congregations of a circuit. The user picks
 * a country and a region, the view model downloads that region's circuits, and selecting a circuit
 * connects to it, loads its congregations and, for Approved or Guest circuits, syncs shared data.
 * The property setters chain these steps: SelectedCountryCode resets SelectedLocationID, which
 * reloads Circuits, and SelectedCircuit starts Connect. The commands create the user's own
 * circuit, request to join, leave, approve or deny congregations, refresh, open the log file or
 * delete a circuit. Most of them confirm with a dialog, call PublicSpeakerSharingConnector and
 * then update local records on JWSchedulerDataObject. SharingStatus and ErrorMessage are
 * overwritten by each remote step, so they reflect the latest call.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels
{
    /// <summary>
    /// View model bound by the sharing screen; it raises property notifications by string name, so
    /// each raised name must match a property of this class exactly.
    /// </summary>
    class PublicSpeakerSharingCongregationsViewModel : ObservableObject
    {
        /// <summary>
        /// Shared application data holding settings, local circuits, speaker congregations,
        /// requests, assignments and the connector that every remote call goes through.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Backing field for SharingStatus; it holds Connecting while remote work runs and
        /// otherwise the status returned by the last remote step.
        /// </summary>
        private PublicSpeakerSharingStatus _sharingStatus;
        private string _errorMessage = "";
        private string _selectedCountryCode = "";
        /// <summary>
        /// Zero means no region or location is chosen, and GetCircuitsList does nothing while it
        /// stays zero.
        /// </summary>
        private int _selectedLocationID;

        /// <summary>
        /// Circuits downloaded for the selected location; the setter replaces the whole list so
        /// that the sorted CircuitsList and ShowNoCircuits are re-read.
        /// </summary>
        List<Circuit> _circuits = new List<Circuit>();
        private Circuit _selectedCircuit;

        /// <summary>
        /// Congregations whose CircuitID equals the selected circuit's ID, filled by
        /// GetCongregationsPublic; the other downloaded congregations go to the guest collection
        /// below.
        /// </summary>
        ObservableCollection<PublicSpeakerCongregation> _publicSpeakerCongregations = new ObservableCollection<PublicSpeakerCongregation>();
        ObservableCollection<PublicSpeakerCongregation> _publicSpeakerGuestCongregations = new ObservableCollection<PublicSpeakerCongregation>();
        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;
        private PublicSpeakerCongregation _selectedPublicSpeakerGuestCongregation;

        /// <summary>
        /// Nothing is downloaded here; loading starts only when SelectedCountryCode and then
        /// SelectedLocationID are set.
        /// </summary>
        public PublicSpeakerSharingCongregationsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #region "Front-End to Back-End Communication"

        public PublicSpeakerSharingStatus SharingStatus
        {
            get { return _sharingStatus; }
            set
            {
                // Assigning an equal value raises no notification, which also keeps the dependent
                // steps in the other setters from running twice.
                if (_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged("SharingStatus");
                }
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        public string SelectedCountryCode
        {
            get { return _selectedCountryCode; }
            set
            {
                if (_selectedCountryCode != value)
                {
                    _selectedCountryCode = value;
                    RaisePropertyChanged("SelectedCountryCode");
                    // CountryRegions is computed from SelectedCountryCode, so its notification
                    // makes the bound region list re-query for the new country.
                    RaisePropertyChanged("CountryRegions");
                    JWSchedulerDataObject.Settings.LastCountryCode = SelectedCountryCode;
                    // A country with no regions gets its location ID straight from
                    // Region.GetLocationID with an empty region code, which then loads circuits; a
                    // country with regions is reset to 0 so that the user has to pick one, and
                    // GetCircuitsList skips downloading while the ID is 0.
                    SelectedLocationID = CountryRegions.Count == 0 ? Region.GetLocationID(value, "") : 0;
                }
            }
        }

        public int SelectedLocationID
        {
            get { return _selectedLocationID; }
            set
            {
                if (_selectedLocationID != value)
                {
                    _selectedLocationID = value;
                    RaisePropertyChanged("SelectedLocationID");
                    // Stores the region code of the region with this location ID, or an empty
                    // string when CountryRegions has no such region, as happens for a country
                    // without regions.
                    JWSchedulerDataObject.Settings.LastRegionCode = CountryRegions.FirstOrDefault(x => x.LocationID == value)?.RegionCode ?? "";

                    // Starts the circuit download without awaiting it, so the setter returns first
                    // and Circuits is replaced when the download completes.
                    GetCircuitsList();
                }
            }
        }

        public List<Region> CountryRegions
        {
            get
            {
                // Builds a new filtered list on every read, sorted by name; raising CountryRegions
                // is the only way the UI learns that it changed.
                return JWSchedulerDataObject.UI.Regions.Where(x => x.CountryCode == SelectedCountryCode).OrderBy(x => x.Name).ToList();
            }
        }

        public List<Circuit> Circuits
        {
            get { return _circuits; }
            set
            {
                if (_circuits != value)
                {
                    _circuits = value;
                    RaisePropertyChanged("Circuits");
                    RaisePropertyChanged("CircuitsList");
                    RaisePropertyChanged("ShowNoCircuits");
                }
            }
        }

        public List<Circuit> CircuitsList
        {
            get
            {
                // Sort keys: the circuit whose ID equals our congregation's CircuitID comes first,
                // because descending order puts true before false; then Status in descending enum
                // order; then the key that HelperMethods.GetNumbersFromString returns for the
                // name. The result is a new snapshot on each read.
                var filteredData = Circuits.OrderByDescending(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID)
                    .ThenByDescending(x => x.Status)
                    .ThenBy(x => HelperMethods.GetNumbersFromString(x.Name, true)).ToList();

                return filteredData;
            }
        }

        public ObservableCollection<PublicSpeakerCongregation> PublicSpeakerCongregations
        {
            get { return _publicSpeakerCongregations; }
            set
            {
                if (_publicSpeakerCongregations != value)
                {
                    _publicSpeakerCongregations = value;
                    RaisePropertyChanged("PublicSpeakerCongregations");
                    RaisePropertyChanged("PublicSpeakerCongregationsList");
                }
            }
        }

        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsList
        {
            get
            {
                // Requested congregations come first and the rest follow by name; for example
                // Approved "Alpha" and Requested "Beta" are listed as Beta, Alpha.
                var filteredData = PublicSpeakerCongregations.OrderByDescending(x => x.Status == CircuitSharedCongregationStatuses.Requested)
                    .ThenBy(x => x.Name).ToList();

                return filteredData;
            }
        }

        public ObservableCollection<PublicSpeakerCongregation> PublicSpeakerGuestCongregations
        {
            get { return _publicSpeakerGuestCongregations; }
            set
            {
                if (_publicSpeakerGuestCongregations != value)
                {
                    _publicSpeakerGuestCongregations = value;
                    RaisePropertyChanged("PublicSpeakerGuestCongregations");
                    RaisePropertyChanged("PublicSpeakerGuestCongregationsList");
                }
            }
        }

        public List<PublicSpeakerCongregation> PublicSpeakerGuestCongregationsList
        {
            get
            {
                // Same ordering as the member list, applied to congregations whose CircuitID
                // differs from the selected circuit.
                var filteredData = PublicSpeakerGuestCongregations.OrderByDescending(x => x.Status == CircuitSharedCongregationStatuses.Requested)
                    .ThenBy(x => x.Name).ToList();

                return filteredData;
            }
        }

        public Circuit SelectedCircuit
        {
            get { return _selectedCircuit; }
            set
            {
                if (_selectedCircuit != value)
                {
                    _selectedCircuit = value;
                    RaisePropertyChanged("SelectedCircuit");
                    RaisePropertyChanged("IsCircuitSelected");
                    RaisePropertyChanged("CircuitStatusText");

                    // Only a non-null selection connects; clearing the selection just updates the
                    // bound flags and text. Connect is started without awaiting it.
                    if (value != null)
                    {
                        Connect(SelectedCircuit);
                    }
                }
            }
        }
        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation
        {
            get { return _selectedPublicSpeakerCongregation; }
            set
            {
                if (_selectedPublicSpeakerCongregation != value)
                {
                    _selectedPublicSpeakerCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregation");
                    // Keeps at most one of the two lists selected. Clearing the other list passes
                    // null, and null does not clear back, so the two setters cannot recurse.
                    if (value != null) SelectedPublicSpeakerGuestCongregation = null;
                    RaisePropertyChanged("SelectedCongregation");
                    RaisePropertyChanged("IsCongregationSelected");
                }
            }
        }

        public PublicSpeakerCongregation SelectedPublicSpeakerGuestCongregation
        {
            get { return _selectedPublicSpeakerGuestCongregation; }
            set
            {
                if (_selectedPublicSpeakerGuestCongregation != value)
                {
                    _selectedPublicSpeakerGuestCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerGuestCongregation");
                    if (value != null) SelectedPublicSpeakerCongregation = null;
                    RaisePropertyChanged("SelectedCongregation");
                    RaisePropertyChanged("IsCongregationSelected");
                }
            }
        }

        public PublicSpeakerCongregation SelectedCongregation
        {
            // Prefers the selection in the member list and falls back to the guest list; it is
            // null when neither list has a selection.
            get { return SelectedPublicSpeakerCongregation != null ? SelectedPublicSpeakerCongregation : SelectedPublicSpeakerGuestCongregation; }
        }

        public bool ShowNoCircuits
        {
            // True only after a location is chosen and its download returned no circuits; with no
            // location chosen the empty list shows no message.
            get { return SelectedLocationID != 0 && Circuits.Count() == 0; }
        }

        public bool IsCircuitSelected
        {
            get { return SelectedCircuit != null; }
        }

        public bool IsCongregationSelected
        {
            get { return SelectedCongregation != null; }
        }

        public string CircuitStatusText
        {
            // Uses the status enum's integer value as an index, so CircuitStatus needs an entry at
            // every value that Status can hold.
            get { return SelectedCircuit == null ? "" : JWSchedulerDataObject.ProgramUI.CircuitStatus[(int)SelectedCircuit.Status]; }
        }

        /// <summary>
        /// Performs three remote steps in order: connect, download the congregations and, for
        /// Approved or Guest circuits only, sync the shared data. Any Error stops the later steps.
        /// SharingStatus stays Connecting throughout, because GetCongregationsPublic returns its
        /// status instead of setting it, and the local sharingStatus is published only at the end.
        /// </summary>
        public async Task Connect(Circuit circuit)
        {
            SharingStatus = PublicSpeakerSharingStatus.Connecting;

            PublicSpeakerSharingStatus sharingStatus;
            (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultConnect = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.Connect(circuit));
            sharingStatus = resultConnect.SharingStatus;
            ErrorMessage = resultConnect.ErrorMessage;

            // On Error the congregation lists are left untouched and ErrorMessage keeps the
            // connector's text.
            if (sharingStatus != PublicSpeakerSharingStatus.Error)
            {
                // Get Congregations from the Circuit.
                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultGetCongregationsPublic = await GetCongregationsPublic(circuit);
                sharingStatus = resultGetCongregationsPublic.SharingStatus;
                ErrorMessage = resultGetCongregationsPublic.ErrorMessage;

                // Circuits with any other status, such as Requested or Denied, only show their
                // congregation list and are not synced.
                if (sharingStatus != PublicSpeakerSharingStatus.Error)
                {
                    // Sync OUr Data
                    if (circuit.Status == CircuitSharedCongregationStatuses.Approved || circuit.Status == CircuitSharedCongregationStatuses.Guest)
                    {
                        (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultSync = await JWSchedulerDataObject.PublicSpeakerSharingConnector.SyncPublicSpeakerSharingData(circuit);
                        sharingStatus = resultSync.SharingStatus;
                        ErrorMessage = resultSync.ErrorMessage;
                    }
                }
            }

            SharingStatus = sharingStatus;
            // Raised so that the bound status text re-reads SelectedCircuit.Status after the
            // remote steps.
            RaisePropertyChanged("CircuitStatusText");
        }

        /// <summary>
        /// Registers our own circuit remotely: it connects, calls CreateCircuit with the current
        /// SelectedLocationID and refreshes the screen only when the result is Connected. Unlike
        /// Connect, it awaits the connector directly rather than through Task.Run.
        /// </summary>
        async Task CreateMyCircuitAsync(Circuit myCircuit, PublicSpeakerCongregation myCongregation)
        {
            SharingStatus = PublicSpeakerSharingStatus.Connecting;

            (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultConnect = await JWSchedulerDataObject.PublicSpeakerSharingConnector.Connect(myCircuit);
            PublicSpeakerSharingStatus sharingStatus = resultConnect.SharingStatus;
            ErrorMessage = resultConnect.ErrorMessage;

            if (sharingStatus != PublicSpeakerSharingStatus.Error)
            {
                // Add the Circuit to the DataBase.
                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultCircuit = await JWSchedulerDataObject.PublicSpeakerSharingConnector.CreateCircuit(myCircuit, myCongregation, SelectedLocationID);
                sharingStatus = resultCircuit.SharingStatus;
                ErrorMessage = resultCircuit.ErrorMessage;

                // Any other non-error status skips the refresh but still becomes the final
                // SharingStatus.
                if (sharingStatus == PublicSpeakerSharingStatus.Connected)
                {
                    // Refresh page
                    await Connect(myCircuit);
                    await GetCircuitsList();
                    // Picks the first entry of the raw Circuits list rather than the sorted
                    // CircuitsList; when it differs from the current selection, the setter runs
                    // Connect again.
                    SelectedCircuit = Circuits.FirstOrDefault();
                }
            }

            // The status of CreateCircuit is published last and overrides whatever the nested
            // Connect calls left in SharingStatus.
            SharingStatus = sharingStatus;
        }

        async Task GetCircuitsList()
        {
            // Both a country and a location are required; an empty code or an ID of 0 leaves
            // circuits and congregations as they are.
            if (SelectedCountryCode != "" && SelectedLocationID != 0)
            {
                SharingStatus = PublicSpeakerSharingStatus.Connecting;

                // Download the data.
                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage, List<Circuit> Circuits) resultCircuits = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.GetCircuits(SelectedLocationID));
                SharingStatus = resultCircuits.SharingStatus;
                ErrorMessage = resultCircuits.ErrorMessage;
                // The Circuits setter raises CircuitsList and ShowNoCircuits, so the sorted list
                // and the empty-region message refresh together.
                Circuits = resultCircuits.Circuits;

                // Congregations of the previously selected circuit are cleared because they no
                // longer belong to any listed circuit; the sorted List properties are separate
                // snapshots, so they are raised explicitly.
                PublicSpeakerCongregations.Clear();
                PublicSpeakerGuestCongregations.Clear();
                RaisePropertyChanged("PublicSpeakerCongregationsList");
                RaisePropertyChanged("PublicSpeakerGuestCongregationsList");
            }
        }

        /// <summary>
        /// Downloads every congregation linked to the circuit and splits them by CircuitID. It sets
        /// ErrorMessage but returns the status so that the caller decides what SharingStatus shows.
        /// For example, for circuit "A1" and congregations with CircuitIDs A1, A1 and B2, two go to
        /// the member list and one goes to the guest list.
        /// </summary>
        async Task<(PublicSpeakerSharingStatus SharingStatus, string ErrorMessage)> GetCongregationsPublic(Circuit circuit)
        {
            PublicSpeakerSharingStatus sharingStatus;
            // This empty list is replaced by the downloaded one before it is used.
            List<PublicSpeakerCongregation> publicCongregations = new List<PublicSpeakerCongregation>();

            // Download the data.
            (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage, List<PublicSpeakerCongregation> PublicSpeakerCongregations) resultCongregations = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.GetCongregationsPublic(circuit.ID));
            sharingStatus = resultCongregations.SharingStatus;
            ErrorMessage = resultCongregations.ErrorMessage;
            publicCongregations = resultCongregations.PublicSpeakerCongregations;

            // On Error the previous contents of both collections are kept, but the list
            // notifications below are still raised.
            if (sharingStatus != PublicSpeakerSharingStatus.Error)
            {
                PublicSpeakerCongregations.Clear();
                PublicSpeakerGuestCongregations.Clear();
                foreach (PublicSpeakerCongregation congregation in publicCongregations)
                {
                    if (congregation.CircuitID == circuit.ID) PublicSpeakerCongregations.Add(congregation);
                    else PublicSpeakerGuestCongregations.Add(congregation);
                }
            }

            RaisePropertyChanged("PublicSpeakerCongregationsList");
            RaisePropertyChanged("PublicSpeakerGuestCongregationsList");

            return (sharingStatus, ErrorMessage);
        }

        #endregion

        #region "Front-End Button Calls"

        public System.Windows.Input.ICommand ConnectButton
        {
            get
            {
                // A new RelayCommand is created on every read of the property.
                return new RelayCommand(ConnectButtonExecute);
            }
        }

        /// <summary>
        /// Only resets the shown state to Connected and clears the error text; nothing is
        /// contacted.
        /// </summary>
        private void ConnectButtonExecute()
        {
            SharingStatus = PublicSpeakerSharingStatus.Connected;
            ErrorMessage = "";
        }

        public System.Windows.Input.ICommand CreateMyCircuit
        {
            get
            {
                return new RelayCommand(CreateMyCircuitExecute, CanCreateMyCircuitExecute);
            }
        }

        /// <summary>
        /// Enabled only when the program has access, the user can edit public talks and a location
        /// is chosen.
        /// </summary>
        private bool CanCreateMyCircuitExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NoAccess
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit
                && SelectedLocationID != 0;
        }

        /// <summary>
        /// Runs a chain of guards, each of which shows an error dialog and returns: no circuit ID
        /// is assigned; our circuit is not stored locally or our congregation ID is invalid; the
        /// circuit is already listed for this location; or the joined-circuit limit is reached.
        /// After the user confirms the circuit name, creation starts.
        /// </summary>
        private void CreateMyCircuitExecute()
        {
            // The literal "0000-0000" is treated the same as an empty or blank circuit ID.
            if (JWSchedulerDataObject.CongregationSchedule.CircuitID == "0000-0000" || string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CircuitID))
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingCircuitMissing);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
                return;
            }
            Circuit myCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID);
            // Our circuit must exist in the local Circuits list and HelperMethods must accept our
            // speaker congregation's ID before anything is sent.
            if (myCircuit == null || !HelperMethods.IsCongregationIDValid(HelperMethods.GetMyPublicSpeakerCongregation(JWSchedulerDataObject).ID))
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingCircuitMissing);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
                return;
            }
            // A match on either name or ID blocks creation, so a listed circuit with the same name
            // but a different ID also counts as existing.
            if (CircuitsList.Any(x => x.Name == myCircuit.Name || x.ID == myCircuit.ID))
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingAlreadyExists);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
                return;
            }
            // Counts local circuits that are Approved, Guest, Requested or Denied, while
            // NotRequested and Create are not counted; for example, two Approved and one Denied
            // circuit count as three toward the limit.
            if (JWSchedulerDataObject.Circuits.Count(x => x.Status == CircuitSharedCongregationStatuses.Approved || x.Status == CircuitSharedCongregationStatuses.Guest || x.Status == CircuitSharedCongregationStatuses.Requested || x.Status == CircuitSharedCongregationStatuses.Denied) >= ProgramConstants.MAX_PUBLIC_SPEAKER_SHARING_JOIN_CIRCUITS)
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.JoinedMaximumCircuits);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
                return;
            }

            bool? dialogResult = new CustomWarningView(
                    JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingConfirmCircuitName + System.Environment.NewLine
                    + System.Environment.NewLine + JWSchedulerDataObject.ProgramUI.CircuitName + ": " + myCircuit.Name,
                    JWSchedulerDataObject.ProgramUI.IsThisCorrect)
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (dialogResult == true)
            {
                // myCircuit is the object stored in JWSchedulerDataObject.Circuits, so marking it
                // Create also changes the stored circuit before the remote call runs.
                myCircuit.Status = CircuitSharedCongregationStatuses.Create;
                // Started without awaiting, so the command returns while the connector calls run.
                CreateMyCircuitAsync(myCircuit, HelperMethods.GetMyPublicSpeakerCongregation(JWSchedulerDataObject));
            }
        }


        public System.Windows.Input.ICommand RequestToJoin
        {
            get
            {
                return new RelayCommand(RequestToJoinExecuteAsync, CanRequestToJoinExecute);
            }
        }

        /// <summary>
        /// Only a circuit that has not been requested yet can be requested, and editing rights are
        /// required.
        /// </summary>
        private bool CanRequestToJoinExecute()
        {
            return SelectedCircuit != null
                && SelectedCircuit.Status == CircuitSharedCongregationStatuses.NotRequested
                && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NoAccess
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// After the limit check and confirmation, the selected circuit is marked Requested and the
        /// user says whether the congregation belongs to it. If it does, the local circuit record
        /// is replaced and our CircuitID is set to it. If it does not, the congregation joins as a
        /// guest and only a local circuit with the same name is replaced. Finally the membership is
        /// sent remotely.
        /// </summary>
        private async void RequestToJoinExecuteAsync()
        {
            // Check to see if we are not already in too many circuits
            if (JWSchedulerDataObject.Circuits.Count(x => x.Status == CircuitSharedCongregationStatuses.Approved || x.Status == CircuitSharedCongregationStatuses.Guest || x.Status == CircuitSharedCongregationStatuses.Requested || x.Status == CircuitSharedCongregationStatuses.Denied) >= ProgramConstants.MAX_PUBLIC_SPEAKER_SHARING_JOIN_CIRCUITS)
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.JoinedMaximumCircuits);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
            }
            else
            {
                bool? dialogResult = new CustomAreYouSure()
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
                if (dialogResult == true)
                {
                    // Set before AddUpdateCircuit runs below, so the circuit stored locally
                    // already carries Requested.
                    SelectedCircuit.Status = CircuitSharedCongregationStatuses.Requested;

                    dialogResult = new CustomQuestionMediumView(
                        JWSchedulerDataObject.ProgramUI.IsYourCongregationInCircuit,
                        JWSchedulerDataObject.ProgramUI.IsYourCongregationInCircuitMessage1 + System.Environment.NewLine + JWSchedulerDataObject.ProgramUI.IsYourCongregationInCircuitMessage2)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();


                    if (dialogResult == true)
                    {
                        Circuit existingCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID);
                        // When our assigned circuit already is the selected one, no replacement is
                        // needed and only the circuit ID assignment below runs.
                        if (existingCircuit == null || existingCircuit.ID != SelectedCircuit.ID)
                        {
                            if (existingCircuit != null)
                            {
                                if (existingCircuit.Status == CircuitSharedCongregationStatuses.Approved || existingCircuit.Status == CircuitSharedCongregationStatuses.Requested)
                                {
                                    var view = new CustomWarningInformationView("Sorry, your Congregation is already in another Shared Circuit. Please leave this Circuit first. (" + existingCircuit.Name + ")");
                                    view.Owner = System.Windows.Application.Current.MainWindow;
                                    view.DataContext = this;
                                    view.ShowDialog();
                                    // Restores NotRequested so that RequestToJoin becomes
                                    // available again for this circuit.
                                    SelectedCircuit.Status = CircuitSharedCongregationStatuses.NotRequested;
                                    return;
                                }

                                // Change assigned circuit data
                                foreach (var per in JWSchedulerDataObject.PublicSpeakerCongregations.Where(x => x.CircuitID == existingCircuit.ID).ToList())
                                {
                                    // Points every speaker congregation of the old local circuit
                                    // at the selected circuit's ID before the old circuit record
                                    // is deleted.
                                    per.CircuitID = SelectedCircuit.ID;
                                }

                                // Delete local circuit
                                JWSchedulerDataObject.DeleteCircuit(existingCircuit.ID);
                            }

                            // Add new circuit locally
                            JWSchedulerDataObject.AddUpdateCircuit(SelectedCircuit, false);
                        }

                        // Our congregation now belongs to the selected circuit, which Connect uses
                        // to sort it first and ProcessLeaveCircuit uses to offer deleting remote
                        // data.
                        JWSchedulerDataObject.CongregationSchedule.CircuitID = SelectedCircuit.ID;
                    }
                    else
                    {
                        // In this guest branch the local match is by name, so a stored circuit
                        // with the same name but another ID is replaced by the selected one and
                        // our CircuitID is left unchanged.
                        Circuit existingCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.Name == SelectedCircuit.Name);
                        if (existingCircuit == null || existingCircuit.ID != SelectedCircuit.ID)
                        {
                            if (existingCircuit != null)
                            {
                                // Change assigned circuit data
                                foreach (var per in JWSchedulerDataObject.PublicSpeakerCongregations.Where(x => x.CircuitID == existingCircuit.ID).ToList())
                                {
                                    per.CircuitID = SelectedCircuit.ID;
                                }

                                // Delete local circuit
                                JWSchedulerDataObject.DeleteCircuit(existingCircuit.ID);
                            }

                            // Add new circuit locally
                            JWSchedulerDataObject.AddUpdateCircuit(SelectedCircuit, false);
                        }
                    }

                    SharingStatus = PublicSpeakerSharingStatus.Connecting;

                    (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) updateMyCongregation = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.UpdateMyCongregationPublic(SelectedCircuit.ID, false));
                    SharingStatus = updateMyCongregation.SharingStatus;
                    ErrorMessage = updateMyCongregation.ErrorMessage;

                    RaisePropertyChanged("CircuitStatusText");
                }
            }
        }


        public System.Windows.Input.ICommand LeaveCircuitButton
        {
            get
            {
                return new RelayCommand(LeaveCircuitButtonExecute, CanLeaveCircuitButtonExecute);
            }
        }

        /// <summary>
        /// Any status other than NotRequested allows leaving, including Requested, Denied and
        /// Guest.
        /// </summary>
        private bool CanLeaveCircuitButtonExecute()
        {
            return SelectedCircuit != null
                && SelectedCircuit.Status != CircuitSharedCongregationStatuses.NotRequested
                && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NoAccess
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Two guards come before the leave dialog. A circuit's only approved member is told to
        /// delete the circuit instead, and any Requested or Approved speaker request for this
        /// circuit blocks leaving. Both dialogs are shown through the dispatcher on the UI thread.
        /// </summary>
        private void LeaveCircuitButtonExecute()
        {
            // The last approved congregation has to delete the circuit instead
            if (SelectedCircuit.Status == CircuitSharedCongregationStatuses.Approved)
            {
                // Counts within the loaded member list of the selected circuit; with two approved
                // members one can leave, but with one left the circuit must be deleted.
                if (PublicSpeakerCongregations.Count(x => x.Status == CircuitSharedCongregationStatuses.Approved) == 1)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        var view = new CustomMessageInformationBig(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingDeleteCircuitInstead, "");
                        view.Owner = System.Windows.Application.Current.MainWindow;
                        view.DataContext = this;
                        view.ShowDialog();
                    });
                    return;
                }
            }

            //Check to see if there is anything in request list
            if (JWSchedulerDataObject.PublicSpeakerRequests.Any(x => x.CircuitID == SelectedCircuit.ID && (x.Status == PublicSpeakerRequestStatus.Requested || x.Status == PublicSpeakerRequestStatus.Approved)))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var view = new CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingStillHaveRequests);
                    view.Owner = System.Windows.Application.Current.MainWindow;
                    view.DataContext = this;
                    view.ShowDialog();
                });
                return;
            }

            // Started without awaiting, so the command handler returns while the leave dialogs and
            // remote call proceed.
            ProcessLeaveCircuit();
        }

        /// <summary>
        /// Confirms, optionally asks about deleting remote data, then leaves remotely. Only after a
        /// non-error result does it cancel this circuit's requests, reset the affected talk
        /// assignments and speaker congregations, and reload the congregation lists.
        /// </summary>
        private async Task ProcessLeaveCircuit()
        {
            bool? dialogResult = new CustomAreYouSure()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (dialogResult == true)
            {
                bool deleteData = false;
                // Only an approved member leaving the circuit assigned to our own congregation is
                // asked; guests and requesters always send deleteData as false.
                if (SelectedCircuit.Status == CircuitSharedCongregationStatuses.Approved && SelectedCircuit.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID)
                {
                    // Delete data remotely
                    dialogResult = new CustomQuestionMediumView(
                        JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingRemotelyDeleteData,
                        JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingRemotelyDeleteRecommend)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                    deleteData = dialogResult == true;
                }

                // Leave Circuit
                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultLeave = await JWSchedulerDataObject.PublicSpeakerSharingConnector.LeaveCircuit(SelectedCircuit, JWSchedulerDataObject.Congregation.ID, deleteData);
                SharingStatus = resultLeave.SharingStatus;
                ErrorMessage = resultLeave.ErrorMessage;
                // On Error the local data and UI stay unchanged, and only the status and message
                // show the failure.
                if (resultLeave.SharingStatus == PublicSpeakerSharingStatus.Error)
                    return;

                // Update UI
                SelectedCircuit.Status = CircuitSharedCongregationStatuses.NotRequested;
                // Also resets the entry with the same ID in JWSchedulerDataObject.Circuits, if
                // any, which removes it from the joined-circuit count used by the limit checks.
                Circuit myCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == SelectedCircuit.ID);
                if (myCircuit != null)
                    myCircuit.Status = CircuitSharedCongregationStatuses.NotRequested;

                foreach (var request in JWSchedulerDataObject.PublicSpeakerRequests.Where(x => x.CircuitID == SelectedCircuit.ID && x.Status != PublicSpeakerRequestStatus.Cancelled))
                {
                    request.Status = PublicSpeakerRequestStatus.Cancelled;

                    // Assignments match on the same calendar day regardless of time, the same
                    // person and an away or local public talk type, and are set back to
                    // NotRequested.
                    foreach (var assignment in JWSchedulerDataObject.Assignments.Where(x => x.Date.Date == request.DateRequested.Date && x.PersonID == request.PersonID && (x.Type == AssignmentTypes.AwayPublicTalk || x.Type == AssignmentTypes.LocalPublicTalk)))
                    {
                        assignment.Status = PublicSpeakerRequestStatus.NotRequested;
                    }
                }

                // Resets every speaker congregation of this circuit, shared or not, whereas
                // DeleteCircuitExecuteAsync resets only the shared ones.
                foreach (var congregation in JWSchedulerDataObject.PublicSpeakerCongregations.Where(x => x.CircuitID == SelectedCircuit.ID))
                {
                    congregation.Shared = false;
                    congregation.Status = CircuitSharedCongregationStatuses.NotRequested;
                }

                // Get Congregations List
                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultCongregations = await GetCongregationsPublic(SelectedCircuit);

                // Update UI CircuitStatus Property
                RaisePropertyChanged("CircuitStatusText");
            }
        }

        public System.Windows.Input.ICommand ApproveCongregation
        {
            get
            {
                return new RelayCommand(ApproveCongregationExecuteAsync, CanApproveCongregationExecute);
            }
        }

        /// <summary>
        /// Only a member of an Approved circuit can approve, and never a congregation that is
        /// already Approved or Guest or our own congregation.
        /// </summary>
        private bool CanApproveCongregationExecute()
        {
            return SelectedCircuit != null
                && SelectedCircuit.Status == CircuitSharedCongregationStatuses.Approved
                && SelectedCongregation != null
                && SelectedCongregation.Status != CircuitSharedCongregationStatuses.Approved
                && SelectedCongregation.Status != CircuitSharedCongregationStatuses.Guest
                && SelectedCongregation.ID != JWSchedulerDataObject.Congregation.ID
                && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.NoAccess
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// After the trust confirmation, the approval runs on a background thread and the
        /// congregation lists are reloaded so that the new status shows.
        /// </summary>
        private async void ApproveCongregationExecuteAsync()
        {
            // Confirmation
            bool? dialogResult = new CustomQuestionMediumView(
                    JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingDoYouRecognizeTrust,
                    JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingContactByPhoneMessage)
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (dialogResult == true)
            {
                SharingStatus = PublicSpeakerSharingStatus.Connecting;

                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) approveCongregation = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.ApproveCongregation(SelectedCircuit.ID, SelectedCongregation.ID));
                SharingStatus = approveCongregation.SharingStatus;
                ErrorMessage = approveCongregation.ErrorMessage;

                // Reloads even when the approval failed; if the download errs,
                // GetCongregationsPublic keeps the previous lists.
                await GetCongregationsPublic(SelectedCircuit);
            }
        }

        public System.Windows.Input.ICommand DenyCongregation
        {
            get
            {
                return new RelayCommand(DenyCongregationExecuteAsync, CanDenyCongregationExecute);
            }
        }

        /// <summary>
        /// Unlike approval, denial accepts Approved and Guest targets and excludes only
        /// congregations that are already Denied or our own.
        /// </summary>
        private bool CanDenyCongregationExecute()
        {
            return SelectedCircuit != null
                && SelectedCircuit.Status == CircuitSharedCongregationStatuses.Approved
                && SelectedCongregation != null
                && SelectedCongregation.Status != CircuitSharedCongregationStatuses.Denied
                && SelectedCongregation.ID != JWSchedulerDataObject.Congregation.ID
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        private async void DenyCongregationExecuteAsync()
        {
            // Confirmation
            bool? dialogResult = new CustomAreYouSure()
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (dialogResult == true)
            {
                // The other Congregation was already approved, confirm again
                if (SelectedCongregation.Status == CircuitSharedCongregationStatuses.Approved || SelectedCongregation.Status == CircuitSharedCongregationStatuses.Guest)
                {
                    // Denying a congregation that was already accepted needs this second
                    // confirmation.
                    dialogResult = new CustomWarningView(JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingCongregationAlreadyApproved, JWSchedulerDataObject.ProgramUI.AreYouSure)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                    // A dialog closed without a choice returns null, which is treated as no.
                    if (!(dialogResult == true))
                    {
                        return;
                    }
                }

                // Proceed
                SharingStatus = PublicSpeakerSharingStatus.Connecting;

                (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) denyCongregation = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.DenyCongregation(SelectedCircuit.ID, SelectedCongregation.ID));
                SharingStatus = denyCongregation.SharingStatus;
                ErrorMessage = denyCongregation.ErrorMessage;

                await GetCongregationsPublic(SelectedCircuit);
            }
        }

        public System.Windows.Input.ICommand RefreshData
        {
            get
            {
                return new RelayCommand(RefreshDataExecuteAsync, CanRefreshDataExecute);
            }
        }

        private bool CanRefreshDataExecute()
        {
            // Refresh needs only a selected circuit, with no access or status checks.
            return SelectedCircuit != null;
        }

        /// <summary>
        /// After confirmation the congregations-and-speakers timestamp is zeroed, then Connect runs
        /// again for the selected circuit; its sync step runs only for Approved or Guest circuits.
        /// </summary>
        private async void RefreshDataExecuteAsync()
        {
            bool? dialogResult = new CustomWarningView(JWSchedulerDataObject.ProgramUI.AreYouSure, JWSchedulerDataObject.ProgramUI.AppDataAutomaticallyRefreshed)
            {
                Owner = System.Windows.Application.Current.MainWindow,
                DataContext = this
            }.ShowDialog();

            if (dialogResult == true)
            {
                JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingCongregationsAndSpeakersTimestamp = 0;
                SharingStatus = PublicSpeakerSharingStatus.Connecting;
                await Connect(SelectedCircuit);
            }
        }

        public System.Windows.Input.ICommand OpenSharingLogs
        {
            get { return new RelayCommand(OpenSharingLogsExecuteAsync); }
        }

        /// <summary>
        /// Builds the log path with a backslash separator and opens an existing file with its
        /// shell-associated application; any exception from Start is caught and nothing is shown. A
        /// missing file shows the LogEmpty message instead.
        /// </summary>
        private void OpenSharingLogsExecuteAsync()
        {

            if (File.Exists(ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" + ProgramConstants.PUBLIC_SPEAKER_SHARING_CONGREGATIONS_AND_SPEAKERS_LOGS_FILENAME))
            {
                Process proc = new Process();
                proc.StartInfo.FileName = ProgramConstants.PUBLIC_SPEAKER_SHARING_LOGS_FOLDER + "\\" + ProgramConstants.PUBLIC_SPEAKER_SHARING_CONGREGATIONS_AND_SPEAKERS_LOGS_FILENAME;
                proc.StartInfo.Verb = "";
                proc.StartInfo.UseShellExecute = true;
                try
                {
                    proc.Start();
                }
                catch (Exception)
                {

                }
            }
            else
            {
                var view = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.LogEmpty)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this
                };
                view.ShowDialog();
            }
        }

        public System.Windows.Input.ICommand DeleteCircuit
        {
            get
            {
                return new RelayCommand(DeleteCircuitExecuteAsync, CanDeleteCircuitExecute);
            }
        }

        /// <summary>
        /// Only an approved member with editing rights can delete; the ProgramStatus check used by
        /// the other commands is not part of this condition.
        /// </summary>
        private bool CanDeleteCircuitExecute()
        {
            return SelectedCircuit != null
                && SelectedCircuit.Status == CircuitSharedCongregationStatuses.Approved
                && JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Deletion is refused while more than one congregation in the member list is Approved;
        /// with one or none it proceeds after a warning that all shared congregations are affected.
        /// </summary>
        private async void DeleteCircuitExecuteAsync()
        {
            if (PublicSpeakerCongregations.Count(x => x.Status == CircuitSharedCongregationStatuses.Approved) > 1)
            {
                var view = new CustomErrorView(JWSchedulerDataObject.ProgramUI.CircuitStillHasApprovedCongregations);
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.DataContext = this;
                view.ShowDialog();
            }
            else
            {
                // Confirmation
                bool? dialogResult = new CustomWarningView(JWSchedulerDataObject.ProgramUI.WarningAffectAllSharedCongregations, JWSchedulerDataObject.ProgramUI.AreYouSure)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();

                if (dialogResult == true)
                {
                    SharingStatus = PublicSpeakerSharingStatus.Connecting;

                    (PublicSpeakerSharingStatus SharingStatus, string ErrorMessage) resultDeleteCircuit = await Task.Run(() => JWSchedulerDataObject.PublicSpeakerSharingConnector.DeleteCircuit(SelectedCircuit));
                    SharingStatus = resultDeleteCircuit.SharingStatus;
                    ErrorMessage = resultDeleteCircuit.ErrorMessage;
                    // On Error nothing local is changed and the circuit stays selected.
                    if (resultDeleteCircuit.SharingStatus == PublicSpeakerSharingStatus.Error)
                        return;

                    // ToList takes snapshots, so the loops change statuses on fixed lists of
                    // requests and assignments.
                    foreach (var request in JWSchedulerDataObject.PublicSpeakerRequests.Where(x => x.CircuitID == SelectedCircuit.ID && x.Status != PublicSpeakerRequestStatus.Cancelled).ToList())
                    {
                        request.Status = PublicSpeakerRequestStatus.Cancelled;

                        foreach (var assignment in JWSchedulerDataObject.Assignments.Where(x => x.Date.Date == request.DateRequested.Date && x.PersonID == request.PersonID && (x.Type == AssignmentTypes.AwayPublicTalk || x.Type == AssignmentTypes.LocalPublicTalk)).ToList())
                        {
                            assignment.Status = PublicSpeakerRequestStatus.NotRequested;
                        }
                    }

                    // Only speaker congregations still marked Shared for this circuit are reset
                    // here.
                    foreach (var congregation in JWSchedulerDataObject.PublicSpeakerCongregations.Where(x => x.CircuitID == SelectedCircuit.ID && x.Shared).ToList())
                    {
                        congregation.Shared = false;
                        congregation.Status = CircuitSharedCongregationStatuses.NotRequested;
                    }

                    // Resets the stored circuit with the same ID, so it no longer counts toward
                    // the joined-circuit limit.
                    Circuit myCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == SelectedCircuit.ID);
                    if (myCircuit != null)
                        myCircuit.Status = CircuitSharedCongregationStatuses.NotRequested;

                    // Clearing the selection updates the bound flags and status text; the setter
                    // starts no connection for null.
                    SelectedCircuit = null;

                    // Reloads the location's circuits and clears both congregation collections; it
                    // is started without awaiting.
                    GetCircuitsList();
                }
            }
        }

        #endregion
    }
}
