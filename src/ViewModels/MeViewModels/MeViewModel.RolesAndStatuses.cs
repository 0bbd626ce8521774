/*
 * Works out which congregation responsibilities the current user holds, builds a one-line caption
 * of those roles, and decides which dashboard status sections are shown. SetMe picks the user's
 * person record by the shared person ID and, when one is found, resets and rebuilds roles, flags
 * and section statuses, then refreshes the display. Properties backed by fields raise change
 * notifications by string name, both for themselves and for the computed properties that read
 * them. The computed Is…Completed and Is…Overdue flags combine checklist settings, shared-person
 * data and flags set elsewhere, and they are re-evaluated on every get.
 */
using System;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        #region Program Statuses

        #region Cleaning Duties

        /// <summary>
        /// Each flag is true once its matching date has been set to anything other than
        /// default(DateTime), so clearing a date back to default hides that warning.
        /// </summary>
        public bool IsCleaningDutiesNotScheduled2 => CleaningDutiesNotScheduled2Date != default;
        public bool IsCleaningDutiesNotScheduled3 => CleaningDutiesNotScheduled3Date != default;
        public bool IsCleaningDutiesNotScheduled4 => CleaningDutiesNotScheduled4Date != default;
        public bool IsCleaningDutiesNotScheduled5 => CleaningDutiesNotScheduled5Date != default;
        public bool IsCleaningDutiesNotScheduled6 => CleaningDutiesNotScheduled6Date != default;

        #endregion

        #region Circuit Overseer Visit Status
        /// <summary>
        /// Changing this flag also notifies the caption text and the three per-role "not prepared"
        /// flags, because each of them reads HasUpcomingCOVisit. Setting the same value again
        /// raises nothing.
        /// </summary>
        public bool HasUpcomingCOVisit
        {
            get { return _hasUpcomingCOVisit; }
            set
            {
                if (_hasUpcomingCOVisit != value)
                {
                    _hasUpcomingCOVisit = value;
                    RaisePropertyChanged("HasUpcomingCOVisit");
                    RaisePropertyChanged("UpcomingCircuitOverseerVisitText");

                    // These names are string literals, so renaming any of the dependent properties
                    // means updating these strings too, or bound views will stop refreshing.
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedCOBE");
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedSecretary");
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedServiceOverseer");
                }
            }
        }
        /// <summary>
        /// Each preparation flag notifies only its own role's "not prepared" flag, since that is
        /// the only computed property here that reads it.
        /// </summary>
        public bool COVisitPreparationCompleteCOBE
        {
            get { return _cOVisitPreparationCompleteCOBE; }
            set
            {
                if (_cOVisitPreparationCompleteCOBE != value)
                {
                    _cOVisitPreparationCompleteCOBE = value;
                    RaisePropertyChanged("COVisitPreparationCompleteCOBE");
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedCOBE");
                }
            }
        }
        public bool COVisitPreparationCompleteSecretary
        {
            get { return _cOVisitPreparationCompleteSecretary; }
            set
            {
                if (_cOVisitPreparationCompleteSecretary != value)
                {
                    _cOVisitPreparationCompleteSecretary = value;
                    RaisePropertyChanged("COVisitPreparationCompleteSecretary");
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedSecretary");
                }
            }
        }
        public bool COVisitPreparationCompleteServiceOverseer
        {
            get { return _cOVisitPreparationCompleteServiceOverseer; }
            set
            {
                if (_cOVisitPreparationCompleteServiceOverseer != value)
                {
                    _cOVisitPreparationCompleteServiceOverseer = value;
                    RaisePropertyChanged("COVisitPreparationCompleteServiceOverseer");
                    RaisePropertyChanged("HasUpcomingCOVisitNotPreparedServiceOverseer");
                }
            }
        }
        /// <summary>
        /// A role is reported as unprepared only while a visit is pending. With no visit, all three
        /// flags are false whatever the preparation flags hold.
        /// </summary>
        public bool HasUpcomingCOVisitNotPreparedCOBE => HasUpcomingCOVisit && !COVisitPreparationCompleteCOBE;
        public bool HasUpcomingCOVisitNotPreparedSecretary => HasUpcomingCOVisit && !COVisitPreparationCompleteSecretary;
        public bool HasUpcomingCOVisitNotPreparedServiceOverseer => HasUpcomingCOVisit && !COVisitPreparationCompleteServiceOverseer;
        /// <summary>
        /// This is a plain auto-property that raises no notification, so a new date reaches the
        /// caption only when something else raises UpcomingCircuitOverseerVisitText.
        /// </summary>
        public DateTime UpcomingCOVisitDate { get; set; }
        public string UpcomingCircuitOverseerVisitText
        {
            get
            {
                // Returns an empty string rather than null when no visit is pending, so bindings
                // get blank text.
                if (!HasUpcomingCOVisit)
                {
                    return "";
                }
                // The caption is the localized label, a space, the date in the configured short
                // format, and a day count in parentheses. TimeSpan.Days truncates partial days, so
                // a visit at midnight ten days ahead, viewed at 15:00 today, shows 9. A visit date
                // already past gives a negative span, which Math.Max clamps to 0.
                return JWSchedulerDataObject.ProgramUI.UpcomingCircuitOverseerVisit + JWSchedulerDataObject.ProgramUI.SPACECHAR + UpcomingCOVisitDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " (" + Math.Max(0, (UpcomingCOVisitDate - DateTime.Now).Days).ToString() + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Days.ToLower() + ")";
            }
        }
        #endregion

        #region Congregation Sharing

        /// <summary>
        /// A null, empty or whitespace-only value means nobody is listed as not recently connected.
        /// The setter therefore also notifies HasAllPersonsRecentlyConnected.
        /// </summary>
        public string PersonsNotRecentlyConnectedText
        {
            get { return _personsNotRecentlyConnectedText; }
            set
            {
                if (_personsNotRecentlyConnectedText != value)
                {
                    _personsNotRecentlyConnectedText = value;
                    RaisePropertyChanged("PersonsNotRecentlyConnectedText");
                    RaisePropertyChanged("HasAllPersonsRecentlyConnected");
                }
            }
        }
        /// <summary>
        /// Appends the configured period in months to the localized label. For example, a period of
        /// 3 gives the label followed by " (3 " plus the localized months word and ")".
        /// </summary>
        public string AllPersonsRecentlyConnectedText => JWSchedulerDataObject.ProgramUI.AllSharedPersonsRecentlyConnected + " (" + JWSchedulerDataObject.Settings.SharedPersonsNotRecentlyConnectedPeriod.ToString() + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Months + ")";
        public bool HasAllPersonsRecentlyConnected => string.IsNullOrWhiteSpace(PersonsNotRecentlyConnectedText);
        public bool SharingPasswordNeedsUpdating => JWSchedulerDataObject.ShouldChangeCongregationSharingPassword;

        /// <summary>
        /// Counts shared persons with Edit access to congregation sharing. Zero administrators also
        /// counts as "only one", because the test is &lt;= 1.
        /// </summary>
        public bool SharingOnlyOneAdministrator => JWSchedulerDataObject.SharedPersons.Count(x => x.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit) <= 1;
        #endregion

        /// <summary>
        /// With no pending visit this is true without checking anything. Otherwise all seven COBE
        /// checklist settings must be set. It reads the persisted checkbox settings, not
        /// COVisitPreparationCompleteCOBE.
        /// </summary>
        public bool IsCOVisitCOBECompleted => !HasUpcomingCOVisit || (HasUpcomingCOVisit && JWSchedulerDataObject.Settings.COVisitCOBECheckbox1 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox2 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox3 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox4 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox5 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox6 && JWSchedulerDataObject.Settings.COVisitCOBECheckbox7);
        /// <summary>
        /// Overdue means a visit is pending, the checklist is incomplete, and the visit date falls
        /// on or before the date seven days from today. If today is the 1st, a visit on the 8th is
        /// overdue and one on the 9th is not. Visit dates already past also count as overdue.
        /// </summary>
        public bool IsCOVisitCOBEOverdue => HasUpcomingCOVisit && !IsCOVisitCOBECompleted && UpcomingCOVisitDate.Date <= DateTime.Now.AddDays(7).Date;

        /// <summary>
        /// Only the first-numbered flags (suffix 1) are consulted, taken here as showing whether
        /// any such problem exists.
        /// </summary>
        public bool IsSecretaryFieldServiceGroupsCompleted => !HasNotAssignedGroupPerson1 && !HasFieldServiceGroupMissingOverseerAssistant1;

        /// <summary>
        /// Same rule as the COBE checklist, but it needs all six secretary checkbox settings.
        /// </summary>
        public bool IsCOVisitSecretaryCompleted => !HasUpcomingCOVisit || (HasUpcomingCOVisit && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox1 && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox2 && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox3 && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox4 && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox5 && JWSchedulerDataObject.Settings.COVisitSecretaryCheckbox6);
        /// <summary>
        /// Uses the same seven-day window as the COBE overdue check, measured on dates only so the
        /// time of day does not matter.
        /// </summary>
        public bool IsCOVisitSecretaryOverdue => HasUpcomingCOVisit && !IsCOVisitSecretaryCompleted && UpcomingCOVisitDate.Date <= DateTime.Now.AddDays(7).Date;

        public bool IsFieldServiceScheduleCompleted => !IsFieldServiceNotScheduled1 && !IsFieldServiceAwayConflicts1;

        /// <summary>
        /// Needs all six service overseer checkbox settings whenever a visit is pending.
        /// </summary>
        public bool IsCOVisitServiceOverseerCompleted => !HasUpcomingCOVisit || (HasUpcomingCOVisit && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox1 && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox2 && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox3 && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox4 && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox5 && JWSchedulerDataObject.Settings.COVisitServiceOverseerCheckbox6);
        /// <summary>
        /// Uses the same date-only seven-day window as the other overdue checks.
        /// </summary>
        public bool IsCOVisitServiceOverseerOverdue => HasUpcomingCOVisit && !IsCOVisitServiceOverseerCompleted && UpcomingCOVisitDate.Date <= DateTime.Now.AddDays(7).Date;

        /// <summary>
        /// Unlike the neighbouring checks, one half of this is a positive condition: contact
        /// information must be up to date, and there must be no group missing a report person.
        /// </summary>
        public bool IsGroupOverseerFieldServiceGroupsCompleted => !HasFieldServiceGroupMissingReportPerson1 && IsFieldServiceGroupContactInformationUpToDate;

        /// <summary>
        /// Complete when the first CLM part flag shows nothing unscheduled and there is no
        /// away-period conflict.
        /// </summary>
        public bool IsCLMCompleted => !IsCLMPart1NotScheduled && !HasCLMAwayPeriodConflict1;

        /// <summary>
        /// Both conditions here are positive: public talks and weekend assignments must each be
        /// reported as scheduled.
        /// </summary>
        public bool IsPublicTalksCompleted => PublicTalksScheduled && WeekendAssignmentsScheduled;

        /// <summary>
        /// Combines three independent "nothing outstanding" checks: duties scheduling, duty away
        /// conflicts and cleaning duties scheduling.
        /// </summary>
        public bool IsDutiesCompleted => !IsDutiesNotScheduled1 && !IsDutiesAwayConflicts1 && !IsCleaningDutiesNotScheduled1;

        /// <summary>
        /// Sharing counts as complete only when everyone has connected within the period and there
        /// are at least two administrators with Edit access.
        /// </summary>
        public bool IsCongregationSharingCompleted => HasAllPersonsRecentlyConnected && !SharingOnlyOneAdministrator;

        /// <summary>
        /// Any overdue territory, new address, publisher note or address note leaves territories
        /// incomplete.
        /// </summary>
        public bool IsTerritoriesCompleted => !IsTerritoriesOverdue1 && !IsNewAddress1 && !TerritoryHasPublisherNotes1 && !TerritoryHasAddressNotes1;


        #endregion

        /// <summary>
        /// Entry point for rebuilding the current user's dashboard. The order matters: Me must be
        /// assigned before SetRolesAndStatus reads Me.PersonID, and the status refresh runs after
        /// the flags and statuses have been recomputed.
        /// </summary>
        public void SetMe()
        {
            // FirstOrDefault takes the first person whose ID matches, so duplicate IDs resolve to
            // whichever comes first in PersonsList. No match gives null.
            Models.Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Settings.SharedPersonID);
            // When no person matches, Me keeps its previous value and roles and statuses are not
            // recomputed. RefreshMeDisplay below still runs.
            if (person != null)
            {
                Me = person;

                SetRolesAndStatus();
                RefreshStatusDisplay();
            }
            // Runs in both branches, so the display is refreshed even when no person was found.
            RefreshMeDisplay();
        }

        #region Display
        /// <summary>
        /// Rebuilds RolesText and the Show… flags from scratch by comparing Me.PersonID with every
        /// responsibility slot on the congregation. Matching a role appends its title, and for the
        /// section-linked roles it also turns on the relevant section and computes its status. One
        /// person can match several blocks, and the blocks always run in the order below.
        /// </summary>
        private void SetRolesAndStatus()
        {
            // Cleared first, because every block below appends with += and stale text would
            // otherwise pile up across calls.
            RolesText = "";

            // All section flags are reset here and afterwards only ever set to true. A section
            // shared by several roles therefore stays visible if any of those roles matches,
            // whatever the order.
            ShowCOBE = ShowSecretary = ShowServiceOverseer = ShowFieldServiceGroup = ShowLMMO = ShowPublicTalks = ShowPublisherReports = ShowTerritories = ShowDuties = ShowLiterature = ShowMaintenance = ShowCongregationSharing = false;

            #region COBE
            // A principal or either assistant slot counts as holding the role. If Me fills both
            // the principal slot and an assistant slot, the assistant suffix is still added,
            // because the inner check looks only at the assistant slots.
            if (Me.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.CoordinatorOfTheBodyOfElders;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.COBEAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                // Every role ends with " | ". The trailing separator left after the last role is
                // stripped at the end of the method.
                RolesText += " | ";

                // A COBE also sees the public talks section, not only the COBE section.
                ShowPublicTalks = ShowCOBE = true;
                // SetUpcomingCOVisitStatus is also called by the Secretary and Service Overseer
                // blocks, so a person holding several of these roles runs it more than once.
                SetUpcomingCOVisitStatus();
                SetPublicTalksStatus();
            }
            #endregion

            #region Secretary
            if (Me.PersonID == JWSchedulerDataObject.Congregation.SecretaryPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.Secretary;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.SecretaryAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // The secretary sees the publisher reports section as well as the secretary
                // section. Several status calculations run for it, followed by the visit status.
                ShowPublisherReports = ShowSecretary = true;
                // The Reports Servant block calls this too, so it runs twice for someone who is
                // both.
                SetSecretaryReportsMissing();
                SetCongregationFieldServiceReportsStatus();
                SetFieldServiceGroupsStatus();
                SetSecretaryMissingInfo();

                SetUpcomingCOVisitStatus();
            }
            #endregion

            #region Service Overseer
            if (Me.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.ServiceOverseer;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ServiceOverseerAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // The service overseer also turns on the literature and territories sections.
                // Their status methods are called again if the person is also Territory Servant or
                // Literature Servant.
                ShowLiterature = ShowTerritories = ShowServiceOverseer = true;
                SetUpcomingCOVisitStatus();
                SetFieldServiceScheduleStatus();
                SetTerritoriesStatus();
                SetLiteratureStatus();
            }
            #endregion

            #region LMMO
            if (Me.PersonID == JWSchedulerDataObject.Congregation.LMMOPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.LifeAndMinistryMeetingOverseer;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LMMOAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // Only this role turns on the LMMO section and computes CLM status.
                ShowLMMO = true;
                SetCLMStatus();
            }
            #endregion

            #region Public Talks
            if (Me.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.PublicTalkCoordinator;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // Turns on the same section as the COBE block, so SetPublicTalksStatus may run
                // twice.
                ShowPublicTalks = true;
                SetPublicTalksStatus();
            }
            #endregion

            #region Reports Servant
            if (Me.PersonID == JWSchedulerDataObject.Congregation.ReportsServantPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.ReportsServant;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.ReportsServantAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // Only the missing-reports status is computed for this role, not the wider
                // secretary set.
                ShowPublisherReports = true;
                SetSecretaryReportsMissing();
            }
            #endregion

            #region Territory Servant
            if (Me.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.TerritoryServant;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.TerritoryServantAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                ShowTerritories = true;
                SetTerritoriesStatus();
            }
            #endregion

            #region Literature Servant
            if (Me.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.LiteratureServant;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.LiteratureServantAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                ShowLiterature = true;
                SetLiteratureStatus();
            }
            #endregion

            #region Attendants Servant
            if (Me.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.AttendantsServant;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AttendantsServantAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                // Attendants Servant, Audio Video Support Coordinator and Cleaning Coordinator all
                // share the duties section and the same two status calls.
                ShowDuties = true;
                SetDutiesStatus();
                SetCleaningDutiesStatus();
            }
            #endregion

            #region Audio Video Support Coordinator
            if (Me.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.AudioVideoSupportCoordinator;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                ShowDuties = true;
                SetDutiesStatus();
                SetCleaningDutiesStatus();
            }
            #endregion

            #region Cleaning Coordinator
            if (Me.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.CleaningCoordinator;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CleaningCoordinatorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                ShowDuties = true;
                SetDutiesStatus();
                SetCleaningDutiesStatus();
            }
            #endregion

            #region Field Service Group
            // Any group responsibility other than None counts. Overseer gets the overseer title,
            // and every other value is shown as group assistant.
            if (Me.GroupResponsibility != GroupResponsibilities.None)
            {
                if (Me.GroupResponsibility == GroupResponsibilities.Overseer)
                {
                    RolesText += JWSchedulerDataObject.ProgramUI.GroupOverseer + " | ";
                }
                else
                {
                    RolesText += JWSchedulerDataObject.ProgramUI.GroupAssistant + " | ";
                }

                ShowFieldServiceGroup = true;
                SetFieldServiceGroupReportsMissing();
                SetFieldServiceGroupMissingInfo();
            }
            #endregion

            #region Maintenance
            // Maintenance coordinator and operating committee membership both turn on the
            // maintenance section. Neither computes a status here.
            if (Me.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.MaintenanceCoordinator;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.MaintenanceCoordinatorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";

                ShowMaintenance = true;
            }
            // The three committee slots are equal members, so no assistant suffix is added.
            if (Me.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee2PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee3PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.KingdomHallOperatingCommittee;
                RolesText += " | ";

                ShowMaintenance = true;
            }
            #endregion

            #region Congregation Sharing
            // This role comes from SharedPersons rather than a congregation slot. It needs a
            // shared entry with Me's ID and Edit access to congregation sharing.
            if (JWSchedulerDataObject.SharedPersons.Any(x => x.ID == Me.PersonID && x.UserAccess.CongregationSharingAccess == ViewAccessTypes.Edit))
            {
                RolesText += JWSchedulerDataObject.ProgramUI.SharingAdministrator + " | ";

                ShowCongregationSharing = true;
                SetCongregationSharingStatus();
            }
            #endregion

            #region Accounts Service
            // This block and the Auxiliary Counselor, Watchtower Study Conductor and custom
            // responsibility blocks after it only add caption text. They turn on no section and
            // compute no status.
            if (Me.PersonID == JWSchedulerDataObject.Congregation.AccountsServantPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.AccountsServant;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AccountsServantAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion

            #region Auxiliary Counselor
            if (Me.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.AuxiliaryCounselor;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.AuxiliaryCounselorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion

            #region Watchtower Study Conductor
            if (Me.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID || Me.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.ProgramUI.WatchtowerStudyConductor;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.WatchtowerStudyConductorAssistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion

            #region Custom Responsibility 1
            // Custom responsibilities use the title stored on the congregation rather than a
            // localized program string.
            if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.Congregation.CustomResponsibility1Title;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility1Assistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion

            #region Custom Responsibility 2
            if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.Congregation.CustomResponsibility2Title;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility2Assistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion

            #region Custom Responsibility 3
            if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant2PersonID)
            {
                RolesText += JWSchedulerDataObject.Congregation.CustomResponsibility3Title;
                if (Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant1PersonID || Me.PersonID == JWSchedulerDataObject.Congregation.CustomResponsibility3Assistant2PersonID)
                {
                    RolesText += " (" + JWSchedulerDataObject.ProgramUI.Assistant + ")";
                }
                RolesText += " | ";
            }
            #endregion


            // Strips the trailing " | " left by the last role. TrimEnd removes any run of spaces,
            // commas and pipes, so a custom title ending in one of those characters loses it too.
            // When no role matched, RolesText stays empty.
            RolesText = RolesText.TrimEnd(new char[] { ' ', ',', '|' });
        }
        #endregion
    }
}
