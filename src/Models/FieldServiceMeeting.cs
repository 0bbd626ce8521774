/*
 * Holds one field service meeting as a JSON model whose short property keys keep the stored form
 * compact. Each setter raises a change notification only when the value actually differs. Setting
 * Date also recomputes ExpiryDate from the meeting date unless the record is soft-deleted. Delete
 * turns the record into a tombstone that lives for a fixed period. The two-argument constructor
 * copies a meeting, either from another meeting or from a template.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
	public class FieldServiceMeeting : ObservableObject
	{
		#region Properties
		[JsonProperty(PropertyName = "log")]
		public string DeleteLog { get; set; } = "";

		private DateTime _date;
		                                                  private string _notes = "";
		private string _link = "";
		                                                                                   private int _locationID;
		private int _conductorID;
		private int _customAssignmentPersonID;
		                                                       private int _territoryID1;
		private int _territoryID2;
		private int _territoryID3;
		private bool _recurring;

		#region Database Properties
		/// <summary>
		/// Include makes Json.NET write these four values even when they equal their defaults, so
		/// an ID of 0 or Deleted of false still appears in the output.
		/// </summary>
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public int ID { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public long Timestamp { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public bool Deleted { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public DateTime ExpiryDate { get; set; }

		/// <summary>
		/// Deleted is set first so that resetting Date below does not recompute ExpiryDate through
		/// SetExpiryDate. DeleteLog must read Date before it is cleared. Every other field is
		/// zeroed or emptied, and ExpiryDate is then set to the deleted-data retention period
		/// counted from now in UTC.
		/// </summary>
		public void Delete(long timestamp)
		{
			Deleted = true;
			DeleteLog = Date.ToString("yyyy-MM-dd HH:mm");
			Timestamp = timestamp;
			Date = DateTime.MinValue;

			Link = Notes = "";
			// The chained assignment runs each property setter, so a notification is raised for
			// every ID that was not already zero.
			LocationID = ConductorID = CustomAssignmentPersonID = TerritoryID1 = TerritoryID2 = TerritoryID3 = 0;
			Recurring = false;
			// An empty collection rather than null, so FieldServiceGroups stays non-null after
			// deletion.
			FieldServiceGroups = new ObservableCollection<FieldServiceGroup>();

			ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
		}

		/// <summary>
		/// Keeps a live meeting's ExpiryDate a fixed number of days after its meeting date; once
		/// Deleted is true, the expiry set by Delete is left alone.
		/// </summary>
		void SetExpiryDate()
		{
			if (!Deleted) // Should not be changed after it has been deleted
			{
				ExpiryDate = Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_FIELD_SERVICE_MEETING);
			}
		}

		#endregion

		[JsonProperty(PropertyName = "a")]
		public DateTime Date
		{
			get { return _date; }
			set
			{
				if (_date != value)
				{
					_date = value;
					RaisePropertyChanged("Date");
					SetExpiryDate();
				}
			}
		}

		[JsonProperty(PropertyName = "g")]
		public int LocationID
		{
			get { return _locationID; }
			set
			{
				if (_locationID != value)
				{
					_locationID = value;
					RaisePropertyChanged("LocationID");
				}
			}
		}

		[JsonProperty(PropertyName = "h")]
		public int ConductorID
		{
			get { return _conductorID; }
			set
			{
				if (_conductorID != value)
				{
					_conductorID = value;
					RaisePropertyChanged("ConductorID");
				}
			}
		}

		[JsonProperty(PropertyName = "l")]
		public int CustomAssignmentPersonID
		{
			get { return _customAssignmentPersonID; }
			set
			{
				if (_customAssignmentPersonID != value)
				{
					_customAssignmentPersonID = value;
					RaisePropertyChanged("CustomAssignmentPersonID");
				}
			}
		}

		[JsonProperty(PropertyName = "m")]
		public int TerritoryID1
		{
			get { return _territoryID1; }
			set
			{
				if (_territoryID1 != value)
				{
					_territoryID1 = value;
					RaisePropertyChanged("TerritoryID1");
				}
			}
		}

		[JsonProperty(PropertyName = "p")]
		public int TerritoryID2
		{
			get { return _territoryID2; }
			set
			{
				if (_territoryID2 != value)
				{
					_territoryID2 = value;
					RaisePropertyChanged("TerritoryID2");
				}
			}
		}

		[JsonProperty(PropertyName = "q")]
		public int TerritoryID3
		{
			get { return _territoryID3; }
			set
			{
				if (_territoryID3 != value)
				{
					_territoryID3 = value;
					RaisePropertyChanged("TerritoryID3");
				}
			}
		}

		[DefaultValue("")]
		[JsonProperty(PropertyName = "i")]
		public string Notes
		{
			get { return _notes; }
			set
			{
				if (_notes != value)
				{
					_notes = value;
					RaisePropertyChanged("Notes");
				}
			}
		}

		[DefaultValue("")]
		[JsonProperty(PropertyName = "r")]
		public string Link
		{
			get { return _link; }
			set
			{
				if (_link != value)
				{
					_link = value;
					RaisePropertyChanged("Link");
				}
			}
		}

		private ObservableCollection<FieldServiceGroup> _fieldServiceGroups = new ObservableCollection<FieldServiceGroup>();
		[JsonProperty(PropertyName = "o")]
		public ObservableCollection<FieldServiceGroup> FieldServiceGroups
		{
			get { return _fieldServiceGroups; }
			set
			{
				// Compares by reference, so assigning a different collection with identical
				// contents still raises a notification.
				if (!ReferenceEquals(_fieldServiceGroups, value))
				{
					_fieldServiceGroups = value;
					RaisePropertyChanged("FieldServiceGroups");
				}
			}
		}

		[JsonProperty(PropertyName = "s")]
		public bool Recurring
		{
			get { return _recurring; }
			set
			{
				if (_recurring != value)
				{
					_recurring = value;
					RaisePropertyChanged("Recurring");
				}
			}
		}
		#endregion
		public FieldServiceMeeting()
		{
		}

		/// <summary>
		/// ID, Timestamp, Deleted, DeleteLog and ExpiryDate are not copied. Because Date goes
		/// through its setter on an undeleted object, ExpiryDate is recomputed from the copied
		/// date. The groups go into a new collection with the same items, so adding or removing
		/// groups on the copy leaves the source list unchanged. When copyFieldServiceMeeting is
		/// false, ConductorID is copied only from a recurring source and otherwise stays 0.
		/// </summary>
		public FieldServiceMeeting(FieldServiceMeeting fieldServiceMeeting, bool copyFieldServiceMeeting)
		{
			Date = fieldServiceMeeting.Date;
			FieldServiceGroups = fieldServiceMeeting.FieldServiceGroups != null ? new ObservableCollection<FieldServiceGroup>(fieldServiceMeeting.FieldServiceGroups) : null;
			LocationID = fieldServiceMeeting.LocationID;

			if (copyFieldServiceMeeting)
			{
				// Copy meetings
				ConductorID = fieldServiceMeeting.ConductorID;
			}
			else
			{
				// Copy template
				if (fieldServiceMeeting.Recurring)
				{
					ConductorID = fieldServiceMeeting.ConductorID;
				}
			}

			CustomAssignmentPersonID = fieldServiceMeeting.CustomAssignmentPersonID;
			TerritoryID1 = fieldServiceMeeting.TerritoryID1;
			TerritoryID2 = fieldServiceMeeting.TerritoryID2;
			TerritoryID3 = fieldServiceMeeting.TerritoryID3;
			Notes = fieldServiceMeeting.Notes;
			Link = fieldServiceMeeting.Link;
			Recurring = fieldServiceMeeting.Recurring;
		}

		[JsonIgnore]
		public bool SendToApp { get; set; }
	}
}
