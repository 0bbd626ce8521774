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
        public static string CreateReceivedLiteratureRequest(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                dynamic data;
                try
                {
                    data = JsonConvert.DeserializeObject<ExpandoObject>(appDataToReceive.Data);
                }
                catch
                {
                    data = JsonConvert.DeserializeObject<ExpandoObject>(StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString())));
                }

                DateTime dateReqested = default(DateTime);
                int quantity = 0;

                DateTime.TryParseExact(data.d, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out dateReqested);
                dynamic literatureItem = data.n;
                int.TryParse(data.q, out quantity);
                dynamic language = data.l;
                dynamic notes = data.no;

                if (quantity > 0 &&
                    !string.IsNullOrWhiteSpace(literatureItem))
                {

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

                    JWSchedulerDataObject.ReceivedLiteratureRequests.Add(literatureRequest);

                    return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName);
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Error + " - Name or Quantity not found.";
                }
            }
            catch (Exception ex)
            {
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

        public static string CreateReceivedHospitalityRequest(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                DateTime dateReqested = default(DateTime);
                string[] dataIDSplit = appDataToReceive.DataID.Split('|');
                if (dataIDSplit.Length > 1)
                {
                    DateTime.TryParseExact(dataIDSplit[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                           System.Globalization.DateTimeStyles.None, out dateReqested);
                }

                DateTime.TryParseExact(appDataToReceive.Data, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                                           System.Globalization.DateTimeStyles.None, out DateTime dateOfRequest);

                if (dateReqested != default(DateTime))
                {
                    HospitalityRequest hospitalityRequest = new HospitalityRequest()
                    {
                        PersonID = appDataToReceive.PersonID,
                        DateReqested = dateReqested,
                        DateOfRequest = dateOfRequest,
                        AppImportID = appDataToReceive.DataID
                    };

                    JWSchedulerDataObject.ReceivedHospitalityRequests.Add(hospitalityRequest);

                    return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, NameFormats.DisplayName);
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.Error + " - Date Requested not found. DataID: " + appDataToReceive.DataID;
                }
            }
            catch (Exception ex)
            {
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }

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

        private static string GetMidweekMeetingAttendancePreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.MidweekMeetingAttendance + ": ";

            if (JWSchedulerDataObject.ReceivedMidweekMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID) != null)
            {
                if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationBronze)
                {
                    int attendanceGroupID = -2;
                    string[] dataValuesSplit = appDataToReceive.DataID.Split('|');
                    if (dataValuesSplit.Length > 1)
                    {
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

        private static string GetWeekendMeetingAttendancePreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.WeekendMeetingAttendance + ": ";

            if (JWSchedulerDataObject.ReceivedWeekendMeetingAttendance.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID) != null)
            {
                if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Individual && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationBronze)
                {
                    int attendanceGroupID = -2;
                    string[] dataValuesSplit = appDataToReceive.DataID.Split('|');
                    if (dataValuesSplit.Length > 1)
                    {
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

        private static string GetTerritoryPreviewText(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {

            string previewText = JWSchedulerDataObject.ProgramUI.Territory + " " + JWSchedulerDataObject.ProgramUI.Completed + ": ";

            Territory importTerritory = JWSchedulerDataObject.ReceivedTerritories.FirstOrDefault(x => x.AppImportID == appDataToReceive.DataID);

            if (importTerritory != null && JWSchedulerDataObject.TerritoriesList.Any(x => x.ID == importTerritory.ID))
            {
                previewText += JWSchedulerDataObject.GetTerritoryCodeAndName(importTerritory.ID);

                if (!string.IsNullOrEmpty(importTerritory.NotesFromPublisher))
                {
                    previewText += Environment.NewLine + JWSchedulerDataObject.ProgramUI.NotesFromPublisher + ": " + importTerritory.NotesFromPublisher;
                }
            }
            else
            {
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
    }
}
