/*
 * Models one emergency contact of a person, stored as JSON with short keys and kept as a tombstone
 * after deletion rather than removed. The copy constructor takes the contact details, Order and
 * the congregation-person link from another instance, but not ID, PersonID, Timestamp, the
 * deletion fields, the informed flag or the unsaved publisher fields, which keep their defaults.
 * Timestamp is a number of the form yyyyMMddHHmmss, and its setter also notifies TimestampDate,
 * whose getter parses it into a local DateTime. Delete blanks the personal data, zeroes both
 * person IDs, records what was removed in DeleteLog and sets ExpiryDate from the current UTC time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Globalization;

namespace JW_Scheduler.Models
{
    public class EmergencyContact : ObservableObject
    {
        public EmergencyContact() { }
        /// <summary>
        /// Assignments go through the setters, so each value that differs from the new object's
        /// default raises its own change notification.
        /// </summary>
        public EmergencyContact(EmergencyContact emergencyContact)
        {
            CongregationPersonID = emergencyContact.CongregationPersonID;
            CongregationPerson = emergencyContact.CongregationPerson;
            Order = emergencyContact.Order;
            Name = emergencyContact.Name;
            Email = emergencyContact.Email;
            Mobile = emergencyContact.Mobile;
            Phone = emergencyContact.Phone;
            Relationship = emergencyContact.Relationship;
            Notes = emergencyContact.Notes;
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public int ID { get; set; }

        [JsonProperty("log")]
        public string DeleteLog { get; set; } = "";


        /// <summary>
        /// Timestamp starts at 0, which TimestampDate reports as DateTime.MinValue.
        /// </summary>
        private long _timestamp;
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp
        {
            get { return _timestamp; }
            set
            {
                if (_timestamp != value)
                {
                    _timestamp = value;
                    // TimestampDate is computed from Timestamp, so its notification is raised here
                    // too; without it, anything watching TimestampDate would not learn of the
                    // change.
                    RaisePropertyChanged("Timestamp");
                    RaisePropertyChanged("TimestampDate");
                }
            }
        }

        [JsonIgnore]
        public DateTime TimestampDate
        {
            get
            {
                // Zero or a negative value means no stamp is set, and MinValue stands for that
                // instead of attempting a parse.
                if (Timestamp <= 0)
                    return DateTime.MinValue;

                // The number's decimal digits are read as year, month, day, hour, minute and
                // second, so it needs exactly 14 digits forming a valid date or ParseExact throws
                // a FormatException. The parsed value has an unspecified kind, which ToLocalTime
                // treats as UTC before converting to local time.
                return DateTime.ParseExact(Timestamp.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToLocalTime();
            }
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        private int _personID;
        [JsonProperty("a")]
        public int PersonID
        {
            get { return _personID; }
            set
            {
                if (_personID != value)
                {
                    _personID = value;
                    RaisePropertyChanged("PersonID");
                }
            }
        }

        private bool _congregationPerson;
        /// <summary>
        /// The letter keys are fixed stored names, not a sequence; changing one stops existing JSON
        /// with the old key from filling its property.
        /// </summary>
        [JsonProperty("m")]
        public bool CongregationPerson
        {
            get { return _congregationPerson; }
            set
            {
                if (_congregationPerson != value)
                {
                    _congregationPerson = value;
                    RaisePropertyChanged("CongregationPerson");
                }
            }
        }


        private int _congregationPersonID;
        [JsonProperty("b")]
        public int CongregationPersonID
        {
            get { return _congregationPersonID; }
            set
            {
                if (_congregationPersonID != value)
                {
                    _congregationPersonID = value;
                    RaisePropertyChanged("CongregationPersonID");
                }
            }
        }

        /// <summary>
        /// The field initializer and DefaultValue(2) must agree: the field is what a new object
        /// holds, and the attribute is what Newtonsoft treats as the default when its default value
        /// handling is in use.
        /// </summary>
        private int _order = 2;
        [DefaultValue(2)]
        [JsonProperty("c")]
        public int Order
        {
            get { return _order; }
            set
            {
                if (_order != value)
                {
                    _order = value;
                    RaisePropertyChanged("Order");
                }
            }
        }

        private string _name = "";
        [DefaultValue("")]
        [JsonProperty("d")]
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

        private string _email = "";
        [DefaultValue("")]
        [JsonProperty("f")]
        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        private string _mobile = "";
        [DefaultValue("")]
        [JsonProperty("j")]
        public string Mobile
        {
            get { return _mobile; }
            set
            {
                if (_mobile != value)
                {
                    _mobile = value;
                    RaisePropertyChanged("Mobile");
                }
            }
        }

        private string _phone = "";
        [DefaultValue("")]
        [JsonProperty("g")]
        public string Phone
        {
            get { return _phone; }
            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    RaisePropertyChanged("Phone");
                }
            }
        }

        private string _relationship = "";
        [DefaultValue("")]
        [JsonProperty("h")]
        public string Relationship
        {
            get { return _relationship; }
            set
            {
                if (_relationship != value)
                {
                    _relationship = value;
                    RaisePropertyChanged("Relationship");
                }
            }
        }

        private string _notes = "";
        [DefaultValue("")]
        [JsonProperty("i")]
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

        private bool _publisherInformedEmergencyContact;
        [JsonProperty("l")]
        public bool PublisherInformedEmergencyContact
        {
            get { return _publisherInformedEmergencyContact; }
            set
            {
                if (_publisherInformedEmergencyContact != value)
                {
                    _publisherInformedEmergencyContact = value;
                    RaisePropertyChanged("PublisherInformedEmergencyContact");
                }
            }
        }

        /// <summary>
        /// These JsonIgnore properties live only in memory and are never saved or loaded with the
        /// contact.
        /// </summary>
        [JsonIgnore]
        public int PreviousOrder { get; set; }
        [JsonIgnore]
        public int PublisherID { get; set; }
        [JsonIgnore]
        public string PublisherFirstName { get; set; }
        [JsonIgnore]
        public string PublisherLastName { get; set; }
        [JsonIgnore]
        public string AppImportID { get; set; } = "";

        public void Delete(long timestamp)
        {
            Deleted = true;
            // PersonID is read before the IDs are zeroed below; for PersonID 12 the log reads
            // "PersonID: 12, Contact: " followed by the name.
            string congregationPersonIDString = PersonID.ToString();
            DeleteLog = "PersonID: " + congregationPersonIDString + ", Contact: " + Name;
            // Setting Timestamp also raises the TimestampDate notification when the value changes.
            Timestamp = timestamp;
            Name = Email = Mobile = Phone = Relationship = Notes = "";
            PersonID = CongregationPersonID = 0;

            // ExpiryDate is counted from the current UTC time, not from the passed timestamp, so
            // the two can differ.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }

}
