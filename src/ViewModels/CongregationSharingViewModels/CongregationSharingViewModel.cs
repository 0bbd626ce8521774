/*
 * Drives the congregation-sharing screen. The SharingStatus of one of two connectors, picked on
 * each use by Settings.IsNewSharingServer, is mapped to a CongregationSharingViews step, a status
 * text, brushes and a result message. Commands show modal confirmations, store hashed keys in
 * Settings and call the chosen connector on background tasks. Several of them finish in
 * ProcessConnect, which syncs data and starts Firestore listeners. Connector SharingStatus change
 * events feed back into SetCongregationSharingView, so most view changes follow status changes.
 * Private flags carry state from one command into later steps, a one-second timer counts down the
 * resend-code wait, and a separate section runs reachability checks.
 */
using Firebase.Auth;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    /// <summary>
    /// The dialogs this view model opens are given DataContext = this, so they can bind to its
    /// properties. SelectedFilterPerson and ResetUserAccessCode are read back after such dialogs
    /// close.
    /// </summary>
    class CongregationSharingViewModel : ObservableObject
    {
        /// <summary>
        /// Delegate wrapping SharingStatusChanged that the constructor attaches to each connector
        /// that is present.
        /// </summary>
        readonly PropertyChangedEventHandler _sharingStatusChangedEventHandler;
        /// <summary>
        /// Set by EnableSharingExecuteAsync and cleared at the end of ConnectExecuteAsync. While it
        /// is true, SetCongregationSharingView stops forcing EnableSharingView for a congregation
        /// whose sharing is off. A push-all ProcessConnect also marks the congregation as
        /// sharing-enabled and stores the region on it.
        /// </summary>
        private bool _enabledSharing = false;
        /// <summary>
        /// Set after both change-password confirmations.
        /// ProcessCreateCongregationAndSetPasswordAsync reads it to stop sharing, email elders and
        /// remove the old shared data before it sends the congregation under the new key, and then
        /// clears it.
        /// </summary>
        private bool _sharingPasswordChanged = false;
        /// <summary>
        /// Set by ConnectExecuteAsync. When it is true, a successful ProcessConnect also starts
        /// RefreshRegistrationKeyAsync without awaiting it.
        /// </summary>
        private bool _manualConnect = false;
        /// <summary>
        /// Drives the resend countdown through TimerTick. It is started when verification begins or
        /// a code is resent, and stopped at zero.
        /// </summary>
        private readonly DispatcherTimer _resendVerificationCodeTimer;

        /// <summary>
        /// Subscribes to every connector that is present, so a status change from either one
        /// reaches SharingStatusChanged, which then re-reads the connector selected by
        /// IsNewSharingServer. The countdown timer is created here but not started.
        /// </summary>
        public CongregationSharingViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            if (JWSchedulerDataObject.SharingConnector != null)
            {
                _sharingStatusChangedEventHandler = new PropertyChangedEventHandler(SharingStatusChanged);
                JWSchedulerDataObject.SharingConnector.PropertyChanged += _sharingStatusChangedEventHandler;
            }
            if (JWSchedulerDataObject.SharingConnector1 != null)
            {
                _sharingStatusChangedEventHandler = new PropertyChangedEventHandler(SharingStatusChanged);
                JWSchedulerDataObject.SharingConnector1.PropertyChanged += _sharingStatusChangedEventHandler;
            }

            // With a one-second interval, the value 120 written to ResendVerificationCodeCounter
            // amounts to about two minutes before another code can be requested.
            _resendVerificationCodeTimer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 1)
            };
            _resendVerificationCodeTimer.Tick += TimerTick;
        }

        #region Properties
        /// <summary>
        /// Shared data object holding the settings, connectors, person lists, user access and UI
        /// strings that every member here reads.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        /// <summary>
        /// Answer to the EU question, where -1 means unanswered. HasConsent treats index 0 as
        /// needing only the first consent and any other value as needing both, but
        /// CanEnableSharingExecute accepts only 0 or 1.
        /// </summary>
        private int _congregationInEuropeanUnionIndex = -1;
        public int CongregationInEuropeanUnionIndex
        {
            get => _congregationInEuropeanUnionIndex;
            set 
            { 
                if (_congregationInEuropeanUnionIndex != value) 
                {
                    _congregationInEuropeanUnionIndex = value;
                    RaisePropertyChanged("CongregationInEuropeanUnionIndex");
                    RaisePropertyChanged("HasConsent");
                }
            }
        }

        private bool _enableSharingConsent1;
        /// <summary>
        /// First consent box, needed in every case. Its setter also re-raises HasConsent so bound
        /// controls update.
        /// </summary>
        public bool EnableSharingConsent1
        {
            get => _enableSharingConsent1;
            set
            {
                if (_enableSharingConsent1 != value)
                {
                    _enableSharingConsent1 = value;
                    RaisePropertyChanged("EnableSharingConsent1");
                    RaisePropertyChanged("HasConsent");
                }
            }
        }

        private bool _enableSharingConsent2;
        /// <summary>
        /// Second consent box, which counts only when CongregationInEuropeanUnionIndex is not 0.
        /// </summary>
        public bool EnableSharingConsent2
        {
            get => _enableSharingConsent2;
            set 
            {
                if (_enableSharingConsent2 != value)
                {
                    _enableSharingConsent2 = value;
                    RaisePropertyChanged("EnableSharingConsent2");
                    RaisePropertyChanged("HasConsent");
                }
            }
        }

        /// <summary>
        /// Example: index 1 with only the first box ticked gives false, while index 0 with the
        /// first box ticked gives true whatever the second box holds. Index -1 behaves like 1 here.
        /// </summary>
        public bool HasConsent
        {
            get => (EnableSharingConsent1 && (CongregationInEuropeanUnionIndex == 0 || EnableSharingConsent2));
        }

        private Person _selectedFilterPerson;
        /// <summary>
        /// Person chosen in the add-shared-person dialog. CreateCongregationAndSetPasswordExecute
        /// compares its Email with Settings.Email before registering that person as this computer's
        /// shared person.
        /// </summary>
        public Person SelectedFilterPerson
        {
            get => _selectedFilterPerson;
            set 
            { 
                if (_selectedFilterPerson != value)
                {
                    _selectedFilterPerson = value;
                    RaisePropertyChanged("SelectedFilterPerson");
                    RaisePropertyChanged("IsFilterPersonSelected");
                }
            }
        }

        public bool IsFilterPersonSelected => SelectedFilterPerson != null;

        /// <summary>
        /// Without ShowEveryone this returns the PersonsListAppointed list itself. With it, every
        /// read builds a new list from PersonsListHere, leaving out persons whose Privilege is No
        /// or UBP.
        /// </summary>
        public List<Person> PersonsList
        {
            get
            {
                if (!ShowEveryone)
                {
                    return JWSchedulerDataObject.PersonsListAppointed;
                }
                else
                {
                    return JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No && x.Privilege != Privilege.UBP).ToList();
                }
            }
        }

        private bool _showEveryone;
        /// <summary>
        /// Also raises PersonsList, so a bound list re-reads the getter and switches between the
        /// two source lists.
        /// </summary>
        public bool ShowEveryone
        {
            get => _showEveryone;
            set 
            { 
                if (_showEveryone != value)
                {
                    _showEveryone = value;
                    RaisePropertyChanged("ShowEveryone");
                    RaisePropertyChanged("PersonsList");
                }
            }
        }

        private CongregationSharingViews _congregationSharingView = CongregationSharingViews.ConnectView;
        /// <summary>
        /// Current step shown by the sharing screen, starting at ConnectView. Every change calls
        /// RefreshColors, because the step brushes are derived from this value.
        /// </summary>
        public CongregationSharingViews CongregationSharingView
        {
            get => _congregationSharingView;
            set
            {
                if (_congregationSharingView != value)
                {
                    _congregationSharingView = value;
                    RaisePropertyChanged("CongregationSharingView");
                    RefreshColors();
                }
            }
        }

        private string _congregationID = "";
        /// <summary>
        /// ID typed by the user. SetCongregationSharingView also copies a valid stored
        /// Congregation.ID into it. It raises DisplayCongregationID, which falls back to the stored
        /// ID while this value is empty.
        /// </summary>
        public string CongregationID
        { 
            get => _congregationID;
            set 
            { 
                if (_congregationID != value) 
                {
                    _congregationID = value;
                    RaisePropertyChanged("CongregationID");
                    RaisePropertyChanged("DisplayCongregationID");
                }
            }
        }

        private string _createSharingPassword = "";
        /// <summary>
        /// Both password fields raise CreateCongregationMessage, so the validation text updates as
        /// the user types.
        /// </summary>
        public string CreateSharingPassword
        {
            get => _createSharingPassword;
            set 
            { 
                if (_createSharingPassword != value)
                {
                    _createSharingPassword = value;
                    RaisePropertyChanged("CreateSharingPassword");
                    RaisePropertyChanged("CreateCongregationMessage");
                }
            }
        }

        private string _createSharingReEnterPassword = "";
        public string CreateSharingReEnterPassword
        {
            get => _createSharingReEnterPassword;
            set 
            { 
                if (_createSharingReEnterPassword != value)
                {
                    _createSharingReEnterPassword = value;
                    RaisePropertyChanged("CreateSharingReEnterPassword");
                    RaisePropertyChanged("CreateCongregationMessage");
                }
            }
        }

        private string _congregationPassword = "";
        /// <summary>
        /// Plain-text password for joining a congregation. ConnectExecuteAsync turns it into the
        /// two keys and clears it straight after.
        /// </summary>
        public string CongregationPassword
        {
            get => _congregationPassword;
            set
            {
                if (_congregationPassword != value)
                {
                    _congregationPassword = value;
                    RaisePropertyChanged("CongregationPassword");
                    RaisePropertyChanged("CanConnect");
                }
            }
        }

        /// <summary>
        /// Whitespace-only input counts as empty.
        /// </summary>
        public bool CanConnect
        {
            get => !string.IsNullOrWhiteSpace(CongregationPassword);
        }

        /// <summary>
        /// Example: with the typed ID empty and a stored ID present, the stored one is shown. A
        /// non-empty typed ID always wins.
        /// </summary>
        public string DisplayCongregationID
        {
            get => CongregationID != "" ? CongregationID : JWSchedulerDataObject.Congregation.ID;
        }

        /// <summary>
        /// True only when the stored ID is exactly the empty string. A null ID gives false.
        /// </summary>
        public bool CanEditCongregationID
        {
            get => JWSchedulerDataObject.Congregation.ID == "";
        }

        /// <summary>
        /// Empty while SharingPasswordLastChangedDate still holds DateTime.MinValue. Otherwise it
        /// reads 'Label: date (Name)', with the date in Settings.ShortDateFormat and the display
        /// name of the person who made the change.
        /// </summary>
        public string SharingPasswordLastChangedMessage
        {
            get => JWSchedulerDataObject.Congregation.SharingPasswordLastChangedDate != DateTime.MinValue ? JWSchedulerDataObject.ProgramUI.LastChanged + ": " + JWSchedulerDataObject.Congregation.SharingPasswordLastChangedDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Congregation.SharingPasswordLastChangedByPersonID, NameFormats.DisplayName) + ")"
                                                                                                : "";
        }

        private string _verificationCode = "";
        /// <summary>
        /// Code typed in the verify step. ProcessConnect passes it to Connect and then clears it,
        /// so each code is sent with one connect attempt only.
        /// </summary>
        public string VerificationCode
        {
            get => _verificationCode;
            set
            {
                if (_verificationCode != value)
                {
                    _verificationCode = value;
                    RaisePropertyChanged("VerificationCode");
                    RaisePropertyChanged("CanVerify");
                }
            }
        }

        /// <summary>
        /// Spaces and underscores are removed before counting. '123 456' and '123456' both pass,
        /// while '12_456' leaves five characters and fails. A null or empty code is rejected before
        /// Replace runs.
        /// </summary>
        public bool CanVerify
        {
            get => !string.IsNullOrEmpty(VerificationCode) && VerificationCode.Replace(" ", "").Replace("_", "").Length == 6;
        }

        private int _resendVerificationCodeCounter;
        /// <summary>
        /// Seconds left before another code may be requested; CanResendVerificationEmail is true
        /// only at 0. It is set to 120 when the computer needs verification or a code is resent.
        /// </summary>
        public int ResendVerificationCodeCounter
        {
            get => _resendVerificationCodeCounter;
            set
            {
                if (_resendVerificationCodeCounter != value)
                {
                    _resendVerificationCodeCounter = value;
                    RaisePropertyChanged("ResendVerificationCodeCounter");
                    RaisePropertyChanged("CanResendVerificationEmail");
                }
            }
        }

        private bool _verificationCodeReSent = false;
        /// <summary>
        /// Changing it re-runs SetConnectResultMessage. There a true value shows the code-resent
        /// text unless one of the status messages checked earlier in that method applies.
        /// </summary>
        public bool VerificationCodeReSent
        {
            get => _verificationCodeReSent;
            set
            {
                if (_verificationCodeReSent != value)
                {
                    _verificationCodeReSent = value;
                    RaisePropertyChanged("VerificationCodeReSent");
                    SetConnectResultMessage();
                }
            }
        }

        /// <summary>
        /// Status text for the selected connector. Connected gives the connected label plus the
        /// stored congregation ID, and Connecting and CongregationNotExist get their own labels.
        /// ConnectionError and ServerError both map to the error label, and every other status,
        /// including Syncing and the verification states, shows the not-connected label.
        /// </summary>
        public string ConnectedToMessage
        {
            get
            {
                // The two branches differ only in the connector they read, and the same split
                // recurs in most members below, so both sides must be edited together.
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    return JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected ? JWSchedulerDataObject.ProgramUI.ConnectedTo + " " + JWSchedulerDataObject.Congregation.ID
                                                                   : JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connecting ? JWSchedulerDataObject.ProgramUI.Connecting
                                                                   : JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationNotExist ? JWSchedulerDataObject.ProgramUI.Waiting
                                                                   : (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.ConnectionError || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.ServerError) ? JWSchedulerDataObject.ProgramUI.Error : JWSchedulerDataObject.ProgramUI.NotConnected;
                }
                else
                {
                    return JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected ? JWSchedulerDataObject.ProgramUI.ConnectedTo + " " + JWSchedulerDataObject.Congregation.ID
                                                                   : JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connecting ? JWSchedulerDataObject.ProgramUI.Connecting
                                                                   : JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationNotExist ? JWSchedulerDataObject.ProgramUI.Waiting
                                                                   : (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.ConnectionError || JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.ServerError) ? JWSchedulerDataObject.ProgramUI.Error : JWSchedulerDataObject.ProgramUI.NotConnected;
                }

            }
        }

        /// <summary>
        /// Display name of the region matching Settings.SharingServerRegion, given only while
        /// Connected. If no region matches, the result is null rather than an empty string.
        /// </summary>
        public string ConnectedToRegion
        {
            get
            {
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                    {
                        var sharingRegion =  JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion);
                        return sharingRegion?.DisplayName;
                    }

                    return "";
                }
                else
                {
                    if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                    {
                        var sharingRegion =  JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion);
                        return sharingRegion?.DisplayName;
                    }

                    return "";
                }
            }
        }

        private string _connectResultMessage;
        /// <summary>
        /// Message shown under the connect and verify steps. In this class it is written only by
        /// SetConnectResultMessage.
        /// </summary>
        public string ConnectResultMessage
        {
            get => _connectResultMessage;
            set 
            { 
                if (_connectResultMessage != value)
                {
                    _connectResultMessage = value;
                    RaisePropertyChanged("ConnectResultMessage");
                }
            }
        }

        /// <summary>
        /// Invalid-password text takes priority over mismatch text. A non-blank first field that
        /// PasswordValid rejects shows PasswordNotValid2 whatever the second field holds. A valid
        /// password that differs from the re-entry shows PasswordsNotMatch, and an empty first
        /// field shows nothing.
        /// </summary>
        public string CreateCongregationMessage
        {
            get => !string.IsNullOrWhiteSpace(CreateSharingPassword) && !HelperMethods.PasswordValid(CreateSharingPassword) ? JWSchedulerDataObject.ProgramUI.PasswordNotValid2
                   : CreateSharingPassword.Length > 0 && CreateSharingPassword != CreateSharingReEnterPassword ? JWSchedulerDataObject.ProgramUI.PasswordsNotMatch
                   : "";
        }

        /// <summary>
        /// The Connect step is red while it is the current view and uses the brush parsed from the
        /// fixed hex string on any other view. On ConnectView its tick is white and its line gray.
        /// </summary>
        public System.Windows.Media.Brush ConnectColor
        {
            get => CongregationSharingView != CongregationSharingViews.ConnectView ? (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4") : System.Windows.Media.Brushes.Red;
        }
            
        public System.Windows.Media.Brush ConnectTickColor
        {
            get => CongregationSharingView != CongregationSharingViews.ConnectView ? (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4") : System.Windows.Media.Brushes.White;
        }

        public System.Windows.Media.Brush ConnectLineColor
        {
            get => CongregationSharingView != CongregationSharingViews.ConnectView ? (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4") : System.Windows.Media.Brushes.Gray;
        }

        /// <summary>
        /// Identify step: gray before it is reached (ConnectView) and red while current. Every
        /// other view uses the hex brush, including views outside the three-step flow such as
        /// OverviewView or ErrorView.
        /// </summary>
        public System.Windows.Media.Brush IdentifyColor
        {
            get => CongregationSharingView == CongregationSharingViews.ConnectView ? System.Windows.Media.Brushes.Gray : 
                   CongregationSharingView == CongregationSharingViews.IdentifyView ? System.Windows.Media.Brushes.Red : 
                   (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4");
        }

        /// <summary>
        /// The Identify tick and line switch to the hex brush only on VerifyView. On every other
        /// view, later ones like OverviewView included, they stay white and gray.
        /// </summary>
        public System.Windows.Media.Brush IdentifyTickColor
        {
            get => CongregationSharingView != CongregationSharingViews.VerifyView ? System.Windows.Media.Brushes.White : (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4");
        }
        public System.Windows.Media.Brush IdentifyLineColor
        {
            get => CongregationSharingView != CongregationSharingViews.VerifyView ? System.Windows.Media.Brushes.Gray : (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4");
        }

        /// <summary>
        /// Verify step: gray on the first two steps, red while current, and the hex brush for any
        /// other view.
        /// </summary>
        public System.Windows.Media.Brush VerifyColor
        {
            get => CongregationSharingView == CongregationSharingViews.ConnectView || CongregationSharingView == CongregationSharingViews.IdentifyView ? System.Windows.Media.Brushes.Gray : 
                   CongregationSharingView == CongregationSharingViews.VerifyView ? System.Windows.Media.Brushes.Red : 
                   (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#328FC4");
        }

        /// <summary>
        /// Dark green only when Connected, dark orange when Connecting, and red for every other
        /// status, NotConnected included.
        /// </summary>
        public System.Windows.Media.Brush ConnectedToMessageColor
        {
            get 
            {
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    return JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected ? System.Windows.Media.Brushes.DarkGreen
                           : JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connecting ? System.Windows.Media.Brushes.DarkOrange : System.Windows.Media.Brushes.Red;
                }
                else
                {
                    return JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected ? System.Windows.Media.Brushes.DarkGreen
                           : JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connecting ? System.Windows.Media.Brushes.DarkOrange : System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Position in SharingRegions of the region stored in Settings. FindIndex gives -1 when the
        /// stored ID is not in the list.
        /// </summary>
        public int SelectedSharingServerRegionIndex
        {
            get => JWSchedulerDataObject.SharingRegions.FindIndex(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion);
            set
            {
                // Out-of-range indexes and re-selecting the current region are ignored, so the
                // setting changes and notifications fire only on a real switch. The value itself
                // lives in Settings, not in a field.
                if (value >= 0 && value < JWSchedulerDataObject.SharingRegions.Count && JWSchedulerDataObject.SharingRegions.ElementAt(value).ID != JWSchedulerDataObject.Settings.SharingServerRegion)
                {
                    JWSchedulerDataObject.Settings.SharingServerRegion = JWSchedulerDataObject.SharingRegions.ElementAt(value).ID;
                    RaisePropertyChanged("SelectedSharingServerRegionIndex");
                    RaisePropertyChanged("SharingRegionName");
                }
            }
        }

        /// <summary>
        /// Selection used only by the change-region view. ChangeSharingServerExecute seeds it and
        /// ConfirmChangeSharingServerExecuteAsync reads it.
        /// </summary>
        private int _selectedChangeSharingServerRegionIndex;
        public int SelectedChangeSharingServerRegionIndex
        {
            get => _selectedChangeSharingServerRegionIndex;
            set
            {
                if (_selectedChangeSharingServerRegionIndex != value)
                {
                    _selectedChangeSharingServerRegionIndex = value;
                    RaisePropertyChanged("SelectedChangeSharingServerRegionIndex");
                }
            }
        }

        /// <summary>
        /// Reads false when the data object or its congregation is null. Setting it stores the flag
        /// on Congregation and pushes the publisher-report state through the selected connector.
        /// </summary>
        public bool DisablePublisherReportsSharing
        {
            get => JWSchedulerDataObject?.Congregation?.DisablePublisherReportsSharing == true;
            set
            {
                // With no congregation, or with the value unchanged, the setter does nothing and
                // raises no notification.
                if (JWSchedulerDataObject.Congregation != null)
                {
                    if (value != JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing)
                    {
                        // Turning the flag on requires the warning dialog to be confirmed;
                        // otherwise the stored flag stays as it was. Turning it off applies at
                        // once.
                        if (value == true)
                        {
                            CustomWarningMediumView warningView = new CustomWarningMediumView(JWSchedulerDataObject.ProgramUI.WarningSharingDisablePublisherReportsMessage1 + Environment.NewLine + Environment.NewLine +
                                                                                              JWSchedulerDataObject.ProgramUI.SharingDisablePublisherReportsMessage2 + Environment.NewLine + Environment.NewLine +
                                                                                              JWSchedulerDataObject.ProgramUI.SharingDisablePublisherReportsMessage3, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                            {
                                Owner = Application.Current.MainWindow,
                                DataContext = this
                            };

                            // ShowDialog returns bool?, and only an explicit true counts, so
                            // closing the dialog is treated as a refusal.
                            if (warningView.ShowDialog() == true)
                            {
                                JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing = value;
                                
                                RaisePropertyChanged("DisablePublisherReportsSharing");

                                // On the new server, ProcessPushData for PublisherReport is
                                // started but not awaited, so the setter returns before the push
                                // ends.
                                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                                {
                                    _ = JWSchedulerDataObject.SharingConnector1.ProcessPushData(SharedDataTypes.PublisherReport);
                                }
                                else
                                {
                                    // Log line for the old server, shaped as 'yyyy-MM-dd HH:mm:ss
                                    // LABEL True | Name version #build' plus a newline. The date
                                    // and the time come from two separate DateTime.Now reads.
                                    string sharingLogText = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.DisablePublisherReportsSharing.ToUpper() + " True | " + JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName) + " " + ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString() + Environment.NewLine;

                                    // Sends an empty PublisherReport list, a pair holding the
                                    // current PublisherReportsTimestamp twice and a single
                                    // SharingLog entry with the line above. The call is not
                                    // awaited.
                                    _ = JWSchedulerDataObject.SharingConnector.PushSharedData(JWSchedulerDataObject.ProgramUI.PublisherReports, 
                                                                                              ProgramConstants.CONGREGATION_SHARING_PUBLISHER_REPORTS, 
                                                                                              new List<PublisherReport>(), 
                                                                                              new Pair<long,long>(JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp, JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp), 
                                                                                              new List<SharingLog> { new SharingLog { SharedDataType = SharedDataTypes.PublisherReport, SharingLogText = sharingLogText, Date = DateTime.Now } });
                                }
                            }
                        }
                        else
                        {
                            // Same steps as the confirmed branch, with False written into the log
                            // line.
                            JWSchedulerDataObject.Congregation.DisablePublisherReportsSharing = value;

                            RaisePropertyChanged("DisablePublisherReportsSharing");

                            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                            {
                                _ = JWSchedulerDataObject.SharingConnector1.ProcessPushData(SharedDataTypes.PublisherReport);
                            }
                            else
                            {
                                string sharingLogText = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.DisablePublisherReportsSharing.ToUpper() + " False | " + JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName) + " " + ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION.ToString() + Environment.NewLine;

                                _ = JWSchedulerDataObject.SharingConnector.PushSharedData(JWSchedulerDataObject.ProgramUI.PublisherReports, 
                                                                                          ProgramConstants.CONGREGATION_SHARING_PUBLISHER_REPORTS, 
                                                                                          new List<PublisherReport>(), 
                                                                                          new Pair<long,long>(JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp, JWSchedulerDataObject.DataTimestamps.PublisherReportsTimestamp), 
                                                                                          new List<SharingLog> { new SharingLog { SharedDataType = SharedDataTypes.PublisherReport, SharingLogText = sharingLogText, Date = DateTime.Now } });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null when Settings.SharingServerRegion matches no region.
        /// </summary>
        public string SharingRegionName
        {
            get =>  JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.DisplayName;
        }

        /// <summary>
        /// With the counter set to 120 this stays false until TimerTick has brought it down to 0.
        /// </summary>
        public bool CanResendVerificationEmail => ResendVerificationCodeCounter == 0;

        /// <summary>
        /// Shown only to users with Edit access on congregation sharing whose congregation's
        /// SharingDataEncryptionType is not 'Argon2idAES256'. The create and upgrade flows set that
        /// label and re-raise this property.
        /// </summary>
        public bool ShowUpgradeSharingEncryption
        {
            get => JWSchedulerDataObject.Congregation.SharingDataEncryptionType != "Argon2idAES256" && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Picks one message by checking the selected connector's status in a fixed order. The
        /// order is: congregation missing, congregation deleted, wrong key (only while an
        /// AuthenticationKey is stored), old version with the server version in brackets, person
        /// missing, then the resent flag, then a wrong code. Anything else clears the message.
        /// </summary>
        private void SetConnectResultMessage()
        {
            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
            {
                if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationNotExist)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationNotExist1 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationNotExist2 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationNotExist3;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationDeleted)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationRecentlyDeletedFromSharing1;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationKeyIncorrect && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.AuthenticationKey))
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPasswordIncorrectMessage1;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.OldVersion)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPersonUpdated1 + " (" + JWSchedulerDataObject.SharingConnector1.SharingServerVersion + ")" + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.PleaseUpdateNWSchedulerMessage1;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.PersonNotExist)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist11 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist22 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist3 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPleaseSeeHelpSharingProblems;
                }
                else if (VerificationCodeReSent)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingVerificationCodeReSent;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.VerificationCodeIncorrect)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingVerificationCodeIncorrect;
                }
                else
                {
                    ConnectResultMessage = "";
                }
            }
            else
            {
                // Same chain as above for the connector used when IsNewSharingServer is false.
                if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationNotExist)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationNotExist1 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationNotExist2 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationNotExist3;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationDeleted)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationRecentlyDeletedFromSharing1;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationKeyIncorrect && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.AuthenticationKey))
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPasswordIncorrectMessage1;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.OldVersion)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPersonUpdated1 + " (" + JWSchedulerDataObject.SharingConnector.SharingServerVersion + ")" + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.PleaseUpdateNWSchedulerMessage1;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.PersonNotExist)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist11 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist22 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPersonNotExist3 + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPleaseSeeHelpSharingProblems;
                }
                else if (VerificationCodeReSent)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingVerificationCodeReSent;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.VerificationCodeIncorrect)
                {
                    ConnectResultMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingVerificationCodeIncorrect;
                }
                else
                {
                    ConnectResultMessage = "";
                }
            }
        }

        /// <summary>
        /// Maps the selected connector's status to a view; the first matching branch wins. Three
        /// outcomes also stop sharing, and the method always finishes by refreshing the result
        /// message. It runs on every SharingStatus change, after connect failures, and when the
        /// change-region view is left.
        /// </summary>
        public void SetCongregationSharingView()
        {
            bool _isDisabled;

            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
            {
                // Disabled means the stored congregation has a valid ID and sharing is explicitly
                // off. A null Congregation makes the comparison with false fail, so it counts as
                // not disabled.
                if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && JWSchedulerDataObject?.Congregation?.CongregationSharingEnabled == false)
                {
                    _isDisabled = true;
                }
                else
                {
                    _isDisabled = false;
                }

                // A disabled congregation shows EnableSharingView unless EnableSharingExecuteAsync
                // has set _enabledSharing, which lets the status choose the view during the
                // enabling connect.
                if (_isDisabled && _enabledSharing == false)
                {
                    CongregationSharingView = CongregationSharingViews.EnableSharingView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.NotConnected)
                {
                    if (JWSchedulerDataObject.Congregation != null)
                    {
                        if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                        {
                            CongregationID = JWSchedulerDataObject.Congregation.ID;
                        }
                    }

                    CongregationSharingView = CongregationSharingViews.ConnectView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationNotExist || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationDeleted)
                {
                    // A missing or deleted congregation leads to the password step only for users
                    // with congregation administration access and a valid stored ID. Everyone else
                    // gets the connect form.
                    if (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID) && JWSchedulerDataObject.UserAccess.HasCongregationAdministrationAccess)
                    {
                        CongregationSharingView = CongregationSharingViews.SetCongregationPasswordView;
                    }
                    else
                    {
                        CongregationSharingView = CongregationSharingViews.ConnectView;
                    }
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.CongregationKeyIncorrect)
                {
                    if (JWSchedulerDataObject.Congregation != null)
                    {
                        if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                        {
                            CongregationID = JWSchedulerDataObject.Congregation.ID;
                        }
                    }

                    CongregationSharingView = CongregationSharingViews.ConnectView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.PersonNotIdentified || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.PersonNotExist)
                {
                    CongregationSharingView = CongregationSharingViews.IdentifyView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.ComputerNotVerified || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.VerificationCodeIncorrect)
                {
                    // Only ComputerNotVerified restarts the 120-second countdown.
                    // VerificationCodeIncorrect keeps the running countdown, so a wrong code does
                    // not reset the resend wait.
                    if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.ComputerNotVerified)
                    {
                        ResendVerificationCodeCounter = 120;
                        _resendVerificationCodeTimer.Start();
                    }

                    CongregationSharingView = CongregationSharingViews.VerifyView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.OldVersion)
                {
                    CongregationSharingView = CongregationSharingViews.OldVersionView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connecting || JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Syncing)
                {
                    CongregationSharingView = CongregationSharingViews.ConnectingView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                {
                    CongregationSharingView = CongregationSharingViews.OverviewView;
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.PersonRemotelyDeleteData)
                {
                    // Remote deletion, internet errors and any unlisted status also call
                    // StopSharing, which halts the send timer and the listeners. Connected only
                    // switches to OverviewView.
                    CongregationSharingView = CongregationSharingViews.DataRemotelyDeletedView;
                    StopSharing();
                }
                else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.InternetError)
                {
                    CongregationSharingView = CongregationSharingViews.InternetConnectionErrorView;
                    StopSharing();
                }
                else
                {
                    // Fallback for statuses not named above, such as ConnectionError or
                    // ServerError.
                    CongregationSharingView = CongregationSharingViews.ErrorView;
                    StopSharing();
                }
            }
            else
            {
                // Same decision chain as above for the connector used when IsNewSharingServer is
                // false; keep the two sides in step.
                if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject?.Congregation?.ID) && JWSchedulerDataObject?.Congregation?.CongregationSharingEnabled == false)
                {
                    _isDisabled = true;
                }
                else
                {
                    _isDisabled = false;
                }

                if (_isDisabled && _enabledSharing == false)
                {
                    CongregationSharingView = CongregationSharingViews.EnableSharingView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.NotConnected)
                {
                    if (JWSchedulerDataObject.Congregation != null)
                    {
                        if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                        {
                            CongregationID = JWSchedulerDataObject.Congregation.ID;
                        }
                    }

                    CongregationSharingView = CongregationSharingViews.ConnectView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationNotExist || JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationDeleted)
                {
                    if (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID) && JWSchedulerDataObject.UserAccess.HasCongregationAdministrationAccess)
                    {
                        CongregationSharingView = CongregationSharingViews.SetCongregationPasswordView;
                    }
                    else
                    {
                        CongregationSharingView = CongregationSharingViews.ConnectView;
                    }
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.CongregationKeyIncorrect)
                {
                    if (JWSchedulerDataObject.Congregation != null)
                    {
                        if (HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                        {
                            CongregationID = JWSchedulerDataObject.Congregation.ID;
                        }
                    }

                    CongregationSharingView = CongregationSharingViews.ConnectView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.PersonNotIdentified || JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.PersonNotExist)
                {
                    CongregationSharingView = CongregationSharingViews.IdentifyView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.ComputerNotVerified || JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.VerificationCodeIncorrect)
                {
                    if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.ComputerNotVerified)
                    {
                        ResendVerificationCodeCounter = 120;
                        _resendVerificationCodeTimer.Start();
                    }

                    CongregationSharingView = CongregationSharingViews.VerifyView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.OldVersion)
                {
                    CongregationSharingView = CongregationSharingViews.OldVersionView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connecting || JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Syncing)
                {
                    CongregationSharingView = CongregationSharingViews.ConnectingView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                {
                    CongregationSharingView = CongregationSharingViews.OverviewView;
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.PersonRemotelyDeleteData)
                {
                    CongregationSharingView = CongregationSharingViews.DataRemotelyDeletedView;
                    StopSharing();
                }
                else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.InternetError)
                {
                    CongregationSharingView = CongregationSharingViews.InternetConnectionErrorView;
                    StopSharing();
                }
                else
                {
                    CongregationSharingView = CongregationSharingViews.ErrorView;
                    StopSharing();
                }
            }

            // Runs after every branch, so the message always matches the status the view was
            // chosen from.
            SetConnectResultMessage();
        }

        /// <summary>
        /// Connects the selected connector to congregationID, then either pushes local data
        /// (pushAllData) or pulls shared data. A remote-deletion status wipes local data instead. A
        /// Connected result leads to Firestore listeners, and any other result goes back to
        /// SetCongregationSharingView. An invalid ID resets the status to NotConnected, and a null
        /// connector makes the call do nothing.
        /// </summary>
        public async Task ProcessConnect(string congregationID, bool pushAllData)
        {
            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
            {
                //Connect to Using SharingConnector1
                if (JWSchedulerDataObject.SharingConnector1 != null)
                {
                    if (HelperMethods.IsCongregationIDValid(congregationID))
                    {
                        // Connect runs on a pool task with the current VerificationCode. The code
                        // is cleared straight after, so a retry needs a fresh entry.
                        await Task.Run(() => JWSchedulerDataObject.SharingConnector1.Connect(congregationID, VerificationCode));
                        VerificationCode = "";

                        // Remote deletion: disconnect while keeping that status, clear the current
                        // data, then delete the automatic backups, in that order and without any
                        // sync.
                        if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.PersonRemotelyDeleteData)
                        {
                            DisconnectCongregation(true);
                            await JWSchedulerDataObject.ClearCurrentDataAsync(true);
                            JWSchedulerDataObject.FileWriter.DeleteAllAutomaticBackups();
                        }
                        else if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected) 
                        {
                            try
                            {
                                // Shared person records are received before any push or pull
                                // starts.
                                await Task.Run(() => JWSchedulerDataObject.SharingConnector1.ReceiveSharedPersonObjectsAsync());

                                if (pushAllData)
                                {
                                    // Progress text shown while the push runs.
                                    JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Sending;

                                    // The new server pushes each SharedDataTypes value one at a
                                    // time, in enum order, awaiting each before the next.
                                    foreach (SharedDataTypes sharedDataType in Enum.GetValues(typeof(SharedDataTypes)))
                                    {
                                        await Task.Run(() => JWSchedulerDataObject.SharingConnector1.ProcessPushData(sharedDataType));
                                    }

                                    // During the enabling flow, the congregation records the
                                    // selected region and is marked sharing-enabled only after the
                                    // push has finished without throwing.
                                    if (_enabledSharing)
                                    {
                                        JWSchedulerDataObject.Congregation.SharingServerRegion = JWSchedulerDataObject.Settings.SharingServerRegion;
                                        JWSchedulerDataObject.Congregation.CongregationSharingEnabled = true;
                                    }
                                }
                                else
                                {
                                    // Without pushAllData, all shared data for the congregation is
                                    // pulled, with null as the second argument.
                                    await Task.Run(() => JWSchedulerDataObject.SharingConnector1.SyncAllSharedData(congregationID, null));
                                }

                                // Only connects started by the Connect command refresh the
                                // registration key, and that call is not awaited.
                                if (_manualConnect)
                                {
                                    _ = JWSchedulerDataObject.RefreshRegistrationKeyAsync();
                                }

                                // Users with edit rights on congregation data bring
                                // Congregation.SharingServerRegion into line with the region in
                                // Settings.
                                if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Congregation) && JWSchedulerDataObject.Congregation.SharingServerRegion != JWSchedulerDataObject.Settings.SharingServerRegion)
                                {
                                    JWSchedulerDataObject.Congregation.SharingServerRegion = JWSchedulerDataObject.Settings.SharingServerRegion;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the sync steps is shown in a crash dialog on
                                // the UI thread, and the view is re-evaluated. Execution then
                                // continues to the status check below.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new CustomErrorCrashView("SyncDataOnConnect()" + Environment.NewLine + ex.ToString())
                                    {
                                        Owner = Application.Current.MainWindow,
                                        DataContext = this
                                    }.ShowDialog();
                                }));

                                SetCongregationSharingView();
                            }

                            // Listeners start only if the status is still Connected after syncing.
                            // A status changed during the sync or by an error leads back to
                            // SetCongregationSharingView instead.
                            if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                            {
                                CreateFirestoreListeners(congregationID);
                            }
                            else
                            {
                                SetCongregationSharingView();
                            }
                        }
                    }
                    else
                    {
                        // An invalid congregation ID resets the status to NotConnected without
                        // calling Connect at all.
                        JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.NotConnected;
                        SetCongregationSharingView();
                    }
                }
            }
            else
            {
                //Connected to using SharingConnector
                if (JWSchedulerDataObject.SharingConnector != null)
                {
                    // Same flow as above for the old-server connector, apart from the push and
                    // pull calls noted below.
                    if (HelperMethods.IsCongregationIDValid(congregationID))
                    {
                        await Task.Run(() => JWSchedulerDataObject.SharingConnector.Connect(congregationID, VerificationCode));
                        VerificationCode = "";

                        if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.PersonRemotelyDeleteData)
                        {
                            DisconnectCongregation(true);
                            await JWSchedulerDataObject.ClearCurrentDataAsync(true);
                            JWSchedulerDataObject.FileWriter.DeleteAllAutomaticBackups();
                        }
                        else if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                        {
                            try
                            {
                                await Task.Run(() => JWSchedulerDataObject.SharingConnector.ReceiveSharedPersonObjectsAsync());

                                if (pushAllData)
                                {
                                    JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Sending;

                                    // The old server pushes once, with the Congregation type and a
                                    // true flag, instead of looping over every type.
                                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.ProcessPushData(SharedDataTypes.Congregation, true));

                                    if (_enabledSharing)
                                    {
                                        JWSchedulerDataObject.Congregation.SharingServerRegion = JWSchedulerDataObject.Settings.SharingServerRegion;
                                        JWSchedulerDataObject.Congregation.CongregationSharingEnabled = true;
                                    }
                                }
                                else
                                {
                                    // The old-server pull uses SyncSharedData rather than
                                    // SyncAllSharedData.
                                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.SyncSharedData(congregationID, null));
                                }

                                if (_manualConnect)
                                {
                                    _ = JWSchedulerDataObject.RefreshRegistrationKeyAsync();
                                }

                                if (CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.Congregation) && JWSchedulerDataObject.Congregation.SharingServerRegion != JWSchedulerDataObject.Settings.SharingServerRegion)
                                {
                                    JWSchedulerDataObject.Congregation.SharingServerRegion = JWSchedulerDataObject.Settings.SharingServerRegion;
                                }
                            }
                            catch (Exception ex)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    new CustomErrorCrashView("SyncDataOnConnect()" + Environment.NewLine + ex.ToString())
                                    {
                                        Owner = Application.Current.MainWindow,
                                        DataContext = this
                                    }.ShowDialog();
                                }));

                                SetCongregationSharingView();
                            }

                            if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                            {
                                CreateFirestoreListeners(congregationID);
                            }
                            else
                            {
                                SetCongregationSharingView();
                            }
                        }
                    }
                    else
                    {
                        JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.NotConnected;
                        SetCongregationSharingView();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the data send timer, then the selected connector's Firestore change listeners. Any
        /// exception while stopping the listeners is swallowed, so callers always continue with
        /// their own teardown.
        /// </summary>
        public void StopSharing()
        {
            JWSchedulerDataObject.StopSendDataTimer();

            try
            {
                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    JWSchedulerDataObject.SharingConnector1.StopFirestoreChangeListeners();
                }
                else
                {
                    JWSchedulerDataObject.SharingConnector.StopFirestoreChangeListeners();
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts the congregation listener and, if it was created, the per-data change listeners.
        /// When the congregation listener's task ends for any reason, a status other than
        /// NotConnected becomes ConnectionError and sharing stops. If that listener cannot be
        /// created, the status becomes ServerError and no change listeners are made.
        /// </summary>
        void CreateFirestoreListeners(string congregationID)
        {
            FirestoreChangeListener firestoreChangeCongregationListener;

            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
            {
                firestoreChangeCongregationListener = JWSchedulerDataObject.SharingConnector1.CreateFirestoreCongregationListener(congregationID);

                if (firestoreChangeCongregationListener != null)
                {
                    // ContinueWith runs whether the task completed, faulted or was cancelled.
                    // DisconnectCongregation sets NotConnected before stopping the listeners,
                    // which keeps this continuation from turning a deliberate stop into
                    // ConnectionError.
                    firestoreChangeCongregationListener.ListenerTask.ContinueWith(task =>
                    {
                        if (JWSchedulerDataObject.SharingConnector1.SharingStatus != SharingStatusTypes.NotConnected)
                        {
                            JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.ConnectionError;
                            StopSharing();
                        }

                        // Handle returning true marks every inner exception as handled, so a
                        // faulted listener task does not surface as an unobserved task exception.
                        task.Exception?.Flatten().Handle(ex =>
                        {
                            return true;
                        });
                    });

                    // Change listeners only get the exception-observing continuation; their ending
                    // does not touch the status.
                    List<FirestoreChangeListener> listeners = JWSchedulerDataObject.SharingConnector1.CreateFirestoreChangeListeners(congregationID);
                    if (listeners != null)
                    {
                        foreach (FirestoreChangeListener listener in listeners)
                        {
                            listener.ListenerTask.ContinueWith(task =>
                            {
                                task.Exception?.Flatten().Handle(ex =>
                                {
                                    return true;
                                });
                            });
                        }
                    }
                }
                else
                {
                    // Reached when CreateFirestoreCongregationListener returns null.
                    JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.ServerError;
                }
            }
            else
            {
                // Same listener setup as above for the old-server connector.
                firestoreChangeCongregationListener = JWSchedulerDataObject.SharingConnector.CreateFirestoreCongregationListener(congregationID);

                if (firestoreChangeCongregationListener != null)
                {
                    firestoreChangeCongregationListener.ListenerTask.ContinueWith(task =>
                    {
                        if (JWSchedulerDataObject.SharingConnector.SharingStatus != SharingStatusTypes.NotConnected)
                        {
                            JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.ConnectionError;
                            StopSharing();
                        }

                        task.Exception?.Flatten().Handle(ex =>
                        {
                            return true;
                        });
                    });

                    List<FirestoreChangeListener> listeners = JWSchedulerDataObject.SharingConnector.CreateFirestoreChangeListeners(congregationID);
                    if (listeners != null)
                    {
                        foreach (FirestoreChangeListener listener in listeners)
                        {
                            listener.ListenerTask.ContinueWith(task =>
                            {
                                task.Exception?.Flatten().Handle(ex =>
                                {
                                    return true;
                                });
                            });
                        }
                    }
                }
                else
                {
                    JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.ServerError;
                }
            }
        }

        /// <summary>
        /// Ignores other property names. For SharingStatus it refreshes the three status properties
        /// and chooses the view again. It is attached to both connectors, so a change on either one
        /// re-reads the connector that is selected.
        /// </summary>
        private void SharingStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SharingStatus")
            {
                RaisePropertyChanged("ConnectedToMessage");
                RaisePropertyChanged("ConnectedToMessageColor");
                RaisePropertyChanged("ConnectedToRegion");
                SetCongregationSharingView();
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand around the execute and can-execute methods that
        /// follow, as do the other command properties in this class.
        /// </summary>
        public ICommand EnableSharing { get => new RelayCommand(EnableSharingExecuteAsync, CanEnableSharingExecute); }
        /// <summary>
        /// Needs an authorized program, a stored congregation with a valid ID and the consents: the
        /// first box alone when the EU index is 0, both boxes when it is 1. Index -1 (unanswered)
        /// leaves the command disabled.
        /// </summary>
        private bool CanEnableSharingExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unauthorized
                   && JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID)
                   && ((CongregationInEuropeanUnionIndex == 0 && EnableSharingConsent1)
                   || (CongregationInEuropeanUnionIndex == 1 && EnableSharingConsent1 && EnableSharingConsent2));
        }
        /// <summary>
        /// Runs on the UI thread. The dialogs decide whether it goes on, and ProcessConnect is
        /// started at the end without being awaited.
        /// </summary>
        private void EnableSharingExecuteAsync()
        {
            // With the Individual program status, only an information dialog is shown.
            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual)
            {
                CustomMessageInformationSmallView customWarningView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureNotAvailableInIndividualVersion)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                customWarningView.ShowDialog();
            }
            else if (!JWSchedulerDataObject.PersonsList.Any(x => (x.Privilege == Privilege.E || x.Privilege == Privilege.MS) && !string.IsNullOrWhiteSpace(x.Email)))
            {
                // Enabling also needs at least one person with privilege E or MS and a non-blank
                // email; otherwise a dialog says so and nothing changes.
                Application.Current.Dispatcher.Invoke(new Action(() => { new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.NoAppointedBrothersWithEmail, "", "") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog(); }));
            }
            else
            {
                // The confirmation names the region chosen in Settings. Its display name is null
                // if that ID is not in SharingRegions.
                CustomQuestionMediumView questionView = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.YouHaveSelectedSharingRegion + ": " + JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.DisplayName, JWSchedulerDataObject.ProgramUI.AreYouSure)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                if (questionView.ShowDialog() == true)
                {
                    // User access is unlocked before connecting, and _enabledSharing lets
                    // SetCongregationSharingView follow the status instead of staying on
                    // EnableSharingView. This connect does not push data. If the server lacks the
                    // congregation, the password step is offered, and its command later connects
                    // with a full push.
                    JWSchedulerDataObject.UserAccess.UnlockAll();
                    _enabledSharing = true;
                    _ = ProcessConnect(JWSchedulerDataObject.Congregation.ID, false);
                }
            }
        }

        public ICommand ResendVerificationCode { get => new RelayCommand(ResendVerificationCodeExecute); }
        /// <summary>
        /// Asks for confirmation, restarts the countdown, flags the code as resent and asks the
        /// selected connector to resend a code for a congregation ID.
        /// </summary>
        private void ResendVerificationCodeExecute()
        {
            CustomAreYouSure areYouSureView = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (areYouSureView.ShowDialog() == true)
            {
                // Countdown and resent flag are set before the request, so the button disables and
                // the message changes even when the ID checks below fail.
                ResendVerificationCodeCounter = 120;
                _resendVerificationCodeTimer.Start();
                VerificationCodeReSent = true;

                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    // The stored ID is preferred, and the typed CongregationID is the fallback;
                    // with neither valid an error dialog shows the typed value.
                    if (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                    {
                        JWSchedulerDataObject.SharingConnector1.ResendVerificationCode(JWSchedulerDataObject.Congregation.ID);
                    }
                    else if (HelperMethods.IsCongregationIDValid(CongregationID))
                    {
                        JWSchedulerDataObject.SharingConnector1.ResendVerificationCode(CongregationID);
                    }
                    else
                    {
                        CustomErrorSmallView errorView = new CustomErrorSmallView("Congregation ID Invalid. (" + CongregationID + "). Please close and re-open PELDENOR Scheduler and try again.", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };

                        errorView.ShowDialog();
                    }
                }
                else
                {
                    if (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                    {
                        JWSchedulerDataObject.SharingConnector.ResendVerificationCode(JWSchedulerDataObject.Congregation.ID);
                    }
                    else if (HelperMethods.IsCongregationIDValid(CongregationID))
                    {
                        JWSchedulerDataObject.SharingConnector.ResendVerificationCode(CongregationID);
                    }
                    else
                    {
                        CustomErrorSmallView errorView = new CustomErrorSmallView("Congregation ID Invalid. (" + CongregationID + "). Please close and re-open PELDENOR Scheduler and try again.", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };

                        errorView.ShowDialog();
                    }
                }
            }
        }

        public ICommand CreateCongregationAndSetPassword { get => new RelayCommand(CreateCongregationAndSetPasswordExecute, CanCreateCongregationAndSetPasswordExecute); }
        /// <summary>
        /// Needs a stored valid congregation ID and a password that passes PasswordValid and equals
        /// its re-entry.
        /// </summary>
        private bool CanCreateCongregationAndSetPasswordExecute()
        {
            return JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID)
                   && HelperMethods.PasswordValid(CreateSharingPassword) && CreateSharingPassword == CreateSharingReEnterPassword;
        }
        /// <summary>
        /// Makes sure this computer has a SharedPerson entry before the congregation is created. If
        /// none matches Settings.SharedPersonID, the user is asked to identify themselves. The
        /// create step starts, unawaited, only when an entry exists or has just been added.
        /// </summary>
        private void CreateCongregationAndSetPasswordExecute()
        {
            // Looks up this computer's shared person by Settings.SharedPersonID.
            var sharedPerson = JWSchedulerDataObject.SharedPersons.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharedPersonID);
            if (sharedPerson == null)
            {
                CustomMessageInformationSmallView informationView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.PleaseIdentifyYourself)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                informationView.ShowDialog();

                CongregationSharingAddSharedPersonView congregationSharingAddSharedPerson = new CongregationSharingAddSharedPersonView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                if (congregationSharingAddSharedPerson.ShowDialog() == true)
                {
                    // The chosen person counts only if both emails are non-blank and equal after
                    // lower-casing and trimming, so differences in letter case or surrounding
                    // spaces do not block a match.
                    if (SelectedFilterPerson != null 
                        && !string.IsNullOrWhiteSpace(SelectedFilterPerson.Email)
                        && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Settings.Email)
                        && SelectedFilterPerson.Email.ToLower().Trim() == JWSchedulerDataObject.Settings.Email.ToLower().Trim())
                    {
                        // Settings.SharedPersonID is updated first, so later lookups and
                        // SharingPasswordLastChangedByPersonID refer to this person.
                        JWSchedulerDataObject.Settings.SharedPersonID = SelectedFilterPerson.PersonID;
                        // The new entry records this build's version numbers, an expiry
                        // DATA_EXPIRY_DAYS_ADD_SHARED_PERSON days after the current UTC time, the
                        // normalized email and the current UserAccess object.
                        sharedPerson = new SharedPerson()
                        {
                            ID = SelectedFilterPerson.PersonID,
                            ProgramVersion = ProgramConstants.PROGRAM_VERSION,
                            MinorVersion = ProgramConstants.BUILD_VERSION.ToString(),
                            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ADD_SHARED_PERSON),
                            Email = SelectedFilterPerson.Email.ToLower().Trim(),
                            UserAccess = JWSchedulerDataObject.UserAccess
                        };

                        // Added to the local list only. ProcessSendSharedPersons is called later
                        // in the create step.
                        JWSchedulerDataObject.SharedPersons.Add(sharedPerson);
                    }
                    else
                    {
                        CustomWarningInformationMediumView customWarningView = new CustomWarningInformationMediumView(JWSchedulerDataObject.ProgramUI.CongregationSharingPersonEmailNotMatch1 + Environment.NewLine + Environment.NewLine + SelectedFilterPerson.DisplayName + " " + JWSchedulerDataObject.ProgramUI.Email + " 1: " + SelectedFilterPerson.Email + Environment.NewLine + JWSchedulerDataObject.ProgramUI.YourEmail + ": " + JWSchedulerDataObject.Settings.Email + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPersonEmailNotMatch2, "", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };

                        customWarningView.ShowDialog();
                    }
                }
            }

            if (sharedPerson != null)
            {
                _ = ProcessCreateCongregationAndSetPasswordAsync();
            }

        }
        /// <summary>
        /// Order matters here. Keys from the new password are stored, then the change date, person
        /// and hint are written. If the password is being changed, the old shared data is removed.
        /// The congregation is then sent with the new key, and only on Connected are shared persons
        /// sent and a push-all connect run.
        /// </summary>
        private async Task ProcessCreateCongregationAndSetPasswordAsync()
        {
            // An empty or whitespace password stops the whole sequence.
            if (!string.IsNullOrWhiteSpace(CreateSharingPassword))
            {
                // Settings receives the outputs of the two hash helpers, not the password text.
                JWSchedulerDataObject.Settings.AuthenticationKey = HelperMethods.GetStringSha256Hash(CreateSharingPassword);
                JWSchedulerDataObject.Settings.TransferKey = HelperMethods.GetStringSha384Hash(CreateSharingPassword);

                // Recorded locally before anything is sent, so SharingPasswordLastChangedMessage
                // can show the new date and the current shared person.
                JWSchedulerDataObject.Congregation.SharingPasswordLastChangedDate = DateTime.Now;
                JWSchedulerDataObject.Congregation.SharingPasswordLastChangedByPersonID = JWSchedulerDataObject.Settings.SharedPersonID;
                // Hint is the first character, seven asterisks and the last character; for example
                // 'secret9' gives 's*******9'. A one-character password shows that character at
                // both ends.
                JWSchedulerDataObject.Congregation.SharingPasswordHint = CreateSharingPassword.First().ToString() + "*******" + CreateSharingPassword.Last().ToString();

                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    // Password change only: stop listeners and pending sends, notify elders
                    // without waiting, then wait for the old shared data to be removed before
                    // anything is sent under the new key.
                    if (_sharingPasswordChanged)
                    {
                        StopSharing();
                        JWSchedulerDataObject.HasSharedDataToSend = false;
                        // The notification uses the congregation-language text, this user's log
                        // name and the current region name.
                        _ = Task.Run(() => JWSchedulerDataObject.SharingConnector1.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationSharingPasswordChanged, JWSchedulerDataObject.GetMyLogName(), SharingRegionName));
                        await Task.Run(() => JWSchedulerDataObject.SharingConnector1.RemoveSharedData(JWSchedulerDataObject.Congregation.ID, false, true, false));
                        _sharingPasswordChanged = false;
                    }

                    JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.Sending;

                    // SendCongregation uses the new AuthenticationKey, and the steps below depend
                    // on the status it leaves behind.
                    await Task.Run(() => JWSchedulerDataObject.SharingConnector1.SendCongregation(JWSchedulerDataObject.Settings.AuthenticationKey));

                    if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                    {
                        // Marks the congregation with the newer encryption label and re-raises the
                        // upgrade prompt so it hides.
                        JWSchedulerDataObject.Congregation.SharingDataEncryptionType = "Argon2idAES256";
                        RaisePropertyChanged("ShowUpgradeSharingEncryption");

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                        // Shared persons are sent before the connect, which then pushes all data.
                        await JWSchedulerDataObject.SharingConnector1.ProcessSendSharedPersons();

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

                        // pushAllData is true here. With _enabledSharing still set by
                        // EnableSharing, ProcessConnect also marks the congregation as
                        // sharing-enabled.
                        await ProcessConnect(JWSchedulerDataObject.Congregation.ID, true);
                    }
                }
                else
                {
                    // Same sequence as above for the old-server connector.
                    if (_sharingPasswordChanged)
                    {
                        StopSharing();
                        JWSchedulerDataObject.HasSharedDataToSend = false;
                        _ = Task.Run(() => JWSchedulerDataObject.SharingConnector.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationSharingPasswordChanged, JWSchedulerDataObject.GetMyLogName(), SharingRegionName));
                        await Task.Run(() => JWSchedulerDataObject.SharingConnector.RemoveSharedData(JWSchedulerDataObject.Congregation.ID, false, true, false));
                        _sharingPasswordChanged = false;
                    }

                    JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.Sending;

                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.SendCongregation(JWSchedulerDataObject.Settings.AuthenticationKey));

                    if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                    {
                        JWSchedulerDataObject.Congregation.SharingDataEncryptionType = "Argon2idAES256";
                        RaisePropertyChanged("ShowUpgradeSharingEncryption");

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                        await JWSchedulerDataObject.SharingConnector.ProcessSendSharedPersons();

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

                        await ProcessConnect(JWSchedulerDataObject.Congregation.ID, true);
                    }
                }
            }
            else
            {
                new CustomErrorSmallView("Password is empty. Cannot Create congregation", "");
            }
        }

        public ICommand Connect { get => new RelayCommand(ConnectExecuteAsync, CanConnectExecute); }

        /// <summary>
        /// Enabled when either the stored or the typed congregation ID is valid. The password field
        /// is not required, because keys already in Settings are kept when it is empty.
        /// </summary>
        private bool CanConnectExecute()
        {
            return (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID)) ||
                   HelperMethods.IsCongregationIDValid(CongregationID);
        }

        /// <summary>
        /// Turns a typed password into keys, marks the connect as manual, and connects with the
        /// stored ID if valid or else the typed ID. Data is pushed only when EnableSharing has set
        /// _enabledSharing, and that flag is cleared afterwards.
        /// </summary>
        private async void ConnectExecuteAsync()
        {
            if (!string.IsNullOrWhiteSpace(CongregationPassword))
            {
                JWSchedulerDataObject.Settings.AuthenticationKey = HelperMethods.GetStringSha256Hash(CongregationPassword);
                JWSchedulerDataObject.Settings.TransferKey = HelperMethods.GetStringSha384Hash(CongregationPassword);
                // The plain password is cleared right after hashing, which also re-raises
                // CanConnect.
                CongregationPassword = "";
            }

            // Clearing the resent flag also refreshes the result message.
            VerificationCodeReSent = false;
            _manualConnect = true;

            if (JWSchedulerDataObject.Congregation != null && HelperMethods.IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
            {
                await ProcessConnect(JWSchedulerDataObject.Congregation.ID, _enabledSharing);
            }
            else if (HelperMethods.IsCongregationIDValid(CongregationID))
            {
                await ProcessConnect(CongregationID, _enabledSharing);
            }

            // Cleared once the connect has finished, so the enabling behaviour applies to a single
            // connect.
            _enabledSharing = false;
        }

        public ICommand Disconnect { get => new RelayCommand(DisconnectExecuteAsync, CanDisconnectExecute); }

        /// <summary>
        /// True while either connector is in any state other than NotConnected.
        /// </summary>
        private bool CanDisconnectExecute()
        {
            return JWSchedulerDataObject.SharingConnector.SharingStatus != SharingStatusTypes.NotConnected || JWSchedulerDataObject.SharingConnector1.SharingStatus != SharingStatusTypes.NotConnected;
        }

        /// <summary>
        /// After confirmation it calls DisconnectCongregation with its default argument, so the
        /// status is set to NotConnected.
        /// </summary>
        private void DisconnectExecuteAsync()
        {
            CustomAreYouSure areYouSureView = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (areYouSureView.ShowDialog() == true)
            {
                DisconnectCongregation();
            }
        }

        /// <summary>
        /// Forgets the stored keys and verification token and clears the resent flag. On the
        /// selected connector it then sets NotConnected, stops sharing, drops pending sends and
        /// asks the connector to update its status. After a remote deletion the status is kept, so
        /// DataRemotelyDeletedView stays visible.
        /// </summary>
        public void DisconnectCongregation(bool personRemotelyDeleteData = false)
        {
            JWSchedulerDataObject.Settings.AuthenticationKey = "";
            JWSchedulerDataObject.Settings.TransferKey = "";
            JWSchedulerDataObject.Settings.VerificationToken = "";

            VerificationCodeReSent = false;

            if (JWSchedulerDataObject.Settings.IsNewSharingServer)
            {
                if (!personRemotelyDeleteData)
                {
                    JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.NotConnected;
                }

                // The status is set before StopSharing, so a congregation listener that ends as a
                // result sees NotConnected and does not report ConnectionError.
                StopSharing();
                JWSchedulerDataObject.HasSharedDataToSend = false;
                JWSchedulerDataObject.SharingConnector1.UpdateSharingStatus();
            }
            else
            {
                if (!personRemotelyDeleteData)
                {
                    JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.NotConnected;
                }

                StopSharing();
                JWSchedulerDataObject.HasSharedDataToSend = false;
                JWSchedulerDataObject.SharingConnector.UpdateSharingStatus();
            }
        }

        /// <summary>
        /// Filled in by the reset dialog and cleared before each showing.
        /// </summary>
        public string ResetUserAccessCode { get; set; } = "";
        public ICommand ResetUserAccess { get => new RelayCommand(ResetUserAccessExecute); }

        /// <summary>
        /// The reset is accepted only for users with Edit access whose entered code equals a value
        /// computed from the current date with a fixed format and the invariant culture. All user
        /// access is then unlocked and the user is told to restart; anything else shows a
        /// not-approved message.
        /// </summary>
        private void ResetUserAccessExecute()
        {
            ResetUserAccessCode = "";

            CongregationSharingResetUserAccessView resetUserAccessView = new CongregationSharingResetUserAccessView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (resetUserAccessView.ShowDialog() == true)
            {
                if (JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit && ResetUserAccessCode == DateTime.Now.ToString("MM55yy", CultureInfo.InvariantCulture))
                {
                    JWSchedulerDataObject.UserAccess.UnlockAll();
                    CustomMessageInformationSmallView informationView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.Confirmed + ". Please close PELDENOR Scheduler and re-open.")
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    informationView.ShowDialog();
                }
                else
                {
                    CustomMessageInformationSmallView informationView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.NotApproved)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    informationView.ShowDialog();
                }
            }
        }

        public ICommand ChangePassword { get => new RelayCommand(ChangePasswordExecuteAsync, CanChangePasswordExecute); }
        /// <summary>
        /// Needs an authorized program and Edit access on congregation sharing; a null UserAccess
        /// disables it.
        /// </summary>
        private bool CanChangePasswordExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unauthorized && JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Two confirmations, then _sharingPasswordChanged is set and the password step is shown.
        /// Nothing is sent until the create command runs.
        /// </summary>
        private void ChangePasswordExecuteAsync()
        {
            CustomWarningSmallView customWarningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningOnlyCongregationAdministratorsShouldDoThis, JWSchedulerDataObject.ProgramUI.AreYouCongregationAdministratorAndElder)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (customWarningView.ShowDialog() == true)
            {
                CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningAffectAllSharedPersons + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.CongregationSharingPasswordChangeWarning, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                
                if (warningView.ShowDialog() == true)
                {
                    _sharingPasswordChanged = true;
                    CongregationSharingView = CongregationSharingViews.SetCongregationPasswordView;
                }
            }
        }

        public ICommand UpgradeSharingSecurity { get => new RelayCommand(UpgradeSharingSecurityExecuteAsync, CanUpgradeSharingSecurityExecute); }
        /// <summary>
        /// Needs an authorized program and Edit access on congregation sharing.
        /// </summary>
        private bool CanUpgradeSharingSecurityExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unauthorized && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }
        private void UpgradeSharingSecurityExecuteAsync()
        {
           _ = ProcessUpgradeSharingSecurity();
        }
        /// <summary>
        /// Works through SharingConnector. It stops sharing, drops pending sends and waits for the
        /// shared data to be removed. If still Connected, it then marks Connecting and the new
        /// encryption label, sends shared persons and connects with a full push.
        /// </summary>
        private async Task ProcessUpgradeSharingSecurity()
        {
            StopSharing();
            JWSchedulerDataObject.HasSharedDataToSend = false;

            await Task.Run(() => JWSchedulerDataObject.SharingConnector.RemoveSharedData(JWSchedulerDataObject.Congregation.ID, false, true, false));

            if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
            {
                // Status moves to Connecting, which SetCongregationSharingView shows as
                // ConnectingView, before the persons are sent again.
                JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.Connecting;
                JWSchedulerDataObject.Congregation.SharingDataEncryptionType = "Argon2idAES256";
                RaisePropertyChanged("ShowUpgradeSharingEncryption");

                JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                await JWSchedulerDataObject.SharingConnector.ProcessSendSharedPersons();

                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

                await ProcessConnect(JWSchedulerDataObject.Congregation.ID, true);
            }
        }

        public ICommand ChangeSharingServer { get => new RelayCommand(ChangeSharingServerExecute, CanChangeSharingServerExecute); }
        private bool CanChangeSharingServerExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Unauthorized && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// After a warning, preselects the current server in the region list and opens the
        /// change-region view.
        /// </summary>
        private void ChangeSharingServerExecute()
        {
            CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningCongregationSharingAllUsersSelectRegionMessage, JWSchedulerDataObject.ProgramUI.AreYouSure)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (warningView.ShowDialog() == true)
            {
                // The index is looked up by Settings.SharingServerID and is -1 when not found.
                SelectedChangeSharingServerRegionIndex = JWSchedulerDataObject.SharingRegions.FindIndex(x => x.ID == JWSchedulerDataObject.Settings.SharingServerID);
                CongregationSharingView = CongregationSharingViews.ChangeSharingRegionView;
            }
        }

        public ICommand ConfirmChangeSharingServer { get => new RelayCommand(ConfirmChangeSharingServerExecuteAsync, CanConfirmChangeSharingServerExecute); }
        /// <summary>
        /// Accepts indexes from 0 up to and including SharingRegions.Count. The Count value makes
        /// ElementAtOrDefault return null below, which only returns to the status view.
        /// </summary>
        private bool CanConfirmChangeSharingServerExecute()
        {
            return SelectedChangeSharingServerRegionIndex >= 0 && SelectedChangeSharingServerRegionIndex <= JWSchedulerDataObject.SharingRegions.Count;
        }
        /// <summary>
        /// Moving region deletes the congregation on the current server, then sends it again after
        /// the region switch. Choosing nothing, or the same server, just returns to the status
        /// view.
        /// </summary>
        private async void ConfirmChangeSharingServerExecuteAsync()
        {
            // ElementAtOrDefault gives null for an index outside the list instead of throwing.
            var sharingServer = JWSchedulerDataObject.SharingRegions.ElementAtOrDefault(SelectedChangeSharingServerRegionIndex);

            if (sharingServer == null || sharingServer.ID == JWSchedulerDataObject.Settings.SharingServerID)
            {
                SetCongregationSharingView();
                return;
            }

            CustomAreYouSure areYouSureView = new CustomAreYouSure()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (areYouSureView.ShowDialog() == true)
            {
                // After confirmation: stop sharing and pending sends, and email elders with the
                // new region name marked as new. Then wait for the congregation and its data to be
                // removed.
                StopSharing();
                JWSchedulerDataObject.HasSharedDataToSend = false;

                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    await Task.Run(() => JWSchedulerDataObject.SharingConnector1.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationSharing + " " + JWSchedulerDataObject.CongregationLanguageUI.RegionChanged, JWSchedulerDataObject.GetMyLogName(), sharingServer.DisplayName + " (" + JWSchedulerDataObject.CongregationLanguageUI.New.ToUpper() + ")"));
                    await Task.Run(() => JWSchedulerDataObject.SharingConnector1.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID));
                }
                else
                {
                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationSharing + " " + JWSchedulerDataObject.CongregationLanguageUI.RegionChanged, JWSchedulerDataObject.GetMyLogName(), sharingServer.DisplayName + " (" + JWSchedulerDataObject.CongregationLanguageUI.New.ToUpper() + ")"));
                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID));
                }

                // The region in Settings is switched only after the removal has been awaited, and
                // SharingRegionName is re-raised for the label.
                JWSchedulerDataObject.Settings.SharingServerRegion = sharingServer.ID;
                RaisePropertyChanged("SharingRegionName");

                if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                {
                    // Connecting is set before and again after the first connect, which runs
                    // without a push. SendCongregation then sends the congregation with the stored
                    // key, and on Connected the shared persons are sent and a push-all connect
                    // runs.
                    JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.Connecting;
                    await ProcessConnect(JWSchedulerDataObject.Congregation.ID, false);

                    // Overwrites whatever status the first connect left, so SendCongregation
                    // starts from Connecting.
                    JWSchedulerDataObject.SharingConnector1.SharingStatus = SharingStatusTypes.Connecting;

                    await Task.Run(() => JWSchedulerDataObject.SharingConnector1.SendCongregation(JWSchedulerDataObject.Settings.AuthenticationKey));

                    if (JWSchedulerDataObject.SharingConnector1.SharingStatus == SharingStatusTypes.Connected)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                        await JWSchedulerDataObject.SharingConnector1.ProcessSendSharedPersons();

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

                        await ProcessConnect(JWSchedulerDataObject.Congregation.ID, true);
                    }
                }
                else
                {
                    // Same sequence as above for the old-server connector.
                    JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.Connecting;
                    await ProcessConnect(JWSchedulerDataObject.Congregation.ID, false);

                    JWSchedulerDataObject.SharingConnector.SharingStatus = SharingStatusTypes.Connecting;

                    await Task.Run(() => JWSchedulerDataObject.SharingConnector.SendCongregation(JWSchedulerDataObject.Settings.AuthenticationKey));

                    if (JWSchedulerDataObject.SharingConnector.SharingStatus == SharingStatusTypes.Connected)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                        await JWSchedulerDataObject.SharingConnector.ProcessSendSharedPersons();

                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

                        await ProcessConnect(JWSchedulerDataObject.Congregation.ID, true);
                    }
                }
            }
        }

        public ICommand CancelChangeSharingServer { get => new RelayCommand(CancelChangeSharingServerExecute); }
        /// <summary>
        /// Leaves the change-region view by choosing the view again from the current status.
        /// </summary>
        private void CancelChangeSharingServerExecute()
        {
            SetCongregationSharingView();
        }

        public ICommand DisableSharing { get => new RelayCommand(DisableSharingExecuteAsync, CanDisableSharingExecute); }
        /// <summary>
        /// Needs Edit access and a non-null UserAccess. Unlike the other administrative commands,
        /// ProgramStatus is not checked.
        /// </summary>
        private bool CanDisableSharingExecute()
        {
            return JWSchedulerDataObject.UserAccess != null && JWSchedulerDataObject.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Two confirmations, then sharing stops. Unless the server already reports the
        /// congregation deleted or missing, elders are emailed and the congregation and its data
        /// removed, each awaited in turn. Locally, shared persons are cleared, sharing is marked
        /// disabled and the congregation is disconnected.
        /// </summary>
        private async void DisableSharingExecuteAsync()
        {
            CustomWarningSmallView customWarningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningOnlyCongregationAdministratorsShouldDoThis, JWSchedulerDataObject.ProgramUI.AreYouCongregationAdministratorAndElder)
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            if (customWarningView.ShowDialog() == true)
            {
                CustomWarningSmallView warningView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyRemoveDataFromSharingServer, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };

                if (warningView.ShowDialog() == true)
                {
                    StopSharing();

                    if (JWSchedulerDataObject.Settings.IsNewSharingServer)
                    {
                        if (JWSchedulerDataObject.SharingConnector1.SharingStatus != SharingStatusTypes.CongregationDeleted && JWSchedulerDataObject.SharingConnector1.SharingStatus != SharingStatusTypes.CongregationNotExist)
                        {
                            await Task.Run(() => JWSchedulerDataObject.SharingConnector1.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationDeletedFromSharing, JWSchedulerDataObject.GetMyLogName(), SharingRegionName));
                            await Task.Run(() => JWSchedulerDataObject.SharingConnector1.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID));
                        }
                    }
                    else
                    {
                        if (JWSchedulerDataObject.SharingConnector.SharingStatus != SharingStatusTypes.CongregationDeleted && JWSchedulerDataObject.SharingConnector.SharingStatus != SharingStatusTypes.CongregationNotExist)
                        {
                            await Task.Run(() => JWSchedulerDataObject.SharingConnector.EmailAllElders(JWSchedulerDataObject.CongregationLanguageUI.CongregationDeletedFromSharing, JWSchedulerDataObject.GetMyLogName(), SharingRegionName));
                            await Task.Run(() => JWSchedulerDataObject.SharingConnector.RemoveCongregationAndSharedData(JWSchedulerDataObject.Congregation.ID));
                        }
                    }

                    // This local cleanup runs even when the server copy was already gone.
                    JWSchedulerDataObject.SharedPersons.Clear();
                    JWSchedulerDataObject.Congregation.CongregationSharingEnabled = false;
                    DisconnectCongregation();
                }
            }
        }

        /// <summary>
        /// Re-raises every step brush; CongregationSharingView calls it on each change.
        /// </summary>
        private void RefreshColors()
        {
            RaisePropertyChanged("ConnectColor");
            RaisePropertyChanged("ConnectTickColor");
            RaisePropertyChanged("ConnectLineColor");
            RaisePropertyChanged("IdentifyColor");
            RaisePropertyChanged("IdentifyTickColor");
            RaisePropertyChanged("IdentifyLineColor");
            RaisePropertyChanged("VerifyColor");
        }

        /// <summary>
        /// Counts down once per tick and stops the timer at 0, which enables resending through
        /// CanResendVerificationEmail.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            ResendVerificationCodeCounter--;

            if (ResendVerificationCodeCounter == 0)
            {
                _resendVerificationCodeTimer.Stop();
            }
        }

        #region Test Internet Connection

        /// <summary>
        /// True while TestInternetConnectionExecute is running.
        /// </summary>
        private bool _testing = false;
        public bool Testing
        {
            get => _testing;
            set 
            { 
                if (_testing != value)
                {
                    _testing = value;
                    RaisePropertyChanged("Testing");
                }
            }
        }
        /// <summary>
        /// Each result is null before its test runs, true on success and false on failure. The four
        /// DNS checks cover a public host, the current region's cloud-function host and two fixed
        /// function hosts, in that order.
        /// </summary>
        private bool? _test1DNS;
        public bool? Test1DNS
        {
            get => _test1DNS;
            set
            {
                if (_test1DNS != value)
                {
                    _test1DNS = value;
                    RaisePropertyChanged("Test1DNS");
                }
            }
        }
        private bool? _test2DNS;
        public bool? Test2DNS
        {
            get => _test2DNS;
            set
            {
                if (_test2DNS != value)
                {
                    _test2DNS = value;
                    RaisePropertyChanged("Test2DNS");
                }
            }
        }
        private bool? _test3DNS;
        public bool? Test3DNS
        {
            get => _test3DNS;
            set
            {
                if (_test3DNS != value)
                {
                    _test3DNS = value;
                    RaisePropertyChanged("Test3DNS");
                }
            }
        }
        private bool? _test4DNS;
        public bool? Test4DNS
        {
            get => _test4DNS;
            set
            {
                if (_test4DNS != value)
                {
                    _test4DNS = value;
                    RaisePropertyChanged("Test4DNS");
                }
            }
        }

        /// <summary>
        /// HTTP results in the same order and with the same null, true and false meaning as the DNS
        /// results.
        /// </summary>
        private bool? _test1Connect;
        public bool? Test1Connect
        {
            get => _test1Connect;
            set
            {
                if (_test1Connect != value)
                {
                    _test1Connect = value;
                    RaisePropertyChanged("Test1Connect");
                }
            }
        }
        private bool? _test2Connect;
        public bool? Test2Connect
        {
            get => _test2Connect;
            set
            {
                if (_test2Connect != value)
                {
                    _test2Connect = value;
                    RaisePropertyChanged("Test2Connect");
                }
            }
        }
        private bool? _test3Connect;
        public bool? Test3Connect
        {
            get => _test3Connect;
            set
            {
                if (_test3Connect != value)
                {
                    _test3Connect = value;
                    RaisePropertyChanged("Test3Connect");
                }
            }
        }
        private bool? _test4Connect;
        public bool? Test4Connect
        {
            get => _test4Connect;
            set
            {
                if (_test4Connect != value)
                {
                    _test4Connect = value;
                    RaisePropertyChanged("Test4Connect");
                }
            }
        }

        public ICommand ShowTestInternetConnection { get => new RelayCommand(ShowTestInternetConnectionExecute); }
        /// <summary>
        /// Resets all eight results to null and opens the test dialog modally; the checks run only
        /// when TestInternetConnection is executed.
        /// </summary>
        private void ShowTestInternetConnectionExecute()
        {
            Test1DNS = Test2DNS = Test3DNS = Test4DNS = Test1Connect = Test2Connect = Test3Connect = Test4Connect = null;

            Testing = false;
            TestInternetConnectionView internetConnectionView = new TestInternetConnectionView()
            {
                Owner = Application.Current.MainWindow,
                DataContext = this
            };

            internetConnectionView.ShowDialog();
        }

        public ICommand TestInternetConnection { get => new RelayCommand(TestInternetConnectionExecute); }
        /// <summary>
        /// Runs eight checks one after another, each on a pool task awaited before the next, and
        /// sets each result as it finishes. Testing stays true for the whole run.
        /// </summary>
        private async void TestInternetConnectionExecute()
        {
            Test1DNS = Test2DNS = Test3DNS = Test4DNS = Test1Connect = Test2Connect = Test3Connect = Test4Connect = null;

            Testing = true;

            await Task.Run(delegate
            {
                try
                {
                    // Any exception from the lookup, not only a missing host, is recorded as
                    // failure.
                    Dns.GetHostEntry("google.com");
                    Test1DNS = true;
                }
                catch (Exception)
                {
                    Test1DNS = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    // The host is the current region's CloudFunction with leading characters from
                    // the scheme prefix trimmed, plus the cloudfunctions domain. A region not
                    // found in the list also ends in the catch and records false.
                    Dns.GetHostEntry(JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion).CloudFunction.TrimStart("https://".ToCharArray()) + ".cloudfunctions.net");
                    Test2DNS = true;
                }
                catch (Exception)
                {
                    Test2DNS = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    Dns.GetHostEntry("sharing-functions.example");
                    Test3DNS = true;
                }
                catch (Exception)
                {
                    Test3DNS = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    Dns.GetHostEntry("license-functions.example");
                    Test4DNS = true;
                }
                catch (Exception)
                {
                    Test4DNS = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    // Each HTTP check uses a 4000 ms timeout and no keep-alive. GetResponse throws
                    // for error status codes as well as network failures, so only a successful
                    // response gives true.
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create("https://www.google.com");
                    webRequest.KeepAlive = false;
                    webRequest.Timeout = 4000;

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        Test1Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test1Connect = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    // Falls back to the first listed region when the current one is not found, and
                    // requests a function path on the cloudfunctions domain.
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create((JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion) ?? JWSchedulerDataObject.SharingRegions.FirstOrDefault()).CloudFunction + ".cloudfunctions.net/verifyClient3");
                    webRequest.KeepAlive = false;
                    webRequest.Timeout = 4000;

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        Test2Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test2Connect = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create("https://sharing-functions.example/verifyDesktop1");
                    webRequest.KeepAlive = false;
                    webRequest.Timeout = 4000;

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        Test3Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test3Connect = false;
                }
            });

            await Task.Run(delegate
            {
                try
                {
                    // The URL comes from the license-server constant in Config.
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_GET_KEY_FUNCTION);
                    webRequest.KeepAlive = false;
                    webRequest.Timeout = 4000;

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        Test4Connect = true;
                    }
                }
                catch (Exception)
                {
                    Test4Connect = false;
                }
            });

            // Cleared after the last check. Each check catches its own exceptions, so the run
            // always reaches this point.
            Testing = false;
        }
        #endregion Test Internet Connection

        #endregion Methods
    }
}
