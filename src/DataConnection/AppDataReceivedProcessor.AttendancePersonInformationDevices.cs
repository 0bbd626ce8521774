/*
 * Turns items received from the app into local records: the meeting attendance counted in the app,
 * the contact information a person changed, and a device the app registered. Each Create method
 * parses the item's data ID and data. Attendance and contact information are added to the matching
 * Received... list of the JWSchedulerDataObject, while the device is handed back to the caller.
 * Each method returns a text line for the log or preview. Encrypted data is decrypted with the
 * congregation's or the person's app key. The Create methods catch their exceptions and return
 * them as an "ERROR" line instead of throwing.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {
        /// <summary>
        /// The text DecryptAppDataLight gives back instead of plain text when decryption fails;
        /// each decryption result is compared with it before use.
        /// </summary>
        private const string APP_DATA_UNABLE_TO_DECRYPT = "DataCouldNotBeDecrypted";

        #region Received Meeting Attendance

        /// <summary>
        /// Midweek meeting attendance counted in the app ("midMA"): the data ID is the meeting date (yyyy-MM-dd) and the language
        /// group ID separated by '|', the data the attendance in person, online and custom separated by '|'. Adds a record of the
        /// month, with the count in the meeting's week, to ReceivedMidweekMeetingAttendance.
        /// </summary>
        public static string CreateReceivedMidweekMeetingAttendance(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            return CreateReceivedMeetingAttendance(JWSchedulerDataObject, appDataToReceive, true);
        }

        /// <summary>
        /// Weekend meeting attendance counted in the app ("weMA"), as CreateReceivedMidweekMeetingAttendance; the record is added to
        /// ReceivedWeekendMeetingAttendance.
        /// </summary>
        public static string CreateReceivedWeekendMeetingAttendance(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            return CreateReceivedMeetingAttendance(JWSchedulerDataObject, appDataToReceive, false);
        }

        /// <summary>
        /// Both public attendance methods use this. midweekMeeting picks which set of week fields
        /// is filled and which Received list gets the record. The result is a log line: the meeting
        /// name, the date, the attendance text and, if there is one, the group name in parentheses.
        /// </summary>
        private static string CreateReceivedMeetingAttendance(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive, bool midweekMeeting)
        {
            try
            {
                // Split always gives at least one element, so dataIDSplit[0] exists even without a
                // '|'; with no second part the language group stays at -2.
                string[] dataIDSplit = appDataToReceive.DataID.Split('|');

                DateTime meetingDate = default(DateTime);
                // The result of TryParseExact is not checked; a failed parse leaves meetingDate at
                // its default value, which the test below turns into an error line.
                DateTime.TryParseExact(dataIDSplit[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out meetingDate);

                // -2 stays only when the ID has no group part; a group part that is not a number
                // makes int.TryParse set the value to 0.
                int languageGroupID = -2;
                if (dataIDSplit.Length > 1)
                {
                    int.TryParse(dataIDSplit[1], out languageGroupID);
                }

                if (meetingDate == default(DateTime))
                {
                    return JWSchedulerDataObject.ProgramUI.Error + " - Meeting date not found. Data ID: " + appDataToReceive.DataID;
                }

                // Congregation data sent encrypted is decrypted with the congregation's app key; the decrypted text replaces the data
                // so that the preview shows it (empty data: could not be decrypted).
                string attendanceText = (appDataToReceive.Data ?? "").Trim();
                // The text is taken as plain counts only when every '|' part is blank or an
                // integer, so "45|12|" is used as it is. Any other text is passed to decryption.
                if (!attendanceText.Split('|').All(x => string.IsNullOrWhiteSpace(x) || int.TryParse(x.Trim(), out _)))
                {
                    attendanceText = StringCipher.DecryptAppDataLight(attendanceText, JWSchedulerDataObject.AppCongregationDataKey);
                    if (attendanceText == APP_DATA_UNABLE_TO_DECRYPT)
                    {
                        appDataToReceive.Data = "";
                        return "ERROR - " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ". Data ID: " + appDataToReceive.DataID;
                    }
                    // The decrypted text is trimmed again, and the counts below and the returned
                    // line use it.
                    attendanceText = attendanceText.Trim();
                    appDataToReceive.Data = attendanceText;
                }

                string[] attendanceSplit = attendanceText.Split('|');
                // A missing or non-numeric part becomes null, so "45||3" gives 45 in person, no
                // online count and 3 custom.
                int? inPerson = ParseAttendance(attendanceSplit, 0);
                int? online = ParseAttendance(attendanceSplit, 1);
                int? custom = ParseAttendance(attendanceSplit, 2);

                // A record is made only when at least one of the three counts parsed.
                if (inPerson == null && online == null && custom == null)
                {
                    return JWSchedulerDataObject.ProgramUI.Error + " - Attendance not found. Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data;
                }

                // Week 1 of the month holds the first meeting day of the month, week 2 the second, ...
                int week = (meetingDate.Day - 1) / 7 + 1;

                // The record is dated the first day of the meeting's month, so the records of one
                // month share their Date and differ only in which Week fields are set. AppImportID
                // keeps the received data ID.
                MeetingAttendanceRecord meetingAttendanceRecord = new MeetingAttendanceRecord()
                {
                    Date = new DateTime(meetingDate.Year, meetingDate.Month, 1),
                    LanguageGroupID = languageGroupID,
                    AppImportID = appDataToReceive.DataID
                };

                if (midweekMeeting)
                {
                    // Day 15 gives (15 - 1) / 7 + 1 = 3 and fills the Week3 fields. Days 29 to 31
                    // give 5 and fall to the default case.
                    switch (week)
                    {
                        case 1: meetingAttendanceRecord.Week1Midweek = inPerson; meetingAttendanceRecord.Week1MidweekOnline = online; meetingAttendanceRecord.Week1MidweekCustom = custom; break;
                        case 2: meetingAttendanceRecord.Week2Midweek = inPerson; meetingAttendanceRecord.Week2MidweekOnline = online; meetingAttendanceRecord.Week2MidweekCustom = custom; break;
                        case 3: meetingAttendanceRecord.Week3Midweek = inPerson; meetingAttendanceRecord.Week3MidweekOnline = online; meetingAttendanceRecord.Week3MidweekCustom = custom; break;
                        case 4: meetingAttendanceRecord.Week4Midweek = inPerson; meetingAttendanceRecord.Week4MidweekOnline = online; meetingAttendanceRecord.Week4MidweekCustom = custom; break;
                        default: meetingAttendanceRecord.Week5Midweek = inPerson; meetingAttendanceRecord.Week5MidweekOnline = online; meetingAttendanceRecord.Week5MidweekCustom = custom; break;
                    }
                    // Each received item adds a new record of its own; nothing is merged with
                    // records already in the list here.
                    JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.Add(meetingAttendanceRecord);
                }
                else
                {
                    // Same week mapping as above, into the weekend fields.
                    switch (week)
                    {
                        case 1: meetingAttendanceRecord.Week1Weekend = inPerson; meetingAttendanceRecord.Week1WeekendOnline = online; meetingAttendanceRecord.Week1WeekendCustom = custom; break;
                        case 2: meetingAttendanceRecord.Week2Weekend = inPerson; meetingAttendanceRecord.Week2WeekendOnline = online; meetingAttendanceRecord.Week2WeekendCustom = custom; break;
                        case 3: meetingAttendanceRecord.Week3Weekend = inPerson; meetingAttendanceRecord.Week3WeekendOnline = online; meetingAttendanceRecord.Week3WeekendCustom = custom; break;
                        case 4: meetingAttendanceRecord.Week4Weekend = inPerson; meetingAttendanceRecord.Week4WeekendOnline = online; meetingAttendanceRecord.Week4WeekendCustom = custom; break;
                        default: meetingAttendanceRecord.Week5Weekend = inPerson; meetingAttendanceRecord.Week5WeekendOnline = online; meetingAttendanceRecord.Week5WeekendCustom = custom; break;
                    }
                    JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.Add(meetingAttendanceRecord);
                }

                // attendanceText is the decrypted text when the data came encrypted, so the log
                // shows the counts and not cipher text.
                string returnText = (midweekMeeting ? JWSchedulerDataObject.ProgramUI.MidweekMeetingAttendance : JWSchedulerDataObject.ProgramUI.WeekendMeetingAttendance) + " " +
                    meetingDate.ToString("yyyy-MM-dd") + ": " + attendanceText;

                // The group name is added only when GetOtherGroupName gives non-blank text, such
                // as for an ID of another language group.
                string group = JWSchedulerDataObject.GetOtherGroupName(languageGroupID);
                if (!string.IsNullOrWhiteSpace(group))
                {
                    returnText += " (" + group + ")";
                }
                return returnText;
            }
            catch (Exception ex)
            {
                // Any exception becomes an error line with the data ID, the data and the exception
                // details.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Returns null when the index is past the end of the array or the part is not an integer;
        /// spaces around the number are ignored.
        /// </summary>
        private static int? ParseAttendance(string[] attendanceSplit, int index)
        {
            if (attendanceSplit.Length > index && int.TryParse(attendanceSplit[index].Trim(), out int attendance))
            {
                return attendance;
            }
            return null;
        }

        #endregion

        #region Received Person Information

        /// <summary>
        /// Contact information the person changed in the app ("pI"), encrypted with the person's app key, with the keys of
        /// AppObjectCreator.CreateContactInformationObject (a address, h home, m mobile, w work phone, e email). Adds it to
        /// ReceivedPersonInformation and returns the person's name.
        /// </summary>
        public static string CreateReceivedPersonInformation(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                // The person's own key is looked up by the person ID as text, so data sent for one
                // person cannot be read with another person's key.
                var decryptedJson = StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString()));
                // When decryption fails, the data is blanked and the line names the person and
                // adds the program's second message about data that cannot be decrypted.
                if (decryptedJson == APP_DATA_UNABLE_TO_DECRYPT)
                {
                    appDataToReceive.Data = "";
                    return "ERROR - " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ". " + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + Environment.NewLine + JWSchedulerDataObject.ProgramUI.AppUnableToDecryptMessage2;
                }

                // The JSON is read into an ExpandoObject so that a key the app left out can be
                // detected with HasProperty instead of failing the binding.
                dynamic appDataObj = JsonConvert.DeserializeObject<ExpandoObject>(decryptedJson);

                // A key that is absent gives "", but a key present with a null value gives null
                // through the ?. operator.
                ContactInformation contactInformation = new ContactInformation()
                {
                    PersonID = appDataToReceive.PersonID,
                    Address = HelperMethods.HasProperty(appDataObj, "a") ? ((string)appDataObj.a)?.Trim() : "",
                    PhoneHome = HelperMethods.HasProperty(appDataObj, "h") ? ((string)appDataObj.h)?.Trim() : "",
                    PhoneMobile = HelperMethods.HasProperty(appDataObj, "m") ? ((string)appDataObj.m)?.Trim() : "",
                    PhoneWork = HelperMethods.HasProperty(appDataObj, "w") ? ((string)appDataObj.w)?.Trim() : "",
                    Email = HelperMethods.HasProperty(appDataObj, "e") ? ((string)appDataObj.e)?.Trim() : "",
                    AppImportID = appDataToReceive.DataID
                };

                // The name returned below is the log line for a successful import.
                JWSchedulerDataObject.ReceivedPersonInformation.Add(contactInformation);

                return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName);
            }
            catch (Exception ex)
            {
                // Same error format as the attendance methods: data ID, data, then the exception.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

        #endregion

        #region Received Devices

        /// <summary>
        /// A device registered by the app (a document of the "dO" collection, whose ID is the device's ID: person ID '-' device name),
        /// with the keys of the Device model (a person ID, b name, c notification token, uid, d app version, e expiry date, nIE and
        /// nAD notification settings). Returns the log line and the device, or null when the device's person is not found.
        /// </summary>
        public static (string, Device) CreateReceivedDevice(JWSchedulerDataObject JWSchedulerDataObject, string documentID, Dictionary<string, object> data)
        {
            try
            {
                int personID = 0;
                string name = "";

                // The person ID and name come first from the document ID, split at its first '-':
                // "12-My Phone" gives 12 and "My Phone", and "12-A-B" gives the name "A-B".
                // Without a '-', or with one at the start, they stay 0 and "".
                int separator = documentID.IndexOf('-');
                if (separator > 0)
                {
                    int.TryParse(documentID.Substring(0, separator), out personID);
                    name = documentID.Substring(separator + 1);
                }

                // The "a" and "b" fields override the values taken from the document ID when
                // present and non-null. A non-numeric "a" makes the ID 0, which fails the check
                // below.
                if (data.TryGetValue("a", out object personIDValue) && personIDValue != null)
                {
                    int.TryParse(personIDValue.ToString(), out personID);
                }
                if (data.TryGetValue("b", out object nameValue) && nameValue != null)
                {
                    name = nameValue.ToString();
                }

                // The person must be in PersonsList; otherwise no device is made and the caller
                // gets null with an error line.
                if (personID <= 0 || !JWSchedulerDataObject.PersonsList.Any(x => x.PersonID == personID))
                {
                    return (JWSchedulerDataObject.ProgramUI.Error + " - " + JWSchedulerDataObject.ProgramUI.Device + " " + documentID + ": Person not found.", null);
                }

                Device device = new Device()
                {
                    PersonID = personID,
                    Name = name,
                    Token = GetStringValue(data, "c"),
                    Uid = GetStringValue(data, "uid"),
                    Version = GetStringValue(data, "d"),
                    NotificationsInformationBoardAndEvents = GetBoolValue(data, "nIE"),
                    NotificationsAssignmentsAndDuties = GetBoolValue(data, "nAD")
                };

                // The expiry date is accepted as a DateTime or as text parsed with the invariant
                // culture. Otherwise ExpiryDate keeps the value Device gives it.
                if (data.TryGetValue("e", out object expiryDateValue) && expiryDateValue != null)
                {
                    if (expiryDateValue is DateTime expiryDate)
                    {
                        device.ExpiryDate = expiryDate;
                    }
                    else if (DateTime.TryParse(expiryDateValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedExpiryDate))
                    {
                        device.ExpiryDate = parsedExpiryDate;
                    }
                }

                // The log line pairs the person's display name with the device name and app
                // version.
                return (JWSchedulerDataObject.GetPersonName(personID, NameFormats.DisplayName) + " - " + JWSchedulerDataObject.ProgramUI.Device + ": " + device.Name + " " + device.Version, device);
            }
            catch (Exception ex)
            {
                return ("ERROR - " + JWSchedulerDataObject.ProgramUI.Device + " " + documentID + Environment.NewLine + ex.ToString(), null);
            }
        }

        /// <summary>
        /// Missing or null values become "", so the Device's text properties are never null from
        /// here.
        /// </summary>
        private static string GetStringValue(Dictionary<string, object> data, string key)
        {
            return data.TryGetValue(key, out object value) && value != null ? value.ToString() : "";
        }

        private static bool GetBoolValue(Dictionary<string, object> data, string key)
        {
            // Only an actual boolean true counts: a missing key, null or the text "true" all give
            // false.
            return data.TryGetValue(key, out object value) && value is bool boolValue && boolValue;
        }

        #endregion
    }
}
