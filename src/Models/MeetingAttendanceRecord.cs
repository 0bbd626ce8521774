/*
 * Holds one month of meeting attendance for one language group as five weekly slots each for
 * midweek and weekend meetings, kept in three parallel sets of counts: unsuffixed, Online and
 * Custom. Every count setter stores its value, raises its own change notification through the
 * ObservableObject base, and then calls RefreshTotalsAverages. That call makes bindings re-read
 * the totals, averages, per-week combined sums and warning flags. None of those derived values has
 * a backing field, so each one is recomputed from the fields on every read. The record is stored
 * with Json.NET under short property names, and ID, ExpiryDate and DisplayName are derived from
 * Date, with ID also using LanguageGroupID.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Derived values read the fields through five-element list properties, where index 0 is week 1
    /// and index 4 is week 5. Adding a weekly field therefore means touching the matching list, the
    /// Combined property and the warning loops together.
    /// </summary>
    public class MeetingAttendanceRecord : ObservableObject
    {
        /// <summary>
        /// Tracks Date: the Date setter recomputes this field through SetExpiryDate whenever Date
        /// actually changes.
        /// </summary>
        private DateTime _expiryDate;
        private DateTime _date;
        /// <summary>
        /// Starts at -2, the same value named by the DefaultValue attribute on LanguageGroupID.
        /// This keeps a fresh record and Json.NET's default-value handling in agreement about the
        /// unset group.
        /// </summary>
        private int _languageGroupID = -2;
        /// <summary>
        /// A null count means no value was entered for that week. Totals treat null and 0 alike,
        /// but averages and warning flags tell them apart.
        /// </summary>
        private int? _week1Midweek;
        private int? _week1Weekend;
        private int? _week2Midweek;
        private int? _week2Weekend;
        private int? _week3Midweek;
        private int? _week3Weekend;
        private int? _week4Midweek;
        private int? _week4Weekend;
        private int? _week5Midweek;
        private int? _week5Weekend;
        /// <summary>
        /// The Online fields mirror the unsuffixed ones slot for slot. Week N of each set is added
        /// together by the matching WeekNMidweekCombined or WeekNWeekendCombined property.
        /// </summary>
        private int? _week1MidweekOnline;
        private int? _week1WeekendOnline;
        private int? _week2MidweekOnline;
        private int? _week2WeekendOnline;
        private int? _week3MidweekOnline;
        private int? _week3WeekendOnline;
        private int? _week4MidweekOnline;
        private int? _week4WeekendOnline;
        private int? _week5MidweekOnline;
        private int? _week5WeekendOnline;
        /// <summary>
        /// The Custom fields are the third parallel set and line up with the same week slots as the
        /// other two.
        /// </summary>
        private int? _week1MidweekCustom;
        private int? _week1WeekendCustom;
        private int? _week2MidweekCustom;
        private int? _week2WeekendCustom;
        private int? _week3MidweekCustom;
        private int? _week3WeekendCustom;
        private int? _week4MidweekCustom;
        private int? _week4WeekendCustom;
        private int? _week5MidweekCustom;
        private int? _week5WeekendCustom;

        /// <summary>
        /// The key is the full date as eight digits, then a hyphen, then the group ID. With the
        /// default group -2, the key ends in a double hyphen followed by 2. Because the key depends
        /// on two properties, both the Date and LanguageGroupID setters raise a change for ID.
        /// </summary>
        public string ID
        {
            get { return this.Date.ToString("yyyyMMdd") + "-" + this.LanguageGroupID.ToString(); }
        }

        /// <summary>
        /// Include makes Json.NET write the value even when it is 0, whatever the serializer's
        /// general default-value setting is.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Always written as well. The equality check in the setter means assigning the current
        /// value raises no notification.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate
        {
            get { return this._expiryDate; }
            set
            {
                if (this._expiryDate != value)
                {
                    this._expiryDate = value;
                    this.RaisePropertyChanged(nameof(this.ExpiryDate));
                }
            }
        }

        /// <summary>
        /// The expiry is Date plus a fixed day count from ProgramConstants. The Date setter already
        /// calls this, so callers only need it to recompute without changing Date.
        /// </summary>
        public void SetExpiryDate()
        {
            this.ExpiryDate = this.Date.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_MEETING_ATTENDANCE_RECORDS);
        }

        /// <summary>
        /// A change of Date raises Date and ID, then recomputes ExpiryDate. An expiry assigned
        /// directly is therefore replaced by the next real change of Date, while assigning an equal
        /// Date leaves it untouched.
        /// </summary>
        [JsonProperty(PropertyName = "dt")]
        public DateTime Date
        {
            get { return this._date; }
            set
            {
                if (this._date != value)
                {
                    this._date = value;
                    this.RaisePropertyChanged(nameof(this.Date));
                    this.RaisePropertyChanged(nameof(this.ID));
                    this.SetExpiryDate();
                }
            }
        }

        /// <summary>
        /// Shows year and month only. Two records whose dates fall on different days of one month
        /// get the same name but different IDs. Json.NET does not store it.
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get { return this.Date.ToString("yyyy MM"); }
        }

        /// <summary>
        /// Stored as "k". The -2 here must stay equal to the field initializer, or a new record
        /// would not count as holding the default.
        /// </summary>
        [DefaultValue(-2)]
        [JsonProperty(PropertyName = "k")]
        public int LanguageGroupID
        {
            get { return this._languageGroupID; }
            set
            {
                if (this._languageGroupID != value)
                {
                    this._languageGroupID = value;
                    this.RaisePropertyChanged(nameof(this.LanguageGroupID));
                    this.RaisePropertyChanged(nameof(this.ID));
                }
            }
        }

        /// <summary>
        /// The one- and two-letter JSON names are the stored format, so renaming one leaves
        /// previously saved values unread on load. The != test on int? treats null and a number as
        /// different, so clearing a count also refreshes every derived value.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public int? Week1Midweek
        {
            get { return this._week1Midweek; }
            set
            {
                if (this._week1Midweek != value)
                {
                    this._week1Midweek = value;
                    this.RaisePropertyChanged(nameof(this.Week1Midweek));
                    this.RefreshTotalsAverages();
                }
            }
        }

        /// <summary>
        /// Same pattern as Week1Midweek: store, notify under its own name, then refresh the derived
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "b")]
        public int? Week1Weekend
        {
            get { return this._week1Weekend; }
            set
            {
                if (this._week1Weekend != value)
                {
                    this._week1Weekend = value;
                    this.RaisePropertyChanged(nameof(this.Week1Weekend));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "c")]
        public int? Week2Midweek
        {
            get { return this._week2Midweek; }
            set
            {
                if (this._week2Midweek != value)
                {
                    this._week2Midweek = value;
                    this.RaisePropertyChanged(nameof(this.Week2Midweek));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "d")]
        public int? Week2Weekend
        {
            get { return this._week2Weekend; }
            set
            {
                if (this._week2Weekend != value)
                {
                    this._week2Weekend = value;
                    this.RaisePropertyChanged(nameof(this.Week2Weekend));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "e")]
        public int? Week3Midweek
        {
            get { return this._week3Midweek; }
            set
            {
                if (this._week3Midweek != value)
                {
                    this._week3Midweek = value;
                    this.RaisePropertyChanged(nameof(this.Week3Midweek));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "f")]
        public int? Week3Weekend
        {
            get { return this._week3Weekend; }
            set
            {
                if (this._week3Weekend != value)
                {
                    this._week3Weekend = value;
                    this.RaisePropertyChanged(nameof(this.Week3Weekend));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "g")]
        public int? Week4Midweek
        {
            get { return this._week4Midweek; }
            set
            {
                if (this._week4Midweek != value)
                {
                    this._week4Midweek = value;
                    this.RaisePropertyChanged(nameof(this.Week4Midweek));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "h")]
        public int? Week4Weekend
        {
            get { return this._week4Weekend; }
            set
            {
                if (this._week4Weekend != value)
                {
                    this._week4Weekend = value;
                    this.RaisePropertyChanged(nameof(this.Week4Weekend));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "i")]
        public int? Week5Midweek
        {
            get { return this._week5Midweek; }
            set
            {
                if (this._week5Midweek != value)
                {
                    this._week5Midweek = value;
                    this.RaisePropertyChanged(nameof(this.Week5Midweek));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "j")]
        public int? Week5Weekend
        {
            get { return this._week5Weekend; }
            set
            {
                if (this._week5Weekend != value)
                {
                    this._week5Weekend = value;
                    this.RaisePropertyChanged(nameof(this.Week5Weekend));
                    this.RefreshTotalsAverages();
                }
            }
        }

        /// <summary>
        /// The Online set is stored as "l" to "u", resuming after "k", which LanguageGroupID uses.
        /// A new property needs a name not used anywhere else in the class.
        /// </summary>
        [JsonProperty(PropertyName = "l")]
        public int? Week1MidweekOnline
        {
            get { return this._week1MidweekOnline; }
            set
            {
                if (this._week1MidweekOnline != value)
                {
                    this._week1MidweekOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week1MidweekOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "m")]
        public int? Week1WeekendOnline
        {
            get { return this._week1WeekendOnline; }
            set
            {
                if (this._week1WeekendOnline != value)
                {
                    this._week1WeekendOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week1WeekendOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "n")]
        public int? Week2MidweekOnline
        {
            get { return this._week2MidweekOnline; }
            set
            {
                if (this._week2MidweekOnline != value)
                {
                    this._week2MidweekOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week2MidweekOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "o")]
        public int? Week2WeekendOnline
        {
            get { return this._week2WeekendOnline; }
            set
            {
                if (this._week2WeekendOnline != value)
                {
                    this._week2WeekendOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week2WeekendOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "p")]
        public int? Week3MidweekOnline
        {
            get { return this._week3MidweekOnline; }
            set
            {
                if (this._week3MidweekOnline != value)
                {
                    this._week3MidweekOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week3MidweekOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "q")]
        public int? Week3WeekendOnline
        {
            get { return this._week3WeekendOnline; }
            set
            {
                if (this._week3WeekendOnline != value)
                {
                    this._week3WeekendOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week3WeekendOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "r")]
        public int? Week4MidweekOnline
        {
            get { return this._week4MidweekOnline; }
            set
            {
                if (this._week4MidweekOnline != value)
                {
                    this._week4MidweekOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week4MidweekOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "s")]
        public int? Week4WeekendOnline
        {
            get { return this._week4WeekendOnline; }
            set
            {
                if (this._week4WeekendOnline != value)
                {
                    this._week4WeekendOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week4WeekendOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "t")]
        public int? Week5MidweekOnline
        {
            get { return this._week5MidweekOnline; }
            set
            {
                if (this._week5MidweekOnline != value)
                {
                    this._week5MidweekOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week5MidweekOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "u")]
        public int? Week5WeekendOnline
        {
            get { return this._week5WeekendOnline; }
            set
            {
                if (this._week5WeekendOnline != value)
                {
                    this._week5WeekendOnline = value;
                    this.RaisePropertyChanged(nameof(this.Week5WeekendOnline));
                    this.RefreshTotalsAverages();
                }
            }
        }

        /// <summary>
        /// The Custom set continues from "v" and moves to two-letter names from "aa" once single
        /// letters run out.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        public int? Week1MidweekCustom
        {
            get { return this._week1MidweekCustom; }
            set
            {
                if (this._week1MidweekCustom != value)
                {
                    this._week1MidweekCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week1MidweekCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "w")]
        public int? Week1WeekendCustom
        {
            get { return this._week1WeekendCustom; }
            set
            {
                if (this._week1WeekendCustom != value)
                {
                    this._week1WeekendCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week1WeekendCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "x")]
        public int? Week2MidweekCustom
        {
            get { return this._week2MidweekCustom; }
            set
            {
                if (this._week2MidweekCustom != value)
                {
                    this._week2MidweekCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week2MidweekCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "y")]
        public int? Week2WeekendCustom
        {
            get { return this._week2WeekendCustom; }
            set
            {
                if (this._week2WeekendCustom != value)
                {
                    this._week2WeekendCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week2WeekendCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "z")]
        public int? Week3MidweekCustom
        {
            get { return this._week3MidweekCustom; }
            set
            {
                if (this._week3MidweekCustom != value)
                {
                    this._week3MidweekCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week3MidweekCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "aa")]
        public int? Week3WeekendCustom
        {
            get { return this._week3WeekendCustom; }
            set
            {
                if (this._week3WeekendCustom != value)
                {
                    this._week3WeekendCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week3WeekendCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "ab")]
        public int? Week4MidweekCustom
        {
            get { return this._week4MidweekCustom; }
            set
            {
                if (this._week4MidweekCustom != value)
                {
                    this._week4MidweekCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week4MidweekCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "ac")]
        public int? Week4WeekendCustom
        {
            get { return this._week4WeekendCustom; }
            set
            {
                if (this._week4WeekendCustom != value)
                {
                    this._week4WeekendCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week4WeekendCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        [JsonProperty(PropertyName = "ad")]
        public int? Week5MidweekCustom
        {
            get { return this._week5MidweekCustom; }
            set
            {
                if (this._week5MidweekCustom != value)
                {
                    this._week5MidweekCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week5MidweekCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        /// <summary>
        /// This is the last stored count. Like the other twenty-nine, it is reached by the derived
        /// values only through WeekendCustomMeetings and Week5WeekendCombined.
        /// </summary>
        [JsonProperty(PropertyName = "ae")]
        public int? Week5WeekendCustom
        {
            get { return this._week5WeekendCustom; }
            set
            {
                if (this._week5WeekendCustom != value)
                {
                    this._week5WeekendCustom = value;
                    this.RaisePropertyChanged(nameof(this.Week5WeekendCustom));
                    this.RefreshTotalsAverages();
                }
            }
        }

        /// <summary>
        /// Each access builds a fresh list from the current fields, so editing the returned list
        /// never changes the record. Index i holds week i+1.
        /// </summary>
        [JsonIgnore] public List<int?> MidweekMeetings => new() { Week1Midweek, Week2Midweek, Week3Midweek, Week4Midweek, Week5Midweek };

        [JsonIgnore] public List<int?> WeekendMeetings => new() { Week1Weekend, Week2Weekend, Week3Weekend, Week4Weekend, Week5Weekend };

        /// <summary>
        /// Null slots count as 0. For example, 40, null, 35, null, null gives 75.
        /// </summary>
        [JsonIgnore] public int TotalMidweek => this.MidweekMeetings.Sum(i => i ?? 0);

        [JsonIgnore] public int TotalWeekend => this.WeekendMeetings.Sum(i => i ?? 0);

        /// <summary>
        /// Averages only the entered weeks, because LINQ's Average over int? skips nulls, then
        /// rounds half away from zero. For example, 41 and 42 with three nulls give 41.5, shown as
        /// 42. Entered zeros still count in the divisor, so 40 and 0 give 20. The guard returns 0
        /// when no slot is positive, which also ensures Value is read only when a non-null slot
        /// exists.
        /// </summary>
        [JsonIgnore]
        public double? AverageMidweek => this.MidweekMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.MidweekMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        /// <summary>
        /// Same rule and guard as AverageMidweek, applied to the weekend slots.
        /// </summary>
        [JsonIgnore]
        public double? AverageWeekend => this.WeekendMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.WeekendMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        /// <summary>
        /// Counts the weeks with a positive value in each set and takes the largest count rather
        /// than the sum. Four unsuffixed weeks and five Online weeks therefore give 5, not 9.
        /// </summary>
        [JsonIgnore]
        public int NumberMidweek => new[]
        {
            this.MidweekMeetings.Count(x => x.HasValue && x > 0),
            this.MidweekOnlineMeetings.Count(x => x.HasValue && x > 0),
            this.MidweekCustomMeetings.Count(x => x.HasValue && x > 0)
        }.Max();

        /// <summary>
        /// Weekend counterpart of NumberMidweek, with the same largest-count rule.
        /// </summary>
        [JsonIgnore]
        public int NumberWeekend => new[]
        {
            this.WeekendMeetings.Count(x => x.HasValue && x > 0),
            this.WeekendOnlineMeetings.Count(x => x.HasValue && x > 0),
            this.WeekendCustomMeetings.Count(x => x.HasValue && x > 0)
        }.Max();

        /// <summary>
        /// Built fresh on every read like MidweekMeetings, with the same index-to-week order.
        /// </summary>
        [JsonIgnore] public List<int?> MidweekOnlineMeetings => new() { Week1MidweekOnline, Week2MidweekOnline, Week3MidweekOnline, Week4MidweekOnline, Week5MidweekOnline };

        [JsonIgnore] public List<int?> WeekendOnlineMeetings => new() { Week1WeekendOnline, Week2WeekendOnline, Week3WeekendOnline, Week4WeekendOnline, Week5WeekendOnline };

        /// <summary>
        /// Null slots add 0, as in TotalMidweek.
        /// </summary>
        [JsonIgnore] public int TotalMidweekOnline => this.MidweekOnlineMeetings.Sum(i => i ?? 0);

        [JsonIgnore] public int TotalWeekendOnline => this.WeekendOnlineMeetings.Sum(i => i ?? 0);

        /// <summary>
        /// Same rule and guard as AverageMidweek, applied to the Online set.
        /// </summary>
        [JsonIgnore]
        public double? AverageMidweekOnline => this.MidweekOnlineMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.MidweekOnlineMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        [JsonIgnore]
        public double? AverageWeekendOnline => this.WeekendOnlineMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.WeekendOnlineMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        /// <summary>
        /// Built fresh on every read. Besides the Custom totals, it feeds NumberMidweek,
        /// AverageMidweekCombined and the warning flags.
        /// </summary>
        [JsonIgnore] public List<int?> MidweekCustomMeetings => new() { Week1MidweekCustom, Week2MidweekCustom, Week3MidweekCustom, Week4MidweekCustom, Week5MidweekCustom };

        [JsonIgnore] public List<int?> WeekendCustomMeetings => new() { Week1WeekendCustom, Week2WeekendCustom, Week3WeekendCustom, Week4WeekendCustom, Week5WeekendCustom };

        [JsonIgnore] public int TotalMidweekCustom => this.MidweekCustomMeetings.Sum(i => i ?? 0);

        [JsonIgnore] public int TotalWeekendCustom => this.WeekendCustomMeetings.Sum(i => i ?? 0);

        /// <summary>
        /// Same rule and guard as AverageMidweek, applied to the Custom set.
        /// </summary>
        [JsonIgnore]
        public double? AverageMidweekCustom => this.MidweekCustomMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.MidweekCustomMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        [JsonIgnore]
        public double? AverageWeekendCustom => this.WeekendCustomMeetings.Any(x => x.HasValue && x.Value > 0)
            ? Math.Round(this.WeekendCustomMeetings.Average().Value, 0, MidpointRounding.AwayFromZero)
            : 0;

        /// <summary>
        /// Sums the three sets for one slot with nulls as 0, so the result is never null despite
        /// the int? type. For example, 30, null and 12 give 42, and three nulls give 0.
        /// </summary>
        [JsonIgnore]
        public int? Week1MidweekCombined => (this.Week1Midweek ?? 0) + (this.Week1MidweekOnline ?? 0) + (this.Week1MidweekCustom ?? 0);

        [JsonIgnore]
        public int? Week2MidweekCombined => (this.Week2Midweek ?? 0) + (this.Week2MidweekOnline ?? 0) + (this.Week2MidweekCustom ?? 0);

        [JsonIgnore]
        public int? Week3MidweekCombined => (this.Week3Midweek ?? 0) + (this.Week3MidweekOnline ?? 0) + (this.Week3MidweekCustom ?? 0);

        [JsonIgnore]
        public int? Week4MidweekCombined => (this.Week4Midweek ?? 0) + (this.Week4MidweekOnline ?? 0) + (this.Week4MidweekCustom ?? 0);

        [JsonIgnore]
        public int? Week5MidweekCombined => (this.Week5Midweek ?? 0) + (this.Week5MidweekOnline ?? 0) + (this.Week5MidweekCustom ?? 0);

        /// <summary>
        /// Weekend version of the per-week sum, using the same null-as-zero rule.
        /// </summary>
        [JsonIgnore]
        public int? Week1WeekendCombined => (this.Week1Weekend ?? 0) + (this.Week1WeekendOnline ?? 0) + (this.Week1WeekendCustom ?? 0);

        [JsonIgnore]
        public int? Week2WeekendCombined => (this.Week2Weekend ?? 0) + (this.Week2WeekendOnline ?? 0) + (this.Week2WeekendCustom ?? 0);

        [JsonIgnore]
        public int? Week3WeekendCombined => (this.Week3Weekend ?? 0) + (this.Week3WeekendOnline ?? 0) + (this.Week3WeekendCustom ?? 0);

        [JsonIgnore]
        public int? Week4WeekendCombined => (this.Week4Weekend ?? 0) + (this.Week4WeekendOnline ?? 0) + (this.Week4WeekendCustom ?? 0);

        [JsonIgnore]
        public int? Week5WeekendCombined => (this.Week5Weekend ?? 0) + (this.Week5WeekendOnline ?? 0) + (this.Week5WeekendCustom ?? 0);

        /// <summary>
        /// Equals the sum of the five per-week Combined values, because both treat nulls as 0.
        /// </summary>
        [JsonIgnore]
        public int TotalMidweekCombined => this.TotalMidweek + this.TotalMidweekOnline + this.TotalMidweekCustom;

        [JsonIgnore]
        public int TotalWeekendCombined => this.TotalWeekend + this.TotalWeekendOnline + this.TotalWeekendCustom;

        /// <summary>
        /// Adds the three unrounded set averages, each over its own non-null slots, with an
        /// all-null set counting as 0, then rounds once. This can differ from adding the rounded
        /// per-set averages. With 41 and 42 unsuffixed (41.5) and 10 and 11 Online (10.5), this
        /// gives 52, while AverageMidweek plus AverageMidweekOnline gives 42 + 11 = 53. There is no
        /// positive-value guard here, but a set of entered zeros still adds 0.
        /// </summary>
        [JsonIgnore]
        public double? AverageMidweekCombined => Math.Round((this.MidweekMeetings.Average() ?? 0) + (this.MidweekOnlineMeetings.Average() ?? 0) + (this.MidweekCustomMeetings.Average() ?? 0), 0,
            MidpointRounding.AwayFromZero);

        /// <summary>
        /// Weekend counterpart of AverageMidweekCombined, with the same single rounding after the
        /// sum.
        /// </summary>
        [JsonIgnore]
        public double? AverageWeekendCombined =>
            Math.Round((this.WeekendMeetings.Average() ?? 0) + (this.WeekendOnlineMeetings.Average() ?? 0) + (this.WeekendCustomMeetings.Average() ?? 0), 0, MidpointRounding.AwayFromZero);

        /// <summary>
        /// True when, for any week and meeting, the three sets are only partly filled: at least one
        /// slot has a value and at least one is null. For example, week 2 midweek with 30
        /// unsuffixed and both other slots null gives true. All three null or all three set do not
        /// count.
        /// </summary>
        [JsonIgnore]
        public bool ShowOnlineAndCustomEmptyValueWarning
        {
            get
            {
                // The bound of 5 matches the five entries of every list. The loop returns at the
                // first partly filled slot.
                for (int i = 0; i < 5; i++)
                {
                    // The first clause holds when some slot is null and the second when some slot
                    // has a value. Both hold only for a mixed slot.
                    if ((!this.MidweekMeetings[i].HasValue || !this.MidweekOnlineMeetings[i].HasValue || !this.MidweekCustomMeetings[i].HasValue)
                        && (this.MidweekMeetings[i].HasValue || this.MidweekOnlineMeetings[i].HasValue || this.MidweekCustomMeetings[i].HasValue))
                        return true;
                    if ((!this.WeekendMeetings[i].HasValue || !this.WeekendOnlineMeetings[i].HasValue || !this.WeekendCustomMeetings[i].HasValue)
                        && (this.WeekendMeetings[i].HasValue || this.WeekendOnlineMeetings[i].HasValue || this.WeekendCustomMeetings[i].HasValue))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same partly-filled test, but only between the unsuffixed and Online sets, so a missing
        /// Custom value never sets this flag.
        /// </summary>
        [JsonIgnore]
        public bool ShowOnlineEmptyValueWarning
        {
            get
            {
                for (int i = 0; i < 5; i++)
                {
                    if ((!this.MidweekMeetings[i].HasValue || !this.MidweekOnlineMeetings[i].HasValue) && (this.MidweekMeetings[i].HasValue || this.MidweekOnlineMeetings[i].HasValue))
                        return true;
                    if ((!this.WeekendMeetings[i].HasValue || !this.WeekendOnlineMeetings[i].HasValue) && (this.WeekendMeetings[i].HasValue || this.WeekendOnlineMeetings[i].HasValue))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same test between the unsuffixed and Custom sets only. Online values are not consulted.
        /// </summary>
        [JsonIgnore]
        public bool ShowCustomEmptyValueWarning
        {
            get
            {
                for (int i = 0; i < 5; i++)
                {
                    if ((!this.MidweekMeetings[i].HasValue || !this.MidweekCustomMeetings[i].HasValue) && (this.MidweekMeetings[i].HasValue || this.MidweekCustomMeetings[i].HasValue))
                        return true;

                    if ((!this.WeekendMeetings[i].HasValue || !this.WeekendCustomMeetings[i].HasValue) && (this.WeekendMeetings[i].HasValue || this.WeekendCustomMeetings[i].HasValue))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Json.NET ignores this property, so it is not stored with the record and is null after
        /// loading.
        /// </summary>
        [JsonIgnore]
        public string AppImportID { get; set; }

        /// <summary>
        /// Raises change notifications for the per-week Combined values, the totals and averages of
        /// each set, the combined totals and averages, and the three warning flags. These
        /// properties have no setters, so a binding re-reads them only on such a notification.
        /// Every count setter calls this after storing its value, so listeners always see the new
        /// count.
        /// </summary>
        private void RefreshTotalsAverages()
        {
            this.RaisePropertyChanged(nameof(this.Week1MidweekCombined));
            this.RaisePropertyChanged(nameof(this.Week2MidweekCombined));
            this.RaisePropertyChanged(nameof(this.Week3MidweekCombined));
            this.RaisePropertyChanged(nameof(this.Week4MidweekCombined));
            this.RaisePropertyChanged(nameof(this.Week5MidweekCombined));
            this.RaisePropertyChanged(nameof(this.Week1WeekendCombined));
            this.RaisePropertyChanged(nameof(this.Week2WeekendCombined));
            this.RaisePropertyChanged(nameof(this.Week3WeekendCombined));
            this.RaisePropertyChanged(nameof(this.Week4WeekendCombined));
            this.RaisePropertyChanged(nameof(this.Week5WeekendCombined));
            this.RaisePropertyChanged(nameof(this.TotalMidweek));
            this.RaisePropertyChanged(nameof(this.TotalWeekend));
            this.RaisePropertyChanged(nameof(this.AverageMidweek));
            this.RaisePropertyChanged(nameof(this.AverageWeekend));
            this.RaisePropertyChanged(nameof(this.TotalMidweekOnline));
            this.RaisePropertyChanged(nameof(this.TotalWeekendOnline));
            this.RaisePropertyChanged(nameof(this.AverageMidweekOnline));
            this.RaisePropertyChanged(nameof(this.AverageWeekendOnline));
            this.RaisePropertyChanged(nameof(this.TotalMidweekCustom));
            this.RaisePropertyChanged(nameof(this.TotalWeekendCustom));
            this.RaisePropertyChanged(nameof(this.AverageMidweekCustom));
            this.RaisePropertyChanged(nameof(this.AverageWeekendCustom));
            this.RaisePropertyChanged(nameof(this.TotalMidweekCombined));
            this.RaisePropertyChanged(nameof(this.TotalWeekendCombined));
            this.RaisePropertyChanged(nameof(this.AverageMidweekCombined));
            this.RaisePropertyChanged(nameof(this.AverageWeekendCombined));
            // The flags depend on whether slots are null, not on their size. They can flip when a
            // count is first entered or cleared, and stay unchanged when one number replaces
            // another.
            this.RaisePropertyChanged(nameof(this.ShowOnlineAndCustomEmptyValueWarning));
            this.RaisePropertyChanged(nameof(this.ShowOnlineEmptyValueWarning));
            this.RaisePropertyChanged(nameof(this.ShowCustomEmptyValueWarning));
        }
    }
}
