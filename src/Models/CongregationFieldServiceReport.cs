/*
 * Holds one congregation field-service report as a bindable record stored as JSON and identified
 * by its Date. Six groups (publishers, auxiliary, regular and special pioneers, field
 * missionaries, and reports to branch) each carry a count, a Bible-study figure and text lists.
 * The four pioneer and missionary groups also carry an hours figure. Notifying setters raise
 * PropertyChanged only on a real change, and every group count or study setter also raises the
 * matching computed total so bound views refresh. ClearValues zeroes the figures and empties the
 * lists through those setters so the report can be filled again for the same Date.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using JW_Scheduler.UI_Objects;


namespace JW_Scheduler.Models
{
    public class CongregationFieldServiceReport : ObservableObject
    {
        /// <summary>
        /// Derived and never settable: the Date's year, month and day are joined as eight digits
        /// and the time is dropped, so any two Date values on the same calendar day give the same
        /// ID. Because there is no setter, the Date setter raises the change notification for ID.
        /// </summary>
        public string ID { get { return Date.ToString("yyyyMMdd"); } }

        /// <summary>
        /// Include keeps Timestamp and ExpiryDate in the JSON even at 0 or DateTime.MinValue.
        /// Neither ClearValues nor any setter in this class touches them, so they change only when
        /// assigned from outside.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Every list is reset to "" and every count, Bible-study figure, hours value and summary
        /// figure to zero through the public setters. Each value that actually changes raises
        /// PropertyChanged, and the group setters fire TotalCount and TotalBibleStudies once per
        /// changed input. Date, Submitted, Timestamp, ExpiryDate, Baptised, ActiveList,
        /// IrregularList and InactiveList keep their values.
        /// </summary>
        public void ClearValues()
        {
            // Chained assignment runs right to left, giving every property in the chain the same
            // "" in turn. The plain auto-properties in these chains, such as PublishersBSList and
            // the hours lists, end up as "" instead of null but raise no notification.
            PublishersList = PublishersBSList = "";
            AuxiliaryPioneersList = AuxiliaryPioneersHoursList = AuxiliaryPioneersBSList = "";
            RegularPioneersList = RegularPioneersHoursList = RegularPioneersBSList = "";
            SpecialPioneersList = SpecialPioneersHoursList = SpecialPioneersBSList = "";
            FieldMissionariesList = FieldMissionariesHoursList = FieldMissionariesBSList = "";
            ReportsToBranchList = ReportsToBranchHoursList = ReportsToBranchBSList = "";
            ReactivatedPublishersList = NewInactivePublishersList = "";

            // Zeroing all six group counts and all six Bible-study figures here also brings the
            // computed TotalCount and TotalBibleStudies to 0.
            PublishersCount = PublishersBibleStudies =
            AuxiliaryPioneersCount = AuxiliaryPioneersBibleStudies =
            RegularPioneersCount = RegularPioneersBibleStudies =
            SpecialPioneersCount = SpecialPioneersBibleStudies =
            FieldMissionariesCount = FieldMissionariesBibleStudies =
            ReportsToBranchCount = ReportsToBranchBibleStudies =
            ReactivatedPublishersCount = NewInactivePublishersCount = 0;

            // Hours are float and reset one by one; publishers and reports-to-branch have no hours
            // figure to reset.
            AuxiliaryPioneersHours = 0;
            RegularPioneersHours = 0;
            SpecialPioneersHours = 0;
            FieldMissionariesHours = 0;

            // These three counts are reset, but the matching ActiveList, IrregularList and
            // InactiveList text is left as it was.
            InactivePublishersCount = ActivePublishersCount = IrregularPublishersCount = 0;
            AverageWeekendMeetingAttendance = 0;
            // MS is zeroed here like the other summary figures, while Baptised, declared alongside
            // them, is not part of this line.
            Elders = MS = FSGroups = UnbaptisedPublishersCount = Removed = 0;
        }

        #region Properties

        private DateTime _date;
        [JsonProperty(PropertyName = "dt")]
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                    // ID is computed from Date and has no setter of its own, so without this line
                    // views bound to ID would keep showing the old day after Date changes.
                    RaisePropertyChanged("ID");
                }
            }
        }

        private bool _submitted;
        /// <summary>
        /// Plain flag with change notification. Nothing in this class reads it, and ClearValues
        /// does not reset it.
        /// </summary>
        [JsonProperty(PropertyName = "a")]
        public bool Submitted
        {
            get
            {
                return _submitted;
            }
            set
            {
                if (_submitted != value)
                {
                    _submitted = value;
                    RaisePropertyChanged("Submitted");
                }
            }
        }

        private string _publishersList = "";
        /// <summary>
        /// The field starts as "" and DefaultValue("") marks an empty list as the default for the
        /// serializer. If the key is missing on load, the empty initializer stays in place rather
        /// than null.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string PublishersList
        {
            get
            {
                return _publishersList;
            }
            set
            {
                if (_publishersList != value)
                {
                    _publishersList = value;
                    RaisePropertyChanged("PublishersList");
                }
            }
        }

        private string _auxiliaryPioneersList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string AuxiliaryPioneersList
        {
            get
            {
                return _auxiliaryPioneersList;
            }
            set
            {
                if (_auxiliaryPioneersList != value)
                {
                    _auxiliaryPioneersList = value;
                    RaisePropertyChanged("AuxiliaryPioneersList");
                }
            }
        }

        private string _regularPioneersList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "d")]
        public string RegularPioneersList
        {
            get
            {
                return _regularPioneersList;
            }
            set
            {
                if (_regularPioneersList != value)
                {
                    _regularPioneersList = value;
                    RaisePropertyChanged("RegularPioneersList");
                }
            }
        }

        private string _specialPioneersList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "e")]
        public string SpecialPioneersList
        {
            get
            {
                return _specialPioneersList;
            }
            set
            {
                if (_specialPioneersList != value)
                {
                    _specialPioneersList = value;
                    RaisePropertyChanged("SpecialPioneersList");
                }
            }
        }

        private string _fieldMissionariesList = "";
        /// <summary>
        /// The JSON keys do not run in alphabetical order across groups ("ca" here, "cb" to "cf"
        /// further down), so check the whole class before adding a key, since each name must be
        /// unique within it. Renaming any key makes stored reports lose that value on load.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "ca")]
        public string FieldMissionariesList
        {
            get
            {
                return _fieldMissionariesList;
            }
            set
            {
                if (_fieldMissionariesList != value)
                {
                    _fieldMissionariesList = value;
                    RaisePropertyChanged("FieldMissionariesList");
                }
            }
        }

        private string _reportsToBranchList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "f")]
        public string ReportsToBranchList
        {
            get
            {
                return _reportsToBranchList;
            }
            set
            {
                if (_reportsToBranchList != value)
                {
                    _reportsToBranchList = value;
                    RaisePropertyChanged("ReportsToBranchList");
                }
            }
        }

        private string _activeList = "";
        /// <summary>
        /// ActiveList, IrregularList and InactiveList are the only lists ClearValues leaves
        /// untouched, and none of them feeds TotalCount.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "g")]
        public string ActiveList
        {
            get
            {
                return _activeList;
            }
            set
            {
                if (_activeList != value)
                {
                    _activeList = value;
                    RaisePropertyChanged("ActiveList");
                }
            }
        }

        private string _irregularList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
        public string IrregularList
        {
            get
            {
                return _irregularList;
            }
            set
            {
                if (_irregularList != value)
                {
                    _irregularList = value;
                    RaisePropertyChanged("IrregularList");
                }
            }
        }

        private string _inactiveList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string InactiveList
        {
            get
            {
                return _inactiveList;
            }
            set
            {
                if (_inactiveList != value)
                {
                    _inactiveList = value;
                    RaisePropertyChanged("InactiveList");
                }
            }
        }

        private string _newInactivePublishersList = "";
        /// <summary>
        /// NewInactivePublishersList and ReactivatedPublishersList pair with the counts keyed "bq"
        /// and "br"; ClearValues empties both lists and zeroes both counts.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string NewInactivePublishersList
        {
            get
            {
                return _newInactivePublishersList;
            }
            set
            {
                if (_newInactivePublishersList != value)
                {
                    _newInactivePublishersList = value;
                    RaisePropertyChanged("NewInactivePublishersList");
                }
            }
        }

        private string _reactivatedPublishersList = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "k")]
        public string ReactivatedPublishersList
        {
            get
            {
                return _reactivatedPublishersList;
            }
            set
            {
                if (_reactivatedPublishersList != value)
                {
                    _reactivatedPublishersList = value;
                    RaisePropertyChanged("ReactivatedPublishersList");
                }
            }
        }

        private int _publishersCount;
        /// <summary>
        /// Each of the six group counts raises TotalCount after its own change. A group added to
        /// TotalCount needs the same extra raise in its setter, or bound totals stay stale until
        /// some other count changes.
        /// </summary>
        [JsonProperty(PropertyName = "l")]
        public int PublishersCount
        {
            get
            {
                return _publishersCount;
            }
            set
            {
                if (_publishersCount != value)
                {
                    _publishersCount = value;
                    RaisePropertyChanged("PublishersCount");
                    // The total is read fresh on every access, so raising its name is enough for
                    // bindings to pick up the new sum.
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private int _publishersBibleStudies;
        /// <summary>
        /// Each group's Bible-study setter likewise raises TotalBibleStudies after its own change.
        /// </summary>
        [JsonProperty(PropertyName = "q")]
        public int PublishersBibleStudies
        {
            get
            {
                return _publishersBibleStudies;
            }
            set
            {
                if (_publishersBibleStudies != value)
                {
                    _publishersBibleStudies = value;
                    RaisePropertyChanged("PublishersBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no initializer: it is null until assigned or until ClearValues
        /// sets it to "", and it raises no PropertyChanged, so bindings do not see direct
        /// assignments.
        /// </summary>
        [JsonProperty(PropertyName = "v")]
        public string PublishersBSList { get; set; }

        private int _auxiliaryPioneersCount;
        [JsonProperty(PropertyName = "w")]
        public int AuxiliaryPioneersCount
        {
            get
            {
                return _auxiliaryPioneersCount;
            }
            set
            {
                if (_auxiliaryPioneersCount != value)
                {
                    _auxiliaryPioneersCount = value;
                    RaisePropertyChanged("AuxiliaryPioneersCount");
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private float _auxiliaryPioneersHours;
        /// <summary>
        /// Hours are float, so fractional values are kept. The change check compares exactly, so
        /// any different value, however small, raises the notification. No total is computed for
        /// hours.
        /// </summary>
        [JsonProperty(PropertyName = "z")]
        public float AuxiliaryPioneersHours
        {
            get
            {
                return _auxiliaryPioneersHours;
            }
            set
            {
                if (_auxiliaryPioneersHours != value)
                {
                    _auxiliaryPioneersHours = value;
                    RaisePropertyChanged("AuxiliaryPioneersHours");
                }
            }
        }

        private int _auxiliaryPioneersBibleStudies;
        [JsonProperty(PropertyName = "ab")]
        public int AuxiliaryPioneersBibleStudies
        {
            get
            {
                return _auxiliaryPioneersBibleStudies;
            }
            set
            {
                if (_auxiliaryPioneersBibleStudies != value)
                {
                    _auxiliaryPioneersBibleStudies = value;
                    RaisePropertyChanged("AuxiliaryPioneersBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        /// <summary>
        /// Each pioneer and missionary group's hours and Bible-study text lists are plain
        /// auto-properties that behave like PublishersBSList.
        /// </summary>
        [JsonProperty(PropertyName = "ae")]
        public string AuxiliaryPioneersHoursList { get; set; }
        [JsonProperty(PropertyName = "ag")]
        public string AuxiliaryPioneersBSList { get; set; }

        private int _regularPioneersCount;
        /// <summary>
        /// The regular pioneer group repeats the auxiliary pattern: count and studies raise their
        /// totals, and hours raise only their own name.
        /// </summary>
        [JsonProperty(PropertyName = "ah")]
        public int RegularPioneersCount
        {
            get
            {
                return _regularPioneersCount;
            }
            set
            {
                if (_regularPioneersCount != value)
                {
                    _regularPioneersCount = value;
                    RaisePropertyChanged("RegularPioneersCount");
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private float _regularPioneersHours;
        [JsonProperty(PropertyName = "ak")]
        public float RegularPioneersHours
        {
            get
            {
                return _regularPioneersHours;
            }
            set
            {
                if (_regularPioneersHours != value)
                {
                    _regularPioneersHours = value;
                    RaisePropertyChanged("RegularPioneersHours");
                }
            }
        }

        private int _regularPioneersBibleStudies;
        [JsonProperty(PropertyName = "am")]
        public int RegularPioneersBibleStudies
        {
            get
            {
                return _regularPioneersBibleStudies;
            }
            set
            {
                if (_regularPioneersBibleStudies != value)
                {
                    _regularPioneersBibleStudies = value;
                    RaisePropertyChanged("RegularPioneersBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        [JsonProperty(PropertyName = "ap")]
        public string RegularPioneersHoursList { get; set; }
        [JsonProperty(PropertyName = "ar")]
        public string RegularPioneersBSList { get; set; }

        private int _specialPioneersCount;
        /// <summary>
        /// The special pioneer group follows the same pattern, and all five of its members are
        /// reset by ClearValues.
        /// </summary>
        [JsonProperty(PropertyName = "as")]
        public int SpecialPioneersCount
        {
            get
            {
                return _specialPioneersCount;
            }
            set
            {
                if (_specialPioneersCount != value)
                {
                    _specialPioneersCount = value;
                    RaisePropertyChanged("SpecialPioneersCount");
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private float _specialPioneersHours;
        [JsonProperty(PropertyName = "av")]
        public float SpecialPioneersHours
        {
            get
            {
                return _specialPioneersHours;
            }
            set
            {
                if (_specialPioneersHours != value)
                {
                    _specialPioneersHours = value;
                    RaisePropertyChanged("SpecialPioneersHours");
                }
            }
        }

        private int _specialPioneersBibleStudies;
        [JsonProperty(PropertyName = "ax")]
        public int SpecialPioneersBibleStudies
        {
            get
            {
                return _specialPioneersBibleStudies;
            }
            set
            {
                if (_specialPioneersBibleStudies != value)
                {
                    _specialPioneersBibleStudies = value;
                    RaisePropertyChanged("SpecialPioneersBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        [JsonProperty(PropertyName = "ba")]
        public string SpecialPioneersHoursList { get; set; }
        [JsonProperty(PropertyName = "bc")]
        public string SpecialPioneersBSList { get; set; }

        private int _fieldMissionariesCount;
        /// <summary>
        /// Field missionaries use the "c*" key series. Their count and studies feed the totals
        /// exactly as the pioneer groups do.
        /// </summary>
        [JsonProperty(PropertyName = "cb")]
        public int FieldMissionariesCount
        {
            get
            {
                return _fieldMissionariesCount;
            }
            set
            {
                if (_fieldMissionariesCount != value)
                {
                    _fieldMissionariesCount = value;
                    RaisePropertyChanged("FieldMissionariesCount");
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private float _fieldMissionariesHours;
        [JsonProperty(PropertyName = "cc")]
        public float FieldMissionariesHours
        {
            get
            {
                return _fieldMissionariesHours;
            }
            set
            {
                if (_fieldMissionariesHours != value)
                {
                    _fieldMissionariesHours = value;
                    RaisePropertyChanged("FieldMissionariesHours");
                }
            }
        }

        private int _fieldMissionariesBibleStudies;
        [JsonProperty(PropertyName = "cd")]
        public int FieldMissionariesBibleStudies
        {
            get
            {
                return _fieldMissionariesBibleStudies;
            }
            set
            {
                if (_fieldMissionariesBibleStudies != value)
                {
                    _fieldMissionariesBibleStudies = value;
                    RaisePropertyChanged("FieldMissionariesBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        [JsonProperty(PropertyName = "ce")]
        public string FieldMissionariesHoursList { get; set; }
        [JsonProperty(PropertyName = "cf")]
        public string FieldMissionariesBSList { get; set; }


        private int _reportsToBranchCount;
        /// <summary>
        /// Reports to branch has a count, Bible studies and two text lists but no hours figure, yet
        /// ClearValues still empties its ReportsToBranchHoursList.
        /// </summary>
        [JsonProperty(PropertyName = "bd")]
        public int ReportsToBranchCount
        {
            get
            {
                return _reportsToBranchCount;
            }
            set
            {
                if (_reportsToBranchCount != value)
                {
                    _reportsToBranchCount = value;
                    RaisePropertyChanged("ReportsToBranchCount");
                    RaisePropertyChanged("TotalCount");
                }
            }
        }

        private int _reportsToBranchBibleStudies;
        [JsonProperty(PropertyName = "bi")]
        public int ReportsToBranchBibleStudies
        {
            get
            {
                return _reportsToBranchBibleStudies;
            }
            set
            {
                if (_reportsToBranchBibleStudies != value)
                {
                    _reportsToBranchBibleStudies = value;
                    RaisePropertyChanged("ReportsToBranchBibleStudies");
                    RaisePropertyChanged("TotalBibleStudies");
                }
            }
        }

        [JsonProperty(PropertyName = "bl")]
        public string ReportsToBranchHoursList { get; set; }
        [JsonProperty(PropertyName = "bn")]
        public string ReportsToBranchBSList { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of stored data; it is summed on every read. For example, 40
        /// publishers, 3 auxiliary pioneers, 5 regular pioneers and 0 in the other three groups
        /// give 48. The active, inactive, irregular and other summary counts are not part of it.
        /// </summary>
        [JsonIgnore]
        public int TotalCount { get { return PublishersCount + AuxiliaryPioneersCount + RegularPioneersCount + SpecialPioneersCount + FieldMissionariesCount + ReportsToBranchCount; } }
        /// <summary>
        /// Same pattern over the six Bible-study figures: 12, 2, 6, 0, 0 and 1 give 21.
        /// </summary>
        [JsonIgnore]
        public int TotalBibleStudies { get { return PublishersBibleStudies + AuxiliaryPioneersBibleStudies + RegularPioneersBibleStudies + SpecialPioneersBibleStudies + FieldMissionariesBibleStudies + ReportsToBranchBibleStudies; } }


        /// <summary>
        /// The summary figures from here on have no computed total and raise only their own
        /// PropertyChanged. ClearValues zeroes all of them except Baptised.
        /// </summary>
        private int _activePublishersCount;
        [JsonProperty(PropertyName = "bbo")]
        public int ActivePublishersCount
        {
            get
            {
                return _activePublishersCount;
            }
            set
            {
                if (_activePublishersCount != value)
                {
                    _activePublishersCount = value;
                    RaisePropertyChanged("ActivePublishersCount");
                }
            }
        }

        private int _inactivePublishersCount;
        [JsonProperty(PropertyName = "bbp")]
        public int InactivePublishersCount
        {
            get
            {
                return _inactivePublishersCount;
            }
            set
            {
                if (_inactivePublishersCount != value)
                {
                    _inactivePublishersCount = value;
                    RaisePropertyChanged("InactivePublishersCount");
                }
            }
        }

        private int _newInactivePublishersCount;
        [JsonProperty(PropertyName = "bq")]
        public int NewInactivePublishersCount
        {
            get
            {
                return _newInactivePublishersCount;
            }
            set
            {
                if (_newInactivePublishersCount != value)
                {
                    _newInactivePublishersCount = value;
                    RaisePropertyChanged("NewInactivePublishersCount");
                }
            }
        }

        private int _reactivatedPublishersCount;
        [JsonProperty(PropertyName = "br")]
        public int ReactivatedPublishersCount
        {
            get
            {
                return _reactivatedPublishersCount;
            }
            set
            {
                if (_reactivatedPublishersCount != value)
                {
                    _reactivatedPublishersCount = value;
                    RaisePropertyChanged("ReactivatedPublishersCount");
                }
            }
        }

        private int _irregularPublishersCount;
        [JsonProperty(PropertyName = "bbs")]
        public int IrregularPublishersCount
        {
            get
            {
                return _irregularPublishersCount;
            }
            set
            {
                if (_irregularPublishersCount != value)
                {
                    _irregularPublishersCount = value;
                    RaisePropertyChanged("IrregularPublishersCount");
                }
            }
        }

        private int _unbaptisedPublishersCount;
        /// <summary>
        /// Kept separately from the six groups, so changing it leaves TotalCount unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "bbt")]
        public int UnbaptisedPublishersCount
        {
            get
            {
                return _unbaptisedPublishersCount;
            }
            set
            {
                if (_unbaptisedPublishersCount != value)
                {
                    _unbaptisedPublishersCount = value;
                    RaisePropertyChanged("UnbaptisedPublishersCount");
                }
            }
        }

        private int _elders;
        [JsonProperty(PropertyName = "bu")]
        public int Elders
        {
            get
            {
                return _elders;
            }
            set
            {
                if (_elders != value)
                {
                    _elders = value;
                    RaisePropertyChanged("Elders");
                }
            }
        }

        private int _ms;
        [JsonProperty(PropertyName = "bv")]
        public int MS
        {
            get
            {
                return _ms;
            }
            set
            {
                if (_ms != value)
                {
                    _ms = value;
                    RaisePropertyChanged("MS");
                }
            }
        }

        private int _fSGroups;
        [JsonProperty(PropertyName = "bw")]
        public int FSGroups
        {
            get
            {
                return _fSGroups;
            }
            set
            {
                if (_fSGroups != value)
                {
                    _fSGroups = value;
                    RaisePropertyChanged("FSGroups");
                }
            }
        }

        private int _baptised;
        /// <summary>
        /// This is the one summary figure ClearValues leaves unchanged, so a cleared report still
        /// carries the previous value until it is set again.
        /// </summary>
        [JsonProperty(PropertyName = "bx")]
        public int Baptised
        {
            get
            {
                return _baptised;
            }
            set
            {
                if (_baptised != value)
                {
                    _baptised = value;
                    RaisePropertyChanged("Baptised");
                }
            }
        }

        private int _removed;
        [JsonProperty(PropertyName = "by")]
        public int Removed
        {
            get
            {
                return _removed;
            }
            set
            {
                if (_removed != value)
                {
                    _removed = value;
                    RaisePropertyChanged("Removed");
                }
            }
        }

        private int _averageWeekendMeetingAttendance;
        /// <summary>
        /// Held as int, so only whole numbers are stored; any fractional part of an average is gone
        /// before it reaches this property.
        /// </summary>
        [JsonProperty(PropertyName = "bz")]
        public int AverageWeekendMeetingAttendance
        {
            get
            {
                return _averageWeekendMeetingAttendance;
            }
            set
            {
                if (_averageWeekendMeetingAttendance != value)
                {
                    _averageWeekendMeetingAttendance = value;
                    RaisePropertyChanged("AverageWeekendMeetingAttendance");
                }
            }
        }
        #endregion
    }
}
