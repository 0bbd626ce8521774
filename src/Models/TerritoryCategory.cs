/*
 * Holds a territory category with a name, code and colour as a change-notifying JSON record. The
 * colour is stored as a string and exposed to WPF as a Brush through a BrushConverter. DisplayName
 * combines code and name for display, and the Name and Code setters refresh it. Delete blanks
 * these fields and sets the record to expire.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Media;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class TerritoryCategory : ObservableObject
    {
        #region Synced

        #region Internal use / delete flags

        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate { get; set; }
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = Name;
            Timestamp = timestamp;
            // Blanking ColorString makes the Color getter fall back to black, and the DisplayName
            // notifications fire through the Name and Code setters.
            Name = 
            Code = 
            ColorString = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        #endregion

        #region Class/category/id

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Name
        {
            get => _name;

            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        } private string _name = "";

        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Code
        {
            get => _code;

            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged(() => Code);
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        } private string _code = "";

        // Color is separate from publisher color , so they don't overlap in map, plus they have different meaning on map (status vs class)
        [JsonProperty(PropertyName = "c")]
        public string ColorString
        {
            get => _colorString;

            set
            {
                if (_colorString != value)
                {
                    _colorString = value;
                    RaisePropertyChanged(() => ColorString);
                }
            }
        } private string _colorString = "#000000";

        /// <summary>
        /// A computed Brush view over ColorString. Assigning ColorString directly notifies only
        /// ColorString, while this setter notifies both.
        /// </summary>
        [JsonIgnore] public Brush Color
        {
            get
            {
                // Backwards compatibilty with pre feature release
                if (string.IsNullOrWhiteSpace(ColorString))
                {
                    // An empty or whitespace colour string, as Delete leaves behind, gives a black
                    // brush instead of being passed to the converter.
                    return Brushes.Black;
                }

                return (Brush)_colorConverter.ConvertFrom(ColorString);
            }

            set
            {
                // The incoming brush is converted to text before comparing, so assigning a brush
                // of the same colour raises nothing.
                if (ColorString != _colorConverter.ConvertToString(value))
                {
                    ColorString = _colorConverter.ConvertToString(value);
                    RaisePropertyChanged(() => Color);
                }
            }
        }

        /// <summary>
        /// Example: Code "A1" and Name "Business" give "A1 - Business"; only Code gives "A1"; only
        /// Name gives "Business". Whitespace-only values count as missing, and with neither the
        /// result is an empty string.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Code) && !string.IsNullOrWhiteSpace(Name))
                {
                    return $"{Code} - {Name}";
                }
                else if (!string.IsNullOrWhiteSpace(Code))
                {
                    return Code;
                }
                else if (!string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }

                return "";
            }
        }

        /// <summary>
        /// One converter per instance, used both to parse ColorString and to format assigned
        /// brushes.
        /// </summary>
        [NonSerialized] readonly BrushConverter _colorConverter = new BrushConverter();

        #endregion

        #endregion

        public TerritoryCategory() { }
    }
}
