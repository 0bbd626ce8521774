/*
 * Stores a named, optionally monthly set of field service meetings as a template, with change
 * notifications on its editable properties. It uses the same soft-delete scheme as a meeting:
 * Delete keeps the name in DeleteLog, clears the content and sets an expiry counted from the
 * current UTC time.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
	public class FieldServiceTemplate : ObservableObject
	{
		#region Properties
		[JsonProperty(PropertyName = "log")]
		public string DeleteLog { get; set; } = "";

		string _name = "";
		private bool _isMonthly;
		List<FieldServiceMeeting> _fieldServiceMeetings = new List<FieldServiceMeeting>();

		#region Database Properties
		public int ID { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public long Timestamp { get; set; }
		/// <summary>
		/// A write-only private property bound to the key "ts", so JSON carrying a timestamp under
		/// that key still fills Timestamp when read. With no getter, it is never written out.
		/// </summary>
		[JsonProperty(PropertyName = "ts")]
		private long TimestampOLD {  set { Timestamp = value; } }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public bool Deleted { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
		public DateTime ExpiryDate { get; set; }

		public void Delete(long timestamp)
		{
			Deleted = true;
			DeleteLog = Name;
			Timestamp = timestamp;
			Name = "";
			IsMonthly = false;
			FieldServiceMeetings = new List<FieldServiceMeeting>();

			ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
		}
		#endregion

		[DefaultValue("")]
		[JsonProperty(PropertyName = "a")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged("Name");
				}
			}
		}


		[JsonProperty(PropertyName = "c")]
		public bool IsMonthly
		{
			get { return _isMonthly; }
			set
			{
				if (_isMonthly != value)
				{
					_isMonthly = value;
					RaisePropertyChanged("IsMonthly");
				}
			}
		}

		/// <summary>
		/// Compared by reference, so replacing the list with a new one always raises a
		/// notification, even when the contents match.
		/// </summary>
		[JsonProperty(PropertyName = "b")]
		public List<FieldServiceMeeting> FieldServiceMeetings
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
		#endregion
		public FieldServiceTemplate()
		{
		}
	}
}
