/*
 * Flattens one week's midweek-meeting duty, cleaning and garden-care assignments into one object
 * with short JSON property names for Newtonsoft serialization. CreateSchedule takes a schedule
 * entry and the shared data object. It finds each slot's assignment in DutiesList by duty type and
 * calendar day, then writes the assignee's display name and identifier into that slot's property
 * pair. Duty slots resolve only to persons, while cleaning and garden-care slots can name a
 * person, a field service group, another group or a neighbouring congregation, each through its
 * own lookup. Garden care is matched against a weekly or monthly anchor date rather than the
 * schedule's own day. Every name property is rewritten on each call, so an instance can be filled
 * again for another week.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Plain data holder whose only behaviour is CreateSchedule. Each slot has a matched pair of
    /// properties, a name and an identifier, both filled from the same DutiesList entry.
    /// </summary>
    class MidweekMeetingScheduleDutiesAppObject
	{
		/// <summary>
		/// Set from the schedule's own date as yyyy-MM-dd. WeekDate and Date are derived separately
		/// in CreateSchedule.
		/// </summary>
		[JsonProperty(PropertyName = "wd")]
		public string WeekDate { get; set; } = "";

		/// <summary>
		/// Meeting start as yyyy-MM-dd HH:mm:ss, computed by HelperMethods from the schedule date,
		/// the data object and the language group.
		/// </summary>
		[JsonProperty(PropertyName = "d")]
		public string Date { get; set; } = "";

		/// <summary>
		/// Written only when CreateSchedule is called with updated true; otherwise it keeps
		/// whatever the instance already held, which is empty on a fresh object.
		/// </summary>
		[JsonProperty(PropertyName = "t")]
		public string Timestamp { get; set; } = "";

		/// <summary>
		/// DefaultValue("") marks the empty string as this property's default for Newtonsoft, which
		/// uses it only when the serializer's DefaultValueHandling is set to ignore or populate
		/// defaults; under the default handling every property is written.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "lGID")]
		public string LanguageGroupID { get; set; } = "";

		/// <summary>
		/// The JSON key packs duty number, person number and N for name, so Duty1P1Name maps to
		/// d1P1N. Empty when no entry with a positive UserID exists for the slot.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "d1P1N")]
		public string Duty1P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d1P2N")]
		public string Duty1P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d2P1N")]
		public string Duty2P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d2P2N")]
		public string Duty2P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d3P1N")]
		public string Duty3P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d3P2N")]
		public string Duty3P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P1N")]
		public string Duty4P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P2N")]
		public string Duty4P2Name { get; set; } = "";

		/// <summary>
		/// Duty 4 is the only duty with third and fourth person slots; every other duty, 1 through
		/// 9, has two.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P3N")]
		public string Duty4P3Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P4N")]
		public string Duty4P4Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d5P1N")]
		public string Duty5P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d5P2N")]
		public string Duty5P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d6P1N")]
		public string Duty6P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d6P2N")]
		public string Duty6P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d7P1N")]
		public string Duty7P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d7P2N")]
		public string Duty7P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d8P1N")]
		public string Duty8P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d8P2N")]
		public string Duty8P2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d9P1N")]
		public string Duty9P1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d9P2N")]
		public string Duty9P2Name { get; set; } = "";

		/// <summary>
		/// Four cleaning types with two slots each. The JSON key uses G where the property uses U,
		/// so CleaningType2U1Name maps to cT2G1N. The text can be a person, group or congregation
		/// name depending on the entry's AssignTo.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT1G1N")]
		public string CleaningType1U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT1G2N")]
		public string CleaningType1U2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT2G1N")]
		public string CleaningType2U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT2G2N")]
		public string CleaningType2U2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT3G1N")]
		public string CleaningType3U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT3G2N")]
		public string CleaningType3U2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT4G1N")]
		public string CleaningType4U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "cT4G2N")]
		public string CleaningType4U2Name { get; set; } = "";

		/// <summary>
		/// Cleaning identifiers are integers, unlike the string duty identifiers, and hold the
		/// entry's UserID field whatever kind of assignee the entry has.
		/// </summary>
		[JsonProperty(PropertyName = "cT1G1ID")]
		public int CleaningType1U1ID { get; set; }

		[JsonProperty(PropertyName = "cT1G2ID")]
		public int CleaningType1U2ID { get; set; }

		[JsonProperty(PropertyName = "cT2G1ID")]
		public int CleaningType2U1ID { get; set; }

		[JsonProperty(PropertyName = "cT2G2ID")]
		public int CleaningType2U2ID { get; set; }

		[JsonProperty(PropertyName = "cT3G1ID")]
		public int CleaningType3U1ID { get; set; }

		[JsonProperty(PropertyName = "cT3G2ID")]
		public int CleaningType3U2ID { get; set; }

		[JsonProperty(PropertyName = "cT4G1ID")]
		public int CleaningType4U1ID { get; set; }

		[JsonProperty(PropertyName = "cT4G2ID")]
		public int CleaningType4U2ID { get; set; }

		/// <summary>
		/// Two garden-care types with two slots each, filled from entries dated at the anchor
		/// computed in CreateSchedule rather than at the week date.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "gCT1U1N")]
		public string GardenCareType1U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "gCT1U2N")]
		public string GardenCareType1U2Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "gCT2U1N")]
		public string GardenCareType2U1Name { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "gCT2U2N")]
		public string GardenCareType2U2Name { get; set; } = "";

		/// <summary>
		/// Duty identifiers are the assigned user's ID as text, so UserID 42 becomes "42", and an
		/// empty string when the slot has no matching entry.
		/// </summary>
		[DefaultValue("")]
		[JsonProperty(PropertyName = "d1P1ID")]
		public string Duty1P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d1P2ID")]
		public string Duty1P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d2P1ID")]
		public string Duty2P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d2P2ID")]
		public string Duty2P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d3P1ID")]
		public string Duty3P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d3P2ID")]
		public string Duty3P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P1ID")]
		public string Duty4P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P2ID")]
		public string Duty4P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P3ID")]
		public string Duty4P3ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d4P4ID")]
		public string Duty4P4ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d5P1ID")]
		public string Duty5P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d5P2ID")]
		public string Duty5P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d6P1ID")]
		public string Duty6P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d6P2ID")]
		public string Duty6P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d7P1ID")]
		public string Duty7P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d7P2ID")]
		public string Duty7P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d8P1ID")]
		public string Duty8P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d8P2ID")]
		public string Duty8P2ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d9P1ID")]
		public string Duty9P1ID { get; set; } = "";

		[DefaultValue("")]
		[JsonProperty(PropertyName = "d9P2ID")]
		public string Duty9P2ID { get; set; } = "";

		#region Garden Care

		/// <summary>
		/// Garden-care identifiers are reset to 0 on each CreateSchedule call. They stay 0 for a
		/// slot held by a neighbouring congregation, because only person and group assignments copy
		/// UserID here.
		/// </summary>
		[JsonProperty(PropertyName = "gCT1U1ID")]
		public int GardenCareType1U1ID { get; set; }

		[JsonProperty(PropertyName = "gCT1U12D")]
		public int GardenCareType1U2ID { get; set; }

		/// <summary>
		/// Type 2 identifiers follow the same rule as type 1: set for persons and groups, left at 0
		/// otherwise.
		/// </summary>
		[JsonProperty(PropertyName = "gCT2U1ID")]
		public int GardenCareType2U1ID { get; set; }

		[JsonProperty(PropertyName = "gCT2U12D")]
		public int GardenCareType2U2ID { get; set; }

		#endregion

		/// <summary>
		/// Fills every name property from one schedule entry. JWSchedulerDataObject must not be
		/// null and must have DutiesList and CongregationSchedule set, since both are read
		/// directly. Pass updated as true to stamp Timestamp with the current local time; false
		/// leaves Timestamp as it was.
		/// </summary>
		public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, bool updated)
		{
			// yyyy-MM-dd keeps only the day, so any time of day on cLMSchedule.Date is dropped.
			WeekDate = cLMSchedule.Date.ToString("yyyy-MM-dd");

			// null is passed as the helper's third argument; the language group comes from the
			// schedule entry so the meeting time follows that group.
			DateTime startDateTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(cLMSchedule.Date, JWSchedulerDataObject, null, cLMSchedule.LanguageGroupID);
			// The colons are quoted so they are always emitted as literal colons, not the current
			// culture's time separator; a start at half past seven in the evening prints its time
			// part as 19:30:00.
			Date = startDateTime.ToString("yyyy-MM-dd HH':'mm':'ss");
			// DateTime.Now is local time, so the stamp follows the machine's clock and time zone.
			if (updated)
				Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss");
			// Same language group value that was passed to the helper above, stored as text.
			LanguageGroupID = cLMSchedule.LanguageGroupID.ToString();

			// Each duty slot takes the first DutiesList entry of its type on the same calendar day
			// with UserID above 0. Comparing .Date on both sides ignores time of day. Because of
			// the UserID test, an earlier entry with ID 0 does not hide a later one with a real
			// ID; among several qualifying entries, list order decides.
			var duty1P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty1P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty2P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty2P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty3P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty3P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty4P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty4P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty4P3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P3 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty4P4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P4 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			// Duty 4 gets four lookups, one per person slot, matching its four name and ID
			// properties.
			var duty5P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty5P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty6P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty6P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty7P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty7P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty8P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty8P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty9P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P1 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);
			var duty9P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P2 && x.Date.Date == cLMSchedule.Date.Date && x.UserID > 0);

			// GetPersonName is asked for the display form. A slot with no match gets an empty
			// string, so names from a previous call never survive.
			Duty1P1Name = duty1P1 != null ? JWSchedulerDataObject.GetPersonName(duty1P1.UserID, NameFormats.DisplayName) : "";
			Duty1P2Name = duty1P2 != null ? JWSchedulerDataObject.GetPersonName(duty1P2.UserID, NameFormats.DisplayName) : "";
			Duty2P1Name = duty2P1 != null ? JWSchedulerDataObject.GetPersonName(duty2P1.UserID, NameFormats.DisplayName) : "";
			Duty2P2Name = duty2P2 != null ? JWSchedulerDataObject.GetPersonName(duty2P2.UserID, NameFormats.DisplayName) : "";
			Duty3P1Name = duty3P1 != null ? JWSchedulerDataObject.GetPersonName(duty3P1.UserID, NameFormats.DisplayName) : "";
			Duty3P2Name = duty3P2 != null ? JWSchedulerDataObject.GetPersonName(duty3P2.UserID, NameFormats.DisplayName) : "";
			Duty4P1Name = duty4P1 != null ? JWSchedulerDataObject.GetPersonName(duty4P1.UserID, NameFormats.DisplayName) : "";
			Duty4P2Name = duty4P2 != null ? JWSchedulerDataObject.GetPersonName(duty4P2.UserID, NameFormats.DisplayName) : "";
			Duty4P3Name = duty4P3 != null ? JWSchedulerDataObject.GetPersonName(duty4P3.UserID, NameFormats.DisplayName) : "";
			Duty4P4Name = duty4P4 != null ? JWSchedulerDataObject.GetPersonName(duty4P4.UserID, NameFormats.DisplayName) : "";
			Duty5P1Name = duty5P1 != null ? JWSchedulerDataObject.GetPersonName(duty5P1.UserID, NameFormats.DisplayName) : "";
			Duty5P2Name = duty5P2 != null ? JWSchedulerDataObject.GetPersonName(duty5P2.UserID, NameFormats.DisplayName) : "";
			Duty6P1Name = duty6P1 != null ? JWSchedulerDataObject.GetPersonName(duty6P1.UserID, NameFormats.DisplayName) : "";
			Duty6P2Name = duty6P2 != null ? JWSchedulerDataObject.GetPersonName(duty6P2.UserID, NameFormats.DisplayName) : "";
			Duty7P1Name = duty7P1 != null ? JWSchedulerDataObject.GetPersonName(duty7P1.UserID, NameFormats.DisplayName) : "";
			Duty7P2Name = duty7P2 != null ? JWSchedulerDataObject.GetPersonName(duty7P2.UserID, NameFormats.DisplayName) : "";
			Duty8P1Name = duty8P1 != null ? JWSchedulerDataObject.GetPersonName(duty8P1.UserID, NameFormats.DisplayName) : "";
			Duty8P2Name = duty8P2 != null ? JWSchedulerDataObject.GetPersonName(duty8P2.UserID, NameFormats.DisplayName) : "";
			Duty9P1Name = duty9P1 != null ? JWSchedulerDataObject.GetPersonName(duty9P1.UserID, NameFormats.DisplayName) : "";
			Duty9P2Name = duty9P2 != null ? JWSchedulerDataObject.GetPersonName(duty9P2.UserID, NameFormats.DisplayName) : "";

			// Uses the same matched entries as the names above, so a slot's name and ID always
			// describe the same person.
			Duty1P1ID = duty1P1 != null ? duty1P1.UserID.ToString() : "";
			Duty1P2ID = duty1P2 != null ? duty1P2.UserID.ToString() : "";
			Duty2P1ID = duty2P1 != null ? duty2P1.UserID.ToString() : "";
			Duty2P2ID = duty2P2 != null ? duty2P2.UserID.ToString() : "";
			Duty3P1ID = duty3P1 != null ? duty3P1.UserID.ToString() : "";
			Duty3P2ID = duty3P2 != null ? duty3P2.UserID.ToString() : "";
			Duty4P1ID = duty4P1 != null ? duty4P1.UserID.ToString() : "";
			Duty4P2ID = duty4P2 != null ? duty4P2.UserID.ToString() : "";
			Duty4P3ID = duty4P3 != null ? duty4P3.UserID.ToString() : "";
			Duty4P4ID = duty4P4 != null ? duty4P4.UserID.ToString() : "";
			Duty5P1ID = duty5P1 != null ? duty5P1.UserID.ToString() : "";
			Duty5P2ID = duty5P2 != null ? duty5P2.UserID.ToString() : "";
			Duty6P1ID = duty6P1 != null ? duty6P1.UserID.ToString() : "";
			Duty6P2ID = duty6P2 != null ? duty6P2.UserID.ToString() : "";
			Duty7P1ID = duty7P1 != null ? duty7P1.UserID.ToString() : "";
			Duty7P2ID = duty7P2 != null ? duty7P2.UserID.ToString() : "";
			Duty8P1ID = duty8P1 != null ? duty8P1.UserID.ToString() : "";
			Duty8P2ID = duty8P2 != null ? duty8P2.UserID.ToString() : "";
			Duty9P1ID = duty9P1 != null ? duty9P1.UserID.ToString() : "";
			Duty9P2ID = duty9P2 != null ? duty9P2.UserID.ToString() : "";

			// Names are cleared first because each block below writes only when an entry is found.
			CleaningType1U1Name = CleaningType1U2Name = "";
			CleaningType2U1Name = CleaningType2U2Name = "";
			CleaningType3U1Name = CleaningType3U2Name = "";
			CleaningType4U1Name = CleaningType4U2Name = "";

			// Unlike duty lookups, cleaning lookups do not test UserID, so the first entry of the
			// type and day wins even when its UserID is 0.
			var cleaningType1U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType1U1 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType1U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType1U2 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType2U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType2U1 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType2U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType2U2 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType3U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType3U1 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType3U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType3U2 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType4U1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType4U1 && x.Date.Date == cLMSchedule.Date.Date);
			var cleaningType4U2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.CleaningType4U2 && x.Date.Date == cLMSchedule.Date.Date);
			// AssignTo decides the lookup. Person uses GetPersonName; FieldServiceGroup and
			// OtherGroup use their group lookups keyed by UserID; any other value falls through to
			// GetPublicSpeakerCongregationName keyed by NeighborCongregationID.
			if (cleaningType1U1 != null)
			{
				if (cleaningType1U1.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType1U1Name = JWSchedulerDataObject.GetPersonName(cleaningType1U1.UserID, NameFormats.DisplayName);
				else if (cleaningType1U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U1.UserID);
				else if (cleaningType1U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType1U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U1.UserID);
				else
					CleaningType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U1.NeighborCongregationID);

				// The ID is copied for every assignee kind, including the congregation case, whose
				// name came from NeighborCongregationID instead.
				CleaningType1U1ID = cleaningType1U1.UserID;
			}
			// Same dispatch as the first slot, for slot 2 of cleaning type 1.
			if (cleaningType1U2 != null)
			{
				if (cleaningType1U2.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType1U2Name = JWSchedulerDataObject.GetPersonName(cleaningType1U2.UserID, NameFormats.DisplayName);
				else if (cleaningType1U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType1U2.UserID);
				else if (cleaningType1U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType1U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType1U2.UserID);
				else
					CleaningType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType1U2.NeighborCongregationID);

				CleaningType1U2ID = cleaningType1U2.UserID;
			}
			// Cleaning type 2 repeats the four-way dispatch for its two slots.
			if (cleaningType2U1 != null)
			{
				if (cleaningType2U1.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType2U1Name = JWSchedulerDataObject.GetPersonName(cleaningType2U1.UserID, NameFormats.DisplayName);
				else if (cleaningType2U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U1.UserID);
				else if (cleaningType2U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType2U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U1.UserID);
				else
					CleaningType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U1.NeighborCongregationID);

				CleaningType2U1ID = cleaningType2U1.UserID;
			}
			if (cleaningType2U2 != null)
			{
				if (cleaningType2U2.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType2U2Name = JWSchedulerDataObject.GetPersonName(cleaningType2U2.UserID, NameFormats.DisplayName);
				else if (cleaningType2U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType2U2.UserID);
				else if (cleaningType2U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType2U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType2U2.UserID);
				else
					CleaningType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType2U2.NeighborCongregationID);

				CleaningType2U2ID = cleaningType2U2.UserID;
			}
			// Cleaning type 3, same dispatch and ID copy.
			if (cleaningType3U1 != null)
			{
				if (cleaningType3U1.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType3U1Name = JWSchedulerDataObject.GetPersonName(cleaningType3U1.UserID, NameFormats.DisplayName);
				else if (cleaningType3U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType3U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U1.UserID);
				else if (cleaningType3U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType3U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U1.UserID);
				else
					CleaningType3U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U1.NeighborCongregationID);

				CleaningType3U1ID = cleaningType3U1.UserID;
			}
			if (cleaningType3U2 != null)
			{
				if (cleaningType3U2.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType3U2Name = JWSchedulerDataObject.GetPersonName(cleaningType3U2.UserID, NameFormats.DisplayName);
				else if (cleaningType3U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType3U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType3U2.UserID);
				else if (cleaningType3U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType3U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType3U2.UserID);
				else
					CleaningType3U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType3U2.NeighborCongregationID);

				CleaningType3U2ID = cleaningType3U2.UserID;
			}
			// Cleaning type 4, the last cleaning type, same dispatch and ID copy.
			if (cleaningType4U1 != null)
			{
				if (cleaningType4U1.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType4U1Name = JWSchedulerDataObject.GetPersonName(cleaningType4U1.UserID, NameFormats.DisplayName);
				else if (cleaningType4U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType4U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U1.UserID);
				else if (cleaningType4U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType4U1Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U1.UserID);
				else
					CleaningType4U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U1.NeighborCongregationID);

				CleaningType4U1ID = cleaningType4U1.UserID;
			}
			if (cleaningType4U2 != null)
			{
				if (cleaningType4U2.AssignTo == ScheduleAssignToTypes.Person)
					CleaningType4U2Name = JWSchedulerDataObject.GetPersonName(cleaningType4U2.UserID, NameFormats.DisplayName);
				else if (cleaningType4U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
					CleaningType4U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(cleaningType4U2.UserID);
				else if (cleaningType4U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
					CleaningType4U2Name = JWSchedulerDataObject.GetOtherGroupName(cleaningType4U2.UserID);
				else
					CleaningType4U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(cleaningType4U2.NeighborCongregationID);

				CleaningType4U2ID = cleaningType4U2.UserID;
			}

			#region Garden Care

			// The weekly anchor is a Monday found by GetNextWeekday, searching from six days
			// before the schedule date, so garden care is keyed to a Monday rather than to the
			// schedule's own day.
			var gardenCareDate = HelperMethods.GetNextWeekday(cLMSchedule.Date.AddDays(-6), DayOfWeek.Monday);
			// When the congregation assigns garden care by month, the anchor becomes the first day
			// of the schedule's month, so every week in that month reads the same entries; a
			// schedule dated the 18th looks for entries dated the 1st.
			if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Month)
				gardenCareDate = new DateTime(cLMSchedule.Date.Year, cLMSchedule.Date.Month, 1);

			// An entry counts only if it has a nonzero UserID or a non-empty
			// NeighborCongregationID; the first such entry in list order wins. ToList materialises
			// all matches before FirstOrDefault, which yields the same element as FirstOrDefault
			// with the predicate.
			var gardenCareType1U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.GardenCareType1U1 && x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "")).ToList().FirstOrDefault();
			var gardenCareType1U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.GardenCareType1U2 && x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "")).ToList().FirstOrDefault();
			var gardenCareType2U1 = JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.GardenCareType2U1 && x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "")).ToList().FirstOrDefault();
			var gardenCareType2U2 = JWSchedulerDataObject.DutiesList.Where(x => x.Type == DutyTypes.GardenCareType2U2 && x.Date.Date == gardenCareDate.Date && (x.UserID != 0 || x.NeighborCongregationID != "")).ToList().FirstOrDefault();

			// Reset before the lookups so a slot with no entry, or with a neighbouring
			// congregation, does not carry names or IDs from an earlier call.
			GardenCareType1U1Name = GardenCareType1U2Name = GardenCareType2U1Name = GardenCareType2U2Name = "";
			GardenCareType1U1ID = GardenCareType1U2ID = GardenCareType2U1ID = GardenCareType2U2ID = 0;
			// Unlike cleaning, garden care handles only the four named kinds explicitly, so an
			// entry with any other AssignTo leaves the slot empty.
			if (gardenCareType1U1 != null)
			{
				if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.Person)
				{
					GardenCareType1U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U1.UserID, NameFormats.DisplayName);
					GardenCareType1U1ID = gardenCareType1U1.UserID;
				}
				else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
				{
					GardenCareType1U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U1.UserID);
					GardenCareType1U1ID = gardenCareType1U1.UserID;
				}
				else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
				{
					GardenCareType1U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U1.UserID);
					GardenCareType1U1ID = gardenCareType1U1.UserID;
				}
				else if (gardenCareType1U1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
					GardenCareType1U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U1.NeighborCongregationID);
			}
			// Slot 2 of garden-care type 1, same rules as slot 1.
			if (gardenCareType1U2 != null)
			{
				if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.Person)
				{
					GardenCareType1U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType1U2.UserID, NameFormats.DisplayName);
					GardenCareType1U2ID = gardenCareType1U2.UserID;
				}
				else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
				{
					GardenCareType1U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType1U2.UserID);
					GardenCareType1U2ID = gardenCareType1U2.UserID;
				}
				else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
				{
					GardenCareType1U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType1U2.UserID);
					GardenCareType1U2ID = gardenCareType1U2.UserID;
				}
				else if (gardenCareType1U2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
					GardenCareType1U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType1U2.NeighborCongregationID);
			}
			// Slot 1 of garden-care type 2, same rules as type 1.
			if (gardenCareType2U1 != null)
			{
				if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.Person)
				{
					GardenCareType2U1Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U1.UserID, NameFormats.DisplayName);
					GardenCareType2U1ID = gardenCareType2U1.UserID;
				}
				else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
				{
					GardenCareType2U1Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U1.UserID);
					GardenCareType2U1ID = gardenCareType2U1.UserID;
				}
				else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.OtherGroup)
				{
					GardenCareType2U1Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U1.UserID);
					GardenCareType2U1ID = gardenCareType2U1.UserID;
				}
				else if (gardenCareType2U1.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
					GardenCareType2U1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U1.NeighborCongregationID);
			}
			// Last garden-care slot, same rules; after it every property of the object has been
			// set for this schedule entry.
			if (gardenCareType2U2 != null)
			{
				if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.Person)
				{
					GardenCareType2U2Name = JWSchedulerDataObject.GetPersonName(gardenCareType2U2.UserID, NameFormats.DisplayName);
					GardenCareType2U2ID = gardenCareType2U2.UserID;
				}
				else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
				{
					GardenCareType2U2Name = JWSchedulerDataObject.GetFieldServiceGroupName(gardenCareType2U2.UserID);
					GardenCareType2U2ID = gardenCareType2U2.UserID;
				}
				else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.OtherGroup)
				{
					GardenCareType2U2Name = JWSchedulerDataObject.GetOtherGroupName(gardenCareType2U2.UserID);
					GardenCareType2U2ID = gardenCareType2U2.UserID;
				}
				else if (gardenCareType2U2.AssignTo == ScheduleAssignToTypes.NeighborCongregation)
					GardenCareType2U2Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(gardenCareType2U2.NeighborCongregationID);
			}

			#endregion
		}
	}
}
