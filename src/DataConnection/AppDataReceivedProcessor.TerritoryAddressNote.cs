/*
 * Turns one received app item into a copy of a stored territory address or apartment carrying the
 * publisher's note, and adds that copy to the data object's received-notes lists. The item's
 * DataID must hold three pipe-separated IDs, for territory, address and apartment. A positive
 * apartment ID selects the apartment path; otherwise the address path is used. The method returns
 * the territory's code and name on success, or an error text. Exceptions are caught and reported
 * with the raw DataID and Data rather than thrown.
 */
using JW_Scheduler.Models;
using System;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppDataReceivedProcessor
    {
        public static string CreateReceivedTerritoryAddressNote(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceive appDataToReceive)
        {
            string returnMessage;
            try
            {
                // A DataID such as "4|17|0" splits into three parts; any other count falls through
                // to the format error.
                string[] appImportIDs = appDataToReceive.DataID.Split('|');
                if (appImportIDs.Length == 3)
                {
                    string territoryIDString = appImportIDs[0];
                    string territoryAddressIDString = appImportIDs[1];
                    string territoryAddressApartmentIDString = appImportIDs[2];
                    string note = appDataToReceive.Data.Trim();
                    int territoryID;
                    int territoryAddressApartmentID;
                    int territoryAddressID;
                    // The TryParse results are ignored, so a part that fails to parse leaves its
                    // ID at 0. A non-numeric apartment part therefore routes to the address path,
                    // and a 0 territory or address ID matches only records stored with ID 0.
                    int.TryParse(territoryIDString, out territoryID);
                    int.TryParse(territoryAddressIDString, out territoryAddressID);
                    int.TryParse(territoryAddressApartmentIDString, out territoryAddressApartmentID);
                    if (territoryAddressApartmentID > 0)
                    {
                        var territoryAddressApartment = JWSchedulerDataObject.TerritoryAddressApartments.FirstOrDefault(x => x.TerritoryID == territoryID && x.ID == territoryAddressApartmentID);
                        if (territoryAddressApartment != null)
                        {
                            // The stored apartment is left unchanged: the note and the full DataID
                            // go on this copy, which is what gets queued.
                            var apt = new TerritoryAddressApartment(territoryAddressApartment);
                            apt.NotesFromPublisher = note;
                            apt.AppImportID = appDataToReceive.DataID;
                            JWSchedulerDataObject.ReceivedTerritoryAddressApartmentNotes.Add(apt);
                            returnMessage = JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID, null);
                        }
                        else
                        {
                            returnMessage = JWSchedulerDataObject.ProgramUI.Error + " - No Territory Address ID not found, or Territory Address not found.";
                        }
                    }
                    else
                    {
                        var territoryAddress = JWSchedulerDataObject.TerritoryAddressesList.FirstOrDefault(x => x.TerritoryID == territoryID && x.ID == territoryAddressID);
                        if (territoryAddress != null)
                        {
                            // As with apartments, the stored address is left unchanged and only
                            // the copy carries the note and import ID.
                            var adt = new TerritoryAddress(territoryAddress);
                            adt.NotesFromPublisher = note;
                            adt.AppImportID = appDataToReceive.DataID;
                            JWSchedulerDataObject.ReceivedTerritoryAddressNotes.Add(adt);
                            returnMessage = JWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID, null);
                        }
                        else
                        {
                            returnMessage = JWSchedulerDataObject.ProgramUI.Error + " - No Territory Address ID not found, or Territory Address not found.";
                        }
                    }
                }
                else
                {
                    returnMessage = JWSchedulerDataObject.ProgramUI.Error + " - No Territory Address ID incorrect format.";
                }
            }
            catch (Exception ex)
            {
                // This catches failures such as a null Data at Trim, and returns the raw inputs
                // with the exception text.
                returnMessage = "ERROR - Data ID: " + appDataToReceive.DataID + " Data: " + appDataToReceive.Data + Environment.NewLine + ex.ToString();
            }
            return returnMessage;
        }
    }
}
