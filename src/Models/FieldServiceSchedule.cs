/*
 * Builds one week's displayable field service schedule. CreateSchedule picks the meetings dated
 * within seven days from the given date, sorts them, and flattens each into a
 * FieldServiceMeetingDisplay made of strings. Those strings are resolved through the data object's
 * person and location lookups. The meeting list is serialized under "fSM", while both SendToApp
 * flags are excluded from JSON.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
	public class FieldServiceSchedule : ObservableObject
	{
		#region Properties
		private DateTime _date;

		public DateTime Date
		{
			get { return _date; }
			set
			{
				if (_date != value)
				{
					_date = value;
					RaisePropertyChanged("Date");
				}
			}
		}

		List<FieldServiceMeetingDisplay> _fieldServiceMeetings = new List<FieldServiceMeetingDisplay>();
		[JsonProperty(PropertyName = "fSM")]
		public List<FieldServiceMeetingDisplay> FieldServiceMeetings
		{
			get { return _fieldServiceMeetings; }
			set
			{
				if (_fieldServiceMeetings != value)
				{
					_fieldServiceMeetings = value;
					RaisePropertyChanged("FieldServiceMeetings");
				}
			}
		}

		[JsonIgnore]
		public bool SendToApp { get; set; }

		[JsonIgnore]
		public DateTime SendToAppDate { get; set; }

		#endregion

		public FieldServiceSchedule()
		{
		}

		public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, bool includeAddresses)
		{
			FieldServiceMeetings = CreateFieldServiceMeetings(JWSchedulerDataObject, date, includeAddresses);
		}

		List<FieldServiceMeetingDisplay> CreateFieldServiceMeetings(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, bool includeAddresses)
		{
			List<FieldServiceMeetingDisplay> fieldServiceMeetings = new List<FieldServiceMeetingDisplay>();

			// The window compares calendar dates only, so a start date D covers D through D plus
			// six days inclusive, whatever the time of day on either side.
			List<FieldServiceMeeting> fieldServiceMeetingsThisWeek = JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date >= date.Date && x.Date.Date <= date.AddDays(6).Date).ToList();
			if (fieldServiceMeetingsThisWeek != null)
			{
				// Meetings are ordered by date and time, then by their first group's name. A
				// meeting with an empty group list is treated as an empty name, which sorts ahead
				// of named ones.
				foreach (FieldServiceMeeting item in fieldServiceMeetingsThisWeek.OrderBy(x => x.Date).ThenBy(x => x.FieldServiceGroups.FirstOrDefault()?.Name ?? ""))
				{
					if (item != null)
					{
						string fieldServiceGroups = "";

						if (item.FieldServiceGroups != null && item.FieldServiceGroups.Count > 0)
						{
							foreach (FieldServiceGroup fieldServiceGroup in item.FieldServiceGroups.Where(x => x != null && !string.IsNullOrEmpty(x.Name)))
							{
								fieldServiceGroups = $"{fieldServiceGroups}{fieldServiceGroup.Name}, ";
							}
						}

						// Each name is appended with ", " and the trailing separator is then
						// stripped, e.g. groups A and B give "A, B, " and then "A, B".
						fieldServiceGroups = fieldServiceGroups.TrimEnd(' ').TrimEnd(',');

						string conductor = JWSchedulerDataObject.GetPersonName(item.ConductorID, NameFormats.DisplayName);

						// A conductor ID of -2 shows the congregation's language text for that
						// role instead of a looked-up person name.
						if (item.ConductorID == -2) //CongregationEventDetails.CircuitOverseer
						{
							conductor = JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseer;
						}

						// Person IDs of zero or below become empty strings, while territory IDs
						// are always converted, so an unset territory shows as "0".
						fieldServiceMeetings.Add(new FieldServiceMeetingDisplay()
						{
							Date = item.Date,
							FieldServiceGroups = fieldServiceGroups,
							Location = JWSchedulerDataObject.GetLocationName(item.LocationID, includeAddresses),
							LocationLink = GetLink(JWSchedulerDataObject, item.LocationID),
							ConductorPersonID = item.ConductorID > 0 ? item.ConductorID.ToString() : "",
							ConductorName = conductor,
							TerritoryID = item.TerritoryID1.ToString(),
							Territory2ID = item.TerritoryID2.ToString(),
							Territory3ID = item.TerritoryID3.ToString(),
							CustomAssignmentPersonID = item.CustomAssignmentPersonID > 0 ? item.CustomAssignmentPersonID.ToString() : "",
							CustomAssignmentName = JWSchedulerDataObject.GetPersonName(item.CustomAssignmentPersonID, NameFormats.DisplayName),
							Notes = item.Notes,
							Link = item.Link,
						});
					}
				}
			}
			
			return fieldServiceMeetings;
		}

		/// <summary>
		/// Returns the CreateLink result for the stored link of the location with that ID, or an
		/// empty string when no location matches.
		/// </summary>
		string GetLink(JWSchedulerDataObject JWSchedulerDataObject, int locationID)
		{
			FieldServiceLocation fieldServiceLocation = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == locationID);
			if (fieldServiceLocation != null)
			{
				return HelperMethods.CreateLink(fieldServiceLocation.Link);
			}

			return "";
		}
	}
}
