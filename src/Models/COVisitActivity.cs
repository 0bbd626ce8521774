/*
 * Holds one scheduled activity of a CO visit as a bindable record stored as JSON. Each notifying
 * setter stores a value only when it differs from the current one, then raises PropertyChanged.
 * The Date setter also moves ExpiryDate along with the date. Setting NoArrangements to true, or
 * calling Delete, runs ClearActivityData to wipe the location, publisher, notes and both partner
 * lists. Delete turns the record into a tombstone that keeps a short text log, a new Timestamp and
 * an expiry counted from the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
	public class COVisitActivity : ObservableObject
	{
		public int ID { get; set; }

		/// <summary>
		/// Include makes Timestamp, Deleted and ExpiryDate be written even when they hold 0, false
		/// or DateTime.MinValue, overriding any serializer-wide setting that would drop default
		/// values.
		/// </summary>
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public long Timestamp { get; set; }

		/// <summary>
		/// Newtonsoft.Json can fill this setter-only private member because of the JsonProperty
		/// attribute, so a stored "ts" key is read into Timestamp; with no getter it is never
		/// written back, so saved data carries only the Timestamp name.
		/// </summary>
		[JsonProperty(PropertyName = "ts")]
		private long TimestampOLD { set { Timestamp = value; } }

		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        public void Delete(long timestamp)
        {
            Deleted = true;
            // The log is built before Date is reset, so it records the activity's real date and
            // type as "yyyy-MM-dd HH:mm - Type: X"; moving this below the Date reset would log
            // DateTime.MinValue instead.
            DeleteLog = Date.ToString("yyyy-MM-dd HH:mm") + " - Type: " + Type.ToString();
            Timestamp = timestamp;
            Date = DateTime.MinValue;
            EventID = 0;
            ClearActivityData();
            // This must stay after the Date reset, because the Date setter rewrites ExpiryDate
            // from the new date; this last assignment replaces that with the current UTC time plus
            // the deleted-data period.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        private int _eventID;
        /// <summary>
        /// The short JSON names are what stored records are matched on, so renaming one makes
        /// existing data lose that value on load.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
		public int EventID
		{
			get
			{
				return _eventID;
			}
			set
			{
				if (_eventID != value)
				{
					_eventID = value;
					RaisePropertyChanged("EventID");
				}
			}
		}

		private DateTime _date;
		[JsonProperty(PropertyName = "b")]
		public DateTime Date
		{
			get
			{
				return _date;
			}
			set
			{
				if (_date != value)
				{
					_date = value;
					RaisePropertyChanged("Date");
                    // ExpiryDate follows every real change of Date. While loading JSON, key order
                    // decides which value survives: a stored ExpiryDate read after "b" is kept,
                    // one read before it is overwritten here.
                    ExpiryDate = value.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_CO_VISIT_ACTIVITY);
                }
			}
		}

		private COVisitActivityTypes _type;
		[JsonProperty(PropertyName = "c")]
		public COVisitActivityTypes Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (_type != value)
				{
					_type = value;
					RaisePropertyChanged("Type");
				}
			}
		}

		private COVisitTimeCategories _timeCategory;
		[JsonProperty(PropertyName = "d")]
		public COVisitTimeCategories TimeCategory
		{
			get
			{
				return _timeCategory;
			}
			set
			{
				if (_timeCategory != value)
				{
					_timeCategory = value;
					RaisePropertyChanged("TimeCategory");
				}
			}
		}

		private string _notes = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "f")]
		public string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				if (_notes != value)
				{
					_notes = value;
					RaisePropertyChanged("Notes");
				}
			}
		}

		private bool _noArrangements;
		[JsonProperty(PropertyName = "g")]
		public bool NoArrangements
		{
			get
			{
				return _noArrangements;
			}
			set
			{
				if (_noArrangements != value)
				{
					_noArrangements = value;
					RaisePropertyChanged("NoArrangements");
					// Only a switch to true clears data; switching back to false restores nothing,
					// and Type, TimeCategory and MeetingType are kept either way.
					if (value)
					{
						ClearActivityData();
					}
				}
			}
		}

		private void ClearActivityData()
		{
			// Clear raises each collection's own change event but no PropertyChanged for the
			// COPartnersIDs or COWifePartnersIDs properties.
			LocationID = PublisherID = 0;
			Notes = "";
			COPartnersIDs.Clear();
			COWifePartnersIDs.Clear();
		}

		private int _locationID;
		[JsonProperty(PropertyName = "h")]
		public int LocationID
		{
			get
			{
				return _locationID;
			}
			set
			{
				if (_locationID != value)
				{
					_locationID = value;
					RaisePropertyChanged("LocationID");
				}
			}
		}

		private int _publisherID;
		[JsonProperty(PropertyName = "i")]
		public int PublisherID
		{
			get
			{
				return _publisherID;
			}
			set
			{
				if (_publisherID != value)
				{
					_publisherID = value;
					RaisePropertyChanged("PublisherID");
				}
			}
		}

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";


        private ObservableCollection<int> _cOPartnersIDs = new ObservableCollection<int>();
		[JsonProperty(PropertyName = "q")]
		public ObservableCollection<int> COPartnersIDs
		{
			get
			{
				return _cOPartnersIDs;
			}
			set
			{
				// This compares references, so assigning a different collection that holds the
				// same ids still raises the change.
				if (_cOPartnersIDs != value)
				{
					_cOPartnersIDs = value;
					RaisePropertyChanged("COPartnersIDs");
				}
			}
		}
		/// <summary>
		/// Ids already present are ignored, so the list holds no duplicates. A PropertyChanged for
		/// the property name is raised on top of the collection's own event.
		/// </summary>
		public void AddCOPartnersID(int id)
		{
			if (!COPartnersIDs.Contains(id))
			{
				COPartnersIDs.Add(id);
				RaisePropertyChanged("COPartnersIDs");
			}
		}
		/// <summary>
		/// Notification is raised only when the id was actually present and removed; an absent id
		/// changes nothing.
		/// </summary>
		public void RemoveCOPartnersID(int id)
		{
			if (COPartnersIDs.Contains(id))
			{
				COPartnersIDs.Remove(id);
				RaisePropertyChanged("COPartnersIDs");
			}
		}

		private ObservableCollection<int> _cOWifePartnersIDs = new ObservableCollection<int>();
		[JsonProperty(PropertyName = "r")]
		public ObservableCollection<int> COWifePartnersIDs
		{
			get
			{
				return _cOWifePartnersIDs;
			}
			set
			{
				if (_cOWifePartnersIDs != value)
				{
					_cOWifePartnersIDs = value;
					RaisePropertyChanged("COWifePartnersIDs");
				}
			}
		}
		/// <summary>
		/// Same duplicate-free add and notify rule as AddCOPartnersID, applied to the second
		/// partner list.
		/// </summary>
		public void AddCOWifePartnersID(int id)
		{
			if (!COWifePartnersIDs.Contains(id))
			{
				COWifePartnersIDs.Add(id);
				RaisePropertyChanged("COWifePartnersIDs");
			}
		}
		public void RemoveCOWifePartnersID(int id)
		{
			if (COWifePartnersIDs.Contains(id))
			{
				COWifePartnersIDs.Remove(id);
				RaisePropertyChanged("COWifePartnersIDs");
			}
		}

		private COVisitMeetingTypes _meetingType;
		[JsonProperty(PropertyName = "n")]
		public COVisitMeetingTypes MeetingType
		{
			get
			{
				return _meetingType;
			}
			set
			{
				if (_meetingType != value)
				{
					_meetingType = value;
					RaisePropertyChanged("MeetingType");
				}
			}
		}
	}

	
}
