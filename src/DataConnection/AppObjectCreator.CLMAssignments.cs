/*
 * Builds the list of midweek meeting (CLM) assignments sent to one person's app. Each
 * CLMAssignment becomes an ExpandoObject with short JSON keys holding names, meeting date and
 * time, part title, timing and notes, all looked up through the JWSchedulerDataObject. The whole
 * list is serialized once with the shared jsonSettings and passed to CompressEncryptData with that
 * person's own app key. The tests read the result back by decrypting with AppPersonDataKey,
 * un-gzipping and parsing the JSON.
 */
using Ionic.Zip;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using static Google.Apis.GoogleApiClientEnvironment;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Returns the compressed, encrypted JSON array, or an empty string if any step throws. The
        /// exception is logged rather than raised, so callers must treat "" as failure. An empty
        /// input list still produces an encrypted empty array.
        /// </summary>
        public static string CreateCLMAssignmentsObject(JWSchedulerDataObject JWSchedulerDataObject, List<CLMAssignment> cLMAssignments, string personID)
        {
            try
            {
                List<ExpandoObject> assignmentsObject = new List<ExpandoObject>();
                foreach (var cLMAssignment in cLMAssignments)
                {
                    dynamic expando = new ExpandoObject();

                    // FirstOrDefault gives null when no group has this ID; the result is only
                    // passed on to the meeting-time helper below.
                    var language = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == cLMAssignment.LanguageGroupID);
                    expando.ID = cLMAssignment.ID.ToString();
                    expando.pID = cLMAssignment.PersonID.ToString();

                    // In this branch the roles are swapped: pN gets the name for the partner part
                    // type and aN gets the name for this part type, the reverse of the branch
                    // below.
                    if (HelperMethods.IsSchoolAssistant(cLMAssignment.PartType))
                    {
                        expando.pN = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMAssignment.Date, HelperMethods.GetPartnerCLMPartType(cLMAssignment.PartType), cLMAssignment.School, cLMAssignment.LanguageGroupID, NameFormats.DisplayName, JWSchedulerDataObject.CongregationApp.AppShowContactDetailsOnCLM);
                        expando.aN = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.School, cLMAssignment.LanguageGroupID, NameFormats.DisplayName, JWSchedulerDataObject.CongregationApp.AppShowContactDetailsOnCLM);
                    }
                    else
                    {
                        expando.pN = JWSchedulerDataObject.GetPersonName(cLMAssignment.PersonID, NameFormats.DisplayName);

                        var partner = JWSchedulerDataObject.GetCLMAssignmentPersonName(cLMAssignment.Date, HelperMethods.GetPartnerCLMPartType(cLMAssignment.PartType), cLMAssignment.School, cLMAssignment.LanguageGroupID, NameFormats.DisplayName, JWSchedulerDataObject.CongregationApp.AppShowContactDetailsOnCLM);
                        // aN is assigned only when a partner name exists. An ExpandoObject member
                        // that is never assigned does not exist, so in that case the key is absent
                        // from the JSON rather than empty.
                        if (!string.IsNullOrWhiteSpace(partner))
                        {
                            expando.aN = partner;
                        }
                    }

                    // Timestamp is read through its string form as the 14-digit pattern
                    // yyyyMMddHHmmss. If the text does not match, TryParseExact leaves
                    // DateTime.MinValue, and t carries that value instead of failing.
                    DateTime.TryParseExact(cLMAssignment.Timestamp.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime convertedTimestamp);
                    // The colons are quoted so they stay a literal ':' instead of the culture's
                    // time separator.
                    expando.t = convertedTimestamp.ToString("yyyy-MM-dd HH':'mm':'ss");

                    // d is the actual meeting date and time, derived from the week date stored in
                    // cLMAssignment.Date together with the congregation data and the language
                    // group found above.
                    var meetingDateTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(cLMAssignment.Date, JWSchedulerDataObject, language);
                    expando.d = meetingDateTime.ToString("yyyy-MM-dd HH':'mm':'ss");

                    // lGN is written only for a positive group ID; zero and negative IDs, such as
                    // the -2 the tests use, send no group name.
                    if (cLMAssignment.LanguageGroupID > 0)
                    {
                        expando.lGN = JWSchedulerDataObject.GetOtherGroupName(cLMAssignment.LanguageGroupID);
                    }

                    expando.ti = JWSchedulerDataObject.GetCLMPartTitle(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID);

                    // With CLM true the helper returns 5 whatever type is passed, which tags these
                    // as midweek assignments in the app. aTP keeps the exact part type as its enum
                    // number.
                    expando.tp = HelperMethods.GetAppAssignmentType(AssignmentTypes.CLMSchool, true);
                    expando.aTP = (int)cLMAssignment.PartType;

                    if (cLMAssignment.School != (int)Enums.Schools.None)
                    {
                        expando.s = (int)cLMAssignment.School;
                    }

                    // des starts as the part's own description. For the chairman, the schedule's
                    // chairman notes are added after it; when a description already exists they go
                    // on a new line, so description "A" with notes "B" becomes A, a line break,
                    // then B.
                    var specialDescription = JWSchedulerDataObject.GetCLMPartDescription(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID);

                    // The schedule is matched on calendar day, ignoring time, and on language
                    // group. If none matches, no notes and no pTi are added.
                    var clmSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == cLMAssignment.Date.Date && x.LanguageGroupID == cLMAssignment.LanguageGroupID);
                    if (clmSchedule is not null)
                    {
                        if (cLMAssignment.PartType == PartTypes.Chairman && !string.IsNullOrWhiteSpace(clmSchedule.ChairmanNotes))
                        {
                            if (string.IsNullOrWhiteSpace(specialDescription))
                            {
                                specialDescription += clmSchedule.ChairmanNotes;
                            }
                            else
                            {
                                specialDescription += Environment.NewLine + clmSchedule.ChairmanNotes;
                            }
                        }

                        // pTi carries a length only for the six parts listed, and only when that
                        // length is non-zero; otherwise the key is absent.
                        if (cLMAssignment.PartType == PartTypes.TreasuresTalk && clmSchedule.TreasuresTalkLength != 0)
                        {
                            expando.pTi = clmSchedule.TreasuresTalkLength;
                        }
                        else if (cLMAssignment.PartType == PartTypes.SpiritualGems && clmSchedule.SpiritualGemsLength != 0)
                        {
                            expando.pTi = clmSchedule.SpiritualGemsLength;
                        }
                        else if (cLMAssignment.PartType == PartTypes.Living1 && clmSchedule.Living1Length != 0)
                        {
                            expando.pTi = clmSchedule.Living1Length;
                        }
                        else if (cLMAssignment.PartType == PartTypes.Living2 && clmSchedule.Living2Length != 0)
                        {
                            expando.pTi = clmSchedule.Living2Length;
                        }
                        else if (cLMAssignment.PartType == PartTypes.Living3 && clmSchedule.Living3Length != 0)
                        {
                            expando.pTi = clmSchedule.Living3Length;
                        }
                        else if (cLMAssignment.PartType == PartTypes.CBS && clmSchedule.CBSLength != 0)
                        {
                            expando.pTi = clmSchedule.CBSLength;
                        }
                    }

                    expando.des = specialDescription;

                    assignmentsObject.Add(expando);
                }

                // Serialization happens once, after every expando has been built.
                return CompressEncryptData(JsonConvert.SerializeObject(assignmentsObject, jsonSettings), JWSchedulerDataObject.AppPersonDataKey(personID));
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("Error AppConnector() - CreateCLMAssignmentObject: " + ex.ToString());
                return "";
            }
        }
    }
}
