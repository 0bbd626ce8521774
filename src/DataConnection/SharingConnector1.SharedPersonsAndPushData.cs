/*
 * Syncs the congregation's shared-person records and pushed data sets with Firestore, under a
 * per-congregation document in collection "c" keyed by a hash of the congregation ID. Outgoing
 * shared persons are serialized to JSON, compressed, encrypted and written in one batch. Incoming
 * documents are decrypted back into SharedPerson objects and added to the app's list on the UI
 * dispatcher. A snapshot handler stops the congregation listener when the server's code, deleted
 * flag or version no longer fits this program. Each public operation sets SharingStatus to
 * Syncing, then to Connected, or to InternetError or ConnectionError with an ErrorMessage.
 */
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Used to connect shared persons together
    /// When sharing person object is created, the connector will try to connect to sharing
    /// </summary>
    public partial class SharingConnector1 : ObservableObject
    {
        #region Public Methods

        // Send Shared Persons Only
        #region Send Shared Persons Only

        /// <summary>
        /// For Congregation Shared Persons. 
        /// Finds and Sends Shared Persons that are marked "(NeedSendData == true)"
        /// </summary>
        public async Task ProcessSendSharedPersons()
        {
            // The sP subcollection path is rebuilt on every call from the current congregation ID
            // and stored in _sharedPersonsCollectionReference. ReceiveSharedPersonObjectsAsync
            // reads that same field.
            string congregationHashID = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);
            _sharedPersonsCollectionReference = db.Collection("c").Document(congregationHashID).Collection("sP");
            
            try
            {
                SharingStatus = SharingStatusTypes.Syncing;
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;

                // All documents go into one batch, so nothing reaches the server until
                // CommitAsync. The commit then applies every set together or fails as a whole.
                WriteBatch writeBatch = db.StartBatch();

                // Persons with no matching entry in PersonsList are skipped, because the first
                // name comes from that Person. Those flagged for remote deletion are still
                // written.
                foreach (SharedPerson sharedPerson in JWSchedulerDataObject.SharedPersons)
                {
                    DocumentReference ownerDocumentReference = _sharedPersonsCollectionReference.Document(sharedPerson.ID.ToString());
                    // ExpandoObject lets fields be added per case, so the document holds only the
                    // properties set below. A deletion gets rDD and expiryDate; other persons get
                    // data, email, fN, admin and possibly fC.
                    dynamic updateObject = new ExpandoObject();

                    Person person = JWSchedulerDataObject.PersonsList
                        .FirstOrDefault(x => x.PersonID == sharedPerson.ID);

                    // This flag is checked before the null-person test, so a shared person whose
                    // Person no longer exists can still be marked for remote deletion.
                    if (sharedPerson.RemotelyDeleteData)
                    {
                        //add it to the update

                        updateObject.rDD = true;
                        updateObject.expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ADD_SHARED_PERSON).ToUniversalTime();
                        // Set without merge options replaces the whole document, so any stored
                        // data, email and name are dropped and only rDD and expiryDate remain.
                        writeBatch.Set(ownerDocumentReference, updateObject);
                        continue;
                    }

                    if (person == null)
                    {
                        continue;
                    }

                    // The whole SharedPerson is serialized with jsonSettings, then compressed and
                    // encrypted. On failure, the second tuple item goes into the error message.
                    bool isSuccess = false;
                    string encryptedData = "";

                    (isSuccess, encryptedData) = CompressEncryptSharedData(JsonConvert.SerializeObject(sharedPerson, jsonSettings));


                    // These fields are merged into the existing document with SetOptions.MergeAll.
                    // Server-side fields not set here, such as lC, pV and mV, which the receive
                    // path reads, are kept.
                    if (isSuccess)
                    {
                        updateObject.data = encryptedData;
                        // Email and first name are encrypted on their own with the configured
                        // email code and IV, separately from the compressed data blob.
                        updateObject.email = StringCipher.EncryptSharedPersonFirstNameAndEmail(sharedPerson.Email, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_CODE, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_IV);
                        updateObject.fN = StringCipher.EncryptSharedPersonFirstNameAndEmail(person.FirstName, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_CODE, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_IV);
                        updateObject.admin = sharedPerson.UserAccess.HasCongregationAdministrationAccess;

                        // fC is only ever written as true. When FirstConnect is false the field is
                        // not sent, and the merge leaves any existing server value in place.
                        if (sharedPerson.FirstConnect)
                        {
                            updateObject.fC = true;
                        }

                        //add it to the update
                        writeBatch.Set(ownerDocumentReference, updateObject, SetOptions.MergeAll);
                    }
                    else
                    {
                        // An encryption failure skips only this person. The loop continues and the
                        // batch is still committed.
                        SharingStatus = SharingStatusTypes.ConnectionError;
                        ErrorMessage = "SendSharedPersons Error. " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + encryptedData;
                    }
                }

                //write all the updates and sets
                await writeBatch.CommitAsync();
                SharingStatus = SharingStatusTypes.Connected;
            }
            catch (Grpc.Core.RpcException ex)
            {
                // The exception text decides between InternetError and ConnectionError. Both catch
                // blocks classify the same way and differ only in the message prefix.
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "SendSharedPersons Rpc Error: " + ex.ToString();
            }
            catch (Exception ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "SendSharedPersons General Error: " + ex.ToString();
            }
        }
        #endregion

        // Receive Persons
        #region Receive Persons

        /// <summary>
        /// For Congregation Shared Persons. 
        /// Receives Shared Persons
        /// </summary>
        public async Task ReceiveSharedPersonObjectsAsync()
        {
            // The flag stops overlapping calls from running together. A second call made while one
            // is in progress returns at once and does not wait for the first.
            if (_isReceivingSharedPersons)
            {
                return;
            }

            _isReceivingSharedPersons = true;


            try
            {
                // Dispatcher.Invoke runs synchronously on the UI thread, so the list is empty
                // before the server read starts. If the read then fails, the list stays empty.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    JWSchedulerDataObject.SharedPersons.Clear();
                });

                QuerySnapshot snapshot = await _sharedPersonsCollectionReference.GetSnapshotAsync();

                foreach (DocumentSnapshot document in snapshot.Documents)
                {
                    // Each document has its own try, so one bad document only records ErrorMessage
                    // and the loop moves on. A later failure overwrites an earlier message.
                    try
                    {
                        // Documents with a non-blank data field are decrypted into a full
                        // SharedPerson. Others, such as those written by the remote-deletion
                        // branch of ProcessSendSharedPersons, which hold only rDD and expiryDate,
                        // take the else branch.
                        if (document.ContainsField("data") && !string.IsNullOrWhiteSpace(document.GetValue<string>("data")))
                        {
                            bool isSuccess;
                            string unencryptedData;

                            (isSuccess, unencryptedData) = DecryptDecompressSharedData(document.GetValue<string>("data"));

                            if (isSuccess)
                            {
                                var sharedPerson = JsonConvert.DeserializeObject<SharedPerson>(unencryptedData);

                                // DeserializeObject yields null for the JSON text null. Such
                                // documents are skipped without any error message.
                                if (sharedPerson == null)
                                {
                                    continue;
                                }

                                // The document ID is the shared person ID as text, and it
                                // overwrites whatever ID was serialized. If parsing fails, for
                                // example with an ID of "abc", sharedPersonID is 0 and the person
                                // gets ID 0.
                                Int32.TryParse(document.Id, out int sharedPersonID);
                                sharedPerson.ID = sharedPersonID;
                                sharedPerson.FullNameReverse = JWSchedulerDataObject.GetFullNameReverse(sharedPerson.ID);

                                // Server fields override values from the encrypted blob. rDD can
                                // only turn RemotelyDeleteData on, never off. lC, pV, mV and fC
                                // are copied only when present.
                                if (document.ContainsField("rDD") && document.GetValue<bool>("rDD"))
                                {
                                    sharedPerson.RemotelyDeleteData = true;
                                }

                                if (document.ContainsField("lC"))
                                {
                                    sharedPerson.LastConnected = document.GetValue<DateTime>("lC");
                                }

                                if (document.ContainsField("pV"))
                                {
                                    sharedPerson.ProgramVersion = document.GetValue<string>("pV");
                                }

                                if (document.ContainsField("mV"))
                                {
                                    sharedPerson.MinorVersion = document.GetValue<string>("mV");
                                }

                                if (document.ContainsField("fC"))
                                {
                                    sharedPerson.FirstConnect = document.GetValue<bool>("fC");
                                }

                                // When the document belongs to this installation's own shared
                                // person, its access rights are applied to the current user.
                                if (sharedPerson.ID == JWSchedulerDataObject.Settings.SharedPersonID)
                                {
                                    JWSchedulerDataObject.UpdateUserAccess(sharedPerson.UserAccess);
                                }
                                
                                // The person is added on the UI thread, like the clear above.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    JWSchedulerDataObject.AddSharedPerson(sharedPerson, true);
                                });
                            }
                            else
                            {
                                // A decryption failure leaves this person out of the list, and the
                                // second tuple item is shown in the message.
                                ErrorMessage = JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + ": " + unencryptedData;
                            }
                        }
                        else
                        {
                            // This placeholder carries only the ID, the reversed full name and the
                            // remote-delete flag, so a person without data still appears in the
                            // list.
                            SharedPerson sharedPerson = new SharedPerson();

                            Int32.TryParse(document.Id, out int sharedPersonID);
                            sharedPerson.ID = sharedPersonID;
                            sharedPerson.FullNameReverse = JWSchedulerDataObject.GetFullNameReverse(sharedPerson.ID);

                            if (document.ContainsField("rDD") && document.GetValue<bool>("rDD"))
                            {
                                sharedPerson.RemotelyDeleteData = true;
                            }

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                JWSchedulerDataObject.AddSharedPerson(sharedPerson, true);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = "ReceiveSharedPersonObjectsAsync() " + ex.ToString();
                    }
                }

                // The flag is cleared here on success and in each catch below, so a failed read
                // does not leave the guard set.
                _isReceivingSharedPersons = false;
            }
            catch (Grpc.Core.RpcException ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "SendCongregation Rpc Error: " + ex.ToString();
                _isReceivingSharedPersons = false;
            }
            catch (Exception ex)
            {
                // Non-RPC failures are shown through ShowExceptionMessage instead of changing
                // SharingStatus.
                ShowExceptionMessage(ex);
                _isReceivingSharedPersons = false;
            }
        }

        /// <summary>
        /// Handles a congregation document snapshot by testing the fields in the order code,
        /// deleted, version. Only the first field present decides whether congregationListener is
        /// stopped, and the method returns without checking the rest. For example, a snapshot
        /// holding a matching code and deleted true returns after the code test, and the listener
        /// keeps running.
        /// </summary>
        private async Task ProcessCongregationChanged(DocumentSnapshot snapshot)
        {
            try
            {
                if (snapshot.Exists)
                {
                    // A code that differs from the stored AuthenticationKey stops the listener.
                    if (snapshot.ContainsField("code"))
                    {
                        //check the code
                        if (snapshot.GetValue<string>("code") != JWSchedulerDataObject.Settings.AuthenticationKey)
                        {
                            await congregationListener.StopAsync();
                        }

                        return;
                    }

                    if (snapshot.ContainsField("deleted"))
                    {
                        if (snapshot.GetValue<bool>("deleted"))
                        {
                            await congregationListener.StopAsync();
                        }

                        return;
                    }

                    if (snapshot.ContainsField("version"))
                    {
                        // Any version string other than PROGRAM_VERSION, older or newer, stops the
                        // listener.
                        if (snapshot.GetValue<string>("version") != ProgramConstants.PROGRAM_VERSION)
                        {
                            await congregationListener.StopAsync();
                        }

                        return;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        // Remove
        #region Remove
        public async Task RemoveSharedPerson(SharedPerson sharedPerson)
        {
            try
            {
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;
                SharingStatus = SharingStatusTypes.Syncing;

                // This builds the same path ProcessSendSharedPersons uses, but rebuilds it here,
                // so removal does not depend on _sharedPersonsCollectionReference having been set.
                DocumentReference ownerDocumentReference = db.Collection("c")
                    .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Collection("sP").Document(sharedPerson.ID.ToString());

                // Deletes the whole server document for this person. The local SharedPersons list
                // is not changed here.
                await ownerDocumentReference.DeleteAsync();
                SharingStatus = SharingStatusTypes.Connected;
            }
            catch (Grpc.Core.RpcException ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "RemoveSharedPerson Rpc Error: " + ex.ToString();
            }
            catch (Exception ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "RemoveSharedPerson General Error: " + ex.ToString();
            }
        }
        #endregion

        #endregion

        #region New Data Exchange Push / Update System
        #region Process Push

        /// <summary>
        /// Uploads one data set. dataDocument names its document under
        /// _sharedDataCollectionReference, localDataDictionary supplies its contents,
        /// timestampObject is merged into the server timestamps document, and sharingLogs describe
        /// the change. The logs are encrypted first, so a failure there writes nothing.
        /// </summary>
        public async Task ProcessPushData(string dataLogName, string dataDocument, Dictionary<string, object> localDataDictionary, 
            dynamic timestampObject, List<SharingLog> sharingLogs)
        {
            // The secondary progress text shows dataLogName during the push and is cleared at the
            // end of the try. After an exception it keeps showing the name.
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = dataLogName;

            try
            {
                // With no database connection, the method only sets and clears the progress text
                // and leaves SharingStatus unchanged.
                if (db != null)
                {
                    SharingStatus = SharingStatusTypes.Syncing;
                    bool isSuccess = false;
                    string sharingLogsCompressedEncrypted = "";

                    (isSuccess, sharingLogsCompressedEncrypted) = CompressEncryptSharedData(JsonConvert.SerializeObject(sharingLogs, jsonSettings));
                    
                    if (isSuccess)
                    {
                        // The delete, the new data and the timestamps share one batch, so the data
                        // document and its timestamp change together. Deleting and then setting
                        // the same document inside the batch leaves only the new data field.
                        WriteBatch batch = db.StartBatch();

                        //Delete the old data
                        batch.Delete(_sharedDataCollectionReference.Document(dataDocument));

                        #region Create Data Update And Data Log File

                        // Only the dictionary values are serialized, as a list, so the keys are
                        // not sent. An empty dictionary still writes a data field holding an
                        // encrypted empty list.
                        isSuccess = false;
                        string data = "";

                        (isSuccess, data) = CompressEncryptSharedData(JsonConvert.SerializeObject(localDataDictionary.Values.ToList(), jsonSettings));

                        #endregion

                        if (isSuccess)
                        {
                            batch.Set(_sharedDataCollectionReference.Document(dataDocument), new { data });

                            #region Update Server Timestamps

                            // Merging keeps any timestamps of other data sets already stored in
                            // this document.
                            batch.Set(_serverDataTimestampsDocumentReference, timestampObject, SetOptions.MergeAll);

                            await batch.CommitAsync();

                            //Writes all Sharing Logs to a my computer file, not server
                            JWSchedulerDataObject.FileWriter.WriteCongregationSharingLogsMyComputer(sharingLogs);

                            // The sharing log upload runs after the commit and outside the batch.
                            // If it fails, the error is only written to the error log, and the
                            // push still ends as Connected.
                            try
                            {
                                // ArrayUnion appends the encrypted log string to the logs array,
                                // and an identical string already present is not added twice.
                                // lastUpdated is set DATA_EXPIRY_DAYS_SHARING_LOG days ahead, in
                                // UTC.
                                await _sharingLogsDocumentReference.SetAsync(new { logs = FieldValue.ArrayUnion(sharingLogsCompressedEncrypted), lastUpdated = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARING_LOG).ToUniversalTime() },
                                    SetOptions.MergeAll);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.WriteErrorLog("SharingConnector1 => Send Push Log File Error: " + ex.ToString());
                            }
                            #endregion

                            SharingStatus = SharingStatusTypes.Connected;
                        }
                        else
                        {
                            SharingStatus = SharingStatusTypes.ConnectionError;
                            ErrorMessage = "PushSharedData Error. " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharingLogsCompressedEncrypted;
                        }
                    }
                    else
                    {
                        // Reached when the sharing logs themselves could not be encrypted, before
                        // anything has been written to the server.
                        SharingStatus = SharingStatusTypes.ConnectionError;
                        ErrorMessage = "PushSharedData Error. " + JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + sharingLogsCompressedEncrypted;
                    }
                }

                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
            }
            catch (Grpc.Core.RpcException ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "PushSharedData Rpc Error: " + ex.ToString();
            }
            catch (Exception ex)
            {
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }

                ErrorMessage = "PushSharedData General Error: " + ex.ToString();
            }
        }
        #endregion
        #endregion
    }
}
