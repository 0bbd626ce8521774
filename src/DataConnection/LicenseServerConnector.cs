/*
 * Connects the program to a license server by sending an encrypted token made from the settings
 * GUID and the license code. The server's reply is a custom token, which is used to sign in to
 * Firebase and to build a Firestore client whose gRPC calls carry the current Firebase ID token.
 * CreateLicenseServerConnectionAsync must run first, because it fills the shared db and
 * firebaseAuth fields that the other public methods read. Without it, GetRegistrationKeyAsync
 * reports that it is unable to connect and UpdateProgramStatus writes nothing. Key lookup and
 * free-trial creation post to HTTP functions with the ID token as bearer, while status updates
 * merge into a Firestore users document, and failures become silent returns or result values
 * rather than exceptions.
 */
using Firebase.Auth;
using Flurl.Http;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public class LicenseServerConnector
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Stays null until a connection succeeds; UpdateProgramStatus checks it before writing.
        /// </summary>
        private FirestoreDb db;
        /// <summary>
        /// Set by sign-in before the Firestore client is built, so it can be non-null while db is
        /// null if the build fails; the interceptor replaces it once it expires.
        /// </summary>
        private FirebaseAuthLink firebaseAuth;

        public LicenseServerConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Any failure, including a blank token in the reply, leaves db as it was, so callers learn
        /// of it only through the other methods' results.
        /// </summary>
        public async Task CreateLicenseServerConnectionAsync()
        {
            try
            {
                // Plain text is GUID, delimiter, license code, encrypted with the sharing token
                // code as the key.
                string tempToken = TokenGenerator.Encrypt(JWSchedulerDataObject.Settings.GUID + ProgramConstants.TOKEN_DELIMITER + JWSchedulerDataObject.Config.LICENSE_CODE, JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
                var response = await GetLicenseServerAuthenticationToken(tempToken);

                if (!string.IsNullOrWhiteSpace(response.token))
                {
                    db = CreateFirestoreDbWithToken(response.token);
                }
            }
            catch (RpcException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Posts the token wrapped as a data property; on any error it returns a newly constructed
        /// response instead of throwing.
        /// </summary>
        private async Task<AuthenticationTokenResponse> GetLicenseServerAuthenticationToken(string requestToken)
        {
            try
            {
                return await JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_AUTH_FUNCTION
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .PostJsonAsync(new
                    {
                        data = requestToken
                    })
                    .ReceiveJson<AuthenticationTokenResponse>();
            }
            catch (RpcException)
            {
                return new AuthenticationTokenResponse();
            }
            catch (Exception)
            {
                return new AuthenticationTokenResponse();
            }
        }
        private FirestoreDb CreateFirestoreDbWithToken(string token)
        {
            try
            {
                FirebaseAuthProvider auth = new FirebaseAuthProvider(new FirebaseConfig(JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_WEB_API));
                // Waits on the asynchronous sign-in and keeps the link in the field so the
                // interceptor and the HTTP calls share one token.
                firebaseAuth = auth.SignInWithCustomTokenAsync(token).Result;

                // Runs before each gRPC call: it refreshes an expired link, then clears the
                // outgoing metadata and adds a bearer authorization header; with an empty token it
                // returns early and the call goes out without that header.
                CallCredentials credentials = CallCredentials.FromInterceptor(async (context, metadata) =>
                {
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }

                    if (string.IsNullOrEmpty(firebaseAuth.FirebaseToken))
                        return;

                    metadata.Clear();
                    metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);
                });

                // Per-call credentials in gRPC need a secure channel, so the interceptor is
                // combined with SslCredentials.
                ChannelCredentials channelCredentials = ChannelCredentials.Create(new SslCredentials(), credentials);
                FirestoreClientBuilder builder = new FirestoreClientBuilder { ChannelCredentials = channelCredentials };

                return FirestoreDb.Create(JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_NAME, builder.Build());
            }
            catch (RpcException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the result, key string and error message; the key is filled only on KeyFound and
        /// the message only on failures, both otherwise staying empty.
        /// </summary>
        public async Task<(GetRegistrationKeyResultTypes, string, string)> GetRegistrationKeyAsync()
        {
            GetRegistrationKeyResultTypes requestedKeyResult = GetRegistrationKeyResultTypes.Error;
            string registrationKeyString = "";
            string errorMessage = "";
            // Built before the try, so an exception here, such as from a null email or
            // congregation, reaches the caller instead of becoming an error result.
            string registrationToken = CreateRefreshLicenseKeyRequestToken(JWSchedulerDataObject.Settings.Email.Trim(), JWSchedulerDataObject.Congregation.ID, JWSchedulerDataObject.Settings.GUID);

            try
            {
                if (firebaseAuth != null)
                {
                    var response = await JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_GET_KEY_FUNCTION
                        .WithHeader("Content-Type", "application/json; charset=utf-8")
                        .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                        .PostJsonAsync(new
                        {
                            data = registrationToken
                        })
                        .ReceiveJson<RegistrationKeyResponse>();

                    if (response != null)
                    {
                        // Matched exactly; anything other than FOUND or NOT_FOUND, including an
                        // empty result, is reported as an error with the server's message
                        // attached.
                        if (response.result == "FOUND")
                        {
                            requestedKeyResult = GetRegistrationKeyResultTypes.KeyFound;
                            registrationKeyString = response.keyString;
                        }
                        else if (response.result == "NOT_FOUND")
                        {
                            requestedKeyResult = GetRegistrationKeyResultTypes.KeyNotFound;
                        }
                        else
                        {
                            requestedKeyResult = GetRegistrationKeyResultTypes.Error;
                            errorMessage = "response errorMessage: " + response.errorMessage;
                        }
                    }
                    else
                    {
                        errorMessage = "ERROR: NO RESPONSE!";
                    }
                }
                else
                {
                    errorMessage = "ERROR: Unable to connect.";
                }

                return (requestedKeyResult, registrationKeyString, errorMessage);
            }
            catch (RpcException)
            {
                // Connection failures from gRPC, Flurl and the web stack share one user-facing
                // message, while other exceptions keep their type and full text.
                errorMessage = "Connection Error: Cannot connect to our license servers. Please try again or check your internet connection.";
                return (requestedKeyResult, registrationKeyString, errorMessage);
            }
            catch (FlurlHttpException)
            {
                errorMessage = "Connection Error: Cannot connect to our license servers. Please try again or check your internet connection.";
                return (requestedKeyResult, registrationKeyString, errorMessage);
            }
            catch (System.Net.WebException)
            {
                errorMessage = "Connection Error: Cannot connect to our license servers. Please try again or check your internet connection.";
                return (requestedKeyResult, registrationKeyString, errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = "GetRegistrationKey Error: " + ex.GetType() + " " + ex.ToString();
                return (requestedKeyResult, registrationKeyString, errorMessage);
            }

        }

        /// <summary>
        /// Merges the user's status into users/{MD5 of trimmed email}; arguments left null fall
        /// back to the values held in the data object.
        /// </summary>
        public async Task UpdateProgramStatus(ProgramStatusTypes? programStatus = null, DateTime? registrationExpiryDate = null)
        {
            dynamic dataObject = new ExpandoObject();
            dataObject.programStatus = programStatus ?? JWSchedulerDataObject.ProgramStatus;
            // SpecifyKind only relabels the value as UTC without converting it, so a local expiry
            // is stored with its clock time unchanged.
            dataObject.registrationExpiryDate = DateTime.SpecifyKind(registrationExpiryDate ?? JWSchedulerDataObject.RegistrationKey.ExpiryDate, DateTimeKind.Utc);
            dataObject.firstNameEncrypted = TokenGenerator.Encrypt(JWSchedulerDataObject.Settings.FirstName, JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
            dataObject.emailEncrypted = TokenGenerator.Encrypt(JWSchedulerDataObject.Settings.Email.Trim(), JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
            dataObject.lastAccessed = DateTime.UtcNow;
            dataObject.congregationID = JWSchedulerDataObject?.Congregation?.ID ?? "";
            dataObject.admin = JWSchedulerDataObject.UserAccess.HasCongregationAdministrationAccess;
            // Recomputed as four months past the current UTC time on every update.
            dataObject.expiryDate = DateTime.UtcNow.AddMonths(4);

            if (db != null)
            {
                var userDoc = db.Collection("users").Document(HelperMethods.GetMD5Hash(JWSchedulerDataObject.Settings.Email.Trim()));
                WriteBatch updateUserBatch = db.StartBatch();
                // MergeAll overwrites only the fields set on the object, keeping any others
                // already in the document.
                updateUserBatch.Set(userDoc, dataObject, SetOptions.MergeAll);
                try
                {
                    // Commit errors are ignored, so a failed write leaves the document as it was
                    // and the caller is not told.
                    await updateUserBatch.CommitAsync();
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Sends the free-trial request and ignores the reply; any exception, including one from
        /// not being signed in, ends the call silently.
        /// </summary>
        public async Task CreateFreeTrialKey(DateTime expiry)
        {
            string requestToken = CreateFreeTrialKeyRequestToken(expiry);

            try
            {
                var response = await JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_LICENSE_SERVER_CREATE_FREE_TRIAL_KEY_FUNCTION
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                    .PostJsonAsync(new
                    {
                        data = requestToken
                    });
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Joins email, congregation ID and computer ID as a, delimiter, b, delimiter, c before
        /// encrypting with the sharing token code.
        /// </summary>
        private string CreateRefreshLicenseKeyRequestToken(string email, string congregationID, string computerID)
        {
            return TokenGenerator.Encrypt(email + ProgramConstants.TOKEN_DELIMITER + congregationID + ProgramConstants.TOKEN_DELIMITER + computerID, JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
        }
        private string CreateFreeTrialKeyRequestToken(DateTime expiry)
        {
            // A default expiry becomes six months before the current local time; the plain text is
            // then the date as yyyy-MM-dd, the delimiter and the trimmed email.
            if (expiry == default) expiry = DateTime.Now.AddMonths(-6);

            return TokenGenerator.Encrypt(expiry.ToString("yyyy-MM-dd") + ProgramConstants.TOKEN_DELIMITER + JWSchedulerDataObject.Settings.Email.Trim(), JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
        }
    }
}
