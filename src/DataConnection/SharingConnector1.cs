/*
 * Connects the program to a Firestore-backed sharing service for one congregation and keeps local
 * data in step with it. Connect posts the congregation ID and verification code to the region's
 * cloud function and maps the returned result string to a SharingStatusTypes value. When that
 * result is AUTHENTICATED and the clock is close enough to the server's, Connect signs in to
 * Firebase with the returned custom token and builds document references under the hashed
 * congregation ID. The listener and sync methods rely on those references, so Connect has to reach
 * Connected before any of them is called. SharingStatus and ErrorMessage are shared by every
 * method: failures write them, and the UI-facing flags are derived from SharingStatus.
 * SyncAllSharedData compares local and server timestamps for each SharedDataTypes value, collects
 * log entries and timestamp updates, and then merges them back to the server.
 */
using Firebase.Auth;
using Flurl.Http;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.Converters;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector1 : ObservableObject
    {

        /// <summary>
        /// Firestore client that Connect builds from the custom token. It stays null when sign-in
        /// or client creation fails, and Connect then keeps the error status that was already set.
        /// </summary>
        private FirestoreDb db;
        /// <summary>
        /// Signed-in Firebase session. The call-credentials interceptor replaces it with a
        /// refreshed session when it expires, so later gRPC calls get a current ID token without
        /// reconnecting.
        /// </summary>
        private FirebaseAuthLink firebaseAuth;

        /// <summary>
        /// Set by CreateFirestoreCongregationListener and kept apart from firestoreChangeListeners,
        /// so StopFirestoreChangeListeners does not stop it.
        /// </summary>
        private FirestoreChangeListener congregationListener;
        /// <summary>
        /// Replaced with a new list each time CreateFirestoreChangeListeners runs.
        /// StopFirestoreChangeListeners only stops the listeners held in the current list.
        /// </summary>
        private List<FirestoreChangeListener> firestoreChangeListeners = new List<FirestoreChangeListener>();

        private readonly Dictionary<string, DocumentReference> documentReferences = new Dictionary<string, DocumentReference>();
        private string _congregationID = "";
        /// <summary>
        /// Custom token returned by the cloud function. It is only stored when the response carries
        /// a non-blank token.
        /// </summary>
        private string _responseToken = "";
        private bool _isReceivingSharedPersons;
        private readonly bool _showDebug = true;
        /// <summary>
        /// DefaultValueHandling.Ignore leaves out properties that hold their default value (null,
        /// 0, false) when sharing logs are serialized, which keeps the text smaller before
        /// CompressEncryptSharedData.
        /// </summary>
        private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore };
        #region Document and Collection References
        /// <summary>
        /// These references stay null until Connect receives a Connected result and a working
        /// Firestore client. Methods that use them before then throw, and each method's catch block
        /// turns that into an error status or message.
        /// </summary>
        private DocumentReference _congregationDocumentReference;


        private CollectionReference _sharedPersonsCollectionReference;
        private CollectionReference _sharedDataCollectionReference;
        /// <summary>
        /// The single "_dataTimestamps" document in the data collection. It holds the per-type
        /// timestamp and push fields that SyncThisSharedDataType reads, and
        /// CreateFirestoreChangeListeners listens to it.
        /// </summary>
        private DocumentReference _serverDataTimestampsDocumentReference;
        private CollectionReference _sharingLogsCollectionReference;
        /// <summary>
        /// Named with the UTC day at connect time in yyyyMMdd form. A session that runs past
        /// midnight UTC keeps appending to the document of the day it connected.
        /// </summary>
        private DocumentReference _sharingLogsDocumentReference;
        #endregion

        /// <summary>
        /// An empty string means no error. SyncAllSharedData uses that emptiness to choose between
        /// ServerError and Connected at its end.
        /// </summary>
        private string _errorMessage = "";

        private string _sharingServerVersion = "";

        /// <summary>
        /// Application-wide data: connect and sync read settings, regions and UI strings from it,
        /// and write progress text and sharing settings back to it.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Only stores the data object; no network work happens until Connect is called.
        /// </summary>
        public SharingConnector1(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }



        #region Properties
        /// <summary>
        /// Checked by SyncAllSharedData. It is reset to false only after ProcessSendSharedPersons
        /// returns, so if that call throws the flag stays true and the send is tried again on the
        /// next sync.
        /// </summary>
        public bool SendSharedPersons { get; set; }

        private SharingStatusTypes _sharingStatus;
        /// <summary>
        /// Raises PropertyChanged and calls RefreshSharingStatus only when the value actually
        /// changes. Assigning the current value again does nothing.
        /// </summary>
        public SharingStatusTypes SharingStatus
        {
            get { return _sharingStatus; }
            set
            {
                if (_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged("SharingStatus");
                    RefreshSharingStatus();
                }
            }
        }

        /// <summary>
        /// Together with ShowSharingConnectingIcon this shows at most one icon. Disabled shows
        /// neither, Connecting and Syncing show only the connecting icon, and every other status
        /// shows only this icon.
        /// </summary>
        public bool ShowSharingIcon
        {
            get
            {
                if (SharingStatus == SharingStatusTypes.Disabled || SharingStatus == SharingStatusTypes.Connecting || SharingStatus == SharingStatusTypes.Syncing)
                {
                    return false;
                }

                return true;
            }
        }

        public bool ShowSharingConnectingIcon
        {
            get
            {
                if (SharingStatus == SharingStatusTypes.Connecting || SharingStatus == SharingStatusTypes.Syncing)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True only when the new sharing server is enabled in settings, congregation sharing is
        /// on, the congregation is not marked ExportedForCO, no connect or sync is in progress, and
        /// the status is anything but Connected. For example, InternetError gives true, while
        /// Syncing gives false.
        /// </summary>
        public bool CongregationSharingHasError
        {
            get
            {
                if (JWSchedulerDataObject.Settings.IsNewSharingServer && JWSchedulerDataObject.Congregation.CongregationSharingEnabled && !JWSchedulerDataObject?.Congregation?.ExportedForCO == true && (SharingStatus != SharingStatusTypes.Connecting && SharingStatus != SharingStatusTypes.Syncing))
                {
                    if (SharingStatus != SharingStatusTypes.Connected)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Also true while Connecting or Syncing, because every status except Connected counts as
        /// not connected.
        /// </summary>
        public bool IsNotConnected
        {
            get
            {
                return !(SharingStatus == SharingStatusTypes.Connected);
            }
        }

        /// <summary>
        /// PropertyChanged is raised only on a real change. GetAuthenticationToken clears this
        /// value at its start, and Connect appends to whatever that call leaves here.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Written only when the server answers VERSION_TOO_OLD, so it holds the version string
        /// reported by the server.
        /// </summary>
        public string SharingServerVersion
        {
            get { return _sharingServerVersion; }
            set
            {
                if (_sharingServerVersion != value)
                {
                    _sharingServerVersion = value;
                    RaisePropertyChanged("SharingServerVersion");
                }
            }
        }
        #endregion

        #region Authentication
        /// <summary>
        /// Status is set to Connecting at once, but the outcome is kept in a local variable and
        /// assigned to SharingStatus once at the end. Two cases set the status directly and return
        /// early: remote deletion and clock skew. Failed validation or region lookup sets
        /// ConnectionError with a message. Exceptions are sorted into InternetError or
        /// ConnectionError based on the exception text.
        /// </summary>
        public async Task Connect(string congregationID, string verificationCode)
        {
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    // FirstOrDefault returns null when no region's ID matches the region stored in
                    // settings, and the else branch then reports an invalid region.
                    SharingRegion sharingServer = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion);

                    if (sharingServer != null)
                    {
                        _congregationID = congregationID;
                        // The hash, not the raw congregation ID, names the congregation document
                        // that all references below are built from.
                        string congregationIDHash = HelperMethods.GetCongregationIDHash(congregationID);
                        SharingStatus = SharingStatusTypes.Connecting;
                        JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Connecting;
                        // Starts as Connecting. A result string that matches none of the branches
                        // leaves it unchanged, so the final assignment sets the same value and the
                        // status stays Connecting.
                        SharingStatusTypes sharingStatuResult = SharingStatusTypes.Connecting;

                        // Built from the ID and verification code and sent to the cloud function
                        // as the JSON data field.
                        string sharingRequestToken = CreateCongregationSharingRequestToken(congregationID, verificationCode);
                        // GetAuthenticationToken catches every exception and returns an empty
                        // response instead. Its null result then falls into the ServerError branch
                        // below.
                        AuthenticationTokenResponse authenticationTokenResponse = await GetAuthenticationToken(sharingServer, sharingRequestToken);

                        // Check Authentication Errors
                        if (string.IsNullOrWhiteSpace(authenticationTokenResponse.result) || authenticationTokenResponse.result == "ERROR")
                        {
                            sharingStatuResult = SharingStatusTypes.ServerError;
                            // Appended rather than assigned, so any transport error text that
                            // GetAuthenticationToken wrote while catching is kept ahead of the
                            // server's own error message.
                            ErrorMessage += authenticationTokenResponse.errorMessage;
                        }
                        else
                        {
                            if (authenticationTokenResponse.result == "PERSON_REMOTELY_DELETE_DATA")
                            {
                                // Unlike the other results, this one sets the status immediately
                                // and returns before Firebase sign-in, even if a token was
                                // returned.
                                SharingStatus = SharingStatusTypes.PersonRemotelyDeleteData;
                                return;
                            }

                            else if (authenticationTokenResponse.result == "PERSON_NOT_EXIST")
                            {
                                sharingStatuResult = SharingStatusTypes.PersonNotExist;
                            }
                            else if (authenticationTokenResponse.result == "COMPUTER_NOT_VERIFIED")
                            {
                                sharingStatuResult = SharingStatusTypes.ComputerNotVerified;
                            }
                            else if (authenticationTokenResponse.result == "VERIFICATION_CODE_INCORRECT")
                            {
                                sharingStatuResult = SharingStatusTypes.VerificationCodeIncorrect;
                            }
                            else if (authenticationTokenResponse.result == "VERSION_TOO_OLD")
                            {
                                sharingStatuResult = SharingStatusTypes.OldVersion;
                                // Kept so the UI can show which version the server reported when
                                // this client's version is rejected.
                                SharingServerVersion = authenticationTokenResponse.serverVersion;
                            }
                            else if (authenticationTokenResponse.result == "PASSWORD_INCORRECT")
                            {
                                sharingStatuResult = SharingStatusTypes.CongregationKeyIncorrect;
                            }
                            else if (authenticationTokenResponse.result == "CONG_RECENTLY_DELETED")
                            {
                                sharingStatuResult = SharingStatusTypes.CongregationDeleted;
                            }
                            else if (authenticationTokenResponse.result == "CONG_NOT_EXIST")
                            {
                                sharingStatuResult = SharingStatusTypes.CongregationNotExist;
                            }
                            else if (authenticationTokenResponse.result == "AUTHENTICATED")
                            {
                                //Check Time
                                double minutesOfOffset = (authenticationTokenResponse.serverUTCTime - DateTime.UtcNow).TotalMinutes;
                                // Allows up to 60 minutes of difference in either direction, and
                                // exactly 60 is accepted. For example, server 12:00 and computer
                                // 10:30 UTC gives an offset of 90 minutes and is rejected, while a
                                // 45-minute offset passes.
                                if (minutesOfOffset > 60 || minutesOfOffset < -60)
                                {
                                    // Returns before the Firebase sign-in, leaving ConnectionError
                                    // and a message that shows both UTC times.
                                    SharingStatus = SharingStatusTypes.ConnectionError;
                                    ErrorMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingTimeIncorrectMessage + Environment.NewLine + Environment.NewLine + "Computer Time UTC: " + DateTime.UtcNow.ToString() + Environment.NewLine + " Correct Time UTC: " + authenticationTokenResponse.serverUTCTime.ToString();
                                    return;
                                }
                                else
                                {
                                    sharingStatuResult = SharingStatusTypes.Connected;

                                    // int.Parse throws if personID is not integer text. The
                                    // general catch then reports the failure as ConnectionError or
                                    // InternetError.
                                    JWSchedulerDataObject.Settings.SharedPersonID = int.Parse(authenticationTokenResponse.personID);
                                    // A blank verification token leaves the stored token and its
                                    // refresh time unchanged.
                                    if (!string.IsNullOrWhiteSpace(authenticationTokenResponse.verificationToken))
                                    {
                                        JWSchedulerDataObject.Settings.VerificationToken = authenticationTokenResponse.verificationToken;
                                        JWSchedulerDataObject.Settings.VerificationTokenRefreshed = DateTime.UtcNow;
                                    }

                                    if (authenticationTokenResponse.firstConnect)
                                    {
                                        // Runs only when the server marks this connection as the
                                        // first for this person, pulling congregation data with
                                        // the second argument set to true.
                                        ProcessPullData(SharedDataTypes.Congregation, true);
                                    }
                                }
                            }
                        }

                        // Continue with Firebase
                        if (!string.IsNullOrWhiteSpace(authenticationTokenResponse.token))
                        {
                            // This block runs for any non-blank token, whatever the result was.
                            // The document references are built only when the result is also
                            // Connected.
                            JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Connecting;

                            _responseToken = authenticationTokenResponse.token;
                            // The region's API value is passed as the Firebase API key and its
                            // ServerName as the Firestore project ID.
                            db = CreateFirestoreDbWithToken(_responseToken, sharingServer.API, sharingServer.ServerName);

                            if (db != null && sharingStatuResult == SharingStatusTypes.Connected)
                            {
                                //Create Document References

                                _congregationDocumentReference = db.Collection("c").Document(congregationIDHash);

                                // All paths hang off the hashed congregation document in
                                // collection "c": "sP", "data" and "logs".
                                _sharedPersonsCollectionReference = db.Collection("c").Document(congregationIDHash).Collection("sP");
                                _sharedDataCollectionReference = db.Collection("c").Document(congregationIDHash).Collection("data");
                                _serverDataTimestampsDocumentReference = _sharedDataCollectionReference.Document("_dataTimestamps");
                                _sharingLogsCollectionReference = db.Collection("c").Document(congregationIDHash).Collection("logs");
                                _sharingLogsDocumentReference = _sharingLogsCollectionReference.Document(DateTime.UtcNow.ToString("yyyyMMdd"));

                                // Refreshes the congregation document's expiry date on each
                                // successful connect.
                                UpdateCongregationExpiryDateAsync();
                            }
                            else if (db == null)
                            {
                                // CreateFirestoreDbWithToken has already set InternetError or
                                // ConnectionError. Copying that current status stops the final
                                // assignment from replacing it with an earlier result such as
                                // Connected.
                                sharingStatuResult = SharingStatus;
                            }
                        }

                        // The only place the outcome of the authentication branches is published.
                        // The setter then raises PropertyChanged and refreshes the sharing status
                        // display.
                        SharingStatus = sharingStatuResult;
                    }
                    else
                    {
                        SharingStatus = SharingStatusTypes.ConnectionError;
                        ErrorMessage = "Sharing Region Invalid.";
                    }
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                    ErrorMessage = "Congregation ID invalid.";
                }
            }
            catch (RpcException e)
            {
                // The exception text decides the status: text that
                // CongregationSharingHelpers.IsInternetError recognises gives InternetError, and
                // anything else gives ConnectionError.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "Connect Rpc Error: " + e.ToString();
            }
            catch (Exception e)
            {
                //e.Message returned just the message not the line numbers
                StackTrace trace = new StackTrace(e, true);
                // Takes the file line number of the last frame in the exception's trace. It is 0
                // when no line information is available.
                int line = trace.GetFrame(trace.FrameCount - 1).GetFileLineNumber();

                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "Connect General Error. Line: " + line + ". Error: " + e.ToString();
            }
        }

        /// <summary>
        /// Posts {"data": requestToken} as JSON to the region's cloud function base URL joined with
        /// the verify-client path, then deserializes the reply. Flurl throws on non-success HTTP
        /// codes, so those also end in the catch blocks. Every failure sets a status and message
        /// and returns an empty response.
        /// </summary>
        public async Task<AuthenticationTokenResponse> GetAuthenticationToken(SharingRegion sharingServer, string requestToken)
        {
            ErrorMessage = "";
            try
            {
                return await (sharingServer.CloudFunction + ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_VERIFY_CLIENT1).WithHeader("Content-Type", "application/json; charset=utf-8").PostJsonAsync(new
                {
                    data = requestToken
                }).ReceiveJson<AuthenticationTokenResponse>();
            }
            catch (RpcException e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "GetAuthenticationToken Rpc Error: " + e.GetType()?.ToString() + e.ToString();
                return new AuthenticationTokenResponse();
            }
            catch (Exception e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "GetAuthenticationToken General Error: " + e.GetType()?.ToString() + e.ToString();
                return new AuthenticationTokenResponse();
            }
        }

        /// <summary>
        /// Signs in with the custom token, waiting synchronously on the task. It then builds a
        /// Firestore client whose every gRPC call carries a bearer token from that session. A
        /// failed sign-in surfaces through .Result as an AggregateException, which lands in the
        /// general catch. Any failure returns null.
        /// </summary>
        private FirestoreDb CreateFirestoreDbWithToken(string token, string firebaseApiKey, string firebaseProjectId)
        {
            try
            {
                var authProvider = new FirebaseAuthProvider(new FirebaseConfig(firebaseApiKey));

                firebaseAuth = authProvider.SignInWithCustomTokenAsync(token).Result;
                // The interceptor runs before each Firestore call and refreshes the session first
                // when it has expired, so long-lived listeners keep authorising.
                var callCredentials = CallCredentials.FromInterceptor(async (context, metadata) =>
                {
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }
                    // With no token, the call goes out without an authorization header.
                    if (string.IsNullOrEmpty(firebaseAuth.FirebaseToken)) { return; }

                    // Clearing first leaves exactly one authorization entry in the call metadata.
                    metadata.Clear();
                    metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);

                });
                // Combines TLS channel security with the per-call token credentials.
                var channelcredentials = ChannelCredentials.Create(new SslCredentials(), callCredentials);

                var grpcClient = new FirestoreClientBuilder { ChannelCredentials = channelcredentials }.Build();
                return FirestoreDb.Create(firebaseProjectId, grpcClient);
            }
            catch (RpcException e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "CreateFirestoreDbWithToken Rpc Error: " + e.ToString();
                return null;
            }
            catch (Exception e)
            {
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "CreateFirestoreDbWithToken General Error: " + e.ToString();
                return null;
            }
        }
        #endregion

        #region Firestore ChangeListeners
        /// <summary>
        /// Each snapshot of the congregation document is passed to ProcessCongregationChanged. An
        /// exception there is shown in a modal crash window through Dispatcher.Invoke, because WPF
        /// windows must be created on the UI thread. An invalid ID or an unset document reference
        /// returns null and sets ErrorMessage.
        /// </summary>
        public FirestoreChangeListener CreateFirestoreCongregationListener(string congregationID)
        {
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    // Kept in the field as well as returned, so the caller and this object hold
                    // the same listener.
                    congregationListener = _congregationDocumentReference.Listen(documentSnapshot =>
                    {
                        try
                        {
                            ProcessCongregationChanged(documentSnapshot);
                        }
                        catch (Exception e2)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("FirestoreChangeListener ProcessCongregationChanged() - " + e2.ToString())
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customErrorCrashView.ShowDialog();
                            }));
                        }
                    });
                    return congregationListener;
                }
                else
                {
                    ErrorMessage = "SharingConnector1 - CreateFirestoreCongregationListener Error: Congregation ID invalid. congregationID: " + congregationID;
                    return null;
                }
            }
            catch (Exception e)
            {
                ErrorMessage = "SharingConnector1 - CreateFirestoreCongregationListener Error: " + e.ToString();
                return null;
            }
        }

        /// <summary>
        /// Registers two listeners and returns them in a fresh list. An invalid ID returns null
        /// after setting ErrorMessage, and any other exception returns null without a message. In
        /// both cases the field still holds the new, possibly partly filled list.
        /// </summary>
        public List<FirestoreChangeListener> CreateFirestoreChangeListeners(string congregationID)
        {
            firestoreChangeListeners = new List<FirestoreChangeListener>();
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    //Server data timestamps listener
                    FirestoreChangeListener serverDataTimestampsListener = _serverDataTimestampsDocumentReference.Listen(async serverDataTimestampsDocumentSnapshot =>
                    {
                        try
                        {
                            if (JWSchedulerDataObject.InitialSharingConnectCompleted)
                            {
                                await SyncAllSharedData(congregationID, serverDataTimestampsDocumentSnapshot);
                            }
                        }
                        catch (Exception e2)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("FirestoreChangeListener _serverDataTimestampsDocumentReference.Listen - " + e2.ToString())
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this
                                };
                                customErrorCrashView.ShowDialog();
                            }));
                        }
                    });
                    firestoreChangeListeners.Add(serverDataTimestampsListener);

                    //Shared person objects listener
                    FirestoreChangeListener sharedPersonsListener = _sharedPersonsCollectionReference.Listen(sharedPersonsQuerySnapshot =>
                     {
                         try
                         {
                             if (JWSchedulerDataObject.InitialSharingConnectCompleted)
                             {
                                 ReceiveSharedPersonObjectsAsync();
                             }
                         }
                         catch (Exception e2)
                         {
                             Application.Current.Dispatcher.Invoke(new Action(() =>
                             {
                                 CustomErrorCrashView customErrorCrashView = new CustomErrorCrashView("FirestoreChangeListener ReceiveSharedPersonObjectsAsync - " + e2.ToString())
                                 {
                                     Owner = Application.Current.MainWindow,
                                     DataContext = this
                                 };
                                 customErrorCrashView.ShowDialog();
                             }));
                         }
                     });
                    firestoreChangeListeners.Add(sharedPersonsListener);
                }
                else
                {
                    ErrorMessage = "SharingConnector1 - CreateFirestoreCongregationListener Error: Congregation ID invalid. congregationID: " + congregationID;
                    return null;
                }

                return firestoreChangeListeners;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Calls StopAsync only on listeners whose task has not already completed, been cancelled
        /// or faulted. Exceptions are swallowed, so a failure stops the remaining listeners in the
        /// list from being stopped.
        /// </summary>
        public void StopFirestoreChangeListeners()
        {
            try
            {
                foreach (FirestoreChangeListener listener in firestoreChangeListeners)
                {
                    if (listener.ListenerTask.Status != TaskStatus.RanToCompletion && listener.ListenerTask.Status != TaskStatus.Canceled && listener.ListenerTask.Status != TaskStatus.Faulted)
                    {
                        listener.StopAsync();
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion




        #region Database Access

        /// <summary>
        /// A merge write of only expiryDate, so the congregation document's other fields are kept.
        /// The local-time date is converted to UTC because the Firestore library only accepts
        /// DateTime values of UTC kind.
        /// </summary>
        private async Task UpdateCongregationExpiryDateAsync()
        {
            Dictionary<string, object> congregationUpdate = new Dictionary<string, object>
            {
                {"expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() },
            };

            await _congregationDocumentReference.SetAsync(congregationUpdate, SetOptions.MergeAll);
        }



        /// <summary>
        /// Sets Syncing and clears ErrorMessage, then syncs each data type in turn, sharing one log
        /// list and one timestamp dictionary across them. It then sends shared persons if flagged,
        /// merges the changed timestamps, and uploads the compressed logs. An RPC or other
        /// exception returns early with InternetError or ConnectionError. Otherwise the final
        /// status is ServerError when ErrorMessage is non-empty and Connected when it is empty.
        /// </summary>
        public async Task SyncAllSharedData(string congregationID, DocumentSnapshot serverDataTimestampsDocumentSnapshot = null)
        {
            if (HelperMethods.IsCongregationIDValid(congregationID))
            {
                try
                {
                    JWSchedulerDataObject.WaitingProgressPercent = 0;
                    JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;

                    SharingStatus = SharingStatusTypes.Syncing;
                    ErrorMessage = "";

                    if (serverDataTimestampsDocumentSnapshot == null)
                    {
                        // Called directly rather than from the listener, the sync reads the
                        // current timestamps document itself.
                        serverDataTimestampsDocumentSnapshot = await _serverDataTimestampsDocumentReference.GetSnapshotAsync();
                    }

                    List<SharingLog> sharingLogs = new List<SharingLog>();
                    Dictionary<string, long> serverDataTimestampsUpdated = new Dictionary<string, long>();

                    // Enum.GetValues returns values in ascending order of their numeric value, so
                    // the types sync in that order.
                    foreach (SharedDataTypes sharedDataType in Enum.GetValues(typeof(SharedDataTypes)))
                    {
                        await SyncThisSharedDataType(sharedDataType, serverDataTimestampsDocumentSnapshot, sharingLogs, serverDataTimestampsUpdated);
                    }

                    // Send Shared Persons if updated
                    if (SendSharedPersons)
                    {
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.SharedPersons;
                        await ProcessSendSharedPersons();
                        SendSharedPersons = false;
                    }

                    if (serverDataTimestampsUpdated.Count > 0)
                    {
                        SharingStatus = SharingStatusTypes.Connected;
                        // MergeAll writes only the keys that some type updated and leaves the
                        // document's other keys untouched.
                        await _serverDataTimestampsDocumentReference.SetAsync(serverDataTimestampsUpdated, SetOptions.MergeAll);
                    }
                    if (sharingLogs.Count > 0)
                    {
                        SharingStatus = SharingStatusTypes.Connected;
                        JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
                        bool compressionSucceeded = false;
                        string sharingLogsSerialized = "";
                        (compressionSucceeded, sharingLogsSerialized) = CompressEncryptSharedData(JsonConvert.SerializeObject(sharingLogs, jsonSettings));

                        if (compressionSucceeded)
                        {
                            try
                            {
                                // ArrayUnion appends the string unless an identical entry is
                                // already in the day's array. Each write also pushes the expiry
                                // date forward.
                                await _sharingLogsDocumentReference.SetAsync(new
                                {
                                    logs = FieldValue.ArrayUnion(sharingLogsSerialized),
                                    expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARING_LOG).ToUniversalTime(),
                                }, SetOptions.MergeAll);
                            }
                            catch (Exception e)
                            {
                                // An upload failure goes only to the local error log. It does not
                                // touch ErrorMessage, so the sync can still end Connected.
                                LogWriter.WriteErrorLog("SharingConnector1 => Send Log File Error: " + e.ToString());
                            }

                            // The local copy is written after the upload attempt, whether or not
                            // the upload succeeded.
                            JWSchedulerDataObject.FileWriter.WriteCongregationSharingLogsMyComputer(sharingLogs);
                        }
                        else
                        {
                            LogWriter.WriteErrorLog("SharingConnector1 => Send Log File Error: " + sharingLogsSerialized);
                        }
                    }

                    JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";
                }
                catch (RpcException e)
                {
                    if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                    {
                        SharingStatus = SharingStatusTypes.InternetError;
                        ErrorMessage = "SyncSharedData Rpc Error: " + e.ToString();
                    }
                    else
                    {
                        SharingStatus = SharingStatusTypes.ConnectionError;
                        ErrorMessage = "SyncSharedData Rpc Error: " + e.ToString();
                    }
                    // Returning here skips the final status block, so InternetError or
                    // ConnectionError stays as set.
                    return;
                }
                catch (Exception e)
                {
                    if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                    {
                        SharingStatus = SharingStatusTypes.InternetError;
                    }
                    else
                    {
                        SharingStatus = SharingStatusTypes.ConnectionError;
                    }
                    ErrorMessage = "SyncSharedData General Error: " + e.ToString();
                    return;
                }
            }
            else
            {
                // No Syncing status was set in this case. The non-empty message makes the block
                // below set ServerError.
                ErrorMessage = "SharingConnector1 - SyncSharedData() Error: Congregation ID invalid. congregationID: " + congregationID;
            }

            // Reached after a normal sync or an invalid ID. Any message written during the sync,
            // other than from the caught exceptions, turns the result into ServerError.
            if (!string.IsNullOrWhiteSpace(ErrorMessage))
            {
                SharingStatus = SharingStatusTypes.ServerError;
            }
            else
            {
                SharingStatus = SharingStatusTypes.Connected;
            }
        }

        /// <summary>
        /// Reads the local timestamp, the server timestamp for this type, and the server's push
        /// timestamp and pusher ID for this type. The push keys use the type name after
        /// HelperMethods.RemoveIntegers, so types whose names differ only in what that removes
        /// share one push entry. Log entries are added to sharingLogs, and timestamp changes are
        /// collected through SyncLocalSharedDataList.
        /// </summary>
        private async Task SyncThisSharedDataType(SharedDataTypes sharedDataType, DocumentSnapshot serverDataTimestampsDocumentSnapshot, List<SharingLog> sharingLogs, Dictionary<string, long> serverDataTimestampsUpdated)
        {
            JWSchedulerDataObject.SharingSyncProgressTextSecondary = CongregationSharingHelpers.GetSharedDataTypeName(sharedDataType, JWSchedulerDataObject);

            long localDataTimestamp = CongregationSharingHelpers.GetLocalDataTimestamp(sharedDataType, JWSchedulerDataObject);
            long serverDataTimestampsTimestamp = CongregationSharingHelpers.GetServerTimestamp(serverDataTimestampsDocumentSnapshot, sharedDataType.ToString() + "Timestamp");
            long serverPushTimestamp = CongregationSharingHelpers.GetServerTimestamp(serverDataTimestampsDocumentSnapshot, HelperMethods.RemoveIntegers(sharedDataType.ToString()) + "PushTimestamp");
            int serverPushWhoID = (int)CongregationSharingHelpers.GetServerTimestamp(serverDataTimestampsDocumentSnapshot, HelperMethods.RemoveIntegers(sharedDataType.ToString()) + "PushPersonID");
            string sharingLogHeader = CongregationSharingLogCreator.GetSharedDataSyncTitle(JWSchedulerDataObject, sharedDataType);

            // A local timestamp of -1 only adds a pull log here. The sync check below then still
            // compares -1 with the server value. For example, server 500 gives a new timestamp of
            // max(500, -1) = 500.
            if (localDataTimestamp == -1) //** Local Data is Same Device Lost **
            {
                string pullLog = CongregationSharingLogCreator.GetSharedDataPullLog(JWSchedulerDataObject);
                sharingLogs.Add(new SharingLog { SharedDataType = sharedDataType, SharingLogHeader = sharingLogHeader, SharingLogText = pullLog, Date = DateTime.Now });
            }
            else if (serverPushTimestamp != 0 && serverPushTimestamp > localDataTimestamp) //** Server Previously Received Pushed Data **
            {
                // Applies when the server holds a push newer than local data. The log names the
                // pusher and the local shared data for this type is cleared. localDataTimestamp is
                // not read again, so the sync check below still uses the value from before the
                // clear.
                string personName = JWSchedulerDataObject.GetPersonName(serverPushWhoID, NameFormats.DisplayName);
                string pushLog = CongregationSharingLogCreator.GetSharedDataPushLog(JWSchedulerDataObject, personName);
                sharingLogs.Add(new SharingLog { SharedDataType = sharedDataType, SharingLogHeader = sharingLogHeader, SharingLogText = pushLog, Date = DateTime.Now });
                //Reset local timestamp since this is pull only
                CongregationSharingHelpers.ClearLocalSharedData(sharedDataType, JWSchedulerDataObject);
            }

            // Examples: local 300 and server 300 skip the sync. Local 300 and server 450 sync with
            // newTimestamp 450. Local 600 and server 450 use 600. Server 0 always syncs, using the
            // local value, so local 300 gives 300.
            if (serverDataTimestampsTimestamp == 0 || serverDataTimestampsTimestamp != localDataTimestamp) //Sync since Server Timestamp is different
            {
                //Use max to make sure var is positive
                long newTimestamp = Math.Max(serverDataTimestampsTimestamp, localDataTimestamp);
                // Gets the old server timestamp and the chosen new one, adds any timestamp change
                // to serverDataTimestampsUpdated, and returns the merge log text.
                string mergeLog = await SyncLocalSharedDataList(sharedDataType, serverDataTimestampsTimestamp, newTimestamp, serverDataTimestampsUpdated);
                // Every type that syncs adds an entry here, so SyncAllSharedData uploads logs
                // whenever at least one type synced.
                sharingLogs.Add(new SharingLog { SharedDataType = sharedDataType, SharingLogHeader = sharingLogHeader, SharingLogText = mergeLog, Date = DateTime.Now });
            }
        }
        #endregion
    }
}
