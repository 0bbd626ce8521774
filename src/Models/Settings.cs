/*
 * Holds the program's user settings in one observable object, shaped for Json.NET serialization.
 * Each stored value lives in a private field whose initializer gives its default. Its public
 * setter stores a new value only when it differs, then raises PropertyChanged for its own name and
 * for any computed property that reads it. Computed members are evaluated on every read and most
 * carry JsonIgnore so they stay out of the saved JSON. These include theme colors and brushes,
 * date and time format strings, column offsets and help-expiry flags. A few setters
 * (SelectedTheme, PersonListDisplayIndex, the format and sharing setters) chain into further
 * notifications or other setters, so one assignment can refresh several bindings.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Media;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Every setter follows the same steps: compare the incoming value with the backing field,
    /// return silently if they are equal, otherwise assign the field first and only then raise
    /// PropertyChanged. A handler that reads the property back therefore sees the new value, and
    /// re-assigning the current value raises nothing, which keeps two-way bindings from looping.
    /// Property names are passed as string literals, so renaming a property means changing its
    /// literal and every other literal that names it, or listeners stop hearing about it.
    /// </summary>
    public class Settings : ObservableObject
    {
        #region "Properties"

        /// <summary>
        /// Starts empty, and no member of this class generates a value for it. It stays empty until
        /// a caller assigns it or a loaded settings object supplies one.
        /// </summary>
        private string _GUID = "";
        public string GUID
        {
            get
            {
                return _GUID;
            }
            set
            {
                // C# string inequality compares content ordinally and case-sensitively, so a value
                // differing only in letter case still counts as a change and raises a
                // notification.
                if (_GUID != value)
                {
                    _GUID = value;
                    RaisePropertyChanged("GUID");
                }
            }
        }

        /// <summary>
        /// Defaults to the one-letter code "E". Json.NET builds the object through its
        /// parameterless constructor, which runs every field initializer, and then assigns only the
        /// keys present in the JSON. A settings file lacking this key, or any other key in this
        /// class, therefore keeps the initializer value shown beside the field.
        /// </summary>
        private string _programLanguageCode  = "E";
        public string ProgramLanguageCode
        {
            get { return _programLanguageCode; }
            set
            {
                if (_programLanguageCode != value)
                {
                    _programLanguageCode = value;
                    RaisePropertyChanged("ProgramLanguageCode");
                }
            }
        }

        private string _firstName = "";
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                }
            }
        }

        private string _email = "";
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

        private string _JWSchedulerAccountPassword = "";
        public string JWSchedulerAccountPassword
        {
            get { return _JWSchedulerAccountPassword; }
            set
            {
                if (_JWSchedulerAccountPassword != value)
                {
                    _JWSchedulerAccountPassword = value;
                    RaisePropertyChanged("JWSchedulerAccountPassword");
                }
            }
        }

        private string _myIPAddress = "";
        public string MyIPAddress
        {
            get { return _myIPAddress; }
            set
            {
                if (_myIPAddress != value)
                {
                    _myIPAddress = value;
                    RaisePropertyChanged("MyIPAddress");
                }
            }
        }

        private string _countryInternet = "";
        public string CountryInternet
        {
            get { return _countryInternet; }
            set
            {
                if (_countryInternet != value)
                {
                    _countryInternet = value;
                    RaisePropertyChanged("CountryInternet");
                }
            }
        }

        private string _countryWindows = "";
        public string CountryWindows
        {
            get { return _countryWindows; }
            set
            {
                if (_countryWindows != value)
                {
                    _countryWindows = value;
                    RaisePropertyChanged("CountryWindows");
                }
            }
        }

        /// <summary>
        /// Read straight from ProgramConstants on every access, so it always reflects the running
        /// build rather than anything stored. JsonIgnore keeps it out of the JSON, and having no
        /// setter it never raises PropertyChanged itself.
        /// </summary>
        [JsonIgnore]
        public string ProgramVersion
        {
            get { return ProgramConstants.PROGRAM_VERSION; }
        }
        /// <summary>
        /// Prefixes the build constant with "#", so a BUILD_VERSION of 57 would read back here as
        /// "#57".
        /// </summary>
        [JsonIgnore]
        public string BuildVersion
        {
            get { return "#" + ProgramConstants.BUILD_VERSION; }
        }

        /// <summary>
        /// Kept as an int and exposed as WindowState through casts in both directions, so the
        /// default 0 comes out as WindowState.Normal. The cast accepts any int, so a number outside
        /// the enum becomes an unnamed WindowState value rather than an error.
        /// </summary>
        private int _lastWindowState;
        public WindowState LastWindowState
        {
            get { return (WindowState)_lastWindowState; }
            set
            {
                // The comparison is done on the underlying int, so assigning the state the window
                // is already in raises nothing.
                if (_lastWindowState != (int)value)
                {
                    _lastWindowState = (int)value;
                    RaisePropertyChanged("LastWindowState");
                }
            }
        }

        /// <summary>
        /// Default height is 718; together with the 1280 default width below, these apply until a
        /// stored size replaces them. No minimum or maximum is enforced in either setter.
        /// </summary>
        private int _lastWindowHeight = 718;
        public int LastWindowHeight
        {
            get { return _lastWindowHeight; }
            set
            {
                if (_lastWindowHeight != value)
                {
                    _lastWindowHeight = value;
                    RaisePropertyChanged("LastWindowHeight");
                }
            }
        }

        private int _lastWindowWidth = 1280;
        public int LastWindowWidth
        {
            get { return _lastWindowWidth; }
            set
            {
                if (_lastWindowWidth != value)
                {
                    _lastWindowWidth = value;
                    RaisePropertyChanged("LastWindowWidth");
                }
            }
        }

        /// <summary>
        /// No initializer, so it starts at the CongregationViews enum's zero value.
        /// </summary>
        private CongregationViews _selectedCongregationView;
        public CongregationViews SelectedCongregationView
        {
            get { return _selectedCongregationView; }
            set
            {
                if (_selectedCongregationView != value)
                {
                    _selectedCongregationView = value;
                    RaisePropertyChanged("SelectedCongregationView");
                }
            }
        }

        /// <summary>
        /// Index into ProgramConstants.THEMES used by every COLOR_ and BRUSH_ getter below. Only
        /// negatives are refused here, so the value must stay below the number of theme entries; an
        /// out-of-range index makes each color and brush getter throw when a binding reads it.
        /// </summary>
        private int _selectedTheme;
        public int SelectedTheme
        {
            get { return _selectedTheme; }
            set
            {
                // A negative value is dropped without assignment or notification, leaving the
                // previous theme in place. Because Json.NET also goes through this setter when
                // loading, a stored negative theme leaves the default 0.
                if (_selectedTheme != value && value >= 0)
                {
                    _selectedTheme = value;
                    RaisePropertyChanged("SelectedTheme");
                    // Runs after SelectedTheme's own notification. The twelve color and brush
                    // properties have no setters, so this is the only way their bindings learn to
                    // re-read the new theme entry.
                    RefreshColors();
                }
            }
        }
        /// <summary>
        /// Raises one notification per COLOR_ and BRUSH_ property: six of each, in slot order main,
        /// lightest, light, dark, alternate, opposite. Adding another theme-derived property means
        /// adding its name here, or bindings to it keep showing the previous theme's value.
        /// </summary>
        void RefreshColors()
        {
            RaisePropertyChanged("COLOR_MAIN");
            RaisePropertyChanged("COLOR_LIGHTEST");
            RaisePropertyChanged("COLOR_LIGHT");
            RaisePropertyChanged("COLOR_DARK");
            RaisePropertyChanged("COLOR_ALTERNATE");
            RaisePropertyChanged("COLOR_OPPOSITE");
            RaisePropertyChanged("BRUSH_MAIN");
            RaisePropertyChanged("BRUSH_LIGHTEST");
            RaisePropertyChanged("BRUSH_LIGHT");
            RaisePropertyChanged("BRUSH_DARK");
            RaisePropertyChanged("BRUSH_ALTERNATE");
            RaisePropertyChanged("BRUSH_OPPOSITE");
        }
        /// <summary>
        /// Each COLOR_ getter parses THEMES[SelectedTheme][slot] with ColorConverter on every read:
        /// slot 0 main, 1 lightest, 2 light, 3 dark, 4 alternate, 5 opposite. Every theme entry
        /// therefore needs at least six strings in a form ColorConverter accepts, such as "#RRGGBB"
        /// or a named color, or the read throws.
        /// </summary>
        [JsonIgnore]
        public Color COLOR_MAIN { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][0]); } }
        [JsonIgnore]
        public Color COLOR_LIGHTEST { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][1]); } }
        [JsonIgnore]
        public Color COLOR_LIGHT { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][2]); } }
        [JsonIgnore]
        public Color COLOR_DARK { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][3]); } }
        [JsonIgnore]
        public Color COLOR_ALTERNATE { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][4]); } }
        [JsonIgnore]
        public Color COLOR_OPPOSITE { get { return (Color)ColorConverter.ConvertFromString(ProgramConstants.THEMES[SelectedTheme][5]); } }
        /// <summary>
        /// The BRUSH_ getters use the same slots as the matching COLOR_ getters but build a new
        /// SolidColorBrush through BrushConverter on every read. Two reads thus return two distinct
        /// brush objects with equal colors, and code that compares brushes by reference will see
        /// them as different.
        /// </summary>
        [JsonIgnore]
        public Brush BRUSH_MAIN { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][0]); } }
        [JsonIgnore]
        public Brush BRUSH_LIGHTEST { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][1]); } }
        [JsonIgnore]
        public Brush BRUSH_LIGHT { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][2]); } }
        [JsonIgnore]
        public Brush BRUSH_DARK { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][3]); } }
        [JsonIgnore]
        public Brush BRUSH_ALTERNATE { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][4]); } }
        [JsonIgnore]
        public Brush BRUSH_OPPOSITE { get { return (SolidColorBrush)new BrushConverter().ConvertFrom(ProgramConstants.THEMES[SelectedTheme][5]); } }

        private bool _passwordProtectProgram;
        public bool PasswordProtectProgram
        {
            get { return _passwordProtectProgram; }
            set
            {
                if (_passwordProtectProgram != value)
                {
                    _passwordProtectProgram = value;
                    RaisePropertyChanged("PasswordProtectProgram");
                }
            }
        }

        private string _programPassword = "";
        public string ProgramPassword
        {
            get { return _programPassword; }
            set
            {
                if (_programPassword != value)
                {
                    _programPassword = value;
                    RaisePropertyChanged("ProgramPassword");
                }
            }
        }

        private string _lastBetaReportSent = "";
        public string LastBetaReportSent
        {
            get { return _lastBetaReportSent; }
            set
            {
                if (_lastBetaReportSent != value)
                {
                    _lastBetaReportSent = value;
                    RaisePropertyChanged("LastBetaReportSent");
                }
            }
        }

        /// <summary>
        /// Like SelectedTheme, silently refuses negatives, including during loading; there is no
        /// upper bound check.
        /// </summary>
        private int _initialView;
        public int InitialView
        {
            get { return _initialView; }
            set
            {
                if (_initialView != value && value >= 0)
                {
                    _initialView = value;
                    RaisePropertyChanged("InitialView");
                }
            }
        }

        private bool _showTipsOnStartup = true;
        public bool ShowTipsOnStartup
        {
            get { return _showTipsOnStartup; }
            set
            {
                if (_showTipsOnStartup != value)
                {
                    _showTipsOnStartup = value;
                    RaisePropertyChanged("ShowTipsOnStartup");
                }
            }
        }

        /// <summary>
        /// A .NET custom date format string; the default "yyyy/MM/dd" yields a four-digit year and
        /// two-digit month and day. In custom formats "/" stands for the current culture's date
        /// separator, so the same pattern may print dots or dashes under some cultures. The string
        /// is stored without validation; DateTime.ToString decides what it produces when used.
        /// </summary>
        private string _dateFormat = "yyyy/MM/dd";
        public string DateFormat
        {
            get { return _dateFormat; }
            set
            {
                if (_dateFormat != value)
                {
                    _dateFormat = value;
                    RaisePropertyChanged("DateFormat");
                    // DateFormatExample is computed from DateFormat and has no setter, so it is
                    // notified here to refresh its text.
                    RaisePropertyChanged("DateFormatExample");
                }
            }
        }
        /// <summary>
        /// Three computed strings read this value: ShortDateFormatExample, LogDateFormat and
        /// DayMonthFormat. This setter raises all three after its own name.
        /// </summary>
        private string _shortDateFormat = "yyyy/MM/dd";
        public string ShortDateFormat
        {
            get { return _shortDateFormat; }
            set
            {
                if (_shortDateFormat != value)
                {
                    _shortDateFormat = value;
                    RaisePropertyChanged("ShortDateFormat");
                    RaisePropertyChanged("ShortDateFormatExample");
                    RaisePropertyChanged("LogDateFormat");
                    RaisePropertyChanged("DayMonthFormat");
                }
            }
        }
        [JsonIgnore]
        public string DayMonthFormat
        {
            // Returns "dd/MM" only for the three exact patterns "dd/MM/yyyy", "dd.MM.yyyy" and
            // "dd-MM-yyyy". Every other ShortDateFormat gets "MM/dd", including the default
            // "yyyy/MM/dd" and a day-first pattern such as "d/M/yyyy". The match is exact and
            // case-sensitive, so a new day-first option must be added here to produce day-first
            // output.
            get { return (ShortDateFormat == "dd/MM/yyyy" || ShortDateFormat == "dd.MM.yyyy" || ShortDateFormat == "dd-MM-yyyy") ? "dd/MM" : "MM/dd"; }
        }

        /// <summary>
        /// Only the exact default "MMMM dd" is recognised by DateRangeFormatExample. Any other
        /// stored value is previewed in the day-first form, whatever the string itself contains.
        /// </summary>
        private string _dateRangeFormat = "MMMM dd";
        public string DateRangeFormat
        {
            get { return _dateRangeFormat; }
            set
            {
                if (_dateRangeFormat != value)
                {
                    _dateRangeFormat = value;
                    RaisePropertyChanged("DateRangeFormat");
                    RaisePropertyChanged("DateRangeFormatExample");
                }
            }
        }
        [JsonIgnore]
        public string DateFormatExample
        {
            // Formats a fixed sample date with the current DateFormat and wraps it in parentheses.
            // Because the sample is constant, the text changes only when DateFormat changes (or
            // the thread culture does, which raises nothing). That is why only DateFormat's setter
            // notifies it.
            get { return "(" + new DateTime(2018, 1, 20).ToString(DateFormat) + ")"; }
        }
        [JsonIgnore]
        public string ShortDateFormatExample
        {
            // The same preview built from ShortDateFormat. With both formats at their defaults,
            // this and DateFormatExample return identical strings.
            get { return "(" + new DateTime(2018, 1, 20).ToString(ShortDateFormat) + ")"; }
        }
        [JsonIgnore]
        public string DateRangeFormatExample
        {
            get
            {
                // Does not apply DateRangeFormat itself; it picks one of two hard-coded previews.
                // With "MMMM dd" it prints the sample month name, then day 20, then "-27", giving
                // month first and "20-27" after. Any other value prints "(20-" followed by day 27
                // and the month name, so the range comes first. Month names come from the current
                // culture.
                if (DateRangeFormat == "MMMM dd")
                    return "(" + new DateTime(2018, 1, 20).ToString("MMMM dd") + "-27)";
                else
                    return "(20-" + new DateTime(2018, 1, 27).ToString("dd MMMM") + ")";
            }
        }

        /// <summary>
        /// Chooses between two clock styles. 1 selects the 24-hour patterns; any other non-negative
        /// number, including the default 0, selects the 12-hour patterns. Negatives are ignored
        /// without notification.
        /// </summary>
        private int _userTimeFormat;
        public int UserTimeFormat
        {
            get { return _userTimeFormat; }
            set
            {
                if (_userTimeFormat != value && value >= 0)
                {
                    _userTimeFormat = value;
                    RaisePropertyChanged("UserTimeFormat");
                    RaisePropertyChanged("TimeFormat");
                    RaisePropertyChanged("TimeFormatShort");
                    // LogDateFormat concatenates ShortDateFormat and TimeFormat, so it must be
                    // raised from both setters. ShortDateFormat's setter does the same.
                    RaisePropertyChanged("LogDateFormat");
                }
            }
        }
        [JsonIgnore]
        public string TimeFormat
        {
            // With UserTimeFormat 1, a time of 14:05 formats as "14:05". Otherwise "h:mm tt" gives
            // "2:05 PM" under a culture whose designator is PM, and "tt" prints nothing under a
            // culture with no designator.
            get { return UserTimeFormat == 1 ? "HH:mm" : "h:mm tt"; }
        }
        [JsonIgnore]
        public string TimeFormatShort
        {
            // Same choice without the designator, so in 12-hour mode 14:05 and 2:05 both display
            // as "2:05".
            get { return UserTimeFormat == 1 ? "HH:mm" : "h:mm"; }
        }
        [JsonIgnore]
        public string LogDateFormat
        {
            // Joins the two patterns with a single space. With defaults the result is "yyyy/MM/dd
            // h:mm tt"; with UserTimeFormat 1 and ShortDateFormat "dd.MM.yyyy" it is "dd.MM.yyyy
            // HH:mm".
            get { return ShortDateFormat + " " + TimeFormat; }
        }

        /// <summary>
        /// An integer index with no meaning assigned in this class; it starts at 0 and is stored
        /// without range checks, like FileOutputFormatIndex below.
        /// </summary>
        private int _paperSize;
        public int PaperSize
        {
            get { return _paperSize; }
            set
            {
                if (_paperSize != value)
                {
                    _paperSize = value;
                    RaisePropertyChanged("PaperSize");
                }
            }
        }

        private int _fileOutputFormatIndex;
        public int FileOutputFormatIndex
        {
            get { return _fileOutputFormatIndex; }
            set
            {
                if (_fileOutputFormatIndex != value)
                {
                    _fileOutputFormatIndex = value;
                    RaisePropertyChanged("FileOutputFormatIndex");
                }
            }
        }

        /// <summary>
        /// Unlike ProgramVersion, which is read from ProgramConstants each time and never saved,
        /// this one is stored with the settings. After a load it holds whatever was last saved,
        /// which can differ from the running build's constant.
        /// </summary>
        private string _currentProgramVersion = "";
        public string CurrentProgramVersion
        {
            get { return _currentProgramVersion; }
            set
            {
                if (_currentProgramVersion != value)
                {
                    _currentProgramVersion = value;
                    RaisePropertyChanged("CurrentProgramVersion");
                }
            }
        }

        /// <summary>
        /// Defaults to "0.0" rather than empty. The setter accepts any string and applies no
        /// version ordering, so a lower version string replaces a higher one just as readily.
        /// </summary>
        private string _latestAppVersion = "0.0";
        public string LatestAppVersion
        {
            get { return _latestAppVersion; }
            set
            {
                if (_latestAppVersion != value)
                {
                    _latestAppVersion = value;
                    RaisePropertyChanged("LatestAppVersion");
                }
            }
        }

        /// <summary>
        /// Starts at 0 and is stored as given; nothing in this class reads it.
        /// </summary>
        private int _appServerID;
        public int AppServerID
        {
            get { return _appServerID; }
            set
            {
                if (_appServerID != value)
                {
                    _appServerID = value;
                    RaisePropertyChanged("AppServerID");
                }
            }
        }
        /// <summary>
        /// The setter also raises CongregationPINDisplay, because that property is computed from
        /// this value and has no setter of its own.
        /// </summary>
        private string _congregationPIN = "";
        public string CongregationPIN
        {
            get { return _congregationPIN; }
            set
            {
                if (_congregationPIN != value)
                {
                    _congregationPIN = value;
                    RaisePropertyChanged("CongregationPIN");
                    RaisePropertyChanged("CongregationPINDisplay");
                }
            }
        }
        [JsonIgnore]
        public string CongregationPINDisplay
        {
            // Strings of four or fewer characters are returned unchanged. Longer ones get a single
            // dash after the fourth character only, so "12345678" becomes "1234-5678" and
            // "123456789012" becomes "1234-56789012".
            get { return CongregationPIN.Length <= 4 ? CongregationPIN : CongregationPIN.Insert(4, "-"); }
        }
        private bool _seenCongregationPINMessage;
        public bool SeenCongregationPINMessage
        {
            get { return _seenCongregationPINMessage; }
            set
            {
                if (_seenCongregationPINMessage != value)
                {
                    _seenCongregationPINMessage = value;
                    RaisePropertyChanged("SeenCongregationPINMessage");
                }
            }
        }


        /// <summary>
        /// Defaults to ProgramConstants.SCHEDULE_VERSION as it was when the object was built. A
        /// loaded value replaces it, and later reads do not consult the constant again.
        /// </summary>
        private string _meetingVersion = ProgramConstants.SCHEDULE_VERSION;
        public string MeetingVersion
        {
            get { return _meetingVersion; }
            set
            {
                if (_meetingVersion != value)
                {
                    _meetingVersion = value;
                    RaisePropertyChanged("MeetingVersion");
                }
            }
        }
        private bool _seenInformationBoardMessage;
        public bool SeenInformationBoardMessage
        {
            get { return _seenInformationBoardMessage; }
            set
            {
                if (_seenInformationBoardMessage != value)
                {
                    _seenInformationBoardMessage = value;
                    RaisePropertyChanged("SeenInformationBoardMessage");
                }
            }
        }
        /// <summary>
        /// Unlike the other strings in this class, this field has no initializer, so it starts as
        /// null and stays null until assigned or loaded. Readers should allow for null here.
        /// </summary>
        private string _displayMessageText;
        public string DisplayMessageText
        {
            get { return _displayMessageText; }
            set
            {
                if (_displayMessageText != value)
                {
                    _displayMessageText = value;
                    RaisePropertyChanged("DisplayMessageText");
                }
            }
        }

        private bool _feedbackProvided;
        public bool FeedbackProvided
        {
            get { return _feedbackProvided; }
            set
            {
                if (_feedbackProvided != value)
                {
                    _feedbackProvided = value;
                    RaisePropertyChanged("FeedbackProvided");
                }
            }
        }

        private bool _showMeetingDates = true;
        public bool ShowMeetingDates
        {
            get { return _showMeetingDates; }
            set
            {
                if (_showMeetingDates != value)
                {
                    _showMeetingDates = value;
                    RaisePropertyChanged("ShowMeetingDates");
                }
            }
        }

        private string _authenticationKey = "";
        public string AuthenticationKey
        {
            get { return _authenticationKey; }
            set
            {
                if (_authenticationKey != value)
                {
                    _authenticationKey = value;
                    RaisePropertyChanged("AuthenticationKey");
                }
            }
        }
        private string _transferKey = "";
        public string TransferKey
        {
            get { return _transferKey; }
            set
            {
                if (_transferKey != value)
                {
                    _transferKey = value;
                    RaisePropertyChanged("TransferKey");
                }
            }
        }

        private int _sharedPersonID;
        public int SharedPersonID
        {
            get { return _sharedPersonID; }
            set
            {
                if (_sharedPersonID != value)
                {
                    _sharedPersonID = value;
                    RaisePropertyChanged("SharedPersonID");
                }
            }
        }
        private string _verificationToken = "";
        public string VerificationToken
        {
            get { return _verificationToken; }
            set
            {
                if (_verificationToken != value)
                {
                    _verificationToken = value;
                    RaisePropertyChanged("VerificationToken");
                }
            }
        }
        /// <summary>
        /// Starts at default(DateTime), which is DateTime.MinValue. DateTime inequality compares
        /// ticks only, so assigning the same instant with a different Kind raises nothing and the
        /// field keeps its old Kind.
        /// </summary>
        private DateTime _verificationTokenRefreshed;
        public DateTime VerificationTokenRefreshed
        {
            get { return _verificationTokenRefreshed; }
            set
            {
                if (_verificationTokenRefreshed != value)
                {
                    _verificationTokenRefreshed = value;
                    RaisePropertyChanged("VerificationTokenRefreshed");
                }
            }
        }

        /// <summary>
        /// Default 2. The setter also raises SharingServerID and IsNewSharingServer, since both are
        /// computed from this number and have no setters.
        /// </summary>
        private int _sharingServerRegion = 2;
        public int SharingServerRegion
        {
            get { return _sharingServerRegion; }
            set
            {
                if (_sharingServerRegion != value)
                {
                    _sharingServerRegion = value;
                    RaisePropertyChanged("SharingServerRegion");
                    RaisePropertyChanged("SharingServerID");
                    RaisePropertyChanged("IsNewSharingServer");
                }
            }
        }
        /// <summary>
        /// Returns SharingServerRegion unchanged. Without JsonIgnore, Json.NET writes it into the
        /// saved JSON as well, but with no setter it is not read back, so after loading it always
        /// mirrors the region.
        /// </summary>
        public int SharingServerID
        {
            get { return SharingServerRegion; }
        }
        public bool IsNewSharingServer
        {
            // True from 10 upward. The default 2 and anything up to 9 give false, as do negatives;
            // 10 and above give true.
            get { return SharingServerRegion >= 10; }
        }

        private bool _automaticallyRefreshTerritoryDashboard = true;
        public bool AutomaticallyRefreshTerritoryDashboard
        {
            get { return _automaticallyRefreshTerritoryDashboard; }
            set
            {
                if (_automaticallyRefreshTerritoryDashboard != value)
                {
                    _automaticallyRefreshTerritoryDashboard = value;
                    RaisePropertyChanged("AutomaticallyRefreshTerritoryDashboard");
                }
            }
        }
        /// <summary>
        /// IsOpenStreetMaps is computed from this index, so the setter raises both names together.
        /// </summary>
        private int _selectedMapOverlayIndex;
        public int SelectedMapOverlayIndex
        {
            get { return _selectedMapOverlayIndex; }
            set
            {
                if (_selectedMapOverlayIndex != value)
                {
                    _selectedMapOverlayIndex = value;
                    RaisePropertyChanged("SelectedMapOverlayIndex");
                    RaisePropertyChanged("IsOpenStreetMaps");
                }
            }
        }
        public bool IsOpenStreetMaps
        {
            // Only index 3 gives true; the default 0 and every other index give false. If the
            // meaning of the overlay indices changes, this literal must change with it.
            get { return SelectedMapOverlayIndex == 3; }
        }
        private int _selectedGeocodingProviderIndex;
        public int SelectedGeocodingProviderIndex
        {
            get { return _selectedGeocodingProviderIndex; }
            set
            {
                if (_selectedGeocodingProviderIndex != value)
                {
                    _selectedGeocodingProviderIndex = value;
                    RaisePropertyChanged("SelectedGeocodingProviderIndex");
                }
            }
        }

        private bool _showThinkGeoPanZoomControls;
        public bool ShowThinkGeoPanZoomControls
        {
            get { return _showThinkGeoPanZoomControls; }
            set
            {
                if (_showThinkGeoPanZoomControls != value)
                {
                    _showThinkGeoPanZoomControls = value;
                    RaisePropertyChanged("ShowThinkGeoPanZoomControls");
                }
            }
        }

        /// <summary>
        /// Kept as a string with default "190". IsLeftTerritoriesExpanded parses it back to a
        /// number, and this setter raises that property after its own name.
        /// </summary>
        private string _territoriesLeftColumnWidth = "190";
        public string TerritoriesLeftColumnWidth
        {
            get { return _territoriesLeftColumnWidth; }
            set
            {
                if (_territoriesLeftColumnWidth != value)
                {
                    _territoriesLeftColumnWidth = value;
                    RaisePropertyChanged("TerritoriesLeftColumnWidth");
                    RaisePropertyChanged("IsLeftTerritoriesExpanded");
                }
            }
        }
        [JsonIgnore]
        public bool IsLeftTerritoriesExpanded
        {
            get
            {
                // TryParse leaves value at 0 when the text is not a whole number, so "190.5", "*",
                // "Auto" or an empty string all read as not expanded. With the default "190" the
                // result is false, and "351" is the smallest whole width that returns true.
                Int32.TryParse(TerritoriesLeftColumnWidth, out Int32 value);
                return value > 350;
            }
        }

        private string _territoriesRightColumnWidth = "400";
        public string TerritoriesRightColumnWidth
        {
            get { return _territoriesRightColumnWidth; }
            set
            {
                if (_territoriesRightColumnWidth != value)
                {
                    _territoriesRightColumnWidth = value;
                    RaisePropertyChanged("TerritoriesRightColumnWidth");
                    // IsRightTerritoriesExpanded reads this string, so it is notified alongside.
                    RaisePropertyChanged("IsRightTerritoriesExpanded");
                }
            }
        }
        [JsonIgnore]
        public bool IsRightTerritoriesExpanded
        {
            get
            {
                // Same parsing rule with a threshold of 400: the default "400" is not expanded,
                // while "401" is. The right column's default sits exactly on its threshold,
                // whereas the left default is well below 350.
                Int32.TryParse(TerritoriesRightColumnWidth, out Int32 value);
                return value > 400;
            }
        }

        /// <summary>
        /// Paper size, orientation and quality type for the master map all start at 0. This class
        /// only stores these indices and gives them no meaning.
        /// </summary>
        private int _masterMapPaperSize;
        public int MasterMapPaperSize
        {
            get { return _masterMapPaperSize; }
            set
            {
                if (_masterMapPaperSize != value)
                {
                    _masterMapPaperSize = value;
                    RaisePropertyChanged("MasterMapPaperSize");
                }
            }
        }
        private int _masterMapPaperOrientation;
        public int MasterMapPaperOrientation
        {
            get { return _masterMapPaperOrientation; }
            set
            {
                if (_masterMapPaperOrientation != value)
                {
                    _masterMapPaperOrientation = value;
                    RaisePropertyChanged("MasterMapPaperOrientation");
                }
            }
        }
        private int _masterMapQualityType;
        public int MasterMapQualityType
        {
            get { return _masterMapQualityType; }
            set
            {
                if (_masterMapQualityType != value)
                {
                    _masterMapQualityType = value;
                    RaisePropertyChanged("MasterMapQualityType");
                }
            }
        }
        /// <summary>
        /// The master map numbers below are plain integers with no range checks. Defaults: 6 and 4
        /// for the overall and territory boundary thicknesses, 159 for territory boundary opacity,
        /// 24 for font size, 10 for space around the boundary and 1 for map scale. Zero or negative
        /// values are stored as given.
        /// </summary>
        private int _masterMapOverallBoundaryThickness = 6;
        public int MasterMapOverallBoundaryThickness
        {
            get { return _masterMapOverallBoundaryThickness; }
            set
            {
                if (_masterMapOverallBoundaryThickness != value)
                {
                    _masterMapOverallBoundaryThickness = value;
                    RaisePropertyChanged("MasterMapOverallBoundaryThickness");
                }
            }
        }
        private int _masterMapTerritoryBoundaryThickness = 4;
        public int MasterMapTerritoryBoundaryThickness
        {
            get { return _masterMapTerritoryBoundaryThickness; }
            set
            {
                if (_masterMapTerritoryBoundaryThickness != value)
                {
                    _masterMapTerritoryBoundaryThickness = value;
                    RaisePropertyChanged("MasterMapTerritoryBoundaryThickness");
                }
            }
        }
        private int _masterMapTerritoryBoundaryOpacity = 159;
        public int MasterMapTerritoryBoundaryOpacity
        {
            get { return _masterMapTerritoryBoundaryOpacity; }
            set
            {
                if (_masterMapTerritoryBoundaryOpacity != value)
                {
                    _masterMapTerritoryBoundaryOpacity = value;
                    RaisePropertyChanged("MasterMapTerritoryBoundaryOpacity");
                }
            }
        }
        private int _masterMapTerritoryFontSize = 24;
        public int MasterMapTerritoryFontSize
        {
            get { return _masterMapTerritoryFontSize; }
            set
            {
                if (_masterMapTerritoryFontSize != value)
                {
                    _masterMapTerritoryFontSize = value;
                    RaisePropertyChanged("MasterMapTerritoryFontSize");
                }
            }
        }
        private int _masterMapSpaceAroundBoundary = 10;
        public int MasterMapSpaceAroundBoundary
        {
            get { return _masterMapSpaceAroundBoundary; }
            set
            {
                if (_masterMapSpaceAroundBoundary != value)
                {
                    _masterMapSpaceAroundBoundary = value;
                    RaisePropertyChanged("MasterMapSpaceAroundBoundary");
                }
            }
        }
        private int _masterMapMapScale = 1;
        public int MasterMapMapScale
        {
            get { return _masterMapMapScale; }
            set
            {
                if (_masterMapMapScale != value)
                {
                    _masterMapMapScale = value;
                    RaisePropertyChanged("MasterMapMapScale");
                }
            }
        }
        /// <summary>
        /// The save-map-view values default to 51, 2 and 255 for background opacity, boundary
        /// thickness and boundary opacity. Like the master map values, they are stored without
        /// clamping.
        /// </summary>
        private int _saveMapViewBackgroundOpacity = 51;
        public int SaveMapViewBackgroundOpacity
        {
            get { return _saveMapViewBackgroundOpacity; }
            set
            {
                if (_saveMapViewBackgroundOpacity != value)
                {
                    _saveMapViewBackgroundOpacity = value;
                    RaisePropertyChanged("SaveMapViewBackgroundOpacity");
                }
            }
        }
        private int _saveMapViewTerritoryBoundaryThickness = 2;
        public int SaveMapViewTerritoryBoundaryThickness
        {
            get { return _saveMapViewTerritoryBoundaryThickness; }
            set
            {
                if (_saveMapViewTerritoryBoundaryThickness != value)
                {
                    _saveMapViewTerritoryBoundaryThickness = value;
                    RaisePropertyChanged("SaveMapViewTerritoryBoundaryThickness");
                }
            }
        }
        private int _saveMapViewTerritoryBoundaryOpacity = 255;
        public int SaveMapViewTerritoryBoundaryOpacity
        {
            get { return _saveMapViewTerritoryBoundaryOpacity; }
            set
            {
                if (_saveMapViewTerritoryBoundaryOpacity != value)
                {
                    _saveMapViewTerritoryBoundaryOpacity = value;
                    RaisePropertyChanged("SaveMapViewTerritoryBoundaryOpacity");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue until set, so any interval measured from it on a fresh
        /// object, such as BackupReminderWeeks' default of four weeks, has long since elapsed.
        /// </summary>
        private DateTime _lastBackupReminder;
        public DateTime LastBackupReminder
        {
            get { return _lastBackupReminder; }
            set
            {
                if (_lastBackupReminder != value)
                {
                    _lastBackupReminder = value;
                    RaisePropertyChanged("LastBackupReminder");
                }
            }
        }
        /// <summary>
        /// Default 4; an integer count with no lower bound check, so 0 or negative values are
        /// stored as given.
        /// </summary>
        private int _backupReminderWeeks = 4;
        public int BackupReminderWeeks
        {
            get { return _backupReminderWeeks; }
            set
            {
                if (_backupReminderWeeks != value)
                {
                    _backupReminderWeeks = value;
                    RaisePropertyChanged("BackupReminderWeeks");
                }
            }
        }

        private string _senderName = "";
        public string SenderName
        {
            get { return _senderName; }
            set
            {
                if (_senderName != value)
                {
                    _senderName = value;
                    RaisePropertyChanged("SenderName");
                }
            }
        }

        private string _senderEmail = "";
        public string SenderEmail
        {
            get { return _senderEmail; }
            set
            {
                if (_senderEmail != value)
                {
                    _senderEmail = value;
                    RaisePropertyChanged("SenderEmail");
                }
            }
        }

        /// <summary>
        /// Default body template with the bracketed placeholders [NAME], [CONGREGATION], [SCHEDULE]
        /// and [SENDER_NAME]. This class never substitutes them, so edited templates must keep the
        /// exact bracketed spellings for substitution to find them. Breaks use Environment.NewLine,
        /// which on Windows is a carriage return and line feed pair.
        /// </summary>
        private string _emailMessage = "Hi [NAME]," + Environment.NewLine
                + Environment.NewLine
                + "You have a new [CONGREGATION] Congregation Assignment."  + Environment.NewLine
                + Environment.NewLine
                + "Please find the attached [SCHEDULE]" + Environment.NewLine
                + Environment.NewLine
                + "Kind Regards," + Environment.NewLine
                + "[SENDER_NAME]";
        public string EmailMessage
        {
            get { return _emailMessage; }
            set
            {
                if (_emailMessage != value)
                {
                    _emailMessage = value;
                    RaisePropertyChanged("EmailMessage");
                }
            }
        }

        private string _sMTPServer = "";
        public string SMTPServer
        {
            get { return _sMTPServer; }
            set
            {
                if (_sMTPServer != value)
                {
                    _sMTPServer = value;
                    RaisePropertyChanged("SMTPServer");
                }
            }
        }

        private string _sMTPUsername = "";
        public string SMTPUsername
        {
            get { return _sMTPUsername; }
            set
            {
                if (_sMTPUsername != value)
                {
                    _sMTPUsername = value;
                    RaisePropertyChanged("SMTPUsername");
                }
            }
        }

        private string _sMTPPassword = "";
        public string SMTPPassword
        {
            get { return _sMTPPassword; }
            set
            {
                if (_sMTPPassword != value)
                {
                    _sMTPPassword = value;
                    RaisePropertyChanged("SMTPPassword");
                }
            }
        }

        /// <summary>
        /// Defaults to 587, the standard mail submission port. Any int is accepted, including 0 or
        /// values above 65535.
        /// </summary>
        private int _sMTPPort = 587;
        public int SMTPPort
        {
            get { return _sMTPPort; }
            set
            {
                if (_sMTPPort != value)
                {
                    _sMTPPort = value;
                    RaisePropertyChanged("SMTPPort");
                }
            }
        }

        private bool _sendFromGmail = true;
        public bool SendFromGmail
        {
            get { return _sendFromGmail; }
            set
            {
                if (_sendFromGmail != value)
                {
                    _sendFromGmail = value;
                    RaisePropertyChanged("SendFromGmail");
                }
            }
        }

        private bool _sendFromGmailSignedIn;
        public bool SendFromGmailSignedIn
        {
            get { return _sendFromGmailSignedIn; }
            set
            {
                if (_sendFromGmailSignedIn != value)
                {
                    _sendFromGmailSignedIn = value;
                    RaisePropertyChanged("SendFromGmailSignedIn");
                }
            }
        }

        /// <summary>
        /// Holds an EmailResultTypes value, not text. It starts at that enum's zero value and,
        /// having no JsonIgnore, is saved and restored like the other settings.
        /// </summary>
        private EmailResultTypes _sendFromOtherTestingStatusText;
        public EmailResultTypes SendFromOtherTestingStatusText
        {
            get { return _sendFromOtherTestingStatusText; }
            set
            {
                if (_sendFromOtherTestingStatusText != value)
                {
                    _sendFromOtherTestingStatusText = value;
                    RaisePropertyChanged("SendFromOtherTestingStatusText");
                }
            }
        }

        /// <summary>
        /// Default 4 per page; AwaySpeakersPerPage further down defaults to 6. Neither setter
        /// enforces a minimum, so 0 is stored as given.
        /// </summary>
        private int _fieldServiceGroupsPerPage = 4;
        public int FieldServiceGroupsPerPage
        {
            get { return _fieldServiceGroupsPerPage; }
            set
            {
                if (_fieldServiceGroupsPerPage != value)
                {
                    _fieldServiceGroupsPerPage = value;
                    RaisePropertyChanged("FieldServiceGroupsPerPage");
                }
            }
        }

        /// <summary>
        /// Drives the person-list column layout. Besides its own name and DisplayLastNameFirstName,
        /// the setter reassigns both name-column indices.
        /// </summary>
        private int _personListDisplayIndex;
        public int PersonListDisplayIndex
        {
            get { return _personListDisplayIndex; }
            set
            {
                if (_personListDisplayIndex != value)
                {
                    _personListDisplayIndex = value;
                    RaisePropertyChanged("PersonListDisplayIndex");
                    RaisePropertyChanged("DisplayLastNameFirstName");
                    // Index 0 puts last name in column 1 and first name in column 2; any other
                    // value, including negatives, swaps them. Each assignment goes through the
                    // column setters, so their notifications fire only for indices that actually
                    // change, including the NoLeading and DoubleLeading names. If a saved column
                    // index is read after this property during loading, it replaces the values set
                    // here.
                    if (value == 0)
                    {
                        // Between these two assignments both column indices briefly hold the same
                        // number. A handler reacting to the first change sees two columns at one
                        // index until the second assignment runs; the else branch has the same gap
                        // in the other order.
                        PersonsLastNameColumnIndex = 1;
                        PersonsFirstNameColumnIndex = 2;
                    }
                    else
                    {
                        PersonsFirstNameColumnIndex = 1;
                        PersonsLastNameColumnIndex = 2;
                    }
                }
            }
        }
        public bool DisplayLastNameFirstName
        {
            // True only for index 0, the default. Having no setter and no JsonIgnore, it is
            // written to JSON but not read back.
            get { return PersonListDisplayIndex == 0; }
        }

        /// <summary>
        /// The defaults, 1 here and 2 for first name, match the layout that PersonListDisplayIndex
        /// 0 produces. A fresh object is therefore consistent without the index setter ever
        /// running.
        /// </summary>
        private int _personsLastNameColumnIndex = 1;
        public int PersonsLastNameColumnIndex
        {
            get { return _personsLastNameColumnIndex; }
            set
            {
                if (_personsLastNameColumnIndex != value)
                {
                    _personsLastNameColumnIndex = value;
                    RaisePropertyChanged("PersonsLastNameColumnIndex");
                    RaisePropertyChanged("PersonsLastNameColumnIndexNoLeading");
                    RaisePropertyChanged("PersonsLastNameColumnIndexDoubleLeading");
                }
            }
        }
        /// <summary>
        /// Offsets derived from the last-name column: at column 1 NoLeading gives 0 and
        /// DoubleLeading gives 2. They are raised by PersonsLastNameColumnIndex's setter, not
        /// directly by PersonListDisplayIndex.
        /// </summary>
        public int PersonsLastNameColumnIndexNoLeading
        {
            get { return PersonsLastNameColumnIndex - 1; }
        }
        public int PersonsLastNameColumnIndexDoubleLeading
        {
            get { return PersonsLastNameColumnIndex + 1; }
        }
        private int _personsFirstNameColumnIndex = 2;
        public int PersonsFirstNameColumnIndex
        {
            get { return _personsFirstNameColumnIndex; }
            set
            {
                if (_personsFirstNameColumnIndex != value)
                {
                    _personsFirstNameColumnIndex = value;
                    RaisePropertyChanged("PersonsFirstNameColumnIndex");
                    RaisePropertyChanged("PersonsFirstNameColumnIndexNoLeading");
                    RaisePropertyChanged("PersonsFirstNameColumnIndexDoubleLeading");
                }
            }
        }
        /// <summary>
        /// Same offsets for the first-name column: at its default 2 these give 1 and 3. After the
        /// swap (first name at 1) they give 0 and 2.
        /// </summary>
        public int PersonsFirstNameColumnIndexNoLeading
        {
            get { return PersonsFirstNameColumnIndex - 1; }
        }
        public int PersonsFirstNameColumnIndexDoubleLeading
        {
            get { return PersonsFirstNameColumnIndex + 1; }
        }

        /// <summary>
        /// Both the last country and last region codes start empty and are stored exactly as
        /// assigned, with no format check.
        /// </summary>
        private string _lastCountryCode = "";
        public string LastCountryCode
        {
            get { return _lastCountryCode; }
            set
            {
                if (_lastCountryCode != value)
                {
                    _lastCountryCode = value;
                    RaisePropertyChanged("LastCountryCode");
                }
            }
        }

        private string _lastRegionCode = "";
        public string LastRegionCode
        {
            get { return _lastRegionCode; }
            set
            {
                if (_lastRegionCode != value)
                {
                    _lastRegionCode = value;
                    RaisePropertyChanged("LastRegionCode");
                }
            }
        }

        /// <summary>
        /// The two CLM gap settings default to 1 for non-school parts and 3 for school parts. No
        /// unit is defined in this class, and neither setter validates the value.
        /// </summary>
        private int _minimumTimeBetweenCLMNonSchoolParts = 1;
        public int MinimumTimeBetweenCLMNonSchoolParts
        {
            get { return _minimumTimeBetweenCLMNonSchoolParts; }
            set
            {
                if (_minimumTimeBetweenCLMNonSchoolParts != value)
                {
                    _minimumTimeBetweenCLMNonSchoolParts = value;
                    RaisePropertyChanged("MinimumTimeBetweenCLMNonSchoolParts");
                }
            }
        }
        
        private int _minimumTimeBetweenCLMSchoolParts = 3;
        public int MinimumTimeBetweenCLMSchoolParts
        {
            get { return _minimumTimeBetweenCLMSchoolParts; }
            set
            {
                if (_minimumTimeBetweenCLMSchoolParts != value)
                {
                    _minimumTimeBetweenCLMSchoolParts = value;
                    RaisePropertyChanged("MinimumTimeBetweenCLMSchoolParts");
                }
            }
        }
        
        private bool _familyOnSameDayAvoidScheduling = true;
        public bool FamilyOnSameDayAvoidScheduling
        {
            get { return _familyOnSameDayAvoidScheduling; }
            set
            {
                if (_familyOnSameDayAvoidScheduling != value)
                {
                    _familyOnSameDayAvoidScheduling = value;
                    RaisePropertyChanged("FamilyOnSameDayAvoidScheduling");
                }
            }
        }
        
        /// <summary>
        /// No initializer, so it starts at 0; the setter accepts any int, including negatives.
        /// </summary>
        private int _maximumAwaySpeakersPerWeek;
        public int MaximumAwaySpeakersPerWeek
        {
            get { return _maximumAwaySpeakersPerWeek; }
            set
            {
                if (_maximumAwaySpeakersPerWeek != value)
                {
                    _maximumAwaySpeakersPerWeek = value;
                    RaisePropertyChanged("MaximumAwaySpeakersPerWeek");
                }
            }
        }

        private int _awaySpeakersPerPage = 6;
        public int AwaySpeakersPerPage
        {
            get { return _awaySpeakersPerPage; }
            set
            {
                if (_awaySpeakersPerPage != value)
                {
                    _awaySpeakersPerPage = value;
                    RaisePropertyChanged("AwaySpeakersPerPage");
                }
            }
        }

        private bool _scheduleFieldServiceByMonth;
        public bool ScheduleFieldServiceByMonth
        {
            get { return _scheduleFieldServiceByMonth; }
            set
            {
                if (_scheduleFieldServiceByMonth != value)
                {
                    _scheduleFieldServiceByMonth = value;
                    RaisePropertyChanged("ScheduleFieldServiceByMonth");
                }
            }
        }

        /// <summary>
        /// Default 1; like the other minimum-gap settings it carries no unit here and is stored
        /// unvalidated.
        /// </summary>
        private int _minimumTimeBetweenDuties = 1;
        public int MinimumTimeBetweenDuties
        {
            get { return _minimumTimeBetweenDuties; }
            set
            {
                if (_minimumTimeBetweenDuties != value)
                {
                    _minimumTimeBetweenDuties = value;
                    RaisePropertyChanged("MinimumTimeBetweenDuties");
                }
            }
        }

        /// <summary>
        /// LastReportCategory and SelectedNameFormatIndex both start at 0 and accept any int; this
        /// class attaches no meaning to either.
        /// </summary>
        private int _lastReportCategory;
        public int LastReportCategory
        {
            get { return _lastReportCategory; }
            set
            {
                if (_lastReportCategory != value)
                {
                    _lastReportCategory = value;
                    RaisePropertyChanged("LastReportCategory");
                }
            }
        }

        private int _selectedNameFormatIndex;
        public int SelectedNameFormatIndex
        {
            get { return _selectedNameFormatIndex; }
            set
            {
                if (_selectedNameFormatIndex != value)
                {
                    _selectedNameFormatIndex = value;
                    RaisePropertyChanged("SelectedNameFormatIndex");
                }
            }
        }

        /// <summary>
        /// From here the Last... string properties each start empty and each setter raises only its
        /// own name. No other member of this class reads any of them, so changing one updates no
        /// computed property.
        /// </summary>
        private string _lastWeeklyOverview = "";
        public string LastWeeklyOverview
        {
            get { return _lastWeeklyOverview; }
            set
            {
                if (_lastWeeklyOverview != value)
                {
                    _lastWeeklyOverview = value;
                    RaisePropertyChanged("LastWeeklyOverview");
                }
            }
        }

        private string _lastCongregationResponsibilities = "";
        public string LastCongregationResponsibilities
        {
            get { return _lastCongregationResponsibilities; }
            set
            {
                if (_lastCongregationResponsibilities != value)
                {
                    _lastCongregationResponsibilities = value;
                    RaisePropertyChanged("LastCongregationResponsibilities");
                }
            }
        }

        private string _lastCongregationAnnouncements = "";
        public string LastCongregationAnnouncements
        {
            get { return _lastCongregationAnnouncements; }
            set
            {
                if (_lastCongregationAnnouncements != value)
                {
                    _lastCongregationAnnouncements = value;
                    RaisePropertyChanged("LastCongregationAnnouncements");
                }
            }
        }

        private string _lastCongregationEvents = "";
        public string LastCongregationEvents
        {
            get { return _lastCongregationEvents; }
            set
            {
                if (_lastCongregationEvents != value)
                {
                    _lastCongregationEvents = value;
                    RaisePropertyChanged("LastCongregationEvents");
                }
            }
        }

        private string _lastCongregationSummary = "";
        public string LastCongregationSummary
        {
            get { return _lastCongregationSummary; }
            set
            {
                if (_lastCongregationSummary != value)
                {
                    _lastCongregationSummary = value;
                    RaisePropertyChanged("LastCongregationSummary");
                }
            }
        }

        private string _lastAllAssignmentsAndDutiesByPerson = "";
        public string LastAllAssignmentsAndDutiesByPerson
        {
            get { return _lastAllAssignmentsAndDutiesByPerson; }
            set
            {
                if (_lastAllAssignmentsAndDutiesByPerson != value)
                {
                    _lastAllAssignmentsAndDutiesByPerson = value;
                    RaisePropertyChanged("LastAllAssignmentsAndDutiesByPerson");
                }
            }
        }

        private string _lastGroupFieldServiceReportsCollection = "";
        public string LastGroupFieldServiceReportsCollection
        {
            get { return _lastGroupFieldServiceReportsCollection; }
            set
            {
                if (_lastGroupFieldServiceReportsCollection != value)
                {
                    _lastGroupFieldServiceReportsCollection = value;
                    RaisePropertyChanged("LastGroupFieldServiceReportsCollection");
                }
            }
        }

        private string _lastApprovedAssignmentsAndDutiesByPerson = "";
        public string LastApprovedAssignmentsAndDutiesByPerson
        {
            get { return _lastApprovedAssignmentsAndDutiesByPerson; }
            set
            {
                if (_lastApprovedAssignmentsAndDutiesByPerson != value)
                {
                    _lastApprovedAssignmentsAndDutiesByPerson = value;
                    RaisePropertyChanged("LastApprovedAssignmentsAndDutiesByPerson");
                }
            }
        }

        private string _lastPioneers = "";
        public string LastPioneers
        {
            get { return _lastPioneers; }
            set
            {
                if (_lastPioneers != value)
                {
                    _lastPioneers = value;
                    RaisePropertyChanged("LastPioneers");
                }
            }
        }

        private string _lastRegularPioneerHours = "";
        public string LastRegularPioneerHours
        {
            get { return _lastRegularPioneerHours; }
            set
            {
                if (_lastRegularPioneerHours != value)
                {
                    _lastRegularPioneerHours = value;
                    RaisePropertyChanged("LastRegularPioneerHours");
                }
            }
        }

        private string _lastBaptised1Year = "";
        public string LastBaptised1Year
        {
            get { return _lastBaptised1Year; }
            set
            {
                if (_lastBaptised1Year != value)
                {
                    _lastBaptised1Year = value;
                    RaisePropertyChanged("LastBaptised1Year");
                }
            }
        }

        private string _lastTerritoryAssignmentRecords = "";
        public string LastTerritoryAssignmentRecords
        {
            get { return _lastTerritoryAssignmentRecords; }
            set
            {
                if (_lastTerritoryAssignmentRecords != value)
                {
                    _lastTerritoryAssignmentRecords = value;
                    RaisePropertyChanged("LastTerritoryAssignmentRecords");
                }
            }
        }

        private string _lastTerritoriesAssigned = "";
        public string LastTerritoriesAssigned
        {
            get { return _lastTerritoriesAssigned; }
            set
            {
                if (_lastTerritoriesAssigned != value)
                {
                    _lastTerritoriesAssigned = value;
                    RaisePropertyChanged("LastTerritoriesAssigned");
                }
            }
        }

        private string _lastAvailableTerritories = "";
        public string LastAvailableTerritories
        {
            get { return _lastAvailableTerritories; }
            set
            {
                if (_lastAvailableTerritories != value)
                {
                    _lastAvailableTerritories = value;
                    RaisePropertyChanged("LastAvailableTerritories");
                }
            }
        }

        private string _lastTerritoryCoverage = "";
        public string LastTerritoryCoverage
        {
            get { return _lastTerritoryCoverage; }
            set
            {
                if (_lastTerritoryCoverage != value)
                {
                    _lastTerritoryCoverage = value;
                    RaisePropertyChanged("LastTerritoryCoverage");
                }
            }
        }

        private string _lastTerritoryCards = "";
        public string LastTerritoryCards
        {
            get { return _lastTerritoryCards; }
            set
            {
                if (_lastTerritoryCards != value)
                {
                    _lastTerritoryCards = value;
                    RaisePropertyChanged("LastTerritoryCards");
                }
            }
        }

        private string _lastTerritoryAddresses = "";
        public string LastTerritoryAddresses
        {
            get { return _lastTerritoryAddresses; }
            set
            {
                if (_lastTerritoryAddresses != value)
                {
                    _lastTerritoryAddresses = value;
                    RaisePropertyChanged("LastTerritoryAddresses");
                }
            }
        }

        private string _lastLetterWritingMaps = "";
        public string LastLetterWritingMaps
        {
            get { return _lastLetterWritingMaps; }
            set
            {
                if (_lastLetterWritingMaps != value)
                {
                    _lastLetterWritingMaps = value;
                    RaisePropertyChanged("LastLetterWritingMaps");
                }
            }
        }

        private string _lastPhoneWitnessingMaps = "";
        public string LastPhoneWitnessingMaps
        {
            get { return _lastPhoneWitnessingMaps; }
            set
            {
                if (_lastPhoneWitnessingMaps != value)
                {
                    _lastPhoneWitnessingMaps = value;
                    RaisePropertyChanged("LastPhoneWitnessingMaps");
                }
            }
        }

        private string _lastTerritoryNotes = "";
        public string LastTerritoryNotes
        {
            get { return _lastTerritoryNotes; }
            set
            {
                if (_lastTerritoryNotes != value)
                {
                    _lastTerritoryNotes = value;
                    RaisePropertyChanged("LastTerritoryNotes");
                }
            }
        }

        private string _lastAddressNotesFromPublishers = "";
        public string LastAddressNotesFromPublishers
        {
            get { return _lastAddressNotesFromPublishers; }
            set
            {
                if (_lastAddressNotesFromPublishers != value)
                {
                    _lastAddressNotesFromPublishers = value;
                    RaisePropertyChanged("LastAddressNotesFromPublishers");
                }
            }
        }

        private string _lastCampaigns = "";
        public string LastCampaigns
        {
            get { return _lastCampaigns; }
            set
            {
                if (_lastCampaigns != value)
                {
                    _lastCampaigns = value;
                    RaisePropertyChanged("LastCampaigns");
                }
            }
        }

        private string _lastLiteratureRequests = "";
        public string LastLiteratureRequests
        {
            get { return _lastLiteratureRequests; }
            set
            {
                if (_lastLiteratureRequests != value)
                {
                    _lastLiteratureRequests = value;
                    RaisePropertyChanged("LastLiteratureRequests");
                }
            }
        }

        private string _lastLiteratureRequestsRecurring = "";
        public string LastLiteratureRequestsRecurring
        {
            get { return _lastLiteratureRequestsRecurring; }
            set
            {
                if (_lastLiteratureRequestsRecurring != value)
                {
                    _lastLiteratureRequestsRecurring = value;
                    RaisePropertyChanged("LastLiteratureRequestsRecurring");
                }
            }
        }

        private string _lastDutiesPersonList = "";
        public string LastDutiesPersonList
        {
            get { return _lastDutiesPersonList; }
            set
            {
                if (_lastDutiesPersonList != value)
                {
                    _lastDutiesPersonList = value;
                    RaisePropertyChanged("LastDutiesPersonList");
                }
            }
        }

        private string _lastDutiesUsageHistory = "";
        public string LastDutiesUsageHistory
        {
            get { return _lastDutiesUsageHistory; }
            set
            {
                if (_lastDutiesUsageHistory != value)
                {
                    _lastDutiesUsageHistory = value;
                    RaisePropertyChanged("LastDutiesUsageHistory");
                }
            }
        }

        private string _lastWeekendAssignmentsPersonList = "";
        public string LastWeekendAssignmentsPersonList
        {
            get { return _lastWeekendAssignmentsPersonList; }
            set
            {
                if (_lastWeekendAssignmentsPersonList != value)
                {
                    _lastWeekendAssignmentsPersonList = value;
                    RaisePropertyChanged("LastWeekendAssignmentsPersonList");
                }
            }
        }

        private string _lastFieldServiceAssignmentsPersonList = "";
        public string LastFieldServiceAssignmentsPersonList
        {
            get { return _lastFieldServiceAssignmentsPersonList; }
            set
            {
                if (_lastFieldServiceAssignmentsPersonList != value)
                {
                    _lastFieldServiceAssignmentsPersonList = value;
                    RaisePropertyChanged("LastFieldServiceAssignmentsPersonList");
                }
            }
        }

        private string _lastAppPersons = "";
        public string LastAppPersons
        {
            get { return _lastAppPersons; }
            set
            {
                if (_lastAppPersons != value)
                {
                    _lastAppPersons = value;
                    RaisePropertyChanged("LastAppPersons");
                }
            }
        }

        private string _lastLifeAndMinistrySchedule = "";
        public string LastLifeAndMinistrySchedule
        {
            get { return _lastLifeAndMinistrySchedule; }
            set
            {
                if (_lastLifeAndMinistrySchedule != value)
                {
                    _lastLifeAndMinistrySchedule = value;
                    RaisePropertyChanged("LastLifeAndMinistrySchedule");
                }
            }
        }

        private string _lastChairmanOutline = "";
        public string LastChairmanOutline
        {
            get { return _lastChairmanOutline; }
            set
            {
                if (_lastChairmanOutline != value)
                {
                    _lastChairmanOutline = value;
                    RaisePropertyChanged("LastChairmanOutline");
                }
            }
        }

        private string _lastSchoolWorksheets = "";
        public string LastSchoolWorksheets
        {
            get { return _lastSchoolWorksheets; }
            set
            {
                if (_lastSchoolWorksheets != value)
                {
                    _lastSchoolWorksheets = value;
                    RaisePropertyChanged("LastSchoolWorksheets");
                }
            }
        }

        private string _lastCongregationResponsibilitiesByPerson = "";
        public string LastCongregationResponsibilitiesByPerson
        {
            get { return _lastCongregationResponsibilitiesByPerson; }
            set
            {
                if (_lastCongregationResponsibilitiesByPerson != value)
                {
                    _lastCongregationResponsibilitiesByPerson = value;
                    RaisePropertyChanged("LastCongregationResponsibilitiesByPerson");
                }
            }
        }

        private string _lastUserAccess = "";
        public string LastUserAccess
        {
            get { return _lastUserAccess; }
            set
            {
                if (_lastUserAccess != value)
                {
                    _lastUserAccess = value;
                    RaisePropertyChanged("LastUserAccess");
                }
            }
        }

        private string _lastApprovedCLMAssignmentsByPerson = "";
        public string LastApprovedCLMAssignmentsByPerson
        {
            get { return _lastApprovedCLMAssignmentsByPerson; }
            set
            {
                if (_lastApprovedCLMAssignmentsByPerson != value)
                {
                    _lastApprovedCLMAssignmentsByPerson = value;
                    RaisePropertyChanged("LastApprovedCLMAssignmentsByPerson");
                }
            }
        }

        private string _lastSchoolUsageHistory = "";
        public string LastSchoolUsageHistory
        {
            get { return _lastSchoolUsageHistory; }
            set
            {
                if (_lastSchoolUsageHistory != value)
                {
                    _lastSchoolUsageHistory = value;
                    RaisePropertyChanged("LastSchoolUsageHistory");
                }
            }
        }
        
        private string _lastNonSchoolUsageHistory = "";
        public string LastNonSchoolUsageHistory
        {
            get { return _lastNonSchoolUsageHistory; }
            set
            {
                if (_lastNonSchoolUsageHistory != value)
                {
                    _lastNonSchoolUsageHistory = value;
                    RaisePropertyChanged("LastNonSchoolUsageHistory");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other Last... strings: empty default, ordinal change check, one
        /// notification, stored with the settings.
        /// </summary>
        private string _lastLocalNeeds = "";
        public string LastLocalNeeds
        {
            get { return _lastLocalNeeds; }
            set
            {
                if (_lastLocalNeeds != value)
                {
                    _lastLocalNeeds = value;
                    RaisePropertyChanged("LastLocalNeeds");
                }
            }
        }

        private string _lastAssignmentSlips = "";
        public string LastAssignmentSlips
        {
            get { return _lastAssignmentSlips; }
            set
            {
                if (_lastAssignmentSlips != value)
                {
                    _lastAssignmentSlips = value;
                    RaisePropertyChanged("LastAssignmentSlips");
                }
            }
        }

        private string _lastPublicTalkSchedule = "";
        public string LastPublicTalkSchedule
        {
            get { return _lastPublicTalkSchedule; }
            set
            {
                if (_lastPublicTalkSchedule != value)
                {
                    _lastPublicTalkSchedule = value;
                    RaisePropertyChanged("LastPublicTalkSchedule");
                }
            }
        }

        private string _lastAwayPublicTalkSchedule = "";
        public string LastAwayPublicTalkSchedule
        {
            get { return _lastAwayPublicTalkSchedule; }
            set
            {
                if (_lastAwayPublicTalkSchedule != value)
                {
                    _lastAwayPublicTalkSchedule = value;
                    RaisePropertyChanged("LastAwayPublicTalkSchedule");
                }
            }
        }

        private string _lastPublicTalkAssignments = "";
        public string LastPublicTalkAssignments
        {
            get { return _lastPublicTalkAssignments; }
            set
            {
                if (_lastPublicTalkAssignments != value)
                {
                    _lastPublicTalkAssignments = value;
                    RaisePropertyChanged("LastPublicTalkAssignments");
                }
            }
        }

        private string _lastAwayPublicTalksList = "";
        public string LastAwayPublicTalksList
        {
            get { return _lastAwayPublicTalksList; }
            set
            {
                if (_lastAwayPublicTalksList != value)
                {
                    _lastAwayPublicTalksList = value;
                    RaisePropertyChanged("LastAwayPublicTalksList");
                }
            }
        }

        private string _lastPublicSpeakersList = "";
        public string LastPublicSpeakersList
        {
            get { return _lastPublicSpeakersList; }
            set
            {
                if (_lastPublicSpeakersList != value)
                {
                    _lastPublicSpeakersList = value;
                    RaisePropertyChanged("LastPublicSpeakersList");
                }
            }
        }

        private string _lastPublicSpeakersAvailability = "";
        public string LastPublicSpeakersAvailability
        {
            get { return _lastPublicSpeakersAvailability; }
            set
            {
                if (_lastPublicSpeakersAvailability != value)
                {
                    _lastPublicSpeakersAvailability = value;
                    RaisePropertyChanged("LastPublicSpeakersAvailability");
                }
            }
        }

        private string _lastUpcomingPublicSpeakers = "";
        public string LastUpcomingPublicSpeakers
        {
            get { return _lastUpcomingPublicSpeakers; }
            set
            {
                if (_lastUpcomingPublicSpeakers != value)
                {
                    _lastUpcomingPublicSpeakers = value;
                    RaisePropertyChanged("LastUpcomingPublicSpeakers");
                }
            }
        }

        private string _lastVisitingSpeakerInvitations = "";
        public string LastVisitingSpeakerInvitations
        {
            get { return _lastVisitingSpeakerInvitations; }
            set
            {
                if (_lastVisitingSpeakerInvitations != value)
                {
                    _lastVisitingSpeakerInvitations = value;
                    RaisePropertyChanged("LastVisitingSpeakerInvitations");
                }
            }
        }

        private string _lastPublicTalkHistory = "";
        public string LastPublicTalkHistory
        {
            get { return _lastPublicTalkHistory; }
            set
            {
                if (_lastPublicTalkHistory != value)
                {
                    _lastPublicTalkHistory = value;
                    RaisePropertyChanged("LastPublicTalkHistory");
                }
            }
        }

        private string _lastPublicTalkHistoryByPerson = "";
        public string LastPublicTalkHistoryByPerson
        {
            get { return _lastPublicTalkHistoryByPerson; }
            set
            {
                if (_lastPublicTalkHistoryByPerson != value)
                {
                    _lastPublicTalkHistoryByPerson = value;
                    RaisePropertyChanged("LastPublicTalkHistoryByPerson");
                }
            }
        }

        private string _lastPublicSpeakersExchangeSummary = "";
        public string LastPublicSpeakersExchangeSummary
        {
            get { return _lastPublicSpeakersExchangeSummary; }
            set
            {
                if (_lastPublicSpeakersExchangeSummary != value)
                {
                    _lastPublicSpeakersExchangeSummary = value;
                    RaisePropertyChanged("LastPublicSpeakersExchangeSummary");
                }
            }
        }

        private string _lastPublicSpeakersExchangeHistory = "";
        public string LastPublicSpeakersExchangeHistory
        {
            get { return _lastPublicSpeakersExchangeHistory; }
            set
            {
                if (_lastPublicSpeakersExchangeHistory != value)
                {
                    _lastPublicSpeakersExchangeHistory = value;
                    RaisePropertyChanged("LastPublicSpeakersExchangeHistory");
                }
            }
        }

        private string _lastPublicTalkOutlineAvailability = "";
        public string LastPublicTalkOutlineAvailability
        {
            get { return _lastPublicTalkOutlineAvailability; }
            set
            {
                if (_lastPublicTalkOutlineAvailability != value)
                {
                    _lastPublicTalkOutlineAvailability = value;
                    RaisePropertyChanged("LastPublicTalkOutlineAvailability");
                }
            }
        }

        private string _lastDutiesSchedule = "";
        public string LastDutiesSchedule
        {
            get { return _lastDutiesSchedule; }
            set
            {
                if (_lastDutiesSchedule != value)
                {
                    _lastDutiesSchedule = value;
                    RaisePropertyChanged("LastDutiesSchedule");
                }
            }
        }

        private string _lastCleaningSchedule = "";
        public string LastCleaningSchedule
        {
            get { return _lastCleaningSchedule; }
            set
            {
                if (_lastCleaningSchedule != value)
                {
                    _lastCleaningSchedule = value;
                    RaisePropertyChanged("LastCleaningSchedule");
                }
            }
        }

        private string _lastGardenCareSchedule = "";
        public string LastGardenCareSchedule
        {
            get { return _lastGardenCareSchedule; }
            set
            {
                if (_lastGardenCareSchedule != value)
                {
                    _lastGardenCareSchedule = value;
                    RaisePropertyChanged("LastGardenCareSchedule");
                }
            }
        }

        private string _lastMaintenanceCalendar = "";
        public string LastMaintenanceCalendar
        {
            get { return _lastMaintenanceCalendar; }
            set
            {
                if (_lastMaintenanceCalendar != value)
                {
                    _lastMaintenanceCalendar = value;
                    RaisePropertyChanged("LastMaintenanceCalendar");
                }
            }
        }

        private string _lastMaintenanceScheduleYearly = "";
        public string LastMaintenanceScheduleYearly
        {
            get { return _lastMaintenanceScheduleYearly; }
            set
            {
                if (_lastMaintenanceScheduleYearly != value)
                {
                    _lastMaintenanceScheduleYearly = value;
                    RaisePropertyChanged("LastMaintenanceScheduleYearly");
                }
            }
        }

        private string _lastMaintenanceScheduleMonthly = "";
        public string LastMaintenanceScheduleMonthly
        {
            get { return _lastMaintenanceScheduleMonthly; }
            set
            {
                if (_lastMaintenanceScheduleMonthly != value)
                {
                    _lastMaintenanceScheduleMonthly = value;
                    RaisePropertyChanged("LastMaintenanceScheduleMonthly");
                }
            }
        }

        private string _lastMaintenanceDutiesByPerson = "";
        public string LastMaintenanceDutiesByPerson
        {
            get { return _lastMaintenanceDutiesByPerson; }
            set
            {
                if (_lastMaintenanceDutiesByPerson != value)
                {
                    _lastMaintenanceDutiesByPerson = value;
                    RaisePropertyChanged("LastMaintenanceDutiesByPerson");
                }
            }
        }

        private string _lastFieldServiceGroups = "";
        public string LastFieldServiceGroups
        {
            get { return _lastFieldServiceGroups; }
            set
            {
                if (_lastFieldServiceGroups != value)
                {
                    _lastFieldServiceGroups = value;
                    RaisePropertyChanged("LastFieldServiceGroups");
                }
            }
        }

        private string _lastOtherGroups = "";
        public string LastOtherGroups
        {
            get { return _lastOtherGroups; }
            set
            {
                if (_lastOtherGroups != value)
                {
                    _lastOtherGroups = value;
                    RaisePropertyChanged("LastOtherGroups");
                }
            }
        }

        private string _lastPersonList = "";
        public string LastPersonList
        {
            get { return _lastPersonList; }
            set
            {
                if (_lastPersonList != value)
                {
                    _lastPersonList = value;
                    RaisePropertyChanged("LastPersonList");
                }
            }
        }

        private string _lastPersonContactInformation = "";
        public string LastPersonContactInformation
        {
            get { return _lastPersonContactInformation; }
            set
            {
                if (_lastPersonContactInformation != value)
                {
                    _lastPersonContactInformation = value;
                    RaisePropertyChanged("LastPersonContactInformation");
                }
            }
        }

        private string _lastPersonDetailedInformation = "";
        public string LastPersonDetailedInformation
        {
            get { return _lastPersonDetailedInformation; }
            set
            {
                if (_lastPersonDetailedInformation != value)
                {
                    _lastPersonDetailedInformation = value;
                    RaisePropertyChanged("LastPersonDetailedInformation");
                }
            }
        }

        private string _lastPersonInformationCheck = "";
        public string LastPersonInformationCheck
        {
            get { return _lastPersonInformationCheck; }
            set
            {
                if (_lastPersonInformationCheck != value)
                {
                    _lastPersonInformationCheck = value;
                    RaisePropertyChanged("LastPersonInformationCheck");
                }
            }
        }

        private string _lastPersonsMissingInformation = "";
        public string LastPersonsMissingInformation
        {
            get { return _lastPersonsMissingInformation; }
            set
            {
                if (_lastPersonsMissingInformation != value)
                {
                    _lastPersonsMissingInformation = value;
                    RaisePropertyChanged("LastPersonsMissingInformation");
                }
            }
        }

        private string _lastPersonsSpiritualSummary = "";
        public string LastPersonsSpiritualSummary
        {
            get { return _lastPersonsSpiritualSummary; }
            set
            {
                if (_lastPersonsSpiritualSummary != value)
                {
                    _lastPersonsSpiritualSummary = value;
                    RaisePropertyChanged("LastPersonsSpiritualSummary");
                }
            }
        }

        private string _lastEmergencyContactList = "";
        public string LastEmergencyContactList
        {
            get { return _lastEmergencyContactList; }
            set
            {
                if (_lastEmergencyContactList != value)
                {
                    _lastEmergencyContactList = value;
                    RaisePropertyChanged("LastEmergencyContactList");
                }
            }
        }

        private string _lastEmergencyContactListCondensed = "";
        public string LastEmergencyContactListCondensed
        {
            get { return _lastEmergencyContactListCondensed; }
            set
            {
                if (_lastEmergencyContactListCondensed != value)
                {
                    _lastEmergencyContactListCondensed = value;
                    RaisePropertyChanged("LastEmergencyContactListCondensed");
                }
            }
        }

        private string _lastPersonAwayPeriods = "";
        public string LastPersonAwayPeriods
        {
            get { return _lastPersonAwayPeriods; }
            set
            {
                if (_lastPersonAwayPeriods != value)
                {
                    _lastPersonAwayPeriods = value;
                    RaisePropertyChanged("LastPersonAwayPeriods");
                }
            }
        }

        private string _lastLastVisited = "";
        public string LastLastVisited
        {
            get { return _lastLastVisited; }
            set
            {
                if (_lastLastVisited != value)
                {
                    _lastLastVisited = value;
                    RaisePropertyChanged("LastLastVisited");
                }
            }
        }

        private string _lastPersonsWithPrintedPublications = "";
        public string LastPersonsWithPrintedPublications
        {
            get { return _lastPersonsWithPrintedPublications; }
            set
            {
                if (_lastPersonsWithPrintedPublications != value)
                {
                    _lastPersonsWithPrintedPublications = value;
                    RaisePropertyChanged("LastPersonsWithPrintedPublications");
                }
            }
        }

        private string _lastPersonsWithKingdomHallKey = "";
        public string LastPersonsWithKingdomHallKey
        {
            get { return _lastPersonsWithKingdomHallKey; }
            set
            {
                if (_lastPersonsWithKingdomHallKey != value)
                {
                    _lastPersonsWithKingdomHallKey = value;
                    RaisePropertyChanged("LastPersonsWithKingdomHallKey");
                }
            }
        }

        /// <summary>
        /// Names with S10 and S21 are used as they stand; like their neighbours they are plain
        /// strings with no computed dependants.
        /// </summary>
        private string _lastS10CongregationAnalysisReport = "";
        public string LastS10CongregationAnalysisReport
        {
            get { return _lastS10CongregationAnalysisReport; }
            set
            {
                if (_lastS10CongregationAnalysisReport != value)
                {
                    _lastS10CongregationAnalysisReport = value;
                    RaisePropertyChanged("LastS10CongregationAnalysisReport");
                }
            }
        }

        private string _lastS21PublisherCards = "";
        public string LastS21PublisherCards
        {
            get { return _lastS21PublisherCards; }
            set
            {
                if (_lastS21PublisherCards != value)
                {
                    _lastS21PublisherCards = value;
                    RaisePropertyChanged("LastS21PublisherCards");
                }
            }
        }

        private string _lastS21PublisherCardsForCO = "";
        public string LastS21PublisherCardsForCO
        {
            get { return _lastS21PublisherCardsForCO; }
            set
            {
                if (_lastS21PublisherCardsForCO != value)
                {
                    _lastS21PublisherCardsForCO = value;
                    RaisePropertyChanged("LastS21PublisherCardsForCO");
                }
            }
        }

        private string _lastCongregationFieldServiceSummary = "";
        public string LastCongregationFieldServiceSummary
        {
            get { return _lastCongregationFieldServiceSummary; }
            set
            {
                if (_lastCongregationFieldServiceSummary != value)
                {
                    _lastCongregationFieldServiceSummary = value;
                    RaisePropertyChanged("LastCongregationFieldServiceSummary");
                }
            }
        }

        private string _lastCongregationFieldServiceTotals = "";
        public string LastCongregationFieldServiceTotals
        {
            get { return _lastCongregationFieldServiceTotals; }
            set
            {
                if (_lastCongregationFieldServiceTotals != value)
                {
                    _lastCongregationFieldServiceTotals = value;
                    RaisePropertyChanged("LastCongregationFieldServiceTotals");
                }
            }
        }

        private string _lastGroupFieldServiceSummary = "";
        public string LastGroupFieldServiceSummary
        {
            get { return _lastGroupFieldServiceSummary; }
            set
            {
                if (_lastGroupFieldServiceSummary != value)
                {
                    _lastGroupFieldServiceSummary = value;
                    RaisePropertyChanged("LastGroupFieldServiceSummary");
                }
            }
        }

        private string _lastPublishersFieldServiceSummary = "";
        public string LastPublishersFieldServiceSummary
        {
            get { return _lastPublishersFieldServiceSummary; }
            set
            {
                if (_lastPublishersFieldServiceSummary != value)
                {
                    _lastPublishersFieldServiceSummary = value;
                    RaisePropertyChanged("LastPublishersFieldServiceSummary");
                }
            }
        }

        private string _lastPublishersFieldServiceDetailed = "";
        public string LastPublishersFieldServiceDetailed
        {
            get { return _lastPublishersFieldServiceDetailed; }
            set
            {
                if (_lastPublishersFieldServiceDetailed != value)
                {
                    _lastPublishersFieldServiceDetailed = value;
                    RaisePropertyChanged("LastPublishersFieldServiceDetailed");
                }
            }
        }

        private string _lastPublisherJWOrgSummary = "";
        public string LastPublisherJWOrgSummary
        {
            get { return _lastPublisherJWOrgSummary; }
            set
            {
                if (_lastPublisherJWOrgSummary != value)
                {
                    _lastPublisherJWOrgSummary = value;
                    RaisePropertyChanged("LastPublisherJWOrgSummary");
                }
            }
        }

        private string _lastMissingReports = "";
        public string LastMissingReports
        {
            get { return _lastMissingReports; }
            set
            {
                if (_lastMissingReports != value)
                {
                    _lastMissingReports = value;
                    RaisePropertyChanged("LastMissingReports");
                }
            }
        }

        private string _lastMissingAndZeroHourReportsHistory = "";
        public string LastMissingAndZeroHourReportsHistory
        {
            get { return _lastMissingAndZeroHourReportsHistory; }
            set
            {
                if (_lastMissingAndZeroHourReportsHistory != value)
                {
                    _lastMissingAndZeroHourReportsHistory = value;
                    RaisePropertyChanged("LastMissingAndZeroHourReportsHistory");
                }
            }
        }

        private string _lastFieldServiceSchedule = "";
        public string LastFieldServiceSchedule
        {
            get { return _lastFieldServiceSchedule; }
            set
            {
                if (_lastFieldServiceSchedule != value)
                {
                    _lastFieldServiceSchedule = value;
                    RaisePropertyChanged("LastFieldServiceSchedule");
                }
            }
        }

        private string _lastPublicWitnessingSchedule = "";
        public string LastPublicWitnessingSchedule
        {
            get { return _lastPublicWitnessingSchedule; }
            set
            {
                if (_lastPublicWitnessingSchedule != value)
                {
                    _lastPublicWitnessingSchedule = value;
                    RaisePropertyChanged("LastPublicWitnessingSchedule");
                }
            }
        }

        private string _lastPublicWitnessingLocationsUtilization = "";
        public string LastPublicWitnessingLocationsUtilization
        {
            get { return _lastPublicWitnessingLocationsUtilization; }
            set
            {
                if (_lastPublicWitnessingLocationsUtilization != value)
                {
                    _lastPublicWitnessingLocationsUtilization = value;
                    RaisePropertyChanged("LastPublicWitnessingLocationsUtilization");
                }
            }
        }

        private string _lastPublicWitnessingPublishersReservations = "";
        public string LastPublicWitnessingPublishersReservations
        {
            get { return _lastPublicWitnessingPublishersReservations; }
            set
            {
                if (_lastPublicWitnessingPublishersReservations != value)
                {
                    _lastPublicWitnessingPublishersReservations = value;
                    RaisePropertyChanged("LastPublicWitnessingPublishersReservations");
                }
            }
        }

        /// <summary>
        /// The CO-related Last... strings that follow are independent of UpcomingCOVisitDate and
        /// the CO visit checkboxes; setting one raises nothing for the others.
        /// </summary>
        private string _lastCircuitOverseerReport = "";
        public string LastCircuitOverseerReport
        {
            get { return _lastCircuitOverseerReport; }
            set
            {
                if (_lastCircuitOverseerReport != value)
                {
                    _lastCircuitOverseerReport = value;
                    RaisePropertyChanged("LastCircuitOverseerReport");
                }
            }
        }

        private string _lastCOVisitSchedule = "";
        public string LastCOVisitSchedule
        {
            get { return _lastCOVisitSchedule; }
            set
            {
                if (_lastCOVisitSchedule != value)
                {
                    _lastCOVisitSchedule = value;
                    RaisePropertyChanged("LastCOVisitSchedule");
                }
            }
        }

        private string _lastCODetailsHostShepherdingMeals = "";
        public string LastCODetailsHostShepherdingMeals
        {
            get { return _lastCODetailsHostShepherdingMeals; }
            set
            {
                if (_lastCODetailsHostShepherdingMeals != value)
                {
                    _lastCODetailsHostShepherdingMeals = value;
                    RaisePropertyChanged("LastCODetailsHostShepherdingMeals");
                }
            }
        }

        private string _lastCOListScheduledFieldMinistry = "";
        public string LastCOListScheduledFieldMinistry
        {
            get { return _lastCOListScheduledFieldMinistry; }
            set
            {
                if (_lastCOListScheduledFieldMinistry != value)
                {
                    _lastCOListScheduledFieldMinistry = value;
                    RaisePropertyChanged("LastCOListScheduledFieldMinistry");
                }
            }
        }

        /// <summary>
        /// Both ShowMissing flags default to true, so a settings file lacking these keys enables
        /// them.
        /// </summary>
        private bool _showMissingReports = true;
        public bool ShowMissingReports
        {
            get { return _showMissingReports; }
            set
            {
                if (_showMissingReports != value)
                {
                    _showMissingReports = value;
                    RaisePropertyChanged("ShowMissingReports");
                }
            }
        }

        private bool _showMissingGroupOverseersAndAssistants = true;
        public bool ShowMissingGroupOverseersAndAssistants
        {
            get { return _showMissingGroupOverseersAndAssistants; }
            set
            {
                if (_showMissingGroupOverseersAndAssistants != value)
                {
                    _showMissingGroupOverseersAndAssistants = value;
                    RaisePropertyChanged("ShowMissingGroupOverseersAndAssistants");
                }
            }
        }

        /// <summary>
        /// The NotScheduledPeriod integers default to 3, 6, 4, 2, 8 and 8 in declaration order. No
        /// unit is given here, and none of the setters validates range.
        /// </summary>
        private int _lifeAndMinistryMeetingNotScheduledPeriod = 3;
        public int LifeAndMinistryMeetingNotScheduledPeriod
        {
            get { return _lifeAndMinistryMeetingNotScheduledPeriod; }
            set
            {
                if (_lifeAndMinistryMeetingNotScheduledPeriod != value)
                {
                    _lifeAndMinistryMeetingNotScheduledPeriod = value;
                    RaisePropertyChanged("LifeAndMinistryMeetingNotScheduledPeriod");
                }
            }
        }

        private int _publicTalksNotScheduledPeriod = 6;
        public int PublicTalksNotScheduledPeriod
        {
            get { return _publicTalksNotScheduledPeriod; }
            set
            {
                if (_publicTalksNotScheduledPeriod != value)
                {
                    _publicTalksNotScheduledPeriod = value;
                    RaisePropertyChanged("PublicTalksNotScheduledPeriod");
                }
            }
        }

        private int _fieldServiceNotScheduledPeriod = 4;
        public int FieldServiceNotScheduledPeriod
        {
            get { return _fieldServiceNotScheduledPeriod; }
            set
            {
                if (_fieldServiceNotScheduledPeriod != value)
                {
                    _fieldServiceNotScheduledPeriod = value;
                    RaisePropertyChanged("FieldServiceNotScheduledPeriod");
                }
            }
        }

        private int _sharedPersonsNotRecentlyConnectedPeriod = 2;
        public int SharedPersonsNotRecentlyConnectedPeriod
        {
            get { return _sharedPersonsNotRecentlyConnectedPeriod; }
            set
            {
                if (_sharedPersonsNotRecentlyConnectedPeriod != value)
                {
                    _sharedPersonsNotRecentlyConnectedPeriod = value;
                    RaisePropertyChanged("SharedPersonsNotRecentlyConnectedPeriod");
                }
            }
        }

        private int _weekendAssignmentsNotScheduledPeriod = 8;
        public int WeekendAssignmentsNotScheduledPeriod
        {
            get { return _weekendAssignmentsNotScheduledPeriod; }
            set
            {
                if (_weekendAssignmentsNotScheduledPeriod != value)
                {
                    _weekendAssignmentsNotScheduledPeriod = value;
                    RaisePropertyChanged("WeekendAssignmentsNotScheduledPeriod");
                }
            }
        }

        private int _dutiesNotScheduledPeriod = 8;
        public int DutiesNotScheduledPeriod
        {
            get { return _dutiesNotScheduledPeriod; }
            set
            {
                if (_dutiesNotScheduledPeriod != value)
                {
                    _dutiesNotScheduledPeriod = value;
                    RaisePropertyChanged("DutiesNotScheduledPeriod");
                }
            }
        }

        /// <summary>
        /// The MissingPersonInformationFields flags each default to true, apart from the Family
        /// flag further down. Each setter raises only its own name.
        /// </summary>
        private bool _missingPersonInformationFieldsFirstName = true;
        public bool MissingPersonInformationFieldsFirstName
        {
            get { return _missingPersonInformationFieldsFirstName; }
            set
            {
                if (_missingPersonInformationFieldsFirstName != value)
                {
                    _missingPersonInformationFieldsFirstName = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsFirstName");
                }
            }
        }

        private bool _missingPersonInformationFieldsLastName = true;
        public bool MissingPersonInformationFieldsLastName
        {
            get { return _missingPersonInformationFieldsLastName; }
            set
            {
                if (_missingPersonInformationFieldsLastName != value)
                {
                    _missingPersonInformationFieldsLastName = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsLastName");
                }
            }
        }

        private bool _missingPersonInformationFieldsPhone = true;
        public bool MissingPersonInformationFieldsPhone
        {
            get { return _missingPersonInformationFieldsPhone; }
            set
            {
                if (_missingPersonInformationFieldsPhone != value)
                {
                    _missingPersonInformationFieldsPhone = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsPhone");
                }
            }
        }

        private bool _missingPersonInformationFieldsAddress = true;
        public bool MissingPersonInformationFieldsAddress
        {
            get { return _missingPersonInformationFieldsAddress; }
            set
            {
                if (_missingPersonInformationFieldsAddress != value)
                {
                    _missingPersonInformationFieldsAddress = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsAddress");
                }
            }
        }

        private bool _missingPersonInformationFieldsEmail = true;
        public bool MissingPersonInformationFieldsEmail
        {
            get { return _missingPersonInformationFieldsEmail; }
            set
            {
                if (_missingPersonInformationFieldsEmail != value)
                {
                    _missingPersonInformationFieldsEmail = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsEmail");
                }
            }
        }

        private bool _missingPersonInformationFieldsDateOfBirth = true;
        public bool MissingPersonInformationFieldsDateOfBirth
        {
            get { return _missingPersonInformationFieldsDateOfBirth; }
            set
            {
                if (_missingPersonInformationFieldsDateOfBirth != value)
                {
                    _missingPersonInformationFieldsDateOfBirth = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsDateOfBirth");
                }
            }
        }
        /// <summary>
        /// The only MissingPersonInformationFields flag without an initializer, so it starts false
        /// while the others start true.
        /// </summary>
        private bool _missingPersonInformationFieldsFamily;
        public bool MissingPersonInformationFieldsFamily
        {
            get { return _missingPersonInformationFieldsFamily; }
            set
            {
                if (_missingPersonInformationFieldsFamily != value)
                {
                    _missingPersonInformationFieldsFamily = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsFamily");
                }
            }
        }

        private bool _missingPersonInformationFieldsDateImmersed = true;
        public bool MissingPersonInformationFieldsDateImmersed
        {
            get { return _missingPersonInformationFieldsDateImmersed; }
            set
            {
                if (_missingPersonInformationFieldsDateImmersed != value)
                {
                    _missingPersonInformationFieldsDateImmersed = value;
                    RaisePropertyChanged("MissingPersonInformationFieldsDateImmersed");
                }
            }
        }

        private bool _emergencyContactsMissingContactDetails = true;
        public bool EmergencyContactsMissingContactDetails
        {
            get { return _emergencyContactsMissingContactDetails; }
            set
            {
                if (_emergencyContactsMissingContactDetails != value)
                {
                    _emergencyContactsMissingContactDetails = value;
                    RaisePropertyChanged("EmergencyContactsMissingContactDetails");
                }
            }
        }

        private bool _lifeAndMinistryMeetingNotScheduledCBSReader = true;
        public bool LifeAndMinistryMeetingNotScheduledCBSReader
        {
            get { return _lifeAndMinistryMeetingNotScheduledCBSReader; }
            set
            {
                if (_lifeAndMinistryMeetingNotScheduledCBSReader != value)
                {
                    _lifeAndMinistryMeetingNotScheduledCBSReader = value;
                    RaisePropertyChanged("LifeAndMinistryMeetingNotScheduledCBSReader");
                }
            }
        }

        private bool _weekendAssignmentsNotScheduledChairman = true;
        public bool WeekendAssignmentsNotScheduledChairman
        {
            get { return _weekendAssignmentsNotScheduledChairman; }
            set
            {
                if (_weekendAssignmentsNotScheduledChairman != value)
                {
                    _weekendAssignmentsNotScheduledChairman = value;
                    RaisePropertyChanged("WeekendAssignmentsNotScheduledChairman");
                }
            }
        }

        private bool _weekendAssignmentsNotScheduledWTReader = true;
        public bool WeekendAssignmentsNotScheduledWTReader
        {
            get { return _weekendAssignmentsNotScheduledWTReader; }
            set
            {
                if (_weekendAssignmentsNotScheduledWTReader != value)
                {
                    _weekendAssignmentsNotScheduledWTReader = value;
                    RaisePropertyChanged("WeekendAssignmentsNotScheduledWTReader");
                }
            }
        }

        /// <summary>
        /// Unlike the Chairman and WTReader flags above, the two Custom flags have no initializer
        /// and start false.
        /// </summary>
        private bool _weekendAssignmentsNotScheduledCustom1;
        public bool WeekendAssignmentsNotScheduledCustom1
        {
            get { return _weekendAssignmentsNotScheduledCustom1; }
            set
            {
                if (_weekendAssignmentsNotScheduledCustom1 != value)
                {
                    _weekendAssignmentsNotScheduledCustom1 = value;
                    RaisePropertyChanged("WeekendAssignmentsNotScheduledCustom1");
                }
            }
        }

        private bool _weekendAssignmentsNotScheduledCustom2;
        public bool WeekendAssignmentsNotScheduledCustom2
        {
            get { return _weekendAssignmentsNotScheduledCustom2; }
            set
            {
                if (_weekendAssignmentsNotScheduledCustom2 != value)
                {
                    _weekendAssignmentsNotScheduledCustom2 = value;
                    RaisePropertyChanged("WeekendAssignmentsNotScheduledCustom2");
                }
            }
        }

        /// <summary>
        /// All nine numbered duty flags and the cleaning flag default to true. Each is independent,
        /// and no setter changes another.
        /// </summary>
        private bool _dutiesNotScheduledDuty1 = true;
        public bool DutiesNotScheduledDuty1
        {
            get { return _dutiesNotScheduledDuty1; }
            set
            {
                if (_dutiesNotScheduledDuty1 != value)
                {
                    _dutiesNotScheduledDuty1 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty1");
                }
            }
        }

        private bool _dutiesNotScheduledDuty2 = true;
        public bool DutiesNotScheduledDuty2
        {
            get { return _dutiesNotScheduledDuty2; }
            set
            {
                if (_dutiesNotScheduledDuty2 != value)
                {
                    _dutiesNotScheduledDuty2 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty2");
                }
            }
        }

        private bool _dutiesNotScheduledDuty3 = true;
        public bool DutiesNotScheduledDuty3
        {
            get { return _dutiesNotScheduledDuty3; }
            set
            {
                if (_dutiesNotScheduledDuty3 != value)
                {
                    _dutiesNotScheduledDuty3 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty3");
                }
            }
        }

        private bool _dutiesNotScheduledDuty4 = true;
        public bool DutiesNotScheduledDuty4
        {
            get { return _dutiesNotScheduledDuty4; }
            set
            {
                if (_dutiesNotScheduledDuty4 != value)
                {
                    _dutiesNotScheduledDuty4 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty4");
                }
            }
        }

        private bool _dutiesNotScheduledDuty5 = true;
        public bool DutiesNotScheduledDuty5
        {
            get { return _dutiesNotScheduledDuty5; }
            set
            {
                if (_dutiesNotScheduledDuty5 != value)
                {
                    _dutiesNotScheduledDuty5 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty5");
                }
            }
        }

        private bool _dutiesNotScheduledDuty6 = true;
        public bool DutiesNotScheduledDuty6
        {
            get { return _dutiesNotScheduledDuty6; }
            set
            {
                if (_dutiesNotScheduledDuty6 != value)
                {
                    _dutiesNotScheduledDuty6 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty6");
                }
            }
        }

        private bool _dutiesNotScheduledDuty7 = true;
        public bool DutiesNotScheduledDuty7
        {
            get { return _dutiesNotScheduledDuty7; }
            set
            {
                if (_dutiesNotScheduledDuty7 != value)
                {
                    _dutiesNotScheduledDuty7 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty7");
                }
            }
        }

        private bool _dutiesNotScheduledDuty8 = true;
        public bool DutiesNotScheduledDuty8
        {
            get { return _dutiesNotScheduledDuty8; }
            set
            {
                if (_dutiesNotScheduledDuty8 != value)
                {
                    _dutiesNotScheduledDuty8 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty8");
                }
            }
        }

        private bool _dutiesNotScheduledDuty9 = true;
        public bool DutiesNotScheduledDuty9
        {
            get { return _dutiesNotScheduledDuty9; }
            set
            {
                if (_dutiesNotScheduledDuty9 != value)
                {
                    _dutiesNotScheduledDuty9 = value;
                    RaisePropertyChanged("DutiesNotScheduledDuty9");
                }
            }
        }

        private bool _dutiesNotScheduledCleaning = true;
        public bool DutiesNotScheduledCleaning
        {
            get { return _dutiesNotScheduledCleaning; }
            set
            {
                if (_dutiesNotScheduledCleaning != value)
                {
                    _dutiesNotScheduledCleaning = value;
                    RaisePropertyChanged("DutiesNotScheduledCleaning");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue until assigned. Its setter raises only its own name and
        /// resets none of the CO visit checkboxes below.
        /// </summary>
        private DateTime _upcomingCOVisitDate;
        public DateTime UpcomingCOVisitDate
        {
            get { return _upcomingCOVisitDate; }
            set
            {
                if (_upcomingCOVisitDate != value)
                {
                    _upcomingCOVisitDate = value;
                    RaisePropertyChanged("UpcomingCOVisitDate");
                }
            }
        }

        /// <summary>
        /// Seven COBE, six Secretary and six ServiceOverseer checkbox flags follow, all false
        /// initially and each independent. Nothing in this class clears them as a group.
        /// </summary>
        private bool _cOVisitCOBECheckbox1;
        public bool COVisitCOBECheckbox1
        {
            get { return _cOVisitCOBECheckbox1; }
            set
            {
                if (_cOVisitCOBECheckbox1 != value)
                {
                    _cOVisitCOBECheckbox1 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox1");
                }
            }
        }

        private bool _cOVisitCOBECheckbox2;
        public bool COVisitCOBECheckbox2
        {
            get { return _cOVisitCOBECheckbox2; }
            set
            {
                if (_cOVisitCOBECheckbox2 != value)
                {
                    _cOVisitCOBECheckbox2 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox2");
                }
            }
        }

        private bool _cOVisitCOBECheckbox3;
        public bool COVisitCOBECheckbox3
        {
            get { return _cOVisitCOBECheckbox3; }
            set
            {
                if (_cOVisitCOBECheckbox3 != value)
                {
                    _cOVisitCOBECheckbox3 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox3");
                }
            }
        }

        private bool _cOVisitCOBECheckbox4;
        public bool COVisitCOBECheckbox4
        {
            get { return _cOVisitCOBECheckbox4; }
            set
            {
                if (_cOVisitCOBECheckbox4 != value)
                {
                    _cOVisitCOBECheckbox4 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox4");
                }
            }
        }

        private bool _cOVisitCOBECheckbox5;
        public bool COVisitCOBECheckbox5
        {
            get { return _cOVisitCOBECheckbox5; }
            set
            {
                if (_cOVisitCOBECheckbox5 != value)
                {
                    _cOVisitCOBECheckbox5 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox5");
                }
            }
        }

        private bool _cOVisitCOBECheckbox6;
        public bool COVisitCOBECheckbox6
        {
            get { return _cOVisitCOBECheckbox6; }
            set
            {
                if (_cOVisitCOBECheckbox6 != value)
                {
                    _cOVisitCOBECheckbox6 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox6");
                }
            }
        }

        private bool _cOVisitCOBECheckbox7;
        public bool COVisitCOBECheckbox7
        {
            get { return _cOVisitCOBECheckbox7; }
            set
            {
                if (_cOVisitCOBECheckbox7 != value)
                {
                    _cOVisitCOBECheckbox7 = value;
                    RaisePropertyChanged("COVisitCOBECheckbox7");
                }
            }
        }


        private bool _cOVisitSecretaryCheckbox1;
        public bool COVisitSecretaryCheckbox1
        {
            get { return _cOVisitSecretaryCheckbox1; }
            set
            {
                if (_cOVisitSecretaryCheckbox1 != value)
                {
                    _cOVisitSecretaryCheckbox1 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox1");
                }
            }
        }

        private bool _cOVisitSecretaryCheckbox2;
        public bool COVisitSecretaryCheckbox2
        {
            get { return _cOVisitSecretaryCheckbox2; }
            set
            {
                if (_cOVisitSecretaryCheckbox2 != value)
                {
                    _cOVisitSecretaryCheckbox2 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox2");
                }
            }
        }

        private bool _cOVisitSecretaryCheckbox3;
        public bool COVisitSecretaryCheckbox3
        {
            get { return _cOVisitSecretaryCheckbox3; }
            set
            {
                if (_cOVisitSecretaryCheckbox3 != value)
                {
                    _cOVisitSecretaryCheckbox3 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox3");
                }
            }
        }

        private bool _cOVisitSecretaryCheckbox4;
        public bool COVisitSecretaryCheckbox4
        {
            get { return _cOVisitSecretaryCheckbox4; }
            set
            {
                if (_cOVisitSecretaryCheckbox4 != value)
                {
                    _cOVisitSecretaryCheckbox4 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox4");
                }
            }
        }

        private bool _cOVisitSecretaryCheckbox5;
        public bool COVisitSecretaryCheckbox5
        {
            get { return _cOVisitSecretaryCheckbox5; }
            set
            {
                if (_cOVisitSecretaryCheckbox5 != value)
                {
                    _cOVisitSecretaryCheckbox5 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox5");
                }
            }
        }

        private bool _cOVisitSecretaryCheckbox6;
        public bool COVisitSecretaryCheckbox6
        {
            get { return _cOVisitSecretaryCheckbox6; }
            set
            {
                if (_cOVisitSecretaryCheckbox6 != value)
                {
                    _cOVisitSecretaryCheckbox6 = value;
                    RaisePropertyChanged("COVisitSecretaryCheckbox6");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox1;
        public bool COVisitServiceOverseerCheckbox1
        {
            get { return _cOVisitServiceOverseerCheckbox1; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox1 != value)
                {
                    _cOVisitServiceOverseerCheckbox1 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox1");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox2;
        public bool COVisitServiceOverseerCheckbox2
        {
            get { return _cOVisitServiceOverseerCheckbox2; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox2 != value)
                {
                    _cOVisitServiceOverseerCheckbox2 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox2");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox3;
        public bool COVisitServiceOverseerCheckbox3
        {
            get { return _cOVisitServiceOverseerCheckbox3; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox3 != value)
                {
                    _cOVisitServiceOverseerCheckbox3 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox3");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox4;
        public bool COVisitServiceOverseerCheckbox4
        {
            get { return _cOVisitServiceOverseerCheckbox4; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox4 != value)
                {
                    _cOVisitServiceOverseerCheckbox4 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox4");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox5;
        public bool COVisitServiceOverseerCheckbox5
        {
            get { return _cOVisitServiceOverseerCheckbox5; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox5 != value)
                {
                    _cOVisitServiceOverseerCheckbox5 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox5");
                }
            }
        }

        private bool _cOVisitServiceOverseerCheckbox6;
        public bool COVisitServiceOverseerCheckbox6
        {
            get { return _cOVisitServiceOverseerCheckbox6; }
            set
            {
                if (_cOVisitServiceOverseerCheckbox6 != value)
                {
                    _cOVisitServiceOverseerCheckbox6 = value;
                    RaisePropertyChanged("COVisitServiceOverseerCheckbox6");
                }
            }
        }

        /// <summary>
        /// No initializer, so it starts null. All three help-status properties treat null as false.
        /// </summary>
        private HelpPerson _myHelpPerson;
        public HelpPerson MyHelpPerson
        {
            get
            {
                return _myHelpPerson;
            }
            set
            {
                // This != uses whatever equality HelpPerson provides, which by default is
                // reference identity. Editing fields on the object already assigned does not pass
                // this test; UpdateMyHelpPerson raises the same four names without an assignment.
                if (_myHelpPerson != value)
                {
                    _myHelpPerson = value;
                    RaisePropertyChanged("MyHelpPerson");
                    // The three status properties are computed from MyHelpPerson and have no
                    // setters, so they are raised here whenever a different object is assigned.
                    RaisePropertyChanged("IsOfferingPersonHelp");
                    RaisePropertyChanged("IsOfferingPersonHelpNearlyExpired");
                    RaisePropertyChanged("IsOfferingPersonHelpExpired");
                }
            }
        }
        /// <summary>
        /// True only while the expiry date falls more than one calendar month after today; using
        /// .Date on both sides drops the time of day. With today on the 10th, an expiry on the 11th
        /// of next month counts as offering, but the 10th of next month does not. AddMonths clamps
        /// to the month's end, so from the 31st the cutoff in a 30-day month is the 30th.
        /// </summary>
        [JsonIgnore]
        public bool IsOfferingPersonHelp
        {
            get
            {
                if (MyHelpPerson != null)
                {
                    return MyHelpPerson.ExpiryDate.Date > DateTime.Now.Date.AddMonths(1);
                }
                return false;
            }
        }
        /// <summary>
        /// Covers the gap between expired and offering: an expiry after today but no later than one
        /// month ahead. With today on the 10th, expiries from the 11th of this month through the
        /// 10th of next month count as nearly expired.
        /// </summary>
        [JsonIgnore]
        public bool IsOfferingPersonHelpNearlyExpired
        {
            get
            {
                if (MyHelpPerson != null)
                {
                    if (MyHelpPerson.ExpiryDate.Date > DateTime.Now.Date)
                    {
                        return MyHelpPerson.ExpiryDate.Date <= DateTime.Now.Date.AddMonths(1);
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// An expiry dated today or earlier counts as expired, so today's expiry is already
        /// expired, not nearly expired. With a non-null MyHelpPerson exactly one of the three
        /// status properties is true; with null all three are false.
        /// </summary>
        [JsonIgnore]
        public bool IsOfferingPersonHelpExpired
        {
            get
            {
                if (MyHelpPerson != null)
                {
                    return (MyHelpPerson.ExpiryDate.Date <= DateTime.Now.Date);
                }
                return false;
            }
        }
        /// <summary>
        /// Re-raises MyHelpPerson and its three status names without changing anything. The status
        /// getters read DateTime.Now, so their results can change as days pass with no setter
        /// running. Calling this makes bindings re-read them, for the passage of time and for
        /// in-place edits to the current object's ExpiryDate alike.
        /// </summary>
        public void UpdateMyHelpPerson()
        {
            RaisePropertyChanged("MyHelpPerson");
            RaisePropertyChanged("IsOfferingPersonHelp");
            RaisePropertyChanged("IsOfferingPersonHelpNearlyExpired");
            RaisePropertyChanged("IsOfferingPersonHelpExpired");
        }
        #endregion
    }
}
