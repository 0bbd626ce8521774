/*
 * Turns items received from a companion app into request records and builds readable preview text
 * for received items. CreateReceivedLiteratureRequest and CreateReceivedHospitalityRequest each
 * parse one AppDataToReceive and add a record to the matching Received list on the data object. On
 * success they return the sender's display name; on failure they return an error string and never
 * throw. GetPreviewText chooses a builder by the item's Type, and each builder looks up the record
 * whose AppImportID equals the item's DataID, so details appear only once that record is in its
 * Received list. When no record is found, a builder shows an unable-to-decrypt warning if Data is
 * blank, or otherwise shows the raw Data after an error label.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {
        /// <summary>
        /// Reads a JSON object with the short keys d (date as yyyy-MM-dd), n (item text), q
        /// (quantity), l (language) and no (notes). If the item passes validation, it is stored as
        /// a LiteratureRequest in ReceivedLiteratureRequests.
        /// </summary>
        public static string CreateReceivedLiteratureRequest(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            // The outer try turns any exception into a returned "ERROR" string, so the caller
            // always gets text back. This covers a failed decrypt, decrypted text that is not
            // JSON, and a runtime binding failure on the dynamic payload.
            try
            {
                dynamic data;
                // Data is first parsed as plain JSON. If that throws for any reason, it is treated
                // as encrypted and decrypted with the key for the sending PersonID, then parsed
                // again. A failure in the second attempt reaches the outer catch.
                try
                {
                    data = JsonConvert.DeserializeObject<ExpandoObject>(appDataToReceive.Data);
                }
                catch
                {
                    data = JsonConvert.DeserializeObject<ExpandoObject>(StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString())));
                }

                // If d does not match yyyy-MM-dd exactly, dateReqested stays default(DateTime).
                // Unlike the hospitality path, a bad date does not reject the request, so it is
                // stored with the default date.
                DateTime dateReqested = default(DateTime);
                int quantity = 0;

                // The arguments are dynamic, so this overload is bound at run time. A d value that
                // is null makes TryParseExact return false rather than throw.
                DateTime.TryParseExact(data.d, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out dateReqested);
                // Reading a member that the ExpandoObject lacks throws a binder exception. Because
                // of that, each of d, n, q, l and no must be present in the payload, even as null,
                // or the whole call ends in the outer catch.
                dynamic literatureItem = data.n;
                // The call binds at run time, so q must arrive as a JSON string. A JSON number
                // deserializes as a long, finds no matching int.TryParse overload and throws. A
                // non-numeric string leaves quantity at 0.
                int.TryParse(data.q, out quantity);
                dynamic language = data.l;
                dynamic notes = data.no;

                // Both checks must pass. For example, q "3" with n "Bible" is accepted, while q
                // "0", q "abc" or a blank n falls to the error branch. Language and notes are
                // never validated and may be null.
                if (quantity > 0 &&
                    !string.IsNullOrWhiteSpace(literatureItem))
                {

                    // AppImportID carries the item's DataID; GetLiteratureRequestPreviewText later
                    // finds this record by that value.
                    LiteratureRequest literatureRequest = new LiteratureRequest()
                    {
                        PersonID = appDataToReceive.PersonID,
                        Date = dateReqested,
                        LiteratureItemFreeText = (string)literatureItem,
                        Quantity = quantity,
                        Language = (string)language,
                        Notes = (string)notes,
                        AppImportID = appDataToReceive.DataID
                    };

                    // Nothing checks for an existing record with the same AppImportID. Processing
                    // the same item twice adds two records, and the preview shows only the first
                    // match.
                    JWSchedulerDataObject.ReceivedLiteratureRequests.Add(literatureRequest);

                    // Success returns only the display name. The error paths return strings that
                    // begin with the UI error label or with "ERROR", so callers can tell them
                    // apart only by content.
                    return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName);
                }
                else
                {
                    // No record is added on this path, so a later preview for this DataID takes
                    // the not-found branch.
                    return JWSchedulerDataObject.ProgramUI.Error + " - Name or Quantity not found.";
                }
            }
            catch (Exception ex)
            {
                // The message includes the raw Data, which may still be encrypted, plus the full
                // exception text with its stack trace.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Builds a HospitalityRequest without any JSON parsing. The requested date comes from the
        /// second '|' part of DataID, and the date the request was made comes from Data. Both must
        /// use the yyyy-MM-dd format.
        /// </summary>
        public static string CreateReceivedHospitalityRequest(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                DateTime dateReqested = default(DateTime);
                // A DataID with no '|' gives a single part, so dateReqested stays default and the
                // call returns the error string. Any parts after the second are ignored.
                string[] dataIDSplit = appDataToReceive.DataID.Split('|');
                if (dataIDSplit.Length > 1)
                {
                    DateTime.TryParseExact(dataIDSplit[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                           System.Globalization.DateTimeStyles.None, out dateReqested);
                }

                // If Data does not parse, dateOfRequest silently becomes default(DateTime). This
                // does not block the record, because only the requested date is checked below.
                DateTime.TryParseExact(appDataToReceive.Data, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                           System.Globalization.DateTimeStyles.None, out DateTime dateOfRequest);

                // A default value here means the date part was missing or unparseable. A DataID
                // whose second part parses to exactly default(DateTime) would also be rejected.
                if (dateReqested != default(DateTime))
                {
                    HospitalityRequest hospitalityRequest = new HospitalityRequest()
                    {
                        PersonID = appDataToReceive.PersonID,
                        DateReqested = dateReqested,
                        DateOfRequest = dateOfRequest,
                        AppImportID = appDataToReceive.DataID
                    };

                    // As with literature requests, nothing checks for duplicates. The preview for
                    // this DataID finds this record through AppImportID.
                    JWSchedulerDataObject.ReceivedHospitalityRequests.Add(hospitalityRequest);

                    return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName);
                }
                else
                {
                    // The DataID is included in the message so the unparsed date part can be seen.
                    return JWSchedulerDataObject.ProgramUI.Error + " - Date Requested not found. DataID: " + appDataToReceive.DataID;
                }
            }
            catch (Exception ex)
            {
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Compares Type against twelve known values and calls the matching builder. Any other type
        /// leaves previewText as "". Each builder reads records that the Create methods or other
        /// processors have already added, so the preview reflects state only after processing.
        /// </summary>
        public static string GetPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = "";

            if (appDataToReceive.Type == AppDataToReceiveTypes.MidweekMeetingAttendance)
            {
                previewText = GetMidweekMeetingAttendancePreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.WeekendMeetingAttendance)
            {
                previewText = GetWeekendMeetingAttendancePreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.CompletedTerritory)
            {
                previewText = GetTerritoryPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.NewAddress)
            {
                previewText = GetTerritoryAddressPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryAddressNote)
            {
                previewText = GetTerritoryAddressNotePreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.PublisherReport)
            {
                previewText = GetPublisherReportPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.PersonInformation)
            {
                previewText = GetPersonInformationPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.EmergencyContacts)
            {
                previewText = GetEmergencyContactPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.AwayPeriods)
            {
                previewText = GetAwayPeriodsPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.TerritoryRequest)
            {
                previewText = GetTerritoryRequestPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.LiteratureRequest)
            {
                previewText = GetLiteratureRequestPreviewText(JWSchedulerDataObject, appDataToReceive);
            }
            else if (appDataToReceive.Type == AppDataToReceiveTypes.HospitalityRequest)
            {
                previewText = GetHospitalityRequestPreviewText(JWSchedulerDataObject, appDataToReceive);
            }

            return previewText;
        }

        /// <summary>
        /// For midweek attendance, DataID is split on '|': part 0 is printed and part 1 is a group
        /// id. For example, DataID "A|3" with Data "45" gives "label: A 45 (name of group 3)", and
        /// the group suffix is added only if that name is not blank.
        /// </summary>
        private static string GetMidweekMeetingAttendancePreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.MidweekMeetingAttendance + ": ";

            if (JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID) != null)
            {
                // When ProgramStatus is Individual or CongregationBronze, a found record adds no
                // detail, so the preview is only the label and ": ".
                if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationBronze)
                {
                    int attendanceGroupID = -2;
                    string[] dataValuesSplit = appDataToReceive.DataID.Split('|');
                    if (dataValuesSplit.Length > 1)
                    {
                        // If part 1 is not a number, TryParse sets attendanceGroupID to 0, and 0
                        // is then passed to GetOtherGroupName. A DataID without '|' adds nothing
                        // after the label.
                        int.TryParse(dataValuesSplit[1], out attendanceGroupID);
                        previewText = previewText + dataValuesSplit[0] + " " + appDataToReceive.Data;

                        string group = JWSchedulerDataObject.GetOtherGroupName(attendanceGroupID);
                        if (!string.IsNullOrWhiteSpace(group))
                        {
                            previewText += " (" + group + ")";
                        }
                    }
                }
            }
            else
            {
                // No record was found for this DataID. Blank Data gets the unable-to-decrypt
                // warning with the sender's name; any other Data is shown verbatim after the error
                // label.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }

            return previewText;
        }

        /// <summary>
        /// Same as the midweek builder, except that it searches ReceivedWeekendMeetingAttendance,
        /// and it applies the same program-status gate and the same DataID split into text and
        /// group id.
        /// </summary>
        private static string GetWeekendMeetingAttendancePreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.WeekendMeetingAttendance + ": ";

            if (JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID) != null)
            {
                // For Individual and CongregationBronze status, the preview stops at the label
                // even though a record exists.
                if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationBronze)
                {
                    int attendanceGroupID = -2;
                    string[] dataValuesSplit = appDataToReceive.DataID.Split('|');
                    if (dataValuesSplit.Length > 1)
                    {
                        // A non-numeric group part becomes 0 through TryParse before the
                        // group-name lookup.
                        int.TryParse(dataValuesSplit[1], out attendanceGroupID);
                        previewText = previewText + dataValuesSplit[0] + " " + appDataToReceive.Data;

                        string group = JWSchedulerDataObject.GetOtherGroupName(attendanceGroupID);
                        if (!string.IsNullOrWhiteSpace(group))
                        {
                            previewText += " (" + group + ")";
                        }
                    }
                }
            }
            else
            {
                // The not-found fallback matches the other builders: warning plus name when Data
                // is blank, otherwise the raw Data.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }

            return previewText;
        }

        /// <summary>
        /// Shows the territory code and name for a completed territory, plus any notes from the
        /// publisher.
        /// </summary>
        private static string GetTerritoryPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.Territory + " " + JWSchedulerDataObject.ProgramUI.Completed + ": ";

            Territory importTerritory = JWSchedulerDataObject.ReceivedTerritories.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            // Two conditions must both hold: a received record for this DataID, and a territory
            // with the same ID already in TerritoriesList. A received territory with an unknown ID
            // falls into the error branch, even though its record exists.
            if (importTerritory != null && JWSchedulerDataObject.TerritoriesList.Any(x => x.ID == importTerritory.ID))
            {
                previewText += JWSchedulerDataObject.GetTerritoryCodeAndName(importTerritory.ID);

                // Notes are checked with IsNullOrEmpty, so whitespace-only notes still produce a
                // notes line here, unlike the other builders.
                if (!string.IsNullOrEmpty(importTerritory.NotesFromPublisher))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + importTerritory.NotesFromPublisher;
                }
            }
            else
            {
                // Fallback when the record or the matching territory is missing, with the same
                // warning-or-raw-Data choice as elsewhere.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + "(" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }
    

        /// <summary>
        /// Preview for a newly added address: territory code and name, an address line and optional
        /// notes. The apartment, if any, is found separately by the same DataID.
        /// </summary>
        private static string GetTerritoryAddressPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.NewAddress + ": ";

            TerritoryAddress territoryAddress = JWSchedulerDataObject.ReceivedNewAddresses.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (territoryAddress != null)
            {
                previewText += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);

                // The apartment record shares the item's DataID, so one received item can yield
                // both an address and an apartment record.
                TerritoryAddressApartment territoryAddressApartment = JWSchedulerDataObject.ReceivedNewApartments.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
                // Trim only removes outer spaces. For example, Number "12", Street "" and Suburb
                // "Town" give "12  Town" with two inner spaces.
                string address = (territoryAddress.Number + " " + territoryAddress.Street + " " + territoryAddress.Suburb).Trim();
                // The apartment prefix is added only when the apartment has a non-blank Number.
                // For example, apartment "4" turns "12 Main St" into "Apartment 4, 12 Main St"
                // using the UI label.
                if (territoryAddressApartment != null && !string.IsNullOrWhiteSpace(territoryAddressApartment.Number))
                {
                    address = JWSchedulerDataObject.ProgramUI.Apartment + " " + territoryAddressApartment.Number + ", " + address;
                }
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Address + ": " + address;

                if (!string.IsNullOrWhiteSpace(territoryAddress.Notes))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Notes + ": " + territoryAddress.Notes;
                }
            }
            else
            {
                // No received address for this DataID; the same warning-or-raw-Data fallback
                // applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows a publisher note on either an address or an apartment. Both lists are searched by
        /// DataID, and the address note wins if both hold a match.
        /// </summary>
        private static string GetTerritoryAddressNotePreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.Territory + " " + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": ";

            TerritoryAddress territoryAddressNote = JWSchedulerDataObject.ReceivedTerritoryAddressNotes.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);
            TerritoryAddressApartment territoryAddressApartmentNote = JWSchedulerDataObject.ReceivedTerritoryAddressApartmentNotes.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (territoryAddressNote != null)
            {
                previewText += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressNote.TerritoryID);
                // Unlike the new-address preview, the notes line is added even when
                // NotesFromPublisher is empty.
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Address + ": " + (territoryAddressNote.Number + " " + territoryAddressNote.Street + " " + territoryAddressNote.Suburb).Trim();
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + territoryAddressNote.NotesFromPublisher;
            }
            else if (territoryAddressApartmentNote != null)
            {
                previewText += JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartmentNote.TerritoryID);

                // The parent address is looked up in TerritoryAddressesList by both TerritoryID
                // and TerritoryAddressID. Only a match adds the street part after the apartment
                // number.
                TerritoryAddress territoryAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territoryAddressApartmentNote.TerritoryID && x.ID == territoryAddressApartmentNote.TerritoryAddressID);
                string address = JWSchedulerDataObject.ProgramUI.Apartment + " " + territoryAddressApartmentNote.Number;
                // Without a parent match, the line shows only the apartment label and number.
                if (territoryAddress != null)
                {
                    address += ", " + (territoryAddress.Number + " " + territoryAddress.Street + " " + territoryAddress.Suburb).Trim();
                }
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Address + ": " + address;
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + territoryAddressApartmentNote.NotesFromPublisher;
            }
            else
            {
                // Neither kind of note was found; the same warning-or-raw-Data fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Summarises a received publisher report. The name comes from the report's PersonID, and
        /// the month is formatted with "MMMM yyyy" in the current culture, giving the full month
        /// name and year.
        /// </summary>
        private static string GetPublisherReportPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.PublisherReport + ": ";

            PublisherReport publisherReport = JWSchedulerDataObject.ReceivedPublisherReports.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (publisherReport != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(publisherReport.PersonID, NameFormats.DisplayName) + " - " + publisherReport.Date.ToString("MMMM yyyy");
                // Yes or No is always shown. The numeric lines below appear only when their value
                // is greater than zero, so zero and negative values are omitted.
                previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.SharedInMinistry + ": " + (publisherReport.SharedInMinistry ? JWSchedulerDataObject.ProgramUI.Yes : JWSchedulerDataObject.ProgramUI.No);

                if (publisherReport.Hours > 0)
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Hours + ": " + publisherReport.Hours.ToString();
                }
                if (publisherReport.BibleStudies > 0)
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.BibleStudies + ": " + publisherReport.BibleStudies.ToString();
                }
                if (publisherReport.Credit > 0)
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Credit + ": " + publisherReport.Credit.ToString();
                }
                // Remarks are added only when not blank.
                if (!string.IsNullOrWhiteSpace(publisherReport.Remarks))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Remarks + ": " + publisherReport.Remarks;
                }
            }
            else
            {
                // No report for this DataID; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Lists the contact details of a received person-information record, adding a line only
        /// for each non-blank field.
        /// </summary>
        private static string GetPersonInformationPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.PersonInformation + ": ";

            ContactInformation contactInformation = JWSchedulerDataObject.ReceivedPersonInformation.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (contactInformation != null)
            {
                // The name comes from the record's PersonID rather than the sender's PersonID.
                previewText += JWSchedulerDataObject.GetPersonName(contactInformation.PersonID, NameFormats.DisplayName);

                if (!string.IsNullOrWhiteSpace(contactInformation.Address))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Address + ": " + contactInformation.Address;
                }
                if (!string.IsNullOrWhiteSpace(contactInformation.PhoneHome))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Home + ": " + contactInformation.PhoneHome;
                }
                if (!string.IsNullOrWhiteSpace(contactInformation.PhoneMobile))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Mobile + ": " + contactInformation.PhoneMobile;
                }
                if (!string.IsNullOrWhiteSpace(contactInformation.PhoneWork))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Work + ": " + contactInformation.PhoneWork;
                }
                if (!string.IsNullOrWhiteSpace(contactInformation.Email))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Email + ": " + contactInformation.Email;
                }
            }
            else
            {
                // No record for this DataID; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows an emergency contact as the person's name followed by its Order in parentheses,
        /// then one line for each non-blank detail.
        /// </summary>
        private static string GetEmergencyContactPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.EmergencyContact + ": ";

            EmergencyContact emergencyContact = JWSchedulerDataObject.ReceivedEmergencyContacts.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (emergencyContact != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(emergencyContact.PersonID, NameFormats.DisplayName) + " (" + emergencyContact.Order.ToString() + ")";

                // The contact's own name is written on its own line with no label in front.
                if (!string.IsNullOrWhiteSpace(emergencyContact.Name))
                {
                    previewText += Environment.NewLine + emergencyContact.Name;
                }
                if (!string.IsNullOrWhiteSpace(emergencyContact.Relationship))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Relationship + ": " + emergencyContact.Relationship;
                }
                if (!string.IsNullOrWhiteSpace(emergencyContact.Phone))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Phone + ": " + emergencyContact.Phone;
                }
                if (!string.IsNullOrWhiteSpace(emergencyContact.Mobile))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Mobile + ": " + emergencyContact.Mobile;
                }
                if (!string.IsNullOrWhiteSpace(emergencyContact.Email))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Email + ": " + emergencyContact.Email;
                }
                if (!string.IsNullOrWhiteSpace(emergencyContact.Notes))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Notes + ": " + emergencyContact.Notes;
                }
            }
            else
            {
                // No contact for this DataID; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows a time-away period using the sender's PersonID, not a person id on the record.
        /// Both dates use Settings.ShortDateFormat.
        /// </summary>
        private static string GetAwayPeriodsPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.AwayPeriods + ": ";

            UnavailablePeriod awayPeriod = JWSchedulerDataObject.ReceivedAwayPeriods.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (awayPeriod != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + " " + JWSchedulerDataObject.ProgramUI.Away + " " +
                    awayPeriod.FromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + awayPeriod.ToDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                // When the period has Deleted set, the preview marks it as cancelled rather than
                // hiding it.
                if (awayPeriod.Deleted)
                {
                    previewText += " (" + JWSchedulerDataObject.ProgramUI.Cancelled + ")";
                }
            }
            else
            {
                // No period for this DataID; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows the requesting person and any notes for a received territory request.
        /// </summary>
        private static string GetTerritoryRequestPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.TerritoryRequest + ": ";

            TerritoryRequest territoryRequest = JWSchedulerDataObject.ReceivedTerritoryRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (territoryRequest != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(territoryRequest.PersonID, NameFormats.DisplayName);

                if (!string.IsNullOrWhiteSpace(territoryRequest.Notes))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Notes + ": " + territoryRequest.Notes;
                }
            }
            else
            {
                // No request for this DataID; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows the record added by CreateReceivedLiteratureRequest. For example, quantity 3 and
        /// item "Bible" give the line "3 x Bible".
        /// </summary>
        private static string GetLiteratureRequestPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.LiteratureRequest + ": ";

            LiteratureRequest literatureRequest = JWSchedulerDataObject.ReceivedLiteratureRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (literatureRequest != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(literatureRequest.PersonID, NameFormats.DisplayName);
                previewText += Environment.NewLine + literatureRequest.Quantity.ToString() + " x " + literatureRequest.LiteratureItemFreeText;

                // Language and notes lines appear only when not blank, since the create step does
                // not check them.
                if (!string.IsNullOrWhiteSpace(literatureRequest.Language))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Language + ": " + literatureRequest.Language;
                }
                if (!string.IsNullOrWhiteSpace(literatureRequest.Notes))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Notes + ": " + literatureRequest.Notes;
                }
            }
            else
            {
                // No request for this DataID, for example because CreateReceivedLiteratureRequest
                // returned an error; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }

        /// <summary>
        /// Shows the record added by CreateReceivedHospitalityRequest: name plus the requested date
        /// in ShortDateFormat. DateOfRequest is not shown.
        /// </summary>
        private static string GetHospitalityRequestPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string previewText = JWSchedulerDataObject.ProgramUI.HospitalityRequest + ": ";

            HospitalityRequest hospitalityRequest = JWSchedulerDataObject.ReceivedHospitalityRequests.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (hospitalityRequest != null)
            {
                previewText += JWSchedulerDataObject.GetPersonName(hospitalityRequest.PersonID, NameFormats.DisplayName) + " - " +
                    hospitalityRequest.DateReqested.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
            }
            else
            {
                // No request for this DataID, for example because the DataID had no valid date
                // part; the same fallback applies.
                if (string.IsNullOrWhiteSpace(appDataToReceive.Data))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.WarningAppUnableToDecryptMessage + " (" + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName) + ")";
                }
                else
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.Error + ": " + appDataToReceive.Data;
                }
            }
            return previewText;
        }
    }
}
