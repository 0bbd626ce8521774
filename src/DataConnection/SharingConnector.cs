using Firebase.Auth;
using Flurl;
using Flurl.Http;
using Google.Cloud.Firestore;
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
using System.Diagnostics;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        //Fields
        private FirestoreDb db;
        private FirebaseAuthLink firebaseAuth;
        private FirestoreChangeListener congregationListener;
        public bool SendSharedPersons { get; set; }
        private bool _isReceivingSharedPersons;
        private DocumentReference _congregationDocumentReference;
        private CollectionReference _sharedPersonsCollectionReference;
        private CollectionReference _sharedDataCollectionReference;
        private DocumentReference _dataTimestampsDocumentReference;
        private CollectionReference _sharingLogsCollectionReference;
        private DocumentReference _sharingLogsDocumentReference;
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        private List<FirestoreChangeListener> firestoreChangeListeners = new();
        private readonly Dictionary<string, DocumentReference> documentReferences = new();

        private SharingStatusTypes _sharingStatus;
        private string _congregationID = "";
        private string _responseToken = "";
        private readonly bool _showDebug = true;
        private JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            DefaultValueHandling = DefaultValueHandling.Ignore,
        };
        private string _errorMessage = "";
        private string _sharingServerVersion = "";

        //Constructor
        public SharingConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        //Properties
        public SharingStatusTypes SharingStatus
        {
            get { return _sharingStatus; }
            set
            {
                if (_sharingStatus != value)
                {
                    _sharingStatus = value;
                    RaisePropertyChanged(nameof(SharingStatus));
                    RefreshSharingStatus();
                }
            }
        }
        public bool ShowSharingIcon
        {
            get
            {
                return SharingStatus != SharingStatusTypes.None
                    && SharingStatus != SharingStatusTypes.Connecting
                    && SharingStatus != SharingStatusTypes.Syncing;
            }
        }
        public bool ShowSharingConnectingIcon
        {
            get
            {
                return SharingStatus == SharingStatusTypes.Connecting
                       || SharingStatus == SharingStatusTypes.Syncing;
            }
        }
        public bool CongregationSharingHasError
        {
            get
            {
                return !JWSchedulerDataObject.Settings.IsNewSharingServer && (
                       JWSchedulerDataObject.Congregation.CongregationSharingEnabled
                       && JWSchedulerDataObject?.Congregation?.ExportedForCO == false
                       ) && SharingStatus != SharingStatusTypes.Connecting
                       && SharingStatus != SharingStatusTypes.Syncing
                       && SharingStatus != SharingStatusTypes.Connected;
            }
        }
        public bool IsNotConnected
        {
            get
            {
                return SharingStatus != SharingStatusTypes.Connected;
            }
        }
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged(nameof(ErrorMessage));
                }
            }
        }
        public string SharingServerVersion
        {
            get { return _sharingServerVersion; }
            set
            {
                if (_sharingServerVersion != value)
                {
                    _sharingServerVersion = value;
                    RaisePropertyChanged(nameof(SharingServerVersion));
                }
            }
        }

        //Methods
        public async Task Connect(string congregationID, string verificationCode)
        {
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    SharingRegion sharingServer = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion);
                    if (sharingServer != null)
                    {
                        //Set Connect Variables
                        _congregationID = congregationID;
                        string congregationIDHash = HelperMethods.GetCongregationIDHash(congregationID);
                        SharingStatus = SharingStatusTypes.Connecting;
                        JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Connecting;
                        SharingStatusTypes newStatus = SharingStatusTypes.Connecting;
                        string requestToken = CreateCongregationSharingRequestToken(congregationID, verificationCode);

                        //Get Auth Token Object
                        AuthenticationTokenResponse authenticationTokenResponse = await GetAuthenticationToken(sharingServer, requestToken);
                        if (string.IsNullOrWhiteSpace(authenticationTokenResponse.result) || authenticationTokenResponse.result == "ERROR")
                        {
                            newStatus = SharingStatusTypes.ServerError;
                            ErrorMessage += authenticationTokenResponse.errorMessage;
                        }
                        else
                        {
                            if (authenticationTokenResponse.result == "PERSON_REMOTELY_DELETE_DATA")
                            {
                                SharingStatus = SharingStatusTypes.PersonRemotelyDeleteData;
                                return;
                            }
                            else if (authenticationTokenResponse.result == "PERSON_NOT_EXIST")
                            {
                                newStatus = SharingStatusTypes.PersonNotExist;
                            }
                            else if (authenticationTokenResponse.result == "COMPUTER_NOT_VERIFIED")
                            {
                                newStatus = SharingStatusTypes.ComputerNotVerified;
                            }
                            else if (authenticationTokenResponse.result == "VERIFICATION_CODE_INCORRECT")
                            {
                                newStatus = SharingStatusTypes.VerificationCodeIncorrect;
                            }
                            else if (authenticationTokenResponse.result == "VERSION_TOO_OLD")
                            {
                                newStatus = SharingStatusTypes.OldVersion;
                                SharingServerVersion = authenticationTokenResponse.serverVersion;
                            }
                            else if (authenticationTokenResponse.result == "PASSWORD_INCORRECT")
                            {
                                newStatus = SharingStatusTypes.CongregationKeyIncorrect;
                            }
                            else if (authenticationTokenResponse.result == "CONG_RECENTLY_DELETED")
                            {
                                newStatus = SharingStatusTypes.CongregationDeleted;
                            }
                            else if (authenticationTokenResponse.result == "CONG_NOT_EXIST")
                            {
                                newStatus = SharingStatusTypes.CongregationNotExist;
                            }
                            else if (authenticationTokenResponse.result == "AUTHENTICATED")
                            {
                                double timeDiff = (authenticationTokenResponse.serverUTCTime - DateTime.UtcNow).TotalMinutes;
                                if (timeDiff > 61 || timeDiff < -61)
                                {
                                    SharingStatus = SharingStatusTypes.ConnectionError;
                                    ErrorMessage = JWSchedulerDataObject.ProgramUI.CongregationSharingTimeIncorrectMessage + Environment.NewLine + Environment.NewLine + "Computer Time UTC: " + DateTime.UtcNow.ToString() + Environment.NewLine + " Correct Time UTC: " + authenticationTokenResponse.serverUTCTime.ToString();
                                    return;
                                }

                                newStatus = SharingStatusTypes.Connected;
                                JWSchedulerDataObject.Settings.SharedPersonID = int.Parse(authenticationTokenResponse.personID);
                                if (!string.IsNullOrWhiteSpace(authenticationTokenResponse.verificationToken))
                                {
                                    JWSchedulerDataObject.Settings.VerificationToken = authenticationTokenResponse.verificationToken;
                                    JWSchedulerDataObject.Settings.VerificationTokenRefreshed = DateTime.UtcNow;
                                }

                                if (authenticationTokenResponse.firstConnect)
                                {
                                    ProcessPullData(SharedDataTypes.Congregation, true);
                                }


                            }
                        }

                        //Create Firestore connector
                        if (!string.IsNullOrWhiteSpace(authenticationTokenResponse.token))
                        {
                            JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Connecting;
                            _responseToken = authenticationTokenResponse.token;
                            db = CreateFirestoreDbWithToken(_responseToken, sharingServer.API, sharingServer.ServerName);
                            if (db != null)
                            {
                                if (newStatus == SharingStatusTypes.Connected)
                                {
                                    _congregationDocumentReference = db.Collection("c1").Document(congregationIDHash);
                                    _sharedPersonsCollectionReference = db.Collection("c1").Document(congregationIDHash).Collection("sP");
                                    _sharedDataCollectionReference = db.Collection("c1").Document(congregationIDHash).Collection("data");
                                    _dataTimestampsDocumentReference = _sharedDataCollectionReference.Document("_dataTimestamps");
                                    _sharingLogsCollectionReference = db.Collection("c1").Document(congregationIDHash).Collection("logs");
                                    _sharingLogsDocumentReference = _sharingLogsCollectionReference.Document(DateTime.UtcNow.ToString("yyyyMMdd"));

                                    UpdateCongregationExpiryDateAsync();
                                }
                            }
                            else
                            {
                                newStatus = SharingStatus;
                            }
                        }

                        //Set Connect Status
                        SharingStatus = newStatus;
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
            catch (RpcException rpcEx)
            {
                if (CongregationSharingHelpers.IsInternetError(rpcEx.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "Connect Rpc Error: " + rpcEx.ToString();
            }
            catch (Exception ex)
            {
                StackTrace stackTrace = new StackTrace(ex, true);
                int currentLine = stackTrace.GetFrame(stackTrace.FrameCount - 1).GetFileLineNumber();
                if (CongregationSharingHelpers.IsInternetError(ex.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "Connect General Error. Line: " + currentLine.ToString() + ". Error: " + ex.ToString();
            }
        }
        public async Task<AuthenticationTokenResponse> GetAuthenticationToken(SharingRegion sharingServer, string requestToken)
        {
            ErrorMessage = "";
            AuthenticationTokenResponse authenticationTokenResponse;
            try
            {
                authenticationTokenResponse = await (sharingServer.CloudFunction + ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_VERIFY_CLIENT).WithHeader("Content-Type", "application/json; charset=utf-8").PostJsonAsync(new { data = requestToken }).ReceiveJson<AuthenticationTokenResponse>();
            }
            catch (RpcException rpcEx)
            {
                if (CongregationSharingHelpers.IsInternetError(rpcEx.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "GetAuthenticationToken Rpc Error: " + rpcEx.GetType()?.ToString() + rpcEx.ToString();
                return new AuthenticationTokenResponse();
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
                ErrorMessage = "GetAuthenticationToken General Error: " + ex.GetType()?.ToString() + ex.ToString();
                return new AuthenticationTokenResponse();
            }
            return authenticationTokenResponse;
        }
        private FirestoreDb CreateFirestoreDbWithToken(string token, string firebaseApiKey, string firebaseProjectId)
        {
            try
            {
                // Sign in with custom token to retrieve authentication token.
                FirebaseAuthProvider provider = new FirebaseAuthProvider(new FirebaseConfig(firebaseApiKey));

                firebaseAuth = provider.SignInWithCustomTokenAsync(token).Result;

                // Wrap FirebaseAuth token in call credentials for gRPC.
                var callCredentials = CallCredentials.FromInterceptor(
                async (context, metadata) =>
                {
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }

                    if (!string.IsNullOrEmpty(firebaseAuth.FirebaseToken))
                    {
                        metadata.Clear();
                        metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);
                    }
                });

                var channelCredentials = ChannelCredentials.Create(new SslCredentials(), callCredentials);

                return FirestoreDb.Create(firebaseProjectId,
                          new FirestoreClientBuilder { ChannelCredentials = channelCredentials }.Build());
            }
            catch (RpcException rpcEx)
            {
                if (CongregationSharingHelpers.IsInternetError(rpcEx.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "CreateFirestoreDbWithToken Rpc Error: " + rpcEx.ToString();
                return null;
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
                ErrorMessage = "CreateFirestoreDbWithToken General Error: " + ex.ToString();
                return null;
            }
        }
        public FirestoreChangeListener CreateFirestoreCongregationListener(string congregationID)
        {
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    congregationListener = _congregationDocumentReference.Listen(documentSnapshot =>
                    {
                        try
                        {
                            _ = ProcessCongregationChanged(documentSnapshot);
                        }
                        catch (Exception ex)
                        {
#if DEBUG
                            Debug.WriteLine(ex);
#endif
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var customControl = new CustomErrorCrashView("FirestoreChangeListener ProcessCongregationChanged() - " + ex.ToString())
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this,
                                };
                                customControl.ShowDialog();
                            }));
                        }
                    });
                    return congregationListener;
                }
                else
                {
                    ErrorMessage = "SharingConnector - CreateFirestoreCongregationListener Error: Congregation ID invalid. congregationID: " + congregationID;
                    return null;
                }              
            }
            catch (Exception ex)
            {
                ErrorMessage = "SharingConnector - CreateFirestoreCongregationListener Error: " + ex.ToString();
                return null;
            }
        }
        public List<FirestoreChangeListener> CreateFirestoreChangeListeners(string congregationID)
        {
            firestoreChangeListeners = new List<FirestoreChangeListener>();
            try
            {
                if (HelperMethods.IsCongregationIDValid(congregationID))
                {
                    FirestoreChangeListener listenerDataTimestamps = _dataTimestampsDocumentReference.Listen(async snapshot =>
                    {
                        try
                        {
                            if (JWSchedulerDataObject.InitialSharingConnectCompleted)
                            {
                                await SyncSharedData(congregationID, snapshot);
                            }
                        }
                        catch (Exception ex)
                        {
#if DEBUG
                            Debug.WriteLine(ex);
#endif
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var customControl = new CustomErrorCrashView("FirestoreChangeListener _dataTimestampsDocumentReference.Listen - " + ex.ToString())
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this,
                                };
                                customControl.ShowDialog();
                            }));
                        }
                    });
                    firestoreChangeListeners.Add(listenerDataTimestamps);

                    FirestoreChangeListener listenerSharedPersons = _sharedPersonsCollectionReference.Listen(querySnapshot =>
                    {
                        try
                        {
                            if (JWSchedulerDataObject.InitialSharingConnectCompleted)
                            {
                                _ = ReceiveSharedPersonObjectsAsync();
                            }
                        }
                        catch (Exception ex)
                        {
#if DEBUG
                            Debug.WriteLine(ex);
#endif
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var customControl = new CustomErrorCrashView("FirestoreChangeListener ReceiveSharedPersonObjectsAsync - " + ex.ToString())
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = this,
                                };
                                customControl.ShowDialog();
                            }));
                        }
                    });
                    firestoreChangeListeners.Add(listenerSharedPersons);
                }
                else
                {
                    ErrorMessage = "SharingConnector - CreateFirestoreCongregationListener Error: Congregation ID invalid. congregationID: " + congregationID;
                    return null;
                }
                return firestoreChangeListeners;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public void StopFirestoreChangeListeners()
        {
            try
            {
                foreach (var item in firestoreChangeListeners)
                {
                    if (item.ListenerTask.Status != TaskStatus.RanToCompletion
                        && item.ListenerTask.Status != TaskStatus.Canceled
                        && item.ListenerTask.Status != TaskStatus.Faulted)
                    {
                        item.StopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                Debug.WriteLine(ex.ToString());
#endif
            }
        }
        private async Task UpdateCongregationExpiryDateAsync()
        {
            Dictionary<string, object> updateInfo = new Dictionary<string, object>
            {
                ["expiryDate"] = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime(),
            };
            await _congregationDocumentReference.SetAsync(updateInfo, SetOptions.MergeAll);
        }
    }
}
