/*
 * Observable model for a territory type with a name, a code and a colour stored as a hex string.
 * DisplayName and the Brush-typed Color are derived, JSON-ignored properties, so the setters of
 * their sources also announce them. Colour goes through a BrushConverter: reading parses
 * ColorString into a new Brush, and writing converts the Brush back to a string stored in
 * ColorString.
 */
using JW_Scheduler.Helpers;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace JW_Scheduler.Models
{
    public class TerritoryType : ObservableObject
    {
        public int ID { get; set; }

        [JsonProperty(PropertyName = "ts")]
        public long Timestamp { get; set; }


        private string _name = "";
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
                    this.RaisePropertyChanged("Name");
                    // DisplayName is built from Name, so bindings to it need this notification
                    // too.
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        private string _code = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    this.RaisePropertyChanged("Code");
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }



        /// <summary>
        /// The converter is a helper rather than data, so it is kept out of serialization.
        /// </summary>
        [NonSerialized]
        private readonly BrushConverter _colorConverter = new BrushConverter();
        /// <summary>
        /// Starts as black, so Color can be read before any colour is set.
        /// </summary>
        private string _colorString = "#000000";
        [JsonProperty(PropertyName = "c")]
        public string ColorString
        {
            get { return _colorString; }
            set
            {
                if (_colorString != value)
                {
                    _colorString = value;
                    this.RaisePropertyChanged("ColorString");
                }
            }
        }

        [JsonIgnore]
        public Brush Color
        {
            // Every read builds a new Brush from the string; a ColorString the converter cannot
            // parse makes this getter throw.
            get { return (Brush)_colorConverter.ConvertFrom(ColorString); }
            set
            {
                // Comparing the converted string skips work when the same colour is set again;
                // ColorString's setter raises its own notification, then Color is raised here.
                if (ColorString != _colorConverter.ConvertToString(value))
                {
                    ColorString = _colorConverter.ConvertToString(value);
                    this.RaisePropertyChanged("Color");
                }
            }
        }

        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                // Example: Code "A1" and Name "North" give "A1 - North", Code alone gives "A1";
                // whitespace-only values count as missing, so both blank give an empty string.
                if (!String.IsNullOrWhiteSpace(Code) && !String.IsNullOrWhiteSpace(Name))
                {
                    return Code + " - " + Name;
                }
                else if (!String.IsNullOrWhiteSpace(Code))
                {
                    return Code;
                }
                else if (!String.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
