/*
 * Holds the name tables and option lists that the user interface binds to. The instance properties
 * (day names, month names, regions and three country tables) can be replaced, and each replacement
 * raises a change notification through ObservableObject. The static properties are fixed option
 * lists. Most of them are expression-bodied, so every read builds a fresh list.
 * AwayFrequencyPeriods and PublicWitnessingMaxPersons are built once and shared by every reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;

namespace JW_Scheduler.UI_Objects
{
    public class UserInterface : ObservableObject
    {
        #region Public members
        /// <summary>
        /// Starts as seven null entries until a caller assigns a filled array.
        /// </summary>
        private string[] _dayNames = new string[7];

        public string[] DayNames
        {
            get => _dayNames;
            // The comparison is by reference, not content, and the notification fires even when
            // the same array is assigned again. A caller that edits the array in place and then
            // reassigns it still gets bindings refreshed.
            set
            {
                if (_dayNames != value)
                {
                    _dayNames = value;
                }

                this.RaisePropertyChanged("DayNames");
            }
        }

        /// <summary>
        /// Keyed by int and empty until assigned; nothing here fills it.
        /// </summary>
        private Dictionary<int, string> _monthNames = new Dictionary<int, string>();

        public Dictionary<int, string> MonthNames
        {
            get => _monthNames;
            // Like DayNames, this raises a notification on every assignment, including reassigning
            // the same dictionary.
            set
            {
                if (_monthNames != value)
                {
                    _monthNames = value;
                }

                this.RaisePropertyChanged("MonthNames");
            }
        }

        /// <summary>
        /// Empty until assigned. Changes made inside the list raise no notification; only replacing
        /// the whole list through the setter does.
        /// </summary>
        private List<Region> _regions = new List<Region>();

        public List<Region> Regions
        {
            get => _regions;
            set
            {
                if (_regions != value)
                {
                    _regions = value;
                }

                this.RaisePropertyChanged("Regions");
            }
        }

        /// <summary>
        /// This and the two country tables below are keyed by string and stay empty until a caller
        /// assigns them.
        /// </summary>
        private Dictionary<string, string> _countries = new Dictionary<string, string>();

        public Dictionary<string, string> Countries
        {
            get => _countries;
            set
            {
                if (_countries != value)
                {
                    _countries = value;
                }

                this.RaisePropertyChanged("Countries");
            }
        }

        private Dictionary<string, string> _countriesEnglish = new Dictionary<string, string>();

        public Dictionary<string, string> CountriesEnglish
        {
            get => _countriesEnglish;
            set
            {
                if (_countriesEnglish != value)
                {
                    _countriesEnglish = value;
                }

                this.RaisePropertyChanged("CountriesEnglish");
            }
        }

        private Dictionary<string, string> _countriesPSS = new Dictionary<string, string>();

        public Dictionary<string, string> CountriesPSS
        {
            get => _countriesPSS;
            set
            {
                if (_countriesPSS != value)
                {
                    _countriesPSS = value;
                }

                this.RaisePropertyChanged("CountriesPSS");
            }
        }

        /// <summary>
        /// Holds 1 through 3. Unlike the properties above, assigning it raises no change
        /// notification.
        /// </summary>
        public List<int> UsualSchoolsList { get; set; } = Enumerable.Range(1, 3).ToList();

        /// <summary>
        /// Builds 201 entries: a null first, then 1 through 200. Because the list is rebuilt on
        /// each read, two reads never return the same instance.
        /// </summary>
        public static List<int?> SongList => Enumerable.Range(1, 200).Cast<int?>().Prepend(null).ToList();

        public static List<int> PublicSpeakersPerPage => Enumerable.Range(1, 12).ToList();

        /// <summary>
        /// These are .NET custom date format strings. MMMM gives the full month name and MMM the
        /// abbreviated one, both taken from the formatting culture. Several of the entries leave
        /// out the year.
        /// </summary>
        public static List<string> DateFormats => new List<string>
        {
            "yyyy/MM/dd",
            "dd/MM/yyyy",
            "dd.MM.yyyy",
            "dd-MM-yyyy",
            "MM/dd/yyyy",
            "yyyy MMMM dd",
            "dd MMMM yyyy",
            "dd MMM yyyy",
            "dd MMMM",
            "dd MMM",
            "MMMM dd, yyyy",
            "MMM dd, yyyy",
            "MMMM dd",
            "MMM dd"
        };

        /// <summary>
        /// Numeric only: the orders year-month-day, day-month-year and month-day-year, each with
        /// "/", "." and "-" as separator, giving nine entries.
        /// </summary>
        public static List<string> ShortDateFormats => new List<string>
        {
            "yyyy/MM/dd",
            "dd/MM/yyyy",
            "MM/dd/yyyy",
            "yyyy.MM.dd",
            "dd.MM.yyyy",
            "MM.dd.yyyy",
            "yyyy-MM-dd",
            "dd-MM-yyyy",
            "MM-dd-yyyy"
        };

        /// <summary>
        /// Day and month only, with no year.
        /// </summary>
        public static List<string> DateRangeFormats => new List<string>
        {
            "dd MMMM",
            "MMMM dd",
            "dd. MMMM"
        };

        public static List<int> SlipFontSizes => new List<int> { 10, 12, 14, 16 };

        public static List<int> BackupReminderWeeks => Enumerable.Range(1, 8).ToList();

        /// <summary>
        /// Runs from the year after the start constant through the end constant's year. For
        /// example, a start of 2010 and an end of 2030 give 2011 through 2030, which is twenty
        /// values. If the two years are equal, the list is empty.
        /// </summary>
        public static List<int> ServiceYears => Enumerable.Range(
            ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE.Year + 1,
            ProgramConstants.PUBLISHER_RECORD_KEEP_END_DATE.Year -
            ProgramConstants.PUBLISHER_RECORD_KEEP_START_DATE.Year).ToList();

        /// <summary>
        /// Five years ending with the current one, so a current year of Y gives Y-4 through Y. It
        /// is evaluated on each read, so it moves when the year changes.
        /// </summary>
        public static List<int> PastPublicTalkHistoryYears => Enumerable.Range(DateTime.Now.Year - 4, 5).ToList();

        public static List<int> GroupsPerPageOptions => Enumerable.Range(1, 6).ToList();

        public static List<int> LifeAndMinistryMeetingNotScheduledMonths => Enumerable.Range(1, 6).ToList();

        /// <summary>
        /// Built once because of the initializer, so every reader shares one list and a change made
        /// through any reference is seen by all.
        /// </summary>
        public static List<int> AwayFrequencyPeriods { get; } = Enumerable.Range(1, 12).ToList();

        /// <summary>
        /// New MapOverlay objects are created on each read, so overlays from two reads are never
        /// the same reference. Match them by ID instead.
        /// </summary>
        public static List<MapOverlay> MapOverlays => new List<MapOverlay>
        {
            new MapOverlay {ID = 1, Name = "OpenStreetMaps"},
            new MapOverlay {ID = 2, Name = "Google Maps"},
            new MapOverlay {ID = 3, Name = "Google Maps Satellite"}
        };

        /// <summary>
        /// Built once and shared like AwayFrequencyPeriods. It holds 0 through 7, so zero is a
        /// choice.
        /// </summary>
        public static List<int> PublicWitnessingMaxPersons { get; } = Enumerable.Range(0, 8).ToList();

        public static List<int> TerritoryNotAtHomeCount => Enumerable.Range(1, 5).ToList();

        /// <summary>
        /// Range(2, 20) yields 2 through 21, and doubling gives the even sizes 4 through 42, twenty
        /// values in all.
        /// </summary>
        public static List<int> TerritoryLabelSizes => Enumerable.Range(2, 20).Select(x => x * 2).ToList();

        public static List<int> TaskAutomaticRepeatMonths => Enumerable.Range(1, 12).ToList();

        /// <summary>
        /// Equals the pixel area of the A3 standard-quality entry below (1754 × 2480 = 4349920).
        /// </summary>
        public static readonly int BASE_PAPER_SIZE_PIXELS = 4349920;

        /// <summary>
        /// Eighteen entries, a standard-quality and a high-quality row for each of nine sizes. The
        /// high-quality dimensions are about twice each side of the standard ones, for example A3
        /// goes from 1754×2480 to 3508×4961. The list is rebuilt on every read.
        /// </summary>
        public static List<PaperSize> TerritoryMasterMapPaperSizes => new List<PaperSize>
        {
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A3, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 1754, HeightPixels = 2480 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A3, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 3508, HeightPixels = 4961 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A2, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 2480, HeightPixels = 3508 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A2, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 4961, HeightPixels = 7016 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A1, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 3508, HeightPixels = 4967 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.A1, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 7016, HeightPixels = 9933 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_B, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 1648, HeightPixels = 2551 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_B, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 3295, HeightPixels = 5102 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_C, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 2551, HeightPixels = 3301 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_C, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 5102, HeightPixels = 6602 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_D, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 3301, HeightPixels = 5102 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ANSI_D, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 6602, HeightPixels = 10205 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_B, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 1801, HeightPixels = 2699 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_B, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 3602, HeightPixels = 5398 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_C, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 2699, HeightPixels = 3602 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_C, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 5398, HeightPixels = 7205 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_D, Quality = Enums.TerritoryMasterMapQualityTypes.StandardQuality, WidthPixels = 3602, HeightPixels = 5398 },
            new PaperSize { Size = Enums.TerritoryMasterMapPaperSizes.ARCH_D, Quality = Enums.TerritoryMasterMapQualityTypes.HighQuality, WidthPixels = 7205, HeightPixels = 10795 }
        };
        #endregion Public members
    }
}
