/*
 * Turns the public witnessing data into two flat lists, locations and shifts, serialized under
 * short JSON names, and defines the template and position models used alongside them.
 * CreateSchedule goes through each location that has shifts, in name order. For each it builds one
 * location record with a display name, address, link and date strings, then adds that location's
 * complete shifts sorted by start time. Each shift is tagged with the location ID so the two lists
 * can be joined again. When forApp is true, shift times go out only as strings.
 */
using System;
using System.Collections.Generic;
using JW_Scheduler.Helpers;
using JW_Scheduler.ViewModels;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using System.Windows.Documents;

namespace JW_Scheduler.Models
{
    public class PublicWitnessingSchedule
    {
        [JsonProperty(PropertyName = "pWL")]
        public List<PublicWitnessingLocationApp> PublicWitnessingLocations { get; set; }

        [JsonProperty(PropertyName = "pWS")]
        public List<PublicWitnessingShift> PublicWitnessingShifts { get; set; }

        /// <summary>
        /// Replaces both lists on every call. Because the lists are created before the early
        /// return, a congregation with AppShowPublicWitnessing off gets two empty lists rather than
        /// null.
        /// </summary>
        public void CreateSchedule(JWSchedulerDataObject JWSchedulerDataObject, bool forApp)
        {
            PublicWitnessingLocations = new List<PublicWitnessingLocationApp>();
            PublicWitnessingShifts = new List<PublicWitnessingShift>();

            if (forApp && (!JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing))
            {
                return;
            }

            //Compile data for the "PublicWitnessingLocations" table in firestore being careful to not include personal information
            //Exclude all locations with no public witnessing schedule OR no shifts in their public witnessing schedule
            foreach (var publicWitnessingLocation in JWSchedulerDataObject.PublicWitnessingLocationsList.Where(x => x.PublicWitnessingShifts.Count > 0).OrderBy(x => JWSchedulerDataObject.GetLocationName(x.LocationID, false)))
            {
                //Determine name of the location
                string name = JWSchedulerDataObject.GetLocationName(publicWitnessingLocation.LocationID, false);
                // A blank or whitespace cart number adds nothing; otherwise location "Station"
                // with cart "2" becomes "Station (2)".
                if (!string.IsNullOrWhiteSpace(publicWitnessingLocation.CartNumber))
                {
                    name += " (" + publicWitnessingLocation.CartNumber + ")";
                }

                //Create an array of strings that will represent the disabled dates
                var disabledDates = new List<string>();
                // Each disabled date is sent as a year-month-day string, so any time part on these
                // DateTime values is dropped.
                foreach (DateTime disabledDate in publicWitnessingLocation.DisabledDates)
                {
                    disabledDates.Add(disabledDate.ToString("yyyy-MM-dd"));
                }

                // Address and link stay empty strings, not null, when no field service location
                // has the matching ID.
                string location = "";
                string locationLink = "";

                var fieldServiceLocation = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == publicWitnessingLocation.LocationID);
                if (fieldServiceLocation != null)
                {
                    location = fieldServiceLocation.Address;
                    locationLink = HelperMethods.CreateLink(fieldServiceLocation.Link);
                }

                //Add data to "PublicWitnessingLocations" part of the firestore database
                PublicWitnessingLocations.Add(new PublicWitnessingLocationApp
                {
                    ID = publicWitnessingLocation.ID,
                    Name = name,
                    Location = location,
                    LocationLink = locationLink,
                    AvailableFrom = publicWitnessingLocation.AvailableFrom.ToString("yyyy-MM-dd"),
                    AvailableTo = publicWitnessingLocation.AvailableTo.ToString("yyyy-MM-dd"),
                    Notes = publicWitnessingLocation.Notes,
                    DisabledDates = disabledDates
                });


                //Add shifts data to the "PublicWitnessingShifts" table in firestore being careful to not include personal information
                //Only include shifts that are fully defined to avoid possible database errors
                foreach (var publicWitnessingShift in publicWitnessingLocation.PublicWitnessingShifts.Where(x => x.StartTime.HasValue && x.EndTime.HasValue && x.MaxPersons > 0).OrderBy(x => x.StartTimeTimeOfDay))
                {
                    //Change day from 0 (Sunday) to 7 (Sunday) in order to have a more user friendly display for the web app and mobile app
                    int dayOfWeek = (int)publicWitnessingShift.DayOfWeek;
                    // Only shifts with both times set and MaxPersons above zero reach this point,
                    // so the .Value reads below always find a value. A location whose shifts are
                    // all incomplete still gets its location entry, but no shifts. Monday 1 stays
                    // 1 and Sunday 0 becomes 7.
                    if (publicWitnessingShift.DayOfWeek == 0) //Day of week is sunday
                    {
                        dayOfWeek = 7; //Day of week should be 7
                    }

                    // For the app, StartTime and EndTime are null and the times travel only as
                    // strings. StartTimeString uses a fixed year-month-day hour-minute-second
                    // pattern, while both display strings use Settings.TimeFormat.
                    PublicWitnessingShifts.Add(new PublicWitnessingShift
                    {
                        ID = publicWitnessingShift.ID,
                        DayOfWeek = dayOfWeek,
                        StartTime = forApp ? null : publicWitnessingShift.StartTime,
                        StartTimeString = publicWitnessingShift.StartTime.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                        StartTimeStringLocalDisplay = publicWitnessingShift.StartTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat),
                        EndTime = forApp ? null : publicWitnessingShift.EndTime,
                        EndTimeStringLocalDisplay = publicWitnessingShift.EndTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat),
                        KeyPersons = publicWitnessingShift.KeyPersons,
                        MaxPersons = publicWitnessingShift.MaxPersons,
                        PublicWitnessingLocationID = publicWitnessingLocation.ID,
                    });
                }

            }

        }
    }

    /// <summary>
    /// One slot in a shift: its position number, whether it is a key-person slot, and who fills it.
    /// Only PersonName raises change notifications.
    /// </summary>
    public class PublicWitnessingPosition : ObservableObject
    {
        public int Position { get; set; }

        public bool KeyPerson { get; set; }

        public int PersonID { get; set; }

        private string _personName;
        /// <summary>
        /// Also raises HasPerson, because that flag is computed from PersonName and has no setter
        /// of its own.
        /// </summary>
        public string PersonName { get => _personName; set { if (_personName != value) { _personName = value; RaisePropertyChanged("PersonName"); RaisePropertyChanged("HasPerson"); } } }

        public bool HasPerson { get => !string.IsNullOrEmpty(PersonName); }
    }

    /// <summary>
    /// Delete does not remove a template; it blanks it, marks it as deleted and sets an expiry
    /// date.
    /// </summary>
    public class PublicWitnessingTemplate : ObservableObject
    {
        public int ID { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name { get => _name; set { if (_name != value) { _name = value; RaisePropertyChanged("Name"); } } }
        private string _name = "";

        [JsonProperty(PropertyName = "b")]
        public List<PublicWitnessingReservation> PublicWitnessingReservations { get => _publicWitnessingReservations; set { if (_publicWitnessingReservations != value) { _publicWitnessingReservations = value; RaisePropertyChanged("PublicWitnessingReservations"); } } }
        private List<PublicWitnessingReservation> _publicWitnessingReservations = new List<PublicWitnessingReservation>();

        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        /// <summary>
        /// Always written to JSON, even when zero, as are Deleted and ExpiryDate.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Private and setter-only: JSON that holds the older "ts" key fills Timestamp through it.
        /// This property is never written out, because it has no getter.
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
            // The name must be copied into DeleteLog before Name is cleared below, or it would be
            // lost.
            DeleteLog = Name;
            Timestamp = timestamp;
            Name = "";
            PublicWitnessingReservations = new List<PublicWitnessingReservation>();
            // Expiry counts from the current UTC time, not from the timestamp argument.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }
    }
}
