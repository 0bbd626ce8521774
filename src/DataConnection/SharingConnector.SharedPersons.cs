/*
 * Keeps the congregation's shared-person records in step with a Firestore subcollection "sP",
 * which sits under a document in "c1" keyed by the hashed congregation ID. Sending puts one
 * document per shared person into a single batch. Receiving clears the local SharedPersons list
 * and rebuilds it from a snapshot of that subcollection, taking the ID from each document ID.
 * Receiving reads _sharedPersonsCollectionReference, and here only the send method assigns it, so
 * a send has to run first. Failures are not thrown: they set SharingStatus and ErrorMessage.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Send Methods
        public async Task ProcessSendSharedPersons()
        {
            var congregationIDHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);
            // Stored in a field rather than a local, because ReceiveSharedPersonObjectsAsync
            // reuses this reference.
            _sharedPersonsCollectionReference = db.Collection("c1").Document(congregationIDHash).Collection("sP");
            try
            {

                SharingStatus = SharingStatusTypes.Syncing;
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;
                // Every write goes into one batch, so nothing reaches Firestore until CommitAsync
                // below, and a failed commit writes none of them.
                WriteBatch writeBatch = db.StartBatch();
                foreach (var sharedPerson in JWSchedulerDataObject.SharedPersons)
                {
                    DocumentReference sendSharedPerson = _sharedPersonsCollectionReference.Document(sharedPerson.ID.ToString());
                    dynamic data = new ExpandoObject();
                    var personObject = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == sharedPerson.ID);
                    // A person marked for remote deletion is written with plain Set, without merge
                    // options. This replaces the whole document with only rDD and an expiry time,
                    // dropping its data, email and name fields. The expiry is local now plus
                    // DATA_EXPIRY_DAYS_ADD_SHARED_PERSON days, converted to UTC.
                    if (sharedPerson.RemotelyDeleteData)
                    {
                        data.rDD = true;
                        data.expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_ADD_SHARED_PERSON).ToUniversalTime();
                        writeBatch.Set(sendSharedPerson, data);
                        continue;
                    }
                    // A shared person with no matching PersonsList entry has no first name to
                    // send, so nothing is written for it.
                    if (personObject == null)
                        continue;
                    else
                    {
                        var succeeded = false;
                        var result = "";
                        (succeeded, result) = CompressEncryptSharedData(JsonConvert.SerializeObject(sharedPerson, jsonSettings));
                        if (succeeded)
                        {
                            data.data = result;
                            // Email and first name are encrypted apart from the payload, with the
                            // configured key and IV, so they can be stored as their own fields.
                            data.email = StringCipher.EncryptSharedPersonFirstNameAndEmail(sharedPerson.Email, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_CODE, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_IV);
                            data.fN = StringCipher.EncryptSharedPersonFirstNameAndEmail(personObject.FirstName, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_CODE, JWSchedulerDataObject.Config.SHARED_PERSON_EMAIL_IV);
                            data.admin = sharedPerson.UserAccess.HasCongregationAdministrationAccess;
                            // fC is written only when true. Under MergeAll an absent field leaves
                            // the stored value unchanged, so a stored true is never cleared from
                            // here.
                            if (sharedPerson.FirstConnect)
                                data.fC = true;
                            // MergeAll keeps fields this method does not set, such as lC, pV and
                            // mV, which the receive method reads back.
                            writeBatch.Set(sendSharedPerson, data, SetOptions.MergeAll);
                        }
                        else
                        {
                            // The loop carries on with the remaining persons, and the batch is
                            // still committed.
                            SharingStatus = SharingStatusTypes.ConnectionError;
                            ErrorMessage = $"SendSharedPersons Error. {JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted}: {result}";
                        }
                    }
                }

                await writeBatch.CommitAsync();
                SharingStatus = SharingStatusTypes.Connected;
            }
            catch (Grpc.Core.RpcException ex)
            {
                // IsInternetError inspects the exception text to tell a lost connection apart from
                // other failures, and the status is set to match.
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

        #region Receive Methods
        /// <summary>
        /// Handles a change to the congregation document. The listener stops when the stored code
        /// differs from the local authentication key, when deleted is true, or when the stored
        /// version differs from PROGRAM_VERSION.
        /// </summary>
        private async Task ProcessCongregationChanged(DocumentSnapshot snapshot)
        {
            try
            {
                if (snapshot.Exists)
                {
                    // Each branch returns, so only the first of code, deleted and version that
                    // exists is checked. For example, a document with a matching code returns here
                    // without its deleted or version fields being looked at.
                    if (snapshot.ContainsField("code"))
                    {
                        if (snapshot.GetValue<string>("code") != JWSchedulerDataObject.Settings.AuthenticationKey)
                        {
                            await congregationListener.StopAsync();
                        }
                        return;
                    }
                    else if (snapshot.ContainsField("deleted"))
                    {
                        if (snapshot.GetValue<bool>("deleted"))
                        {
                            await congregationListener.StopAsync();
                        }
                        return;
                    }
                    else if (snapshot.ContainsField("version"))
                    {
                        if (snapshot.GetValue<string>("version") != ProgramConstants.PROGRAM_VERSION)
                        {
                            await congregationListener.StopAsync();
                        }
                        return;
                    }
                }
            }
            catch (Exception)
            { }
        }

        public async Task ReceiveSharedPersonObjectsAsync()
        {
            // A flag that stops overlapping runs from each clearing and refilling the list. Every
            // exit path below resets it.
            if (_isReceivingSharedPersons)
                return;
            _isReceivingSharedPersons = true;
            try
            {
                // Dispatcher.Invoke runs the clear synchronously on the UI thread. Because the
                // clear happens before the fetch, a failed fetch leaves the list empty.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    JWSchedulerDataObject.SharedPersons.Clear();
                });

                QuerySnapshot snapshot = await _sharedPersonsCollectionReference.GetSnapshotAsync();
                foreach (DocumentSnapshot documentSnapshot in snapshot.Documents)
                {
                    // Each document has its own try, so one that cannot be read only sets
                    // ErrorMessage and the rest still load.
                    try
                    {
                        // Documents with a non-blank data field hold a full encrypted record. The
                        // others, such as those written by the remote-delete branch with only rDD
                        // and expiryDate, become placeholders below.
                        if (documentSnapshot.ContainsField("data") && !(String.IsNullOrWhiteSpace(documentSnapshot.GetValue<string>("data"))))
                        {
                            var succeeded = false;
                            var decryptedData = "";
                            (succeeded, decryptedData) = DecryptDecompressSharedData(documentSnapshot.GetValue<string>("data"));
                            if (succeeded)
                            {
                                var sharedPerson = JsonConvert.DeserializeObject<SharedPerson>(decryptedData);
                                if (sharedPerson == null)
                                {
                                    continue;
                                }
                                // The document ID is the person's ID as a string. A non-numeric ID
                                // fails TryParse and gives 0.
                                int.TryParse(documentSnapshot.Id, out int sharedPersonID);
                                sharedPerson.ID = sharedPersonID;
                                // The display name comes from the local persons list by ID, not
                                // from the payload.
                                sharedPerson.FullNameReverse = JWSchedulerDataObject.GetFullNameReverse(sharedPerson.ID);

                                // rDD can only set the flag to true. A false or missing field
                                // keeps whatever value was deserialized.
                                if (documentSnapshot.ContainsField("rDD") && (documentSnapshot.GetValue<bool>("rDD") == true))
                                {
                                    sharedPerson.RemotelyDeleteData = true;
                                }

                                // These optional fields override the deserialized values only when
                                // present. The send method never writes them.
                                if (documentSnapshot.ContainsField("lC"))
                                    sharedPerson.LastConnected = documentSnapshot.GetValue<DateTime>("lC");
                                if (documentSnapshot.ContainsField("pV"))
                                    sharedPerson.ProgramVersion = documentSnapshot.GetValue<string>("pV");
                                if (documentSnapshot.ContainsField("mV"))
                                    sharedPerson.MinorVersion = documentSnapshot.GetValue<string>("mV");
                                if (documentSnapshot.ContainsField("fC"))
                                    sharedPerson.FirstConnect = documentSnapshot.GetValue<bool>("fC");

                                // When the record belongs to this installation's own shared
                                // person, its access rights are applied locally.
                                if (sharedPerson.ID == JWSchedulerDataObject.Settings.SharedPersonID)
                                {
                                    JWSchedulerDataObject.UpdateUserAccess(sharedPerson.UserAccess);
                                }
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    JWSchedulerDataObject.AddSharedPerson(sharedPerson, fromSharing: true);
                                });                               
                            }
                            else
                            {
                                ErrorMessage = $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted}: {decryptedData}";
                            }
                        }
                        else
                        {
                            // The placeholder carries only ID, name and the remote-delete flag, so
                            // the person still appears in the list without the data field.
                            var sharedPerson = new SharedPerson();

                            int.TryParse(documentSnapshot.Id, out int sharedPersonID);
                            sharedPerson.ID = sharedPersonID;
                            sharedPerson.FullNameReverse = JWSchedulerDataObject.GetFullNameReverse(sharedPerson.ID);

                            if (documentSnapshot.ContainsField("rDD") && (documentSnapshot.GetValue<bool>("rDD") == true))
                            {
                                sharedPerson.RemotelyDeleteData = true;
                            }

                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                JWSchedulerDataObject.AddSharedPerson(sharedPerson, fromSharing: true);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = $"ReceiveSharedPersonObjectsAsync() {ex.ToString()}";
                    }
                }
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
                // Errors outside the per-document loop, other than RPC errors, are shown through
                // ShowExceptionMessage, and SharingStatus is left as it was.
                ShowExceptionMessage(ex);
                _isReceivingSharedPersons = false;
            }
        }
        #endregion

        /// <summary>
        /// Deletes one shared person's document by ID, using the same path as the send method, and
        /// uses the same status and error reporting.
        /// </summary>
        public async Task RemoveSharedPerson(SharedPerson sharedPerson)
        {
            try
            {
                var congregationIDHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;
                SharingStatus = SharingStatusTypes.Syncing;
                // The path is built directly here, so this method does not depend on
                // _sharedPersonsCollectionReference having been set.
                await db.Collection("c1").Document(congregationIDHash).Collection("sP").Document(sharedPerson.ID.ToString()).DeleteAsync();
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

    }
}
