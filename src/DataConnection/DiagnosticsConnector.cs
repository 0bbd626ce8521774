/*
 * Connects the program to a Firestore diagnostics database in Firebase, and reads and writes
 * diagnostics reports, feedback and help-person records there. The constructor starts two
 * background tasks. One sets a server time; the other fills in country and IP settings.
 * CreateDiagnosticsConnectionAsync must run before the database methods. It posts an encrypted
 * request token to a cloud function, signs in with the custom token returned, and builds the
 * shared db with per-call bearer credentials. The fields db, firebaseAuth and internetTime are
 * shared across all methods. Failures are swallowed and turned into false, null, an empty response
 * or an error string rather than thrown.
 */
using Firebase.Auth;
using Firebase.Storage;
using Flurl.Http;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using static JW_Scheduler.UI_Objects.ProgramConstants;
using Microsoft.CSharp.RuntimeBinder;
using System.Net.Http;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Connection to Diagnostics Database in Firebase
    /// </summary>
    public class DiagnosticsConnector
    {
        /// <summary>
        /// The shared program data. Settings, Config, Congregation and the app objects are read
        /// from it, and DiagnosticsReport and some Settings fields are written back into it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Omits default-valued properties when serializing. Combined with SetOptions.MergeAll, a
        /// property left at its default is not sent, so the value already stored in Firestore is
        /// kept.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore };
        /// <summary>
        /// Stays null until CreateDiagnosticsConnectionAsync succeeds. SendDiagnostics checks it,
        /// but the help-person methods do not; there a null db throws and is reported through the
        /// returned error string.
        /// </summary>
        private FirestoreDb db;
        /// <summary>
        /// Replaced whenever the call interceptor refreshes an expired token, so later calls see
        /// the fresh token.
        /// </summary>
        private FirebaseAuthLink firebaseAuth;
        /// <summary>
        /// Starts as the default DateTime (year 1) until SetInternetTime finishes. The year window
        /// in SendDiagnostics rejects that default, so no report goes out with an unset time.
        /// </summary>
        private DateTime internetTime;

        public DiagnosticsConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            // Both tasks are fire-and-forget, so the constructor returns before they finish; each
            // catches its own exceptions.
            _ = Task.Run(() => SetInternetTime());
            _ = Task.Run(() => SetCountry());
        }

        /// <summary>
        /// Creates an authenticated dignostics connection
        /// </summary>
        /// <returns></returns>
        public async Task CreateDiagnosticsConnectionAsync()
        {
            //Authenticate
            try
            {
                // The plain token is the settings GUID, TOKEN_DELIMITER and DIAG_CODE joined
                // together, encrypted with DIAG_TOKEN_CODE as the key.
                string encryptedRequestToken = TokenGenerator.Encrypt(JWSchedulerDataObject.Settings.GUID + TOKEN_DELIMITER + JWSchedulerDataObject.Config.DIAG_CODE, JWSchedulerDataObject.Config.DIAG_TOKEN_CODE);
                // On any failure this returns an empty response whose token is null, so the check
                // below skips creating db.
                var result = await GetDiagnosticsAuthenticationToken(encryptedRequestToken);
                if (!string.IsNullOrWhiteSpace(result.token))
                {
                    // CreateFirestoreDbWithToken returns null on failure, so db can end up null
                    // here even with a token.
                    db = CreateFirestoreDbWithToken(result.token);
                }
            }
            catch (RpcException)
            {
                //no internet or Firebase Validation Date (WorkerResponse) failed, returning.
                return;
            }
            catch (Exception)
            {
                //some other problem, returning.
                return;
            }
        }

        /// <summary>
        /// Creates an authenticated connection to Firebase given a Custom Auth Token
        /// </summary>
        /// <param name="token"></param>
        /// <returns>An instance of FirestoreDb</returns>
        private FirestoreDb CreateFirestoreDbWithToken(string token)
        {
            try
            {
                //Authenticate Firebase
                var authProvider = new FirebaseAuthProvider(new FirebaseConfig(JWSchedulerDataObject.Config.FIREBASE_JWS_DIAGNOSTICS_WEB_API));
                // .Result blocks this thread until sign-in completes. A failure surfaces as an
                // AggregateException, which the general catch handles.
                firebaseAuth = authProvider.SignInWithCustomTokenAsync(token).Result;

                //Create channel
                CallCredentials callCredentials = CallCredentials.FromInterceptor(async (context, metadata) =>
                {
                    // The interceptor runs before each gRPC call, so an expired sign-in is
                    // refreshed on demand instead of once at startup.
                    if (firebaseAuth.IsExpired())
                    {
                        firebaseAuth = await firebaseAuth.GetFreshAuthAsync();
                    }
                    if (!string.IsNullOrEmpty(firebaseAuth.FirebaseToken))
                    {
                        // Clearing first leaves exactly one authorization entry, holding the
                        // current token.
                        metadata.Clear();
                        metadata.Add("authorization", "Bearer " + firebaseAuth.FirebaseToken);
                    }
                });
                // gRPC only attaches call credentials over a secure channel, so the bearer
                // interceptor is paired with SSL credentials.
                ChannelCredentials channelCredentials = ChannelCredentials.Create(new SslCredentials(), callCredentials);
                var firestoreClient = new FirestoreClientBuilder { ChannelCredentials = channelCredentials }.Build();
                // The Firestore project ID comes from config; every call on the returned db goes
                // through the authenticated client built above.
                return FirestoreDb.Create(JWSchedulerDataObject.Config.FIREBASE_JWS_DIAGNOSTICS_NAME, firestoreClient);
            }
            catch (RpcException)//no internet or Firebase Validation Date (WorkerResponse) failed, returning.
            {
                return null;
            }
            catch (Exception)//some other problem, returning.
            {
                return null;
            }
        }

        /// <summary>
        /// Requests an authentication token for the diagnostics database
        /// </summary>
        private async Task<AuthenticationTokenResponse> GetDiagnosticsAuthenticationToken(string requestToken)
        {
            try
            {
                // Flurl serializes the request as JSON and deserializes the reply. HTTP error
                // statuses throw and land in the general catch below.
                var result = await JWSchedulerDataObject.Config.FIREBASE_JWS_DIAGNOSTICS_AUTH_FUNCTION
                        .WithHeader("Content-Type", "application/json; charset=utf-8")
                        .PostJsonAsync(new AuthenticationTokenRequest(requestToken))
                        .ReceiveJson<AuthenticationTokenResponse>();

                return result;
            }
            catch (RpcException)
            {
                //no internet or Firebase Validation Date (WorkerResponse) failed, returning empty authenticationTokenResponse.
                return new AuthenticationTokenResponse();
            }
            catch (Exception)
            {
                //some other problem, returning empty authenticationTokenResponse.
                return new AuthenticationTokenResponse();
            }
        }

        /// <summary>
        /// Retreives server time using Google response headers and sets the DateTime variable.
        /// </summary>
        /// <returns></returns>
        private async Task SetInternetTime()
        {
            try
            {
                // Get DateTime from headers.
                var webRequest = WebRequest.Create("https://www.google.com");
                // FromAsync wraps the Begin/End request pair into an awaitable Task.
                var response = (HttpWebResponse)await Task.Factory.FromAsync(webRequest.BeginGetResponse, webRequest.EndGetResponse, null);
                // The HTTP Date header is in RFC 1123 form, such as a weekday, day, month name,
                // year and time followed by GMT. With AssumeUniversal and no AdjustToUniversal,
                // ParseExact converts the result to local time with Kind Local; later
                // ToUniversalTime calls convert it back to UTC.
                internetTime = DateTime.ParseExact(response.Headers["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                        CultureInfo.InvariantCulture.DateTimeFormat,
                        DateTimeStyles.AssumeUniversal);
            }
            catch (Exception)
            {
                // A second source is tried the same way. If that also fails, the local system
                // clock in UTC is used, so internetTime is always set once this task ends.
                try
                {
                    // Google failed. Get DateTime from Microsoft headers
                    var webRequest = WebRequest.Create("http://www.microsoft.com");
                    var response = (HttpWebResponse)await Task.Factory.FromAsync(webRequest.BeginGetResponse, webRequest.EndGetResponse, null);
                    internetTime = DateTime.ParseExact(response.Headers["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                        CultureInfo.InvariantCulture.DateTimeFormat,
                        DateTimeStyles.AssumeUniversal);
                }
                catch (Exception)
                {
                    // Microsoft failed. Get DateTime from System
                    internetTime = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Reads the Country from Windows and via the IP Address
        /// </summary>
        /// <returns></returns>
        private async Task SetCountry()
        {
            try
            {
                RegionInfo regionInfo = RegionInfo.CurrentRegion;
                // Stored before any network call, so the Windows region survives even if the
                // lookup below fails.
                JWSchedulerDataObject.Settings.CountryWindows = regionInfo.EnglishName;
                // Asks the service for only two fields: the caller's public IP address (query) and
                // country.
                string url = "http://ip-api.com/json/?fields=query,country";
                // Without a type argument, the result is a dynamic Json.NET object, read below by
                // key.
                dynamic jsonResult = JsonConvert.DeserializeObject(await new WebClient() { Encoding = Encoding.UTF8 }.DownloadStringTaskAsync(url));
                JWSchedulerDataObject.Settings.CountryInternet = (string)jsonResult["country"];
                // Any failure here is swallowed by the empty catch, so CountryInternet and
                // MyIPAddress may simply stay unset.
                JWSchedulerDataObject.Settings.MyIPAddress = (string)jsonResult["query"];
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Check the Congregation ID
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckCongregationIDAsync(string congregationID)
        {
            // Without a sign-in the cloud function is never called, and the answer is false.
            if (firebaseAuth != null)
            {
                try
                {
                    // Uses the token as it stands in firebaseAuth; unlike the gRPC interceptor,
                    // nothing here refreshes an expired token first.
                    var result = await JWSchedulerDataObject.Config.FIREBASE_JWS_CHECK_ID_FUNCTION
                        .WithHeader("Content-Type", "application/json; charset=utf-8")
                        .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                        .PostJsonAsync(new CheckCongregationIDRequest(congregationID))
                        .ReceiveJson<CheckCongregationIDResponse>();

                    // Only an explicit true in the response counts; a null response, or a false
                    // result, gives false.
                    if (result != null)
                    {
                        if(result.result == true)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                catch (RpcException)
                {
                    //no internet or Firebase Validation Date (WorkerResponse) failed, returning.
                    return false;
                }
                catch (Exception)
                {
                    //some other problem, returning.
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the DiagnosticsReport info to Firebase
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SendDiagnostics()
        {
            try
            {
                // Sends only with a connection and a plausible server time. The default year 1
                // left by an unfinished SetInternetTime fails this test, and the method then still
                // returns true without writing anything.
                if (db != null && internetTime.Year > 2023 && internetTime.Year < 2050)
                {
                    // The report expires six months after the server time. The same expiry is
                    // written to the cIDs document below.
                    JWSchedulerDataObject.DiagnosticsReport.expiryDate = internetTime.AddMonths(6).ToUniversalTime();

                    JWSchedulerDataObject.DiagnosticsReport.Country = JWSchedulerDataObject.GetCongregationCountryEnglish;
                    JWSchedulerDataObject.DiagnosticsReport.ProgramStatus = Enum.GetName(typeof(ProgramStatusTypes), JWSchedulerDataObject.ProgramStatus);
                    JWSchedulerDataObject.DiagnosticsReport.ProgramLanguage = JWSchedulerDataObject.ProgramLanguage.EnglishName;
                    JWSchedulerDataObject.DiagnosticsReport.ProgramVersion = PROGRAM_VERSION;
                    JWSchedulerDataObject.DiagnosticsReport.ProgramBuild = BUILD_VERSION;
                    // True when the registration key is any of the four LFM types.
                    JWSchedulerDataObject.DiagnosticsReport.LFMRegistration = ((JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.IndividualLFM)
                        || (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationBronzeLFM)
                        || (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationSilverLFM)
                        || (JWSchedulerDataObject.RegistrationKey.Type == RegistrationKeyTypes.CongregationGoldLFM));
                    JWSchedulerDataObject.DiagnosticsReport.CongregationID = JWSchedulerDataObject.Congregation.ID;
                    JWSchedulerDataObject.DiagnosticsReport.CongregationLanguage = JWSchedulerDataObject.CongregationLanguage.EnglishName;
                    JWSchedulerDataObject.DiagnosticsReport.CountryCode = JWSchedulerDataObject.Congregation.CountryCode;
                    JWSchedulerDataObject.DiagnosticsReport.SharingEnabled = JWSchedulerDataObject.Congregation.CongregationSharingEnabled;
                    if (JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
                    {
                        // Resolves the configured region ID to its server name; the result is null
                        // when no region matches.
                        JWSchedulerDataObject.DiagnosticsReport.SharingRegion = JWSchedulerDataObject.SharingRegions.Where(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion).FirstOrDefault()?.ServerName;
                        if (JWSchedulerDataObject.SharedPersons != null && JWSchedulerDataObject.SharedPersons.Count > 0)
                        {
                            // Counts only persons connected within the past year by the local
                            // clock. With an empty or null list, SharedPersons keeps whatever
                            // value it already had.
                            JWSchedulerDataObject.DiagnosticsReport.SharedPersons = JWSchedulerDataObject.SharedPersons.Count(x => x.LastConnected > DateTime.Now.AddYears(-1));
                        }
                    }

                    JWSchedulerDataObject.DiagnosticsReport.AppEnabled = JWSchedulerDataObject.CongregationApp.AppEnabled;
                    if (JWSchedulerDataObject.CongregationApp.AppEnabled)
                    {
                        JWSchedulerDataObject.DiagnosticsReport.AllowAppSubmitReport = JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowAllowDataProcessingMessage = JWSchedulerDataObject.CongregationApp.AppShowAllowDataProcessingMessage;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowPublishers = JWSchedulerDataObject.CongregationApp.AppShowPublisherInformation;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowMyFieldServiceHistory = JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory;
                        JWSchedulerDataObject.DiagnosticsReport.AppAllowAwayPeriods = JWSchedulerDataObject.CongregationApp.AppAllowAwayPeriods;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowTerritories = JWSchedulerDataObject.CongregationApp.AppShowTerritories;
                        JWSchedulerDataObject.DiagnosticsReport.SendFieldServiceAssignments = JWSchedulerDataObject.CongregationApp.SendFieldServiceAssignments;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowCLMTimingOnSchedule = JWSchedulerDataObject.CongregationApp.AppShowCLMTimingOnSchedule;
                        JWSchedulerDataObject.DiagnosticsReport.AppShowContactDetailsOnCLM = JWSchedulerDataObject.CongregationApp.AppShowContactDetailsOnCLM;
                    }

                    JWSchedulerDataObject.DiagnosticsReport.PSSharingEnabled = JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled;
                    JWSchedulerDataObject.DiagnosticsReport.PasswordProtected = JWSchedulerDataObject.Settings.PasswordProtectProgram;
                    // These flags are only ever set to true here, never reset, so a true from an
                    // earlier run stays in the report.
                    if (JWSchedulerDataObject.Congregation.ImportedFromKHS)
                    {
                        JWSchedulerDataObject.DiagnosticsReport.ImportedFromKHS = true;
                    }
                    if (JWSchedulerDataObject.Congregation.ImportedFromCLMExplorer)
                    {
                        JWSchedulerDataObject.DiagnosticsReport.ImportedFromCLMExplorer = true;
                    }
                    if (JWSchedulerDataObject.Congregation.ImportedFromTSWin)
                    {
                        JWSchedulerDataObject.DiagnosticsReport.ImportedFromTSWin = true;
                    }
                    if (JWSchedulerDataObject.Congregation.ImportedFromHourglass)
                    {
                        JWSchedulerDataObject.DiagnosticsReport.ImportedFromHourglass = true;
                    }
                    if (JWSchedulerDataObject.Congregation.ImportedDate != null)
                    {
                        // SpecifyKind relabels the value as UTC without shifting it. Firestore's
                        // .NET client accepts only UTC DateTime values, which is also why
                        // ToUniversalTime is applied to each date written.
                        JWSchedulerDataObject.DiagnosticsReport.ImportedDate = DateTime.SpecifyKind(JWSchedulerDataObject.Congregation.ImportedDate.Value, DateTimeKind.Utc);
                    }
                    var machine = HelperMethods.GetMachineManufacturerModel();
                    JWSchedulerDataObject.DiagnosticsReport.Manufacturer = machine.manufacturer;
                    JWSchedulerDataObject.DiagnosticsReport.Model = machine.model;

                    // All sets are queued in one batch and applied together at the commit below;
                    // if the commit fails, none of them is written.
                    WriteBatch batch = db.StartBatch();
                    //Update the cID expiry date
                    var diagCcRef = db.Collection("cIDs").Document(JWSchedulerDataObject.Congregation.ID);
                    // MergeAll with a one-property object updates only expiryDate on the
                    // congregation's cIDs document and leaves its other fields alone.
                    batch.Set(diagCcRef, new
                    {
                        expiryDate = internetTime.AddMonths(6).ToUniversalTime()
                    }, SetOptions.MergeAll);

                    //Upload the diagnostics report
                    var diagnosticsReportsRef = db.Collection("diagnostics").Document("diagnosticReports").Collection(internetTime.ToString("yyyy-MM")).Document(JWSchedulerDataObject.Settings.GUID);
                    // Round-tripping through JSON turns the report into an ExpandoObject, which
                    // Firestore stores as a map of fields. Default-valued properties are dropped
                    // by jsonSettings.
                    dynamic diagnosticsReport = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(JWSchedulerDataObject.DiagnosticsReport, jsonSettings));
                    // Reports are grouped by a yyyy-MM collection of the server time and keyed by
                    // the settings GUID. Sending again in the same month merges into the same
                    // document; a new month creates a new one.
                    batch.Set(diagnosticsReportsRef, diagnosticsReport, SetOptions.MergeAll);


                    //feedback
                    if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.FeedbackPositiveText))
                    {
                        // Feedback is added only when the positive text is non-blank, and it
                        // expires after four months rather than six.
                        dynamic feedback = new ExpandoObject();
                        feedback.expiryDate = internetTime.AddMonths(4).ToUniversalTime();
                        feedback.firstName = JWSchedulerDataObject.Settings.FirstName;
                        feedback.country = JWSchedulerDataObject.GetCongregationCountryEnglish;
                        feedback.region = JWSchedulerDataObject.FeedbackRegion;
                        feedback.feedbackPositiveText = JWSchedulerDataObject.FeedbackPositiveText;
                        feedback.feedbackAgreeWebsite = JWSchedulerDataObject.FeedbackAgreeWebsite;
                        feedback.date = internetTime.ToUniversalTime();
                        // Document() with no ID generates a new ID, so every send adds a separate
                        // feedback document instead of overwriting one.
                        var feedbackReportsRef = db.Collection("feedback").Document("feedbackReports").Collection(internetTime.ToString("yyyy-MM")).Document();
                        batch.Set(feedbackReportsRef, feedback, SetOptions.MergeAll);
                    }

                    // A failure here, or anywhere above, is caught and returns false.
                    await batch.CommitAsync();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one hp document per help person. The plain fields c, r and h exist for querying
        /// in GetHelpPersons, while the full record is stored encrypted in data. An empty string
        /// means success; otherwise the exception text is returned.
        /// </summary>
        public async Task<string> SendMyHelpPersonData(HelpPerson helpPerson)
        {
            try
            {


                WriteBatch batch = db.StartBatch();
                var hpRef = db.Collection("hp").Document(helpPerson.ID);
                dynamic t = new ExpandoObject();
                t.c = helpPerson.CountryCode;
                t.r = helpPerson.RegionCode;
                List<string> hs = new List<string>();
                // h lists the integer codes of help types whose value is non-zero, as strings. For
                // example, a key cast to 3 with value 1 gives "3". GetHelpPersons matches this
                // with WhereArrayContains, so its helpType must be the same numeric string.
                foreach (var h in helpPerson.HelpOffered.Where(x => (int)x.Value != 0))
                {
                    hs.Add(((int)h.Key).ToString());
                }
                t.h = hs;
                // The key is the person ID followed by HP_CODE. GetHelpPersons rebuilds it from
                // the document ID, so the document ID and helpPerson.ID must stay equal.
                t.data = StringCipher.EncryptSharingData2024(JsonConvert.SerializeObject(helpPerson, jsonSettings), helpPerson.ID + JWSchedulerDataObject.Config.HP_CODE);
                // The expiry date is converted to UTC because Firestore accepts only UTC DateTime
                // values.
                t.expiryDate = helpPerson.ExpiryDate.ToUniversalTime();
                // MergeAll updates the named fields and keeps any other fields already on an
                // existing document.
                batch.Set(hpRef, t, SetOptions.MergeAll);
                await batch.CommitAsync();
                return "";
            }
            catch (Exception Ex)
            {
                return $"DiagnosticsConnector - SendMyHelpPersonData() Error: {Ex.ToString()}";
            }
        }

        public async Task<string> RemoveMyHelpPersonData(HelpPerson helpPerson)
        {
            try
            {
                // Deletes by the same ID used as the document key in SendMyHelpPersonData.
                await db.Collection("hp").Document(helpPerson.ID).DeleteAsync();
                return "";
            }
            catch (Exception Ex)
            {
                return $"DiagnosticsConnector - RemoveMyHelpPersonData() Error: {Ex.ToString()}";
            }
        }

        /// <summary>
        /// Returns matching help persons plus an error string; the string is empty on success.
        /// </summary>
        public async Task<(List<HelpPerson>, string)> GetHelpPersons(string countryCode, string regionCode, string helpType, string languageCode)
        {
            List<HelpPerson> helpPersons = new List<HelpPerson>();
            try
            {
                // All three filters must match: country code, region code, and helpType present in
                // the h array.
                Query query = db.Collection("hp").WhereEqualTo("c", countryCode).WhereEqualTo("r", regionCode).WhereArrayContains("h", helpType);
                QuerySnapshot querySnapshot = await query.GetSnapshotAsync();
                foreach (var document in querySnapshot.Documents)
                {
                    // Only the data field is used; c, r, h and expiryDate are ignored when
                    // rebuilding each person.
                    Dictionary<string, object> hitElement = document.ToDictionary();
                    foreach (var kv in hitElement)
                    {
                        if (kv.Key == "data")
                        {
                            try
                            {
                                // Tries the newer cipher first. If it returns the
                                // UNABLE_TO_DECRYPT sentinel or throws, the older Decrypt is tried
                                // with the same key. Records that still fail are skipped silently.
                                string decryptedData = StringCipher.DecryptSharingData2024(kv.Value.ToString(), document.Id + JWSchedulerDataObject.Config.HP_CODE);
                                if (decryptedData != "UNABLE_TO_DECRYPT")
                                {
                                    helpPersons.Add(JsonConvert.DeserializeObject<HelpPerson>(decryptedData));
                                }
                                else
                                {
                                    decryptedData = StringCipher.Decrypt(kv.Value.ToString(), document.Id + JWSchedulerDataObject.Config.HP_CODE);
                                    if (decryptedData != "UNABLE_TO_DECRYPT")
                                    {
                                        helpPersons.Add(JsonConvert.DeserializeObject<HelpPerson>(decryptedData));
                                    }
                                }
                            }
                            catch
                            {
                                // A throw from the older Decrypt or from deserializing here
                                // escapes to the outer catch and ends the whole read.
                                string decryptedData = StringCipher.Decrypt(kv.Value.ToString(), document.Id + JWSchedulerDataObject.Config.HP_CODE);
                                if (decryptedData != "UNABLE_TO_DECRYPT")
                                {
                                    helpPersons.Add(JsonConvert.DeserializeObject<HelpPerson>(decryptedData));
                                }
                            }
                        }
                    }
                }
                return (helpPersons, "");
            }
            catch (Exception Ex)
            {
                // Returns the persons collected before the failure together with the error text,
                // so the list may be partial.
                return (helpPersons, $"DiagnosticsConnector - GetHelpPersons() Error: {Ex.ToString()}");
            }
        }
    }
}
