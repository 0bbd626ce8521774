/*
 * Decrypts one received emergency-contact record with the sending person's app key, maps its short
 * JSON field names onto an EmergencyContact, and adds it to the data object's
 * ReceivedEmergencyContacts list. Success returns the person's display name, and failure returns
 * text starting with "ERROR - ", so callers must check the returned string because no exception
 * escapes.
 */
using System;
using System.Dynamic;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {
        public static string CreateReceivedEmergencyContact(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            int addID = 0;
            try
            {
                var decryptedJson = StringCipher.DecryptAppDataLight(appDataToReceive.Data, JWSchedulerDataObject.AppPersonDataKey(appDataToReceive.PersonID.ToString()));
                // The decrypt helper reports failure with this sentinel string instead of
                // throwing, so the check must come before deserializing.
                if (decryptedJson == "DataCouldNotBeDecrypted")
                {
                    return "ERROR - " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ". " + JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, UI_Objects.Enums.NameFormats.DisplayName) + Environment.NewLine + JWSchedulerDataObject.ProgramUI.AppUnableToDecryptMessage2;
                }
                dynamic appDataObj = JsonConvert.DeserializeObject<ExpandoObject>(decryptedJson);
                // addID stays 0 when the ID text is not a valid integer.
                int.TryParse(appDataObj.ID, out addID);

                EmergencyContact addObj = new EmergencyContact()
                {
                    PersonID = appDataToReceive.PersonID,
                    ID = addID,
                    CongregationPerson = (bool)appDataObj.cP,
                    Order = (int)appDataObj.o,
                    Name = appDataObj.n,
                    Phone = appDataObj.p,
                    Mobile = appDataObj.m,                    
                    Email = appDataObj.e,
                    Relationship = appDataObj.r,
                    Notes = appDataObj.no,
                    PublisherInformedEmergencyContact = (bool)appDataObj.i
                };
                addObj.AppImportID = appDataToReceive.DataID;
                JWSchedulerDataObject.ReceivedEmergencyContacts.Add(addObj);
                return JWSchedulerDataObject.GetPersonName(appDataToReceive.PersonID, UI_Objects.Enums.NameFormats.DisplayName);
            }
            catch (Exception ex)
            {
                // Binding or cast failures also land here, such as a missing or non-boolean cP or
                // i field, and the message includes the still-encrypted payload.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }
    }
}
