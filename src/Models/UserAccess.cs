/*
 * Holds one user's access settings for each area of the scheduler, each stored as a
 * ViewAccessTypes value plus one boolean opt-in for publisher-report app data. Every stored
 * property has a setter that ignores same-value assignments; a real change calls
 * RaisePropertyChanged for the property itself and for each derived property that reads it, so
 * bound views can re-read them. The derived properties are computed on every read and marked
 * JsonIgnore, so Json.NET skips them and only the stored settings are written or read. UnlockAll
 * and LoadRecommendedUserAccess overwrite many settings at once through the same setters, so each
 * assignment goes through the usual change checks and side effects.
 */
namespace JW_Scheduler.Models
{
	/// <summary>
	/// Inherits RaisePropertyChanged from MicroMvvm.ObservableObject, and every setter below uses
	/// it to announce changes; none of the derived getters cache anything, so they always reflect
	/// the current backing fields.
	/// </summary>
	public class UserAccess : MicroMvvm.ObservableObject
	{
		#region constructor

		/// <summary>
		/// Does nothing itself: the enum fields start at the enum's default value,
		/// AppReceiveAppDataPublisherReports starts false and PublisherRecordsGroupID starts at -1,
		/// as set by their field initialisers.
		/// </summary>
		public UserAccess()
		{

		}

		#endregion

		#region properties

		/// <summary>
		/// Reads true only when every listed access property equals Edit and
		/// AppReceiveAppDataPublisherReports is true; a single View or None, or a false flag, makes
		/// it false. It is computed on demand and no setter in this class raises a notification for
		/// it, so a view must re-read it after changes.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool IsAllUnlocked
		{
			get
			{
				// The non-short-circuit & evaluates every comparison, but the result is the same
				// as with &&: one false operand gives false.
				return (CongregationSharingAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(InformationBoardAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(CongregationEventsAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(CongregationFieldServiceReportAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(CongregationOtherGroupsAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(LiteratureAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(PersonSpiritualAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(PersonAssignAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(PersonPublisherRecordsAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleLifeAndMinistryMeetingAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleLocalNeedsAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(SchedulePublicTalksAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleFieldServiceAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleDutiesAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleMaintenanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(ScheduleCleaningAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					(TerritoriesAccess == UI_Objects.Enums.ViewAccessTypes.Edit) &
					AppReceiveAppDataPublisherReports &
					(TasksAccess == UI_Objects.Enums.ViewAccessTypes.Edit);
			}
		}

		/// <summary>
		/// Sets every area that IsAllUnlocked checks to Edit and turns the publisher-report flag
		/// on, so IsAllUnlocked reads true afterwards. Each assignment goes through its setter, so
		/// only the properties that actually change raise notifications.
		/// </summary>
		public void UnlockAll()
		{
			CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			// PersonPublisherRecordsAccess was already set to Edit above, so its setter has no
			// reason to clear this flag; a later change of that property to View or None would
			// clear it again.
			AppReceiveAppDataPublisherReports = true;
			TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
		}

		#region congregation

		#region congregation administration

		/// <summary>
		/// Each access property follows the same pattern: a private backing field and a setter that
		/// compares before storing, so assigning the current value raises no notifications at all.
		/// </summary>
		private UI_Objects.Enums.ViewAccessTypes _congregationSharingAccess;
		public UI_Objects.Enums.ViewAccessTypes CongregationSharingAccess
		{
			get { return _congregationSharingAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_congregationSharingAccess != value)
				{
					_congregationSharingAccess = value;
					RaisePropertyChanged(nameof(CongregationSharingAccess));
					// HasCongregationAdministrationAccess is derived only from this value, so it
					// must be announced here; leaving this out would leave bound views showing a
					// stale result.
					RaisePropertyChanged(nameof(HasCongregationAdministrationAccess));
				}
			}
		}

		/// <summary>
		/// True only when sharing access is Edit; View gives false. InformationBoardAccess and
		/// CongregationEventsAccess, though grouped in the same region, do not affect this result.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool HasCongregationAdministrationAccess
		{
			get { return CongregationSharingAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		private UI_Objects.Enums.ViewAccessTypes _informationBoardAccess;
		public UI_Objects.Enums.ViewAccessTypes InformationBoardAccess
		{
			get { return _informationBoardAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_informationBoardAccess != value)
				{
					_informationBoardAccess = value;
					RaisePropertyChanged(nameof(InformationBoardAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _congregationEventsAccess;
		public UI_Objects.Enums.ViewAccessTypes CongregationEventsAccess
		{
			get { return _congregationEventsAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_congregationEventsAccess != value)
				{
					_congregationEventsAccess = value;
					RaisePropertyChanged(nameof(CongregationEventsAccess));
				}
			}
		}

		#endregion

		#region congregation field service

		private UI_Objects.Enums.ViewAccessTypes _congregationFieldServiceReportAccess;
		public UI_Objects.Enums.ViewAccessTypes CongregationFieldServiceReportAccess
		{
			get { return _congregationFieldServiceReportAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_congregationFieldServiceReportAccess != value)
				{
					_congregationFieldServiceReportAccess = value;
					RaisePropertyChanged(nameof(CongregationFieldServiceReportAccess));
					// The derived HasCongregationFieldServiceReportAccess depends only on this
					// value, so its notification is raised together with the property's own.
					RaisePropertyChanged(nameof(HasCongregationFieldServiceReportAccess));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool HasCongregationFieldServiceReportAccess
		{
			// True for View or Edit and false otherwise; the single | evaluates both comparisons
			// but gives the same result as ||.
			get { return CongregationFieldServiceReportAccess == UI_Objects.Enums.ViewAccessTypes.Edit | CongregationFieldServiceReportAccess == UI_Objects.Enums.ViewAccessTypes.View; }
		}

		#endregion

		#region congregation other groups

		private UI_Objects.Enums.ViewAccessTypes _congregationOtherGroupsAccess;
		public UI_Objects.Enums.ViewAccessTypes CongregationOtherGroupsAccess
		{
			get { return _congregationOtherGroupsAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_congregationOtherGroupsAccess != value)
				{
					_congregationOtherGroupsAccess = value;
					RaisePropertyChanged(nameof(CongregationOtherGroupsAccess));
				}
			}
		}

		/// <summary>
		/// Combines two settings: it reads None only when both CongregationOtherGroupsAccess and
		/// PersonInformationAccess are None, and View in every other case. It never returns Edit,
		/// even when both inputs are Edit.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public UI_Objects.Enums.ViewAccessTypes CongregationAllGroupsAccess
		{
			get
			{
				// Example: other groups None and person information View gives View; both None
				// gives None.
				if (CongregationOtherGroupsAccess == UI_Objects.Enums.ViewAccessTypes.None &&
					PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.None)
				{
					return UI_Objects.Enums.ViewAccessTypes.None;
				}
				else
				{
					return UI_Objects.Enums.ViewAccessTypes.View;
				}
			}
		}

		#endregion

		#region congregation meeting attendance

		private UI_Objects.Enums.ViewAccessTypes _congregationMeetingAttendanceAccess;
		public UI_Objects.Enums.ViewAccessTypes CongregationMeetingAttendanceAccess
		{
			get { return _congregationMeetingAttendanceAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_congregationMeetingAttendanceAccess != value)
				{
					_congregationMeetingAttendanceAccess = value;
					RaisePropertyChanged(nameof(CongregationMeetingAttendanceAccess));
					// One change to meeting attendance affects three derived values: the general
					// attendance flag, the combined app-data flag and the attendance-specific
					// app-data flag, so all three are raised.
					RaisePropertyChanged(nameof(HasMeetingAttendanceAccess));
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataMeetingAttendance));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool HasMeetingAttendanceAccess
		{
			// Same rule as the field service report check: View or Edit counts, anything else does
			// not.
			get { return CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit || CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.View; }
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataMeetingAttendance
		{
			// Stricter than HasMeetingAttendanceAccess: only Edit qualifies, so View gives access
			// to attendance but no attendance app data.
			get { return CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		#endregion

		#region congregation literature

		private UI_Objects.Enums.ViewAccessTypes _literatureAccess;
		public UI_Objects.Enums.ViewAccessTypes LiteratureAccess
		{
			get { return _literatureAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_literatureAccess != value)
				{
					_literatureAccess = value;
					RaisePropertyChanged(nameof(LiteratureAccess));
					// CanReceiveAppData includes a LiteratureAccess == Edit term, so it must be
					// re-announced whenever this value changes.
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataLiterature));
				}
			}
		}

		/// <summary>
		/// True only for Edit; it is one of the terms ORed into CanReceiveAppData.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataLiterature
		{
			get { return LiteratureAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		#endregion

		#endregion

		#region person

		/// <summary>
		/// Summarises the four person settings: None only when all four are None, otherwise View.
		/// Like CongregationAllGroupsAccess it never yields Edit, so it says whether any person
		/// area is reachable, not whether it is editable.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public UI_Objects.Enums.ViewAccessTypes PersonAccess
		{
			get
			{
				// Example: information None, spiritual None, assign View, publisher records None
				// gives View, because one setting is not None.
				if (PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.None &&
					PersonSpiritualAccess == UI_Objects.Enums.ViewAccessTypes.None &&
					PersonAssignAccess == UI_Objects.Enums.ViewAccessTypes.None &&
					PersonPublisherRecordsAccess == UI_Objects.Enums.ViewAccessTypes.None)
				{
					return UI_Objects.Enums.ViewAccessTypes.None;
				}
				else
				{
					return UI_Objects.Enums.ViewAccessTypes.View;
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _personInformationAccess;
		public UI_Objects.Enums.ViewAccessTypes PersonInformationAccess
		{
			get { return _personInformationAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_personInformationAccess != value)
				{
					_personInformationAccess = value;
					RaisePropertyChanged(nameof(PersonInformationAccess));
					// Person information feeds three derived values here: PersonAccess,
					// CanReceiveAppData through its Edit term, and the contact-information
					// app-data flag.
					RaisePropertyChanged(nameof(PersonAccess));
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataContactInformation));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataContactInformation
		{
			// Only Edit enables contact-information app data; View still counts toward
			// PersonAccess but not here.
			get { return PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		private UI_Objects.Enums.ViewAccessTypes _personSpiritualAccess;
		public UI_Objects.Enums.ViewAccessTypes PersonSpiritualAccess
		{
			get { return _personSpiritualAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_personSpiritualAccess != value)
				{
					_personSpiritualAccess = value;
					RaisePropertyChanged(nameof(PersonSpiritualAccess));
					// Spiritual and assign access affect only PersonAccess among the derived
					// values, so they raise just that extra notification.
					RaisePropertyChanged(nameof(PersonAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _personAssignAccess;
		public UI_Objects.Enums.ViewAccessTypes PersonAssignAccess
		{
			get { return _personAssignAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_personAssignAccess != value)
				{
					_personAssignAccess = value;
					RaisePropertyChanged(nameof(PersonAssignAccess));
					RaisePropertyChanged(nameof(PersonAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _personPublisherRecordsAccess;
		public UI_Objects.Enums.ViewAccessTypes PersonPublisherRecordsAccess
		{
			get { return _personPublisherRecordsAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_personPublisherRecordsAccess != value)
				{
					_personPublisherRecordsAccess = value;
					RaisePropertyChanged(nameof(PersonPublisherRecordsAccess));
					RaisePropertyChanged(nameof(PersonAccess));
					// Changing publisher-record access also changes whether the group ID is
					// enabled (anything but None) and whether publisher-report app data is allowed
					// (Edit only).
					RaisePropertyChanged(nameof(IsPublisherRecordsGroupIDEnabled));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataPublisherReports));
					// Keeps the opt-in flag consistent: once this access becomes View or None,
					// AppReceiveAppDataPublisherReports is forced false, which in turn raises its
					// own notifications and CanReceiveAppData. This runs only inside the change
					// branch, so assigning the same non-Edit value again does not touch the flag.
					if (_personPublisherRecordsAccess != UI_Objects.Enums.ViewAccessTypes.Edit)
					{
						AppReceiveAppDataPublisherReports = false;
					}
				}
			}
		}

		/// <summary>
		/// Starts at -1; the setter accepts any int without range checks and only raises a
		/// notification on a real change.
		/// </summary>
		private int _publisherRecordsGroupID = -1;
		public int PublisherRecordsGroupID
		{
			get { return _publisherRecordsGroupID; }
			set
			{
				// only change stored value if a change has been made
				if (_publisherRecordsGroupID != value)
				{
					_publisherRecordsGroupID = value;
					RaisePropertyChanged(nameof(PublisherRecordsGroupID));
				}
			}
		}

		/// <summary>
		/// True for View or Edit publisher-record access; None disables it. PublisherRecordsGroupID
		/// keeps its stored value either way.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool IsPublisherRecordsGroupIDEnabled
		{
			get { return PersonPublisherRecordsAccess != UI_Objects.Enums.ViewAccessTypes.None; }
		}

		#endregion

		#region schedule

		private UI_Objects.Enums.ViewAccessTypes _scheduleLifeAndMinistryMeetingAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleLifeAndMinistryMeetingAccess
		{
			get { return _scheduleLifeAndMinistryMeetingAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleLifeAndMinistryMeetingAccess != value)
				{
					_scheduleLifeAndMinistryMeetingAccess = value;
					RaisePropertyChanged(nameof(ScheduleLifeAndMinistryMeetingAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _scheduleLocalNeedsAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleLocalNeedsAccess
		{
			get { return _scheduleLocalNeedsAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleLocalNeedsAccess != value)
				{
					_scheduleLocalNeedsAccess = value;
					RaisePropertyChanged(nameof(ScheduleLocalNeedsAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _schedulePublicTalksAccess;
		public UI_Objects.Enums.ViewAccessTypes SchedulePublicTalksAccess
		{
			get { return _schedulePublicTalksAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_schedulePublicTalksAccess != value)
				{
					_schedulePublicTalksAccess = value;
					RaisePropertyChanged(nameof(SchedulePublicTalksAccess));
					// Public talks at Edit is one of the CanReceiveAppData terms, and it alone
					// decides CanAppReceiveAppDataHospitality, so both are raised here.
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataHospitality));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataHospitality
		{
			// Only Edit enables hospitality app data; View leaves it false.
			get { return SchedulePublicTalksAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		private UI_Objects.Enums.ViewAccessTypes _scheduleFieldServiceAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleFieldServiceAccess
		{
			get { return _scheduleFieldServiceAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleFieldServiceAccess != value)
				{
					_scheduleFieldServiceAccess = value;
					RaisePropertyChanged(nameof(ScheduleFieldServiceAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _scheduleDutiesAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleDutiesAccess
		{
			get { return _scheduleDutiesAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleDutiesAccess != value)
				{
					_scheduleDutiesAccess = value;
					RaisePropertyChanged(nameof(ScheduleDutiesAccess));
				}
			}
		}

		private UI_Objects.Enums.ViewAccessTypes _scheduleMaintenanceAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleMaintenanceAccess
		{
			get { return _scheduleMaintenanceAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleMaintenanceAccess != value)
				{
					_scheduleMaintenanceAccess = value;
					RaisePropertyChanged(nameof(ScheduleMaintenanceAccess));
					// Maintenance at Edit feeds CanReceiveAppData and the maintenance-task
					// app-data flag, so both are re-announced on change.
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataMaintenanceTasks));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataMaintenanceTasks
		{
			get { return ScheduleMaintenanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		private UI_Objects.Enums.ViewAccessTypes _scheduleCleaningAccess;
		public UI_Objects.Enums.ViewAccessTypes ScheduleCleaningAccess
		{
			get { return _scheduleCleaningAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_scheduleCleaningAccess != value)
				{
					_scheduleCleaningAccess = value;
					RaisePropertyChanged(nameof(ScheduleCleaningAccess));
				}
			}
		}

		#endregion

		#region territories

		private UI_Objects.Enums.ViewAccessTypes _territoriesAccess;
		public UI_Objects.Enums.ViewAccessTypes TerritoriesAccess
		{
			get { return _territoriesAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_territoriesAccess != value)
				{
					_territoriesAccess = value;
					RaisePropertyChanged(nameof(TerritoriesAccess));
					RaisePropertyChanged(nameof(CanReceiveAppData));
					RaisePropertyChanged(nameof(CanAppReceiveAppDataTerritories));
					// Territories drive three derived values: the combined app-data flag, the
					// territory app-data flag (Edit only) and the settings flag (anything but
					// None).
					RaisePropertyChanged(nameof(HasTerritorySettingsAccess));
				}
			}
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool HasTerritorySettingsAccess
		{
			// Looser than CanAppReceiveAppDataTerritories below: View already gives settings
			// access, but only Edit gives territory app data.
			get { return TerritoriesAccess != UI_Objects.Enums.ViewAccessTypes.None; }
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataTerritories
		{
			get { return TerritoriesAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		#endregion

		private UI_Objects.Enums.ViewAccessTypes _tasksAccess;
		public UI_Objects.Enums.ViewAccessTypes TasksAccess
		{
			get { return _tasksAccess; }
			set
			{
				// only change stored value if a change has been made
				if (_tasksAccess != value)
				{
					_tasksAccess = value;
					RaisePropertyChanged(nameof(TasksAccess));
				}
			}
		}

		/// <summary>
		/// The only plain boolean setting. PersonPublisherRecordsAccess clears it whenever that
		/// property changes to a non-Edit value, and it is an OR term of CanReceiveAppData.
		/// </summary>
		bool _appReceiveAppDataPublisherReports = false;
		public bool AppReceiveAppDataPublisherReports
		{
			get { return _appReceiveAppDataPublisherReports; }
			set
			{
				// only change stored value if a change has been made
				if (_appReceiveAppDataPublisherReports != value)
				{
					_appReceiveAppDataPublisherReports = value;
					RaisePropertyChanged(nameof(AppReceiveAppDataPublisherReports));
					// CanReceiveAppData reads this flag directly, so toggling it must re-announce
					// that value.
					RaisePropertyChanged(nameof(CanReceiveAppData));
				}
			}
		}

		/// <summary>
		/// Depends only on PersonPublisherRecordsAccess being Edit and ignores the stored flag
		/// itself. It tells whether the flag may be turned on, while
		/// AppReceiveAppDataPublisherReports tells whether it is.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool CanAppReceiveAppDataPublisherReports
		{
			get { return PersonPublisherRecordsAccess == UI_Objects.Enums.ViewAccessTypes.Edit; }
		}

		/// <summary>
		/// True when any single app-data source is enabled: the publisher-report flag, or Edit on
		/// meeting attendance, territories, person information, literature, public talks or
		/// maintenance. Each setter of these inputs raises a notification for it.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public bool CanReceiveAppData
		{
			get
			{
				// Example: with everything None except TerritoriesAccess at Edit, only the
				// territories term is true, so the result is true; with all inputs None and the
				// flag false, it is false.
				return AppReceiveAppDataPublisherReports |
					CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit |
					TerritoriesAccess == UI_Objects.Enums.ViewAccessTypes.Edit |
					PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.Edit |
					LiteratureAccess == UI_Objects.Enums.ViewAccessTypes.Edit |
					SchedulePublicTalksAccess == UI_Objects.Enums.ViewAccessTypes.Edit |
					ScheduleMaintenanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit;
			}
		}

		#endregion

		/// <summary>
		/// Applies a preset for the given role by assigning each access property in turn through
		/// its setter, so notifications and the publisher-flag clearing rule apply just as for
		/// single edits. A role not matched by any branch changes nothing, and the branches are
		/// exclusive, so only one preset runs.
		/// </summary>
		public void LoadRecommendedUserAccess(UI_Objects.Enums.Roles role)
		{
			// COBE preset. Publisher records set to View clears the report flag if it was Edit
			// before; the explicit false below then also covers the case where records were
			// already View.
			if (role == UI_Objects.Enums.Roles.COBE)
			{
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				// Assigned after PersonPublisherRecordsAccess, so any clearing done by that setter
				// is already over; here the flag stays false either way.
				AppReceiveAppDataPublisherReports = false;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			}
			else if (role == UI_Objects.Enums.Roles.Secretary)
			{
				// Secretary preset: edit on field service reports, other groups, all four person
				// areas and tasks, view elsewhere among the areas assigned here.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				// Publisher records must become Edit before the flag is set true two lines below;
				// because this setter clears the flag only on a change to a non-Edit value, the
				// flag then survives.
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.View;
				// With the flag true and person information at Edit, CanReceiveAppData reads true
				// for this preset.
				AppReceiveAppDataPublisherReports = true;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			}
			else if (role == UI_Objects.Enums.Roles.ServiceOverseer)
			{
				// ServiceOverseer preset. This branch does not assign
				// AppReceiveAppDataPublisherReports: setting publisher records to View clears it
				// only if records were Edit before, otherwise the flag keeps its previous value.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			}
			else if (role == UI_Objects.Enums.Roles.CLMO)
			{
				// CLMO preset: edit on the three person areas other than publisher records, on the
				// life-and-ministry and local-needs schedules and on tasks. Like ServiceOverseer
				// it leaves the publisher flag to the clearing rule.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			}
			else if (role == UI_Objects.Enums.Roles.PTC)
			{
				// PTC preset. Its assignment order differs slightly from the other branches
				// (events before information board), which makes no difference because these
				// setters do not depend on each other. Person information and public talks at Edit
				// make CanReceiveAppData true.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.GO)
			{
				// GO preset: view on the congregation and schedule areas, edit on all four person
				// areas and tasks.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.View;
				// Even with publisher records at Edit, this preset explicitly turns the report
				// flag off, so CanAppReceiveAppDataPublisherReports reads true while
				// AppReceiveAppDataPublisherReports is false.
				AppReceiveAppDataPublisherReports = false;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
			}
			else if (role == UI_Objects.Enums.Roles.AttendantsServant)
			{
				// AttendantsServant preset: edit on meeting attendance, duties, maintenance and
				// cleaning. Attendance and maintenance at Edit make both of their app-data flags
				// and CanReceiveAppData true.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.TerritoryServant)
			{
				// TerritoryServant preset: edit on territories and the field-service schedule,
				// view on three person areas. TerritoriesAccess at Edit makes territory app data,
				// territory settings and CanReceiveAppData true.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.LiteratureServant)
			{
				// LiteratureServant preset: literature is the only area set to Edit, which makes
				// CanAppReceiveAppDataLiterature and CanReceiveAppData true.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.KHServant)
			{
				// KHServant preset: the same as AttendantsServant except that meeting attendance
				// is None here, so only maintenance at Edit feeds CanReceiveAppData.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.AVServant)
			{
				// AVServant preset: like KHServant but with cleaning at None; duties and
				// maintenance remain Edit.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.Edit;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
			else if (role == UI_Objects.Enums.Roles.OtherElder)
			{
				// OtherElder preset: every area assigned is set to View, tasks included. No
				// app-data term can become true through these assignments, so CanReceiveAppData
				// depends only on the flag, which is cleared here only if publisher records change
				// from Edit.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.View;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.View;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.View;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.View;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.View;
			}
			else if (role == UI_Objects.Enums.Roles.OtherMS)
			{
				// OtherMS preset: every area assigned is set to None, so PersonAccess,
				// CongregationAllGroupsAccess and IsPublisherRecordsGroupIDEnabled all read None
				// or false. The report flag is not assigned and is cleared only if publisher
				// records were not already None.
				CongregationSharingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				InformationBoardAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationEventsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationFieldServiceReportAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationOtherGroupsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				CongregationMeetingAttendanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TerritoriesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				LiteratureAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonInformationAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonSpiritualAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonAssignAccess = UI_Objects.Enums.ViewAccessTypes.None;
				PersonPublisherRecordsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLifeAndMinistryMeetingAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleLocalNeedsAccess = UI_Objects.Enums.ViewAccessTypes.None;
				SchedulePublicTalksAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleFieldServiceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleDutiesAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleMaintenanceAccess = UI_Objects.Enums.ViewAccessTypes.None;
				ScheduleCleaningAccess = UI_Objects.Enums.ViewAccessTypes.None;
				TasksAccess = UI_Objects.Enums.ViewAccessTypes.None;
			}
		}
	}
}
