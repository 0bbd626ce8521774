/*
 * Builds the text lines of a congregation-sharing log: timestamped title lines for pushes, syncs
 * and shared-person updates, warning lines for pushes and pulls, and one detail line per shared
 * record. CreateSharingDataSyncLog switches on SharedDataTypes and passes the record to the
 * matching CreateSharingLog builder. Each builder starts its line with
 * GetSentOrReceivedSharingLogText, which gives the direction arrow and an optional deleted marker,
 * then adds a ProgramUI label and the record's ID, name, date or person. A deleted record shows
 * its DeleteLog text in place of its live fields. The class keeps no state of its own, so its
 * methods can be called in any order.
 */
using System;
using System.Linq;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
	/// <summary>
	/// Every label comes from JWSchedulerDataObject.ProgramUI, so log lines follow the program's
	/// interface text. Detail lines are indented by two spaces, and most results end in
	/// Environment.NewLine, so several results can be appended one after another.
	/// </summary>
	internal static class CongregationSharingLogCreator
	{
		/// <summary>
		/// Gets up the shared data push title.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="sharedDataType">Type of the shared data.</param>
		/// <returns></returns>
		internal static string GetSharedDataPushTitle(JWSchedulerDataObject JWSchedulerDataObject, SharedDataTypes sharedDataType)
		{
			// Produces two lines. The first holds the date and time, the upper-cased push word,
			// the data type name from CongregationSharingHelpers, a " | " separator, the display
			// name of Settings.SharedPersonID, and the version and "#"-prefixed build number. The
			// second is PushDataMessage2, and both lines end in a line break. The date and time
			// come from two separate DateTime.Now reads, and in "HH:mm:ss" the colon is replaced
			// by the current culture's time separator.
			return DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.PushData.ToUpper() + " " + CongregationSharingHelpers.GetSharedDataTypeName(sharedDataType, JWSchedulerDataObject) + " | " +
				JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName, "", false) + " " + JW_Scheduler.UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION + Environment.NewLine +
				JWSchedulerDataObject.ProgramUI.PushDataMessage2 + Environment.NewLine;
		}

		/// <summary>
		/// Gets up the updating shared persons title.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <returns></returns>
		internal static string GetUpdatingSharedPersonsTitle(JWSchedulerDataObject JWSchedulerDataObject)
		{
			// Same date, time, person and version layout as the push title, but the middle holds
			// the Updating and SharedPersons words, with no data type name. The result is a single
			// line ending in a line break.
			return DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " +
				JWSchedulerDataObject.ProgramUI.Updating + " " + JWSchedulerDataObject.ProgramUI.SharedPersons + " | " + JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName, "", false) + " " +
				JW_Scheduler.UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION + Environment.NewLine;
		}

		/// <summary>
		/// Gets up the shared data sync title.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="sharedDataType">Type of the shared data.</param>
		/// <returns></returns>
		internal static string GetSharedDataSyncTitle(JWSchedulerDataObject JWSchedulerDataObject, SharedDataTypes sharedDataType)
		{
            // Same layout as the push title, with Syncing1 (not upper-cased) in place of the push
            // word. This title ends with no line break and adds no second message line, unlike the
            // push and shared-person titles.
            return System.DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " " + JWSchedulerDataObject.ProgramUI.Syncing1 + " " + CongregationSharingHelpers.GetSharedDataTypeName(sharedDataType, JWSchedulerDataObject) + " | " +
                JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName, "", false) + " " + JW_Scheduler.UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION;
		}

		/// <summary>
		/// Gets up the shared data push log.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="pushPersonName">Name of the push person.</param>
		/// <returns></returns>
		internal static string GetSharedDataPushLog(JWSchedulerDataObject JWSchedulerDataObject, string pushPersonName)
		{
			// Indented warning line. The upper-cased Warning word is framed by asterisks, then
			// pushPersonName follows PushedDataMessage with nothing between them, so any spacing
			// must already be part of the message text. The local person name and versions come
			// after the bar, and the line ends in a line break.
			return "  *** " + JWSchedulerDataObject.ProgramUI.Warning.ToUpper() + " *** " + JWSchedulerDataObject.ProgramUI.PushedDataMessage + pushPersonName + " | " +
                JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName, "", false) + " " + JW_Scheduler.UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION + Environment.NewLine;
		}

		/// <summary>
		/// Gets up the shared data pull log.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <returns></returns>
		internal static string GetSharedDataPullLog(JWSchedulerDataObject JWSchedulerDataObject)
		{
            // Indented pull line: the upper-cased PullData word in asterisks, PullDataMessage1,
            // then the bar with the local shared person's display name and versions. It has the
            // same shape as the push warning but takes no person argument.
            return "  *** " + JWSchedulerDataObject.ProgramUI.PullData.ToUpper() + " *** " + JWSchedulerDataObject.ProgramUI.PullDataMessage1 + " | " + 
                JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Settings.SharedPersonID, NameFormats.DisplayName, "", false) + " " + JW_Scheduler.UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + ProgramConstants.BUILD_VERSION + Environment.NewLine;
		}

		/// <summary>
		/// Creates the send all shared data log.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="sharedDataType">Type of the shared data.</param>
		/// <returns></returns>
		internal static string CreateSendAllSharedDataLog(JWSchedulerDataObject JWSchedulerDataObject, SharedDataTypes sharedDataType)
		{
            // Outgoing "  => " line for sending every record of one type: Send, the upper-cased
            // All word, the type name from CongregationSharingHelpers, then the
            // CongregationSharingDataNotExist text in parentheses.
            return "  => " + JWSchedulerDataObject.ProgramUI.Send + " " + JWSchedulerDataObject.ProgramUI.All.ToUpper() + " " + CongregationSharingHelpers.GetSharedDataTypeName(sharedDataType, JWSchedulerDataObject) + " (" + 
                JWSchedulerDataObject.ProgramUI.CongregationSharingDataNotExist + ")" + Environment.NewLine;
		}

		/// <summary>
		/// Gets up the sent or received sharing log text.
		/// </summary>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="sent">if set to <c>true</c> [sent].</param>
		/// <param name="deleted">if set to <c>true</c> [deleted].</param>
		/// <returns></returns>
		internal static string GetSentOrReceivedSharingLogText(JWSchedulerDataObject JWSchedulerDataObject, bool sent, bool deleted = false)
		{
			// Shared prefix for every detail line, whose result is always followed by a space and
			// a label in the builders below. For example, sent = true with deleted = true gives "
			// => " + Sent + " " + the upper-cased Deleted word, and sent = false with deleted =
			// false gives "  <= " + Received.
			string sentOrReceivedSharingLogText;
			// The arrow shows direction: "=>" for data this side sent out, "<=" for data it took
			// in.
			if (sent)
			{
				sentOrReceivedSharingLogText = "  => " + JWSchedulerDataObject.ProgramUI.Sent;
			}
			else
			{
				sentOrReceivedSharingLogText = "  <= " + JWSchedulerDataObject.ProgramUI.Received;
			}

			// Builders for records with no deleted state pass false here, so the upper-cased
			// deleted marker only appears for records whose Deleted flag is set.
			if (deleted)
			{
				sentOrReceivedSharingLogText += " " + JWSchedulerDataObject.ProgramUI.Deleted.ToUpper();
			}

			return sentOrReceivedSharingLogText;
		}

		/// <summary>
		/// Creates the sharing data sync log.
		/// </summary>
		/// <param name="sharedDataType">Type of the shared data.</param>
		/// <param name="JWSchedulerDataObject">The jw scheduler data object.</param>
		/// <param name="data">The data.</param>
		/// <param name="sent">if set to <c>true</c> [sent].</param>
		/// <returns></returns>
		public static string CreateSharingDataSyncLog(SharedDataTypes sharedDataType, JWSchedulerDataObject JWSchedulerDataObject, dynamic data, bool sent)
		{
			// A null record gives an empty string instead of a line, so none of the builders below
			// ever receives null from this path.
			if (data == null)
			{
				return "";
			}
			string syncingData;
			// The data argument is dynamic, and each case narrows it with "as" to the builder's
			// parameter type. The caller must pass an object that matches sharedDataType: on a
			// mismatch the cast yields null, and the builder then reads members of that null
			// reference.
			switch (sharedDataType)
			{
				case SharedDataTypes.Congregation:
					syncingData = CreateSharingLogCongregation(JWSchedulerDataObject, data as Congregation, sent);
					break;

				case SharedDataTypes.CongregationApp:
					syncingData = CreateSharingLogCongregationApp(JWSchedulerDataObject, data as CongregationApp, sent);
					break;

				case SharedDataTypes.CongregationSchedule:
					syncingData = CreateSharingLogCongregationSchedule(JWSchedulerDataObject, data as CongregationSchedule, sent);
					break;

				case SharedDataTypes.CongregationTerritory:
					syncingData = CreateSharingLogCongregationTerritory(JWSchedulerDataObject, data as CongregationTerritory, sent);
					break;

				case SharedDataTypes.CongregationAnnouncement:
					syncingData = CreateSharingLogCongregationAnnouncement(JWSchedulerDataObject, data as CongregationAnnouncement, sent);
					break;

				case SharedDataTypes.CongregationDocument:
					syncingData = CreateSharingLogCongregationDocument(JWSchedulerDataObject, data as CongregationDocument, sent);
					break;

				case SharedDataTypes.CongregationEvent:
					syncingData = CreateSharingLogCongregationEvent(JWSchedulerDataObject, data as CongregationEvent, sent);
					break;

				case SharedDataTypes.CongregationFieldServiceReport:
					syncingData = CreateSharingLogCongregationFieldServiceReport(JWSchedulerDataObject, data as CongregationFieldServiceReport, sent);
					break;

				case SharedDataTypes.FieldServiceGroup:
					syncingData = CreateSharingLogFieldServiceGroup(JWSchedulerDataObject, data as FieldServiceGroup, sent);
					break;

				case SharedDataTypes.OtherGroup:
					syncingData = CreateSharingLogOtherGroup(JWSchedulerDataObject, data as OtherGroup, sent);
					break;

				case SharedDataTypes.Family:
					syncingData = CreateSharingLogFamily(JWSchedulerDataObject, data as Family, sent);
					break;

				case SharedDataTypes.Circuit:
					syncingData = CreateSharingLogCircuit(JWSchedulerDataObject, data as Circuit, sent);
					break;

				case SharedDataTypes.PublicSpeakerCongregation:
					syncingData = CreateSharingLogPublicSpeakerCongregation(JWSchedulerDataObject, data as PublicSpeakerCongregation, sent);
					break;

				case SharedDataTypes.PublicSpeaker:
					// Public speakers are stored as Person objects, like the Person case further
					// down, but this builder shows the public speaker's congregation instead of
					// looking the person up by ID.
					syncingData = CreateSharingLogPublicSpeaker(JWSchedulerDataObject, data as Person, sent);
					break;

				case SharedDataTypes.PublicSpeakerRequest:
					syncingData = CreateSharingLogPublicSpeakerRequest(JWSchedulerDataObject, data as PublicSpeakerRequest, sent);
					break;

				case SharedDataTypes.MeetingAttendanceRecord:
					syncingData = CreateSharingLogMeetingAttendanceRecord(JWSchedulerDataObject, data as MeetingAttendanceRecord, sent);
					break;

				case SharedDataTypes.LiteratureRequest:
					syncingData = CreateSharingLogLiteratureRequest(JWSchedulerDataObject, data as LiteratureRequest, sent);
					break;

				case SharedDataTypes.LiteratureItem:
					syncingData = CreateSharingLogLiteratureItem(JWSchedulerDataObject, data as LiteratureItem, sent);
					break;

				case SharedDataTypes.Person:
					syncingData = CreateSharingLogPerson(JWSchedulerDataObject, data as Person, sent);
					break;

				case SharedDataTypes.AwayPeriod:
					// The AwayPeriod type maps to UnavailablePeriod objects and that builder.
					syncingData = CreateSharingLogUnavailablePeriod(JWSchedulerDataObject, data as UnavailablePeriod, sent);
					break;

				case SharedDataTypes.EmergencyContact:
					syncingData = CreateSharingLogEmergencyContact(JWSchedulerDataObject, data as EmergencyContact, sent);
					break;

				case SharedDataTypes.PublisherReport:
					syncingData = CreateSharingLogPublisherReport(JWSchedulerDataObject, data as PublisherReport, sent);
					break;

				case SharedDataTypes.CLMSchedule:
					syncingData = CreateSharingLogCLMSchedule(JWSchedulerDataObject, data as CLMSchedule, sent);
					break;

				case SharedDataTypes.CLMAssignment:
					syncingData = CreateSharingLogCLMAssignment(JWSchedulerDataObject, data as CLMAssignment, sent);
					break;

				case SharedDataTypes.LocalNeed:
					syncingData = CreateSharingLogLocalNeed(JWSchedulerDataObject, data as LocalNeed, sent);
					break;

				case SharedDataTypes.WeekendMeetingSchedule:
					syncingData = CreateSharingLogWeekendMeetingSchedule(JWSchedulerDataObject, data as WeekendMeetingSchedule, sent);
					break;

				case SharedDataTypes.AssignmentPublicTalk:
					// Public-talk, weekend and field-service assignments share the Assignment type
					// and differ only in their builder. The public-talk builder names the speaker
					// by congregation and person, while the other two use the person name lookup.
					syncingData = CreateSharingLogAssignmentPublicTalk(JWSchedulerDataObject, data as Assignment, sent);
					break;

				case SharedDataTypes.AssignmentWeekend:
					syncingData = CreateSharingLogAssignmentWeekend(JWSchedulerDataObject, data as Assignment, sent);
					break;

				case SharedDataTypes.AssignmentFieldService:
					syncingData = CreateSharingLogAssignmentFieldService(JWSchedulerDataObject, data as Assignment, sent);
					break;

				case SharedDataTypes.Duty:
					syncingData = CreateSharingLogDuty(JWSchedulerDataObject, data as Duty, sent);
					break;

				case SharedDataTypes.FieldServiceLocation:
					syncingData = CreateSharingLogFieldServiceLocation(JWSchedulerDataObject, data as FieldServiceLocation, sent);
					break;

				case SharedDataTypes.FieldServiceMeeting:
					syncingData = CreateSharingLogFieldServiceMeeting(JWSchedulerDataObject, data as FieldServiceMeeting, sent);
					break;

				case SharedDataTypes.FieldServiceTemplate:
					syncingData = CreateSharingLogFieldServiceTemplate(JWSchedulerDataObject, data as FieldServiceTemplate, sent);
					break;

				case SharedDataTypes.PublicWitnessingLocation:
					syncingData = CreateSharingLogPublicWitnessingLocation(JWSchedulerDataObject, data as PublicWitnessingLocation, sent);
					break;

				case SharedDataTypes.PublicWitnessingReservation:
					syncingData = CreateSharingLogPublicWitnessingReservation(JWSchedulerDataObject, data as PublicWitnessingReservation, sent);
					break;

				case SharedDataTypes.PublicWitnessingTemplate:
					syncingData = CreateSharingLogPublicWitnessingTemplate(JWSchedulerDataObject, data as PublicWitnessingTemplate, sent);
					break;

				case SharedDataTypes.MaintenanceTaskCategory:
					syncingData = CreateSharingLogMaintenanceTaskCategory(JWSchedulerDataObject, data as MaintenanceTaskCategory, sent);
					break;

				case SharedDataTypes.MaintenanceTask:
					syncingData = CreateSharingLogMaintenanceTask(JWSchedulerDataObject, data as MaintenanceTask, sent);
					break;

				case SharedDataTypes.COVisitActivity:
					syncingData = CreateSharingLogCOVisitActivity(JWSchedulerDataObject, data as COVisitActivity, sent);
					break;

				case SharedDataTypes.Territory1:
					// The three territory variants of SharedDataTypes produce the same line, so
					// the log does not show which variant was synced. The address and apartment
					// variants below follow the same pattern.
					syncingData = CreateSharingLogTerritory(JWSchedulerDataObject, data as Territory, sent);
					break;

				case SharedDataTypes.Territory2:
					syncingData = CreateSharingLogTerritory(JWSchedulerDataObject, data as Territory, sent);
					break;

				case SharedDataTypes.Territory3:
					syncingData = CreateSharingLogTerritory(JWSchedulerDataObject, data as Territory, sent);
					break;

				case SharedDataTypes.TerritoryAddress1:
					syncingData = CreateSharingLogTerritoryAddress(JWSchedulerDataObject, data as TerritoryAddress, sent);
					break;

				case SharedDataTypes.TerritoryAddress2:
					syncingData = CreateSharingLogTerritoryAddress(JWSchedulerDataObject, data as TerritoryAddress, sent);
					break;

				case SharedDataTypes.TerritoryAddress3:
					syncingData = CreateSharingLogTerritoryAddress(JWSchedulerDataObject, data as TerritoryAddress, sent);
					break;

				case SharedDataTypes.TerritoryAddressApartment1:
					syncingData = CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, data as TerritoryAddressApartment, sent);
					break;

				case SharedDataTypes.TerritoryAddressApartment2:
					syncingData = CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, data as TerritoryAddressApartment, sent);
					break;

				case SharedDataTypes.TerritoryAddressApartment3:
					syncingData = CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject, data as TerritoryAddressApartment, sent);
					break;

				case SharedDataTypes.TerritoryAssignment:
					syncingData = CreateSharingLogTerritoryAssignment(JWSchedulerDataObject, data as TerritoryAssignment, sent);
					break;

				case SharedDataTypes.TerritoryCampaign:
					syncingData = CreateSharingLogTerritoryCampaign(JWSchedulerDataObject, data as TerritoryCampaign, sent);
					break;

				case SharedDataTypes.TerritoryCategory:
					syncingData = CreateSharingLogTerritoryCategory(JWSchedulerDataObject, data as TerritoryCategory, sent);
					break;

				case SharedDataTypes.TerritoryArea:
					syncingData = CreateSharingLogTerritoryArea(JWSchedulerDataObject, data as TerritoryArea, sent);
					break;

				case SharedDataTypes.TerritoryLabel:
					syncingData = CreateSharingLogTerritoryLabel(JWSchedulerDataObject, data as TerritoryLabel, sent);
					break;

				case SharedDataTypes.TaskUser:
					syncingData = CreateSharingLogTaskUser(JWSchedulerDataObject, data as TaskUser, sent);
					break;

				case SharedDataTypes.EmailTemplate:
					syncingData = CreateSharingLogEmailTemplate(JWSchedulerDataObject, data as EmailTemplate, sent);
					break;

				default:
					// A type with no builder is logged by its enum name alone, with no direction
					// arrow and no line break.
					syncingData = sharedDataType.ToString();
					break;
			}

			// The result ends with a line break for every type handled by a builder, but not for
			// the default case.
			return syncingData;
		}

		/// <summary>
		/// Congregation settings have no deleted state, so the prefix always gets false. DeleteLog
		/// is shown under the DataChanged label as a change note, even though nothing is removed.
		/// </summary>
		internal static string CreateSharingLogCongregation(JWSchedulerDataObject JWSchedulerDataObject, Congregation congregation, bool sent)
		{
			// The ID is joined to the string directly, so it appears in its default ToString form.
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.Congregation + " (ID: " + congregation.ID + ", " +
				JWSchedulerDataObject.ProgramUI.DataChanged + ": " + congregation.DeleteLog + ")" + Environment.NewLine;
		}

		/// <summary>
		/// Same DataChanged-and-DeleteLog pattern as the congregation line, but without an ID,
		/// labelled with NWPublisherAppSettings.
		/// </summary>
		internal static string CreateSharingLogCongregationApp(JWSchedulerDataObject JWSchedulerDataObject, CongregationApp congregationApp, bool sent)
		{
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.NWPublisherAppSettings + " (" +
				JWSchedulerDataObject.ProgramUI.DataChanged + ": " + congregationApp.DeleteLog + ")" + Environment.NewLine;
		}

		/// <summary>
		/// Schedule settings line, with no ID, showing the DeleteLog text as the changed data.
		/// </summary>
		internal static string CreateSharingLogCongregationSchedule(JWSchedulerDataObject JWSchedulerDataObject, CongregationSchedule congregationSchedule, bool sent)
		{
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.ScheduleSettings + " (" +
				JWSchedulerDataObject.ProgramUI.DataChanged + ": " + congregationSchedule.DeleteLog + ")" + Environment.NewLine;
		}

		/// <summary>
		/// Territory settings line, built the same way as the schedule settings line.
		/// </summary>
		internal static string CreateSharingLogCongregationTerritory(JWSchedulerDataObject JWSchedulerDataObject, CongregationTerritory congregationTerritory, bool sent)
		{
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.TerritorySettings + " (" +
				JWSchedulerDataObject.ProgramUI.DataChanged + ": " + congregationTerritory.DeleteLog + ")" + Environment.NewLine;
		}

		/// <summary>
		/// First builder whose deleted marker follows the record. It also chooses between the live
		/// Title and DeleteLog after the shared "Title: " label.
		/// </summary>
		internal static string CreateSharingLogCongregationAnnouncement(JWSchedulerDataObject JWSchedulerDataObject, CongregationAnnouncement congregationAnnouncement, bool sent)
		{
			// The prefix, label, ID and "Title: " are built first, so both branches below only
			// need to append their value and close the parenthesis.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, congregationAnnouncement.Deleted) + " " + JWSchedulerDataObject.ProgramUI.CongregationAnnouncement +
				" (ID: " + congregationAnnouncement.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Title + ": ";
			// A live announcement shows its Title, while a deleted one shows DeleteLog after the
			// same "Title: " label.
			if (!congregationAnnouncement.Deleted)
			{
				sharingLog += congregationAnnouncement.Title + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += congregationAnnouncement.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCongregationDocument(JWSchedulerDataObject JWSchedulerDataObject, CongregationDocument congregationDocument, bool sent)
		{
			// Same pattern as announcements: Title when live, DeleteLog when deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, congregationDocument.Deleted) + " " + JWSchedulerDataObject.ProgramUI.CongregationDocument +
				" (ID: " + congregationDocument.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Title + ": ";
			if (!congregationDocument.Deleted)
			{
				sharingLog += congregationDocument.Title + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += congregationDocument.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCongregationEvent(JWSchedulerDataObject JWSchedulerDataObject, CongregationEvent congregationEvent, bool sent)
		{
			// Uses the Title label but fills it with the event's Name field.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, congregationEvent.Deleted) + " " + JWSchedulerDataObject.ProgramUI.CongregationEvent +
				" (ID: " + congregationEvent.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Title + ": ";
			// For a deleted event, DeleteLog replaces the Name.
			if (!congregationEvent.Deleted)
			{
				sharingLog += congregationEvent.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += congregationEvent.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		/// <summary>
		/// Monthly report line with no deleted state and no ID. "MMMM yyyy" writes the full month
		/// name in the current culture, then the four-digit year.
		/// </summary>
		internal static string CreateSharingLogCongregationFieldServiceReport(JWSchedulerDataObject JWSchedulerDataObject, CongregationFieldServiceReport congregationFieldServiceReport, bool sent)
		{
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.FieldServiceReport + " (" +
				congregationFieldServiceReport.Date.ToString("MMMM yyyy") + ")" + Environment.NewLine;
		}

		internal static string CreateSharingLogFieldServiceGroup(JWSchedulerDataObject JWSchedulerDataObject, FieldServiceGroup fieldServiceGroup, bool sent)
		{
			// Group lines use the Name label, showing Name when live and DeleteLog when deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, fieldServiceGroup.Deleted) + " " + JWSchedulerDataObject.ProgramUI.FieldServiceGroup +
				" (ID: " + fieldServiceGroup.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!fieldServiceGroup.Deleted)
			{
				sharingLog += fieldServiceGroup.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += fieldServiceGroup.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogOtherGroup(JWSchedulerDataObject JWSchedulerDataObject, OtherGroup otherGroup, bool sent)
		{
			// Same Name-or-DeleteLog line as field-service groups, with the OtherGroup label.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, otherGroup.Deleted) + " " + JWSchedulerDataObject.ProgramUI.OtherGroup +
				" (ID: " + otherGroup.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!otherGroup.Deleted)
			{
				sharingLog += otherGroup.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += otherGroup.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogFamily(JWSchedulerDataObject JWSchedulerDataObject, Family family, bool sent)
		{
			// Family line: ID, then Name while live or DeleteLog once deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, family.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Family +
				" (ID: " + family.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!family.Deleted)
			{
				sharingLog += family.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += family.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCircuit(JWSchedulerDataObject JWSchedulerDataObject, Circuit circuit, bool sent)
		{
			// Circuit line: the ID is appended without ToString, which gives the same text for a
			// value's default string form.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, circuit.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Circuit +
				" (ID: " + circuit.ID + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!circuit.Deleted)
			{
				sharingLog += circuit.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += circuit.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublicSpeakerCongregation(JWSchedulerDataObject JWSchedulerDataObject, PublicSpeakerCongregation publicSpeakerCongregation, bool sent)
		{
			// Labelled NeighborCongregation, and built from a PublicSpeakerCongregation record.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicSpeakerCongregation.Deleted) + " " + JWSchedulerDataObject.ProgramUI.NeighborCongregation +
				" (ID: " + publicSpeakerCongregation.ID + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!publicSpeakerCongregation.Deleted)
			{
				sharingLog += publicSpeakerCongregation.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicSpeakerCongregation.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		/// <summary>
		/// Takes a Person, but shows the speaker as a public speaker together with the name of
		/// their congregation.
		/// </summary>
		internal static string CreateSharingLogPublicSpeaker(JWSchedulerDataObject JWSchedulerDataObject, Person publicSpeaker, bool sent)
		{
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicSpeaker.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublicSpeaker +
				" (ID: " + publicSpeaker.ID + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			// A live speaker shows DisplayName plus the congregation name. The null second
			// argument is passed unchanged to GetPublicSpeakerCongregationName.
			if (!publicSpeaker.Deleted)
			{
				sharingLog += publicSpeaker.DisplayName + ", " + JWSchedulerDataObject.ProgramUI.Congregation + ": " +
					JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicSpeaker.CongregationID, null) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicSpeaker.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublicSpeakerRequest(JWSchedulerDataObject JWSchedulerDataObject, PublicSpeakerRequest publicSpeakerRequest, bool sent)
		{
			// The Details label is followed by a shortened request text for live requests, or
			// DeleteLog for deleted ones.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicSpeakerRequest.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublicSpeakerRequest +
				" (ID: " + publicSpeakerRequest.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Details + ": ";
			if (!publicSpeakerRequest.Deleted)
			{
				// Take(25) treats RequestLog as a sequence of characters and keeps at most the
				// first 25, and "..." is added in every case. A 40-character log shows its first
				// 25 characters plus "...". A 10-character log shows all 10 characters, still
				// followed by "...".
				sharingLog += new string(publicSpeakerRequest.RequestLog.Take(25).ToArray()) + "...)" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicSpeakerRequest.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		/// <summary>
		/// Attendance line with no deleted state: the label and the date in the user's
		/// ShortDateFormat.
		/// </summary>
		internal static string CreateSharingLogMeetingAttendanceRecord(JWSchedulerDataObject JWSchedulerDataObject, MeetingAttendanceRecord meetingAttendanceRecord, bool sent)
		{
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.MeetingAttendanceRecord + " (" +
				meetingAttendanceRecord.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
		}

		internal static string CreateSharingLogLiteratureItem(JWSchedulerDataObject JWSchedulerDataObject, LiteratureItem literatureItem, bool sent)
		{
			// The live branch shows FullTitle, not a plain title field.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, literatureItem.Deleted) + " " + JWSchedulerDataObject.ProgramUI.LiteratureItem +
				" (ID: " + literatureItem.ID.ToString() + ", " + JWSchedulerDataObject.ProgramUI.Title + ": ";
			if (!literatureItem.Deleted)
			{
				sharingLog += literatureItem.FullTitle + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += literatureItem.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogLiteratureRequest(JWSchedulerDataObject JWSchedulerDataObject, LiteratureRequest literatureRequest, bool sent)
		{
			// No field label after the ID: a live request shows a person name and a date, a
			// deleted one shows DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, literatureRequest.Deleted) + " " + JWSchedulerDataObject.ProgramUI.LiteratureRequest +
				" (ID: " + literatureRequest.ID.ToString() + ", ";
			if (!literatureRequest.Deleted)
			{
				// The person is looked up by PersonID in the first argument. The date uses a fixed
				// year-month-day format, not the user's date setting.
				sharingLog += JWSchedulerDataObject.GetPersonName(literatureRequest.PersonID, NameFormats.DisplayName, "", false) + " " + literatureRequest.Date.ToString("yyyy-MM-dd") + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += literatureRequest.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPerson(JWSchedulerDataObject JWSchedulerDataObject, Person person, bool sent)
		{
			// Person detail line: ID, then the resolved name or the deletion note.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, person.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Person +
				" (ID: " + person.ID + ", " + JWSchedulerDataObject.ProgramUI.Name + ": ";
			if (!person.Deleted)
			{
				// This lookup passes 0 first and person.ID as the third argument, the opposite of
				// the calls that pass a PersonID first and an empty string third.
				sharingLog += JWSchedulerDataObject.GetPersonName(0, NameFormats.DisplayName, person.ID, false) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += person.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogUnavailablePeriod(JWSchedulerDataObject JWSchedulerDataObject, UnavailablePeriod unavailablePeriod, bool sent)
		{
			// Unavailable period line: ID, then the person and the date range, or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, unavailablePeriod.Deleted) + " " + JWSchedulerDataObject.ProgramUI.UnavailablePeriod +
				" (ID: " + unavailablePeriod.ID.ToString() + ", ";
			if (!unavailablePeriod.Deleted)
			{
				// Looks the person up the same way as the person builder, with 0 first and the ID
				// third. It then appends the from and to dates in ShortDateFormat, separated by "
				// - ".
				sharingLog += JWSchedulerDataObject.GetPersonName(0, NameFormats.DisplayName, unavailablePeriod.PersonID, false) + " | " +
					unavailablePeriod.FromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + unavailablePeriod.ToDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += unavailablePeriod.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogEmergencyContact(JWSchedulerDataObject JWSchedulerDataObject, EmergencyContact emergencyContact, bool sent)
		{
			// Emergency contact line: the person it belongs to and the contact's own Name.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, emergencyContact.Deleted) + " " + JWSchedulerDataObject.ProgramUI.EmergencyContact +
				" (ID: " + emergencyContact.ID.ToString() + ", ";
			if (!emergencyContact.Deleted)
			{
				// Person comes from PersonID through the first-argument lookup. The contact's Name
				// is appended raw after the Contact label.
				sharingLog += JWSchedulerDataObject.GetPersonName(emergencyContact.PersonID, NameFormats.DisplayName, "", false) + ", " + JWSchedulerDataObject.ProgramUI.Contact + ": " + emergencyContact.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += emergencyContact.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublisherReport(JWSchedulerDataObject JWSchedulerDataObject, PublisherReport publisherReport, bool sent)
		{
			// No ID is shown: a live report gives the person and the month, a deleted one gives
			// DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publisherReport.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublisherReport + " (";
			if (!publisherReport.Deleted)
			{
				// "MMM yyyy" writes the abbreviated month name in the current culture, unlike the
				// full month name in the congregation report line.
				sharingLog += JWSchedulerDataObject.GetPersonName(publisherReport.PersonID, NameFormats.DisplayName, "", false) + " - " + publisherReport.Date.ToString("MMM yyyy") + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publisherReport.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCLMSchedule(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, bool sent)
		{
			// CLM schedule line: the date, then which group it belongs to.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, cLMSchedule.Deleted) + " " + JWSchedulerDataObject.ProgramUI.CLMSchedule + " (";
			if (!cLMSchedule.Deleted)
			{
				// A LanguageGroupID of exactly -2 prints the Congregation label. Any other value
				// is passed to GetOtherGroupName for a group name, so a value of 3 is looked up
				// and -2 is not.
				sharingLog += cLMSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " +
					(cLMSchedule.LanguageGroupID == -2 ? JWSchedulerDataObject.ProgramUI.Congregation : JWSchedulerDataObject.GetOtherGroupName(cLMSchedule.LanguageGroupID)) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += cLMSchedule.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCLMAssignment(JWSchedulerDataObject JWSchedulerDataObject, CLMAssignment cLMAssignment, bool sent)
		{
			// CLM assignment line: the date, the part title, and the assigned person.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, cLMAssignment.Deleted) + " " + JWSchedulerDataObject.ProgramUI.CLMAssignment + " (";
			if (!cLMAssignment.Deleted)
			{
				// The part title is resolved from the date, part type and language group together,
				// so all three must match what GetCLMPartTitle expects.
				sharingLog += cLMAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " +
					JWSchedulerDataObject.GetCLMPartTitle(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID) + " - " +
					JWSchedulerDataObject.GetPersonName(cLMAssignment.PersonID, NameFormats.DisplayName, "", false) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += cLMAssignment.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogLocalNeed(JWSchedulerDataObject JWSchedulerDataObject, LocalNeed localNeed, bool sent)
		{
			// Local need line with no ID: Title when live, DeleteLog when deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, localNeed.Deleted) + " " + JWSchedulerDataObject.ProgramUI.LocalNeed + " (";
			if (!localNeed.Deleted)
			{
				sharingLog += localNeed.Title + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += localNeed.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogWeekendMeetingSchedule(JWSchedulerDataObject JWSchedulerDataObject, WeekendMeetingSchedule weekendMeetingSchedule, bool sent)
		{
			// Weekend meeting line with no deleted state. An empty LanguageGroupID prints the
			// Congregation label. Any other value is printed raw after the LanguageGroup label and
			// "ID: ", with no name lookup, unlike the CLM schedule line.
			return GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, false) + " " + JWSchedulerDataObject.ProgramUI.WeekendMeeting + " (" +
				weekendMeetingSchedule.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " +
				(weekendMeetingSchedule.LanguageGroupID == "" ? JWSchedulerDataObject.ProgramUI.Congregation : JWSchedulerDataObject.ProgramUI.LanguageGroup + " ID: " + weekendMeetingSchedule.LanguageGroupID) + ")" + Environment.NewLine;
		}

		internal static string CreateSharingLogAssignmentPublicTalk(JWSchedulerDataObject JWSchedulerDataObject, Assignment assignmentPublicTalk, bool sent)
		{
			// Public talk line: date, assignment name for the Type, then the speaker.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, assignmentPublicTalk.Deleted) + " " + JWSchedulerDataObject.ProgramUI.AssignmentPublicTalk + " (";
			if (!assignmentPublicTalk.Deleted)
			{
				// The speaker key is the congregation ID, a hyphen, and the person ID. For
				// example, congregation "7" and person 12 give "7-12" for GetPublicSpeakerName.
				// The null last argument is passed unchanged.
				sharingLog += assignmentPublicTalk.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetAssignmentName(assignmentPublicTalk.Type) + " - " +
					JWSchedulerDataObject.GetPublicSpeakerName(assignmentPublicTalk.PublicSpeakerCongregationID + "-" + assignmentPublicTalk.PersonID.ToString(), NameFormats.DisplayName, null) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += assignmentPublicTalk.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogAssignmentWeekend(JWSchedulerDataObject JWSchedulerDataObject, Assignment assignmentWeekend, bool sent)
		{
			// Weekend assignment line: date, assignment name, and person display name from
			// PersonID.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, assignmentWeekend.Deleted) + " " + JWSchedulerDataObject.ProgramUI.AssignmentsWeekend + " (";
			if (!assignmentWeekend.Deleted)
			{
				sharingLog += assignmentWeekend.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetAssignmentName(assignmentWeekend.Type) + " - " +
					JWSchedulerDataObject.GetPersonName(assignmentWeekend.PersonID, NameFormats.DisplayName, "", false) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += assignmentWeekend.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogAssignmentFieldService(JWSchedulerDataObject JWSchedulerDataObject, Assignment assignmentFieldService, bool sent)
		{
			// Field-service assignment line, built the same way as the weekend assignment line but
			// with its own label.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, assignmentFieldService.Deleted) + " " + JWSchedulerDataObject.ProgramUI.AssignmentsFieldService + " (";
			if (!assignmentFieldService.Deleted)
			{
				sharingLog += assignmentFieldService.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetAssignmentName(assignmentFieldService.Type) + " - " +
					JWSchedulerDataObject.GetPersonName(assignmentFieldService.PersonID, NameFormats.DisplayName, "", false) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += assignmentFieldService.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogDuty(JWSchedulerDataObject JWSchedulerDataObject, Duty duty, bool sent)
		{
			// Duty line: date, duty name and user name, both resolved from the whole Duty object.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, duty.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Duty + " (";
			if (!duty.Deleted)
			{
				// GetDutyNameCongregationLanguage and GetDutyUserName receive the entire duty, not
				// single fields.
				sharingLog += duty.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty) + " - " +
					JWSchedulerDataObject.GetDutyUserName(duty) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += duty.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogFieldServiceLocation(JWSchedulerDataObject JWSchedulerDataObject, FieldServiceLocation fieldServiceLocation, bool sent)
		{
			// Location line: ID, then the plain Name, or DeleteLog once deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, fieldServiceLocation.Deleted) + " " + JWSchedulerDataObject.ProgramUI.FieldServiceLocation +
				" (ID: " + fieldServiceLocation.ID.ToString() + ", ";
			if (!fieldServiceLocation.Deleted)
			{
				sharingLog += fieldServiceLocation.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += fieldServiceLocation.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogFieldServiceMeeting(JWSchedulerDataObject JWSchedulerDataObject, FieldServiceMeeting fieldServiceMeeting, bool sent)
		{
			// Meeting line with no ID. The live branch shows the date and time of the meeting.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, fieldServiceMeeting.Deleted) + " " + JWSchedulerDataObject.ProgramUI.FieldServiceMeeting + " (";
			if (!fieldServiceMeeting.Deleted)
			{
				// ShortDateFormat and TimeFormat are joined with a space into one custom format
				// string, so both parts come from a single DateTime.ToString call.
				sharingLog += fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat + " " + JWSchedulerDataObject.Settings.TimeFormat) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += fieldServiceMeeting.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogFieldServiceTemplate(JWSchedulerDataObject JWSchedulerDataObject, FieldServiceTemplate fieldServiceTemplate, bool sent)
		{
			// Field-service template line: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, fieldServiceTemplate.Deleted) + " " + JWSchedulerDataObject.ProgramUI.FieldServiceTemplate +
				" (ID: " + fieldServiceTemplate.ID.ToString() + ", ";
			if (!fieldServiceTemplate.Deleted)
			{
				sharingLog += fieldServiceTemplate.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += fieldServiceTemplate.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublicWitnessingLocation(JWSchedulerDataObject JWSchedulerDataObject, PublicWitnessingLocation publicWitnessingLocation, bool sent)
		{
			// Public witnessing location line: ID, then the resolved location name.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicWitnessingLocation.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublicWitnessingLocation +
				" (ID: " + publicWitnessingLocation.ID.ToString() + ", ";
			if (!publicWitnessingLocation.Deleted)
			{
				// The name comes from the LocationID lookup, with false passed as the second
				// argument, not from a field on this record.
				sharingLog += JWSchedulerDataObject.GetLocationName(publicWitnessingLocation.LocationID, false) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicWitnessingLocation.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublicWitnessingReservation(JWSchedulerDataObject JWSchedulerDataObject, PublicWitnessingReservation publicWitnessingReservation, bool sent)
		{
			// Reservation line: ID, then person, date, shift and position.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicWitnessingReservation.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublicWitnessingReservation +
				" (ID: " + publicWitnessingReservation.ID.ToString() + ", ";
			if (!publicWitnessingReservation.Deleted)
			{
				// The full DateFormat is used here instead of ShortDateFormat. The "Shift ID" and
				// "Position" labels are fixed text, not ProgramUI strings.
				sharingLog += JWSchedulerDataObject.GetPersonName(publicWitnessingReservation.PersonID, NameFormats.DisplayName, "", false) + " - " +
					publicWitnessingReservation.Date.ToString(JWSchedulerDataObject.Settings.DateFormat) + ", Shift ID: " + publicWitnessingReservation.ShiftID.ToString() +
					", Position: " + publicWitnessingReservation.Position.ToString() + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicWitnessingReservation.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogPublicWitnessingTemplate(JWSchedulerDataObject JWSchedulerDataObject, PublicWitnessingTemplate publicWitnessingTemplate, bool sent)
		{
			// Public witnessing template line: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, publicWitnessingTemplate.Deleted) + " " + JWSchedulerDataObject.ProgramUI.PublicWitnessingTemplate +
				" (ID: " + publicWitnessingTemplate.ID.ToString() + ", ";
			if (!publicWitnessingTemplate.Deleted)
			{
				sharingLog += publicWitnessingTemplate.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += publicWitnessingTemplate.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogMaintenanceTaskCategory(JWSchedulerDataObject JWSchedulerDataObject, MaintenanceTaskCategory maintenanceTaskCategory, bool sent)
		{
			// Maintenance category line: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, maintenanceTaskCategory.Deleted) + " " + JWSchedulerDataObject.ProgramUI.MaintenanceTaskCategory +
				" (ID: " + maintenanceTaskCategory.ID.ToString() + ", ";
			if (!maintenanceTaskCategory.Deleted)
			{
				sharingLog += maintenanceTaskCategory.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += maintenanceTaskCategory.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogMaintenanceTask(JWSchedulerDataObject JWSchedulerDataObject, MaintenanceTask maintenanceTask, bool sent)
		{
			// Maintenance task line, built in the same pattern as its category.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, maintenanceTask.Deleted) + " " + JWSchedulerDataObject.ProgramUI.MaintenanceTask +
				" (ID: " + maintenanceTask.ID.ToString() + ", ";
			if (!maintenanceTask.Deleted)
			{
				sharingLog += maintenanceTask.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += maintenanceTask.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogCOVisitActivity(JWSchedulerDataObject JWSchedulerDataObject, COVisitActivity cOVisitActivity, bool sent)
		{
			// Circuit overseer visit activity line: ID, then date, time and activity name.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, cOVisitActivity.Deleted) + " " + JWSchedulerDataObject.ProgramUI.COVisitActivity +
				" (ID: " + cOVisitActivity.ID.ToString() + ", ";
			if (!cOVisitActivity.Deleted)
			{
				// The date and time share one combined format. The activity name is the Type's
				// integer value used as an index into COVisitActivitiesList. ElementAtOrDefault
				// returns the default for an index past the end, which adds no text. For example,
				// Type 5 with three list entries leaves nothing between " - " and ")".
				sharingLog += cOVisitActivity.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat + " " + JWSchedulerDataObject.Settings.TimeFormat) + " - " +
					JWSchedulerDataObject.ProgramUI.COVisitActivitiesList.ElementAtOrDefault((int)cOVisitActivity.Type) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += cOVisitActivity.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritory(JWSchedulerDataObject JWSchedulerDataObject, Territory territory, bool sent)
		{
			// Territory line: ID, then code and name, or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territory.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Territory +
				" (ID: " + territory.ID.ToString() + ", ";
			if (!territory.Deleted)
			{
				// Passes 0 and the territory object itself, while the builders below pass a
				// TerritoryID and null.
				sharingLog += JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territory.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryAddress(JWSchedulerDataObject JWSchedulerDataObject, TerritoryAddress territoryAddress, bool sent)
		{
			// Address line: the owning territory's code and name, then the address's LogAddress.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryAddress.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryAddress +
				" (ID: " + territoryAddress.ID.ToString() + ", ";
			if (!territoryAddress.Deleted)
			{
				// The territory is looked up by TerritoryID, with null for the object argument.
				sharingLog += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID, null) + ", " + territoryAddress.LogAddress + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryAddress.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryAddressApartment(JWSchedulerDataObject JWSchedulerDataObject, TerritoryAddressApartment territoryAddressApartment, bool sent)
		{
			// Apartment line: territory, parent address, then the apartment Number.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryAddressApartment.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryApartment +
				" (ID: " + territoryAddressApartment.ID.ToString() + ", ";
			if (!territoryAddressApartment.Deleted)
			{
				// The parent address text comes from GetTerritoryAddressLogDisplay using the
				// TerritoryAddressID. It is not read from the apartment record.
				sharingLog += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID, null) + ", " +
					JWSchedulerDataObject.GetTerritoryAddressLogDisplay(territoryAddressApartment.TerritoryAddressID) + ", " + territoryAddressApartment.Number + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryAddressApartment.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryAssignment(JWSchedulerDataObject JWSchedulerDataObject, TerritoryAssignment territoryAssignment, bool sent)
		{
			// Territory assignment line: territory, then the assigned and completed dates.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryAssignment.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryAssignment +
				" (ID: " + territoryAssignment.ID.ToString() + ", ";
			if (!territoryAssignment.Deleted)
			{
				// Both dates are nullable: "?." turns a missing date into null, which string
				// concatenation adds as nothing. An assignment not yet completed therefore shows
				// its assigned date followed by " - " and ")".
				sharingLog += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAssignment.TerritoryID, null) + ", " +
					territoryAssignment.DateAssigned?.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " +
					territoryAssignment.DateCompleted?.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryAssignment.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryCampaign(JWSchedulerDataObject JWSchedulerDataObject, TerritoryCampaign territoryCampaign, bool sent)
		{
			// Campaign line labelled with the Campaign word: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryCampaign.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Campaign +
				" (ID: " + territoryCampaign.ID.ToString() + ", ";
			if (!territoryCampaign.Deleted)
			{
				sharingLog += territoryCampaign.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryCampaign.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryCategory(JWSchedulerDataObject JWSchedulerDataObject, TerritoryCategory territoryCategory, bool sent)
		{
			// Territory category line: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryCategory.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryCategory +
				" (ID: " + territoryCategory.ID.ToString() + ", ";
			if (!territoryCategory.Deleted)
			{
				sharingLog += territoryCategory.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryCategory.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryArea(JWSchedulerDataObject JWSchedulerDataObject, TerritoryArea territoryArea, bool sent)
		{
			// Territory area line: ID, then Name or DeleteLog.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryArea.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryArea +
				" (ID: " + territoryArea.ID.ToString() + ", ";
			if (!territoryArea.Deleted)
			{
				sharingLog += territoryArea.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryArea.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTerritoryLabel(JWSchedulerDataObject JWSchedulerDataObject, TerritoryLabel territoryLabel, bool sent)
		{
			// Label line: territory code and name, then the label's Text.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, territoryLabel.Deleted) + " " + JWSchedulerDataObject.ProgramUI.TerritoryLabel +
				" (ID: " + territoryLabel.ID.ToString() + ", ";
			if (!territoryLabel.Deleted)
			{
				// The territory is resolved from TerritoryID with null for the object, then " - "
				// and Text are appended.
				sharingLog += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryLabel.TerritoryID, null) + " - " + territoryLabel.Text + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += territoryLabel.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogTaskUser(JWSchedulerDataObject JWSchedulerDataObject, TaskUser taskUser, bool sent)
		{
			// Task line: ID, then the task's Name, or DeleteLog when deleted.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, taskUser.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Task +
				" (ID: " + taskUser.ID.ToString() + ", ";
			if (!taskUser.Deleted)
			{
				sharingLog += taskUser.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += taskUser.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}

		internal static string CreateSharingLogEmailTemplate(JWSchedulerDataObject JWSchedulerDataObject, EmailTemplate emailTemplate, bool sent)
		{
			// Email template line, labelled with the same ProgramUI.Task word as the task builder
			// and built in the same ID-and-Name pattern.
			string sharingLog = GetSentOrReceivedSharingLogText(JWSchedulerDataObject, sent, emailTemplate.Deleted) + " " + JWSchedulerDataObject.ProgramUI.Task +
				" (ID: " + emailTemplate.ID.ToString() + ", ";
			if (!emailTemplate.Deleted)
			{
				// A live template shows Name, and a deleted one shows DeleteLog, closing the
				// parenthesis and ending the line.
				sharingLog += emailTemplate.Name + ")" + Environment.NewLine;
			}
			else
			{
				sharingLog += emailTemplate.DeleteLog + ")" + Environment.NewLine;
			}
			return sharingLog;
		}
	}
}
