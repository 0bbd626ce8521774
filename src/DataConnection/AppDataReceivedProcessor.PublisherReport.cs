/*
 * Turns one received app payload into a PublisherReport, adds it to
 * JWSchedulerDataObject.ReceivedPublisherReports and returns a one-line status string. The payload
 * is read as JSON with short property names (pID, d, sIM, h, bS, c, r), each of them optional. A
 * report is added only when a positive person ID is present. Every other outcome, including
 * exceptions, comes back as a text message instead of being thrown.
 */
using JW_Scheduler.Helpers;
using System;
using JW_Scheduler.Models;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {
        public static string CreateReceivedPublisherReport(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                dynamic dynamicObject = null;

                try
                {
                    // Plain JSON is tried first. If that throws, the data is decrypted with the
                    // key for the sender's PersonID and parsed again. If that also throws, the
                    // outer catch returns the error text.
                    dynamicObject = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(appDataToReceive.Data);
                }
                catch
                {
                    dynamicObject = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString())));
                }

                int iPersonID = 0;
                // The default DateTime (MinValue) marks "not parsed", because TryParseExact sets
                // its out value to that on failure. For example, "2024-03-01" matches the first
                // format, while "20240301" fails it and is then tried with "yyyyMMdd".
                DateTime dtPreachDate = new DateTime();
                bool inMinistry = false;
                int? iBibleStudy = null;
                int? iPlacements = null;
                float? fHours = null;
                string sRemarks = "";


                if (HelperMethods.HasProperty(dynamicObject, "pID"))
                {
                    int.TryParse(dynamicObject.pID, out iPersonID);
                }

                if (HelperMethods.HasProperty(dynamicObject, "d"))
                {
                    System.Console.WriteLine("CreateReceivedPublisherReport() DateString: " + dynamicObject.d);
                    DateTime.TryParseExact(dynamicObject.d, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtPreachDate);

                    if (dtPreachDate == new DateTime())
                    {
                        DateTime.TryParseExact(dynamicObject.d, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtPreachDate);
                    }
                }


                // The cast throws if sIM is not a boolean, which ends in the outer catch.
                if (HelperMethods.HasProperty(dynamicObject, "sIM") && (bool)dynamicObject.sIM)
                {
                    inMinistry = true;
                }

                if (HelperMethods.HasProperty(dynamicObject, "h"))
                {
                    fHours = (float)dynamicObject.h;
                }

                if (HelperMethods.HasProperty(dynamicObject, "bS"))
                {
                    iBibleStudy = (int)dynamicObject.bS;
                }

                if (HelperMethods.HasProperty(dynamicObject, "c"))
                {
                    iPlacements = (int)dynamicObject.c;
                }

                if (HelperMethods.HasProperty(dynamicObject, "r"))
                {
                    sRemarks = dynamicObject.r;
                }


                if (iPersonID > 0)
                {
                    // A null nullable compares as false, so a missing h or bS does not count. For
                    // example, h = 2.5 with sIM false still marks the report as shared in
                    // ministry.
                    if ((fHours > 0) || iBibleStudy > 0)
                    {
                        if (!inMinistry)
                        {
                            inMinistry = true;
                        }
                    }

                    if (!inMinistry)
                    {
                        sRemarks = sRemarks + " " + JWSchedulerDataObject.CongregationLanguageUI.DidNotShareInMinistry;
                    }

                    // Trimming removes the leading space added above when the original remarks
                    // were empty.
                    sRemarks = sRemarks.Trim(' ');

                    // Zero or negative hours, studies or placements are stored as null.
                    PublisherReport publisherReport = new PublisherReport()
                    {
                        PersonID = iPersonID,
                        Date = dtPreachDate,
                        SharedInMinistry = inMinistry,
                        Hours = (fHours > 0 ? fHours : null), 
                        BibleStudies = (iBibleStudy > 0 ? iBibleStudy : null), 
                        Credit = (iPlacements > 0 ? iPlacements : null),
                        Remarks = sRemarks,
                        AppImportID = appDataToReceive.DataID
                    };

                    JWSchedulerDataObject.ReceivedPublisherReports.Add(publisherReport);

                    // The month is formatted with the current culture, giving a result such as
                    // "name - March 2024 - WAITING...".
                    return JWSchedulerDataObject.GetPersonName(iPersonID, JW_Scheduler.UI_Objects.Enums.NameFormats.DisplayName) + " - " + dtPreachDate.ToString("MMMM yyyy") + " - " + JWSchedulerDataObject.ProgramUI.WaitingToImport.ToUpper();

                }


                // Reached when pID is missing, does not parse, or is not positive, and no report
                // is added.
                return JWSchedulerDataObject.ProgramUI.Error + " - No Person ID found.";

            }
            catch (Exception ex)
            {
                // The error message includes the raw payload text and the full exception.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data.ToString() + Environment.NewLine + ex.ToString();
            }
        }
    }
}
