/*
 * Backs a territory settings screen by reading and writing settings directly on the shared
 * JWSchedulerDataObject, mainly its CongregationTerritory and CongregationApp sections. Most
 * settings are plain pass-through properties, but some changes need a confirmation dialog first,
 * and some features can only be switched on in the FreeTrial or CongregationGold program status. A
 * single territory-type selector decides which of four per-type fields (InPerson, Phone,
 * LetterWriting, Business) the nine map-button and address-display properties read and write, so
 * changing the selector re-notifies all nine. Commands add and delete address languages, open the
 * map cache folder, and empty that folder.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
    /// <summary>
    /// Holds little state of its own: the selected address language, the selected map overlay and
    /// the territory-type index. Every other property reads and writes JWSchedulerDataObject, so
    /// changes take effect on the shared data object at once and are not staged for a later save.
    /// </summary>
    public class TerritoriesSettingsViewModel : ObservableObject
    {
        /// <summary>
        /// Created once in the constructor so that the same delegate instance is attached each time
        /// a language becomes the selected address language.
        /// </summary>
        private PropertyChangedEventHandler _languageChangedEventHandler;

        /// <summary>
        /// The data object must be fully loaded before construction, because the constructor reads
        /// CongregationTerritory right away to restore the saved default map overlay.
        /// </summary>
        public TerritoriesSettingsViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;

            _languageChangedEventHandler = new PropertyChangedEventHandler(LanguageChanged);

            // ToList copies the overlays into a list owned by this view model, so the selector
            // binds to a stable list rather than to the UserInterface sequence.
            MapOverlays = UserInterface.MapOverlays.ToList();
            // Matches the stored overlay ID against the list. Because the backing field starts as
            // null, a match goes through the setter, which writes the same ID back and raises the
            // change. If no overlay has the stored ID, FirstOrDefault gives null, nothing is
            // selected, and the stored ID is left as it was.
            SelectedAppDefaultMapOverlay = MapOverlays.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapOverlayID);
        }

        /// <summary>
        /// The shared data object that all settings on this screen read from and write to. It is
        /// set only in the constructor.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        public List<MapOverlay> MapOverlays { get; set; }

        /// <summary>
        /// Reads the model value directly, so the getter always shows what is stored, whether or
        /// not the last change was confirmed.
        /// </summary>
        public bool EnableAddressLanguageNWScheduler
        {
            get { return JWSchedulerDataObject.CongregationTerritory.EnableAddressLanguageNWScheduler; }

            set
            {
                // A value equal to the stored one skips both dialogs and the notification, so
                // re-binding the same value does not ask the user again.
                if (value != JWSchedulerDataObject.CongregationTerritory.EnableAddressLanguageNWScheduler)
                {
                    // Turning the feature on and turning it off use different dialogs. Only
                    // turning it off also clears dependent settings.
                    if (value)
                    {
                        // Shows a modal question with the enable message. GetValueOrDefault turns
                        // a closed or cancelled dialog (null result) into false, so the value is
                        // stored only on an explicit yes.
                        if (new CustomQuestionSmallView(JWSchedulerDataObject.ProgramUI.TerritoryAddressLanguageEnableMessage, JWSchedulerDataObject.ProgramUI.AreYouSure) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault())
                        {
                            JWSchedulerDataObject.CongregationTerritory.EnableAddressLanguageNWScheduler = value;
                        }
                    }
                    else
                    {
                        // Warning. This will turn off all the address language features. Are you sure you want to continue?
                        CustomAreYouSure areYouSureView = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };

                        // Same rule as for enabling: a null or false dialog result leaves the
                        // feature on.
                        if (areYouSureView.ShowDialog().GetValueOrDefault())
                        {
                            JWSchedulerDataObject.CongregationTerritory.EnableAddressLanguageNWScheduler = value;
                            // The chained assignment sets all four per-type "show address
                            // language" flags to false in one statement, so none of the territory
                            // types keeps showing the address-language display after the feature
                            // is off.
                            JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherInPerson = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherPhone = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherLetterWriting = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherBusiness = false;
                        }
                    }

                    // Raised whether or not the user confirmed. If they declined, the bound
                    // control re-reads the unchanged stored value and goes back to its previous
                    // state instead of showing a value that was never saved.
                    RaisePropertyChanged("EnableAddressLanguageNWScheduler");
                }
            }
        }

        /// <summary>
        /// Backing field for the language being edited. It lives only in this view model and is not
        /// part of the saved settings.
        /// </summary>
        private Language _selectedAddressLanguage;
        /// <summary>
        /// Setting a non-null language subscribes LanguageChanged to that language's
        /// PropertyChanged. After that, edits to the language's fields are forwarded to
        /// CongregationTerritory.
        /// </summary>
        public Language SelectedAddressLanguage
        {
            get
            {
                return _selectedAddressLanguage;
            }
            set
            {
                // Compares references, so assigning the same instance again neither raises
                // notifications nor attaches the handler a second time.
                if (_selectedAddressLanguage != value)
                {
                    _selectedAddressLanguage = value;
                    RaisePropertyChanged("SelectedAddressLanguage");
                    // IsAddressLanguageSelected is computed from this property, so it has to be
                    // re-notified here to refresh any editors that are enabled or disabled by it.
                    RaisePropertyChanged("IsAddressLanguageSelected");
                    // Null means the selection was cleared, and there is no object to subscribe
                    // to.
                    if (value != null)
                    {
                        _selectedAddressLanguage.PropertyChanged += _languageChangedEventHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Derived only from SelectedAddressLanguage. It has no setter and is refreshed by that
        /// property's setter.
        /// </summary>
        public bool IsAddressLanguageSelected
        {
            get { return SelectedAddressLanguage != null; }
        }

        /// <summary>
        /// An int option stored in CongregationApp. Zero is treated as "off"; any other value turns
        /// self-assignment on and is gated by program status.
        /// </summary>
        public int AllowSelfAssignTerritoriesOption
        {
            get { return JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption; }

            set
            {
                if (JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption != value)
                {
                    // Only switching on (a non-zero value) is gated. Setting 0 is always allowed,
                    // so a user in any status can turn the feature off. For example, with a status
                    // other than FreeTrial or CongregationGold, setting 2 shows the message and
                    // stores nothing, while setting 0 goes through.
                    if (value != 0 && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        // Only a feature available in Congregation Gold.
                        CustomMessageInformationSmallView messageSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold) { Owner = Application.Current.MainWindow, DataContext = this };
                        messageSmallView.ShowDialog();

                        // Returns before storing or notifying, so the stored option stays
                        // unchanged.
                        return;
                    }

                    // The value is stored before the territories are updated, so the option
                    // already reads 0 while the loop below runs.
                    JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption = value;

                    RaisePropertyChanged("AllowSelfAssignTerritoriesOption");

                    // Turning the option off also clears the per-territory flag, so no territory
                    // stays marked as self-assignable after the option is gone.
                    if(value == 0)
                    {
                        // Where filters to territories whose flag is set and is evaluated lazily
                        // while the loop runs. Only AllowSelfAssign is changed, not the list
                        // itself, so changing items during the enumeration is fine.
                        foreach(Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.AllowSelfAssign))
                        {
                            territory.AllowSelfAssign = false;
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same gating as AllowSelfAssignTerritoriesOption: turning it on needs FreeTrial or
        /// CongregationGold status, and turning it off is always allowed.
        /// </summary>
        public bool ShowTerritoryWorkingNotes
        {
            get { return JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes; }

            set
            {
                if (JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes != value)
                {
                    // When blocked, the message is shown and the method returns without storing or
                    // notifying.
                    if (value && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FreeTrial && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
                    {
                        // Only a feature available in Congregation Gold.
                        CustomMessageInformationSmallView messageSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold) { Owner = Application.Current.MainWindow, DataContext = this };
                        messageSmallView.ShowDialog();

                        return;
                    }

                    // The value is stored only after the status check passes and only when it
                    // differs from the stored one.
                    JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes = value;
                    RaisePropertyChanged("ShowTerritoryWorkingNotes");
                }
            }
        }

        /// <summary>
        /// Backing field for the overlay chosen in the selector. The saved choice is only the
        /// overlay's ID, which is kept in CongregationTerritory.
        /// </summary>
        private MapOverlay _selectedAppDefaultMapOverlay;
        public MapOverlay SelectedAppDefaultMapOverlay
        {
            get
            {
                _ = _selectedAppDefaultMapOverlay;
                return _selectedAppDefaultMapOverlay;
            }
            set
            {
                // Overlays are compared by reference, so the instance must come from MapOverlays
                // for the selection to match what the selector shows.
                if (_selectedAppDefaultMapOverlay != value)
                {
                    _selectedAppDefaultMapOverlay = value;
                    RaisePropertyChanged("SelectedAppDefaultMapOverlay");

                    // Clearing the selection (null) updates the field and notifies, but leaves the
                    // stored AppTerritoryMapOverlayID as it was. A later reconstruction then
                    // restores the last non-null choice.
                    if (value != null)
                    {
                        JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapOverlayID = value.ID;
                    }
                }
            }
        }

        /// <summary>
        /// An int format code stored in CongregationTerritory. It is passed on unchanged to
        /// HelperMethods.GetTerritoryNotHomeDateString for the preview.
        /// </summary>
        public int SelectedTerritoryNotHomeDateFormat
        {
            get
            {
                return JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeDateFormat;
            }

            set
            {
                if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeDateFormat != value)
                {
                    JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeDateFormat = value;
                    RaisePropertyChanged("SelectedTerritoryNotHomeDateFormat");
                    // The preview text depends on this format, so it is re-notified to keep the
                    // preview in step with the selector.
                    RaisePropertyChanged("TerritoryNotHomeDisplayExample");
                }
            }
        }

        /// <summary>
        /// The time half of the not-home format. It is handled the same way as the date format and
        /// also refreshes the preview.
        /// </summary>
        public int SelectedTerritoryNotHomeTimeFormat
        {
            get
            {
                return JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeTimeFormat;
            }
            set
            {
                if (JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeTimeFormat != value)
                {
                    JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeTimeFormat = value;
                    RaisePropertyChanged("SelectedTerritoryNotHomeTimeFormat");
                    RaisePropertyChanged("TerritoryNotHomeDisplayExample");
                }
            }
        }

        /// <summary>
        /// A computed preview with no backing field. It is recalculated on every read, which is why
        /// both format setters raise its name.
        /// </summary>
        public string TerritoryNotHomeDisplayExample
        {
            get
            {
                // Formats one fixed sample moment with the current date and time codes, so the
                // preview changes only when a format changes and not with the clock.
                return HelperMethods.GetTerritoryNotHomeDateString(JWSchedulerDataObject, new DateTime(2018, 1, 20, 10, 44, 0), SelectedTerritoryNotHomeDateFormat, SelectedTerritoryNotHomeTimeFormat);
            }
        }

        /// <summary>
        /// Starts at 0, so on first display the nine per-type properties read the fields of
        /// whichever TerritoryTypes member has the value 0.
        /// </summary>
        private int _territorSettingsSelectedTerritoryTypeIndex = 0;
        /// <summary>
        /// Holds the selector's position. The nine per-type properties below all depend on it and
        /// have no backing fields of their own.
        /// </summary>
        public int TerritorSettingsSelectedTerritoryTypeIndex
        {
            get
            {
                return _territorSettingsSelectedTerritoryTypeIndex;
            }
            set
            {
                if (_territorSettingsSelectedTerritoryTypeIndex != value)
                {
                    // The index is stored before the notifications go out, so bindings that
                    // re-read the per-type properties already see the new type.
                    _territorSettingsSelectedTerritoryTypeIndex = value;
                    RaisePropertyChanged("TerritorSettingsSelectedTerritoryTypeIndex");
                    // The typed view of the index is computed from it and needs its own
                    // notification.
                    RaisePropertyChanged("TerritorSettingsSelectedTerritoryType");

                    // Each per-type property now maps to a different stored field. Without these
                    // nine notifications the screen would keep showing the previous type's values
                    // under the newly selected type.
                    RaisePropertyChanged("AppTerritoryShowMapAtHomeButton");
                    RaisePropertyChanged("AppTerritoryShowMapNotHomeButton");
                    RaisePropertyChanged("AppTerritoryShowMapDoNotCallButton");
                    RaisePropertyChanged("AppTerritoryShowMapCustom1Button");
                    RaisePropertyChanged("AppTerritoryShowMapCustom2Button");
                    RaisePropertyChanged("AppTerritoryShowMapCustom3Button");
                    RaisePropertyChanged("AppTerritoryAddressShowSuburb");
                    RaisePropertyChanged("AppTerritoryAddressShowPostalCode");
                    RaisePropertyChanged("AppTerritoryShowAddressLanguageNWPublisher");
                }
            }
        }

        /// <summary>
        /// Read-only view of the index as a TerritoryTypes value.
        /// </summary>
        public TerritoryTypes TerritorSettingsSelectedTerritoryType
        {
            get
            {
                // A direct cast, so the selector's item order must match the enum's numeric
                // values. No range check is made: an index with no enum member still casts to a
                // TerritoryTypes value.
                return (TerritoryTypes)TerritorSettingsSelectedTerritoryTypeIndex;
            }
        }

        /// <summary>
        /// One of nine per-type properties that share the same pattern: the getter picks one of
        /// four CongregationApp fields by the selected territory type, and the setter writes only
        /// that one field.
        /// </summary>
        public bool AppTerritoryShowMapAtHomeButton
        {
            get
            {
                // The getter checks InPerson, Phone and LetterWriting in turn.
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting;
                }
                else
                {
                    // Any type that is not one of the three checked above reads the Business field
                    // here, including a value cast from an index with no enum member.
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness;
                }
            }
            // The setter names all four types explicitly. A type that matches none of them changes
            // nothing, though the notification below still fires.
            set
            {
                // Each branch also requires the new value to differ from the stored one. If it
                // does not, the remaining branches are tested, but they cannot match because their
                // type check fails, so nothing is written.
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness = value;
                }

                // Raised unconditionally, even when nothing was stored, so the bound control
                // always re-reads the stored field for the current type.
                RaisePropertyChanged("AppTerritoryShowMapAtHomeButton");
            }
        }

        /// <summary>
        /// Same per-type read/write pattern, here for the not-home map button. Each of the four
        /// types has its own stored field.
        /// </summary>
        public bool AppTerritoryShowMapNotHomeButton
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowMapNotHomeButton");
            }
        }

        /// <summary>
        /// Same per-type pattern, for the do-not-call map button.
        /// </summary>
        public bool AppTerritoryShowMapDoNotCallButton
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowMapDoNotCallButton");
            }
        }

        /// <summary>
        /// Same per-type pattern, for the first custom map button.
        /// </summary>
        public bool AppTerritoryShowMapCustom1Button
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowMapCustom1Button");
            }
        }

        /// <summary>
        /// Same per-type pattern, for the second custom map button.
        /// </summary>
        public bool AppTerritoryShowMapCustom2Button
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowMapCustom2Button");
            }
        }

        /// <summary>
        /// Same per-type pattern, for the third custom map button.
        /// </summary>
        public bool AppTerritoryShowMapCustom3Button
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowMapCustom3Button");
            }
        }

        /// <summary>
        /// Same per-type pattern, for showing the suburb in addresses.
        /// </summary>
        public bool AppTerritoryAddressShowSuburb
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryAddressShowSuburb");
            }
        }

        /// <summary>
        /// Same per-type pattern, for showing the postal code in addresses.
        /// </summary>
        public bool AppTerritoryAddressShowPostalCode
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness)
                {
                    JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryAddressShowPostalCode");
            }
        }

        /// <summary>
        /// Same per-type pattern, but the four fields live in CongregationTerritory, not
        /// CongregationApp. They are the same flags that EnableAddressLanguageNWScheduler clears
        /// when the feature is turned off.
        /// </summary>
        public bool AppTerritoryShowAddressLanguageNWPublisher
        {
            get
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson)
                {
                    // When the address-language feature is off these flags have all been set to
                    // false, so every type reads false until they are set again.
                    return JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherInPerson;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone)
                {
                    return JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherPhone;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting)
                {
                    return JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherLetterWriting;
                }
                else
                {
                    return JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherBusiness;
                }
            }
            set
            {
                if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.InPerson && value != JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherInPerson)
                {
                    JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherInPerson = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Phone && value != JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherPhone)
                {
                    JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherPhone = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.LetterWriting && value != JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherLetterWriting)
                {
                    JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherLetterWriting = value;
                }
                else if (TerritorSettingsSelectedTerritoryType == TerritoryTypes.Business && value != JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherBusiness)
                {
                    JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherBusiness = value;
                }

                RaisePropertyChanged("AppTerritoryShowAddressLanguageNWPublisher");
            }
        }

        /// <summary>
        /// Runs for a change to any property of a language this view model has subscribed to. The
        /// sender and the property name are ignored, so every kind of edit is handled the same way.
        /// </summary>
        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards to CongregationTerritory without passing which language changed.
            JWSchedulerDataObject.CongregationTerritory.LanguageChanged();
        }

        /// <summary>
        /// Adding a language is allowed only when the user's territories access is Edit.
        /// </summary>
        private bool CanNewLanguageExecute()
        {
            return JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Creates a language, makes it the selection, and then registers it with
        /// CongregationTerritory.
        /// </summary>
        private void NewLanguageExecute()
        {
            // Assigning through the property, not the field, attaches the change handler and
            // raises IsAddressLanguageSelected before the language is added.
            SelectedAddressLanguage = new Language()
            {
                ID = JWSchedulerDataObject.Random.Next(899999) + 100000,
                Name = "<" + JWSchedulerDataObject.ProgramUI.Language + ">"
            };

            // Added after the selection is set, so the object that was just selected is the same
            // instance registered with CongregationTerritory.
            JWSchedulerDataObject.CongregationTerritory.AddLanguage(SelectedAddressLanguage);
        }
        /// <summary>
        /// A new RelayCommand is built on every read, so each binding gets its own command
        /// instance, and CanExecute is re-evaluated through the delegate each time.
        /// </summary>
        public ICommand NewLanguage
        {
            get
            {
                // The execute and can-execute delegates both call this view model's methods, so
                // the command always uses the current selection and access level.
                return new RelayCommand(() => NewLanguageExecute(), () => CanNewLanguageExecute());
            }
        }

        /// <summary>
        /// Deleting needs both a selected language and Edit access. The null check keeps
        /// DeleteLanguageExecute from reading SelectedAddressLanguage.ID on a null selection.
        /// </summary>
        private bool CanDeleteLanguageExecute()
        {
            return SelectedAddressLanguage != null && JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected language by ID.
        /// </summary>
        private void DeleteLanguageExecute()
        {
            // The third constructor argument is an empty string. The dialog result decides whether
            // anything is removed.
            CustomQuestionMediumView customQuestionMediumView = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.NotSendIndividually, JWSchedulerDataObject.ProgramUI.AreYouSure, "") { Owner = Application.Current.MainWindow, DataContext = this };

            if (customQuestionMediumView.ShowDialog().GetValueOrDefault())
            {
                // Removal goes by the language's ID, not by the object, so the stored entry with
                // that ID is removed. SelectedAddressLanguage is not changed here.
                JWSchedulerDataObject.CongregationTerritory.RemoveLanguage(SelectedAddressLanguage.ID);
            }
        }
        /// <summary>
        /// Built fresh on each read, like NewLanguage, with CanDeleteLanguageExecute as its guard.
        /// </summary>
        public ICommand DeleteLanguage
        {
            get
            {
                return new RelayCommand(() => DeleteLanguageExecute(), () => CanDeleteLanguageExecute());
            }
        }

        // Map Cache
        private void OpenMapCacheFolderExecute()
        {
            // Opens the map cache folder through the operating system shell, so it appears in the
            // system's default folder viewer.
            Process prc = new Process();

            prc.StartInfo.FileName = ProgramConstants.MAP_CACHE_FOLDER;
            // UseShellExecute has to be true so that the shell opens a folder path. Without it,
            // Start would try to run the path as a program.
            prc.StartInfo.UseShellExecute = true;
            // An empty verb makes the shell use the default action for the path.
            prc.StartInfo.Verb = "";
            try
            {
                // If the folder is missing or the shell cannot open it, Start throws, and the
                // exception is handled below.
                prc.Start();
            }
            catch (Exception)
            {
                // The dialog is shown through the application dispatcher so that it runs on the UI
                // thread, whichever thread the failure happened on.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    CustomMessageInformationMedium informationView = new CustomMessageInformationMedium(JWSchedulerDataObject.ProgramUI.ComputerCannotOpenFile, "", "") { Owner = Application.Current.MainWindow, DataContext = this };
                    informationView.ShowDialog();
                }));
            }
        }
        /// <summary>
        /// This command has no can-execute delegate, so it is always enabled, whatever the user's
        /// access level.
        /// </summary>
        public ICommand OpenMapCacheFolder
        {
            get
            {
                return new RelayCommand(() => OpenMapCacheFolderExecute());
            }
        }

        /// <summary>
        /// After a confirmation, empties the map cache folder but leaves the folder itself in
        /// place.
        /// </summary>
        private void ClearMapCacheExecute()
        {
            CustomAreYouSure areYouSureView = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };

            // A cancelled or closed dialog gives false here, so nothing is deleted.
            if (areYouSureView.ShowDialog().GetValueOrDefault())
            {
                try
                {
                    // DirectoryInfo only wraps the path. If the folder does not exist, GetFiles
                    // throws, and the error view below shows that exception.
                    DirectoryInfo di = new DirectoryInfo(ProgramConstants.MAP_CACHE_FOLDER);

                    // Files at the top level are deleted first, one by one. If one delete fails,
                    // the loop stops and the files already deleted stay deleted.
                    foreach (FileInfo file in di.GetFiles())
                    {
                        file.Delete();
                    }

                    // Then each subfolder is removed. Only the contents go, so the cache folder
                    // stays available for later use.
                    foreach (DirectoryInfo dir in di.GetDirectories())
                    {
                        // Passing true deletes each subfolder with everything it contains, so
                        // nested cached files are removed without walking the tree here.
                        dir.Delete(true);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while clearing is shown in the crash view with the full
                    // exception text, again through the dispatcher so the view opens on the UI
                    // thread.
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        CustomErrorCrashView errorView = new CustomErrorCrashView(ex.ToString()) { Owner = Application.Current.MainWindow, DataContext = this };
                        errorView.ShowDialog();
                    }));
                }
            }
        }
        /// <summary>
        /// Like OpenMapCacheFolder, this command has no can-execute guard. The confirmation dialog
        /// is the only check before files are deleted.
        /// </summary>
        public ICommand ClearMapCache
        {
            get
            {
                return new RelayCommand(() => ClearMapCacheExecute());
            }
        }
    }
}
