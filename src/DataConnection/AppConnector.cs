/*
 * Connects the app to a Firestore database on the selected server and writes the congregation
 * record there. Connect finds the server chosen in settings and posts the congregation ID and PIN
 * to a cloud function. It maps the returned result string to an AppStatus and, when a token comes
 * back, signs in to Firebase and builds the db field. That FirestoreDb adds a refreshed bearer
 * token to each gRPC call. CreateUpdateCongregation writes through db, so it depends on a prior
 * successful Connect. Failures are caught and reported through AppStatus and ErrorMessage, which
 * raise change notifications for bound UI, rather than thrown.
 */
using Firebase.Auth;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector : ObservableObject
    {
        #region "Objects"

        #region "Model Objects"

        /// <summary>
        /// Shared source of servers, settings, congregation data, UI strings and config, read by
        /// every method here.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        // Firebase
        FirestoreDb db;
        /// <summary>
        /// Set by CreateFirestoreDbWithToken and replaced by its interceptor whenever the token has
        /// expired.
        /// </summary>
        FirebaseAuthLink firebaseAuth;
        FirebaseAuthLink firebaseMessagingAuth;

        #endregion

        #endregion

        #region "Constructor"

        /// <summary>
        /// Only stores the shared data object; db stays unset until Connect succeeds.
        /// </summary>
        public AppConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion

        #region "Notification Updaters"

        private AppStatus _appStatus;
        /// <summary>
        /// Notifies only on a real change, so assigning the current value again raises no
        /// PropertyChanged; the string properties below follow the same pattern.
        /// </summary>
        public AppStatus AppStatus { get { return _appStatus; } set { if (_appStatus != value) { _appStatus = value; RaisePropertyChanged("AppStatus"); } } }

        private string _appStatusTextMain = "";
        public string AppStatusTextMain { get { return _appStatusTextMain; } set { if (_appStatusTextMain != value) { _appStatusTextMain = value; RaisePropertyChanged("AppStatusTextMain"); } } }

        private string _appStatusTextSecondary = "";
        public string AppStatusTextSecondary { get { return _appStatusTextSecondary; } set { if (_appStatusTextSecondary != value) { _appStatusTextSecondary = value; RaisePropertyChanged("AppStatusTextSecondary"); } } }

        private string _errorMessage = "";
        public string ErrorMessage { get { return _errorMessage; } set { if (_errorMessage != value) { _errorMessage = value; RaisePropertyChanged("ErrorMessage"); } } }

        #endregion

        #region "Connect To Database"

        /// <summary>
        /// Drives the whole connection; NOT_ENABLED and ENABLED still end as Error unless a
        /// non-empty token yields a FirestoreDb.
        /// </summary>
        public async Task Connect(string congregationPIN)
        {
            try
            {
                // Published before the awaits so the UI shows progress while the request is in
                // flight.
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.AppConnecting;

                // The outcome is built in this local and published once near the end, so bound UI
                // never sees intermediate branch values.
                AppStatus appStatus = AppStatus.Error;

                // FirstOrDefault gives null when no server matches the saved ID, which leads to
                // the AppServerNull branch.
                AppServer appServer = JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.AppServerID);

                if (appServer != null)
                {
                    // Get or Update the Token
                    (AuthenticationTokenResponse authenticationTokenResponse, string ErrorMessageStr) = await GetAuthenticationToken(appServer, congregationPIN);
                    if (authenticationTokenResponse.result == "NOT_ENABLED" || authenticationTokenResponse.result == "ENABLED")
                    {
                        // For example, a result of NOT_ENABLED gives NoData and ENABLED gives
                        // Connected, either of which the token checks below can still turn into
                        // Error.
                        appStatus = (authenticationTokenResponse.result == "NOT_ENABLED") ? AppStatus.NoData : AppStatus.Connected;
                        ErrorMessage = "";

                        // CREATE DB USING THE TOKEN
                        if (!string.IsNullOrEmpty(authenticationTokenResponse.token))
                        {
                            string nwPublisherDBFirestoreErrorStr = "";

                            // Create FirestoreDb
                            (db, nwPublisherDBFirestoreErrorStr) = CreateFirestoreDbWithToken(authenticationTokenResponse.token, appServer.API, appServer.ServerName);
                            if (db == null)
                            {
                                appStatus = AppStatus.Error;
                                ErrorMessage = "AppConnector - Connect() FirestoreDb is null." + Environment.NewLine + nwPublisherDBFirestoreErrorStr;
                            }
                        }
                        else
                        {
                            appStatus = AppStatus.Error;
                            ErrorMessage = "AppConnector - Connect() RESPONSE TOKEN EMPTY." + Environment.NewLine +
                                "authenticationTokenResponse.result: " + authenticationTokenResponse.result + Environment.NewLine +
                                "GetAuthenticationToken() Error: " + ErrorMessageStr + Environment.NewLine +
                                "authenticationTokenResponse.errorMessage: " + authenticationTokenResponse.errorMessage;
                        }
                    }
                    else if (authenticationTokenResponse.result == "CODE_INCORRECT")
                    {
                        appStatus = AppStatus.CodeIncorrect;
                        ErrorMessage = "";
                    }
                    else if (!string.IsNullOrWhiteSpace(ErrorMessageStr))
                    {
                        appStatus = AppStatus.Error;
                        ErrorMessage = "AppConnector - Connect() SERVER ERROR." + Environment.NewLine + ErrorMessageStr;
                    }
                    else if (string.IsNullOrWhiteSpace(authenticationTokenResponse.result) || authenticationTokenResponse.result == "ERROR")
                    {
                        appStatus = AppStatus.Error;
                        ErrorMessage = "AppConnector - Connect() SERVER ERROR." + Environment.NewLine + ErrorMessageStr;
                    }
                }
                else
                {
                    appStatus = AppStatus.AppServerNull;
                    ErrorMessage = "App Region has not been selected. AppRegionID: " + JWSchedulerDataObject.Settings.AppServerID.ToString();
                }

                AppStatus = appStatus;
                // The chained assignment clears both status texts once a final status is known.
                AppStatusTextMain = AppStatusTextSecondary = "";
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                ErrorMessage = "AppConnector - Connect() EXCEPTION." + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Never throws: an exception becomes result EXCEPTION and a null server or a null parse
        /// becomes ERROR, each paired with explanatory text.
        /// </summary>
        public async Task<(AuthenticationTokenResponse result, string errorMessageStr)> GetAuthenticationToken(AppServer appServer, string congregationPIN)
        {
            try
            {
                if(appServer != null)
                {
                    // WEB
                    HttpClient client = new HttpClient();
                    client.DefaultRequestHeaders.Add("Accept", "aplication/json");
                    // The body is a JSON object with CongregationID from the shared data and the
                    // PIN passed in.
                    var stringContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { CongregationID = JWSchedulerDataObject.Congregation.ID, CongregationPIN = congregationPIN }), Encoding.UTF8, "application/json");
                    // TrimEnd drops trailing slashes from the base address, so exactly one slash
                    // precedes the function name.
                    var response = await client.PostAsync(appServer.CloudFunctions.TrimEnd('/') + "/create_login_token_v4", stringContent);

                    string responseStr = await response.Content.ReadAsStringAsync();
                    // Newtonsoft returns null for an empty body, which is reported below as ERROR.
                    AuthenticationTokenResponse authenticationTokenResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthenticationTokenResponse>(responseStr);
                    if (authenticationTokenResponse != null)
                    {
                        return (authenticationTokenResponse, "");
                    }
                    else
                    {
                        return (new AuthenticationTokenResponse() { result = "ERROR" }, "GetAuthenticationToken()" + Environment.NewLine + "Something went wrong, please check the system log for more details.");
                    }
                }
                else
                {
                    return (new AuthenticationTokenResponse() { result = "ERROR" }, "GetAuthenticationToken()" + Environment.NewLine + "WEB Server is not set.");
                }
            }
            catch (Exception ex)
            {
                return (new AuthenticationTokenResponse() { result = "EXCEPTION" }, "EXCEPTION - GetAuthenticationToken()" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// The caller passes the server's API value as the key and its ServerName as the project
        /// ID.
        /// </summary>
        private (FirestoreDb firestoreDb, string errorMessageStr) CreateFirestoreDbWithToken(string token, string firebaseApiKey, string firebaseProjectId)
        {
            try
            {
                FirebaseAuthProvider firebaseAuthProvider = new FirebaseAuthProvider(new FirebaseConfig(firebaseApiKey));

                // Waits synchronously for the custom-token sign-in and keeps the link in the field
                // so the interceptor can refresh it.
                firebaseAuth = firebaseAuthProvider.SignInWithCustomTokenAsync(token).Result;

                // gRPC runs this interceptor before each call, so the expiry check happens per
                // request, not once at creation.
                var credentials = CallCredentials.FromInterceptor(async (context, metadata) =>
                {
                    // Refresh token as necessary
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }

                    // Add to header if we have a valid token
                    if (!string.IsNullOrEmpty(firebaseAuth.FirebaseToken))
                    {
                        // Existing metadata entries are removed first, so the bearer header is the
                        // only one sent.
                        metadata.Clear();
                        metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);
                    }
                });

                // gRPC accepts call credentials only on a secure channel, so they are composed
                // with SSL credentials.
                var channelCredentials = ChannelCredentials.Create(new SslCredentials(), credentials);

                FirestoreDb firestoreDb = FirestoreDb.Create(
                    firebaseProjectId,
                    new FirestoreClientBuilder { ChannelCredentials = channelCredentials }.Build()
                );

                return (firestoreDb, "");
            }
            catch (Exception ex)
            {
                // A null db signals failure, and Connect checks for it to set Error.
                return (null, "CreateFirestoreDbWithToken() ERROR" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Signs in with the messaging email and password from config and returns the auth link, or
        /// null with ex.Message text on failure.
        /// </summary>
        private async Task<(FirebaseAuthLink firebaseAuth, string errorMessageStr)> CreateNWPublisherMessagingFirestoreDbWithEmailAuthenticationAsync()
        {
            try
            {
                FirebaseAuthProvider firebaseAuthProvider = new FirebaseAuthProvider(new FirebaseConfig(JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_WEB_API));

                FirebaseAuthLink firebaseAuth = await firebaseAuthProvider.SignInWithEmailAndPasswordAsync(JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_EMAIL, JWSchedulerDataObject.Config.FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_PW);

                // This lambda captures the local firebaseAuth, so a refresh replaces that local
                // and not the class field.
                var credentials = CallCredentials.FromInterceptor(async (context, metadata) =>
                {
                    // Refresh token as necessary
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }

                    // Add to header if we have a valid token
                    if (!string.IsNullOrEmpty(firebaseAuth.FirebaseToken))
                    {
                        metadata.Clear();
                        metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);
                    }
                });

                var channelCredentials = ChannelCredentials.Create(new SslCredentials(), credentials);

                new FirestoreClientBuilder { ChannelCredentials = channelCredentials };

                return (firebaseAuth, "");
            }
            catch (Exception ex)
            {
                string errorMessageStr = "Error CreateNWPublisherMessagingFirestoreDbWithEmailAuthenticationAsync(): " + ex.Message;
                return (null, errorMessageStr);
            }
        }

        #endregion

        #region "Make Changes"

        /// <summary>
        /// Writes one merged document into collection "c", keyed by the congregation ID hash
        /// helper, and reports progress through the status properties.
        /// </summary>
        public async Task CreateUpdateCongregation()
        {
            try
            {
                AppStatus = AppStatus.Connecting;
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;

                // A null db, for example before a successful Connect, throws here and ends in the
                // Error branch.
                WriteBatch batch = db.StartBatch();

                DocumentReference cRef = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID));
                dynamic data = new ExpandoObject();
                // Nested hashing: the outer hash is taken over the ID's hash joined with the PIN's
                // hash.
                data.code = HelperMethods.GetStringSha384Hash(HelperMethods.GetStringSha384Hash(JWSchedulerDataObject.Congregation.ID) + HelperMethods.GetStringSha384Hash(JWSchedulerDataObject.Settings.CongregationPIN));
                string nWPCode = HelperMethods.GetStringSha512Hash(HelperMethods.GetStringSha512Hash(JWSchedulerDataObject.Congregation.ID) + HelperMethods.GetStringSha512Hash(JWSchedulerDataObject.Settings.CongregationPIN));
                // Keeps the first 8 and last 8 characters, so a string of length L yields
                // characters 0–7 and L-8 to L-1, 16 in all.
                data.nWPCode = nWPCode.Substring(0, 8) + nWPCode.Substring(nWPCode.Length - 8, 8);
                data.cOPH = HelperMethods.GetStringSha256Hash(JWSchedulerDataObject.CongregationApp.AppCOPIN.ToString());
                data.deleted = false;
                // Expiry is local now plus the configured number of days, converted to UTC before
                // it is stored.
                data.expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime();
                // MergeAll updates only the fields listed here and leaves any other fields on the
                // document as they are.
                batch.Set(cRef, data, SetOptions.MergeAll);

                // The batch holds a single write, committed in one request.
                await batch.CommitAsync();

                AppStatus = AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "";
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                ErrorMessage = "ERROR CreateUpdateCongregation(): " + ex.ToString();
            }
        }

        #endregion

    }
}
