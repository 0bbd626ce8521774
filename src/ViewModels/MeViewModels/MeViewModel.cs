/*
 * Backs a personal dashboard view. It holds the current person, that person's roles text, a set of
 * Show flags that choose which cards appear, and many display strings and dates that fill those
 * cards. Setters notify bound views through RaisePropertyChanged and also raise the names of
 * computed properties that depend on them. Computed members such as NoTasks, HasOverdueTasks and
 * NoPersons read the shared JWSchedulerDataObject on every access. ShowMeViewTick,
 * ShowMeViewOrangeWarning and ShowMeViewRedWarning combine the Show flags with completion and
 * overdue flags into a tick, an orange warning or a red warning. The card text and date properties
 * are plain auto-properties, so whoever fills them must raise change notifications for the view to
 * update.
 */
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Linq;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        #region Constructor
        /// <summary>
        /// Keeps the data object that is passed in. MeDisplayName, MeDisplayInitials, the roles
        /// text fallback, NoPersons and the task flags read through it on every access rather than
        /// caching values from it.
        /// </summary>
        public MeViewModel(JWSchedulerDataObject jwSchedulerDataObject) => JWSchedulerDataObject = jwSchedulerDataObject;

        /// <summary>
        /// Get-only, so the same data object reference is used for the whole life of the view
        /// model.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        #endregion
        #region Public Properties
        /// <summary>
        /// PersonIdentified, MeDisplayName and MeDisplayInitials are all derived from Me, so the
        /// setter raises their names as well as its own. Any new property that depends on Me needs
        /// a matching raise here, or bound views will keep showing the stale value.
        /// </summary>
        public Person Me
        {
            get => _me;
            set
            {
                // Skips notifications when the same value is assigned again. For Person this != is
                // a reference comparison unless Person overloads the operator.
                if (_me != value)
                {
                    _me = value;
                    RaisePropertyChanged(nameof(Me));
                    RaisePropertyChanged(nameof(PersonIdentified));
                    RaisePropertyChanged(nameof(MeDisplayName));
                    RaisePropertyChanged(nameof(MeDisplayInitials));
                }
            }
        }

        /// <summary>
        /// A null Me falls back to the localized Unknown text from ProgramUI.
        /// </summary>
        public string MeDisplayName => Me is null ? JWSchedulerDataObject.ProgramUI.Unknown : Me.DisplayName;

        /// <summary>
        /// With no person, shows the first character of the settings email followed by "@". With a
        /// person, shows the first letters of the first and last names, for example FirstName "Ann"
        /// and LastName "Lee" give "AL". The ToString call matters: without it, char + char would
        /// add the two character codes as an int instead of joining them. In the null branch, char
        /// + "@" already concatenates because one operand is a string.
        /// </summary>
        public string MeDisplayInitials => Me is null ? JWSchedulerDataObject.Settings.Email.FirstOrDefault() + "@" : Me.FirstName.FirstOrDefault().ToString() + Me.LastName.FirstOrDefault();

        /// <summary>
        /// Null means no filter person is chosen. IsFilterPersonSelected is derived from this
        /// property, so it is raised together with it.
        /// </summary>
        public Person SelectedFilterPerson
        {
            get => _selectedFilterPerson;
            set
            {
                if (_selectedFilterPerson != value)
                {
                    _selectedFilterPerson = value;
                    RaisePropertyChanged(nameof(SelectedFilterPerson));
                    RaisePropertyChanged(nameof(IsFilterPersonSelected));
                }
            }
        }

        public bool IsFilterPersonSelected => SelectedFilterPerson is not null;

        /// <summary>
        /// Besides its own dependents, NoRoles and CongregationResponsibilitiesText, the setter
        /// also raises NoPersons, even though NoPersons does not read RolesText. Setting the roles
        /// text is therefore one point where the empty-persons indicator gets refreshed.
        /// </summary>
        public string RolesText
        {
            get => _rolesText;
            set
            {
                if (_rolesText != value)
                {
                    _rolesText = value;
                    RaisePropertyChanged(nameof(RolesText));
                    RaisePropertyChanged(nameof(NoPersons));
                    RaisePropertyChanged(nameof(CongregationResponsibilitiesText));
                    RaisePropertyChanged(nameof(NoRoles));
                }
            }
        }

        /// <summary>
        /// Whitespace-only text counts as no roles, so "  " makes NoRoles true, just like "".
        /// </summary>
        public bool NoRoles => string.IsNullOrWhiteSpace(RolesText);

        public string CongregationResponsibilitiesText
        {
            // Uses the same whitespace test as NoRoles, so the fallback message appears exactly
            // when NoRoles is true.
            get => string.IsNullOrWhiteSpace(RolesText) ? JWSchedulerDataObject.ProgramUI.YouHaveNoCongregationResponsibilities : RolesText;
        }

        /// <summary>
        /// Reads the list Count on every access. No setter here raises it except the RolesText
        /// setter.
        /// </summary>
        public bool NoPersons => JWSchedulerDataObject.PersonsListHere.Count == 0;

        /// <summary>
        /// Needs both a non-null Me and a positive PersonID, so a Person whose PersonID is 0 or
        /// negative is treated as not identified. Every dashboard status below starts from this
        /// check.
        /// </summary>
        public bool PersonIdentified => Me is not null && Me.PersonID > 0;

        /// <summary>
        /// An empty TasksAssignedToMe list makes this true, and makes both task warning flags
        /// false.
        /// </summary>
        public bool NoTasks => JWSchedulerDataObject.TasksAssignedToMe.Count == 0;

        /// <summary>
        /// Completed tasks are ignored even when flagged Overdue. For example, a list holding one
        /// completed overdue task gives false.
        /// </summary>
        public bool HasOverdueTasks => JWSchedulerDataObject.TasksAssignedToMe.Any(x => !x.Completed && x.Overdue);

        /// <summary>
        /// Uses the same rule as HasOverdueTasks but with the NearlyDue flag, so a task can count
        /// toward both flags at once.
        /// </summary>
        public bool HasNearlyDueTasks => JWSchedulerDataObject.TasksAssignedToMe.Any(x => !x.Completed && x.NearlyDue);

        /// <summary>
        /// Raises only its own name. ShowMeViewTick and both warning properties read this flag but
        /// are not re-raised here, so their bindings refresh only when something else raises their
        /// names.
        /// </summary>
        public bool ShowCOBE
        {
            get => _showCOBE;
            set
            {
                if (_showCOBE != value)
                {
                    _showCOBE = value;
                    RaisePropertyChanged(nameof(ShowCOBE));
                }
            }
        }

        /// <summary>
        /// ShowPersonInformation is derived from this flag, so it is raised together with it.
        /// </summary>
        public bool ShowSecretary
        {
            get => _showSecretary;
            set
            {
                if (_showSecretary != value)
                {
                    _showSecretary = value;
                    RaisePropertyChanged(nameof(ShowSecretary));
                    RaisePropertyChanged(nameof(ShowPersonInformation));
                }
            }
        }

        public bool ShowServiceOverseer
        {
            get => _showServiceOverseer;
            set
            {
                if (_showServiceOverseer != value)
                {
                    _showServiceOverseer = value;
                    RaisePropertyChanged(nameof(ShowServiceOverseer));
                }
            }
        }

        /// <summary>
        /// Also feeds ShowPersonInformation, so it is raised alongside this flag just as in the
        /// ShowSecretary setter.
        /// </summary>
        public bool ShowFieldServiceGroup
        {
            get => _showFieldServiceGroup;
            set
            {
                if (_showFieldServiceGroup != value)
                {
                    _showFieldServiceGroup = value;
                    RaisePropertyChanged(nameof(ShowFieldServiceGroup));
                    RaisePropertyChanged(nameof(ShowPersonInformation));
                }
            }
        }

        /// <summary>
        /// Neither ShowMeViewTick nor the two warning getters read this flag, so toggling it never
        /// changes the dashboard status.
        /// </summary>
        public bool ShowMaintenance
        {
            get => _showMaintenance;
            set
            {
                if (_showMaintenance != value)
                {
                    _showMaintenance = value;
                    RaisePropertyChanged(nameof(ShowMaintenance));
                }
            }
        }

        public bool ShowLMMO
        {
            get => _showLMMO;
            set
            {
                if (_showLMMO != value)
                {
                    _showLMMO = value;
                    RaisePropertyChanged(nameof(ShowLMMO));
                }
            }
        }

        public bool ShowPublicTalks
        {
            get => _showPublicTalks;
            set
            {
                if (_showPublicTalks != value)
                {
                    _showPublicTalks = value;
                    RaisePropertyChanged(nameof(ShowPublicTalks));
                }
            }
        }

        public bool ShowPublisherReports
        {
            get => _showPublisherReports;
            set
            {
                if (_showPublisherReports != value)
                {
                    _showPublisherReports = value;
                    RaisePropertyChanged(nameof(ShowPublisherReports));
                }
            }
        }

        public bool ShowTerritories
        {
            get => _showTerritories;
            set
            {
                if (_showTerritories != value)
                {
                    _showTerritories = value;
                    RaisePropertyChanged(nameof(ShowTerritories));
                }
            }
        }

        public bool ShowLiterature
        {
            get => _showLiterature;
            set
            {
                if (_showLiterature != value)
                {
                    _showLiterature = value;
                    RaisePropertyChanged(nameof(ShowLiterature));
                }
            }
        }

        public bool ShowDuties
        {
            get => _showDuties;
            set
            {
                if (_showDuties != value)
                {
                    _showDuties = value;
                    RaisePropertyChanged(nameof(ShowDuties));
                }
            }
        }

        public bool ShowCongregationSharing
        {
            get => _showCongregationSharing;
            set
            {
                if (_showCongregationSharing != value)
                {
                    _showCongregationSharing = value;
                    RaisePropertyChanged(nameof(ShowCongregationSharing));
                }
            }
        }

        /// <summary>
        /// True if either card is shown. For example, ShowSecretary false with
        /// ShowFieldServiceGroup true gives true.
        /// </summary>
        public bool ShowPersonInformation => ShowSecretary || ShowFieldServiceGroup;

        /// <summary>
        /// True only when the person is identified and every shown card meets its completion
        /// conditions. Each clause has the form !X || (X &amp;&amp; c), which reduces to !X || c,
        /// so a hidden card never blocks the tick. If all Show flags are false, the tick equals
        /// PersonIdentified.
        /// </summary>
        public bool ShowMeViewTick
        {
            get
            {
                // For example, with only ShowLMMO and ShowTerritories set, the tick needs
                // IsCLMCompleted true and all four territory flags false. Both the Secretary
                // clause and the PublisherReports clause require
                // HasFieldServiceGroupMissingReportPerson1 to be false.
                if (PersonIdentified && 
                    (!ShowCOBE || (ShowCOBE && IsCOVisitCOBECompleted)) &&
                    (!ShowSecretary || (ShowSecretary && !HasFieldServiceGroupMissingReportPerson1 && IsSecretaryFieldServiceGroupsCompleted && IsSecretaryContactInformationUpToDate && IsCOVisitSecretaryCompleted)) &&
                    (!ShowServiceOverseer || (ShowServiceOverseer && IsFieldServiceScheduleCompleted && IsCOVisitServiceOverseerCompleted)) &&
                    (!ShowFieldServiceGroup || (ShowFieldServiceGroup && IsGroupOverseerFieldServiceGroupsCompleted)) &&
                    (!ShowLMMO || (ShowLMMO && IsCLMCompleted)) &&
                    (!ShowPublicTalks || (ShowPublicTalks && IsPublicTalksCompleted)) &&
                    (!ShowPublisherReports || (ShowPublisherReports && !HasFieldServiceGroupMissingReportPerson1)) &&
                    (!ShowTerritories || (ShowTerritories && !IsTerritoriesOverdue1 && !IsNewAddress1 && !TerritoryHasPublisherNotes1 && !TerritoryHasAddressNotes1)) &&
                    (!ShowLiterature || (ShowLiterature && !LiteratureWarning)) &&
                    (!ShowDuties || (ShowDuties && IsDutiesCompleted)) &&
                     (!ShowCongregationSharing || (ShowCongregationSharing && IsCongregationSharingCompleted)))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Covers only the three CO-visit cards: COBE, Secretary and ServiceOverseer. It reports
        /// preparation that is not yet completed but also not overdue. An unidentified person never
        /// gets this warning.
        /// </summary>
        public bool ShowMeViewOrangeWarning
        {
            get
            {
                if (PersonIdentified)
                {
                    // For example, ShowCOBE true with IsCOVisitCOBECompleted false and
                    // IsCOVisitCOBEOverdue false gives true. If the same preparation turns
                    // overdue, this clause fails and the red warning's COBE clause takes over.
                    if ((ShowCOBE && !IsCOVisitCOBECompleted && !IsCOVisitCOBEOverdue) ||
                        (ShowSecretary && !IsCOVisitSecretaryCompleted && !IsCOVisitSecretaryOverdue) ||
                        (ShowServiceOverseer && !IsCOVisitServiceOverseerCompleted && !IsCOVisitServiceOverseerOverdue))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Flags any shown card that fails a condition the tick requires, with one exception:
        /// CO-visit preparation counts only once it is overdue. Because every clause negates a tick
        /// condition, red and tick are never true together, and the same holds for orange and tick.
        /// Orange and red can both be true at once, for example a pending COBE visit that is not
        /// overdue alongside an incomplete CLM.
        /// </summary>
        public bool ShowMeViewRedWarning
        {
            get
            {
                if (PersonIdentified)
                {
                    // The Secretary card turns red on a missing group report, incomplete groups,
                    // outdated contact information, or overdue, incomplete CO-visit preparation.
                    // Any one of these is enough.
                    if ((ShowCOBE && !IsCOVisitCOBECompleted && IsCOVisitCOBEOverdue) ||
                        (ShowSecretary && (HasFieldServiceGroupMissingReportPerson1 || !IsSecretaryFieldServiceGroupsCompleted || !IsSecretaryContactInformationUpToDate || (!IsCOVisitSecretaryCompleted && IsCOVisitSecretaryOverdue))) ||
                        (ShowServiceOverseer && (!IsFieldServiceScheduleCompleted || (!IsCOVisitServiceOverseerCompleted && IsCOVisitServiceOverseerOverdue))) ||
                        (ShowFieldServiceGroup && !IsGroupOverseerFieldServiceGroupsCompleted) ||
                        (ShowLMMO && !IsCLMCompleted) ||
                        (ShowPublicTalks && !IsPublicTalksCompleted) ||
                        (ShowPublisherReports && HasFieldServiceGroupMissingReportPerson1) ||
                        (ShowTerritories && (IsTerritoriesOverdue1 || IsNewAddress1 || TerritoryHasPublisherNotes1 || TerritoryHasAddressNotes1)) ||
                        (ShowLiterature && LiteratureWarning) ||
                        (ShowDuties && !IsDutiesCompleted) ||
                        (ShowCongregationSharing && !IsCongregationSharingCompleted))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region Public Properties: Dashboard Cards
        /// <summary>
        /// Starts as a new Person rather than null, so MeDisplayName and MeDisplayInitials use the
        /// Person branch before Me is ever assigned.
        /// </summary>
        private Person _me = new Person();
        /// <summary>
        /// Starts empty, so NoRoles begins true and CongregationResponsibilitiesText begins with
        /// the no-responsibilities message.
        /// </summary>
        private string _rolesText = "";
        /// <summary>
        /// Starts null, so IsFilterPersonSelected begins false.
        /// </summary>
        private Person _selectedFilterPerson;
        /// <summary>
        /// All Show flags start false, so no card is shown and ShowMeViewTick reduces to
        /// PersonIdentified until roles set them.
        /// </summary>
        private bool _showCOBE;
        private bool _showSecretary;
        private bool _showServiceOverseer;
        private bool _showFieldServiceGroup;
        private bool _showMaintenance;
        private bool _showLMMO;
        private bool _showPublicTalks;
        private bool _showPublisherReports;
        private bool _showTerritories;
        private bool _showLiterature;
        private bool _showDuties;
        private bool _showCongregationSharing;
        private bool _hasUpcomingCOVisit;
        private bool _cOVisitPreparationCompleteCOBE;
        private bool _cOVisitPreparationCompleteSecretary;
        private bool _cOVisitPreparationCompleteServiceOverseer;
        private string _personsNotRecentlyConnectedText = "";

        #region Public Properties: CLM
        /// <summary>
        /// Each of the six numbered slots pairs a date with a display string. A slot whose date is
        /// left at default counts as empty.
        /// </summary>
        public string CLMPartsNotScheduledText { get; set; } = "";
        public DateTime CLMPart1NotScheduledDate { get; set; }
        public DateTime CLMPart2NotScheduledDate { get; set; }
        public DateTime CLMPart3NotScheduledDate { get; set; }
        public DateTime CLMPart4NotScheduledDate { get; set; }
        public DateTime CLMPart5NotScheduledDate { get; set; }
        public DateTime CLMPart6NotScheduledDate { get; set; }
        public string CLMPart1NotScheduledDisplay { get; set; } = "";
        public string CLMPart2NotScheduledDisplay { get; set; } = "";
        public string CLMPart3NotScheduledDisplay { get; set; } = "";
        public string CLMPart4NotScheduledDisplay { get; set; } = "";
        public string CLMPart5NotScheduledDisplay { get; set; } = "";
        public string CLMPart6NotScheduledDisplay { get; set; } = "";
        /// <summary>
        /// Compares against default(DateTime), which is DateTime.MinValue. A slot that has never
        /// been assigned therefore reads as not flagged.
        /// </summary>
        public bool IsCLMPart1NotScheduled => CLMPart1NotScheduledDate != default;
        public bool IsCLMPart2NotScheduled => CLMPart2NotScheduledDate != default;
        public bool IsCLMPart3NotScheduled => CLMPart3NotScheduledDate != default;
        public bool IsCLMPart4NotScheduled => CLMPart4NotScheduledDate != default;
        public bool IsCLMPart5NotScheduled => CLMPart5NotScheduledDate != default;
        public bool IsCLMPart6NotScheduled => CLMPart6NotScheduledDate != default;

        /// <summary>
        /// Same six-slot layout as the unscheduled parts above, here for away-period conflicts.
        /// </summary>
        public string CLMAwayConflictsText { get; set; } = "";
        public DateTime CLMAwayPeriodConflict1Date { get; set; }
        public DateTime CLMAwayPeriodConflict2Date { get; set; }
        public DateTime CLMAwayPeriodConflict3Date { get; set; }
        public DateTime CLMAwayPeriodConflict4Date { get; set; }
        public DateTime CLMAwayPeriodConflict5Date { get; set; }
        public DateTime CLMAwayPeriodConflict6Date { get; set; }
        public string CLMAwayPeriodConflict1Display { get; set; } = "";
        public string CLMAwayPeriodConflict2Display { get; set; } = "";
        public string CLMAwayPeriodConflict3Display { get; set; } = "";
        public string CLMAwayPeriodConflict4Display { get; set; } = "";
        public string CLMAwayPeriodConflict5Display { get; set; } = "";
        public string CLMAwayPeriodConflict6Display { get; set; } = "";
        /// <summary>
        /// True once a conflict date other than default(DateTime) has been stored in the slot.
        /// </summary>
        public bool HasCLMAwayPeriodConflict1 => CLMAwayPeriodConflict1Date != default;
        public bool HasCLMAwayPeriodConflict2 => CLMAwayPeriodConflict2Date != default;
        public bool HasCLMAwayPeriodConflict3 => CLMAwayPeriodConflict3Date != default;
        public bool HasCLMAwayPeriodConflict4 => CLMAwayPeriodConflict4Date != default;
        public bool HasCLMAwayPeriodConflict5 => CLMAwayPeriodConflict5Date != default;
        public bool HasCLMAwayPeriodConflict6 => CLMAwayPeriodConflict6Date != default;
        #endregion

        #region Public Properties: Secretary
        /// <summary>
        /// The per-person display strings and dates are matched by slot number, for example
        /// Person2Display with SecretaryMissingReportDate2.
        /// </summary>
        public string SecretaryMissingReportsDisplay { get; set; } = "";
        public string SecretaryMissingReportPerson1Display { get; set; } = "";
        public string SecretaryMissingReportPerson2Display { get; set; } = "";
        public string SecretaryMissingReportPerson3Display { get; set; } = "";
        public string SecretaryMissingReportPerson4Display { get; set; } = "";
        public string SecretaryMissingReportPerson5Display { get; set; } = "";
        public string SecretaryMissingReportPerson6Display { get; set; } = "";
        public DateTime SecretaryMissingReportDate1 { get; set; }
        public DateTime SecretaryMissingReportDate2 { get; set; }
        public DateTime SecretaryMissingReportDate3 { get; set; }
        public DateTime SecretaryMissingReportDate4 { get; set; }
        public DateTime SecretaryMissingReportDate5 { get; set; }
        public DateTime SecretaryMissingReportDate6 { get; set; }
        /// <summary>
        /// Each flag depends only on its date slot, so setting a display string without a date
        /// leaves the flag false.
        /// </summary>
        public bool HasSecretaryMissingReportPerson1 => SecretaryMissingReportDate1 != default;
        public bool HasSecretaryMissingReportPerson2 => SecretaryMissingReportDate2 != default;
        public bool HasSecretaryMissingReportPerson3 => SecretaryMissingReportDate3 != default;
        public bool HasSecretaryMissingReportPerson4 => SecretaryMissingReportDate4 != default;
        public bool HasSecretaryMissingReportPerson5 => SecretaryMissingReportDate5 != default;
        public bool HasSecretaryMissingReportPerson6 => SecretaryMissingReportDate6 != default;

        /// <summary>
        /// Uses the same six-slot display-and-date layout as the missing-report properties above.
        /// </summary>
        public string CongregationFieldServiceReportsNotSubmittedDisplay { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted1Display { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted2Display { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted3Display { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted4Display { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted5Display { get; set; } = "";
        public string CongregationFieldServiceReportNotSubmitted6Display { get; set; } = "";
        /// <summary>
        /// The dates default to DateTime.MinValue until filled in.
        /// </summary>
        public DateTime CongregationFieldServiceReportNotSubmitted1Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted2Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted3Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted4Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted5Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted6Date { get; set; }
        #endregion

        #region Public Properties: Group Overseer
        /// <summary>
        /// A heading string followed by up to six per-person lines. All start empty, and like every
        /// auto-property here they raise no change notification.
        /// </summary>
        public string SecretaryMissingContactInfoDisplay { get; set; } = "";
        public string SecretaryMissingContactInfoPerson1Display { get; set; } = "";
        public string SecretaryMissingContactInfoPerson2Display { get; set; } = "";
        public string SecretaryMissingContactInfoPerson3Display { get; set; } = "";
        public string SecretaryMissingContactInfoPerson4Display { get; set; } = "";
        public string SecretaryMissingContactInfoPerson5Display { get; set; } = "";
        public string SecretaryMissingContactInfoPerson6Display { get; set; } = "";

        /// <summary>
        /// Same heading-plus-six-lines layout, here for people missing emergency contacts.
        /// </summary>
        public string SecretaryMissingEmergencyContactsDisplay { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson1Display { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson2Display { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson3Display { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson4Display { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson5Display { get; set; } = "";
        public string SecretaryMissingEmergencyContactsPerson6Display { get; set; } = "";

        /// <summary>
        /// Same layout, here for publishers not assigned to a group.
        /// </summary>
        public string PublishersNotAssignedGroupDisplay { get; set; } = "";
        public string NotAssignedGroupPerson1Display { get; set; } = "";
        public string NotAssignedGroupPerson2Display { get; set; } = "";
        public string NotAssignedGroupPerson3Display { get; set; } = "";
        public string NotAssignedGroupPerson4Display { get; set; } = "";
        public string NotAssignedGroupPerson5Display { get; set; } = "";
        public string NotAssignedGroupPerson6Display { get; set; } = "";

        /// <summary>
        /// Same layout, here for groups missing an overseer or assistant.
        /// </summary>
        public string FieldServiceGroupsMissingOverseerAssistantDisplay { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant1Display { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant2Display { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant3Display { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant4Display { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant5Display { get; set; } = "";
        public string FieldServiceGroupMissingOverseerAssistant6Display { get; set; } = "";
        #endregion

        #region Public Properties: Publisher/Report
        /// <summary>
        /// Each territory list has a "No..." text, a heading and six numbered lines, all starting
        /// empty.
        /// </summary>
        public string NoTerritoriesOverdueDisplay { get; set; } = "";
        public string TerritoriesOverdueDisplay { get; set; } = "";
        public string TerritoriesOverdue1Display { get; set; } = "";
        public string TerritoriesOverdue2Display { get; set; } = "";
        public string TerritoriesOverdue3Display { get; set; } = "";
        public string TerritoriesOverdue4Display { get; set; } = "";
        public string TerritoriesOverdue5Display { get; set; } = "";
        public string TerritoriesOverdue6Display { get; set; } = "";

        /// <summary>
        /// Same "No..."-heading-six-lines layout, here for new addresses.
        /// </summary>
        public string NoNewAddressDisplay { get; set; } = "";
        public string NewAddressDisplay { get; set; } = "";
        public string NewAddress1Display { get; set; } = "";
        public string NewAddress2Display { get; set; } = "";
        public string NewAddress3Display { get; set; } = "";
        public string NewAddress4Display { get; set; } = "";
        public string NewAddress5Display { get; set; } = "";
        public string NewAddress6Display { get; set; } = "";

        /// <summary>
        /// Same layout, here for publisher notes.
        /// </summary>
        public string NoTerritoryHasPublisherNotesDisplay { get; set; } = "";
        public string TerritoryHasPublisherNotesDisplay { get; set; } = "";
        public string TerritoryHasPublisherNotes1Display { get; set; } = "";
        public string TerritoryHasPublisherNotes2Display { get; set; } = "";
        public string TerritoryHasPublisherNotes3Display { get; set; } = "";
        public string TerritoryHasPublisherNotes4Display { get; set; } = "";
        public string TerritoryHasPublisherNotes5Display { get; set; } = "";
        public string TerritoryHasPublisherNotes6Display { get; set; } = "";

        /// <summary>
        /// Same layout, here for address notes.
        /// </summary>
        public string NoTerritoryHasAddressNotesDisplay { get; set; } = "";
        public string TerritoryHasAddressNotesDisplay { get; set; } = "";
        public string TerritoryHasAddressNotes1Display { get; set; } = "";
        public string TerritoryHasAddressNotes2Display { get; set; } = "";
        public string TerritoryHasAddressNotes3Display { get; set; } = "";
        public string TerritoryHasAddressNotes4Display { get; set; } = "";
        public string TerritoryHasAddressNotes5Display { get; set; } = "";
        public string TerritoryHasAddressNotes6Display { get; set; } = "";

        /// <summary>
        /// Two standalone texts with no numbered slots.
        /// </summary>
        public string LiteratureRequestedDisplay { get; set; } = "";
        public string LiteratureWaitingToDeliverDisplay { get; set; } = "";

        /// <summary>
        /// Heading plus six per-person lines for missing group reports.
        /// </summary>
        public string FieldServiceGroupMissingReportsDisplay { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson1Display { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson2Display { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson3Display { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson4Display { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson5Display { get; set; } = "";
        public string FieldServiceGroupMissingReportPerson6Display { get; set; } = "";

        /// <summary>
        /// Heading plus six per-person lines for missing contact information in the group.
        /// </summary>
        public string FieldServiceGroupMissingContactInfoDisplay { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson1Display { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson2Display { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson3Display { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson4Display { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson5Display { get; set; } = "";
        public string FieldServiceGroupMissingContactInfoPerson6Display { get; set; } = "";

        /// <summary>
        /// Heading plus six per-person lines for missing emergency contacts in the group.
        /// </summary>
        public string FieldServiceGroupMissingEmergencyContactsDisplay { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson1Display { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson2Display { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson3Display { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson4Display { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson5Display { get; set; } = "";
        public string FieldServiceGroupMissingEmergencyContactsPerson6Display { get; set; } = "";
        #endregion

        #region Public Properties: Public Talk
        /// <summary>
        /// A scheduled-talks heading followed by six numbered unscheduled lines.
        /// </summary>
        public string PublicTalksScheduledDisplay { get; set; } = "";
        public string PublicTalksNotScheduled1Display { get; set; } = "";
        public string PublicTalksNotScheduled2Display { get; set; } = "";
        public string PublicTalksNotScheduled3Display { get; set; } = "";
        public string PublicTalksNotScheduled4Display { get; set; } = "";
        public string PublicTalksNotScheduled5Display { get; set; } = "";
        public string PublicTalksNotScheduled6Display { get; set; } = "";
        /// <summary>
        /// Heading plus six numbered lines for away conflicts, matching the slot layout above.
        /// </summary>
        public string PublicTalksAwayConflictsDisplay { get; set; } = "";
        public string PublicTalksAwayConflicts1Display { get; set; } = "";
        public string PublicTalksAwayConflicts2Display { get; set; } = "";
        public string PublicTalksAwayConflicts3Display { get; set; } = "";
        public string PublicTalksAwayConflicts4Display { get; set; } = "";
        public string PublicTalksAwayConflicts5Display { get; set; } = "";
        public string PublicTalksAwayConflicts6Display { get; set; } = "";
        #endregion

        #region Public Properties: Field Service
        /// <summary>
        /// Scheduled and not-scheduled headings, then six numbered lines, all starting empty.
        /// </summary>
        public string WeekendAssignmentsScheduledDisplay { get; set; } = "";
        public string WeekendAssignmentsNotScheduledDisplay { get; set; } = "";
        public string WeekendAssignmentsNotScheduled1Display { get; set; } = "";
        public string WeekendAssignmentsNotScheduled2Display { get; set; } = "";
        public string WeekendAssignmentsNotScheduled3Display { get; set; } = "";
        public string WeekendAssignmentsNotScheduled4Display { get; set; } = "";
        public string WeekendAssignmentsNotScheduled5Display { get; set; } = "";
        public string WeekendAssignmentsNotScheduled6Display { get; set; } = "";
        /// <summary>
        /// Heading plus six numbered lines for weekend away conflicts.
        /// </summary>
        public string WeekendAwayConflictsDisplay { get; set; } = "";
        public string WeekendAwayConflicts1Display { get; set; } = "";
        public string WeekendAwayConflicts2Display { get; set; } = "";
        public string WeekendAwayConflicts3Display { get; set; } = "";
        public string WeekendAwayConflicts4Display { get; set; } = "";
        public string WeekendAwayConflicts5Display { get; set; } = "";
        public string WeekendAwayConflicts6Display { get; set; } = "";

        /// <summary>
        /// Same layout as the weekend assignments above, applied to the field service schedule.
        /// </summary>
        public string FieldServiceScheduledDisplay { get; set; } = "";
        public string FieldServiceNotScheduledDisplay { get; set; } = "";
        public string FieldServiceNotScheduled1Display { get; set; } = "";
        public string FieldServiceNotScheduled2Display { get; set; } = "";
        public string FieldServiceNotScheduled3Display { get; set; } = "";
        public string FieldServiceNotScheduled4Display { get; set; } = "";
        public string FieldServiceNotScheduled5Display { get; set; } = "";
        public string FieldServiceNotScheduled6Display { get; set; } = "";
        /// <summary>
        /// These six away-conflict lines have no heading string of their own among these
        /// properties.
        /// </summary>
        public string FieldServiceAwayConflicts1Display { get; set; } = "";
        public string FieldServiceAwayConflicts2Display { get; set; } = "";
        public string FieldServiceAwayConflicts3Display { get; set; } = "";
        public string FieldServiceAwayConflicts4Display { get; set; } = "";
        public string FieldServiceAwayConflicts5Display { get; set; } = "";
        public string FieldServiceAwayConflicts6Display { get; set; } = "";
        #endregion

        #region Public Properties: Duty
        /// <summary>
        /// Scheduled and not-scheduled headings, then six numbered lines for duties.
        /// </summary>
        public string DutiesScheduledDisplay { get; set; } = "";
        public string DutiesNotScheduledDisplay { get; set; } = "";
        public string DutiesNotScheduled1Display { get; set; } = "";
        public string DutiesNotScheduled2Display { get; set; } = "";
        public string DutiesNotScheduled3Display { get; set; } = "";
        public string DutiesNotScheduled4Display { get; set; } = "";
        public string DutiesNotScheduled5Display { get; set; } = "";
        public string DutiesNotScheduled6Display { get; set; } = "";
        /// <summary>
        /// Heading plus six numbered lines for duty away conflicts.
        /// </summary>
        public string DutiesAwayConflictsDisplay { get; set; } = "";
        public string DutiesAwayConflicts1Display { get; set; } = "";
        public string DutiesAwayConflicts2Display { get; set; } = "";
        public string DutiesAwayConflicts3Display { get; set; } = "";
        public string DutiesAwayConflicts4Display { get; set; } = "";
        public string DutiesAwayConflicts5Display { get; set; } = "";
        public string DutiesAwayConflicts6Display { get; set; } = "";
        /// <summary>
        /// Headings for cleaning duties. Their six numbered lines follow.
        /// </summary>
        public string CleaningDutiesScheduledDisplay { get; set; } = "";
        public string CleaningDutiesNotScheduledDisplay { get; set; } = "";

        /// <summary>
        /// Six numbered lines for cleaning duties that are not scheduled, all starting empty.
        /// </summary>
        public string CleaningDutiesNotScheduled1Display { get; set; } = "";
        public string CleaningDutiesNotScheduled2Display { get; set; } = "";
        public string CleaningDutiesNotScheduled3Display { get; set; } = "";
        public string CleaningDutiesNotScheduled4Display { get; set; } = "";
        public string CleaningDutiesNotScheduled5Display { get; set; } = "";
        public string CleaningDutiesNotScheduled6Display { get; set; } = "";
        #endregion
        #endregion
    }
}
