/*
 * Models a language record that is serialized to JSON with Json.NET and shown in the UI with
 * change notifications. The text properties are written under one-letter keys and start as "".
 * Delete keeps the record but marks it deleted, stamps it, saves the old Name to DeleteLog, clears
 * the text fields and sets an expiry date. DisplayName combines the English and native names for
 * display and is kept out of the JSON.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class Language : ObservableObject
    {
        /// <summary>
        /// Text fields start as "" so DisplayName and the JSON output never see null before
        /// assignment. _useSpaces starts false.
        /// </summary>
        string _code="";
        string _englishName = "";
        string _name = "";
        string _cultureInfoCode = "";
        string _googleCode = "";
        bool _useSpaces;
        string _wOLAddress = "";

        public int ID { get; set; }
        /// <summary>
        /// Include forces this property to be written even at its default value, so 0, false or the
        /// default DateTime still appear in the JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Written under the key "log"; starts as "" and is filled by Delete.
        /// </summary>
        [JsonProperty(PropertyName ="log")]public string DeleteLog { get; set; } = "";

        /// <summary>
        /// Soft-deletes the record: the object stays, with its identifying text removed and a
        /// timestamp and expiry date set.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            // Must run before the clearing step below, or DeleteLog would save "" instead of the
            // old name.
            DeleteLog = Name;

            Timestamp = timestamp;

            // Assigns "" right to left through each setter. Each field that was not already empty
            // raises its own notification. ID and UseSpaces are left as they were.
            Code = Name = EnglishName = CultureInfoCode = GoogleCode = WOLAddress = "";

            // The expiry is the current UTC time plus
            // ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA days.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }


        /// <summary>
        /// The short JSON keys "a" to "g" are the names read and written, so renaming one changes
        /// which key existing JSON data maps to.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged("Code");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string EnglishName
        {
            get { return _englishName; }
            set
            {
                if (_englishName != value)
                {
                    _englishName = value;
                    RaisePropertyChanged("EnglishName");
                }
            }
        }
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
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

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "d")]
        public string CultureInfoCode
        {
            get { return _cultureInfoCode; }
            set
            {
                if (_cultureInfoCode != value)
                {
                    _cultureInfoCode = value;
                    RaisePropertyChanged("CultureInfoCode");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string GoogleCode
        {
            get { return _googleCode; }
            set
            {
                if (_googleCode != value)
                {
                    _googleCode = value;
                    RaisePropertyChanged("GoogleCode");
                }
            }
        }
 
        /// <summary>
        /// UseSpaces has no DefaultValue attribute, unlike the string properties, and starts false.
        /// </summary>
        [JsonProperty(PropertyName = "f")]
        public bool UseSpaces
        {
            get { return _useSpaces; }
            set
            {
                if (_useSpaces != value)
                {
                    _useSpaces = value;
                    RaisePropertyChanged("UseSpaces");
                }
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty(PropertyName = "g")]
        public string WOLAddress
        {
            get { return _wOLAddress; }
            set
            {
                if (_wOLAddress != value)
                {
                    _wOLAddress = value;
                    RaisePropertyChanged("WOLAddress");
                }
            }
        }


        /// <summary>
        /// This is prepared because the English Name may be empty.  In which case we just use the other name (Name).
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            // Worked cases: "French" and "French" gives "French"; "" and "Kiswahili" gives
            // "Kiswahili" after Trim; "German" and "Deutsch" gives "German Deutsch".
            get
            {
                if (EnglishName == Name)
                {
                    return EnglishName;
                }
                else
                {
                    return (EnglishName + " " + Name).Trim();
                }
            }
        }
    }
}
