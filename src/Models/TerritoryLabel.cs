/*
 * Describes a text label placed on a territory map, with position, font size, rotation angle, fill
 * colour and outline colour, as a change-notifying JSON record. Colours are stored as strings and
 * exposed as WPF brushes through one BrushConverter per label, and each Brush setter writes back
 * to its string property. The position is kept as two separate coordinate pairs, one in metres and
 * one in degrees, each under its own keys. Delete resets these to zero, empty text or the starting
 * font size and sets an expiry date.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Media;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.Models
{
    public class TerritoryLabel : ObservableObject
    {
        #region Synced

        #region Internal use / delete flags

        [JsonProperty(PropertyName = "log")] public string DeleteLog { get; set; } = "";

        public int ID { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public long Timestamp { get; set; }
        // Redefining the timestamp, for backwards compatibility in switching from 'ts' value to 'Timestamp'
        [JsonProperty(PropertyName = "ts")] long TimestampOLD { set { Timestamp = value; } }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public bool Deleted { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)] public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// Converts the label into a deletion marker; the log line comes first because it reads
        /// TerritoryID and Text.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            // For example, TerritoryID 9 and Text "Park" log "Territory ID: 9 - Park".
            DeleteLog = $"Territory ID: {TerritoryID} - {Text}";
            Timestamp = timestamp;
            TerritoryID = 0;
            Text = "";
            // All four coordinates receive the same 0 through the chain; no setter here converts
            // between metres and degrees.
            LatitudeMeters 
                = LongitudeMeters 
                = LatitudeDegrees 
                = LongitudeDegrees 
                = 0;
            // 14 is the value the field initializer uses, so a deleted label keeps the default
            // font size rather than 0.
            FontSize = 14;
            Angle = 0;
            // Both colour strings are set to empty, not to their initial "#000000" and
            // "#00FFFFFF".
            ColorString
                = OutlineColorString
                = "";
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        #endregion

        [JsonProperty(PropertyName = "a")]
        public int TerritoryID
        {
            get => _territoryID;

            set
            {
                if (_territoryID != value)
                {
                    _territoryID = value;
                    RaisePropertyChanged(() => TerritoryID);
                }
            }
        } private int _territoryID;

        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string Text
        {
            get => _text;

            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged(() => Text);
                }
            }
        } private string _text = "";

        /// <summary>
        /// The metre pair uses keys "y" and "x" and the degree pair below uses "yy" and "xx"; this
        /// class never derives one pair from the other.
        /// </summary>
        [JsonProperty(PropertyName = "y")] public double LatitudeMeters
        {
            get => _latitudeMeters;

            set
            {
                if (_latitudeMeters != value)
                {
                    _latitudeMeters = value;
                    RaisePropertyChanged(() => LatitudeMeters);
                }
            }
        } private double _latitudeMeters;

        [JsonProperty(PropertyName = "x")] public double LongitudeMeters
        {
            get => _longitudeMeters;

            set
            {
                if (_longitudeMeters != value)
                {
                    _longitudeMeters = value;
                    RaisePropertyChanged(() => LongitudeMeters);
                }
            }
        } private double _longitudeMeters;


        [JsonProperty(PropertyName = "yy")] public double LatitudeDegrees
        {
            get => _latitudeDegrees;

            set
            {
                if (_latitudeDegrees != value)
                {
                    _latitudeDegrees = value;
                    RaisePropertyChanged(() => LatitudeDegrees);
                }
            }
        } private double _latitudeDegrees;

        [JsonProperty(PropertyName = "xx")] public double LongitudeDegrees
        {
            get => _longitudeDegrees;

            set
            {
                if (_longitudeDegrees != value)
                {
                    _longitudeDegrees = value;
                    RaisePropertyChanged(() => LongitudeDegrees);
                }
            }
        } private double _longitudeDegrees;

        /// <summary>
        /// FontSize starts at 14 and is stored as a whole number under key "c".
        /// </summary>
        [JsonProperty(PropertyName = "c")] public int FontSize
        {
            get => _fontSize;

            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    RaisePropertyChanged(() => FontSize);
                }
            }
        } private int _fontSize = 14;

        /// <summary>
        /// DefaultValue matches the "#000000" initializer. Under settings that omit default values,
        /// an unchanged colour is left out of JSON and the initializer restores it on load.
        /// </summary>
        [DefaultValue("#000000")]
        [JsonProperty(PropertyName = "d")]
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
        /// The getter parses ColorString on every read. The setter formats the brush back to text
        /// and writes and notifies only when that text differs from the stored string.
        /// </summary>
        [JsonIgnore] public Brush Color
        {
            get => (Brush)_colorConverter.ConvertFrom(ColorString);

            set
            {
                if (ColorString != _colorConverter.ConvertToString(value))
                {
                    ColorString = _colorConverter.ConvertToString(value);
                    RaisePropertyChanged(() => Color);
                }
            }
        }

        /// <summary>
        /// In #AARRGGBB form the leading 00 is a zero alpha, so the outline is fully transparent
        /// until another colour is set.
        /// </summary>
        [DefaultValue("#00FFFFFF")]
        [JsonProperty(PropertyName = "f")]
        public string OutlineColorString
        {
            get => _outlineColorString;

            set
            {
                if (_outlineColorString != value)
                {
                    _outlineColorString = value;
                    RaisePropertyChanged(() => OutlineColorString);
                }
            }
        } private string _outlineColorString = "#00FFFFFF";

        /// <summary>
        /// Works like Color but over OutlineColorString, and raises OutlineColor only through this
        /// setter.
        /// </summary>
        [JsonIgnore] public Brush OutlineColor
        {
            get => (Brush)_colorConverter.ConvertFrom(OutlineColorString);

            set
            {
                if (OutlineColorString != _colorConverter.ConvertToString(value))
                {
                    OutlineColorString = _colorConverter.ConvertToString(value);
                    RaisePropertyChanged(() => OutlineColor);
                }
            }
        }

        /// <summary>
        /// Angle is a whole number under key "e"; Delete resets it to 0.
        /// </summary>
        [JsonProperty(PropertyName = "e")] public int Angle
        {
            get => _angle;

            set
            {
                if (_angle != value)
                {
                    _angle = value;
                    RaisePropertyChanged(() => Angle);
                }
            }
        } private int _angle;

        /// <summary>
        /// A single converter per label serves Color and OutlineColor in both directions.
        /// </summary>
        [NonSerialized] readonly BrushConverter _colorConverter = new BrushConverter();

        #endregion

        #region Constructors

        public TerritoryLabel() {}

        #endregion
    }
}
