/*
 * Turns a JSON payload from the app into a new territory address and queues it on the shared data
 * object's received-address list. An apartment entry also gets a child apartment, queued on the
 * received-apartment list. The territory ID must be positive and present in the territories list,
 * or an error text is returned. On success the territory code and name string is returned; any
 * exception is caught and returned as text instead of thrown.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {

        /// <summary>
        ///  Take JSON information from App for new received address and add to Local database. Returns the territory code and terriory name and type that address was added.
        /// </summary>
        /// <param name="appDataToReceive"></param>
        /// <returns></returns>
        public static string CreateReceivedNewAddress(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            try
            {
                // The payload uses short keys: tID territory, tp address type, u apartment, n
                // number, st street, su suburb, no notes, la and lo coordinates.
                dynamic dynObj = JsonConvert.DeserializeObject<ExpandoObject>(appDataToReceive.Data);

                int territoryID = 0;
                // A territory ID that fails to parse stays 0, which the territory check below
                // rejects.
                int.TryParse(dynObj.tID.ToString(), out territoryID);
                int addressType = 0;
                int.TryParse(dynObj.tp.ToString(), out addressType);
                string apartment = dynObj.u;
                string number = dynObj.n;
                string street = dynObj.st;
                string suburb = dynObj.su;
                string notes = dynObj.no;
                double lat = 0.0;
                double lon = 0.0;
                // Coordinates are optional; if a key is absent or its value does not parse, the
                // value stays 0.0.
                if (HelperMethods.HasProperty(dynObj, "la"))
                    double.TryParse(dynObj.la.ToString(), out lat);
                if (HelperMethods.HasProperty(dynObj, "lo"))
                    double.TryParse(dynObj.lo.ToString(), out lon);


                if (territoryID > 0 && JWSchedulerDataObject.TerritoriesList.Any(t => t.ID == territoryID))
                {
                    // Number, street, suburb and notes are trimmed here, so a null value for any
                    // of them throws and ends in the catch block.
                    TerritoryAddress territoryAddress = new TerritoryAddress()
                    {
                        ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                        TerritoryID = territoryID,
                        AddressType = addressType,
                        Status = (int)TerritoryAddressStatusTypes.NotHome,
                        PersonID = appDataToReceive.PersonID,
                        Number = number.Trim(),
                        Street = street.Trim(),
                        Suburb = suburb.Trim(),
                        Latitude = lat,
                        Longitude = lon,
                        Notes = notes.Trim(),
                        AppImportID = appDataToReceive.DataID,
                    };
                    JWSchedulerDataObject.ReceivedNewAddresses.Add(territoryAddress);

                    // An apartment-type address with a blank apartment value keeps its NotHome
                    // status and gets no child apartment.
                    if (addressType == (int)TerritoryAddressTypes.Apartment &&
                        !string.IsNullOrWhiteSpace(apartment))
                    {
                        // This address is an apartment, so we won't mark it that the apartment status is not done, so this address isn't counted as not done, and set the status (apartment status) to done.
                        territoryAddress.Status = (int)TerritoryAddressStatusTypes.Completed;


                        // Add Apartment
                        TerritoryAddressApartment territoryAddressApartment = new TerritoryAddressApartment()
                        {
                            ID = JWSchedulerDataObject.TerritoryAddressesNextID(),
                            TerritoryID = territoryID,
                            TerritoryAddressID = territoryAddress.ID,
                            Status = (int)TerritoryAddressStatusTypes.NotHome,
                            PersonID = appDataToReceive.PersonID,
                            Number = apartment.Trim(),
                            Notes = notes.Trim(),
                            AppImportID = appDataToReceive.DataID,
                        };
                        // The apartment points at its parent through TerritoryAddressID and draws
                        // its own ID from the same next-ID method used for addresses.
                        JWSchedulerDataObject.ReceivedNewApartments.Add(territoryAddressApartment);
                    }

                    return JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID);
                }
                else
                {
                    // Reached when tID is missing, non-positive, unparseable or unknown.
                    return JWSchedulerDataObject.ProgramUI.Error + " - No Territory ID not found, or Territory not found.";
                }
            }
            catch (Exception ex)
            {
                // The error text carries the data ID and raw payload so the failing message can be
                // traced.
                return "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
        }
    }
}
