/*
 * Works out what access the current user has to the selected report, and fills the list of
 * selectable years. ReportViewAccess reads SelectedReportType and JWSchedulerDataObject.UserAccess
 * each time it is read and stores nothing, so its result follows later changes to either. SetYears
 * replaces the contents of YearsList with three years counting back from the year of
 * PUBLISHER_RECORD_KEEP_END_DATE.
 */
using MicroMvvm;

using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
	internal partial class SaveAndPrintViewModel : ObservableObject
	{
		/// <summary>
		/// For most report types this passes one UserAccess permission through unchanged, so the
		/// result can be any level that permission holds. Only the no-selection, weekly overview,
		/// all-assignments-by-person and S21-for-CO cases build a level of their own, and these
		/// return only Edit or None.
		/// </summary>
		public ViewAccessTypes ReportViewAccess
		{
			get
			{
				switch (this.SelectedReportType)
				{
					// With no report chosen the result is Edit whatever the user's permissions
					// are, so this state never reports None.
					case ReportTypes.NotSelected: return ViewAccessTypes.Edit;

					case ReportTypes.WeeklyOverview:
						// Any one of the four scheduling permissions being anything other than
						// None is enough, and the result is raised to Edit. For example, a user
						// whose only access is public talks at a level below Edit still gets Edit
						// here.
						if (this.JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess != ViewAccessTypes.None)
						{
							return ViewAccessTypes.Edit;
						}
						else
						{
							// Reached only when all four scheduling permissions are None.
							return ViewAccessTypes.None;
						}

					case ReportTypes.FieldServiceGroups: return this.JWSchedulerDataObject.UserAccess.PersonInformationAccess;
					case ReportTypes.OtherGroups: return this.JWSchedulerDataObject.UserAccess.CongregationOtherGroupsAccess;
					case ReportTypes.CongregationAnnouncements: return this.JWSchedulerDataObject.UserAccess.InformationBoardAccess;
					case ReportTypes.CongregationEvents: return this.JWSchedulerDataObject.UserAccess.CongregationEventsAccess;
					case ReportTypes.CongregationSummary: return this.JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess;
					// These three stacked labels share one return, so all three report types
					// follow CongregationSharingAccess.
					case ReportTypes.CongregationResponsibilities:
					case ReportTypes.CongregationResponsibilitiesByPerson:
					case ReportTypes.UserAccess: return this.JWSchedulerDataObject.UserAccess.CongregationSharingAccess;

					case ReportTypes.AllAssignmentsAndDutiesByPerson:
						// The same four-permission test as the weekly overview, so the two report
						// types give the same result for any user.
						if (this.JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess != ViewAccessTypes.None
							|| this.JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess != ViewAccessTypes.None)
						{
							return ViewAccessTypes.Edit;
						}
						else
						{
							return ViewAccessTypes.None;
						}

					case ReportTypes.S88MeetingAttendanceRecord: return this.JWSchedulerDataObject.UserAccess.CongregationMeetingAttendanceAccess;
					case ReportTypes.LiteratureRequests:
					case ReportTypes.LiteratureRequestsRecurring: return this.JWSchedulerDataObject.UserAccess.LiteratureAccess;

					case ReportTypes.S21PublisherCardsForCO:
						// Unlike the plain S21 cards below, this version needs exactly Edit on
						// publisher records. Any other level, including one above None, gives
						// None.
						if (this.JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess == ViewAccessTypes.Edit)
						{
							return ViewAccessTypes.Edit;
						}
						else
						{
							return ViewAccessTypes.None;
						}

					// These four report types return the publisher-records permission as it
					// stands, so a level below Edit is passed on rather than turned into None.
					case ReportTypes.S21PublisherCards:
					case ReportTypes.GroupFieldServiceReportsCollection:
					case ReportTypes.Pioneers:
					case ReportTypes.RegularPioneerHours: return this.JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess;

					case ReportTypes.S10CongregationAnalysisReport:
					case ReportTypes.CongregationFieldServiceSummary:
					case ReportTypes.GroupFieldServiceSummary:
					case ReportTypes.PublishersFieldServiceSummary:
					case ReportTypes.JWOrgSummary:
					case ReportTypes.MissingReports: return this.JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess;

					// Baptised1Year sits apart from the other person reports and follows the
					// spiritual permission, not PersonInformationAccess.
					case ReportTypes.Baptised1Year: return this.JWSchedulerDataObject.UserAccess.PersonSpiritualAccess;
					case ReportTypes.PersonList:
					case ReportTypes.PersonContactInformation:
					case ReportTypes.PersonDetailedInformation:
					case ReportTypes.PersonInformationCheck:
					case ReportTypes.PersonsMissingInformation:
					case ReportTypes.EmergencyContactList:
					case ReportTypes.EmergencyContactListCondensed:
					case ReportTypes.PersonAwayPeriods:
					case ReportTypes.ApprovedAssignmentsAndDutiesByPerson:
					case ReportTypes.WeekendAssignmentsPersonList:
					case ReportTypes.FieldServiceAssignmentsPersonList:
					case ReportTypes.DutiesPersonList: return this.JWSchedulerDataObject.UserAccess.PersonInformationAccess;

					case ReportTypes.PersonsSpiritualSummary:
					case ReportTypes.LastVisited:
					case ReportTypes.PersonsWithPrintedPublications:
					case ReportTypes.PersonsWithKingdomHallKey: return this.JWSchedulerDataObject.UserAccess.PersonSpiritualAccess;

					// AppPersons shares CongregationSharingAccess with the responsibilities and
					// user-access reports above.
					case ReportTypes.AppPersons: return this.JWSchedulerDataObject.UserAccess.CongregationSharingAccess;

					case ReportTypes.LifeAndMinistrySchedule:
					case ReportTypes.ChairmanOutline:
					case ReportTypes.AssignmentSlips:
					case ReportTypes.SchoolWorksheets:
					case ReportTypes.ApprovedCLMAssignmentsByPerson:
					case ReportTypes.SchoolUsageHistory:
					case ReportTypes.NonSchoolUsageHistory:
					case ReportTypes.LocalNeeds: return this.JWSchedulerDataObject.UserAccess.ScheduleLifeAndMinistryMeetingAccess;

					case ReportTypes.PublicTalkSchedule:
					case ReportTypes.PublicTalkAssignments:
					case ReportTypes.AwayPublicTalksList:
					case ReportTypes.PublicSpeakersList:
					case ReportTypes.PublicSpeakersAvailability:
					case ReportTypes.UpcomingPublicSpeakers:
					case ReportTypes.VisitingSpeakerInvitations:
					case ReportTypes.PublicTalkHistory:
					case ReportTypes.PublicTalkHistoryByPerson:
					case ReportTypes.PublicSpeakersExchangeSummary:
					case ReportTypes.PublicSpeakersExchangeHistory:
					case ReportTypes.PublicTalkOutlineAvailability: return this.JWSchedulerDataObject.UserAccess.SchedulePublicTalksAccess;

					case ReportTypes.FieldServiceSchedule:
					case ReportTypes.PublicWitnessingSchedule:
					case ReportTypes.PublicWitnessingLocationsUtilization:
					case ReportTypes.PublicWitnessingPublishersReservations: return this.JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess;

					case ReportTypes.DutiesSchedule:
					case ReportTypes.DutiesUsageHistory: return this.JWSchedulerDataObject.UserAccess.ScheduleDutiesAccess;

					case ReportTypes.CleaningSchedule:
					case ReportTypes.GardenCareSchedule: return this.JWSchedulerDataObject.UserAccess.ScheduleCleaningAccess;

					case ReportTypes.TerritoryAssignmentRecords:
					case ReportTypes.TerritoriesAssigned:
					case ReportTypes.AvailableTerritories:
					case ReportTypes.TerritoryCoverage:
					case ReportTypes.TerritoryCards:
					case ReportTypes.TerritoryAddresses:
					case ReportTypes.LetterWritingMaps:
					case ReportTypes.PhoneWitnessingMaps:
					case ReportTypes.TerritoryNotes:
					case ReportTypes.AddressNotesFromPublishers:
					case ReportTypes.Campaigns: return this.JWSchedulerDataObject.UserAccess.TerritoriesAccess;

					case ReportTypes.MaintenanceCalendar:
					case ReportTypes.MaintenanceScheduleYearly:
					case ReportTypes.MaintenanceScheduleMonthly:
					case ReportTypes.MaintenanceDutiesByPerson: return this.JWSchedulerDataObject.UserAccess.ScheduleMaintenanceAccess;

					case ReportTypes.CircuitOverseerReport:
					case ReportTypes.CircuitOverseerVisitSchedule:
					// These circuit overseer reports follow events access. The field ministry list
					// for the same visit follows field service access instead.
					case ReportTypes.CODetailsHostShepherdingMeals: return this.JWSchedulerDataObject.UserAccess.CongregationEventsAccess;

					case ReportTypes.COListScheduledFieldMinistry: return this.JWSchedulerDataObject.UserAccess.ScheduleFieldServiceAccess;

					// Any ReportTypes value without a case here gives None, so a report type with
					// no label above always reports None.
					default: return ViewAccessTypes.None;
				}
			}
		}

		private void SetYears()
		{
			// Clearing first means repeated calls replace the list instead of adding the same
			// years again.
			this.YearsList.Clear();

			// Counting i from 0 to 2 adds exactly three entries, newest first. If the end date
			// falls in year Y, the list becomes Y, Y-1, Y-2.
			for (var i = 0; i < 3; i++)
			{
				// Each entry is a new Year object with only Number set from the constant's year
				// less i.
				this.YearsList.Add(new Year()
				{
					Number = ProgramConstants.PUBLISHER_RECORD_KEEP_END_DATE.Year - i
				});
			}
		}
	}
}
