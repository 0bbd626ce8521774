/*
 * Holds one person's record as a bindable object. Each stored value has a backing field and a
 * setter that raises a change event only when the new value differs. Many setters also raise
 * events for computed properties that read them, such as the name formats, ages, address checks
 * and app eligibility. Some setters cascade into other setters, for example Privilege into Active
 * and PioneerStatus, so one assignment can reset several flags, and each cascaded setter raises
 * its own events. Json.NET attributes map stored members to short JSON keys and exclude computed,
 * selection, import and upload members from the output. Delete turns a live record into a blanked
 * tombstone that carries a log string, a caller-supplied timestamp and an expiry date.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Derives from ObservableObject and calls RaisePropertyChanged with literal property names.
    /// Those strings must match the property names exactly: a misspelt or stale name still
    /// compiles, but no binding hears it. Renaming a property therefore means updating every string
    /// that mentions it, including strings raised from other setters, such as "IsAppPerson" from
    /// FirstName, Privilege, Moved, Removed, CLMStudent and DisableAppAccess.
    /// </summary>
    public class Person : ObservableObject
    {
        #region General Properties

        /// <summary>
        /// ID joins CongregationID and PersonID with a hyphen, so congregation "C1" and person 7
        /// give "C1-7". It is getter-only, so Json.NET writes it but has nothing to assign when
        /// reading; after a load it is rebuilt from the two source values. Include keeps it in the
        /// output even under serializer settings that drop default values.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public string ID
        {
            get
            {
                return CongregationID + "-" + PersonID.ToString();
            }
        }

        /// <summary>
        /// Has no change notification. Delete sets it from its argument. Include keeps the value in
        /// the JSON even when it is 0 under settings that omit defaults, so a reader can tell a
        /// zero stamp from a missing one.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public long Timestamp { get; set; }

        /// <summary>
        /// This plain auto-property raises no change event. For that reason Delete raises
        /// IsAppPerson itself after setting it, because IsAppPerson returns false for any record
        /// whose Deleted flag is true.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool Deleted { get; set; }

        /// <summary>
        /// The JSON attribute sits on the private backing field, so Json.NET reads and writes this
        /// field directly under its own name. It bypasses the ExpiryDate setter and its change
        /// notification when a record is loaded.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        private DateTime _expiryDate;
        /// <summary>
        /// Within this class only Delete assigns it: the current UTC time plus
        /// ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA days. The setter compares with != so that
        /// assigning the same instant raises nothing.
        /// </summary>
        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set
            {
                if (_expiryDate != value)
                {
                    _expiryDate = value;
                    RaisePropertyChanged("ExpiryDate");
                }
            }
        }

        /// <summary>
        /// Blanks a record in place instead of removing it, so the object stays in any collection
        /// that holds it. The steps run in a fixed order: flag it as deleted, capture the log text
        /// while the names still exist, stamp the time, then clear the personal fields through
        /// their setters so that every binding is told. The flags for permissions, duties and
        /// custom spiritual items are not touched, and neither are AwayPeriods or
        /// FuturePublicTalks.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            // This must run before the name fields are cleared two lines below, or the log would
            // hold only the spaces and the label. For example, FirstName "A", LastName "B" and
            // CongregationID "C1" give "A B, Congregaton ID: C1", spelled exactly as the code has
            // it.
            DeleteLog = FirstName + " " + LastName + ", Congregaton ID: " + CongregationID;
            Timestamp = timestamp;
            // A chained assignment evaluates from right to left and passes "" through each setter
            // in turn. Each changed property raises its own events, so FirstName also raises
            // FullName, DisplayName and IsAppPerson. A field that is already empty raises nothing.
            PhoneWork = PhoneMobile = PhoneHome = Email2 = Email = Coordinates = Address = FamilyName = Suffix = DisplayName = LastName = MiddleName = FirstName = KHKeyNumber = PublicNotes = PublicTalksCanGive = NotesEmergency = NotesSpiritual = Notes = CustomSpiritual6Text = CustomSpiritual5Text = CustomSpiritual4Text = "";
            // The nullable dates are cleared to null. Afterwards AgeYears and BaptisedYears report
            // "0" and AgeYearsNumber reports -1, because those getters test for null first.
            DateLastVisited = DateReinstated = DateOfFirstMonth = DateOfRemoved = DateOfPrivilege = DateOfPioneerSchool = DateOfRP = DateOfBaptism = DOB = CustomSpiritual7Date = CustomSpiritual3Date = CustomSpiritual2Date = CustomSpiritual1Date = null;
            // A new empty collection replaces the old one instead of clearing it. The setter
            // compares references, so it sees a new instance and raises LastPublisherRecord. Any
            // code still holding the old collection keeps its items.
            LastPublisherRecord = new ObservableCollection<PublisherReport>();
            FamilyHead = false;
            // This goes through the Privilege setter. If the value changes, the setter raises
            // Inactive and IsAppPerson, and it applies its Active and PioneerStatus cascades only
            // for Privilege.No or Privilege.UBP. PioneerStatus is set explicitly on the next line
            // in any case.
            Privilege = Privilege.PUB;
            PioneerStatus = PioneerStatusTypes.No;
            GroupResponsibility = GroupResponsibilities.None;
            FamilyID = 0;
            // Both coordinates become 0, not null. HasAddressCoordinates treats zero as absent, so
            // it reads false after a delete.
            AddressLongitude = AddressLatitude = 0;
            // The expiry is counted from the moment of deletion in UTC, independent of the
            // timestamp argument, whose units this class never interprets.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
            // Deleted has no notifying setter, and FirstName raises IsAppPerson only when its
            // value actually changes. This explicit call covers a record whose first name was
            // already empty, so bindings still learn that IsAppPerson is now false.
            RaisePropertyChanged("IsAppPerson");
        }

        // ID
        private string _congregationID = "";
        /// <summary>
        /// The setter also raises ID because ID is built from this value. DefaultValue("") matches
        /// the field initializer, so under settings that omit defaults an empty value is left out
        /// of the JSON and a load restores it from the initializer. The two must stay equal.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "cid")]
        public string CongregationID
        {
            get { return _congregationID; }
            set
            {
                if (_congregationID != value)
                {
                    _congregationID = value;
                    RaisePropertyChanged("CongregationID");
                    RaisePropertyChanged("ID");
                }
            }
        }
        /// <summary>
        /// A plain auto-property that feeds both ID and SpeakerID. It raises no events of its own.
        /// </summary>
        [JsonProperty(PropertyName = "mid")]
        public int PersonID { get; set; }
        /// <summary>
        /// Builds the same hyphenated string as ID, for example "C1-7", but is kept out of the
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public string SpeakerID
        {
            get
            {
                return CongregationID + "-" + PersonID.ToString();
            }
        }
        #endregion

        #region Personal Info
        // Personal Info
        private string _firstName = "";
        /// <summary>
        /// Besides FirstName, the setter raises FullName and DisplayName, both built from this
        /// value, and IsAppPerson, which requires a first name that is not blank.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                    RaisePropertyChanged("FullName");
                    RaisePropertyChanged("DisplayName");
                    RaisePropertyChanged("IsAppPerson");
                }
            }
        }
        private string _lastName = "";
        /// <summary>
        /// Raises the two name formats that read LastName. It does not raise IsAppPerson, because
        /// IsAppPerson never looks at LastName.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "b")]
        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    RaisePropertyChanged("LastName");
                    RaisePropertyChanged("FullName");
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        private string _middleName = "";
        /// <summary>
        /// Raises FullName, which puts this value between the first and last names whenever it is
        /// not blank.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "c")]
        public string MiddleName
        {
            get { return _middleName; }
            set
            {
                if (_middleName != value)
                {
                    _middleName = value;
                    RaisePropertyChanged("MiddleName");
                    RaisePropertyChanged("FullName");
                }
            }
        }
        /// <summary>
        /// There is no DefaultValue attribute here, so the value is written even when empty, under
        /// any default-handling setting.
        /// </summary>
        private string _displayName = "";
        [JsonProperty(PropertyName = "d")]
        public string DisplayName
        {
            // A blank or whitespace stored value falls back to the first and last names, trimmed.
            // For example, "" with FirstName "A" and LastName "" gives "A", and the trim removes
            // the trailing space. Any non-blank stored value is returned exactly as set.
            get { return string.IsNullOrWhiteSpace(_displayName) ? (FirstName + " " + LastName).Trim() : _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        private string _suffix = "";
        /// <summary>
        /// The setter raises FullName, which appends the suffix. FullNameNoMiddle reads it too but
        /// gets no event here, so bindings to it refresh only when they re-read.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bg")]
        public string Suffix
        {
            get { return _suffix; }
            set
            {
                if (_suffix != value)
                {
                    _suffix = value;
                    RaisePropertyChanged("Suffix");
                    RaisePropertyChanged("FullName");
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        /// <summary>
        /// Builds first and last names without the middle name, then adds the suffix. FirstName ""
        /// with LastName "B" gives " B", which the trim turns into "B". Adding Suffix "Jr" gives "B
        /// Jr".
        /// </summary>
        [JsonIgnore]
        public string FullNameNoMiddle
        {
            get
            {
                string result = (FirstName + " " + LastName).Trim();
                if (!string.IsNullOrWhiteSpace(Suffix))
                {
                    result += " " + Suffix;
                }
                return result;
            }
        }
        /// <summary>
        /// Builds a display name from four parts. Only the outer spaces of the joined names are
        /// trimmed, so the suffix is added after the trim.
        /// </summary>
        [JsonIgnore]
        public string FullName
        {
            get
            {

                string result = "";
                // Whitespace-only middle names count as absent, so "A", "  " and "B" give "A B"
                // rather than a double-spaced name. With middle name "M" the result is "A M B".
                if (!string.IsNullOrWhiteSpace(MiddleName))
                {
                    result = (FirstName + " " + MiddleName + " " + LastName).Trim();
                }
                else
                {
                    result = (FirstName + " " + LastName).Trim();
                }

                // A blank suffix adds nothing. Otherwise exactly one space and the suffix are
                // appended, so "A M B" with "Jr" becomes "A M B Jr".
                if (!string.IsNullOrWhiteSpace(Suffix))
                {
                    result += " " + Suffix;
                }
                return result;
            }
        }
        /// <summary>
        /// Puts the last name first without a comma. LastName "" with FirstName "A" gives " A",
        /// which the trim reduces to "A".
        /// </summary>
        [JsonIgnore]
        public string FullNameReverse
        {
            get
            {
                return (LastName + " " + FirstName).Trim();
            }
        }
        [JsonIgnore]
        public string FullNameReverseComma
        {
            get
            {
                // Only an exactly empty LastName skips the comma form, so "B" and "A" give "B, A".
                // A whitespace-only last name still takes the comma branch.
                if (LastName != "")
                {
                    return LastName + ", " + FirstName;
                }
                else
                {
                    return FirstName;
                }
            }
        }
        [JsonIgnore]
        public string FullNameReverseWithMiddleComma
        {
            get
            {
                // Only the outer spaces are trimmed. "B", "A" and an empty middle name give "B, A
                // " and then "B, A". With middle name "M" the result is "B, A M".
                return (LastName + ", " + FirstName + " " + MiddleName).Trim();
            }
        }
        /// <summary>
        /// Delete clears it. It has no DefaultValue attribute, so the value is always written, even
        /// when empty.
        /// </summary>
        private string _familyName = "";
        [JsonProperty(PropertyName = "ct")]
        public string FamilyName
        {
            get { return _familyName; }
            set
            {
                if (_familyName != value)
                {
                    _familyName = value;
                    RaisePropertyChanged("FamilyName");
                }
            }
        }
        /// <summary>
        /// The setter also raises NotFamilyHead, its inverse, and CanEditAddress, which lets a
        /// family head edit an address even when the address is linked to the family.
        /// </summary>
        private bool _familyHead;
        [JsonProperty(PropertyName = "e")]
        public bool FamilyHead
        {
            get { return _familyHead; }
            set
            {
                if (_familyHead != value)
                {
                    _familyHead = value;
                    RaisePropertyChanged("FamilyHead");
                    RaisePropertyChanged("NotFamilyHead");
                    RaisePropertyChanged("CanEditAddress");
                }
            }
        }
        /// <summary>
        /// Exists as a separate property so that a binding can use the negated value directly. It
        /// is announced from the FamilyHead setter.
        /// </summary>
        [JsonIgnore]
        public bool NotFamilyHead
        {
            get { return !FamilyHead; }
        }
        /// <summary>
        /// Starts at -1, and DefaultValue(-1) matches it, so under settings that omit defaults a -1
        /// is left out of the JSON and comes back from the initializer. Delete writes 0.
        /// </summary>
        private int _familyID = -1;
        [DefaultValue(-1)]
        [JsonProperty(PropertyName = "f")]
        public int FamilyID
        {
            get { return _familyID; }
            set
            {
                if (_familyID != value)
                {
                    _familyID = value;
                    RaisePropertyChanged("FamilyID");
                }
            }
        }
        /// <summary>
        /// A free-text address. Nothing in this class keeps it in step with Coordinates or with the
        /// numeric latitude and longitude.
        /// </summary>
        private string _address = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "g")]
        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                }
            }
        }
        /// <summary>
        /// A separate string form of the location. The numeric AddressLatitude and AddressLongitude
        /// are stored on their own keys, and no code here converts between the two forms.
        /// </summary>
        private string _coordinates = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "dl")]
        public string Coordinates
        {
            get { return _coordinates; }
            set
            {
                if (_coordinates != value)
                {
                    _coordinates = value;
                    RaisePropertyChanged("Coordinates");
                }
            }
        }
        /// <summary>
        /// The setter raises HasAddressCoordinates because the validity check reads this value. The
        /// != on double? also treats a change from null to 0 as a change.
        /// </summary>
        private double? _addressLatitude;
        [JsonProperty(PropertyName = "ek")]
        public double? AddressLatitude
        {
            get { return _addressLatitude; }
            set
            {
                if (_addressLatitude != value)
                {
                    _addressLatitude = value;
                    RaisePropertyChanged("AddressLatitude");
                    RaisePropertyChanged("HasAddressCoordinates");
                }
            }
        }
        /// <summary>
        /// Mirrors AddressLatitude: any change also raises HasAddressCoordinates.
        /// </summary>
        private double? _addressLongitude;
        [JsonProperty(PropertyName = "el")]
        public double? AddressLongitude
        {
            get { return _addressLongitude; }
            set
            {
                if (_addressLongitude != value)
                {
                    _addressLongitude = value;
                    RaisePropertyChanged("AddressLongitude");
                    RaisePropertyChanged("HasAddressCoordinates");
                }
            }
        }
        [JsonIgnore]
        public bool HasAddressCoordinates
        {
            get
            {
                // Both values must be present and non-zero. Latitude 0 with longitude 10 gives
                // false, and so does latitude 5 with a null longitude. After Delete both are 0, so
                // the result is false.
                return AddressLatitude.HasValue && AddressLatitude.Value != 0 && AddressLongitude.HasValue && AddressLongitude.Value != 0;
            }
        }
        /// <summary>
        /// Email, Email2 and the three phone fields are notifying strings with no format checks.
        /// Each starts as "" with a matching DefaultValue, and Delete blanks all five.
        /// </summary>
        private string _email = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "h")]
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
        private string _email2 = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "db")]
        public string Email2
        {
            get { return _email2; }
            set
            {
                if (_email2 != value)
                {
                    _email2 = value;
                    RaisePropertyChanged("Email2");
                }
            }
        }
        private string _phoneHome = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "i")]
        public string PhoneHome
        {
            get { return _phoneHome; }
            set
            {
                if (_phoneHome != value)
                {
                    _phoneHome = value;
                    RaisePropertyChanged("PhoneHome");
                }
            }
        }
        private string _phoneMobile = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "j")]
        public string PhoneMobile
        {
            get { return _phoneMobile; }
            set
            {
                if (_phoneMobile != value)
                {
                    _phoneMobile = value;
                    RaisePropertyChanged("PhoneMobile");
                }
            }
        }
        private string _phoneWork = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "k")]
        public string PhoneWork
        {
            get { return _phoneWork; }
            set
            {
                if (_phoneWork != value)
                {
                    _phoneWork = value;
                    RaisePropertyChanged("PhoneWork");
                }
            }
        }
        /// <summary>
        /// The setter raises both age properties, since each reads DOB on every get instead of
        /// caching a value.
        /// </summary>
        private DateTime? _dOB;
        [JsonProperty(PropertyName = "l")]
        public DateTime? DOB
        {
            get { return _dOB; }
            set
            {
                if (_dOB != value)
                {
                    _dOB = value;
                    RaisePropertyChanged("DOB");
                    RaisePropertyChanged("AgeYears");
                    RaisePropertyChanged("AgeYearsNumber");
                }
            }
        }
        [JsonIgnore]
        public string AgeYears
        {
            get
            {
                if (DOB == null)
                {
                    return "0";
                }
                else
                {
                    // Divides the elapsed days since DOB by 365 and formats the result to one
                    // decimal place using the current culture's separator. For example, 12,990
                    // days gives 35.589, shown as "35.6". A null DOB returns "0" with no decimal
                    // part.
                    return ((DateTime.Now - ((DateTime)DOB)).TotalDays / 365).ToString("0.0");
                }
            }

        }
        [JsonIgnore]
        public int AgeYearsNumber
        {
            get
            {
                if (DOB == null)
                {
                    return -1;
                }
                else
                {
                    // Uses whole elapsed days over 365.0 and rounds to the nearest integer, so
                    // 12,990 days gives 35.59, which rounds to 36. Math.Round's default midpoint
                    // rule rounds half to even. A null DOB returns -1 rather than 0, so callers
                    // can tell "unknown" apart from an infant.
                    return (int)Math.Round((DateTime.Now - ((DateTime)DOB)).Days / 365.0);
                }
            }

        }
        /// <summary>
        /// The setter raises BaptisedYears, the derived value computed from this date.
        /// </summary>
        private DateTime? _dateOfBaptism;
        [JsonProperty(PropertyName = "m")]
        public DateTime? DateOfBaptism
        {
            get { return _dateOfBaptism; }
            set
            {
                if (_dateOfBaptism != value)
                {
                    _dateOfBaptism = value;
                    RaisePropertyChanged("DateOfBaptism");
                    RaisePropertyChanged("BaptisedYears");
                }
            }
        }
        [JsonIgnore]
        public string BaptisedYears
        {
            get
            {
                if (DateOfBaptism == null)
                {
                    return "0";
                }
                else
                {
                    // The same calculation as AgeYears, applied to DateOfBaptism. For example, 730
                    // days gives 2.0, shown as "2.0". A null date returns "0".
                    return ((DateTime.Now - ((DateTime)DateOfBaptism)).TotalDays / 365).ToString("0.0");
                }
            }

        }
        /// <summary>
        /// DateOfRP and the nullable dates that follow it down to DateLastVisited only store and
        /// announce their own value. Null means the date is not set, and Delete clears each of
        /// them.
        /// </summary>
        private DateTime? _dateOfRP = null;
        [JsonProperty(PropertyName = "n")]
        public DateTime? DateOfRP
        {
            get { return _dateOfRP; }
            set
            {
                if (_dateOfRP != value)
                {
                    _dateOfRP = value;
                    RaisePropertyChanged("DateOfRP");
                }
            }
        }
        private DateTime? _dateOfPioneerSchool = null;
        [JsonProperty(PropertyName = "o")]
        public DateTime? DateOfPioneerSchool
        {
            get { return _dateOfPioneerSchool; }
            set
            {
                if (_dateOfPioneerSchool != value)
                {
                    _dateOfPioneerSchool = value;
                    RaisePropertyChanged("DateOfPioneerSchool");
                }
            }
        }
        /// <summary>
        /// This flag has no side effects, and Delete leaves it as it is.
        /// </summary>
        private bool _infirmRP;
        [JsonProperty(PropertyName = "dy")]
        public bool InfirmRP
        {
            get { return _infirmRP; }
            set
            {
                if (_infirmRP != value)
                {
                    _infirmRP = value;
                    RaisePropertyChanged("InfirmRP");
                }
            }
        }
        private DateTime? _dateOfRemoved = null;
        [JsonProperty(PropertyName = "p")]
        public DateTime? DateOfRemoved
        {
            get { return _dateOfRemoved; }
            set
            {
                if (_dateOfRemoved != value)
                {
                    _dateOfRemoved = value;
                    RaisePropertyChanged("DateOfRemoved");
                }
            }
        }
        private DateTime? _dateReinstated = null;
        [JsonProperty(PropertyName = "dd")]
        public DateTime? DateReinstated
        {
            get { return _dateReinstated; }
            set
            {
                if (_dateReinstated != value)
                {
                    _dateReinstated = value;
                    RaisePropertyChanged("DateReinstated");
                }
            }
        }
        private DateTime? _dateOfFirstMonth = null;
        [JsonProperty(PropertyName = "q")]
        public DateTime? DateOfFirstMonth
        {
            get { return _dateOfFirstMonth; }
            set
            {
                if (_dateOfFirstMonth != value)
                {
                    _dateOfFirstMonth = value;
                    RaisePropertyChanged("DateOfFirstMonth");
                }
            }
        }
        private DateTime? _dateLastVisited = null;
        [JsonProperty(PropertyName = "ei")]
        public DateTime? DateLastVisited
        {
            get { return _dateLastVisited; }
            set
            {
                if (_dateLastVisited != value)
                {
                    _dateLastVisited = value;
                    RaisePropertyChanged("DateLastVisited");
                }
            }
        }
        /// <summary>
        /// Delete does not reset this value. An unset field holds the enum's zero value.
        /// </summary>
        private Gender _gender;
        [JsonProperty(PropertyName = "t")]
        public Gender Gender
        {
            get { return _gender; }
            set
            {
                if (_gender != value)
                {
                    _gender = value;
                    RaisePropertyChanged("Gender");
                }
            }
        }
        #endregion

        #region Role Info
        // Role Info
        private Privilege _privilege;
        /// <summary>
        /// A change raises Inactive and IsAppPerson, both of which read Privilege. The setter then
        /// enforces two rules. Privilege.No switches Active off, which in turn switches Regular
        /// off. Privilege.No or Privilege.UBP resets PioneerStatus to No. The new value is stored
        /// before these checks run.
        /// </summary>
        [JsonProperty(PropertyName = "u")]
        public Privilege Privilege
        {
            get { return _privilege; }
            set
            {
                if (_privilege != value)
                {
                    _privilege = value;
                    RaisePropertyChanged("Privilege");
                    RaisePropertyChanged("Inactive");
                    RaisePropertyChanged("IsAppPerson");
                    // This assignment goes through the Active setter, so it also raises Active and
                    // Inactive and clears Regular. Inactive nevertheless reads false here, because
                    // Privilege is now No.
                    if (Privilege == Privilege.No)
                    {
                        Active = false;
                    }
                    // Goes through the PioneerStatus setter, which raises IsRPSPFM when the status
                    // actually changes.
                    if (Privilege == Privilege.No || Privilege == Privilege.UBP)
                    {
                        PioneerStatus = PioneerStatusTypes.No;
                    }
                }
            }
        }
        private DateTime? _dateOfPrivilege;
        [JsonProperty(PropertyName = "cx")]
        public DateTime? DateOfPrivilege
        {
            get { return _dateOfPrivilege; }
            set
            {
                if (_dateOfPrivilege != value)
                {
                    _dateOfPrivilege = value;
                    RaisePropertyChanged("DateOfPrivilege");
                }
            }
        }
        /// <summary>
        /// An integer with initial value 0. The CLMStudent setter forces it back to 0 when that
        /// flag is turned off.
        /// </summary>
        private int _allowedHall = 0;
        [JsonProperty(PropertyName = "v")]
        public int AllowedHall
        {
            get { return _allowedHall; }
            set
            {
                if (_allowedHall != value)
                {
                    _allowedHall = value;
                    RaisePropertyChanged("AllowedHall");
                }
            }
        }
        private PioneerStatusTypes _pioneerStatus;
        /// <summary>
        /// Privilege.No or Privilege.UBP forces this to No, and so does Delete.
        /// </summary>
        [JsonProperty(PropertyName = "w")]
        public PioneerStatusTypes PioneerStatus
        {
            get { return _pioneerStatus; }
            set
            {
                if (_pioneerStatus != value)
                {
                    _pioneerStatus = value;
                    RaisePropertyChanged("PioneerStatus");
                    RaisePropertyChanged("IsRPSPFM");
                }
            }
        }
        [JsonIgnore]
        public bool IsRPSPFM
        {
            // True for three statuses only: RegularPioneer, SpecialPioneer and FieldMissionary.
            // Every other value, including No, gives false.
            get { return PioneerStatus == PioneerStatusTypes.RegularPioneer || PioneerStatus == PioneerStatusTypes.SpecialPioneer || PioneerStatus == PioneerStatusTypes.FieldMissionary; }
        }            
        /// <summary>
        /// Delete resets it to GroupResponsibilities.None.
        /// </summary>
        private GroupResponsibilities _groupResponsibility;
        [JsonProperty(PropertyName = "x")]
        public GroupResponsibilities GroupResponsibility
        {
            get { return _groupResponsibility; }
            set
            {
                if (_groupResponsibility != value)
                {
                    _groupResponsibility = value;
                    RaisePropertyChanged("GroupResponsibility");
                }
            }
        }
        /// <summary>
        /// The setter raises IsAppPerson, because a moved person cannot be an app person.
        /// </summary>
        private bool _moved;
        [JsonProperty(PropertyName = "y")]
        public bool Moved
        {
            get { return _moved; }
            set
            {
                if (_moved != value)
                {
                    _moved = value;
                    RaisePropertyChanged("Moved");
                    RaisePropertyChanged("IsAppPerson");
                }
            }
        }
        private bool _doesNotReportHere;
        [JsonProperty(PropertyName = "aa")]
        public bool DoesNotReportHere
        {
            get { return _doesNotReportHere; }
            set
            {
                if (_doesNotReportHere != value)
                {
                    _doesNotReportHere = value;
                    RaisePropertyChanged("DoesNotReportHere");
                }
            }
        }
        /// <summary>
        /// Starts as true, and DefaultValue(true) matches it, so an omitted key loads as active.
        /// Setting the flag to false also clears Regular. Setting it back to true leaves Regular
        /// false.
        /// </summary>
        private bool _active = true;
        [DefaultValue(true)]
        [JsonProperty(PropertyName = "ab")]
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    RaisePropertyChanged("Active");
                    RaisePropertyChanged("Inactive");
                    // Only the switch to false cascades. Re-activating a person needs Regular to
                    // be set again separately.
                    if (!value)
                    {
                        Regular = false;
                    }
                }
            }
        }
        [JsonIgnore]
        public bool Inactive
        {
            // True only for someone with a privilege who is not active. Active false with
            // Privilege.No gives false, so people without a privilege are never listed as
            // inactive.
            get { return !Active && Privilege != Privilege.No; }
        }
        /// <summary>
        /// Starts as true with a matching DefaultValue. Only the Active setter clears it
        /// automatically, and nothing in this class sets it back to true.
        /// </summary>
        private bool _regular = true;
        [DefaultValue(true)]
        [JsonProperty(PropertyName = "ac")]
        public bool Regular
        {
            get { return _regular; }
            set
            {
                if (_regular != value)
                {
                    _regular = value;
                    RaisePropertyChanged("Regular");
                }
            }
        }
        /// <summary>
        /// Turning this off also clears PrintedStudyWatchtowerLarge, which keeps the rule that the
        /// large flag implies the base flag.
        /// </summary>
        private bool _printedStudyWatchtower;
        [JsonProperty(PropertyName = "dw")]
        public bool PrintedStudyWatchtower
        {
            get { return _printedStudyWatchtower; }
            set
            {
                if (_printedStudyWatchtower != value)
                {
                    _printedStudyWatchtower = value;
                    RaisePropertyChanged("PrintedStudyWatchtower");
                    if (!value)
                    {
                        PrintedStudyWatchtowerLarge = false;
                    }
                }
            }
        }
        /// <summary>
        /// Setting this to true does not turn PrintedStudyWatchtower on. The dependency runs only
        /// from the base flag down to this one.
        /// </summary>
        private bool _printedStudyWatchtowerLarge;
        [JsonProperty(PropertyName = "ea")]
        public bool PrintedStudyWatchtowerLarge
        {
            get { return _printedStudyWatchtowerLarge; }
            set
            {
                if (_printedStudyWatchtowerLarge != value)
                {
                    _printedStudyWatchtowerLarge = value;
                    RaisePropertyChanged("PrintedStudyWatchtowerLarge");
                }
            }
        }
        /// <summary>
        /// Follows the same rule as the study copy: turning it off clears
        /// PrintedMeetingWorkbookLarge.
        /// </summary>
        private bool _printedMeetingWorkbook;
        [JsonProperty(PropertyName = "dx")]
        public bool PrintedMeetingWorkbook
        {
            get { return _printedMeetingWorkbook; }
            set
            {
                if (_printedMeetingWorkbook != value)
                {
                    _printedMeetingWorkbook = value;
                    RaisePropertyChanged("PrintedMeetingWorkbook");
                    if (!value)
                    {
                        PrintedMeetingWorkbookLarge = false;
                    }
                }
            }
        }
        /// <summary>
        /// Setting this to true leaves PrintedMeetingWorkbook unchanged.
        /// </summary>
        private bool _printedMeetingWorkbookLarge;
        [JsonProperty(PropertyName = "eb")]
        public bool PrintedMeetingWorkbookLarge
        {
            get { return _printedMeetingWorkbookLarge; }
            set
            {
                if (_printedMeetingWorkbookLarge != value)
                {
                    _printedMeetingWorkbookLarge = value;
                    RaisePropertyChanged("PrintedMeetingWorkbookLarge");
                }
            }
        }
        /// <summary>
        /// Anointed, ElderlyInfirm, Child, Deaf, Blind, Incarcerated and KingdomHallKey are
        /// independent notifying flags. None of them changes another member, and Delete resets none
        /// of them.
        /// </summary>
        private bool _anointed;
        [JsonProperty(PropertyName = "ad")]
        public bool Anointed
        {
            get { return _anointed; }
            set
            {
                if (_anointed != value)
                {
                    _anointed = value;
                    RaisePropertyChanged("Anointed");
                }
            }
        }
        private bool _elderlyInfirm;
        [JsonProperty(PropertyName = "ae")]
        public bool ElderlyInfirm
        {
            get
            {
                return _elderlyInfirm;
            }
            set
            {
                if (_elderlyInfirm != value)
                {
                    _elderlyInfirm = value;
                    RaisePropertyChanged("ElderlyInfirm");
                }
            }
        }
        /// <summary>
        /// The setter raises IsAppPerson, because a removed person cannot be an app person.
        /// </summary>
        private bool _removed;
        [JsonProperty(PropertyName = "af")]
        public bool Removed
        {
            get { return _removed; }
            set
            {
                if (_removed != value)
                {
                    _removed = value;
                    RaisePropertyChanged("Removed");
                    RaisePropertyChanged("IsAppPerson");
                }
            }
        }
        /// <summary>
        /// A change raises IsAppPerson, since being a CLMStudent lets someone whose Privilege is No
        /// still count as an app person. Turning the flag off also clears the student-part
        /// permissions and AllowedHall.
        /// </summary>
        private bool _cLMStudent;
        [JsonProperty(PropertyName = "ag")]
        public bool CLMStudent
        {
            get
            {
                return _cLMStudent;
            }
            set
            {
                if (_cLMStudent != value)
                {
                    _cLMStudent = value;
                    RaisePropertyChanged("CLMStudent");
                    RaisePropertyChanged("IsAppPerson");
                    if (!CLMStudent)
                    {
                        // Seven flags are cleared through their setters, so each one raises its
                        // own event. UseForTreasuresBR is among them, so turning off CLMStudent
                        // can also change what UseForAllTreasures reports.
                        UseForApplyIC = UseForApplyRV = UseForApplyBS = UseForApplyExplaining = UseForApplyStudentTalk = UseForApplyAssistant = UseForTreasuresBR = false;
                        AllowedHall = 0;
                    }
                }
            }
        }
        private bool _child = false;
        [JsonProperty(PropertyName = "ah")]
        public bool Child
        {
            get { return _child; }
            set
            {
                if (_child != value)
                {
                    _child = value;
                    RaisePropertyChanged("Child");
                }
            }
        }
        private bool _deaf = false;
        [JsonProperty(PropertyName = "ai")]
        public bool Deaf
        {
            get
            {
                return _deaf;
            }
            set
            {
                if (_deaf != value)
                {
                    _deaf = value;
                    RaisePropertyChanged("Deaf");
                }
            }
        }
        private bool _blind = false;
        [JsonProperty(PropertyName = "aj")]
        public bool Blind
        {
            get
            {
                return _blind;
            }
            set
            {
                if (_blind != value)
                {
                    _blind = value;
                    RaisePropertyChanged("Blind");
                }
            }
        }
        private bool _incarcerated;
        [JsonProperty(PropertyName = "ef")]
        public bool Incarcerated
        {
            get
            {
                return _incarcerated;
            }
            set
            {
                if (_incarcerated != value)
                {
                    _incarcerated = value;
                    RaisePropertyChanged("Incarcerated");
                }
            }
        }
        private bool _kingdomHallKey;
        [JsonProperty(PropertyName = "am")]
        public bool KingdomHallKey
        {
            get
            {
                return _kingdomHallKey;
            }
            set
            {
                if (_kingdomHallKey != value)
                {
                    _kingdomHallKey = value;
                    RaisePropertyChanged("KingdomHallKey");
                }
            }
        }
        /// <summary>
        /// The custom flags come in pairs. Items 1, 2, 3 and 7 have a date companion, and items 4,
        /// 5 and 6 have a text companion. Delete clears those companions but leaves the flags
        /// themselves set.
        /// </summary>
        private bool _customInformation1;
        [JsonProperty(PropertyName = "an")]
        public bool CustomInformation1
        {
            get { return _customInformation1; }
            set
            {
                if (_customInformation1 != value)
                {
                    _customInformation1 = value;
                    RaisePropertyChanged("CustomInformation1");
                }
            }
        }
        private bool _customSpiritual1;
        [JsonProperty(PropertyName = "ao")]
        public bool CustomSpiritual1
        {
            get { return _customSpiritual1; }
            set
            {
                if (_customSpiritual1 != value)
                {
                    _customSpiritual1 = value;
                    RaisePropertyChanged("CustomSpiritual1");
                }
            }
        }
        private DateTime? _customSpiritual1Date;
        [JsonProperty(PropertyName = "ap")]
        public DateTime? CustomSpiritual1Date
        {
            get { return _customSpiritual1Date; }
            set
            {
                if (_customSpiritual1Date != value)
                {
                    _customSpiritual1Date = value;
                    RaisePropertyChanged("CustomSpiritual1Date");
                }
            }
        }
        private bool _customSpiritual2;
        [JsonProperty(PropertyName = "aq")]
        public bool CustomSpiritual2
        {
            get { return _customSpiritual2; }
            set
            {
                if (_customSpiritual2 != value)
                {
                    _customSpiritual2 = value;
                    RaisePropertyChanged("CustomSpiritual2");
                }
            }
        }
        private DateTime? _customSpiritual2Date;
        [JsonProperty(PropertyName = "ar")]
        public DateTime? CustomSpiritual2Date
        {
            get { return _customSpiritual2Date; }
            set
            {
                if (_customSpiritual2Date != value)
                {
                    _customSpiritual2Date = value;
                    RaisePropertyChanged("CustomSpiritual2Date");
                }
            }
        }
        private bool _customSpiritual3;
        [JsonProperty(PropertyName = "ds")]
        public bool CustomSpiritual3
        {
            get { return _customSpiritual3; }
            set
            {
                if (_customSpiritual3 != value)
                {
                    _customSpiritual3 = value;
                    RaisePropertyChanged("CustomSpiritual3");
                }
            }
        }
        private DateTime? _customSpiritual3Date;
        [JsonProperty(PropertyName = "dt")]
        public DateTime? CustomSpiritual3Date
        {
            get { return _customSpiritual3Date; }
            set
            {
                if (_customSpiritual3Date != value)
                {
                    _customSpiritual3Date = value;
                    RaisePropertyChanged("CustomSpiritual3Date");
                }
            }
        }
        private bool _customSpiritual4;
        [JsonProperty(PropertyName = "as")]
        public bool CustomSpiritual4
        {
            get { return _customSpiritual4; }
            set
            {
                if (_customSpiritual4 != value)
                {
                    _customSpiritual4 = value;
                    RaisePropertyChanged("CustomSpiritual4");
                }
            }
        }
        private string _customSpiritual4Text = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "at")]
        public string CustomSpiritual4Text
        {
            get { return _customSpiritual4Text; }
            set
            {
                if (_customSpiritual4Text != value)
                {
                    _customSpiritual4Text = value;
                    RaisePropertyChanged("CustomSpiritual4Text");
                }
            }
        }
        private bool _customSpiritual5;
        [JsonProperty(PropertyName = "au")]
        public bool CustomSpiritual5
        {
            get { return _customSpiritual5; }
            set
            {
                if (_customSpiritual5 != value)
                {
                    _customSpiritual5 = value;
                    RaisePropertyChanged("CustomSpiritual5");
                }
            }
        }
        private string _customSpiritual5Text = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "av")]
        public string CustomSpiritual5Text
        {
            get { return _customSpiritual5Text; }
            set
            {
                if (_customSpiritual5Text != value)
                {
                    _customSpiritual5Text = value;
                    RaisePropertyChanged("CustomSpiritual5Text");
                }
            }
        }
        private bool _customSpiritual6;
        [JsonProperty(PropertyName = "du")]
        public bool CustomSpiritual6
        {
            get { return _customSpiritual6; }
            set
            {
                if (_customSpiritual6 != value)
                {
                    _customSpiritual6 = value;
                    RaisePropertyChanged("CustomSpiritual6");
                }
            }
        }
        private string _customSpiritual6Text = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "dv")]
        public string CustomSpiritual6Text
        {
            get { return _customSpiritual6Text; }
            set
            {
                if (_customSpiritual6Text != value)
                {
                    _customSpiritual6Text = value;
                    RaisePropertyChanged("CustomSpiritual6Text");
                }
            }
        }
        private bool _customSpiritual7;
        [JsonProperty(PropertyName = "ak")]
        public bool CustomSpiritual7
        {
            get { return _customSpiritual7; }
            set
            {
                if (_customSpiritual7 != value)
                {
                    _customSpiritual7 = value;
                    RaisePropertyChanged("CustomSpiritual7");
                }
            }
        }
        private DateTime? _customSpiritual7Date;
        [JsonProperty(PropertyName = "al")]
        public DateTime? CustomSpiritual7Date
        {
            get { return _customSpiritual7Date; }
            set
            {
                if (_customSpiritual7Date != value)
                {
                    _customSpiritual7Date = value;
                    RaisePropertyChanged("CustomSpiritual7Date");
                }
            }
        }
        /// <summary>
        /// Notes, NotesSpiritual and NotesEmergency are free-text strings that start as "" with a
        /// matching DefaultValue, and Delete blanks all three.
        /// </summary>
        private string _notes = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "aw")]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    RaisePropertyChanged("Notes");
                }
            }
        }
        private string _notesSpiritual = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "eg")]
        public string NotesSpiritual
        {
            get { return _notesSpiritual; }
            set
            {
                if (_notesSpiritual != value)
                {
                    _notesSpiritual = value;
                    RaisePropertyChanged("NotesSpiritual");
                }
            }
        }
        /// <summary>
        /// A plain flag with no side effects.
        /// </summary>
        private bool _temporaryAccommodationsForDisasterVictims;
        [JsonProperty(PropertyName = "ej")]
        public bool TemporaryAccommodationsForDisasterVictims
        {
            get { return _temporaryAccommodationsForDisasterVictims; }
            set
            {
                if (_temporaryAccommodationsForDisasterVictims != value)
                {
                    _temporaryAccommodationsForDisasterVictims = value;
                    RaisePropertyChanged("TemporaryAccommodationsForDisasterVictims");
                }
            }
        }
        private string _notesEmergency = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "eh")]
        public string NotesEmergency
        {
            get { return _notesEmergency; }
            set
            {
                if (_notesEmergency != value)
                {
                    _notesEmergency = value;
                    RaisePropertyChanged("NotesEmergency");
                }
            }
        }
        /// <summary>
        /// Starts at 0 and has no DefaultValue attribute, so the value is always written. Delete
        /// does not change it.
        /// </summary>
        private int _fieldServiceGroupID = 0;
        [JsonProperty(PropertyName = "ax")]
        public int FieldServiceGroupID
        {
            get { return _fieldServiceGroupID; }
            set
            {
                if (_fieldServiceGroupID != value)
                {
                    _fieldServiceGroupID = value;
                    RaisePropertyChanged("FieldServiceGroupID");
                }
            }
        }
        /// <summary>
        /// The setter raises CanEditAddress, the only computed property here that reads this flag.
        /// </summary>
        private bool _linkAddressToFamily;
        [JsonProperty(PropertyName = "ay")]
        public bool LinkAddressToFamily
        {
            get { return _linkAddressToFamily; }
            set
            {
                if (_linkAddressToFamily != value)
                {
                    _linkAddressToFamily = value;
                    RaisePropertyChanged("LinkAddressToFamily");
                    RaisePropertyChanged("CanEditAddress");
                }
            }
        }
        [JsonIgnore]
        public bool CanEditAddress
        {
            get
            {
                // Editing is allowed when the address is not linked to the family, or when the
                // person is the family head. For example, linked and not head gives false, linked
                // and head gives true, and not linked gives true whatever FamilyHead is.
                return !LinkAddressToFamily || FamilyHead;
            }
        }
        /// <summary>
        /// Holds talk numbers as a comma-separated string. PublicTalkNumbersCanGive parses it on
        /// each read, and Delete blanks it.
        /// </summary>
        private string _publicTalksCanGive = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "az")]
        public string PublicTalksCanGive
        {
            get { return _publicTalksCanGive; }
            set
            {
                if (_publicTalksCanGive != value)
                {
                    _publicTalksCanGive = value;
                    RaisePropertyChanged("PublicTalksCanGive");
                }
            }
        }
        [JsonIgnore]
        public List<int> PublicTalkNumbersCanGive
        {
            get
            {
                try
                {
                    // Splits on commas, drops empty entries and parses each piece as an int.
                    // Int32.Parse allows surrounding spaces, so "1, 5,,12" gives [1, 5, 12]. One
                    // piece that does not parse, such as "1,x", makes the whole result an empty
                    // list rather than a partial one. An empty string gives an empty list without
                    // parsing anything.
                    return PublicTalksCanGive != "" ? PublicTalksCanGive.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(Int32.Parse).ToList() : new List<int>();
                }
                catch
                {
                    // Catches any exception, including a failed parse or a null string reaching
                    // Split. Callers therefore always get a list, never an exception.
                    return new List<int>();
                }
            }
        }
        /// <summary>
        /// Starts at 4 with a matching DefaultValue(4). If either value is changed, the other must
        /// follow, or records saved under settings that omit defaults would reload with a different
        /// number.
        /// </summary>
        private int _awayFrequencyPeriod = 4;
        [DefaultValue(4)]
        [JsonProperty(PropertyName = "ba")]
        public int AwayFrequencyPeriod
        {
            get { return _awayFrequencyPeriod; }
            set
            {
                if (_awayFrequencyPeriod != value)
                {
                    _awayFrequencyPeriod = value;
                    RaisePropertyChanged("AwayFrequencyPeriod");
                }
            }
        }
        /// <summary>
        /// Starts at 0 and has no DefaultValue attribute. This class does not interpret the number.
        /// </summary>
        private int _awayFrequencyType;
        [JsonProperty(PropertyName = "bb")]
        public int AwayFrequencyType
        {
            get { return _awayFrequencyType; }
            set
            {
                if (_awayFrequencyType != value)
                {
                    _awayFrequencyType = value;
                    RaisePropertyChanged("AwayFrequencyType");
                }
            }
        }
        private string _publicNotes = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bc")]
        public string PublicNotes
        {
            get { return _publicNotes; }
            set
            {
                if (_publicNotes != value)
                {
                    _publicNotes = value;
                    RaisePropertyChanged("PublicNotes");
                }
            }
        }
        /// <summary>
        /// A string value that Delete blanks, separate from the KingdomHallKey flag.
        /// </summary>
        private string _kHKeyNumber = "";
        [DefaultValue("")]
        [JsonProperty(PropertyName = "bd")]
        public string KHKeyNumber
        {
            get { return _kHKeyNumber; }
            set
            {
                if (_kHKeyNumber != value)
                {
                    _kHKeyNumber = value;
                    RaisePropertyChanged("KHKeyNumber");
                }
            }
        }
        private int _appPIN = 0;
        [JsonProperty(PropertyName = "be")]
        public int AppPIN
        {
            get { return _appPIN; }
            set
            {
                if (_appPIN != value)
                {
                    _appPIN = value;
                    RaisePropertyChanged("AppPIN");
                }
            }
        }
        /// <summary>
        /// The setter raises IsAppPerson, because disabled access rules a person out of the app.
        /// </summary>
        private bool _disableAppAccess = false;
        [JsonProperty(PropertyName = "bf")]
        public bool DisableAppAccess
        {
            get { return _disableAppAccess; }
            set
            {
                if (_disableAppAccess != value)
                {
                    _disableAppAccess = value;
                    RaisePropertyChanged("DisableAppAccess");
                    RaisePropertyChanged("IsAppPerson");
                }
            }
        }
        /// <summary>
        /// A plain flag. IsAppPerson does not read it, so it has no effect on eligibility.
        /// </summary>
        private bool _removePersonalInformationFromApp = false;
        [JsonProperty(PropertyName = "en")]
        public bool RemovePersonalInformationFromApp
        {
            get { return _removePersonalInformationFromApp; }
            set
            {
                if (_removePersonalInformationFromApp != value)
                {
                    _removePersonalInformationFromApp = value;
                    RaisePropertyChanged("RemovePersonalInformationFromApp");
                }
            }
        }
        [JsonIgnore]
        public bool IsAppPerson
        {
            get
            {
                // Every condition must hold: access not disabled, a non-blank FirstName, not
                // removed, not moved, not deleted, and either a privilege other than No or the
                // CLMStudent flag. For example, Privilege.No with CLMStudent true and all other
                // conditions met gives true.
                return !DisableAppAccess && !string.IsNullOrWhiteSpace(FirstName) && !Removed && (Privilege != Privilege.No || CLMStudent) && !Moved && !Deleted;
            }
        }
        /// <summary>
        /// Both notification flags start as true, with DefaultValue(true) matching, so a record
        /// without these keys loads with notifications on.
        /// </summary>
        private bool _notificationsInformationBoardAndEvents = true;
        [DefaultValue(true)]
        [JsonProperty(PropertyName = "cv")]
        public bool NotificationsInformationBoardAndEvents
        {
            get { return _notificationsInformationBoardAndEvents; }
            set
            {
                if (_notificationsInformationBoardAndEvents != value)
                {
                    _notificationsInformationBoardAndEvents = value;
                    RaisePropertyChanged("NotificationsInformationBoardAndEvents");
                }
            }
        }
        private bool _notificationsAssignmentsAndDuties = true;
        [DefaultValue(true)]
        [JsonProperty(PropertyName = "cw")]
        public bool NotificationsAssignmentsAndDuties
        {
            get { return _notificationsAssignmentsAndDuties; }
            set
            {
                if (_notificationsAssignmentsAndDuties != value)
                {
                    _notificationsAssignmentsAndDuties = value;
                    RaisePropertyChanged("NotificationsAssignmentsAndDuties");
                }
            }
        }
        /// <summary>
        /// Starts at 0. It is only stored and announced.
        /// </summary>
        private int _delegateID = 0;
        [JsonProperty(PropertyName = "bi")]
        public int DelegateID
        {
            get { return _delegateID; }
            set
            {
                if (_delegateID != value)
                {
                    _delegateID = value;
                    RaisePropertyChanged("DelegateID");
                }
            }
        }
        /// <summary>
        /// The setter compares references, so only assigning a different collection instance raises
        /// LastPublisherRecord. Adding or removing items raises the collection's own events
        /// instead.
        /// </summary>
        private ObservableCollection<PublisherReport> _lastPublisherRecord = new ObservableCollection<PublisherReport>();
        [JsonProperty(PropertyName = "di")]
        public ObservableCollection<PublisherReport> LastPublisherRecord
        {
            get { return _lastPublisherRecord; }
            set
            {
                if (_lastPublisherRecord != value)
                {
                    _lastPublisherRecord = value;
                    RaisePropertyChanged("LastPublisherRecord");
                }
            }
        }
        /// <summary>
        /// A plain stored integer. Delete does not reset it.
        /// </summary>
        private int _lastPublisherRecordServiceYear;
        [JsonProperty(PropertyName = "dj")]
        public int LastPublisherRecordServiceYear
        {
            get { return _lastPublisherRecordServiceYear; }
            set
            {
                if (_lastPublisherRecordServiceYear != value)
                {
                    _lastPublisherRecordServiceYear = value;
                    RaisePropertyChanged("LastPublisherRecordServiceYear");
                }
            }
        }
        /// <summary>
        /// Raises LastPublisherRecord without replacing the collection. It is needed after an
        /// in-place change that the reference-comparing setter would not report.
        /// </summary>
        public void LastPublisherRecordUpdated()
        {
            RaisePropertyChanged("LastPublisherRecord");
        }
        /// <summary>
        /// A List raises no change events, so items added to or removed from it go unannounced.
        /// Only assigning a different list raises AwayPeriods.
        /// </summary>
        private List<UnavailablePeriod> _awayPeriods = new List<UnavailablePeriod>();
        [JsonProperty(PropertyName = "cs")]
        public List<UnavailablePeriod> AwayPeriods
        {
            get { return _awayPeriods; }
            set
            {
                if (_awayPeriods != value)
                {
                    _awayPeriods = value;
                    RaisePropertyChanged("AwayPeriods");
                }
            }
        }
        /// <summary>
        /// The same reference rule as AwayPeriods applies. The JSON key fPT, like every other key
        /// in the class, must stay unique and unchanged, or existing data loads into the wrong
        /// member or is lost.
        /// </summary>
        private List<DateTime> _futurePublicTalks = new List<DateTime>();
        [JsonProperty(PropertyName = "fPT")]
        public List<DateTime> FuturePublicTalks
        {
            get { return _futurePublicTalks; }
            set
            {
                if (_futurePublicTalks != value)
                {
                    _futurePublicTalks = value;
                    RaisePropertyChanged("FuturePublicTalks");
                }
            }
        }
        #region Permissions
        /// <summary>
        /// Every UseFor flag starts as false and has no DefaultValue attribute. Several are read by
        /// the tri-state UseForAll properties below, which recompute on every get.
        /// </summary>
        private bool _useForChairman = false;
        [JsonProperty(PropertyName = "bk")]
        public bool UseForChairman
        {
            get { return _useForChairman; }
            set
            {
                if (_useForChairman != value)
                {
                    _useForChairman = value;
                    RaisePropertyChanged("UseForChairman");
                }
            }
        }
        private bool _useForAuxiliaryCounselor = false;
        [JsonProperty(PropertyName = "bl")]
        public bool UseForAuxiliaryCounselor
        {
            get { return _useForAuxiliaryCounselor; }
            set
            {
                if (_useForAuxiliaryCounselor != value)
                {
                    _useForAuxiliaryCounselor = value;
                    RaisePropertyChanged("UseForAuxiliaryCounselor");
                }
            }
        }
        /// <summary>
        /// This flag counts in both UseForAllTreasures and UseForAllLiving, so changing it can move
        /// both aggregates at once.
        /// </summary>
        private bool _useForPrayers = false;
        [JsonProperty(PropertyName = "bm")]
        public bool UseForPrayers
        {
            get { return _useForPrayers; }
            set
            {
                if (_useForPrayers != value)
                {
                    _useForPrayers = value;
                    RaisePropertyChanged("UseForPrayers");
                }
            }
        }
        /// <summary>
        /// This flag is not part of any UseForAll aggregate.
        /// </summary>
        private bool _useForFillins = false;
        [JsonProperty(PropertyName = "bn")]
        public bool UseForFillins
        {
            get { return _useForFillins; }
            set
            {
                if (_useForFillins != value)
                {
                    _useForFillins = value;
                    RaisePropertyChanged("UseForFillins");
                }
            }
        }
        private bool _useForTreasuresTalk = false;
        [JsonProperty(PropertyName = "bo")]
        public bool UseForTreasuresTalk
        {
            get { return _useForTreasuresTalk; }
            set
            {
                if (_useForTreasuresTalk != value)
                {
                    _useForTreasuresTalk = value;
                    RaisePropertyChanged("UseForTreasuresTalk");
                }
            }
        }
        private bool _useForTreasuresGems = false;
        [JsonProperty(PropertyName = "bp")]
        public bool UseForTreasuresGems
        {
            get { return _useForTreasuresGems; }
            set
            {
                if (_useForTreasuresGems != value)
                {
                    _useForTreasuresGems = value;
                    RaisePropertyChanged("UseForTreasuresGems");
                }
            }
        }
        /// <summary>
        /// The CLMStudent setter clears this flag along with the student-part permissions, even
        /// though UseForAllTreasures counts it with the Treasures flags.
        /// </summary>
        private bool _useForTreasuresBR = false;
        [JsonProperty(PropertyName = "bq")]
        public bool UseForTreasuresBR
        {
            get { return _useForTreasuresBR; }
            set
            {
                if (_useForTreasuresBR != value)
                {
                    _useForTreasuresBR = value;
                    RaisePropertyChanged("UseForTreasuresBR");
                }
            }
        }
        /// <summary>
        /// This flag and the other UseForApply flags are cleared whenever CLMStudent is switched
        /// off, and UseForAllApply counts them together with CLMStudent itself.
        /// </summary>
        private bool _useForApplyIC = false;
        [JsonProperty(PropertyName = "br")]
        public bool UseForApplyIC
        {
            get { return _useForApplyIC; }
            set
            {
                if (_useForApplyIC != value)
                {
                    _useForApplyIC = value;
                    RaisePropertyChanged("UseForApplyIC");
                }
            }
        }
        private bool _useForApplyRV = false;
        [JsonProperty(PropertyName = "bs")]
        public bool UseForApplyRV
        {
            get { return _useForApplyRV; }
            set
            {
                if (_useForApplyRV != value)
                {
                    _useForApplyRV = value;
                    RaisePropertyChanged("UseForApplyRV");
                }
            }
        }
        private bool _useForApplyBS = false;
        [JsonProperty(PropertyName = "bt")]
        public bool UseForApplyBS
        {
            get { return _useForApplyBS; }
            set
            {
                if (_useForApplyBS != value)
                {
                    _useForApplyBS = value;
                    RaisePropertyChanged("UseForApplyBS");
                }
            }
        }
        private bool _useForApplyExplaining = false;
        [JsonProperty(PropertyName = "ee")]
        public bool UseForApplyExplaining
        {
            get { return _useForApplyExplaining; }
            set
            {
                if (_useForApplyExplaining != value)
                {
                    _useForApplyExplaining = value;
                    RaisePropertyChanged("UseForApplyExplaining");
                }
            }
        }
        private bool _useForApplyAssistant = false;
        [JsonProperty(PropertyName = "bu")]
        public bool UseForApplyAssistant
        {
            get { return _useForApplyAssistant; }
            set
            {
                if (_useForApplyAssistant != value)
                {
                    _useForApplyAssistant = value;
                    RaisePropertyChanged("UseForApplyAssistant");
                }
            }
        }
        private bool _useForApplyStudentTalk = false;
        [JsonProperty(PropertyName = "bv")]
        public bool UseForApplyStudentTalk
        {
            get { return _useForApplyStudentTalk; }
            set
            {
                if (_useForApplyStudentTalk != value)
                {
                    _useForApplyStudentTalk = value;
                    RaisePropertyChanged("UseForApplyStudentTalk");
                }
            }
        }
        /// <summary>
        /// This flag and UseForLanguageGroupOnlyWeekend are not part of any UseForAll aggregate.
        /// </summary>
        private bool _useForLanguageGroupOnly = false;
        [JsonProperty(PropertyName = "dc")]
        public bool UseForLanguageGroupOnly
        {
            get { return _useForLanguageGroupOnly; }
            set
            {
                if (_useForLanguageGroupOnly != value)
                {
                    _useForLanguageGroupOnly = value;
                    RaisePropertyChanged("UseForLanguageGroupOnly");
                }
            }
        }
        private bool _useForLivingParts = false;
        [JsonProperty(PropertyName = "bw")]
        public bool UseForLivingParts
        {
            get { return _useForLivingParts; }
            set
            {
                if (_useForLivingParts != value)
                {
                    _useForLivingParts = value;
                    RaisePropertyChanged("UseForLivingParts");
                }
            }
        }
        private bool _useForCBS = false;
        [JsonProperty(PropertyName = "bx")]
        public bool UseForCBS
        {
            get { return _useForCBS; }
            set
            {
                if (_useForCBS != value)
                {
                    _useForCBS = value;
                    RaisePropertyChanged("UseForCBS");
                }
            }
        }
        private bool _useForCBSReader = false;
        [JsonProperty(PropertyName = "by")]
        public bool UseForCBSReader
        {
            get { return _useForCBSReader; }
            set
            {
                if (_useForCBSReader != value)
                {
                    _useForCBSReader = value;
                    RaisePropertyChanged("UseForCBSReader");
                }
            }
        }
        private bool _useForPublicTalksLocal = false;
        [JsonProperty(PropertyName = "bz")]
        public bool UseForPublicTalksLocal
        {
            get { return _useForPublicTalksLocal; }
            set
            {
                if (_useForPublicTalksLocal != value)
                {
                    _useForPublicTalksLocal = value;
                    RaisePropertyChanged("UseForPublicTalksLocal");
                }
            }
        }
        private bool _useForPublicTalksAway = false;
        [JsonProperty(PropertyName = "ca")]
        public bool UseForPublicTalksAway
        {
            get { return _useForPublicTalksAway; }
            set
            {
                if (_useForPublicTalksAway != value)
                {
                    _useForPublicTalksAway = value;
                    RaisePropertyChanged("UseForPublicTalksAway");
                }
            }
        }
        private bool _useForWeekendChairman = false;
        [JsonProperty(PropertyName = "cb")]
        public bool UseForWeekendChairman
        {
            get { return _useForWeekendChairman; }
            set
            {
                if (_useForWeekendChairman != value)
                {
                    _useForWeekendChairman = value;
                    RaisePropertyChanged("UseForWeekendChairman");
                }
            }
        }
        private bool _useForWatchtowerReader = false;
        [JsonProperty(PropertyName = "cd")]
        public bool UseForWatchtowerReader
        {
            get { return _useForWatchtowerReader; }
            set
            {
                if (_useForWatchtowerReader != value)
                {
                    _useForWatchtowerReader = value;
                    RaisePropertyChanged("UseForWatchtowerReader");
                }
            }
        }
        private bool _useForCustomPublicTalksLocal1 = false;
        [JsonProperty(PropertyName = "ce")]
        public bool UseForCustomPublicTalksLocal1
        {
            get { return _useForCustomPublicTalksLocal1; }
            set
            {
                if (_useForCustomPublicTalksLocal1 != value)
                {
                    _useForCustomPublicTalksLocal1 = value;
                    RaisePropertyChanged("UseForCustomPublicTalksLocal1");
                }
            }
        }
        private bool _useForCustomPublicTalksLocal2 = false;
        [JsonProperty(PropertyName = "cf")]
        public bool UseForCustomPublicTalksLocal2
        {
            get { return _useForCustomPublicTalksLocal2; }
            set
            {
                if (_useForCustomPublicTalksLocal2 != value)
                {
                    _useForCustomPublicTalksLocal2 = value;
                    RaisePropertyChanged("UseForCustomPublicTalksLocal2");
                }
            }
        }
        private bool _useForHospitality = false;
        [JsonProperty(PropertyName = "cg")]
        public bool UseForHospitality
        {
            get { return _useForHospitality; }
            set
            {
                if (_useForHospitality != value)
                {
                    _useForHospitality = value;
                    RaisePropertyChanged("UseForHospitality");
                }
            }
        }
        private bool _useForLanguageGroupOnlyWeekend = false;
        [JsonProperty(PropertyName = "em")]
        public bool UseForLanguageGroupOnlyWeekend
        {
            get { return _useForLanguageGroupOnlyWeekend; }
            set
            {
                if (_useForLanguageGroupOnlyWeekend != value)
                {
                    _useForLanguageGroupOnlyWeekend = value;
                    RaisePropertyChanged("UseForLanguageGroupOnlyWeekend");
                }
            }
        }
        /// <summary>
        /// Maps a duty type to one of nine permission flags. Each duty number has two or more
        /// position variants that share a single flag. Any DutyTypes value not listed falls through
        /// to false. UseForMaintenance and the cleaning and garden flags are never consulted here.
        /// </summary>
        public bool CanDoDuty(DutyTypes dutyType)
        {
            if (dutyType == DutyTypes.Duty1P1 || dutyType == DutyTypes.Duty1P2)
            {
                return UseForDuty1;
            }
            else if (dutyType == DutyTypes.Duty2P1 || dutyType == DutyTypes.Duty2P2)
            {
                return UseForDuty2;
            }
            else if (dutyType == DutyTypes.Duty3P1 || dutyType == DutyTypes.Duty3P2)
            {
                return UseForDuty3;
            }
            else if (dutyType == DutyTypes.Duty4P1 || dutyType == DutyTypes.Duty4P2 || dutyType == DutyTypes.Duty4P3 || dutyType == DutyTypes.Duty4P4)
            {
                // Duty 4 is the only group with four positions, P1 to P4, and all four read
                // UseForDuty4. For example, Duty4P3 returns UseForDuty4.
                return UseForDuty4;
            }
            else if (dutyType == DutyTypes.Duty5P1 || dutyType == DutyTypes.Duty5P2)
            {
                return UseForDuty5;
            }
            else if (dutyType == DutyTypes.Duty6P1 || dutyType == DutyTypes.Duty6P2)
            {
                return UseForDuty6;
            }
            else if (dutyType == DutyTypes.Duty7P1 || dutyType == DutyTypes.Duty7P2)
            {
                return UseForDuty7;
            }
            else if (dutyType == DutyTypes.Duty8P1 || dutyType == DutyTypes.Duty8P2)
            {
                return UseForDuty8;
            }
            else if (dutyType == DutyTypes.Duty9P1 || dutyType == DutyTypes.Duty9P2)
            {
                return UseForDuty9;
            }
            // Unlisted duty types are treated as not allowed, so a new DutyTypes member needs its
            // own branch before anyone can be assigned to it.
            return false;
        }
        /// <summary>
        /// Starts at 4 with a matching DefaultValue(4). This class only stores and announces the
        /// number.
        /// </summary>
        private int _dutyAvailableMeetings = 4;
        [DefaultValue(4)]
        [JsonProperty(PropertyName = "ed")]
        public int DutyAvailableMeetings
        {
            get { return _dutyAvailableMeetings; }
            set
            {
                if (_dutyAvailableMeetings != value)
                {
                    _dutyAvailableMeetings = value;
                    RaisePropertyChanged("DutyAvailableMeetings");
                }
            }
        }
        /// <summary>
        /// UseForDuty1 through UseForDuty9 are read by CanDoDuty and UseForAllDuties. Their JSON
        /// keys do not follow the duty numbering, so each key must be kept as written.
        /// </summary>
        private bool _useForDuty1 = false;
        [JsonProperty(PropertyName = "ch")]
        public bool UseForDuty1
        {
            get { return _useForDuty1; }
            set
            {
                if (_useForDuty1 != value)
                {
                    _useForDuty1 = value;
                    RaisePropertyChanged("UseForDuty1");
                }
            }
        }
        private bool _useForDuty2 = false;
        [JsonProperty(PropertyName = "ci")]
        public bool UseForDuty2
        {
            get { return _useForDuty2; }
            set
            {
                if (_useForDuty2 != value)
                {
                    _useForDuty2 = value;
                    RaisePropertyChanged("UseForDuty2");
                }
            }
        }
        private bool _useForDuty3 = false;
        [JsonProperty(PropertyName = "dk")]
        public bool UseForDuty3
        {
            get { return _useForDuty3; }
            set
            {
                if (_useForDuty3 != value)
                {
                    _useForDuty3 = value;
                    RaisePropertyChanged("UseForDuty3");
                }
            }
        }
        private bool _useForDuty4 = false;
        [JsonProperty(PropertyName = "cj")]
        public bool UseForDuty4
        {
            get { return _useForDuty4; }
            set
            {
                if (_useForDuty4 != value)
                {
                    _useForDuty4 = value;
                    RaisePropertyChanged("UseForDuty4");
                }
            }
        }
        private bool _useForDuty5 = false;
        [JsonProperty(PropertyName = "ck")]
        public bool UseForDuty5
        {
            get { return _useForDuty5; }
            set
            {
                if (_useForDuty5 != value)
                {
                    _useForDuty5 = value;
                    RaisePropertyChanged("UseForDuty5");
                }
            }
        }
        private bool _useForDuty6 = false;
        [JsonProperty(PropertyName = "cl")]
        public bool UseForDuty6
        {
            get { return _useForDuty6; }
            set
            {
                if (_useForDuty6 != value)
                {
                    _useForDuty6 = value;
                    RaisePropertyChanged("UseForDuty6");
                }
            }
        }
        private bool _useForDuty7 = false;
        [JsonProperty(PropertyName = "cm")]
        public bool UseForDuty7
        {
            get { return _useForDuty7; }
            set
            {
                if (_useForDuty7 != value)
                {
                    _useForDuty7 = value;
                    RaisePropertyChanged("UseForDuty7");
                }
            }
        }
        private bool _useForDuty8 = false;
        [JsonProperty(PropertyName = "cn")]
        public bool UseForDuty8
        {
            get { return _useForDuty8; }
            set
            {
                if (_useForDuty8 != value)
                {
                    _useForDuty8 = value;
                    RaisePropertyChanged("UseForDuty8");
                }
            }
        }
        private bool _useForDuty9 = false;
        [JsonProperty(PropertyName = "dz")]
        public bool UseForDuty9
        {
            get { return _useForDuty9; }
            set
            {
                if (_useForDuty9 != value)
                {
                    _useForDuty9 = value;
                    RaisePropertyChanged("UseForDuty9");
                }
            }
        }
        /// <summary>
        /// UseForAllDuties counts this flag, but CanDoDuty has no duty type that maps to it.
        /// </summary>
        private bool _useForMaintenance = false;
        [JsonProperty(PropertyName = "co")]
        public bool UseForMaintenance
        {
            get { return _useForMaintenance; }
            set
            {
                if (_useForMaintenance != value)
                {
                    _useForMaintenance = value;
                    RaisePropertyChanged("UseForMaintenance");
                }
            }
        }
        /// <summary>
        /// The four cleaning flags and the two garden-care flags feed UseForAllCleaningGardenCare
        /// only.
        /// </summary>
        private bool _useForCleaningType1 = false;
        [JsonProperty(PropertyName = "dm")]
        public bool UseForCleaningType1
        {
            get { return _useForCleaningType1; }
            set
            {
                if (_useForCleaningType1 != value)
                {
                    _useForCleaningType1 = value;
                    RaisePropertyChanged("UseForCleaningType1");
                }
            }
        }
        private bool _useForCleaningType2 = false;
        [JsonProperty(PropertyName = "dn")]
        public bool UseForCleaningType2
        {
            get { return _useForCleaningType2; }
            set
            {
                if (_useForCleaningType2 != value)
                {
                    _useForCleaningType2 = value;
                    RaisePropertyChanged("UseForCleaningType2");
                }
            }
        }
        private bool _useForCleaningType3 = false;
        [JsonProperty(PropertyName = "do")]
        public bool UseForCleaningType3
        {
            get { return _useForCleaningType3; }
            set
            {
                if (_useForCleaningType3 != value)
                {
                    _useForCleaningType3 = value;
                    RaisePropertyChanged("UseForCleaningType3");
                }
            }
        }
        private bool _useForCleaningType4 = false;
        [JsonProperty(PropertyName = "dp")]
        public bool UseForCleaningType4
        {
            get { return _useForCleaningType4; }
            set
            {
                if (_useForCleaningType4 != value)
                {
                    _useForCleaningType4 = value;
                    RaisePropertyChanged("UseForCleaningType4");
                }
            }
        }
        private bool _useForGardenCareType1 = false;
        [JsonProperty(PropertyName = "dq")]
        public bool UseForGardenCareType1
        {
            get { return _useForGardenCareType1; }
            set
            {
                if (_useForGardenCareType1 != value)
                {
                    _useForGardenCareType1 = value;
                    RaisePropertyChanged("UseForGardenCareType1");
                }
            }
        }
        private bool _useForGardenCareType2 = false;
        [JsonProperty(PropertyName = "dr")]
        public bool UseForGardenCareType2
        {
            get { return _useForGardenCareType2; }
            set
            {
                if (_useForGardenCareType2 != value)
                {
                    _useForGardenCareType2 = value;
                    RaisePropertyChanged("UseForGardenCareType2");
                }
            }
        }
        private bool _useForPublicWitnessing = false;
        [JsonProperty(PropertyName = "cp")]
        public bool UseForPublicWitnessing
        {
            get { return _useForPublicWitnessing; }
            set
            {
                if (_useForPublicWitnessing != value)
                {
                    _useForPublicWitnessing = value;
                    RaisePropertyChanged("UseForPublicWitnessing");
                    // Turning public witnessing off also clears the key-person flag, which keeps
                    // the rule that a key person must be a public witnessing participant.
                    if (!value)
                    {
                        UseForPublicWitnessingKeyPerson = false;
                    }
                }
            }
        }
        /// <summary>
        /// Setting this to true does not turn UseForPublicWitnessing on.
        /// </summary>
        private bool _useForPublicWitnessingKeyPerson = false;
        [JsonProperty(PropertyName = "ec")]
        public bool UseForPublicWitnessingKeyPerson
        {
            get { return _useForPublicWitnessingKeyPerson; }
            set
            {
                if (_useForPublicWitnessingKeyPerson != value)
                {
                    _useForPublicWitnessingKeyPerson = value;
                    RaisePropertyChanged("UseForPublicWitnessingKeyPerson");
                }
            }
        }
        private bool _useForConductFSGroups = false;
        [JsonProperty(PropertyName = "cq")]
        public bool UseForConductFSGroups
        {
            get { return _useForConductFSGroups; }
            set
            {
                if (_useForConductFSGroups != value)
                {
                    _useForConductFSGroups = value;
                    RaisePropertyChanged("UseForConductFSGroups");
                }
            }
        }
        private bool _useForCustomFS = false;
        [JsonProperty(PropertyName = "da")]
        public bool UseForCustomFS
        {
            get { return _useForCustomFS; }
            set
            {
                if (_useForCustomFS != value)
                {
                    _useForCustomFS = value;
                    RaisePropertyChanged("UseForCustomFS");
                }
            }
        }
        private bool _useForFSPrayers = false;
        [JsonProperty(PropertyName = "cr")]
        public bool UseForFSPrayers
        {
            get { return _useForFSPrayers; }
            set
            {
                if (_useForFSPrayers != value)
                {
                    _useForFSPrayers = value;
                    RaisePropertyChanged("UseForFSPrayers");
                }
            }
        }
        /// <summary>
        /// The UseForAll properties are tri-state summaries of a flag group: true when every flag
        /// is set, null when only some are, and false when none is. A three-state check box can
        /// bind to them directly. They are read-only and are not announced by any setter.
        /// </summary>
        [JsonIgnore]
        public bool? UseForAllTreasures
        {
            get
            {
                // Six flags are counted. For example, only UseForPrayers set gives null, and all
                // six set gives true.
                if (UseForChairman && UseForAuxiliaryCounselor && UseForPrayers && UseForTreasuresTalk && UseForTreasuresGems && UseForTreasuresBR)
                {
                    return true;
                }
                else if (UseForChairman || UseForAuxiliaryCounselor || UseForPrayers || UseForTreasuresTalk || UseForTreasuresGems || UseForTreasuresBR)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllApply
        {
            get
            {
                // CLMStudent is counted as one of the seven flags. CLMStudent true with no part
                // flags therefore gives null, not false.
                if (CLMStudent && UseForApplyIC && UseForApplyRV && UseForApplyBS && UseForApplyExplaining && UseForApplyStudentTalk && UseForApplyAssistant)
                {
                    return true;
                }
                else if (CLMStudent || UseForApplyIC || UseForApplyRV || UseForApplyBS || UseForApplyExplaining || UseForApplyStudentTalk || UseForApplyAssistant)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllLiving
        {
            get
            {
                // Four flags are counted, UseForPrayers among them, which is shared with the
                // Treasures group.
                if (UseForLivingParts && UseForCBS && UseForPrayers && UseForCBSReader)
                {
                    return true;
                }
                else if (UseForLivingParts || UseForCBS || UseForPrayers || UseForCBSReader)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllPublicTalks
        {
            get
            {
                // Seven flags are counted, including UseForHospitality along with the talk and
                // reader roles.
                if (UseForWeekendChairman && UseForWatchtowerReader && UseForPublicTalksLocal && UseForPublicTalksAway && UseForCustomPublicTalksLocal1 && UseForCustomPublicTalksLocal2 && UseForHospitality)
                {
                    return true;
                }
                else if (UseForWeekendChairman || UseForWatchtowerReader || UseForPublicTalksLocal || UseForPublicTalksAway || UseForCustomPublicTalksLocal1 || UseForCustomPublicTalksLocal2 || UseForHospitality)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllFieldService
        {
            get
            {
                // Four flags are counted. UseForPublicWitnessingKeyPerson is not one of them.
                if (UseForPublicWitnessing && UseForConductFSGroups && UseForCustomFS && UseForFSPrayers)
                {
                    return true;
                }
                else if (UseForPublicWitnessing || UseForConductFSGroups || UseForCustomFS || UseForFSPrayers)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllDuties
        {
            get
            {
                // Ten flags are counted: the nine duties plus UseForMaintenance. For example, nine
                // duties set without maintenance gives null.
                if (UseForDuty1 && UseForDuty2 && UseForDuty3 && UseForDuty4 && UseForDuty5 && UseForDuty6 && UseForDuty7 && UseForDuty8 && UseForDuty9 && UseForMaintenance)
                {
                    return true;
                }
                else if (UseForDuty1 || UseForDuty2 || UseForDuty3 || UseForDuty4 || UseForDuty5 || UseForDuty6 || UseForDuty7 || UseForDuty8 || UseForDuty9 || UseForMaintenance)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }
        [JsonIgnore]
        public bool? UseForAllCleaningGardenCare
        {
            get
            {
                // Six flags are counted: four cleaning types and two garden-care types.
                if (UseForCleaningType1 && UseForCleaningType2 && UseForCleaningType3 && UseForCleaningType4 && UseForGardenCareType1 && UseForGardenCareType2)
                {
                    return true;
                }
                else if (UseForCleaningType1 || UseForCleaningType2 || UseForCleaningType3 || UseForCleaningType4 || UseForGardenCareType1 || UseForGardenCareType2)
                {
                    return null;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Delete fills this before blanking the names. Otherwise it keeps its "" initial value and
        /// is still written to the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";
        #endregion
        /// <summary>
        /// Selection state for the user interface. It is excluded from the JSON, so every load
        /// starts unselected.
        /// </summary>
        private bool _isSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
        #endregion
        #region Not Recorded in File

        /// <summary>
        /// AddressID, ImportID and ImportSpeakerID are excluded from the JSON, so they hold their
        /// default 0 after every load and last only for the object's lifetime.
        /// </summary>
        private int _addressID = 0;
        [JsonIgnore]
        public int AddressID
        {
            get { return _addressID; }
            set
            {
                if (_addressID != value)
                {
                    _addressID = value;
                    RaisePropertyChanged("AddressID");
                }
            }
        }
        [JsonIgnore]
        public int ImportID { get; set; }
        [JsonIgnore]
        public int ImportSpeakerID { get; set; }
        #endregion
        #region App Upload
        /// <summary>
        /// SendToApp and AppRefreshPerson are plain flags excluded from the JSON. They raise no
        /// change events and start as false on every load.
        /// </summary>
        [JsonIgnore]
        public bool SendToApp { get; set; }
        [JsonIgnore]
        public bool AppRefreshPerson { get; set; }
        #endregion
    }
}
