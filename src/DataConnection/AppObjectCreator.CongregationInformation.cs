/*
 * Builds the congregation-wide settings payload for the app from one JWSchedulerDataObject:
 * meeting days and times, online meeting details, up to two language groups, feature switches,
 * territory display options, publisher listing permissions and custom labels. Each value is copied
 * onto a dynamic ExpandoObject under a short key, and some are converted on the way (Sunday to 7,
 * times to fixed 24-hour strings, a zero-based index to one-based, three-way settings to boolean
 * pairs). Some keys are written only in certain cases, so the set of keys in the JSON varies with
 * the data. The finished object is serialized with Newtonsoft.Json and passed with the
 * congregation's data key to CompressEncryptData, whose result is returned.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Reads CongregationApp, Congregation, OtherGroupsList, CongregationTerritory,
        /// CongregationLanguage, CongregationSchedule, ProgramStatus and AppCongregationDataKey
        /// from the argument. An ExpandoObject serializes only the members that were assigned, in
        /// assignment order, so a key skipped by a branch below is absent from the JSON rather than
        /// null.
        /// </summary>
        public static string CreateCongregationInformationObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // PRILARIX Scheduler Data Object
            dynamic sendJSONObject = new ExpandoObject();
            // Switches in this block are copied straight across with no conversion, so the JSON
            // carries the same true/false as the stored settings.
            sendJSONObject.f1 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport;
            sendJSONObject.f2 = JWSchedulerDataObject.CongregationApp.AppShowAllowDataProcessingMessage;
            // f2text is assigned only when the message is switched on. When it is off the key does
            // not appear in the payload at all, so the reader must treat a missing f2text as no
            // message.
            if (JWSchedulerDataObject.CongregationApp.AppShowAllowDataProcessingMessage)
                sendJSONObject.f2text = JWSchedulerDataObject.CongregationApp.AppAllowDataProcessingMessage;

            // DayOfWeek numbers Sunday as 0; the ternary turns only that value into 7 and leaves
            // Monday to Saturday as 1 to 6. For example Sunday (0) is sent as 7 and Wednesday (3)
            // stays 3. The cast back to int makes the JSON hold a number, not the enum name. The
            // next three lines apply the same rule to the other three meeting days.
            sendJSONObject.mMDTY = (int)((int)JWSchedulerDataObject.Congregation.MidweekMeetingDay==0? (DayOfWeek)7 : JWSchedulerDataObject.Congregation.MidweekMeetingDay);
            sendJSONObject.mMDNY = (int)((int)JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear==0? (DayOfWeek)7 : JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear);
            sendJSONObject.wMDTY = (int)((int)JWSchedulerDataObject.Congregation.WeekendMeetingDay==0? (DayOfWeek)7 : JWSchedulerDataObject.Congregation.WeekendMeetingDay);
            sendJSONObject.wMDNY = (int)((int)JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear==0? (DayOfWeek)7 : JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear);
            // The quoted colons in "HH':'mm':'ss" are literal, so the separator does not change
            // with the current culture, and HH is the 24-hour clock: a 7:30 PM meeting becomes
            // "19:30:00" and a 10 AM one "10:00:00". The date part of the value is dropped.
            sendJSONObject.mMTTY = JWSchedulerDataObject.Congregation.MidweekMeetingTime.ToString("HH':'mm':'ss");
            sendJSONObject.mMTNY = JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.ToString("HH':'mm':'ss");
            sendJSONObject.wMTTY = JWSchedulerDataObject.Congregation.WeekendMeetingTime.ToString("HH':'mm':'ss");
            sendJSONObject.wMTNY = JWSchedulerDataObject.Congregation.WeekendMeetingTimeNextYear.ToString("HH':'mm':'ss");

            // Online meeting details are copied as stored; only the link goes through
            // HelperMethods.CreateLink before it is sent.
            sendJSONObject.oMS = JWSchedulerDataObject.Congregation.OnlineMeetingsSoftware;
            sendJSONObject.oMCID = JWSchedulerDataObject.Congregation.OnlineMeetingID;
            sendJSONObject.oMCP = JWSchedulerDataObject.Congregation.OnlineMeetingPassword;
            sendJSONObject.oMCN = JWSchedulerDataObject.Congregation.DialInNumber;
            sendJSONObject.oMCL = HelperMethods.CreateLink(JWSchedulerDataObject.Congregation.OnlineMeetingLink);

            // Picks language groups that hold a midweek or weekend meeting, in list order, and
            // stops after two. The item equal to the first element of the same query fills the lG1
            // keys and the other fills the lG2 keys. With no such group neither set of keys is
            // written, and with one only the lG1 keys appear.
            foreach (OtherGroup item in JWSchedulerDataObject.OtherGroupsList.Where(x => x.IsLanguageGroup && (x.HasMidweekMeeting || x.HasWeekendMeeting)).Take(2))
                if (item == JWSchedulerDataObject.OtherGroupsList.Where(x => x.IsLanguageGroup && (x.HasMidweekMeeting || x.HasWeekendMeeting)).Take(2).First())
                {
                    // The ID is sent as a string, unlike the congregation meeting day fields,
                    // which are sent as numbers.
                    sendJSONObject.lG1ID = item.ID.ToString();
                    sendJSONObject.lG1N = item.Name;
                    sendJSONObject.lG1MM = item.HasMidweekMeeting;
                    sendJSONObject.lG1WM = item.HasWeekendMeeting;
                    // A stored day of 0 becomes 7, the same Sunday mapping used for the
                    // congregation days above; for example 0 is sent as 7 and 5 stays 5.
                    sendJSONObject.mMDTYLG1 = item.MidweekMeetingDay == 0 ? 7 : item.MidweekMeetingDay;
                    sendJSONObject.wMDTYLG1 = item.WeekendMeetingDay == 0 ? 7 : item.WeekendMeetingDay;
                    sendJSONObject.mMTTYLG1 = item.MidweekMeetingTime.ToString("HH':'mm':'ss");
                    sendJSONObject.wMTTYLG1 = item.WeekendMeetingTime.ToString("HH':'mm':'ss");
                    sendJSONObject.oMLG1ID = item.OnlineMeetingID;
                    sendJSONObject.oMLG1P = item.OnlineMeetingPassword;
                    sendJSONObject.oMLG1N = item.DialInNumber;
                    sendJSONObject.oMLG1L = HelperMethods.CreateLink(item.OnlineMeetingLink);
                }
                else
                {
                    // Mirrors the first-group block key for key with the LG2 and lG2 suffixes, so
                    // both groups reach the app in the same shape.
                    sendJSONObject.lG2ID = item.ID.ToString();
                    sendJSONObject.lG2N = item.Name;
                    sendJSONObject.lG2MM = item.HasMidweekMeeting;
                    sendJSONObject.lG2WM = item.HasWeekendMeeting;
                    sendJSONObject.mMDTYLG2 = item.MidweekMeetingDay == 0 ? 7 : item.MidweekMeetingDay;
                    sendJSONObject.wMDTYLG2 = item.WeekendMeetingDay == 0 ? 7 : item.WeekendMeetingDay;
                    sendJSONObject.mMTTYLG2 = item.MidweekMeetingTime.ToString("HH':'mm':'ss");
                    sendJSONObject.wMTTYLG2 = item.WeekendMeetingTime.ToString("HH':'mm':'ss");
                    sendJSONObject.oMLG2ID = item.OnlineMeetingID;
                    sendJSONObject.oMLG2P = item.OnlineMeetingPassword;
                    sendJSONObject.oMLG2N = item.DialInNumber;
                    sendJSONObject.oMLG2L = HelperMethods.CreateLink(item.OnlineMeetingLink);
                }

            // Settings
            sendJSONObject.f23 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitMeetingAttendance;
            sendJSONObject.f24 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitMeetingAttendanceAppointedBrothers;
            sendJSONObject.f25 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitMeetingAttendanceDuty;
            // The stored index counts from zero and the payload counts from one: index 0 is sent
            // as 1 and index 2 as 3.
            sendJSONObject.f26 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitMeetingAttendanceDutyIndex + 1;
            sendJSONObject.mAO = JWSchedulerDataObject.Congregation.ShowMeetingAttendanceOnline;
            sendJSONObject.mAC = JWSchedulerDataObject.Congregation.ShowMeetingAttendanceCustom;
            sendJSONObject.mACN = JWSchedulerDataObject.Congregation.MeetingAttendanceCustomName;
            sendJSONObject.f9 = JWSchedulerDataObject.CongregationApp.AppShowCLMTimingOnSchedule;
            sendJSONObject.f13 = JWSchedulerDataObject.CongregationApp.AppAllowHospitalityRequests;
            sendJSONObject.f3 = JWSchedulerDataObject.CongregationApp.AppShowFieldServiceSchedule;
            sendJSONObject.f11 = JWSchedulerDataObject.CongregationApp.AppShowPublicWitnessing;
            sendJSONObject.f12 = JWSchedulerDataObject.CongregationApp.AppAllowReservations;
            sendJSONObject.f8 = JWSchedulerDataObject.CongregationApp.AppShowTerritories;
            sendJSONObject.f22 = JWSchedulerDataObject.CongregationApp.AppAllowTerritoryRequests;
            sendJSONObject.f47 = JWSchedulerDataObject.CongregationApp.AppAllowSubmitNewAddresses;
            sendJSONObject.f48 = JWSchedulerDataObject.CongregationApp.AppAllowEditAddressNotes;

            // Congregation Territory Settings
            if (JWSchedulerDataObject.ProgramStatus == UI_Objects.Enums.ProgramStatusTypes.FreeTrial || JWSchedulerDataObject.ProgramStatus == UI_Objects.Enums.ProgramStatusTypes.CongregationGold)
            {
                // Self-assign and working-note settings are passed through only for the FreeTrial
                // and CongregationGold program statuses.
                sendJSONObject.tASA = JWSchedulerDataObject.CongregationApp.AllowSelfAssignTerritoriesOption;
                sendJSONObject.tSWN = JWSchedulerDataObject.CongregationApp.ShowTerritoryWorkingNotes;
            }
            else
            {
                // For any other status these two keys are forced off (0 and false) whatever the
                // stored settings hold, but they are still written, so the keys always exist.
                sendJSONObject.tASA = 0;
                sendJSONObject.tSWN = false;
            }
            // From here the territory settings are sent whatever the program status is.
            sendJSONObject.tASC = JWSchedulerDataObject.CongregationApp.AllowSelfCompleteTerritories;
            sendJSONObject.tNBC = JWSchedulerDataObject.CongregationApp.AppNavigateByCoordinates;
            sendJSONObject.tMO = JWSchedulerDataObject.CongregationTerritory.AppTerritoryMapOverlayID;
            sendJSONObject.tOM = JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod;

            // The congregation language name and the list of territory languages are sent only
            // when the address-language option is on.
            if (JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisher)
            {
                // A congregation whose language Code is "E" sends EnglishName; every other code
                // sends Name.
                sendJSONObject.cL = JWSchedulerDataObject.CongregationLanguage.Code == "E" ? JWSchedulerDataObject.CongregationLanguage.EnglishName : JWSchedulerDataObject.CongregationLanguage.Name;
                // Each language becomes a KeyValuePair of ID and Name, which Json.NET writes as an
                // object with Key and Value properties, so the result is a JSON array of such
                // objects.
                sendJSONObject.tLangs = (from x in JWSchedulerDataObject.CongregationTerritory.LanguagesList
                                         select new KeyValuePair<int, string>(x.ID, x.Name)).ToList();
            }
            else
            {
                // With the option off both keys are still written as empty strings. tLangs
                // therefore arrives as a string in this case and as an array in the other, and the
                // reader has to accept both.
                sendJSONObject.cL = "";
                sendJSONObject.tLangs = "";
            }
            // Each of the four per-mode flags below is copied on its own and is not gated by the
            // option that controls cL and tLangs above.
            sendJSONObject.tLIP = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherInPerson;
            sendJSONObject.tLP = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherPhone;
            sendJSONObject.tLLW = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherLetterWriting;
            sendJSONObject.tLB = JWSchedulerDataObject.CongregationTerritory.ShowAddressLanguageNWPublisherBusiness;

            // The map button switches come in groups of four, one per suffix InPerson, Phone,
            // LetterWriting and Business, which map to the key endings IP, P, LW and B. The same
            // layout repeats for the not-home, do-not-call and three custom buttons.
            sendJSONObject.tAHIP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonInPerson;
            sendJSONObject.tAHP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonPhone;
            sendJSONObject.tAHLW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonLetterWriting;
            sendJSONObject.tAHB = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapAtHomeButtonBusiness;

            sendJSONObject.tNHIP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonInPerson;
            sendJSONObject.tNHP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonPhone;
            sendJSONObject.tNHLW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonLetterWriting;
            sendJSONObject.tNHB = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapNotHomeButtonBusiness;

            sendJSONObject.tDNCIP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonInPerson;
            sendJSONObject.tDNCP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonPhone;
            sendJSONObject.tDNCLW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonLetterWriting;
            sendJSONObject.tDNCB = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapDoNotCallButtonBusiness;

            sendJSONObject.tC1IP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonInPerson;
            sendJSONObject.tC1P = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonPhone;
            sendJSONObject.tC1LW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonLetterWriting;
            sendJSONObject.tC1B = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom1ButtonBusiness;

            sendJSONObject.tC2IP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonInPerson;
            sendJSONObject.tC2P = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonPhone;
            sendJSONObject.tC2LW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonLetterWriting;
            sendJSONObject.tC2B = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom2ButtonBusiness;

            sendJSONObject.tC3IP = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonInPerson;
            sendJSONObject.tC3P = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonPhone;
            sendJSONObject.tC3LW = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonLetterWriting;
            sendJSONObject.tC3B = JWSchedulerDataObject.CongregationApp.AppTerritoryShowMapCustom3ButtonBusiness;

            // Text and colour string for each of the three custom buttons, copied as stored;
            // whether a button shows is set by the tC1 to tC3 flags above.
            sendJSONObject.tC1T = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText;
            sendJSONObject.tC1C = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonColorString;
            sendJSONObject.tC2T = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText;
            sendJSONObject.tC2C = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonColorString;
            sendJSONObject.tC3T = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText;
            sendJSONObject.tC3C = JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonColorString;

            // Suburb and postal-code display flags follow the same four-suffix layout as the map
            // buttons.
            sendJSONObject.tASuIP = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbInPerson;
            sendJSONObject.tASuP = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbPhone;
            sendJSONObject.tASuLW = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbLetterWriting;
            sendJSONObject.tASuB = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowSuburbBusiness;

            sendJSONObject.tAPoIP = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeInPerson;
            sendJSONObject.tAPoP = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodePhone;
            sendJSONObject.tAPoLW = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeLetterWriting;
            sendJSONObject.tAPoB = JWSchedulerDataObject.CongregationApp.AppTerritoryAddressShowPostalCodeBusiness;

            // Address and apartment display formats and the separator are copied without checking,
            // so the app receives whatever value is stored.
            sendJSONObject.tAdD = JWSchedulerDataObject.CongregationTerritory.AddressDisplayFormat;
            sendJSONObject.tApD = JWSchedulerDataObject.CongregationTerritory.ApartmentDisplayFormat;
            sendJSONObject.tAS = JWSchedulerDataObject.CongregationTerritory.ApartmentSeparator;

            // The not-at-home attempt count and its date and time formats are copied as stored,
            // with no conversion.
            sendJSONObject.t7 = JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts;
            sendJSONObject.t8 = JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeDateFormat;
            sendJSONObject.t9 = JWSchedulerDataObject.CongregationTerritory.TerritoriesNotHomeTimeFormat;

            // Publisher Listing
            sendJSONObject.f30 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation;
            // The elder and ministerial servant settings here are three-way integers that are
            // split into two booleans. Value 2 sets the first key of the pair (f31 to f34, f49,
            // f39 to f42, f51) and value 1 sets the matching second key (f35 to f38, f50, f43 to
            // f46, f52). For example ContactInformation = 2 gives f31 true and f35 false, 1 gives
            // the reverse, and any other value, such as 0, gives both false.
            sendJSONObject.f31 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation == 2;
            // Away periods is the one elder setting copied directly instead of being compared with
            // 1 or 2.
            sendJSONObject.f53 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersAwayPeriods;
            sendJSONObject.f49 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSpiritualInformation == 2;
            sendJSONObject.f32 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation == 2;
            sendJSONObject.f33 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports == 2;
            sendJSONObject.f34 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports == 2;
            sendJSONObject.f35 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersContactInformation == 1;
            sendJSONObject.f50 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSpiritualInformation == 1;
            sendJSONObject.f36 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersEmergencyContactInformation == 1;
            sendJSONObject.f37 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersSubmitReports == 1;
            sendJSONObject.f38 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationEldersViewReports == 1;
            // Ministerial servant settings use the same 2/1 split as the elder settings above,
            // each with its own pair of keys.
            sendJSONObject.f39 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation == 2;
            // As for elders, the away-periods setting is copied without the 1/2 comparison.
            sendJSONObject.f54 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsAwayPeriods;
            sendJSONObject.f51 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation == 2;
            sendJSONObject.f40 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation == 2;
            sendJSONObject.f41 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports == 2;
            sendJSONObject.f42 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports == 2;
            sendJSONObject.f43 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsContactInformation == 1;
            sendJSONObject.f52 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation == 1;
            sendJSONObject.f44 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation == 1;
            sendJSONObject.f45 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports == 1;
            sendJSONObject.f46 = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformationMinisterialServantsViewReports == 1;
            // These publisher switches are copied straight across, like the feature flags earlier.
            sendJSONObject.f6 = JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory;
            sendJSONObject.f14 = JWSchedulerDataObject.CongregationApp.AppShowMyContactInformation;
            sendJSONObject.sMEC = JWSchedulerDataObject.CongregationApp.AppShowMyEmergencyContacts;
            sendJSONObject.f7 = JWSchedulerDataObject.CongregationApp.AppAllowAwayPeriods;
            sendJSONObject.f10 = JWSchedulerDataObject.CongregationApp.AppAllowLiteratureRequests;

            // PRILARIX Congregation Schedule
            sendJSONObject.isSmpl = JWSchedulerDataObject.Congregation.Sample;

            // PRILARIX Congregation Schedule Objects
            sendJSONObject.w1T = JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader;
            // Custom names for the local public talk fields, sent as stored so the app can show
            // the congregation's own labels.
            sendJSONObject.w2T = JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1;
            sendJSONObject.w3T = JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2;

            sendJSONObject.fs1T = JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName;

            // PRILARIX Congregation Territory Objects
            sendJSONObject.t1T = JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1;
            // Territory note and link labels are copied as text.
            sendJSONObject.t2T = JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2;
            sendJSONObject.tL1T = JWSchedulerDataObject.CongregationTerritory.TerritoryLink1Name;
            sendJSONObject.tL2T = JWSchedulerDataObject.CongregationTerritory.TerritoryLink2Name;

            // PRILARIX Congregation Schedule Additional Roles Objects
            sendJSONObject.d1T = JWSchedulerDataObject.CongregationSchedule.Duty1Name;
            // Duty labels 1 to 9 map one to one onto d1T to d9T.
            sendJSONObject.d2T = JWSchedulerDataObject.CongregationSchedule.Duty2Name;
            sendJSONObject.d3T = JWSchedulerDataObject.CongregationSchedule.Duty3Name;
            sendJSONObject.d4T = JWSchedulerDataObject.CongregationSchedule.Duty4Name;
            sendJSONObject.d5T = JWSchedulerDataObject.CongregationSchedule.Duty5Name;
            sendJSONObject.d6T = JWSchedulerDataObject.CongregationSchedule.Duty6Name;
            sendJSONObject.d7T = JWSchedulerDataObject.CongregationSchedule.Duty7Name;
            sendJSONObject.d8T = JWSchedulerDataObject.CongregationSchedule.Duty8Name;
            sendJSONObject.d9T = JWSchedulerDataObject.CongregationSchedule.Duty9Name;
            // Cleaning type labels 1 to 4 map onto c1T to c4T in the same way.
            sendJSONObject.c1T = JWSchedulerDataObject.CongregationSchedule.CleaningType1;
            sendJSONObject.c2T = JWSchedulerDataObject.CongregationSchedule.CleaningType2;
            sendJSONObject.c3T = JWSchedulerDataObject.CongregationSchedule.CleaningType3;
            sendJSONObject.c4T = JWSchedulerDataObject.CongregationSchedule.CleaningType4;

            // Garden care labels 1 and 2 map onto g1T and g2T.
            sendJSONObject.g1T = JWSchedulerDataObject.CongregationSchedule.GardenCareType1;
            sendJSONObject.g2T = JWSchedulerDataObject.CongregationSchedule.GardenCareType2;

            // Serialization has to come after every key is assigned, since members added later
            // would not be in the string. The JSON made with jsonSettings is passed with
            // AppCongregationDataKey to CompressEncryptData, and whatever that returns is the
            // method's result.
            return CompressEncryptData(JsonConvert.SerializeObject(sendJSONObject, jsonSettings), JWSchedulerDataObject.AppCongregationDataKey);
        }
    }
}
