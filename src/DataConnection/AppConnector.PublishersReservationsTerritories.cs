/*
 * Publishes the congregation's publishers, public witnessing reservations and territories to
 * Firestore under c/{congregation ID hash}, and deletes the publishers and reservations documents
 * on request. Every public method first sets AppStatus to Connecting, then on success sets it to
 * Connected and clears ErrorMessage, or on failure sets it to Error with a message naming the
 * method. Exceptions are caught and never rethrown, so callers learn the outcome only from
 * AppStatus and ErrorMessage. Update methods queue their writes in one WriteBatch and commit once.
 * The territory updates also queue UpdateCongregationExpiryDate in that batch, so the data and the
 * congregation expiry refresh commit together or not at all.
 */
using CsvHelper;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector : ObservableObject
    {
        // Publishers

        public async Task UpdatePublishersObject()
        {
            try
            {
                // Status is set before the db check, so even the no-connection path briefly passes
                // through Connecting before ending in Error.
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.Publishers;

                if (db != null)
                {
                    WriteBatch batch = db.StartBatch();
                    // The target is c/{hash}/pbO/data, the same document RemovePublishersObject
                    // deletes.
                    DocumentReference documentReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pbO").Document("data");
                    // The payload has two top-level fields: "data", holding the built publishers
                    // object, and "timestamp", in Unix milliseconds (UTC).
                    dynamic data = new ExpandoObject();
                    data.data = AppObjectCreator.CreatePublishersObject(JWSchedulerDataObject);
                    data.timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    // Set without SetOptions replaces the whole document, so fields from an
                    // earlier upload do not survive.
                    batch.Set(documentReference, data);
                    await batch.CommitAsync();

                    AppStatus = AppStatus.Connected;
                    // The chained assignment clears both status texts at once.
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdatePublishersObject() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                // Swallowing the exception here means an awaiting caller sees a completed Task
                // even when the commit failed.
                ErrorMessage = "AppConnector - UpdatePublishersObject()" + Environment.NewLine + ex.ToString();
            }
        }

        public async Task RemovePublishersObject()
        {
            try
            {
                AppStatus = AppStatus.Connecting;

                // The path matches UpdatePublishersObject, so this deletes exactly what that
                // method writes.
                DocumentReference documentReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pbO").Document("data");
                await documentReference.DeleteAsync();

                // Only the text fields set by the update methods are left untouched here; this
                // method never sets them.
                AppStatus = AppStatus.Connected;
                ErrorMessage = "";
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                ErrorMessage = "AppConnector - RemovePublishersObject()" + Environment.NewLine + ex.ToString();
            }
        }

        // Public Witnessing Reservations

        public async Task UpdatePublicWitnessingReservations()
        {
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.PublicWitnessingReservations;

                if (db != null)
                {
                    WriteBatch batch = db.StartBatch();
                    // Reservations live in c/{hash}/pWO/data and are rebuilt in full on each call.
                    DocumentReference documentReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pWO").Document("data");
                    // The nesting is shift ID, then date as yyyy-MM-dd, then position, then
                    // "personID|encryptedName|HH:mm:ss". For example, shift 3 at position 1 by
                    // person 17 at 09:00 gives ["3"][day]["1"] = "17|<cipher>|09:00:00".
                    Dictionary<string, Dictionary<string, Dictionary<string, string>>> reservationDictionary = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

                    // Reservations whose date and time fall six days or more before now are left
                    // out. If now is noon on some day, a reservation at 13:00 six days earlier is
                    // kept, while one at 11:00 that day is dropped.
                    var reservationsList = JWSchedulerDataObject.PublicWitnessingReservationsList.Where(x => x.Date > DateTime.Now.AddDays(-6));
                    if (reservationsList.Count() > 0)
                    {
                        foreach (PublicWitnessingReservation reservation in reservationsList)
                        {
                            // The display name is the only part that gets encrypted below; the
                            // person ID is sent as-is.
                            string name = JWSchedulerDataObject.GetPersonName(reservation.PersonID, NameFormats.DisplayName);

                            // The inner dictionaries are created on demand, so each shift and date
                            // key exists only when at least one reservation uses it.
                            if (!reservationDictionary.ContainsKey(reservation.ShiftID.ToString()))
                                reservationDictionary[reservation.ShiftID.ToString()] = new Dictionary<string, Dictionary<string, string>>();
                            if (!reservationDictionary[reservation.ShiftID.ToString()].ContainsKey(reservation.Date.ToString("yyyy-MM-dd")))
                                reservationDictionary[reservation.ShiftID.ToString()][reservation.Date.ToString("yyyy-MM-dd")] = new Dictionary<string, string>();

                            // The congregation data key encrypts the name before it is uploaded.
                            string encryptedName = StringCipher.EncryptAppDataLight(name, JWSchedulerDataObject.AppCongregationDataKey);
                            string appReservationDate = (reservation.PersonID + "|" + encryptedName + "|" + reservation.Date.ToString("HH:mm:ss")).ToString();

                            // If two reservations share a shift, date and position, the one later
                            // in the list overwrites the earlier.
                            if (reservationDictionary[reservation.ShiftID.ToString()][reservation.Date.ToString("yyyy-MM-dd")].ContainsKey(reservation.Position.ToString()))
                                reservationDictionary[reservation.ShiftID.ToString()][reservation.Date.ToString("yyyy-MM-dd")][reservation.Position.ToString()] = appReservationDate;
                            else
                                reservationDictionary[reservation.ShiftID.ToString()][reservation.Date.ToString("yyyy-MM-dd")].Add(reservation.Position.ToString(), appReservationDate);
                        }
                    }

                    // The ExpandoObject is used through IDictionary so that each shift ID becomes
                    // its own top-level document field.
                    IDictionary<string, object> data = new ExpandoObject();
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> item in reservationDictionary)
                    {
                        data.Add(item.Key, item.Value);
                    }

                    // With no recent reservations, the document holds only this timestamp. Because
                    // the Set below replaces the whole document, that clears every previously
                    // uploaded reservation.
                    data.Add("timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

                    batch.Set(documentReference, data);
                    await batch.CommitAsync();

                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdatePublicWitnessingReservations() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "AppConnector - UpdatePublicWitnessingReservations()" + Environment.NewLine + ex.ToString();
            }
        }

        public async Task RemovePublicWitnessingReservations()
        {
            try
            {
                AppStatus = AppStatus.Connecting;

                DocumentReference documentReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pWO").Document("data");
                // This removes the whole pWO/data document, not just individual shifts.
                await documentReference.DeleteAsync();

                AppStatus = AppStatus.Connected;
                ErrorMessage = "";
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                ErrorMessage = "AppConnector - RemovePublicWitnessingReservations()" + Environment.NewLine + ex.ToString();
            }
        }

        // Territories

        public async Task UpdateTerritoriesObject(IDictionary<string, object> territoriesObject)
        {
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.Territories;

                if (db != null)
                {
                    WriteBatch batch = db.StartBatch();
                    // The tO collection holds both the "data" document written here and the
                    // per-territory documents, keyed by territory ID, written by
                    // UpdateTerritoryAddressObjects.
                    CollectionReference collectionReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("tO");
                    // The caller's object is written as given and replaces the whole document; no
                    // timestamp is added here.
                    batch.Set(collectionReference.Document("data"), territoriesObject);

                    // Update expiry date
                    UpdateCongregationExpiryDate(batch);

                    await batch.CommitAsync();

                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdateTerritoriesObject() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "AppConnector - UpdateTerritoryObjects()" + Environment.NewLine + ex.ToString();
            }
        }

        public async Task UpdateTerritoryAddressObjects(List<int> territoryIDsToUpdate)
        {
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.TerritoryAddresses;

                if (db != null)
                {
                    WriteBatch batch = db.StartBatch();
                    CollectionReference collectionReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("tO");

                    // Each ID produces at most one queued write per pass, either a delete or a
                    // set; an ID whose address object comes back null gets no write.
                    foreach (int territoryID in territoryIDsToUpdate)
                    {
                        Territory territory = JWSchedulerDataObject.Territories.FirstOrDefault(x => x.ID == territoryID);
                        if (territory != null)
                        {
                            DateTime? dateAssigned = JWSchedulerDataObject.GetTerritoryDateAssigned(territoryID, true);
                            // A territory is taken down when it is deleted, or when it has no
                            // assignment date and does not allow self-assign. So an assigned but
                            // deleted territory is removed, while an unassigned one that allows
                            // self-assign is still published.
                            if ((dateAssigned == null && !territory.AllowSelfAssign) || territory.Deleted)
                            {
                                // Remove territory address from cloud, it's not assigned or released, deleted, or self-assign not allowed.
                                batch.Delete(collectionReference.Document(territoryID.ToString()));
                            }
                            else
                            {
                                IDictionary<string, object> territoryAddressesObject = AppObjectCreator.CreateTerritoryAddressesObject(JWSchedulerDataObject, territoryID);
                                // A null result queues no write, so any copy already in the cloud
                                // is left unchanged.
                                if (territoryAddressesObject != null)
                                {
                                    // "t" is the upload time in Unix milliseconds.
                                    territoryAddressesObject.Add("t", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                                    // The address document gets its own expiry from
                                    // DATA_EXPIRY_DAYS_APP_TERRITORY_ADDRESS, separate from the
                                    // congregation expiry. ToUniversalTime is needed because the
                                    // Firestore client accepts only UTC DateTime values.
                                    territoryAddressesObject.Add("expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_APP_TERRITORY_ADDRESS).ToUniversalTime());
                                    batch.Set(collectionReference.Document(territoryID.ToString()), territoryAddressesObject);
                                }
                            }
                        }
                        else
                        {
                            // An ID with no local territory has its cloud document deleted, so
                            // removed territories do not linger.
                            batch.Delete(collectionReference.Document(territoryID.ToString()));
                        }
                    }

                    // Update expiry date
                    UpdateCongregationExpiryDate(batch);

                    // A single commit applies every queued delete, set and the expiry merge
                    // atomically.
                    await batch.CommitAsync();

                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdateTerritoryAddressObjects() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                // The message includes the full exception text, stack trace included, after a line
                // break.
                ErrorMessage = "AppConnector - UpdateTerritoryAddressObjects()" + Environment.NewLine + ex.ToString();
            }
        }

        // Others
        private void UpdateCongregationExpiryDate(WriteBatch batch)
        {
            // This targets the congregation root document, the parent of the pbO, pWO and tO
            // collections.
            DocumentReference documentReference = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID));
            Dictionary<string, object> congregationDocument = new Dictionary<string, object>
            {
                { "expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() }
            };
            // MergeAll updates only expiryDate and keeps the document's other fields, creating the
            // document if it is missing. Nothing is sent until the caller commits the batch.
            batch.Set(documentReference, congregationDocument, SetOptions.MergeAll);
        }
    }
}
