/*
 * Holds the application-wide settings as static members of one class: version markers, brushes and
 * colors for license tiers, prices and limits, retention periods in days, remote function names,
 * short sharing keys, local folder and file paths, download addresses and UI themes. Nearly all
 * are static readonly fields, set once when the class is first used and in declaration order, so a
 * field that builds on another must be declared after it. The brush and color members are getter
 * properties that build a fresh value on every read. The two publisher-record dates are plain
 * static fields computed from the clock at that same first use.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace JW_Scheduler.UI_Objects {
	/// <summary>
	/// Values are static readonly fields rather than const. Callers in other assemblies therefore
	/// read each value from this class at run time instead of having a copy compiled into their own
	/// code, so editing a value here takes effect without rebuilding them.
	/// </summary>
	public static class ProgramConstants {

		public static readonly string PROGRAM_VERSION = "7.8";
		public static readonly int BUILD_VERSION = 1415;

        public static readonly bool IS_BETA = false;

        public static readonly string SCHEDULE_VERSION = "202604";
        
        /// <summary>
        /// Each read parses the hex string with a new BrushConverter and returns a new
        /// SolidColorBrush. Two reads give two separate, unfrozen objects, so comparing them by
        /// reference is false and changing one does not affect the other. The property type is
        /// Brush, but the cast makes the actual object a SolidColorBrush.
        /// </summary>
        public static Brush BRUSH_INDIVIDUAL {
            get { return (SolidColorBrush)(new BrushConverter().ConvertFrom("#d2f3fc")); }
        }
        public static Brush BRUSH_BRONZE {
            // An eight-digit hex string is read as #AARRGGBB, so the leading AA gives this tier an
            // alpha of 170 out of 255, about two thirds opaque. The other three tiers use six
            // digits and are fully opaque.
            get { return (SolidColorBrush)(new BrushConverter().ConvertFrom("#AAAD8A56")); }
        }
        public static Brush BRUSH_SILVER {
            get { return (SolidColorBrush)(new BrushConverter().ConvertFrom("#B4B4B4")); }
        }
        public static Brush BRUSH_GOLD {
            get { return (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFDF00")); }
        }

        /// <summary>
        /// These use the same hex strings as the brush properties above but return Color structs.
        /// ColorConverter.ConvertFromString returns object, hence the unboxing cast. The brush and
        /// color twins are separate literals, so a colour edited in one place and not the other
        /// will make the two disagree.
        /// </summary>
        public static Color COLOR_INDIVIDUAL {
            get { return (Color)ColorConverter.ConvertFromString("#d2f3fc"); }
        }
        public static Color COLOR_BRONZE {
            get { return (Color)ColorConverter.ConvertFromString("#AAAD8A56"); }
        }
        public static Color COLOR_SILVER {
            get { return (Color)ColorConverter.ConvertFromString("#B4B4B4"); }
        }
        public static Color COLOR_GOLD {
            get { return (Color)ColorConverter.ConvertFromString("#FFDF00"); }
        }
        
        /// <summary>
        /// Anchored at both ends, so only three groups of three ASCII digits joined by hyphens
        /// pass. For example, "123-456-789" matches, while "123456789" and "1234-56-789" do not. In
        /// .NET, $ also matches just before a final newline, so "123-456-789\n" passes as well.
        /// </summary>
        public static readonly Regex CONGREGATION_ID_REGEX = new Regex("^([0-9]{3}-[0-9]{3}-[0-9]{3})$");
		/// <summary>
		/// Marked DateTimeKind.Utc. DateTime comparison ignores Kind and compares ticks only, so
		/// comparing this value with a local-kind DateTime does not convert either side.
		/// </summary>
		public static readonly DateTime MOBILE_MINIMUM_DATE = new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// This string is also inserted as a path segment in every download address near the end of
		/// the class. Changing it changes where version lists, release notes and meeting data are
		/// fetched from.
		/// </summary>
		public static readonly string DATA_FORMAT_VERSION = "006";

		/// <summary>
		/// Prices are whole US dollar amounts held as double. The tier prices rise from individual
		/// to bronze, silver and gold.
		/// </summary>
		public static readonly double INDIVIDUAL_COST_USD = 12;
		public static readonly double CONGREGATION_BRONZE_COST_USD = 29;
		public static readonly double CONGREGATION_SILVER_COST_USD = 31;
		public static readonly double CONGREGATION_GOLD_COST_USD = 41;
		/// <summary>
		/// The discounts are fractions between 0 and 1, not percentages, so 0.80 here means eighty
		/// hundredths of a price.
		/// </summary>
		public static readonly double LFM_CATEGORY2_DISCOUNT = 0.25; // 25% OFF
		public static readonly double LFM_CATEGORY3_DISCOUNT = 0.75; // 75% OFF
		public static readonly double LFM_CATEGORY4_DISCOUNT = 0.80; // 80% OFF

        public static readonly double USD_UPGRADE_FEE = 0.10;
		/// <summary>
		/// Fixed conversion rates set when the class is initialised. Nothing in this class
		/// refreshes them, so any amount derived from them follows these numbers until the file is
		/// edited.
		/// </summary>
		public static readonly double USD_TO_AUD_RATE = 1.54;
		public static readonly double USD_TO_GBP_RATE = 0.75;
		public static readonly double USD_TO_EUR_RATE = 0.85;
		public static readonly double USD_TO_CAD_RATE = 1.41;
		public static readonly double TWO_YEAR_DISCOUNT = 0.1; //10% discount

		public static readonly string PIN_PAYMENTS_AUD_ID = "<PIN_PAYMENTS_AUD_ID>";
		public static readonly string PIN_PAYMENTS_USD_ID = "<PIN_PAYMENTS_USD_ID>";
		public static readonly string PIN_PAYMENTS_GBP_ID = "<PIN_PAYMENTS_GBP_ID>";
		public static readonly string PIN_PAYMENTS_EUR_ID = "<PIN_PAYMENTS_EUR_ID>";
		public static readonly string PIN_PAYMENTS_CAD_ID = "<PIN_PAYMENTS_CAD_ID>";
		/// <summary>
		/// The counts from here on are plain integers, and the unit appears only in each name.
		/// Callers must apply the matching conversion, for example
		/// TimeSpan.FromSeconds(WRITE_TO_FILE_DELAY_SECONDS) for a 4-second wait or
		/// TimeSpan.FromMinutes(INACTIVITY_CLOSE_MINUTES) for 17 minutes.
		/// </summary>
		public static readonly int RENEW_WITHIN_DAYS = 45;
		public static readonly int TRIAL_PERIOD_DAYS = 60;
		public static readonly int TRIAL_PERIOD_MAX_BOUNDARIES = 10;
		public static readonly int TRIAL_PERIOD_MAX_ADDRESSES = 40;
		public static readonly int INACTIVITY_CLOSE_MINUTES = 17;
		public static readonly int CLOSE_WARNING_SECONDS = 60;
		public static readonly int WRITE_TO_FILE_DELAY_SECONDS = 4;
		public static readonly int SEND_SHARING_DATA_DELAY_SECONDS = 15;

		/// <summary>
		/// Three separate month counts share the value 4. They are kept apart so each schedule
		/// type's window can change without touching the others.
		/// </summary>
		public static readonly int MONTHS_TO_SEND_CLM_SCHEDULE = 4;
		public static readonly int MONTHS_TO_SEND_WEEKEND_SCHEDULE = 4;
		public static readonly int MONTHS_TO_SEND_FIELD_SERVICE_SCHEDULE = 4;

		public static readonly int BACKUPS_TO_KEEP = 70;
		public static readonly int LOCAL_DOWNLOAD_LOG_MAX_SIZE = 300000;

		/// <summary>
		/// Retention limits in days for locally kept logs. The public speaker sharing log keeps
		/// half as long as the general sharing log, 30 days against 60.
		/// </summary>
		public static readonly int LOCAL_SHARING_LOG_MAX_DAYS = 60;
		public static readonly int LOCAL_PUBLIC_SPEAKER_SHARING_LOG_MAX_DAYS = 30;
		public static readonly int LOCAL_LOG_FILES_MAX_DAYS = 30;

		public static readonly int MAX_PUBLIC_SPEAKER_SHARING_JOIN_CIRCUITS = 6;

		/// <summary>
		/// Each tier limit names the tiers it covers. The 250-person limit is shared by individual
		/// and silver, and the 100-territory limit below is shared by individual and bronze, so
		/// changing one of these numbers moves both tiers together.
		/// </summary>
		public static readonly int MAX_PERSONS_CONGREGATION_BRONZE = 150;
		public static readonly int MAX_PERSONS_INDIVIDUAL_CONGREGATION_SILVER = 250;
		public static readonly int MAX_PERSONS_CONGREGATION_GOLD = 350;

		public static readonly int MAX_TERRITORIES_INDIVIDUAL_CONGREGATION_BRONZE = 100;
		public static readonly int MAX_TERRITORIES_CONGREGATION_SILVER = 500;
		public static readonly int MAX_TERRITORIES_CONGREGATION_GOLD = 1000;

		/// <summary>
		/// The second limit counts addresses and apartments together, so it is the larger of the
		/// two, 600 against 350.
		/// </summary>
		public static readonly int MAX_ADDRESSES_PER_TERRITORY = 350;
		public static readonly int MAX_ADDRESSES_AND_APARTMENTS_PER_TERRITORY = 600;

		public static readonly int MAX_TERRITORIES_ASSIGNED_PERSON = 10;
		public static readonly int MAX_TERRITORIES_ASSIGNED_GROUP = 15;
		public static readonly int MAX_TERRITORIES_SELF_ASSIGN = 15;
		/// <summary>
		/// 3000 KB is 3,072,000 bytes. A caller comparing a byte count against this value must
		/// first multiply it by 1024.
		/// </summary>
		public static readonly int MAX_TERRITORY_DATA_SIZE_WARNING = 3000; // KB

		/// <summary>
		/// Unlike the limit above, this one is already in bytes: 300 × 1024 = 307,200. A file
		/// length can be compared against it directly.
		/// </summary>
		public static readonly int MAX_MAP_IMAGE_SIZE = 300 * 1024; // 300 KB

		public static readonly int MAX_NOTIFICATIONS_PER_DEVICE = 3;

		/// <summary>
		/// The delimiter is two characters long, so splitting on it needs a string separator.
		/// Splitting on a single '|' character would also produce empty pieces between the two
		/// bars.
		/// </summary>
		public static readonly string TOKEN_DELIMITER = "||";
		public static readonly string TOKEN_IV = "<TOKEN_IV>";
		public static readonly string UNABLE_TO_DECRYPT = "UNABLE_TO_DECRYPT";

		/// <summary>
		/// Retention periods in days for the various data kinds. Each is a separate constant, even
		/// where the values match, so one kind's period can change alone.
		/// </summary>
		public static readonly int DATA_EXPIRY_DAYS_SHARED_CONGREGATION = 120;
		public static readonly int DATA_EXPIRY_DAYS_SHARED_PERSON = 120;
		public static readonly int DATA_EXPIRY_DAYS_SHARING_LOG = 30;

		public static readonly int DATA_EXPIRY_DAYS_APP_PERSONS = 365;
		public static readonly int DATA_EXPIRY_DAYS_APP_TERRITORY_ADDRESS = 180;
		public static readonly int DATA_EXPIRY_DAYS_APP_LOGS = 30;

		public static readonly int DATA_EXPIRY_DAYS_DELETED_DATA = 120;
		public static readonly int DATA_EXPIRY_DAYS_ADD_SHARED_PERSON = 90;

		public static readonly int DATA_EXPIRY_DAYS_CONGREGATION_ANNOUNCEMENT = 30;
		public static readonly int DATA_EXPIRY_DAYS_CONGREGATION_EVENT = 60;
		public static readonly int DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_SHARING_CONGREGATION = 180;
		public static readonly int DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST = 30;
		/// <summary>
		/// 365 × 3 = 1095 days. Leap days are not counted, so over three calendar years this is one
		/// or two days shorter than the calendar span.
		/// </summary>
		public static readonly int DATA_EXPIRY_DAYS_MEETING_ATTENDANCE_RECORDS = 365 * 3;
		public static readonly int DATA_EXPIRY_DAYS_LITERATURE_REQUEST_DELIVERED_CANCELLED = 90;
		public static readonly int DATA_EXPIRY_DAYS_AWAY_PERIOD = 7;
		public static readonly int DATA_EXPIRY_DAYS_CLM_SCHEDULE = 270;
		public static readonly int DATA_EXPIRY_DAYS_LOCAL_NEED_SCHEDULED = 540;
		public static readonly int DATA_EXPIRY_DAYS_WEEKEND_SCHEDULE = 365;

		/// <summary>
		/// The local public talk period, 1440 days, is exactly twice the away public talk period of
		/// 720 days. Other assignment kinds keep 180 days.
		/// </summary>
		public static readonly int DATA_EXPIRY_DAYS_ASSIGNMENT_LOCAL_PUBLIC_TALK = 1440;
		public static readonly int DATA_EXPIRY_DAYS_ASSIGNMENT_AWAY_PUBLIC_TALK = 720;
		public static readonly int DATA_EXPIRY_DAYS_ASSIGNMENT_OTHER = 180;
		public static readonly int DATA_EXPIRY_DAYS_DUTY = 120;
		public static readonly int DATA_EXPIRY_DAYS_FIELD_SERVICE_MEETING = 120;
		public static readonly int DATA_EXPIRY_DAYS_PUBLIC_WITNESSING_RESERVATION = 120;
		public static readonly int DATA_EXPIRY_DAYS_CO_VISIT_ACTIVITY = 30;
		public static readonly int DATA_EXPIRY_DAYS_TASK_USER = 30;

		/// <summary>
		/// These two fields are not readonly and are computed from DateTime.Now once, when the
		/// class is initialised. With the current year Y at that moment, the range runs from 1
		/// September of Y − 2 to 1 August of Y + 1. Both values have DateTimeKind.Unspecified and
		/// stay fixed for the rest of the process unless some code assigns new ones.
		/// </summary>
		public static DateTime PUBLISHER_RECORD_KEEP_START_DATE = new DateTime(DateTime.Now.Year - 2, 9, 1);
        public static DateTime PUBLISHER_RECORD_KEEP_END_DATE = new DateTime(DateTime.Now.Year + 1, 8, 1);

        /// <summary>
        /// Names of remote functions called by name. The value is what the server side resolves, so
        /// editing a string here changes which function is invoked, while renaming the C# member
        /// does not.
        /// </summary>
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_VERIFY_CLIENT = "verifyClient4";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_RESEND_VERIFICATION_CODE = "resendVerificationCode4";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_EMAIL_ALL_ELDERS = "emailAllElders4";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_REMOVE_ALL_SHARED_DATA = "removeAllSharedData";

        /// <summary>
        /// This set and the set at 148 are separate members with different function names. The
        /// first value here is the same string as NW_PUBLISHER_CLOUD_FUNCTION_AUTHENTICATE_CLIENT
        /// below.
        /// </summary>
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_VERIFY_CLIENT1 = "authenticateNWSchedulerDesktopClient";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_RESEND_VERIFICATION_CODE1 = "resendVerificationCodeNWSchedulerDesktopClient";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_EMAIL_ALL_ELDERS1 = "emailAllEldersByNWSchedulerDesktopClient";
        public static readonly string CONGREGATION_SHARING_CLOUD_FUNCTION_REMOVE_ALL_SHARED_DATA1 = "removeAllSharedDataByNWSchedulerDesktopClient";

        public static readonly string NW_PUBLISHER_CLOUD_FUNCTION_AUTHENTICATE_CLIENT = "authenticateNWSchedulerDesktopClient";
        public static readonly string NW_PUBLISHER_CLOUD_FUNCTION_SEND_NOTIFICATIONS = "sendNotificationsFromNWSchedulerDesktopClientToNWPublisherApp";
        public static readonly string NW_PUBLISHER_CLOUD_FUNCTION_DELETE_USERS = "deleteUsersByNWSchedulerDesktopClient";
        public static readonly string NW_PUBLISHER_CLOUD_FUNCTION_DELETE_CONGREGATION = "deleteCongregationByNWSchedulerDesktopClient";

        /// <summary>
        /// Short key strings identifying shared data categories. Code that writes or looks up data
        /// by these values depends on the exact text, so changing a value changes what is written
        /// or found, and two members with equal values would collide.
        /// </summary>
        public static readonly string CONGREGATION_SHARING_CONGREGATION = "c";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_APP = "cApp";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_SCHEDULE = "cS";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_TERRITORY = "cT";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_ANNOUNCEMENTS = "cA";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_DOCUMENTS = "cD";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_EVENTS = "cE";
		public static readonly string CONGREGATION_SHARING_CONGREGATION_FIELD_SERVICE_REPORT = "cFSR";
		public static readonly string CONGREGATION_SHARING_FIELD_SERVICE_GROUPS = "fSG";
		public static readonly string CONGREGATION_SHARING_OTHER_GROUPS = "oG";
		public static readonly string CONGREGATION_SHARING_FAMILIES = "fam";
		public static readonly string CONGREGATION_SHARING_CIRCUITS = "cir";
		public static readonly string CONGREGATION_SHARING_NEIGHBOR_CONGREGATIONS = "nC";
		public static readonly string CONGREGATION_SHARING_PUBLIC_SPEAKERS = "pS";
		public static readonly string CONGREGATION_SHARING_PUBLIC_SPEAKER_REQUESTS = "pSR";
		public static readonly string CONGREGATION_SHARING_MEETING_ATTENDANCE_RECORDS = "mAR";
		public static readonly string CONGREGATION_SHARING_LITERATURE_ITEMS = "lI";
		public static readonly string CONGREGATION_SHARING_LITERATURE_REQUESTS = "lR";
		public static readonly string CONGREGATION_SHARING_PERSONS = "p";
		public static readonly string CONGREGATION_SHARING_UNAVAILABLE_PERIODS = "uP";
		public static readonly string CONGREGATION_SHARING_EMERGENCY_CONTACTS = "eC";
		public static readonly string CONGREGATION_SHARING_PUBLISHER_REPORTS = "pR";

		/// <summary>
		/// Territories, territory addresses and address apartments each have three numbered keys, 1
		/// to 3, with the same digit suffix across the three families, for example "t1", "tAd1" and
		/// "tAA1".
		/// </summary>
		public static readonly string CONGREGATION_SHARING_CLM_SCHEDULES = "cLMS";
		public static readonly string CONGREGATION_SHARING_CLM_ASSIGNMENTS = "cLMA";
		public static readonly string CONGREGATION_SHARING_LOCAl_NEEDS = "lN";
		public static readonly string CONGREGATION_SHARING_WEEKEND_MEETING_SCHEDULES = "wMS";
		public static readonly string CONGREGATION_SHARING_ASSIGNMENTS_PUBLIC_TALK = "aPT";
		public static readonly string CONGREGATION_SHARING_ASSIGNMENTS_WEEKEND = "aW";
		public static readonly string CONGREGATION_SHARING_ASSIGNMENTS_FIELD_SERVICE = "aFS";
		public static readonly string CONGREGATION_SHARING_DUTIES = "du";
		public static readonly string CONGREGATION_SHARING_FIELD_SERVICE_LOCATIONS = "fSL";
		public static readonly string CONGREGATION_SHARING_FIELD_SERVICE_MEETINGS = "fSM";
		public static readonly string CONGREGATION_SHARING_FIELD_SERVICE_TEMPLATES = "fST";
		public static readonly string CONGREGATION_SHARING_PUBLIC_WITNESSING_LOCATIONS = "pWL";
		public static readonly string CONGREGATION_SHARING_PUBLIC_WITNESSING_TEMPLATES = "pWT";
		public static readonly string CONGREGATION_SHARING_PUBLIC_WITNESSING_RESERVATIONS = "pWR";
		public static readonly string CONGREGATION_SHARING_MAINTENANCE_TASKS = "mT";
		public static readonly string CONGREGATION_SHARING_MAINTENANCE_CATEGORIES = "mC";
		public static readonly string CONGREGATION_SHARING_CO_VISIT_ACTIVITIES = "cOVA";
		public static readonly string CONGREGATION_SHARING_TERRITORIES1 = "t1";
		public static readonly string CONGREGATION_SHARING_TERRITORIES2 = "t2";
		public static readonly string CONGREGATION_SHARING_TERRITORIES3 = "t3";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESSES1 = "tAd1";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESSES2 = "tAd2";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESSES3 = "tAd3";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS1 = "tAA1";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS2 = "tAA2";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ADDRESS_APARTMENTS3 = "tAA3";
		public static readonly string CONGREGATION_SHARING_TERRITORY_ASSIGNMENTS = "tAs";
		public static readonly string CONGREGATION_SHARING_TERRITORY_CAMPAIGNS = "tCam";
		public static readonly string CONGREGATION_SHARING_TERRITORY_CATEGORIES = "tC";
		public static readonly string CONGREGATION_SHARING_TERRITORY_AREAS = "tAr";
		public static readonly string CONGREGATION_SHARING_TERRITORY_LABELS = "tL";
		public static readonly string CONGREGATION_SHARING_TASKS_USER = "tU";
		public static readonly string CONGREGATION_SHARING_EMAIL_TEMPLATE = "eT";

		/// <summary>
		/// Environment.GetFolderPath returns the folder without a trailing separator, hence the
		/// leading backslash before the subfolder name. Every folder constant here ends with a
		/// backslash so a file name can be appended directly.
		/// </summary>
		public static readonly string NW_SCHEDULER_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\";
		/// <summary>
		/// These concatenate directly onto AppDomain.CurrentDomain.BaseDirectory with no separator
		/// of their own. They therefore rely on BaseDirectory ending with a backslash to form a
		/// valid path next to the executable.
		/// </summary>
		public static readonly string PROGRAM_DATA_FOLDER = AppDomain.CurrentDomain.BaseDirectory + @"ProgramData\";
		public static readonly string CONFIG_FILE = AppDomain.CurrentDomain.BaseDirectory + "Config.json";
		public static readonly string REFUND_POLICY_FILENAME = AppDomain.CurrentDomain.BaseDirectory + "REFUND_POLICY.rtf";
		public static readonly string LICENSE_AGREEMENT_FILENAME = AppDomain.CurrentDomain.BaseDirectory + "LICENSE_AGREEMENT.rtf";
		public static readonly string PRIVACY_POLICY_FILENAME = AppDomain.CurrentDomain.BaseDirectory + "PRIVACY_POLICY.rtf";
		public static readonly string FONT_AWESOME_FILE = AppDomain.CurrentDomain.BaseDirectory + "FontAwesomeSvg.solid.json";
		public static readonly string SEVEN_ZIP = AppDomain.CurrentDomain.BaseDirectory + "7za.exe";
		public static readonly string TEMPLATES_FOLDER = AppDomain.CurrentDomain.BaseDirectory + @"Templates\";
		
		public static readonly string MEETING_DATA_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\MeetingData\";
		/// <summary>
		/// This resolves to the "E" subfolder of MEETING_DATA_FOLDER, but the prefix is written out
		/// again rather than taken from that field. Changing MEETING_DATA_FOLDER alone would not
		/// move this file.
		/// </summary>
		public static readonly string MIDWEEK_MEETING_DATA_STRUCTURES_FILE = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\MeetingData\" + @"E\" + "MidweekMeetingDataStructures.json";
		
		public static readonly string MY_DATA_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\MyData\";
		public static readonly string MY_TEMPLATES_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\MyTemplates\";
		public static readonly string UPDATES_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Updates\";
		public static readonly string AUTOMATIC_BACKUP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Backups\";
		public static readonly string TEMP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Temp\";
		public static readonly string LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\";
		public static readonly string ERROR_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Error Logs\";
		public static readonly string DATA_ADD_UPDATE_DELETE_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Data Add Update Delete Logs\";
		public static readonly string DATA_EXPIRED_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Data Expired Logs\";
		public static readonly string DATA_MAINTENANCE_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Data Maintenance Logs\";
		/// <summary>
		/// The two OLD_ folders and the two Encrypted folders below them are distinct paths under
		/// Logs. Both pairs exist side by side, and each pair has its own congregation and public
		/// speaker folder.
		/// </summary>
		public static readonly string OLD_SHARING_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\CongregationSharingLogs\";
		public static readonly string OLD_PUBLIC_SPEAKER_SHARING_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\PublicSpeakerSharingLogs\";
		public static readonly string SHARING_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Encrypted\CongregationSharingLogs\";
		public static readonly string PUBLIC_SPEAKER_SHARING_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Encrypted\PublicSpeakerSharingLogs\";
		public static readonly string EMAIL_LOGS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Logs\Email Logs\";
		public static readonly string ATTACHMENTS_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\Attachments\";
		
		/// <summary>
		/// This reads MY_DATA_FOLDER, which works because static initialisers run in declaration
		/// order and that field is set earlier. If this line were moved above it, MY_DATA_FOLDER
		/// would still be null here, and the concatenation would silently give just "Maps\".
		/// </summary>
		public static readonly string MAPS_FOLDER_NEW = MY_DATA_FOLDER + @"Maps\";
		public static readonly string MAP_CACHE_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NW Scheduler\MapCache\";
		/// <summary>
		/// These are bare folder names with no path and no separators, unlike the full paths above.
		/// They become usable paths only when combined with a parent folder elsewhere.
		/// </summary>
		public static readonly string MAP_CACHE_THINKGEO_LIGHT = "ThinkGeoLightCache";
		public static readonly string MAP_CACHE_THINKGEO_DARK = "ThinkGeoDarkCache";
		public static readonly string MAP_CACHE_THINKGEO_HYBRID = "ThinkGeoHybridCache";
		public static readonly string MAP_CACHE_OSM = "OSMCache";
		public static readonly string MAP_CACHE_MAPBOX_LIGHT = "MapBoxLightCache";
		public static readonly string MAP_CACHE_MAPBOX_SATELLITE = "MapBoxSatelliteCache";
		public static readonly string MAP_CACHE_GOOGLE = "GoogleCache";

		/// <summary>
		/// This folder sits under the roaming ApplicationData folder rather than
		/// LocalApplicationData like the program's own folders. The next path is an absolute
		/// location on the C: drive with no trailing separator.
		/// </summary>
		public static readonly string CLM_EXPLORER_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CLM Explorer\Data\";
		public static readonly string TSWIN_DATA_FOLDER = @"C:\Tswin";

		/// <summary>
		/// Twelve palettes of six hex colours each, in the order named by the inline comment. In
		/// the last six palettes the fifth colour equals the first. The sixth colour is the same in
		/// every palette except the sixth and twelfth. The list reference is readonly, but the list
		/// and its arrays can still be changed at run time.
		/// </summary>
		public static readonly List<string[]> THEMES = new List<string[]>() {
			// { backgroundDark, layer1, layer2, btnShadowBackground, btnBackgroundDark, dangerBackground }
			new string[] { "#328FC4", "#ebf4f9", "#add2e7", "#236489", "#4FD0D5", "#e62300" },
			new string[] { "#6b5094", "#f0eef4", "#c4b9d4", "#4b3868", "#8d5094", "#e62300" },
			new string[] { "#337333", "#ebf1eb", "#adc7ad", "#245124", "#699E16", "#e62300" },
			new string[] { "#34818C", "#ebf2f4", "#aecdd1", "#245a62", "#41AF72", "#e62300" },
			new string[] { "#5b6979", "#eff0f2", "#bdc3c9", "#404a55", "#6d82a1", "#e62300" },
			new string[] { "#f39309", "#fef4e6", "#fad49d", "#aa6706", "#F1C809", "#2566e8" },
			new string[] { "#328FC4", "#ebf4f9", "#add2e7", "#236489", "#328FC4", "#e62300" },
			new string[] { "#5b3c88", "#f0eef4", "#c4b9d4", "#4b3868", "#5b3c88", "#e62300" },
			new string[] { "#337333", "#ebf1eb", "#adc7ad", "#245124", "#337333", "#e62300" },
			new string[] { "#34818C", "#ebf2f4", "#aecdd1", "#245a62", "#34818C", "#e62300" },
			new string[] { "#5b6979", "#eff0f2", "#bdc3c9", "#404a55", "#5b6979", "#e62300" },
			new string[] { "#f39309", "#fef4e6", "#fad49d", "#aa6706", "#f39309", "#2566e8" }
		};

		/// <summary>
		/// Bare resource file names with their extensions but no folder. Callers combine them with
		/// one of the folder constants.
		/// </summary>
		public static readonly string PROGRAM_UI_FILENAME = "ProgramUI.xml";
		public static readonly string STUDY_NUMBERS_FILENAME = "StudyNumbers.xml";
		public static readonly string LITERATURE_ITEMS_PRELOADED_FILENAME = "Literature.xml";
		public static readonly string OUTLINES_FILENAME = "Outlines.xml";
		public static readonly string SONGS_FILENAME = "Songs.xml";
		public static readonly string TIPS_FILENAME = "Tips.xml";
		public static readonly string LANGUAGES_FILENAME = "Languages.xml";
		public static readonly string COUNTRIES_ALL_FILENAME = "Countries-All.txt";
		public static readonly string COUNTRIES_PSS_FILENAME = "Countries-PSS.txt";
		public static readonly string REGIONS_FILENAME = "Regions.txt";
		public static readonly string VERSION_OVERVIEW_FILENAME = "VersionOverview.html";
		public static readonly string VERSION_RELEASE_NOTES_FILENAME = "VersionReleaseNotes.html";
		public static readonly string MINOR_VERSION_RELEASE_NOTES_FILENAME = "MinorVersionReleaseNotes.html";

		/// <summary>
		/// The extension is kept apart from the data file base names below. Those names carry no
		/// extension and need it appended to form a file name.
		/// </summary>
		public static readonly string MY_DATA_VERSION_75 = "7.5";
		public static readonly string MY_DATA_FILE_EXTENSION = ".json";

		/// <summary>
		/// Base names without an extension, unlike the names from DATA_TIMESTAMPS_FILENAME onward,
		/// which already end in ".json". Appending MY_DATA_FILE_EXTENSION to one of those would
		/// double the extension.
		/// </summary>
		public static readonly string CONGREGATION_FILENAME = "Congregation";
		public static readonly string CONGREGATION_APP_FILENAME = "CongregationApp";
		public static readonly string CONGREGATION_SCHEDULE_FILENAME = "CongregationSchedule";
		public static readonly string CONGREGATION_TERRITORY_FILENAME = "CongregationTerritory";
		public static readonly string CONGREGATION_ANNOUNCEMENTS_FILENAME = "Announcements";
		public static readonly string CONGREGATION_DOCUMENTS_FILENAME = "Documents";
		public static readonly string CONGREGATION_EVENTS_FILENAME = "Events";
		public static readonly string CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME = "CongregationFieldServiceReports";
		public static readonly string FIELD_SERVICE_GROUPS_FILENAME = "FieldServiceGroups";
		public static readonly string OTHER_GROUPS_FILENAME = "OtherGroups";
		public static readonly string FAMILIES_FILENAME = "Families";
		public static readonly string CIRCUITS_FILENAME = "Circuits";
		public static readonly string PUBLIC_SPEAKER_CONGREGATIONS_FILENAME = "PublicSpeakerCongregations";
		public static readonly string PUBLIC_SPEAKERS_FILENAME = "PublicSpeakers";
		public static readonly string PUBLIC_SPEAKER_REQUESTS_FILENAME = "PublicSpeakerRequests";
		public static readonly string MEETING_ATTENDANCE_RECORDS_FILENAME = "MeetingAttendanceRecords";
		public static readonly string LITERATURE_ITEMS_FILENAME = "LiteratureItems";
		public static readonly string LITERATURE_REQUESTS_FILENAME = "LiteratureRequests";
		public static readonly string PERSONS_FILENAME = "Persons";
		public static readonly string UNAVAILABLE_PERIODS_FILENAME = "UnavailablePeriods";
		public static readonly string EMERGENCY_CONTACTS_FILENAME = "EmergencyContacts";
		public static readonly string PUBLISHER_REPORTS_FILENAME = "PublisherReports";

		public static readonly string CLM_SCHEDULES_FILENAME = "CLMSchedules";
		public static readonly string CLM_ASSIGNMENTS_FILENAME = "CLMAssignments";
		public static readonly string LOCAL_NEEDS_FILENAME = "LocalNeeds";
		public static readonly string WEEKEND_MEETING_SCHEDULES_FILENAME = "WeekendMeetingSchedules";
		public static readonly string ASSIGNMENTS_FILENAME = "Assignments";
		public static readonly string DUTIES_FILENAME = "Duties";
		public static readonly string FIELD_SERVICE_LOCATIONS_FILENAME = "FieldServiceLocations";
		public static readonly string FIELD_SERVICE_MEETINGS_FILENAME = "FieldServiceMeetings";
		public static readonly string FIELD_SERVICE_TEMPLATES_FILENAME = "FieldServiceTemplates";
		public static readonly string PUBLIC_WITNESSING_LOCATIONS_FILENAME = "PublicWitnessingLocations";
		public static readonly string PUBLIC_WITNESSING_RESERVATIONS_FILENAME = "PublicWitnessingReservations";
		public static readonly string PUBLIC_WITNESSING_TEMPLATES_FILENAME = "PublicWitnessingTemplates";
		public static readonly string MAINTENANCE_TASKS_FILENAME = "MaintenanceTasks";
		public static readonly string MAINTENANCE_TASK_CATEGORIES_FILENAME = "MaintenanceTaskCategories";
		public static readonly string CO_VISIT_ACTIVITIES_FILENAME = "COVisitActivities";
		public static readonly string TERRITORIES_FILENAME = "Territories";
		public static readonly string TERRITORY_ADDRESSES_FILENAME = "TerritoryAddresses";
		public static readonly string TERRITORY_ADDRESS_APARTMENTS_FILENAME = "TerritoryAddressApartments";
		public static readonly string TERRITORY_ASSIGNMENTS_FILENAME = "TerritoryAssignments";
		public static readonly string TERRITORY_CAMPAIGNS_FILENAME = "TerritoryCampaigns";
		public static readonly string TERRITORY_LABELS_FILENAME = "TerritoryLabels";
		public static readonly string TERRITORY_AREAS_FILENAME = "TerritoryAreas";
		public static readonly string TERRITORY_CATEGORIES_FILENAME = "TerritoryCategories";
		public static readonly string DEVICES_FILENAME = "Devices";
		public static readonly string EMAIL_TEMPLATES_FILENAME = "EmailTemplates";
		public static readonly string TASKS_USER_FILENAME = "TasksUser";
		public static readonly string TASKS_AUTOMATIC_FILENAME = "TasksAutomatic";
		public static readonly string USER_ACCESS_FILENAME = "Usac";
		public static readonly string SHARED_PERSONS_FILENAME = "SharedPersons";
		public static readonly string MAPS_TO_UPLOAD_FILENAME = "MapsToUpload";
		public static readonly string MAPS_TO_DELETE_FILENAME = "MapsToDelete";

		/// <summary>
		/// Full file names including their ".json" extension, used as they stand.
		/// </summary>
		public static readonly string DATA_TIMESTAMPS_FILENAME = "DataTimestamps.json";
		public static readonly string REGISTRATION_KEY_FILENAME = "RegistrationKey.json";
		public static readonly string SETTINGS_NEW_FILENAME = "Settings1.json";
		public static readonly string EXPORT_PUBLIC_SPEAKER_CONGREGATIONS_FILENAME = "ExportPublicSpeakerCongregations.json";
		public static readonly string EXPORT_PUBLIC_SPEAKERS_FILENAME = "ExportPublicSpeakers.json";
		public static readonly string EXPORT_CONGREGATION_FIELD_SERVICE_REPORTS_FILENAME = "CongregationFieldServiceReports.json";
		public static readonly string EXPORT_MEETING_ATTENDANCE_FILENAME = "MeetingAttendance.json";
		public static readonly string EXPORT_PERSONS_FILENAME = "Persons.json";
		public static readonly string EXPORT_PUBLISHER_RECORDS_FILENAME = "PublisherRecords.json";
		public static readonly string EXPORT_MAINTENANCE_CATEGORIES_FILENAME = "MaintenanceCategories.json";
		public static readonly string EXPORT_MAINTENANCE_TASKS_FILENAME = "MaintenanceTasks.json";
		public static readonly string EXPORT_MAINTENANCE_TASK_ASSIGNMENTS_FILENAME = "MaintenanceTaskAssignments.json";
		public static readonly string TRANSFER_PERSON_FILENAME = "TransferPerson.json";
		public static readonly string TRANSFER_PUBLISHER_REPORTS_FILENAME = "TransferPublisherReports.json";
		public static readonly string TRANSFER_EMERGENCY_CONTACTS_FILENAME = "TransferEmergencyContacts.json";
		/// <summary>
		/// A custom TimeSpan format in which each literal colon must be escaped, which is why the
		/// verbatim string holds backslashes. A span of 1 minute 5.042 seconds formats as
		/// "01:05:042". Hours are not shown, so a span of 1 hour 2 minutes prints as "02:..".
		/// </summary>
		public static readonly string STARTUP_LOG_TIME_FORMAT = @"mm\:ss\:fff";
		public static readonly string LOCAL_SHARING_LOGS_FILENAME = "LocalSharingLogs.json";
		public static readonly string PUBLIC_SPEAKER_SHARING_CONGREGATIONS_AND_SPEAKERS_LOGS_FILENAME = "CongregationsAndSpeakers.json";
		public static readonly string PUBLIC_SPEAKER_SHARING_REQUESTS_LOGS_FILENAME = "Requests.json";
		public static readonly string NEW_UPDATE_FILENAME = "NW-Scheduler-Update.exe";

		/// <summary>
		/// Each address places DATA_FORMAT_VERSION between the fixed host prefix and the resource
		/// path. That field is declared earlier, so it is already set when these are built. Entries
		/// ending with a slash are folder addresses that need a file name appended.
		/// </summary>
		public static readonly string VERSIONS_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/Versions.txt";
		public static readonly string NEW_VERSION_RELEASE_NOTES_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/ReleaseNotes/";
		public static readonly string BETA_NEW_VERSION_OVERVIEW_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/BETA_NEW_VERSION_OVERVIEW.html";
		public static readonly string BETA_NEW_VERSION_IMPORTANT_INFORMATION_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/BETA_NEW_VERSION_IMPORTANT_INFORMATION.html";
		public static readonly string BETA_NEW_VERSION_INFORMATION_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/BETA_NEW_VERSION_INFORMATION.html";
		public static readonly string MEETING_REMOTE_DATA_URL = "https://app-downloads.example/NW-Scheduler/" + DATA_FORMAT_VERSION + "/MeetingData/";
		
		public static readonly string HELP_URL = "https://app-downloads.example/Support/";
		public static readonly string DOWNLOAD_URL = "https://app-downloads.example/download-jw-scheduler/";
		public static readonly string REGISTER_URL = "https://app-downloads.example/register/";
		public static readonly string UPDATE_FILE_URL = "https://app-downloads.example/?smd_process_download=1&download_id=10397";
		public static readonly string BETA_UPDATE_FILE_URL = "https://app-downloads.example/?smd_process_download=1&download_id=11415";

		public static readonly string CONFIG = "<CONFIG_KEY>";
		public static readonly string GET_LOCATION_URL = "https://api.ipdata.co?api-key=<IPDATA_API_KEY>";

        /// <summary>
        /// A getter-only auto-property initialised once to a string, not a number. Code that needs
        /// it as a length must parse or convert it, and nothing can assign it after initialisation.
        /// </summary>
        public static string TOP_BAR_HEIGHT { get; } = "34";
    }
}
