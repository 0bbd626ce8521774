/*
 * Bindable state for the territories screen: the selected address's type and language, filtered
 * address and apartment lists, per-territory counts and completion, the current assignment and who
 * it goes to, self-assign and check-out/in flags, and map image size and compression figures. Most
 * properties keep a backing field and raise PropertyChanged only when the value really changes,
 * then also raise the names of computed properties that read it. For example, changing a filter
 * index re-raises TerritoryAddressesFiltered. Computed lists and strings query
 * JWSchedulerDataObject on every read and hand back newly built results, so a view only sees fresh
 * data after the matching name is raised. A few setters go further and delete apartments, rebuild
 * the assign-to list, or push changes into the current assignment or the map compression.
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
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels {
    partial class TerritoriesViewModel : ObservableObject {
        #region Properties

        #region Addresses
        /// <summary>
        /// Exposes the selected address's AddressType as a combo index, so index order must match
        /// the TerritoryAddressTypes values; with nothing selected it reads 0 and writes are
        /// ignored.
        /// </summary>
        public int SelectedTerritoryAddressAddressTypeIndex {
            get {
                if(SelectedTerritoryAddress == null) {
                    return 0;
                }

                return SelectedTerritoryAddress.AddressType;
            }
            set {
                if(SelectedTerritoryAddress != null) {
                    if(SelectedTerritoryAddress.AddressType != value) {
                        // Confirmation is only asked when leaving Occupied; any other current type
                        // changes straight away. The dialog gets this view model as DataContext,
                        // and a closed or cancelled dialog (null result) counts as a refusal.
                        if(SelectedTerritoryAddress.AddressType != (int)TerritoryAddressTypes.Occupied || new CustomAreYouSure { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog().GetValueOrDefault()) {
                            // Any type change removes all apartments of the address. ToList takes
                            // a snapshot first so deleting does not alter the sequence being
                            // walked.
                            if(SelectedTerritoryAddress.HasApartments) {
                                foreach(TerritoryAddressApartment territoryAddressApartment in JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryAddressID == SelectedTerritoryAddress.ID).ToList()) {
                                    JWSchedulerDataObject.DeleteTerritoryAddressApartment(territoryAddressApartment.ID, false);
                                }
                            }

                            SelectedTerritoryAddress.AddressType = value;
                            // Apartments are re-raised so a view showing them rebuilds from the
                            // now emptied store.
                            RaisePropertyChanged("SelectedTerritoryAddressAddressTypeIndex");
                            RaisePropertyChanged("SelectedTerritoryAddressApartments");
                        }

                        //-- Clear the name, phone and number on No address
                        if(SelectedTerritoryAddress.AddressType == (int)TerritoryAddressTypes.NoAddress) {
                            // The chained assignment gives Number, Name and Phone the same empty
                            // string.
                            SelectedTerritoryAddress.Number = SelectedTerritoryAddress.Name = SelectedTerritoryAddress.Phone = "";
                        }

                        //-- When address is unavailable, set status to 0
                        if(SelectedTerritoryAddress.AddressType == (int)TerritoryAddressTypes.Occupied) {
                            SelectedTerritoryAddress.Status = (int)TerritoryAddressStatusTypes.Available;
                        }

                        // Raised last because AddressCanHaveNumber reads the type that may just
                        // have changed.
                        RaisePropertyChanged("AddressCanHaveNumber");
                    }
                }
            }
        }

        public Territory SelectedTerritoryMoveAddressTerritory {
            get {
                return _selectedTerritoryMoveAddressTerritory;
            }
            set {
                if(_selectedTerritoryMoveAddressTerritory != value) {
                    _selectedTerritoryMoveAddressTerritory = value;
                    RaisePropertyChanged("SelectedTerritoryMoveAddressTerritory");
                }
            }
        }

        public bool AddressCanHaveNumber {
            get {
                // False only for NoAddress, the same type whose Number the setter blanks, so the
                // number field can be disabled for it.
                return SelectedTerritoryAddress.AddressType != (int)TerritoryAddressTypes.NoAddress;
            }
        }
        #endregion Addresses

        #region Filters
        /// <summary>
        /// Index 0 means no type filter; any other index n keeps addresses whose AddressType is n -
        /// 1 (index 3 keeps type 2). Setting it re-raises the filtered list.
        /// </summary>
        public int SelectedTerritoryAddressTypeFilterIndex {
            get {
                return _selectedTerritoryAddressTypeFilterIndex;
            }
            set {
                if(_selectedTerritoryAddressTypeFilterIndex != value) {
                    _selectedTerritoryAddressTypeFilterIndex = value;
                    RaisePropertyChanged("SelectedTerritoryAddressTypeFilterIndex");
                    RaisePropertyChanged("TerritoryAddressesFiltered");
                }
            }
        }

        /// <summary>
        /// Same offset rule as the type filter, applied to Status: 0 shows every status, index n
        /// keeps Status n - 1.
        /// </summary>
        public int SelectedTerritoryStatusTypeFilterIndex {
            get {
                return _selectedTerritoryStatusTypeFilterIndex;
            }
            set {
                if(_selectedTerritoryStatusTypeFilterIndex != value) {
                    _selectedTerritoryStatusTypeFilterIndex = value;
                    RaisePropertyChanged("SelectedTerritoryStatusTypeFilterIndex");
                    RaisePropertyChanged("TerritoryAddressesFiltered");
                }
            }
        }

        /// <summary>
        /// Keeps addresses of the selected territory that pass both filter indexes, then sorts by
        /// suburb, street and the value HelperMethods.GetNumbersFromString takes from Number. Every
        /// read runs the query again and returns a new list.
        /// </summary>
        public List<TerritoryAddress> TerritoryAddressesFiltered {
            get {
                if(SelectedTerritory == null) {
                    // An empty list instead of null gives bindings a collection to show when no
                    // territory is selected.
                    return new List<TerritoryAddress>();
                }

                return JWSchedulerDataObject.TerritoryAddressesList
                    .Where(x => {
                        if(x.TerritoryID == SelectedTerritory.ID) {

                            //-- Address Type
                            if(SelectedTerritoryAddressTypeFilterIndex == 0 || SelectedTerritoryAddressTypeFilterIndex - 1 == x.AddressType) {

                                //-- Address Status
                                if(SelectedTerritoryStatusTypeFilterIndex == 0 || SelectedTerritoryStatusTypeFilterIndex - 1 == x.Status) {
                                    return true;
                                }
                            }
                        }

                        return false;
                    })
                    .OrderBy(x => x.Suburb)
                    .ThenBy(x => x.Street)
                    .ThenBy(x => HelperMethods.GetNumbersFromString(x.Number))
                    .ToList()
                    ;
            }
        }
        #endregion Filters

        #region Apartments
        /// <summary>
        /// The apartment language index reads this selection, so it is raised together with the
        /// selection flag.
        /// </summary>
        public TerritoryAddressApartment SelectedTerritoryAddressApartment {
            get {
                return _selectedTerritoryAddressApartment;
            }
            set {
                if(_selectedTerritoryAddressApartment != value) {
                    _selectedTerritoryAddressApartment = value;
                    RaisePropertyChanged("SelectedTerritoryAddressApartment");
                    RaisePropertyChanged("IsTerritoryAddressApartmentSelected");
                    RaisePropertyChanged("SelectedTerritoryAddressApartmentLanguageIndex");
                }
            }
        }

        public bool IsTerritoryAddressApartmentSelected {
            get {
                return SelectedTerritoryAddressApartment != null;
            }
        }

        /// <summary>
        /// Apartments of the selected address, ordered by the number
        /// HelperMethods.GetNumbersFromString takes from each Number. A new collection is built per
        /// read, so items added to or removed from the store appear only after this name is raised
        /// again.
        /// </summary>
        public ObservableCollection<TerritoryAddressApartment> SelectedTerritoryAddressApartments {
            get {
                if(SelectedTerritoryAddress == null) {
                    return new ObservableCollection<TerritoryAddressApartment>();
                }

                return JWSchedulerDataObject.TerritoryAddressApartments
                    .Where(x => x.TerritoryAddressID == SelectedTerritoryAddress.ID)
                    .OrderBy(x => HelperMethods.GetNumbersFromString(x.Number))

                    .ToList()
                    .ToObservableCollection()
                    ;
            }
        }
        #endregion Apartments

        /// <summary>
        /// Text of the territory size: addresses that are not Occupied plus every apartment in the
        /// territory, followed by the apartment count in brackets when there are any. With 10 such
        /// addresses and 4 apartments it reads "14 (4 " + the ProgramUI.Apartments label + ")";
        /// with no territory it is empty.
        /// </summary>
        public string SelectedTerritoryAddressesCount {
            get {
                string addressesCount = "";

                if(SelectedTerritory != null) {
                    addressesCount = (JWSchedulerDataObject.TerritoryAddressesList.Count(x => x.TerritoryID == SelectedTerritory.ID && x.AddressType != (int)TerritoryAddressTypes.Occupied) +
                                JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID)).ToString();

                    //-- Apartments count
                    int apartmentsCount = JWSchedulerDataObject.TerritoryAddressApartments.Count(x => x.TerritoryID == SelectedTerritory.ID);

                    // With no apartments the brackets are left off, so 10 addresses read just
                    // "10".
                    if(apartmentsCount > 0) {
                        addressesCount += " (" + apartmentsCount + " " + JWSchedulerDataObject.ProgramUI.Apartments + ")";
                    }
                }

                return addressesCount;
            }
        }

        public string SelectedTerritoryCompletedPercentage {
            get {
                if(SelectedTerritory != null) {
                    // A result of 0 or less gives an empty string, so an untouched territory shows
                    // nothing instead of "0%".
                    int totalPercentage = HelperMethods.GetTerritoryCompletedPercentage(JWSchedulerDataObject, SelectedTerritory.ID);
                    if(totalPercentage > 0) {
                        return totalPercentage + "%";
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// The NewLetterWriting and NewPhoneWitnessing properties are plain auto-properties with no
        /// change notification, so a bound view does not see values set from code unless it binds
        /// again.
        /// </summary>
        public Territory NewLetterWritingTerritory {
            get;
            set;
        }

        public TerritoryCategory NewLetterWritingTerritoryCategory {
            get;
            set;
        }

        public TerritoryArea NewLetterWritingTerritoryArea {
            get;
            set;
        }

        public Territory NewPhoneWitnessingTerritory {
            get;
            set;
        }

        public TerritoryCategory NewPhoneWitnessingTerritoryCategory {
            get;
            set;
        }

        public TerritoryArea NewPhoneWitnessingTerritoryArea {
            get;
            set;
        }

        public TerritoryLabel SelectedTerritoryLabel {
            get {
                return _selectedTerritoryLabel;
            }
            set {
                if(_selectedTerritoryLabel != value) {
                    _selectedTerritoryLabel = value;
                    RaisePropertyChanged("SelectedTerritoryLabel");
                }
            }
        }

        /// <summary>
        /// Plain flags with no change notification, one per convert option.
        /// </summary>
        public bool ConvertTypeAvailable {
            get;
            set;
        }

        public bool ConvertTypeAtHome {
            get;
            set;
        }

        public bool ConvertTypeDoNotCall {
            get;
            set;
        }
        public bool ConvertTypeCustom1 {
            get;
            set;
        }
        public bool ConvertTypeCustom2 {
            get;
            set;
        }
        public bool ConvertTypeCustom3 {
            get;
            set;
        }
        /// <summary>
        /// True only when a territory is selected and EnableAddressLanguageNWScheduler is switched
        /// on for the congregation territory settings.
        /// </summary>
        public bool ShowAddressLanguage {
            get {
                if(SelectedTerritory == null || JWSchedulerDataObject.CongregationTerritory.EnableAddressLanguageNWScheduler == false) {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// The congregation's own language is put at index 0, ahead of the territory languages.
        /// ToList gives a new list each read, so the Insert does not change LanguagesList.
        /// </summary>
        public List<Language> AddressLanguages {
            get {
                List<Language> languages = JWSchedulerDataObject.CongregationTerritory.LanguagesList.ToList();
                languages.Insert(0, JWSchedulerDataObject.CongregationLanguage);

                return languages;
            }
        }

        public int SelectedTerritoryAddressLanguageIndex {
            get {
                if(SelectedTerritoryAddress != null) {
                    // FindIndex returns -1 when the address's LanguageID is not in the list, which
                    // leaves a bound combo with no selection.
                    return AddressLanguages.FindIndex(x => x.ID == SelectedTerritoryAddress.LanguageID);
                }

                return 0;
            }
            set {
                if(SelectedTerritoryAddress != null) {
                    // An index outside the list, such as -1 when a combo clears, makes
                    // ElementAtOrDefault return null, so the language ID becomes 0.
                    int selectedLanguageId = AddressLanguages.ElementAtOrDefault(value)?.ID ?? 0;
                    if(selectedLanguageId != SelectedTerritoryAddress.LanguageID) {
                        SelectedTerritoryAddress.LanguageID = selectedLanguageId;
                        RaisePropertyChanged("SelectedTerritoryAddressLanguageIndex");
                    }
                }
            }
        }
        /// <summary>
        /// Works like the address language index, but on the selected apartment; the apartment
        /// setter re-raises this name when the selection changes.
        /// </summary>
        public int SelectedTerritoryAddressApartmentLanguageIndex {
            get {
                if(SelectedTerritoryAddressApartment != null) {
                    return AddressLanguages.FindIndex(x => x.ID == SelectedTerritoryAddressApartment.LanguageID);
                }

                return 0;
            }
            set {
                if(SelectedTerritoryAddressApartment != null) {
                    // Index 0 stores the congregation language's ID, since AddressLanguages puts
                    // that language first.
                    int selectedLanguageId = AddressLanguages.ElementAtOrDefault(value)?.ID ?? 0;
                    if(selectedLanguageId != SelectedTerritoryAddressApartment.LanguageID) {
                        SelectedTerritoryAddressApartment.LanguageID = selectedLanguageId;
                        RaisePropertyChanged("SelectedTerritoryAddressApartmentLanguageIndex");
                    }
                }
            }
        }
        public int SelectedLanguageIndex {
            get {
                return _selectedLanguageIndex;
            }
            set {
                if(_selectedLanguageIndex != value) {
                    _selectedLanguageIndex = value;
                    RaisePropertyChanged("SelectedLanguageIndex");
                }
            }
        }

        public TerritoryAssignment SelectedTerritoryAssignment {
            get {
                return _selectedTerritoryAssignment;
            }
            set {
                if(_selectedTerritoryAssignment != value) {
                    _selectedTerritoryAssignment = value;
                    RaisePropertyChanged("SelectedTerritoryAssignment");
                }
            }
        }

        /// <summary>
        /// Get the assigned TerritoryAssignment for the selected territory
        /// </summary>
        public TerritoryAssignment SelectedAssignedTerritoryAssignment {
            get {
                return _selectedAssignedTerritoryAssignment;
            }
            // The assigned date and the assigned flag are both computed from this assignment, so
            // they are raised with it.
            set {
                if(_selectedAssignedTerritoryAssignment != value) {
                    _selectedAssignedTerritoryAssignment = value;
                    RaisePropertyChanged("SelectedAssignedTerritoryAssignment");
                    RaisePropertyChanged("SelectedTerritoryDateAssigned");
                    RaisePropertyChanged("IsSelectedTerritoryAssigned");
                }
            }
        }

        /// <summary>
        /// Null when there is no current assignment or when it has no DateAssigned, and several
        /// check-in, check-out and lock flags read that null as "not assigned".
        /// </summary>
        public DateTime? SelectedTerritoryDateAssigned {
            get {
                return SelectedAssignedTerritoryAssignment?.DateAssigned;
            }
        }

        public bool IsSelectedTerritoryAssigned {
            get {
                return SelectedAssignedTerritoryAssignment != null;
            }
        }

        /// <summary>
        /// Name of whoever holds the territory. An existing assignment is checked first: publisher
        /// ID, then field service group ID, then neighbour congregation ID, and the first one set
        /// is looked up. Without an assignment the current picker selections are used in the same
        /// order. A missing match gives an empty string.
        /// </summary>
        public string SelectedTerritoryAssignToPersonGroupCongregation {
            get {
                if(SelectedAssignedTerritoryAssignment != null) {
                    if(SelectedAssignedTerritoryAssignment.PublisherID != 0) {
                        return JWSchedulerDataObject.PersonListAssignTerritory.FirstOrDefault(x => x.PersonID == SelectedAssignedTerritoryAssignment.PublisherID)?.DisplayName ?? "";
                    } else if(SelectedAssignedTerritoryAssignment.FieldServiceGroupID != 0) {
                        return JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == SelectedAssignedTerritoryAssignment.FieldServiceGroupID)?.Name ?? "";
                    } else if(SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID != "") {
                        return JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID)?.Name ?? "";
                    }
                } else {
                    if(SelectedPublisher != null) {
                        return JWSchedulerDataObject.PersonListAssignTerritory.FirstOrDefault(x => x.PersonID == SelectedPublisher.PersonID)?.DisplayName ?? "";
                    } else if(SelectedFieldServiceGroup != null) {
                        return JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == SelectedFieldServiceGroup.ID)?.Name ?? "";
                    } else if(SelectedPublicSpeakerCongregation != null) {
                        return JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == SelectedPublicSpeakerCongregation.ID)?.Name ?? "";
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// Changing the assign-to type rebuilds the candidate list through
        /// CreateTerritoryAssignToList after the notifications are sent.
        /// </summary>
        public int SelectedTerritoryAssignToTypeIndex {
            get {
                return _selectedTerritoryAssignToTypeIndex;
            }
            set {
                if(_selectedTerritoryAssignToTypeIndex != value) {
                    _selectedTerritoryAssignToTypeIndex = value;
                    RaisePropertyChanged("SelectedTerritoryAssignToTypeIndex");
                    RaisePropertyChanged("SelectedTerritoryAssignToType");

                    CreateTerritoryAssignToList();
                }
            }
        }

        public TerritoryAssignToTypes SelectedTerritoryAssignToType {
            get {
                // The index is cast straight to TerritoryAssignToTypes, so the combo's item order
                // must follow the enum's numeric values.
                return (TerritoryAssignToTypes)SelectedTerritoryAssignToTypeIndex;
            }
        }

        /// <summary>
        /// Every change to the search text rebuilds the candidate list, so typing each letter
        /// filters again.
        /// </summary>
        public string TerritoryAssignToSearchText {
            get {
                return _territoryAssignToSearchText;
            }
            set {
                if(_territoryAssignToSearchText != value) {
                    _territoryAssignToSearchText = value;
                    RaisePropertyChanged("TerritoryAssignToSearchText");

                    //-- Update the list
                    CreateTerritoryAssignToList();
                }
            }
        }

        /// <summary>
        /// True when the existing assignment names a publisher or a publisher is picked, so one
        /// check covers both assigned and not yet assigned territories.
        /// </summary>
        public bool IsAssignToPublisherSelected {
            get {
                if((SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.PublisherID != 0) || SelectedPublisher != null) {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Same rule for field service groups, using a nonzero group ID or a picked group.
        /// </summary>
        public bool IsAssignToFieldServiceGroupSelected {
            get {
                if((SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.FieldServiceGroupID != 0) || SelectedFieldServiceGroup != null) {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Same rule for neighbour congregations, whose ID is a string compared with the empty
        /// string.
        /// </summary>
        public bool IsAssignToNeighborCongregationSelected {
            get {
                if((SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.PublicSpeakerCongregationID != "") || SelectedPublicSpeakerCongregation != null) {
                    return true;
                }

                return false;
            }
        }
        public bool IsAssignToPublisherOrFieldServiceGroupSelected {
            get {
                return IsAssignToPublisherSelected || IsAssignToFieldServiceGroupSelected;
            }
        }

        /// <summary>
        /// Shown only when the app shows territories, self-assigning is enabled as an option, a
        /// territory is selected and it does not yet allow self-assign. ShowRemoveSelfAssign uses
        /// the same checks with AllowSelfAssign flipped, so at most one of the two is true.
        /// </summary>
        public bool ShowAllowSelfAssign {
            get {
                if(JWSchedulerDataObject.CongregationApp.AppShowTerritories && JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption != 0 && SelectedTerritory != null && !SelectedTerritory.AllowSelfAssign) {
                    return true;
                }

                return false;
            }
        }
        public bool ShowRemoveSelfAssign {
            get {
                if(JWSchedulerDataObject.CongregationApp.AppShowTerritories && JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption != 0 && SelectedTerritory != null && SelectedTerritory.AllowSelfAssign) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// With no territory selected this is false, not true, even though nothing is
        /// self-assigned.
        /// </summary>
        public bool SelectedTerritoryNotSelfAssigned {
            get {
                return SelectedTerritory != null && !SelectedTerritory.AllowSelfAssign;
            }
        }

        /// <summary>
        /// Candidate lists and selections below compare by reference, so setting an equal but
        /// separate object still raises a notification.
        /// </summary>
        public List<Person> PublishersList {
            get {
                return _publishersList;
            }
            set {
                if(_publishersList != value) {
                    _publishersList = value;
                    RaisePropertyChanged("PublishersList");
                }
            }
        }

        public Person SelectedPublisher {
            get {
                return _selectedPublisher;
            }
            set {
                if(_selectedPublisher != value) {
                    _selectedPublisher = value;
                    RaisePropertyChanged("SelectedPublisher");
                }
            }
        }


        public List<FieldServiceGroup> FieldServiceGroupsList {
            get {
                return _fieldServiceGroupsList;
            }
            set {
                if(_fieldServiceGroupsList != value) {
                    _fieldServiceGroupsList = value;
                    RaisePropertyChanged("FieldServiceGroupsList");
                }
            }
        }

        public FieldServiceGroup SelectedFieldServiceGroup {
            get {
                return _selectedFieldServiceGroup;
            }
            set {
                if(_selectedFieldServiceGroup != value) {
                    _selectedFieldServiceGroup = value;
                    RaisePropertyChanged("SelectedFieldServiceGroup");
                }
            }
        }

        public List<PublicSpeakerCongregation> PublicSpeakerCongregationsList {
            get {
                return _publicSpeakerCongregationsList;
            }
            set {
                if(_publicSpeakerCongregationsList != value) {
                    _publicSpeakerCongregationsList = value;
                    RaisePropertyChanged("PublicSpeakerCongregationsList");
                }
            }
        }

        public PublicSpeakerCongregation SelectedPublicSpeakerCongregation {
            get {
                return _selectedPublicSpeakerCongregation;
            }
            set {
                if(_selectedPublicSpeakerCongregation != value) {
                    _selectedPublicSpeakerCongregation = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregation");
                }
            }
        }

        /// <summary>
        /// After notifying, the new campaign is written to the current assignment through
        /// UpdateTerritoryAssignmentTerritoryCampaign.
        /// </summary>
        public TerritoryCampaign SelectedTerritoryCampaign {
            get {
                return _selectedTerritoryCampaign;
            }
            set {
                if(_selectedTerritoryCampaign != value) {
                    _selectedTerritoryCampaign = value;
                    RaisePropertyChanged("SelectedTerritoryCampaign");

                    UpdateTerritoryAssignmentTerritoryCampaign();
                }
            }
        }
        /// <summary>
        /// Like the campaign, a new display type is pushed to the assignment through
        /// UpdateTerritoryAssignmentAppDisplayType after notifying.
        /// </summary>
        public TerritoryAppDisplayTypes SelectedAppDisplayType {
            get {
                return _selectedAppDisplayType;
            }
            set {
                if(_selectedAppDisplayType != value) {
                    _selectedAppDisplayType = value;
                    RaisePropertyChanged("SelectedAppDisplayType");

                    UpdateTerritoryAssignmentAppDisplayType();
                }
            }
        }
        /// <summary>
        /// Locking flips PublisherUnLocked and both show-lock flags, so all four names are raised
        /// here.
        /// </summary>
        public bool PublisherLocked {
            get {
                return _publisherLocked;
            }
            set {
                if(_publisherLocked != value) {
                    _publisherLocked = value;
                    RaisePropertyChanged("PublisherLocked");
                    RaisePropertyChanged("PublisherUnLocked");
                    RaisePropertyChanged("ShowPublisherUnlock");
                    RaisePropertyChanged("ShowPublisherLock");
                }
            }
        }
        public bool PublisherUnLocked {
            get {
                return !PublisherLocked;
            }
        }
        /// <summary>
        /// Needs an assigned date as well as the lock state; exactly one of the unlock and lock
        /// buttons shows for an assigned territory, and neither for an unassigned one.
        /// </summary>
        public bool ShowPublisherUnlock {
            get {
                if(SelectedTerritory != null && SelectedTerritoryDateAssigned != null && PublisherLocked) {
                    return true;
                }

                return false;
            }
        }
        public bool ShowPublisherLock {
            get {
                if(SelectedTerritory != null && SelectedTerritoryDateAssigned != null && !PublisherLocked) {
                    return true;
                }

                return false;
            }
        }

        public DateTime? CheckOutDate {
            get {
                return _checkOutDate;
            }
            set {
                if(_checkOutDate != value) {
                    _checkOutDate = value;
                    RaisePropertyChanged("CheckOutDate");
                }
            }
        }

        /// <summary>
        /// True only for a selected territory with no assigned date; CanCheckIn is its mirror, so
        /// with a territory selected exactly one of them is true.
        /// </summary>
        public bool CanCheckOut {
            get {
                if(SelectedTerritory == null || SelectedTerritoryDateAssigned != null) {
                    return false;
                }

                return true;
            }
        }
        public bool CanCheckIn {
            get {
                if(SelectedTerritory == null || SelectedTerritoryDateAssigned == null) {
                    return false;
                }

                return true;
            }
        }

        public DateTime? CheckInDate {
            get {
                return _checkInDate;
            }
            set {
                if(_checkInDate != value) {
                    _checkInDate = value;
                    RaisePropertyChanged("CheckInDate");
                }
            }
        }

        public bool IsOverdue {
            get {
                if(SelectedAssignedTerritoryAssignment != null && SelectedAssignedTerritoryAssignment.DateAssigned != null) {
                    // Overdue once today's date is past the assigned date plus
                    // TerritoriesOverduePeriod months, comparing dates only. Assigned on the 10th
                    // with a period of 4, it becomes overdue on the 11th four months later.
                    // AddMonths clamps, so the 31st plus one month lands on the last day of a
                    // shorter month.
                    DateTime dateAssignedOverdue = ((DateTime)SelectedAssignedTerritoryAssignment.DateAssigned).AddMonths(JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod);
                    return DateTime.Now.Date > dateAssignedOverdue.Date;
                }

                return false;
            }
        }

        public BitmapImage SelectedTerritoryMap {
            get {
                return _selectedTerritoryMap;
            }
            set {
                if(_selectedTerritoryMap != value) {
                    _selectedTerritoryMap = value;
                    RaisePropertyChanged("SelectedTerritoryMap");
                }
            }
        }
        /// <summary>
        /// The size text below is this value divided by 1024 with integer truncation, so 1500 shows
        /// "1KB" and anything under 1024 shows "0KB".
        /// </summary>
        public long MapOriginalSize {
            get {
                return _mapOriginalSize;
            }
            set {
                if(_mapOriginalSize != value) {
                    _mapOriginalSize = value;
                    RaisePropertyChanged("MapOriginalSize");
                    RaisePropertyChanged("MapOriginalSizeText");
                }
            }
        }
        public string MapOriginalSizeText {
            get {
                return (MapOriginalSize / 1024) + "KB";
            }
        }

        public long MapCompressedSize {
            get {
                return _mapCompressedSize;
            }
            set {
                // The compressed size drives its text, its colour and CanSaveAndCompress, so all
                // of them are raised together.
                if(_mapCompressedSize != value) {
                    _mapCompressedSize = value;
                    RaisePropertyChanged("MapCompressedSize");
                    RaisePropertyChanged("MapCompressedSizeText");
                    RaisePropertyChanged("MapCompressedSizeTextColor");
                    RaisePropertyChanged("CanSaveAndCompress");
                }
            }
        }
        public string MapCompressedSizeText {
            get {
                return (MapCompressedSize / 1024) + "KB";
            }
        }

        /// <summary>
        /// Black while the compressed size is at or under ProgramConstants.MAX_MAP_IMAGE_SIZE, red
        /// once it is over.
        /// </summary>
        public Brush MapCompressedSizeTextColor {
            get {
                if(MapCompressedSize <= ProgramConstants.MAX_MAP_IMAGE_SIZE) {
                    return Brushes.Black;
                }

                return Brushes.Red;
            }
        }


        /// <summary>
        /// Each new quality value runs UpdateMapCompression again, after the quality and its
        /// percent text are raised.
        /// </summary>
        public int MapCompressionQuality {
            get {
                return _mapCompressionQuality;
            }
            set {
                if(_mapCompressionQuality != value) {
                    _mapCompressionQuality = value;
                    RaisePropertyChanged("MapCompressionQuality");
                    RaisePropertyChanged("MapCompressionQualityText");

                    UpdateMapCompression();
                }
            }
        }
        public string MapCompressionQualityText {
            get {
                return MapCompressionQuality + "%";
            }
        }

        public bool MapUploadingDownloading {
            get {
                return _mapUploadingDownloading;
            }
            set {
                if(_mapUploadingDownloading != value) {
                    _mapUploadingDownloading = value;
                    RaisePropertyChanged("MapUploadingDownloading");
                }
            }
        }
        public string MapLoadError {
            get {
                return _mapLoadError;
            }
            set {
                if(_mapLoadError != value) {
                    _mapLoadError = value;
                    RaisePropertyChanged("MapLoadError");
                    RaisePropertyChanged("IsMapLoadError");
                }
            }
        }
        /// <summary>
        /// A message that is only whitespace counts as no error.
        /// </summary>
        public bool IsMapLoadError {
            get {
                return !string.IsNullOrWhiteSpace(MapLoadError);
            }
        }

        /// <summary>
        /// Counts as uploaded only when both a map file name and a download URL are present;
        /// SelectedTerritoryHasMap below needs only the file name.
        /// </summary>
        public bool SelectedMapUploaded {
            get {
                if(SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName) && !string.IsNullOrWhiteSpace(SelectedTerritory.MapDownloadURL)) {
                    return true;
                }

                return false;
            }
        }
        public bool SelectedTerritoryHasMap {
            get {
                return SelectedTerritory != null && !string.IsNullOrWhiteSpace(SelectedTerritory.MapFileName);
            }
        }
        public bool IsSelectedTerritoryMapPDF {
            get {
                // The folder prefix does not change the extension that Path.GetExtension returns,
                // and upper-casing lets ".pdf" match. The && stops before SelectedTerritory is
                // read when no map is set.
                return SelectedTerritoryHasMap && Path.GetExtension(ProgramConstants.MAPS_FOLDER_NEW + SelectedTerritory.MapFileName).ToUpper() == ".PDF";
            }
        }
        #endregion Properties
    }
}
