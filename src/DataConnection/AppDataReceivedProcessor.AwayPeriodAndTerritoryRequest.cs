/*
 * Turns mobile-app payloads into away periods and territory requests, appends them to the data
 * object's received lists, and returns the sender's display name on success or an error text
 * otherwise. The away-period parser reads the payload as plain JSON first and, if that throws,
 * decrypts it with the sending person's key and tries again; the territory-request parser reads
 * plain JSON only. Exceptions raised inside either parser come back as a message with the data ID,
 * the raw data and the exception text. Items are only appended here, not saved.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Dynamic;
using System.Globalization;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Parsers for mobile-app payloads. Construct destination model objects and attach them to
    /// <see cref="JWSchedulerDataObject"/>'s received-item lists; each Create* method returns the
    /// resolved person's display name for the caller's confirmation log.
    /// </summary>
    public static partial class AppDataReceivedProcessor
    {
        #region Received Check-Outs.

        public static string CreateReceivedAwayPeriod(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            // The default DateTime marks "not parsed"; TryParseExact also leaves this default when
            // parsing fails, which the check below relies on.
            DateTime FromDate = new DateTime();
            DateTime ToDate = new DateTime();

            try
            {
                dynamic unavailabilityObject = null;

                try
                {
                    // Invalid JSON throws here, so the catch retries on the decrypted text; if
                    // that fails too, the outer catch returns the error message.
                    unavailabilityObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(appDataToReceive.Data);
                }
                catch
                {
                    unavailabilityObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString())));
                }

                // ID is optional and becomes 0 when the payload has no ID member.
                int ID = HelperMethods.HasProperty(unavailabilityObject, "ID") ? (int)unavailabilityObject.ID : 0;
                // Dates must match the pattern exactly, with a four-digit year and two-digit month
                // and day; a single-digit month fails and leaves the default.
                DateTime.TryParseExact(unavailabilityObject.fD, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out FromDate);
                DateTime.TryParseExact(unavailabilityObject.tD, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out ToDate);
                // The d and a flags are required; a missing member throws at runtime and ends in
                // the outer catch.
                bool Deleted = (bool)unavailabilityObject.d;
                bool ApplyToAllFamilyMembers = (bool)unavailabilityObject.a;

                // Both dates must have parsed, otherwise nothing is added and an error text is
                // returned.
                if (FromDate != new DateTime() && ToDate != new DateTime())
                {
                    // PersonID joins the congregation ID and the app person ID with a hyphen, so
                    // 12 and 345 give "12-345".
                    UnavailablePeriod unavailablePeriod = new UnavailablePeriod
                    {
                        ID = ID,
                        PersonID = JWSchedulerDataObject.Congregation.ID + "-" + appDataToReceive.PersonID.ToString(),
                        FromDate = FromDate,
                        ToDate = ToDate,
                        ApplyToAllFamilyMembers = ApplyToAllFamilyMembers,
                        Deleted = Deleted,
                        AppImportID = appDataToReceive.DataID,
                    };
                    JWSchedulerDataObject.ReceivedAwayPeriods.Add(unavailablePeriod);

                    return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, Enums.NameFormats.DisplayName, "", false);
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Error + " - From Date or To Date not found.";
                }
            }
            catch (Exception Ex)
            {
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + Ex.ToString();
            }
        }

        #endregion

        #region Received Territory Requests.

        public static string CreateReceivedTerritoryRequest(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                // This parser has no decryption fallback, so an encrypted payload ends in the
                // outer catch.
                dynamic unavailabilityObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(appDataToReceive.Data);

                string Notes = unavailabilityObject.n;

                // PersonID is stored without the congregation prefix, and Date is the processing
                // time rather than a payload value.
                TerritoryRequest territoryRequest = new TerritoryRequest
                {
                    PersonID = appDataToReceive.PersonID,
                    Date = DateTime.Now,
                    Notes = Notes,
                    AppImportID = appDataToReceive.DataID,
                };
                JWSchedulerDataObject.ReceivedTerritoryRequests.Add(territoryRequest);

                return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, Enums.NameFormats.DisplayName, "", false);
            }
            catch (Exception Ex)
            {
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + Ex.ToString();
            }
        }

        #endregion

    }
}
