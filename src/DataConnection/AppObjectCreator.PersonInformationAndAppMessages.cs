/*
 * Builds the per-person data package and the list of message and button objects that are sent to a
 * device. Person, report, group and away-period data are copied into ExpandoObjects with short
 * member names, and these names become the JSON keys. CongregationApp flags decide which sections
 * are filled. CreatePersonInformationObject is the entry point for the data package: it calls the
 * other builders in the first region, serializes the result with Json.NET and returns the string
 * from CompressEncryptData, made with a per-person key. CreateAppMessagesForDevice is separate and
 * returns a plain list of typed objects whose text fields are URL-encoded.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Documents;
using Google.Api;
using Google.Apis.Util;
using Google.Cloud.Firestore;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using ThinkGeo.Core;
using Google.Api.Gax;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator {
        #region Create App Objects
        /// <summary>
        /// Fills one ExpandoObject section by section and serializes it once at the end. Sections
        /// that a flag switches off are still written, as "" or an empty list or object, so their
        /// keys stay present. The result is the string from CompressEncryptData, or "" after any
        /// exception.
        /// </summary>
        public static string CreatePersonInformationObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            // The whole build sits in one try block. An exception from any helper, such as a
            // ReportsDone list with fewer than seven entries in the year summary, ends in the
            // catch and gives "".
            try
            {
                dynamic personObject = new ExpandoObject();

                personObject.n = person.DisplayName;
                personObject.pr = person.Privilege;
                personObject.pi = person.PioneerStatus;
                personObject.iRP = person.InfirmRP;
                // A null DateOfRP is sent as "" rather than null. Otherwise the date is written as
                // yyyy-MM-dd text without a time.
                personObject.dRP = person.DateOfRP == null ? "" : ((DateTime)person.DateOfRP).ToString("yyyy-MM-dd");
                personObject.fID = person.FamilyID;
                personObject.gID = person.FieldServiceGroupID.ToString();
                // The group ID goes out as a string, and the group name is looked up separately
                // through GetFieldServiceGroupName.
                personObject.gN = JWSchedulerDataObject.GetFieldServiceGroupName(person.FieldServiceGroupID);
                personObject.gR = person.GroupResponsibility;
                personObject.pW = person.UseForPublicWitnessing;
                personObject.pWK = person.UseForPublicWitnessingKeyPerson;
                // The nine duty flags become a list of digit strings in ascending order. For
                // example, Duty2 and Duty5 set and the rest clear gives ["2","5"].
                // CreateDelegateObject encodes them the same way.
                List<string> AssignmentDurationsList = new List<string>();
                if (person.UseForDuty1) { AssignmentDurationsList.Add("1"); }
                if (person.UseForDuty2) { AssignmentDurationsList.Add("2"); }
                if (person.UseForDuty3) { AssignmentDurationsList.Add("3"); }
                if (person.UseForDuty4) { AssignmentDurationsList.Add("4"); }
                if (person.UseForDuty5) { AssignmentDurationsList.Add("5"); }
                if (person.UseForDuty6) { AssignmentDurationsList.Add("6"); }
                if (person.UseForDuty7) { AssignmentDurationsList.Add("7"); }
                if (person.UseForDuty8) { AssignmentDurationsList.Add("8"); }
                if (person.UseForDuty9) { AssignmentDurationsList.Add("9"); }
                personObject.mAD = AssignmentDurationsList;
                // sO is only added when this person is the congregation's service overseer. For
                // everyone else the member never exists on the object, so the JSON has no sO key
                // at all rather than false.
                if (JWSchedulerDataObject.Congregation.ServiceOverseerPersonID == person.PersonID) { personObject.sO = true;  }
                List<string> OtherGroupsIDList = new List<string>();
                // Group membership is tested with person.ID against each group's PersonsInGroup.
                // Every matching group adds its ID as a string, in the order of OtherGroups.
                foreach (OtherGroup OtherGroup in JWSchedulerDataObject.OtherGroups)
                {
                    if (OtherGroup.PersonsInGroup.Contains(person.ID))
                    {
                        OtherGroupsIDList.Add(OtherGroup.ID.ToString());
                    }
                }
                personObject.oGID = OtherGroupsIDList;
                // Emergency contacts are nested under the contact-information flag. eC is built
                // only when both flags are on, and with contact information off both cI and eC are
                // "" whatever the second flag says.
                if (JWSchedulerDataObject.CongregationApp.AppShowMyContactInformation)
                {
                    personObject.cI = CreateContactInformationObject(JWSchedulerDataObject, person);
                    if (JWSchedulerDataObject.CongregationApp.AppShowMyEmergencyContacts) { personObject.eC = CreateEmergencyContactsObject(JWSchedulerDataObject, person); }
                    else { personObject.eC = ""; }
                }
                else
                {
                    personObject.cI = "";
                    personObject.eC = "";
                }
                List<ExpandoObject> delegatesList = new List<ExpandoObject>();
                // Delegates are the active persons whose AppDelegation list contains this person's
                // PersonID. Each one becomes a reduced object built by CreateDelegateObject.
                foreach (Person delegatedPerson in JWSchedulerDataObject.PersonsListHere.Where(p1 => p1.IsActive && p1.AppDelegation.Contains(person.PersonID)).ToList())
                {
                    delegatesList.Add(CreateDelegateObject(delegatedPerson));
                }
                personObject.dP = delegatesList;
                List<ExpandoObject> PublisherReportsList = new List<ExpandoObject>();
                // Report history has two branches. With the history flag on, every monthly report
                // from September up to the latest month is sent. Otherwise, if submitting is
                // allowed, only the latest monthly report is sent. Reports for delegates are
                // appended afterwards, independently of this choice.
                if (JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory)
                {
                    // The anchor month is this submitter's newest report of any type. The loop
                    // below, however, only picks reports whose type is Monthly.
                    var mostRecentLatestMonth = JWSchedulerDataObject.PublisherReportsList.OrderByDescending(r => r.Date).FirstOrDefault(r => r.PRISubmiterPersonID == person.PersonID);
                    if (mostRecentLatestMonth != null)
                    {
                        // This is the number of months back to the most recent September. Worked
                        // examples: an anchor in March (3) gives 3 + 3 = 6, so i runs 0 to 6 and
                        // covers September to March. An anchor in October (10) gives 10 - 9 = 1,
                        // which covers October and September. An anchor in September gives 0,
                        // which covers only that month.
                        int monthsStartingThreeMonthsInThePast = (mostRecentLatestMonth.Date.Month < 9) ? mostRecentLatestMonth.Date.Month + 3 : mostRecentLatestMonth.Date.Month - 9;
                        for (int i = 0; i <= monthsStartingThreeMonthsInThePast; i++)
                        {
                            // The match uses exact DateTime equality with the anchor date shifted
                            // back i months. AddMonths clamps the day to the target month's
                            // length, so a report is only found if its stored Date equals that
                            // shifted value. Missing months are skipped silently.
                            PublisherReport PublisherReport = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(pr => pr.Type == ContextType.Monthly && pr.PRISubmiterPersonID == person.PersonID && pr.Date == mostRecentLatestMonth.Date.AddMonths(-i));
                            if (PublisherReport != null)
                            {
                                var publisherReportObject = CreatePublisherReportObject(PublisherReport);
                                if (publisherReportObject != null) { PublisherReportsList.Add(publisherReportObject); }
                            }
                        }
                    }
                    
                }
                else if (JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport)
                {
                    // This branch filters on both submitter and Monthly type, so at most one
                    // report is added.
                    var mostRecentLatestMonth = JWSchedulerDataObject.PublisherReportsList.OrderByDescending(r => r.Date).FirstOrDefault(r => r.PRISubmiterPersonID == person.PersonID && r.Type == ContextType.Monthly);
                    if (mostRecentLatestMonth != null)
                    {
                        var publisherReportObject = CreatePublisherReportObject(mostRecentLatestMonth);
                        if (publisherReportObject != null)
                        {
                            PublisherReportsList.Add(publisherReportObject);
                        }
                    }
                }
                if (JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport)
                {
                    // This uses the same delegate selection as above. For each delegate, that
                    // person's newest report of any type is appended after this person's own
                    // reports in the same pR list.
                    var SecretariesAppSubmitters = JWSchedulerDataObject.PersonsListHere.Where(p1 => p1.IsActive && p1.AppDelegation.Contains(person.PersonID)).ToList();
                    foreach (var delegatedPerson in SecretariesAppSubmitters)
                    {
                        var mostRecentSecAppMonth = JWSchedulerDataObject.PublisherReportsList.OrderByDescending(r => r.Date).FirstOrDefault(r => r.PRISubmiterPersonID == delegatedPerson.PersonID);
                        if (mostRecentSecAppMonth != null)
                        {
                            var publisherReportObject = CreatePublisherReportObject(mostRecentSecAppMonth);
                            if (publisherReportObject != null)
                            {
                                PublisherReportsList.Add(publisherReportObject);
                            }
                        }
                    }
                }
                personObject.pR = PublisherReportsList;
                // pRY stays an empty object unless the history flag is on and person.IsRPSPFM is
                // true.
                var rpSummary = new ExpandoObject();
                if (JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory && person.IsRPSPFM)
                {
                    rpSummary = CreatePublisherReportYearSummaryObject(JWSchedulerDataObject, person);
                }
                personObject.pRY = rpSummary;
                var awayPeriodsObject = new List<ExpandoObject>();
                // aP is an empty list unless away periods are enabled for the congregation.
                if (JWSchedulerDataObject.CongregationApp.AppAllowAwayPeriods){ awayPeriodsObject = CreateAwayPeriodsObject(JWSchedulerDataObject, person.PersonID); }
                personObject.aP = awayPeriodsObject;
                // These settings tell Json.NET to skip null-valued members while writing the JSON.
                var jsonSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                var jsonString = JsonConvert.SerializeObject(personObject, jsonSettings);
                // The key comes from AppPersonDataKey with the PersonID as a string, so each
                // person's package is produced with that person's own key. The string returned by
                // CompressEncryptData is returned unchanged.
                var sEBytes = CompressEncryptData(jsonString, JWSchedulerDataObject.AppPersonDataKey(person.PersonID.ToString()));
                return sEBytes;
            }
            catch(Exception Ex)
            {
                // The full exception text is logged. The empty string returned here is the only
                // sign of failure that callers receive.
                LogWriter.WriteErrorLog("Error AppConnector() - CreatePersonInformationObject: " + Ex.ToString());
                return "";
            }
            
        }

        /// <summary>
        /// For both email and phone, the last entry with Available equal to Yes overwrites any
        /// earlier one, so only one of each is sent. Each stays "" if no entry is published. For
        /// example, two published emails send only the second. pr is true when that entry == the
        /// person's preferred one.
        /// </summary>
        public static ExpandoObject CreateContactInformationObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            dynamic personContactObject = new ExpandoObject();
            personContactObject.eM = "";
            foreach (Email email in person.Emails)
            {
                if (email.Available == PublishingStatus.Yes)
                {
                    personContactObject.eM = new { ty = email.Type.ToString(), em = email.EmailAddress, pr = (email == person.PreferredEmail) };
                }

            }
            personContactObject.pN = "";
            foreach (PhoneNumber phoneNumber in person.PhoneNumbers)
            {
                if (phoneNumber.Available == PublishingStatus.Yes)
                {
                    personContactObject.pN = new { ty = phoneNumber.Type.ToString(), pn = phoneNumber.Number, pr = (phoneNumber == person.PreferredPhone) };
                }
            }
            return personContactObject;
        }

        /// <summary>
        /// Holds the subset of person fields sent for a delegate: group ID, privilege, pioneer and
        /// infirm status, witnessing flags and duty list. No name or contact details are included.
        /// </summary>
        public static ExpandoObject CreateDelegateObject(Person person)
        {
            dynamic personContactObject = new ExpandoObject();
            personContactObject.gID = person.FieldServiceGroupID.ToString();
            personContactObject.pr = person.Privilege;
            personContactObject.pi = person.PioneerStatus;
            personContactObject.iRP = person.InfirmRP;
            personContactObject.pW = person.UseForPublicWitnessing;
            personContactObject.pWK = person.UseForPublicWitnessingKeyPerson;
            personContactObject.mAD = new List<string>();
            if (person.UseForDuty1) { personContactObject.mAD.Add("1"); }
            if (person.UseForDuty2) { personContactObject.mAD.Add("2"); }
            if (person.UseForDuty3) { personContactObject.mAD.Add("3"); }
            if (person.UseForDuty4) { personContactObject.mAD.Add("4"); }
            if (person.UseForDuty5) { personContactObject.mAD.Add("5"); }
            if (person.UseForDuty6) { personContactObject.mAD.Add("6"); }
            if (person.UseForDuty7) { personContactObject.mAD.Add("7"); }
            if (person.UseForDuty8) { personContactObject.mAD.Add("8"); }
            if (person.UseForDuty9) { personContactObject.mAD.Add("9"); }
            return personContactObject;
        }

        /// <summary>
        /// Produces one entry per emergency contact, in list order. Each entry has the name n and a
        /// contact object cI built from whichever parts the contact has.
        /// </summary>
        public static List<ExpandoObject> CreateEmergencyContactsObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            var list = new List<ExpandoObject>();
            foreach (EmergencyContact EmergencyContact in person.EmergencyContacts)
            {
                dynamic eCObj = new ExpandoObject();
                eCObj.n = EmergencyContact.EmergencyContactName;
                eCObj.cI = new ExpandoObject();
                // When no phone flag is set and the email is exactly "", cI is replaced by ""
                // instead of an empty object.
                if (EmergencyContact.HasHomeNumber == false && EmergencyContact.HasWorkNumber == false && EmergencyContact.HasMobileNumber == false && EmergencyContact.HasOtherNumber == false && EmergencyContact.EmergencyContactEmailAddress == "")
                {
                    eCObj.cI = "";
                }
                else
                {
                    // Each part is added only when present. eM holds the email, pN holds the home
                    // number with a Home type tag, and pW and pC hold the work and mobile numbers
                    // as plain strings.
                    if (EmergencyContact.EmergencyContactEmailAddress != "") { eCObj.cI.eM = EmergencyContact.EmergencyContactEmailAddress; }
                    if (EmergencyContact.HasHomeNumber) { eCObj.cI.pN = new { ty = PhoneType.Home.ToString(), pn = EmergencyContact.EmergencyContactHomeNumber.ToString() }; }
                    if (EmergencyContact.HasWorkNumber) { eCObj.cI.pW = EmergencyContact.EmergencyContactWorkNumber.ToString(); }
                    if (EmergencyContact.HasMobileNumber) { eCObj.cI.pC = EmergencyContact.EmergencyContactMobileNumber.ToString(); }
                }
                list.Add(eCObj);
            }
            return list;
        }

        /// <summary>
        /// Flattens one report. d keeps only the date part of Date, and the LivePerformance flag
        /// becomes "Y" or "N".
        /// </summary>
        public static ExpandoObject CreatePublisherReportObject(PublisherReport PublisherReport)
        {
            dynamic pRObj = new ExpandoObject();
            pRObj.d = PublisherReport.Date.Date;
            pRObj.si = PublisherReport.PublisherHours;
            pRObj.pl = PublisherReport.Placements;
            pRObj.vi = PublisherReport.Videos;
            pRObj.rv = PublisherReport.ReturnVisits;
            pRObj.bs = PublisherReport.BibleStudies;
            pRObj.lp = new object();
            if (PublisherReport.LivePerformance) { pRObj.lp = "Y"; }
            else { pRObj.lp = "N"; }
            pRObj.rm = PublisherReport.Remark;
            pRObj.rl = new List<bool>();
            // ReportsDone is copied element by element in order. Index positions therefore carry
            // their meaning, and the year summary reads the same indexes 0 to 6.
            for (int i = 0; i < PublisherReport.ReportsDone.Count; i++)
            {
                pRObj.rl.Add(PublisherReport.ReportsDone[i]);
            }
            return pRObj;
        }

        /// <summary>
        /// Summarizes one September-to-August year chosen by the year of PreviousPeriodFilter. Most
        /// totals are taken over all kept reports in that year, not only this person's. cld is the
        /// one count limited to this person.
        /// </summary>
        public static ExpandoObject CreatePublisherReportYearSummaryObject(JWSchedulerDataObject JWSchedulerDataObject, Person person)
        {
            // For year Y the window runs from September 1 of Y to August 31 of Y+1, found by
            // adding one year and subtracting one day. Both bounds are at midnight.
            var yearStart = new DateTime(JWSchedulerDataObject.CongregationApp.PreviousPeriodFilter.Year, 9, 1);
            var yearEnd = new DateTime(JWSchedulerDataObject.CongregationApp.PreviousPeriodFilter.Year, 9, 1).AddYears(1).AddDays(-1);
            // This keeps Monthly and SummaryReport entries dated inside the window, for every
            // person.
            var filteredReports = JWSchedulerDataObject.PublisherReportsList.Where(
                report => (report.Type == ContextType.SummaryReport || report.Type == ContextType.Monthly) &&
                          report.Date >= yearStart && report.Date <= yearEnd).ToList();
            // A report is kept if its PersonID belongs to someone in PersonsListInField, or if it
            // shows any activity. Activity means a count above zero, any ReportsDone flag, an away
            // end date, or a remark that is neither blank nor "??".
            var publisherReports = filteredReports.Where(report => JWSchedulerDataObject.PersonsListInField.Any(p => p.PersonID == report.PersonID) ||
                                   report.BibleStudies > 0 || report.DateAwayEnd != null || report.Placements > 0 || report.PublisherHours > 0 ||
                                   report.ReportsDone.Any(done => done) || report.ReturnVisits > 0 || (!string.IsNullOrWhiteSpace(report.Remark) && report.Remark != "??") ||
                                   report.Videos > 0).ToList();
            // Attendance months are filtered to the same window and feed avgAtd and the lpp guard.
            var attendanceMonths = JWSchedulerDataObject.AttendanceMonths.Where(month => month.Date >= yearStart && month.Date <= yearEnd).ToList();
            dynamic totals = new ExpandoObject();
            totals.hs = publisherReports.Sum(report => report.PublisherHours);
            totals.plc = publisherReports.Sum(report => report.Placements);
            totals.v = publisherReports.Sum(report => report.Videos);
            totals.rv = publisherReports.Sum(report => report.ReturnVisits);
            totals.bs = publisherReports.Sum(report => report.BibleStudies);
            // This counts remarks containing the substring "Inactiv" with case-sensitive matching,
            // so both "Inactive" and "Inactivity" are counted.
            totals.pRem = publisherReports.Count(report => report.Remark != null && report.Remark.Contains("Inactiv"));
            // rp counts reports with any of flags 0 to 3 set and none of 4 to 6. These counts
            // index ReportsDone directly, so every kept report needs at least seven entries or an
            // exception is thrown.
            totals.rp = publisherReports.Count(p => (p.ReportsDone[0] || p.ReportsDone[1] || p.ReportsDone[2] || p.ReportsDone[3]) &&
                          !(p.ReportsDone[4] || p.ReportsDone[5] || p.ReportsDone[6]));
            // pub counts reports with flag 4 or 5 set and flag 6 clear.
            totals.pub = publisherReports.Count(p => (p.ReportsDone[4] || p.ReportsDone[5]) && !(p.ReportsDone[6]));
            // apr counts flag-6 reports whose DateStart is strictly after the congregation's
            // StartTimeForAttendance. A missing value on either side excludes the report.
            totals.apr = publisherReports.Count(p => p.ReportsDone[6] == true && JWSchedulerDataObject.Congregation.StartTimeForAttendance.HasValue &&
                                                    p.DateStart.HasValue && p.DateStart.Value > JWSchedulerDataObject.Congregation.StartTimeForAttendance.Value);
            // cld is the only total limited to this person: their own reports with flag 6 set.
            totals.cld = publisherReports.Count(m => m.ReportsDone[6] && m.PersonID == person.PersonID);
            totals.lpd = JWSchedulerDataObject.LivePerformanceMonthsList.Count(lpm => lpm.Date >= yearStart && lpm.Date <= yearEnd);
            dynamic result = new ExpandoObject();
            result.yS = yearStart.ToString("yyyy-MM-dd");
            result.yE = yearEnd.ToString("yyyy-MM-dd");
            // hs is the ministry start date as yyyy-MM-dd, or null when it is unknown.
            result.hs = person.MinistryStarted != null ? ((DateTime)person.MinistryStarted).ToString("yyyy-MM-dd") : null;
            result.cAvg = person.ConductedAverage;
            result.tot = totals;
            // The guard is needed because Average throws on an empty sequence, so a year without
            // attendance months gives 0.
            result.avgAtd = attendanceMonths.Count != 0 ? attendanceMonths.Average(month => month.AttendanceAverage) : 0;
            // lpp is the number of live-performance months in the window, divided by the flag-5
            // count plus the apr-style flag-6 count, times 100, rounded away from zero. For
            // example, 3 months over a denominator of 4 gives 75, and 1 over 8 gives 12.5, which
            // rounds to 13. It is 0 when there are no attendance months or the denominator is 0.
            result.lpp = (attendanceMonths.Count != 0 && (publisherReports.Count(r => r.ReportsDone[5] == true) +
                      publisherReports.Count(r => r.ReportsDone[6] == true && 
                                                JWSchedulerDataObject.Congregation.StartTimeForAttendance.HasValue &&
                                                r.DateStart.HasValue && r.DateStart.Value > JWSchedulerDataObject.Congregation.StartTimeForAttendance.Value) > 0))
                                                ? (int)Math.Round((double)JWSchedulerDataObject.LivePerformanceMonthsList.Count(lpm => lpm.Date >= yearStart && lpm.Date <= yearEnd) /
                                                (publisherReports.Count(r => r.ReportsDone[5] == true) + publisherReports.Count(r => r.ReportsDone[6] == true &&
                                                JWSchedulerDataObject.Congregation.StartTimeForAttendance.HasValue && 
                                                r.DateStart.HasValue && r.DateStart.Value > JWSchedulerDataObject.Congregation.StartTimeForAttendance.Value))
                                                * 100, MidpointRounding.AwayFromZero) : 0;
            return result;
        }

        /// <summary>
        /// Keeps active away periods for this person that end today or later, so both current and
        /// future periods are sent. The comparison is against today's local date.
        /// </summary>
        public static List<ExpandoObject> CreateAwayPeriodsObject(JWSchedulerDataObject JWSchedulerDataObject, int personID)
        {
            List<ExpandoObject> returnObject = new List<ExpandoObject>();
            foreach (AwayPeriod awayPeriod in JWSchedulerDataObject.AwayPeriodsList.Where(p=>  p.IsActive && p.PersonID == personID && p.End >= DateTime.Now.Date).ToList())
            {
                var awayPeriodObject = CreateAwayPeriodObject(JWSchedulerDataObject, awayPeriod);
                if (awayPeriodObject != null) { returnObject.Add(awayPeriodObject); }
            }
            return returnObject;
        }

        /// <summary>
        /// Duration is sent as its string form, and the start and end keep only their date parts.
        /// </summary>
        public static dynamic CreateAwayPeriodObject(JWSchedulerDataObject JWSchedulerDataObject, AwayPeriod awayPeriod)
        {
            dynamic awayPeriodObject = new ExpandoObject();
            awayPeriodObject.ti = awayPeriod.Title;
            awayPeriodObject.d = awayPeriod.Duration.ToString();
            awayPeriodObject.ds = awayPeriod.Start.Date;
            awayPeriodObject.de = awayPeriod.End.Date;
            awayPeriodObject.pCom = awayPeriod.CompletedServiceReportMessage;
            return awayPeriodObject;
        }


        #endregion

        #region Create App Message and RuleSets

        /// <summary>
        /// Builds the device's message list in a fixed order: message boards, the away-time button,
        /// talk assignments, CBS buttons, then live links. Each entry is added only when its
        /// CongregationApp flag is on and, for assignments, when the person has the matching
        /// property. There is no try block, so exceptions reach the caller.
        /// </summary>
        public static List<object> CreateAppMessagesForDevice(JWSchedulerDataObject JWSchedulerDataObject, int persoID)
        {
            var AppMessagesObjectList = new List<object>();
            string message = "";
            if (JWSchedulerDataObject.CongregationApp.AppUseMessageBoard)
            {
                AppMessagesObjectList.Add(CreateMessageBoardObject());
            }
            if (JWSchedulerDataObject.CongregationApp.AppUsePreachingMessageBoard)
            {
                AppMessagesObjectList.Add(CreataPreachingMessageBoardObject());
            }
            if (JWSchedulerDataObject.CongregationApp.AppAllowAwayPeriods) { AppMessagesObjectList.Add(CreateAwayPeriodRequiredButtonObject(JWSchedulerDataObject)); }
            // Talk messages start from a template in which "%person%" is replaced by the person's
            // display name and "%propery%" is replaced by the configured property text.
            if (JWSchedulerDataObject.CongregationApp.AppShowServiceTalk && JWSchedulerDataObject.PersonHasServiceTalkProp(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppServiceTalkDescription2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppServiceTalkProperty);
                AppMessagesObjectList.Add(CreateServiceTalkObject(message));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowPreachingTalk && JWSchedulerDataObject.PersonHasPreachingTalkProp(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppPreachingTalkDescription2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppPreachingTalkProperty);
                AppMessagesObjectList.Add(CreatePreachingTalkObject(message));
            }
            // The three other-talk options form an else-if chain. Only the first one that is
            // enabled and held by the person is added, even if the person holds several.
            if (JWSchedulerDataObject.CongregationApp.AppShowOtherTalk && JWSchedulerDataObject.PersonHasOtherTalkProp(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppOtherTalk1Description2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppOtherTalk1Property);
                AppMessagesObjectList.Add(CreateOtherTalkObject(message));
            }
            else if (JWSchedulerDataObject.CongregationApp.AppShowOtherTalk2 && JWSchedulerDataObject.PersonHasOtherTalk2Prop(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppOtherTalk2Description2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppOtherTalk2Property);
                AppMessagesObjectList.Add(CreateOtherTalkObject(message));
            }
            else if (JWSchedulerDataObject.CongregationApp.AppShowOtherTalk3 && JWSchedulerDataObject.PersonHasOtherTalk3Prop(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppOtherTalk3Description2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppOtherTalk3Property);
                AppMessagesObjectList.Add(CreateOtherTalkObject(message));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowTreasuresTalk && JWSchedulerDataObject.PersonHasTreasuresTalkProp(persoID))
            {
                message = JWSchedulerDataObject.CongregationApp.AppTreasuresTalkDescription2;
                message = message.Replace("%person%", JWSchedulerDataObject.GetPersonByID(persoID).DisplayName);
                message = message.Replace("%propery%", JWSchedulerDataObject.CongregationApp.AppTreasuresTalkProperty);
                AppMessagesObjectList.Add(CreateSpiritualGemsObject(message));
            }
            // CBS buttons take their description text directly, with no token replacement.
            if (JWSchedulerDataObject.CongregationApp.AppShowCBSConductor && JWSchedulerDataObject.PersonHasCBSConductorProp(persoID))
            {
                AppMessagesObjectList.Add(CreateCBSConductorButton(JWSchedulerDataObject.CongregationApp.AppCBSConductorDescription));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowCBSReader && JWSchedulerDataObject.PersonHasCBSReaderProp(persoID))
            {
                AppMessagesObjectList.Add(CreateCBSReaderButton(JWSchedulerDataObject.CongregationApp.AppCBSReaderDescription));
            }
            // The second live-meeting button is added before the main live-meeting button. It
            // passes its property text in as the button label.
            if (JWSchedulerDataObject.CongregationApp.AppShowLiveMeeting2 && JWSchedulerDataObject.PersonHasLiveMeeting2Prop(persoID))
            {
                AppMessagesObjectList.Add(CreateLiveMeeting2Button(JWSchedulerDataObject, JWSchedulerDataObject.CongregationApp.AppLiveMeeting2Property));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowLiveMeeting && JWSchedulerDataObject.PersonHasLiveMeetingProp(persoID))
            {
                AppMessagesObjectList.Add(CreateLiveMeetingButton(JWSchedulerDataObject));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowLiveMemorial && JWSchedulerDataObject.PersonHasLiveMemorialProp(persoID))
            {
                AppMessagesObjectList.Add(CreateLiveMemorialButton(JWSchedulerDataObject));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowLiveMidweekMeeting && JWSchedulerDataObject.PersonHasLiveMidweekMeetingProp(persoID))
            {
                AppMessagesObjectList.Add(CreateLiveMidweekMeetingButton(JWSchedulerDataObject));
            }
            if (JWSchedulerDataObject.CongregationApp.AppShowLiveWeekendMeeting && JWSchedulerDataObject.PersonHasLiveWeekendMeetingProp(persoID))
            {
                AppMessagesObjectList.Add(CreateLiveWeekendMeetingButton(JWSchedulerDataObject));
            }
            return AppMessagesObjectList;
        }

        /// <summary>
        /// Message-board objects carry the fixed message "YOUR_MESSAGE". The title is URL-encoded,
        /// so spaces become '+'.
        /// </summary>
        public static ExpandoObject CreateMessageBoardObject()
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "message-board";
            messageObj.title = WebUtility.UrlEncode("Message Board");
            messageObj.message = "YOUR_MESSAGE";
            return messageObj;
        }
        public static ExpandoObject CreataPreachingMessageBoardObject()
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "preaching-message-board";
            messageObj.title = WebUtility.UrlEncode("Preaching Message Board");
            messageObj.message = "YOUR_MESSAGE";
            return messageObj;
        }

        /// <summary>
        /// The title names the current month, formatted with "MMMM" in the current culture, and is
        /// URL-encoded with the rest of the text.
        /// </summary>
        public static ExpandoObject CreateAwayPeriodRequiredButtonObject(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic singleMessageObj = new ExpandoObject();
            singleMessageObj.type = "away-request-button";
            singleMessageObj.title = WebUtility.UrlEncode("Away Time for " + (DateTime.Now.Date.ToString("MMMM")) + " NOT REPORTED");
            singleMessageObj.messageTitle = WebUtility.UrlEncode("Away Time");
            singleMessageObj.message = "YOUR_MESSAGE";
            return singleMessageObj;
        }

        /// <summary>
        /// All four single-message builders share one shape: type "single-message", a fixed title
        /// and the already filled-in message, with both texts URL-encoded.
        /// </summary>
        public static ExpandoObject CreateServiceTalkObject(string message)
        {
            dynamic singleMessageObj = new ExpandoObject();
            singleMessageObj.type = "single-message";
            singleMessageObj.title = WebUtility.UrlEncode("Service Talk Assignment");
            singleMessageObj.message = WebUtility.UrlEncode(message);
            return singleMessageObj;
        }
        public static ExpandoObject CreatePreachingTalkObject(string message)
        {
            dynamic singleMessageObj = new ExpandoObject();
            singleMessageObj.type = "single-message";
            singleMessageObj.title = WebUtility.UrlEncode("Preaching Work Talk Assignment");
            singleMessageObj.message = WebUtility.UrlEncode(message);
            return singleMessageObj;
        }
        public static ExpandoObject CreateOtherTalkObject(string message)
        {
            dynamic singleMessageObj = new ExpandoObject();
            singleMessageObj.type = "single-message";
            singleMessageObj.title = WebUtility.UrlEncode("Other Talk Assignment");
            singleMessageObj.message = WebUtility.UrlEncode(message);
            return singleMessageObj;
        }
        public static ExpandoObject CreateSpiritualGemsObject(string message)
        {
            dynamic singleMessageObj = new ExpandoObject();
            singleMessageObj.type = "single-message";
            singleMessageObj.title = WebUtility.UrlEncode("Treasures from God's Word Talk Assignment");
            singleMessageObj.message = WebUtility.UrlEncode(message);
            return singleMessageObj;
        }

        /// <summary>
        /// Text buttons add an icon name and a button label to the title and message. Here the
        /// message is the congregation's description text.
        /// </summary>
        public static ExpandoObject CreateCBSConductorButton(string message)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "text-button";
            messageObj.icon = "WINDOW_MAXIMIZE";
            messageObj.buttonText = WebUtility.UrlEncode("Conducting Congregation Bible Study");
            messageObj.title = WebUtility.UrlEncode("CBS Conductor Assignment");
            messageObj.message = WebUtility.UrlEncode(message);
            return messageObj;
        }
        public static ExpandoObject CreateCBSReaderButton(string message)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "text-button";
            messageObj.icon = "WINDOW_RESTORE";
            messageObj.buttonText = WebUtility.UrlEncode("Reading Congregation Bible Study");
            messageObj.title = WebUtility.UrlEncode("CBS Reader Assignment");
            messageObj.message = WebUtility.UrlEncode(message);
            return messageObj;
        }

        /// <summary>
        /// The label is the second meeting description with "%property%" replaced by buttonText,
        /// and the title is "Live " followed by that same text. The link comes from
        /// AppWebLiveMeetingLink, the same setting CreateLiveMeetingButton uses.
        /// </summary>
        public static ExpandoObject CreateLiveMeeting2Button(JWSchedulerDataObject JWSchedulerDataObject, string buttonText)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "link-button";
            messageObj.icon = "VIDEO_CAMERA";
            messageObj.buttonText = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeeting2Description.Replace("%property%", buttonText));
            messageObj.link = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeetingLink);
            messageObj.title = WebUtility.UrlEncode("Live " + buttonText);
            messageObj.message = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeeting2Instructions);
            return messageObj;
        }
        /// <summary>
        /// Link buttons share the type "link-button" and the VIDEO_CAMERA icon. The label is the
        /// description with "%property%" filled in, and the link, title and instructions are all
        /// URL-encoded.
        /// </summary>
        public static ExpandoObject CreateLiveMeetingButton(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "link-button";
            messageObj.icon = "VIDEO_CAMERA";
            messageObj.buttonText = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeetingDescription.Replace("%property%", JWSchedulerDataObject.CongregationApp.AppLiveMeetingProperty));
            messageObj.link = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeetingLink);
            messageObj.title = WebUtility.UrlEncode("Live Meeting");
            messageObj.message = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMeetingInstructions);
            return messageObj;
        }

        /// <summary>
        /// The memorial button follows the same pattern but uses the memorial description, link and
        /// instructions settings.
        /// </summary>
        public static ExpandoObject CreateLiveMemorialButton(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "link-button";
            messageObj.icon = "VIDEO_CAMERA";
            messageObj.buttonText = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMemorialDescription.Replace("%property%", JWSchedulerDataObject.CongregationApp.AppLiveMemorialProperty));
            messageObj.link = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMemorialLink);
            messageObj.title = WebUtility.UrlEncode("Live Memorial");
            messageObj.message = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMemorialInstructions);
            return messageObj;
        }

        /// <summary>
        /// The midweek button follows the same pattern with the midweek meeting settings.
        /// </summary>
        public static ExpandoObject CreateLiveMidweekMeetingButton(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "link-button";
            messageObj.icon = "VIDEO_CAMERA";
            messageObj.buttonText = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMidweekMeetingDescription.Replace("%property%", JWSchedulerDataObject.CongregationApp.AppLiveMidweekMeetingProperty));
            messageObj.link = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMidweekMeetingLink);
            messageObj.title = WebUtility.UrlEncode("Live Midweek Meeting");
            messageObj.message = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveMidweekMeetingInstructions);
            return messageObj;
        }

        /// <summary>
        /// The weekend button follows the same pattern with the weekend meeting settings.
        /// </summary>
        public static ExpandoObject CreateLiveWeekendMeetingButton(JWSchedulerDataObject JWSchedulerDataObject)
        {
            dynamic messageObj = new ExpandoObject();
            messageObj.type = "link-button";
            messageObj.icon = "VIDEO_CAMERA";
            messageObj.buttonText = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveWeekendMeetingDescription.Replace("%property%", JWSchedulerDataObject.CongregationApp.AppLiveWeekendMeetingProperty));
            messageObj.link = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveWeekendMeetingLink);
            messageObj.title = WebUtility.UrlEncode("Live Weekend Meeting");
            messageObj.message = WebUtility.UrlEncode(JWSchedulerDataObject.CongregationApp.AppWebLiveWeekendMeetingInstructions);
            return messageObj;
        }

        #endregion
    }
}
