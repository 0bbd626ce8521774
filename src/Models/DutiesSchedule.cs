/*
 * Holds the duty assignments for one schedule entry keyed by Date, and builds display strings from
 * them. Each duty slot has an int ID and a string name in separate fields, and setting one never
 * touches the other, so callers keep the pair in step. Apart from FullWeek, every setter compares
 * before assigning and raises a notification only on a real change. Name setters in paired or
 * grouped slots also raise the name of the combined display property that reads them. The combined
 * properties and the two date strings are computed on each read and keep no state of their own.
 */
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    public class DutiesSchedule : ObservableObject
    {
        /// <summary>
        /// Holds DateTime's default value until Date is assigned.
        /// </summary>
        DateTime _date;
        /// <summary>
        /// An auto-property: it starts true, and setting it raises no change notification, unlike
        /// the other properties here.
        /// </summary>
        public bool FullWeek { get; set; } = true;
        /// <summary>
        /// Every name field starts as "" rather than null, because the display properties test the
        /// second or later name against "" to decide whether to add a separator.
        /// </summary>
        string _attendant1PersonName = "";
        string _attendant2PersonName = "";
        string _attendant3PersonName = "";
        string _attendant4PersonName = "";
        string _soundPersonName = "";
        string _videoPersonName = "";
        string _microphone1PersonName = "";
        string _microphone2PersonName = "";
        string _microphone3PersonName = "";
        string _microphone4PersonName = "";
        string _platformPersonName = "";
        string _customDuty1PersonName = "";
        string _customDuty2PersonName = "";
        string _cleaningType1Group1Name = "";
        string _cleaningType1Group2Name = "";
        string _cleaningType2Group1Name = "";
        string _cleaningType2Group2Name = "";
        string _lawnGardenName = "";

        /// <summary>
        /// The setter raises only "Date", even though CleaningLawnDisplayDate and
        /// CleaningLawnMonthYear are computed from it.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChanged("Date");
                }
            }
        }


        /// <summary>
        /// Builds a range from Date to six days later. Month names come from "MMM" in the current
        /// culture.
        /// </summary>
        public string CleaningLawnDisplayDate

        {
            get
            {

                // Compares only the month numbers of the first and last day, not the years.
                if (Date.Month == Date.AddDays(6).Month)
                {
                    // Same month: a Date of March 3 ends on March 9 and gives "Mar 03-09", with
                    // the month written once.
                    return "" + Date.ToString("MMM dd") + "-" + Date.AddDays(6).ToString("dd");
                }
                else
                {
                    // Month changes: a Date of January 29 ends on February 4 and gives "Jan 29-Feb
                    // 04". A range from December into January also lands here, because the months
                    // differ.
                    return "" + Date.ToString("MMM dd") + "-" + Date.AddDays(6).ToString("MMM dd");
                }
            }
        }

        public string CleaningLawnMonthYear

        {
            get
            {
                // "MM yyyy" gives a two-digit month, a space and a four-digit year, for example
                // "03 " followed by the year.
                return Date.ToString("MM yyyy");
            }
        }
        
        /// <summary>
        /// Like every ID here, this reads a backing field declared at the end of the class, which
        /// starts at 0 until set.
        /// </summary>
        public int Attendant1PersonID
        {
            get
            {
                return _attendant1PersonID;
            }

            set
            {
                // Skips both the assignment and the notification when the ID is unchanged.
                if (_attendant1PersonID!=value)
                {
                    _attendant1PersonID = value;
                    RaisePropertyChanged("Attendant1PersonID");
                }
            }
        }
        /// <summary>
        /// Attendants 1 and 2 feed AttendantDisplayName, so their setters notify it as well as
        /// themselves.
        /// </summary>
        public string Attendant1PersonName
        {
            get
            {
                return _attendant1PersonName;
            }

            set
            {
                if (_attendant1PersonName != value)
                {
                    _attendant1PersonName = value;
                    RaisePropertyChanged("Attendant1PersonName");
                    // Without this line, a view bound to AttendantDisplayName would keep showing
                    // the old combined text after this name changes.
                    RaisePropertyChanged("AttendantDisplayName");
                }
            }
        }
        public int Attendant2PersonID
        {
            get
            {
                return _attendant2PersonID;
            }

            set
            {
                if (_attendant2PersonID != value)
                {
                    _attendant2PersonID = value;
                    RaisePropertyChanged("Attendant2PersonID");
                }
            }
        }
        public string Attendant2PersonName
        {
            get
            {
                return _attendant2PersonName;
            }

            set
            {
                if (_attendant2PersonName != value)
                {
                    _attendant2PersonName = value;
                    RaisePropertyChanged("Attendant2PersonName");
                    RaisePropertyChanged("AttendantDisplayName");
                }
            }
        }
        public int Attendant3PersonID
        {
            get
            {
                return _attendant3PersonID;
            }

            set
            {
                if (_attendant3PersonID != value)
                {
                    _attendant3PersonID = value;
                    RaisePropertyChanged("Attendant3PersonID");
                }
            }
        }
        /// <summary>
        /// Attendants 3 and 4 form a second pair that feeds AttendantExtraDisplayName, not
        /// AttendantDisplayName.
        /// </summary>
        public string Attendant3PersonName
        {
            get
            {
                return _attendant3PersonName;
            }

            set
            {
                if (_attendant3PersonName != value)
                {
                    _attendant3PersonName = value;
                    RaisePropertyChanged("Attendant3PersonName");
                    // Notifies the extra pair's display property. AttendantDisplayName does not
                    // read this name, so it is not raised.
                    RaisePropertyChanged("AttendantExtraDisplayName");
                }
            }
        }
        public int Attendant4PersonID
        {
            get
            {
                return _attendant4PersonID;
            }

            set
            {
                if (_attendant4PersonID != value)
                {
                    _attendant4PersonID = value;
                    RaisePropertyChanged("Attendant4PersonID");
                }
            }
        }
        public string Attendant4PersonName
        {
            get
            {
                return _attendant4PersonName;
            }

            set
            {
                if (_attendant4PersonName != value)
                {
                    _attendant4PersonName = value;
                    RaisePropertyChanged("Attendant4PersonName");
                    RaisePropertyChanged("AttendantExtraDisplayName");
                }
            }
        }

        /// <summary>
        /// Joins attendants 1 and 2. Example: "A" and "" gives "A"; "A" and "B" gives "A &amp; B".
        /// </summary>
        public string AttendantDisplayName
        {
            get
            {
                // Only the exact empty string drops the separator. A null second name still
                // produces "A & ", and an empty first name with a set second gives " & B".
                if (Attendant2PersonName=="")
                {
                    return Attendant1PersonName;
                }
                else
                {
                    return Attendant1PersonName + " & " + Attendant2PersonName;
                }
            }
        }
        /// <summary>
        /// Same rule for the second pair: "C" with "" gives "C", and "C" with "D" gives "C &amp;
        /// D".
        /// </summary>
        public string AttendantExtraDisplayName
        {
            get
            {
                if (Attendant4PersonName == "")
                {
                    return Attendant3PersonName;
                }
                else
                {
                    return Attendant3PersonName + " & " + Attendant4PersonName;
                }
            }
        }
        /// <summary>
        /// Sound is a single-person slot with no combined display property, so its name setter
        /// raises only its own name.
        /// </summary>
        public int SoundPersonID
        {
            get
            {
                return _soundPersonID;
            }

            set
            {
                if (_soundPersonID != value)
                {
                    _soundPersonID = value;
                    RaisePropertyChanged("SoundPersonID");
                }
            }
        }
        public string SoundPersonName
        {
            get
            {
                return _soundPersonName;
            }

            set
            {
                if (_soundPersonName != value)
                {
                    _soundPersonName = value;
                    RaisePropertyChanged("SoundPersonName");
                }
            }
        }
        /// <summary>
        /// Video is also single-person, with the same ID/name pair pattern.
        /// </summary>
        public int VideoPersonID
        {
            get
            {
                return _videoPersonID;
            }

            set
            {
                if (_videoPersonID != value)
                {
                    _videoPersonID = value;
                    RaisePropertyChanged("VideoPersonID");
                }
            }
        }
        public string VideoPersonName
        {
            get
            {
                return _videoPersonName;
            }

            set
            {
                if (_videoPersonName != value)
                {
                    _videoPersonName = value;
                    RaisePropertyChanged("VideoPersonName");
                }
            }
        }
        /// <summary>
        /// Microphones 1 to 4 are four separate slots whose names all feed MicrophoneDisplayName.
        /// </summary>
        public int Microphone1PersonID
        {
            get
            {
                return _microphone1PersonID;
            }

            set
            {
                if (_microphone1PersonID != value)
                {
                    _microphone1PersonID = value;
                    RaisePropertyChanged("Microphone1PersonID");
                }
            }
        }
        public string Microphone1PersonName
        {
            get
            {
                return _microphone1PersonName;
            }

            set
            {
                if (_microphone1PersonName != value)
                {
                    _microphone1PersonName = value;
                    RaisePropertyChanged("Microphone1PersonName");
                    // Each of the four microphone name setters raises MicrophoneDisplayName,
                    // because its text depends on all four names.
                    RaisePropertyChanged("MicrophoneDisplayName");
                }
            }
        }
        public int Microphone2PersonID
        {
            get
            {
                return _microphone2PersonID;
            }

            set
            {
                if (_microphone2PersonID != value)
                {
                    _microphone2PersonID = value;
                    RaisePropertyChanged("Microphone2PersonID");
                }
            }
        }
        public string Microphone2PersonName
        {
            get
            {
                return _microphone2PersonName;
            }

            set
            {
                if (_microphone2PersonName != value)
                {
                    _microphone2PersonName = value;
                    RaisePropertyChanged("Microphone2PersonName");
                    RaisePropertyChanged("MicrophoneDisplayName");
                }
            }
        }
        public int Microphone3PersonID
        {
            get
            {
                return _microphone3PersonID;
            }

            set
            {
                if (_microphone3PersonID != value)
                {
                    _microphone3PersonID = value;
                    RaisePropertyChanged("Microphone3PersonID");
                }
            }
        }
        public string Microphone3PersonName
        {
            get
            {
                return _microphone3PersonName;
            }

            set
            {
                if (_microphone3PersonName != value)
                {
                    _microphone3PersonName = value;
                    RaisePropertyChanged("Microphone3PersonName");
                    RaisePropertyChanged("MicrophoneDisplayName");
                }
            }
        }
        public int Microphone4PersonID
        {
            get
            {
                return _microphone4PersonID;
            }

            set
            {
                if (_microphone4PersonID != value)
                {
                    _microphone4PersonID = value;
                    RaisePropertyChanged("Microphone4PersonID");
                }
            }
        }
        public string Microphone4PersonName
        {
            get
            {
                return _microphone4PersonName;
            }

            set
            {
                if (_microphone4PersonName != value)
                {
                    _microphone4PersonName = value;
                    RaisePropertyChanged("Microphone4PersonName");
                    RaisePropertyChanged("MicrophoneDisplayName");
                }
            }
        }
        /// <summary>
        /// Builds the microphone text in steps, and each step stops at the first empty name from
        /// slot 2 onward.
        /// </summary>
        public string MicrophoneDisplayName
        {
            get
            {
                // If slot 2 is empty, only slot 1 is shown, even when slots 3 or 4 hold names.
                if (Microphone2PersonName == "")
                {
                    return Microphone1PersonName;
                }
                else
                if (Microphone3PersonName == "")
                {
                    // Two names: "A" and "B" gives "A & B".
                    return Microphone1PersonName + " & " + Microphone2PersonName;
                }
                else
                if (Microphone4PersonName == "")
                {
                    // Three names: "A", "B", "C" gives "A/B & C". The slash groups slots 1 and 2,
                    // and the ampersand joins slot 3.
                    return Microphone1PersonName + "/" + Microphone2PersonName + " & " + Microphone3PersonName;
                }
                else
                {
                    // Four names: "A", "B", "C", "D" gives "A/B & C/D", two slash-joined pairs
                    // linked by an ampersand.
                    return Microphone1PersonName + "/" + Microphone2PersonName + " & " + Microphone3PersonName + "/" + Microphone4PersonName;
                }
            }
        }
        /// <summary>
        /// Platform is a single-person slot with no combined display.
        /// </summary>
        public int PlatformPersonID
        {
            get
            {
                return _platformPersonID;
            }

            set
            {
                if (_platformPersonID != value)
                {
                    _platformPersonID = value;
                    RaisePropertyChanged("PlatformPersonID");
                }
            }
        }
        public string PlatformPersonName
        {
            get
            {
                return _platformPersonName;
            }

            set
            {
                if (_platformPersonName != value)
                {
                    _platformPersonName = value;
                    RaisePropertyChanged("PlatformPersonName");
                }
            }
        }
        /// <summary>
        /// Two custom-duty slots behave like the attendant pair and feed CustomDutyDisplayName.
        /// </summary>
        public int CustomDuty1PersonID
        {
            get
            {
                return _customDuty1PersonID;
            }

            set
            {
                if (_customDuty1PersonID != value)
                {
                    _customDuty1PersonID = value;
                    RaisePropertyChanged("CustomDuty1PersonID");
                }
            }
        }
        public string CustomDuty1PersonName
        {
            get
            {
                return _customDuty1PersonName;
            }

            set
            {
                if (_customDuty1PersonName != value)
                {
                    _customDuty1PersonName = value;
                    RaisePropertyChanged("CustomDuty1PersonName");
                    // Keeps bindings to CustomDutyDisplayName current when the first custom-duty
                    // name changes.
                    RaisePropertyChanged("CustomDutyDisplayName");
                }
            }
        }
        public int CustomDuty2PersonID
        {
            get
            {
                return _customDuty2PersonID;
            }

            set
            {
                if (_customDuty2PersonID != value)
                {
                    _customDuty2PersonID = value;
                    RaisePropertyChanged("CustomDuty2PersonID");
                }
            }
        }
        public string CustomDuty2PersonName
        {
            get
            {
                return _customDuty2PersonName;
            }

            set
            {
                if (_customDuty2PersonName != value)
                {
                    _customDuty2PersonName = value;
                    RaisePropertyChanged("CustomDuty2PersonName");
                    RaisePropertyChanged("CustomDutyDisplayName");
                }
            }
        }

        /// <summary>
        /// "X" with "" gives "X"; "X" with "Y" gives "X &amp; Y". Only an exact "" second name
        /// drops the separator.
        /// </summary>
        public string CustomDutyDisplayName
        {
            get
            {
                if (CustomDuty2PersonName=="")
                {
                    return CustomDuty1PersonName;
                }
                else
                {
                    return CustomDuty1PersonName + " & " + CustomDuty2PersonName;
                }
            }
        }

        /// <summary>
        /// The cleaning slots hold group IDs and group names, not person IDs. Type 1 has two group
        /// slots whose names feed CleaningType1GroupNames.
        /// </summary>
        public int CleaningType1Group1ID
        {
            get
            {
                return _cleaningType1Group1ID;
            }

            set
            {
                if (_cleaningType1Group1ID != value)
                {
                    _cleaningType1Group1ID = value;
                    RaisePropertyChanged("CleaningType1Group1ID");
                }
            }
        }
        public string CleaningType1Group1Name
        {
            get
            {
                return _cleaningType1Group1Name;
            }

            set
            {
                if (_cleaningType1Group1Name != value)
                {
                    _cleaningType1Group1Name = value;
                    RaisePropertyChanged("CleaningType1Group1Name");
                    // Both type-1 group name setters raise CleaningType1GroupNames so the joined
                    // text refreshes.
                    RaisePropertyChanged("CleaningType1GroupNames");
                }
            }
        }
        public int CleaningType1Group2ID
        {
            get
            {
                return _cleaningType1Group2ID;
            }

            set
            {
                if (_cleaningType1Group2ID != value)
                {
                    _cleaningType1Group2ID = value;
                    RaisePropertyChanged("CleaningType1Group2ID");
                }
            }
        }
        public string CleaningType1Group2Name
        {
            get
            {
                return _cleaningType1Group2Name;
            }

            set
            {
                if (_cleaningType1Group2Name != value)
                {
                    _cleaningType1Group2Name = value;
                    RaisePropertyChanged("CleaningType1Group2Name");
                    RaisePropertyChanged("CleaningType1GroupNames");
                }
            }
        }

        /// <summary>
        /// "G1" with "" gives "G1"; "G1" with "G2" gives "G1 &amp; G2".
        /// </summary>
        public string CleaningType1GroupNames
        {
            get
            {
                if (CleaningType1Group2Name == "")
                {
                    return CleaningType1Group1Name;
                }
                else
                {
                    return CleaningType1Group1Name + " & " + CleaningType1Group2Name;
                }
            }
        }
        /// <summary>
        /// Type-2 cleaning uses its own two group slots and its own joined property, independent of
        /// type 1.
        /// </summary>
        public int CleaningType2Group1ID
        {
            get
            {
                return _cleaningType2Group1ID;
            }

            set
            {
                if (_cleaningType2Group1ID != value)
                {
                    _cleaningType2Group1ID = value;
                    RaisePropertyChanged("CleaningType2Group1ID");
                }
            }
        }
        public string CleaningType2Group1Name
        {
            get
            {
                return _cleaningType2Group1Name;
            }

            set
            {
                if (_cleaningType2Group1Name != value)
                {
                    _cleaningType2Group1Name = value;
                    RaisePropertyChanged("CleaningType2Group1Name");
                    RaisePropertyChanged("CleaningType2GroupNames");
                }
            }
        }
        public int CleaningType2Group2ID
        {
            get
            {
                return _cleaningType2Group2ID;
            }

            set
            {
                if (_cleaningType2Group2ID != value)
                {
                    _cleaningType2Group2ID = value;
                    RaisePropertyChanged("CleaningType2Group2ID");
                }
            }
        }
        public string CleaningType2Group2Name
        {
            get
            {
                return _cleaningType2Group2Name;
            }

            set
            {
                if (_cleaningType2Group2Name != value)
                {
                    _cleaningType2Group2Name = value;
                    RaisePropertyChanged("CleaningType2Group2Name");
                    RaisePropertyChanged("CleaningType2GroupNames");
                }
            }
        }
        /// <summary>
        /// Same joining rule as type 1, applied to the type-2 group names.
        /// </summary>
        public string CleaningType2GroupNames
        {
            get
            {
                if (CleaningType2Group2Name=="")
                {
                    return CleaningType2Group1Name;
                }
                else
                {
                    return CleaningType2Group1Name + " & " + CleaningType2Group2Name;
                }
            }
        }

        /// <summary>
        /// Lawn and garden is a single slot with no joined display property.
        /// </summary>
        public int LawnGardenID
        {
            get
            {
                return _lawnGardenID;
            }

            set
            {
                if (_lawnGardenID != value)
                {
                    _lawnGardenID = value;
                    RaisePropertyChanged("LawnGardenID");
                }
            }
        }
        public string LawnGardenName
        {
            get
            {
                return _lawnGardenName;
            }

            set
            {
                if (_lawnGardenName != value)
                {
                    _lawnGardenName = value;
                    RaisePropertyChanged("LawnGardenName");
                }
            }
        }

        /// <summary>
        /// The ID backing fields are declared after the properties that use them, which C# permits.
        /// Each starts at 0 until set.
        /// </summary>
        int _attendant1PersonID;
        int _attendant2PersonID;
        int _attendant3PersonID;
        int _attendant4PersonID;
        int _soundPersonID;
        int _videoPersonID;
        int _microphone1PersonID;
        int _microphone2PersonID;
        int _microphone3PersonID;
        int _microphone4PersonID;
        int _platformPersonID;

        /// <summary>
        /// The custom-duty, cleaning-group and lawn IDs also start at 0.
        /// </summary>
        int _customDuty1PersonID;
        int _customDuty2PersonID;
        int _cleaningType1Group1ID;
        int _cleaningType1Group2ID;
        int _cleaningType2Group1ID;
        int _cleaningType2Group2ID;
        int _lawnGardenID;
    }
}
