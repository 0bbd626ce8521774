/*
 * Shares this congregation's public speaker data and speaker requests with other congregations
 * through circuits stored in Firestore. The public operations sign in through EnsureSignedIn
 * first, which under a one-slot semaphore reuses or rebuilds a single FirestoreDb and Firebase
 * sign-in per congregation ID, so CircuitDocument and the private receive helpers may only run
 * after it succeeded. Operations read and write the circuit, congregation and request documents,
 * encrypting fields with a key derived from the circuit ID, and copy what they receive into
 * JWSchedulerDataObject's lists. Exceptions inside these operations are logged and returned as an
 * Error status and message by ErrorResult.
 */
using Firebase.Auth;
using Flurl.Http;
using Google.Cloud.Firestore;
using Google.Cloud.Firestore.V1;
using Grpc.Core;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Public speaker sharing between the congregations of a circuit, through the public speaker sharing Firestore project
    /// (Config FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_*). Signs in like SharingConnector: a request token to the sign-in
    /// function gives a custom token, Firebase.Auth turns it into an ID token, and FirestoreDb is opened with it.
    ///
    /// Layout:
    ///   circuits/{circuitID}                              name*, locationID, deleted, ts, expiryDate, createdBy
    ///   circuits/{circuitID}/congregations/{congHash}     id*, name*, circuitID*, circuitName*, cobe*, ptc*, ptcEmail*,
    ///                                                     status (CircuitSharedCongregationStatuses), type (CircuitSharedTypes),
    ///                                                     deleted, ts, expiryDate, v, data* (the congregation and its speakers)
    ///   circuits/{circuitID}/requests/{requesterHash}_{requestID}   rq, rd (congregation hashes), by, ts, expiryDate, data* (the request)
    /// (* = compressed and encrypted with the circuit's key; congHash = HelperMethods.GetCongregationIDHash)
    /// </summary>
    public class PublicSpeakerSharingConnector
    {
        /// <summary>
        /// Firestore paths are built from these names, so a change reads and writes other
        /// collections.
        /// </summary>
        private const string CIRCUITS = "circuits";
        private const string CONGREGATIONS = "congregations";
        private const string REQUESTS = "requests";

        /// <summary>
        /// The program's data: congregation ID, config keys, local lists and the file writer used
        /// after changes.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// One slot: only one EnsureSignedIn call at a time checks or rebuilds db and firebaseAuth,
        /// so concurrent operations do not sign in twice.
        /// </summary>
        private readonly SemaphoreSlim _signInLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null until a sign-in succeeds, and cleared again when one fails; CircuitDocument throws
        /// NullReferenceException while it is null.
        /// </summary>
        private FirestoreDb db;
        /// <summary>
        /// Replaced inside the call-credentials interceptor when its token has expired, so later
        /// calls use the refreshed sign-in.
        /// </summary>
        private FirebaseAuthLink firebaseAuth;
        /// <summary>
        /// The congregation ID the cached db and sign-in belong to; a different current ID forces a
        /// new sign-in.
        /// </summary>
        private string _signedInCongregationID = "";

        /// <summary>
        /// Holds the data object only; no connection is made until the first sign-in.
        /// </summary>
        public PublicSpeakerSharingConnector(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        //=======================================================================
        #region Connect

        /// <summary>Signs in (once) and refreshes the circuit's status: my congregation's status in it.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> Connect(Circuit circuit)
        {
            try
            {
                // Checked before signing in, so a missing circuit costs no server call.
                if (circuit == null || string.IsNullOrWhiteSpace(circuit.ID))
                {
                    return (PublicSpeakerSharingStatus.Error, "Connect Error: no circuit.");
                }

                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                // A circuit being created has no documents yet.
                if (circuit.Status == CircuitSharedCongregationStatuses.Create)
                {
                    return (PublicSpeakerSharingStatus.Connected, "");
                }

                // A missing or deleted circuit document leaves the status NotRequested, which is
                // then stored on the local circuit.
                DocumentSnapshot circuitDocument = await CircuitDocument(circuit.ID).GetSnapshotAsync();
                CircuitSharedCongregationStatuses status = CircuitSharedCongregationStatuses.NotRequested;
                if (IsLiveDocument(circuitDocument))
                {
                    status = await GetMyStatus(circuit.ID);

                    // Only Approved and Guest members push expiryDate forward; MergeAll writes
                    // that one field and keeps the rest of the circuit document.
                    if (status == CircuitSharedCongregationStatuses.Approved || status == CircuitSharedCongregationStatuses.Guest)
                    {
                        // Members keep the circuit from expiring.
                        await CircuitDocument(circuit.ID).SetAsync(new Dictionary<string, object>
                        {
                            ["expiryDate"] = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_SHARING_CONGREGATION),
                        }, SetOptions.MergeAll);
                    }
                }

                // Applies the status to the given circuit and to the matching circuit in
                // JWSchedulerDataObject.Circuits.
                SetCircuitStatus(circuit, status);

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                // Sign-in failures come back as messages above; exceptions from the reads and
                // writes end here.
                return ErrorResult("Connect", ex);
            }
        }

        /// <summary>
        /// Returns (true, "") when a usable db exists, else (false, message); exceptions are caught
        /// inside, so callers only check the flag.
        /// </summary>
        private async Task<(bool, string)> EnsureSignedIn()
        {
            string congregationID = JWSchedulerDataObject.Congregation.ID;
            // An invalid ID fails before the semaphore is taken, so this return needs no Release.
            if (!HelperMethods.IsCongregationIDValid(congregationID))
            {
                return (false, "Congregation ID invalid.");
            }

            // Every return after this point is inside the try, so the finally releases the slot on
            // each path.
            await _signInLock.WaitAsync();
            try
            {
                // Cache hit: reused only when all three match; switching to another congregation
                // ID signs in again.
                if (db != null && firebaseAuth != null && _signedInCongregationID == congregationID)
                {
                    return (true, "");
                }

                // Cleared before the new attempt, so a failure below leaves no db that the cache
                // check could reuse.
                db = null;
                firebaseAuth = null;

                Config config = JWSchedulerDataObject.Config;
                // Function URL and project name are needed to reach the server at all.
                if (config == null || string.IsNullOrWhiteSpace(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_FUNCTION) || string.IsNullOrWhiteSpace(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_NAME))
                {
                    return (false, "Public speaker sharing server not configured.");
                }

                // The connection key builds the request token; the sharing key and PSSC_CODE build
                // CircuitKey, so all three are required.
                if (string.IsNullOrWhiteSpace(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_CONNECTION_KEY) || string.IsNullOrWhiteSpace(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_KEY) || string.IsNullOrWhiteSpace(config.PSSC_CODE))
                {
                    return (false, "Public speaker sharing keys missing.");
                }

                // Posts {data: request token} to the sign-in function and reads the reply as
                // AuthenticationTokenResponse.
                AuthenticationTokenResponse response = await config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_FUNCTION
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .PostJsonAsync(new { data = CreateRequestToken(congregationID) })
                    .ReceiveJson<AuthenticationTokenResponse>();

                // Checks run in order: no reply, empty result or ERROR, then VERSION_TOO_OLD, then
                // anything but AUTHENTICATED with a token.
                if (response == null || string.IsNullOrWhiteSpace(response.result) || response.result == "ERROR")
                {
                    return (false, "Sign-in Error: " + response?.errorMessage);
                }

                if (response.result == "VERSION_TOO_OLD")
                {
                    return (false, "Sign-in Error: program version too old. Server version: " + response.serverVersion);
                }

                if (response.result != "AUTHENTICATED" || string.IsNullOrWhiteSpace(response.token))
                {
                    return (false, "Sign-in Error: " + response.result + " " + response.errorMessage);
                }

                // Minutes between server and local UTC clocks; more than 61 either way fails. A
                // server at 12:30 and a computer at 11:00 give +90 and fail; a 60-minute gap
                // passes.
                double timeDiff = (response.serverUTCTime.ToUniversalTime() - DateTime.UtcNow).TotalMinutes;
                if (timeDiff > 61 || timeDiff < -61)
                {
                    return (false, JWSchedulerDataObject.ProgramUI.CongregationSharingTimeIncorrectMessage + Environment.NewLine + Environment.NewLine +
                        "Computer Time UTC: " + DateTime.UtcNow.ToString() + Environment.NewLine + " Correct Time UTC: " + response.serverUTCTime.ToUniversalTime().ToString());
                }

                // Sign in with the custom token; the ID token goes with every Firestore call.
                FirebaseAuthProvider provider = new FirebaseAuthProvider(new FirebaseConfig(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_WEB_API));
                // Exchanges the server's custom token for a Firebase sign-in holding the ID token.
                firebaseAuth = await provider.SignInWithCustomTokenAsync(response.token);

                // Runs before each Firestore call: an expired sign-in is refreshed into the field,
                // then the metadata is cleared and carries only the bearer ID token.
                var callCredentials = CallCredentials.FromInterceptor(async (context, metadata) =>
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
                // SSL channel credentials combined with the per-call token.
                var channelCredentials = ChannelCredentials.Create(new SslCredentials(), callCredentials);

                // The Firestore project name comes from the config; the client uses the
                // credentials built above.
                db = FirestoreDb.Create(config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_NAME,
                    new FirestoreClientBuilder { ChannelCredentials = channelCredentials }.Build());
                // Set last, so the cache check passes only after every step above has succeeded.
                _signedInCongregationID = congregationID;

                return (true, "");
            }
            catch (Exception ex)
            {
                // Any failure leaves no cached connection, so the next call signs in from the
                // start.
                db = null;
                firebaseAuth = null;
                return (false, "Sign-in Error: " + ex.Message);
            }
            finally
            {
                _signInLock.Release();
            }
        }

        /// <summary>
        /// Joins congregation ID, settings GUID, program version and build version with
        /// TOKEN_DELIMITER and passes the text with the connection key to TokenGenerator.Encrypt.
        /// </summary>
        private string CreateRequestToken(string congregationID)
        {
            return TokenGenerator.Encrypt(
                congregationID + ProgramConstants.TOKEN_DELIMITER +
                JWSchedulerDataObject.Settings.GUID + ProgramConstants.TOKEN_DELIMITER +
                ProgramConstants.PROGRAM_VERSION + ProgramConstants.TOKEN_DELIMITER +
                ProgramConstants.BUILD_VERSION, JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_CONNECTION_KEY);
        }

        #endregion

        //=======================================================================
        #region Circuits

        /// <summary>The shared circuits of a location (region), each with my congregation's status in it.</summary>
        public async Task<(PublicSpeakerSharingStatus, string, List<Circuit>)> GetCircuits(int locationID)
        {
            // Created before the try, so an exception part-way still returns the circuits added so
            // far.
            List<Circuit> circuits = new List<Circuit>();
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError, circuits);
                }

                // Only circuits with this exact locationID; deleted ones are dropped by
                // IsLiveDocument below.
                QuerySnapshot query = await db.Collection(CIRCUITS).WhereEqualTo("locationID", locationID).GetSnapshotAsync();
                foreach (DocumentSnapshot document in query.Documents.Where(IsLiveDocument))
                {
                    // An empty name means the field is missing or did not decrypt with this
                    // program's key; such circuits are skipped.
                    string name = DecryptField(document.Id, document, "name");
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        continue;
                    }

                    // GetMyStatus reads this congregation's document in the circuit, one awaited
                    // read per circuit, in turn.
                    circuits.Add(new Circuit
                    {
                        ID = document.Id,
                        Name = name,
                        Timestamp = document.ContainsField("ts") ? document.GetValue<long>("ts") : 0,
                        Status = await GetMyStatus(document.Id),
                    });
                }

                return (PublicSpeakerSharingStatus.Connected, "", circuits);
            }
            catch (Exception ex)
            {
                (PublicSpeakerSharingStatus status, string error) = ErrorResult("GetCircuits", ex);
                return (status, error, circuits);
            }
        }

        /// <summary>Creates the circuit (my congregation's own) with my congregation as its first approved member.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> CreateCircuit(Circuit circuit, PublicSpeakerCongregation congregation, int locationID)
        {
            try
            {
                // ID and name are both needed: the ID names the document and the name is compared
                // below.
                if (circuit == null || string.IsNullOrWhiteSpace(circuit.ID) || string.IsNullOrWhiteSpace(circuit.Name))
                {
                    return (PublicSpeakerSharingStatus.Error, "CreateCircuit Error: circuit missing.");
                }

                if (congregation == null || !HelperMethods.IsCongregationIDValid(congregation.ID))
                {
                    return (PublicSpeakerSharingStatus.Error, "CreateCircuit Error: Congregation ID invalid.");
                }

                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                // The same circuit, or one of the same name in this location, must not be shared yet.
                if (IsLiveDocument(await CircuitDocument(circuit.ID).GetSnapshotAsync()))
                {
                    return (PublicSpeakerSharingStatus.Error, JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingAlreadyExists);
                }

                // Names are compared trimmed and without regard to case, so " North " matches an
                // existing "north"; a name that does not decrypt reads as "" and matches nothing,
                // as the new name cannot be blank.
                QuerySnapshot sameLocation = await db.Collection(CIRCUITS).WhereEqualTo("locationID", locationID).GetSnapshotAsync();
                foreach (DocumentSnapshot document in sameLocation.Documents.Where(IsLiveDocument))
                {
                    if (string.Equals(DecryptField(document.Id, document, "name").Trim(), circuit.Name.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return (PublicSpeakerSharingStatus.Error, JWSchedulerDataObject.ProgramUI.PublicSpeakerSharingAlreadyExists);
                    }
                }

                // One timestamp for both the circuit and the first congregation document.
                long timestamp = NewTimestamp();
                // SetAsync without options replaces any earlier document, such as a deleted one
                // left for expiry.
                await CircuitDocument(circuit.ID).SetAsync(new Dictionary<string, object>
                {
                    ["name"] = EncryptForCircuit(circuit.ID, circuit.Name),
                    ["locationID"] = locationID,
                    ["deleted"] = false,
                    ["ts"] = timestamp,
                    ["expiryDate"] = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_SHARING_CONGREGATION),
                    ["createdBy"] = HelperMethods.GetCongregationIDHash(congregation.ID),
                });

                // The congregation is Approved when its own CircuitID is this circuit, otherwise
                // Guest; the same choice is mirrored locally next.
                await WriteCongregationPublic(circuit.ID, circuit.Name, congregation, congregation.CircuitID == circuit.ID ? CircuitSharedCongregationStatuses.Approved : CircuitSharedCongregationStatuses.Guest, timestamp);

                SetCircuitStatus(circuit, congregation.CircuitID == circuit.ID ? CircuitSharedCongregationStatuses.Approved : CircuitSharedCongregationStatuses.Guest);

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("CreateCircuit", ex);
            }
        }

        /// <summary>Removes the shared circuit: only an approved member, and only when no other congregation is approved in it.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> DeleteCircuit(Circuit circuit)
        {
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                string myHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);
                // One read of all congregation documents serves both checks below and the
                // deletions.
                QuerySnapshot congregations = await CircuitDocument(circuit.ID).Collection(CONGREGATIONS).GetSnapshotAsync();

                DocumentSnapshot myDocument = congregations.Documents.FirstOrDefault(x => x.Id == myHash);
                // A Guest, Requested, Denied or absent congregation may not delete the circuit.
                if (myDocument == null || !IsLiveDocument(myDocument) || GetStatus(myDocument) != CircuitSharedCongregationStatuses.Approved)
                {
                    return (PublicSpeakerSharingStatus.Error, "DeleteCircuit Error: only an approved congregation of the circuit can delete it.");
                }

                // Any other live Approved congregation blocks the deletion; guests and pending
                // ones do not.
                if (congregations.Documents.Any(x => x.Id != myHash && IsLiveDocument(x) && GetStatus(x) == CircuitSharedCongregationStatuses.Approved))
                {
                    return (PublicSpeakerSharingStatus.Error, JWSchedulerDataObject.ProgramUI.CircuitStillHasApprovedCongregations);
                }

                // Requests are read only after both checks passed.
                QuerySnapshot requests = await CircuitDocument(circuit.ID).Collection(REQUESTS).GetSnapshotAsync();

                // Congregation and request documents are deleted and the circuit is marked in one
                // batch, so CommitAsync applies all of it or none.
                WriteBatch batch = db.StartBatch();
                foreach (DocumentSnapshot document in congregations.Documents.Concat(requests.Documents))
                {
                    batch.Delete(document.Reference);
                }

                // The circuit stays as deleted until it expires, so that the other congregations learn of it.
                batch.Set(CircuitDocument(circuit.ID), new Dictionary<string, object>
                {
                    ["name"] = "",
                    ["deleted"] = true,
                    ["ts"] = NewTimestamp(),
                    ["expiryDate"] = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA),
                }, SetOptions.MergeAll);
                await batch.CommitAsync();

                // The status is cleared locally only after the commit succeeded.
                SetCircuitStatus(circuit, CircuitSharedCongregationStatuses.NotRequested);

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("DeleteCircuit", ex);
            }
        }

        #endregion

        //=======================================================================
        #region Congregations

        /// <summary>The congregations of the circuit, with what every congregation may see of them.</summary>
        public async Task<(PublicSpeakerSharingStatus, string, List<PublicSpeakerCongregation>)> GetCongregationsPublic(string circuitID)
        {
            // Created before the try, so errors return what was read so far.
            List<PublicSpeakerCongregation> congregations = new List<PublicSpeakerCongregation>();
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError, congregations);
                }

                QuerySnapshot query = await CircuitDocument(circuitID).Collection(CONGREGATIONS).GetSnapshotAsync();
                // Live documents of any status, Requested and Denied included; deleted ones are
                // left out.
                foreach (DocumentSnapshot document in query.Documents.Where(IsLiveDocument))
                {
                    // Null when the id field does not decrypt to a valid congregation ID.
                    PublicSpeakerCongregation congregation = ReadCongregationPublic(circuitID, document);
                    if (congregation != null)
                    {
                        congregations.Add(congregation);
                    }
                }

                return (PublicSpeakerSharingStatus.Connected, "", congregations);
            }
            catch (Exception ex)
            {
                (PublicSpeakerSharingStatus status, string error) = ErrorResult("GetCongregationsPublic", ex);
                return (status, error, congregations);
            }
        }

        /// <summary>
        /// Writes my congregation's public data (and its speakers, when public speaker sharing is enabled) into the circuit.
        /// approved: my congregation joins as approved (its own circuit) or guest; otherwise it keeps the status it has, or requests to join.
        /// </summary>
        public async Task<(PublicSpeakerSharingStatus, string)> UpdateMyCongregationPublic(string circuitID, bool approved)
        {
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                DocumentSnapshot circuitDocument = await CircuitDocument(circuitID).GetSnapshotAsync();
                // A missing or deleted circuit gets no congregation document.
                if (!IsLiveDocument(circuitDocument))
                {
                    return (PublicSpeakerSharingStatus.Error, "UpdateMyCongregationPublic Error: the circuit is not shared (any more).");
                }

                PublicSpeakerCongregation myCongregation = HelperMethods.GetMyPublicSpeakerCongregation(JWSchedulerDataObject);
                if (myCongregation == null || !HelperMethods.IsCongregationIDValid(myCongregation.ID))
                {
                    return (PublicSpeakerSharingStatus.Error, "UpdateMyCongregationPublic Error: Congregation ID invalid.");
                }

                CircuitSharedCongregationStatuses status;
                if (approved)
                {
                    // approved: Approved for the congregation's own circuit, Guest for any other.
                    status = myCongregation.CircuitID == circuitID ? CircuitSharedCongregationStatuses.Approved : CircuitSharedCongregationStatuses.Guest;
                }
                else
                {
                    // Otherwise the server's status is kept, so a Denied congregation stays
                    // Denied; only NotRequested, NA and Create become Requested, a join request.
                    status = await GetMyStatus(circuitID);
                    if (status == CircuitSharedCongregationStatuses.NotRequested || status == CircuitSharedCongregationStatuses.NA || status == CircuitSharedCongregationStatuses.Create)
                    {
                        status = CircuitSharedCongregationStatuses.Requested;
                    }
                }

                // The circuit's decrypted name is passed for congregations whose own circuit this
                // is.
                await WriteCongregationPublic(circuitID, DecryptField(circuitID, circuitDocument, "name"), myCongregation, status, NewTimestamp());

                // Only the ID is known here, so the matching local circuit, if any, takes the
                // status.
                Circuit localCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == circuitID);
                if (localCircuit != null)
                {
                    SetCircuitStatus(localCircuit, status);
                }

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("UpdateMyCongregationPublic", ex);
            }
        }

        /// <summary>
        /// Leaves the circuit. deleteData: the other congregations delete my congregation and its speakers; otherwise they keep
        /// them, no longer shared. My requests in the circuit are withdrawn.
        /// </summary>
        public async Task<(PublicSpeakerSharingStatus, string)> LeaveCircuit(Circuit circuit, string congregationID, bool deleteData)
        {
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                // Hash of the congregation ID passed in, which names its document and matches the
                // rq field of its requests.
                string congregationHash = HelperMethods.GetCongregationIDHash(congregationID);
                DocumentReference congregationDocument = CircuitDocument(circuit.ID).Collection(CONGREGATIONS).Document(congregationHash);

                WriteBatch batch = db.StartBatch();
                // deleteData leaves a document without data and with deleted set, which
                // ReceiveCongregationsAndSpeakers on the other side treats as deleted and removes
                // locally; otherwise the document goes, and their sweep only marks the
                // congregation as not shared.
                if (deleteData)
                {
                    // Set without merge replaces the whole document, so the encrypted data and
                    // contact fields are gone.
                    batch.Set(congregationDocument, new Dictionary<string, object>
                    {
                        ["status"] = CircuitSharedCongregationStatuses.NotRequested,
                        ["deleted"] = true,
                        ["ts"] = NewTimestamp(),
                        ["expiryDate"] = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA),
                    });
                }
                else
                {
                    batch.Delete(congregationDocument);
                }

                // Only requests this congregation sent (rq) are removed; requests addressed to it
                // (rd) stay.
                QuerySnapshot myRequests = await CircuitDocument(circuit.ID).Collection(REQUESTS).WhereEqualTo("rq", congregationHash).GetSnapshotAsync();
                foreach (DocumentSnapshot document in myRequests.Documents)
                {
                    batch.Delete(document.Reference);
                }

                // Document changes and request deletions are applied together or not at all.
                await batch.CommitAsync();

                // Both the given circuit and its local copy become NotRequested, so JoinedCircuits
                // stops listing it.
                SetCircuitStatus(circuit, CircuitSharedCongregationStatuses.NotRequested);

                JWSchedulerDataObject.FileWriter.WritePublicSpeakerSharingCongregationsAndSpeakersLog(new PublicSpeakerSharingLog { Date = DateTime.Now });

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("LeaveCircuit", ex);
            }
        }

        public Task<(PublicSpeakerSharingStatus, string)> ApproveCongregation(string circuitID, string congregationID) =>
            ApproveDenyCongregation(circuitID, congregationID, true);

        public Task<(PublicSpeakerSharingStatus, string)> DenyCongregation(string circuitID, string congregationID) =>
            ApproveDenyCongregation(circuitID, congregationID, false);

        /// <summary>
        /// An approved congregation of the circuit approves (a congregation of the circuit: approved; of another circuit: guest) or
        /// denies another one: the server's approve/deny function checks and allows it, then the status is written.
        /// </summary>
        private async Task<(PublicSpeakerSharingStatus, string)> ApproveDenyCongregation(string circuitID, string congregationID, bool approve)
        {
            // Name used in error messages and for ErrorResult.
            string action = approve ? "ApproveCongregation" : "DenyCongregation";
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                string myID = JWSchedulerDataObject.Congregation.ID;
                // Compares the plain IDs before any server call.
                if (congregationID == myID)
                {
                    return (PublicSpeakerSharingStatus.Error, action + " Error: a congregation cannot approve or deny itself.");
                }

                // Guests cannot approve or deny; only Approved members pass.
                if (await GetMyStatus(circuitID) != CircuitSharedCongregationStatuses.Approved)
                {
                    return (PublicSpeakerSharingStatus.Error, action + " Error: only an approved congregation of the circuit can approve or deny.");
                }

                DocumentReference congregationDocument = CircuitDocument(circuitID).Collection(CONGREGATIONS).Document(HelperMethods.GetCongregationIDHash(congregationID));
                DocumentSnapshot snapshot = await congregationDocument.GetSnapshotAsync();
                if (!IsLiveDocument(snapshot))
                {
                    return (PublicSpeakerSharingStatus.Error, action + " Error: the congregation is not in the circuit (any more).");
                }

                // The server function gets the circuit ID, the target's and this congregation's ID
                // hashes and the action, with the Firebase ID token as bearer.
                AuthenticationTokenResponse response = await JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_APPROVE_DENY_FUNCTION
                    .WithHeader("Content-Type", "application/json; charset=utf-8")
                    .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                    .PostJsonAsync(new
                    {
                        circuitID,
                        congregationID = HelperMethods.GetCongregationIDHash(congregationID),
                        approverCongregationID = HelperMethods.GetCongregationIDHash(myID),
                        action = approve ? "APPROVE" : "DENY",
                    })
                    .ReceiveJson<AuthenticationTokenResponse>();

                // OK, APPROVED and DENIED count as success; anything else, or no reply, returns
                // the error without writing.
                if (response == null || !(response.result == "OK" || response.result == "APPROVED" || response.result == "DENIED"))
                {
                    return (PublicSpeakerSharingStatus.Error, action + " Error: " + response?.result + " " + response?.errorMessage);
                }

                // Deny writes Denied, which ReceiveCongregationsAndSpeakers treats as not shared.
                CircuitSharedCongregationStatuses newStatus = CircuitSharedCongregationStatuses.Denied;
                if (approve)
                {
                    // The target's home circuit comes from its encrypted circuitID field: this
                    // circuit gives Approved; another, or one that does not decrypt, gives Guest.
                    string homeCircuitID = DecryptField(circuitID, snapshot, "circuitID");
                    newStatus = homeCircuitID == circuitID ? CircuitSharedCongregationStatuses.Approved : CircuitSharedCongregationStatuses.Guest;
                }

                // MergeAll changes only status and ts; the newer ts lets other congregations'
                // ReceiveCongregationsAndSpeakers take the change.
                await congregationDocument.SetAsync(new Dictionary<string, object>
                {
                    ["status"] = newStatus,
                    ["ts"] = NewTimestamp(),
                }, SetOptions.MergeAll);

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult(action, ex);
            }
        }

        /// <summary>Sends my congregation's public data to the circuit, then takes the other congregations' data and the requests.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> SyncPublicSpeakerSharingData(Circuit circuit)
        {
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                // Checked against the server, not the local circuit; a mismatch is copied to the
                // local circuit before failing.
                CircuitSharedCongregationStatuses myStatus = await GetMyStatus(circuit.ID);
                if (myStatus != CircuitSharedCongregationStatuses.Approved && myStatus != CircuitSharedCongregationStatuses.Guest)
                {
                    SetCircuitStatus(circuit, myStatus);
                    return (PublicSpeakerSharingStatus.Error, "SyncPublicSpeakerSharingData Error: my congregation is not approved in this circuit.");
                }

                (PublicSpeakerSharingStatus sendStatus, string sendError) = await UpdateMyCongregationPublic(circuit.ID, false);
                // A failed send stops here, before anything is received.
                if (sendStatus == PublicSpeakerSharingStatus.Error)
                {
                    return (sendStatus, sendError);
                }

                // Congregations and speakers are taken before the requests.
                await ReceiveCongregationsAndSpeakers(circuit.ID);
                await ReceivePublicSpeakerRequests(circuit.ID);

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("SyncPublicSpeakerSharingData", ex);
            }
        }

        /// <summary>
        /// Sends my congregation's public data to the circuits it has joined (approved or guest), after local changes;
        /// alsoReceive: takes the other congregations' data and the requests too.
        /// </summary>
        public async Task<(PublicSpeakerSharingStatus, string)> SendPublicSpeakerSharingDataToSelectedCircuit(bool alsoReceive)
        {
            // Errors are collected per circuit, so one failing circuit does not stop the others.
            List<string> errors = new List<string>();
            // Joined means Approved or Guest in the local circuit list; with none, nothing is sent
            // and Connected is returned without signing in.
            foreach (Circuit circuit in JoinedCircuits())
            {
                (PublicSpeakerSharingStatus status, string error) = alsoReceive
                    ? await SyncPublicSpeakerSharingData(circuit)
                    : await UpdateMyCongregationPublic(circuit.ID, false);
                if (status == PublicSpeakerSharingStatus.Error)
                {
                    errors.Add(circuit.Name + ": " + error);
                }
            }

            if (errors.Count > 0)
            {
                LogWriter.WriteErrorLog("SendPublicSpeakerSharingDataToSelectedCircuit: " + string.Join(Environment.NewLine, errors));
                return (PublicSpeakerSharingStatus.Error, string.Join(Environment.NewLine, errors));
            }

            return (PublicSpeakerSharingStatus.Connected, "");
        }

        /// <summary>
        /// Overwrites the congregation's document in the circuit with its contact fields, status,
        /// type and encrypted data, then writes the local sharing log.
        /// </summary>
        private async Task WriteCongregationPublic(string circuitID, string circuitName, PublicSpeakerCongregation congregation, CircuitSharedCongregationStatuses status, long timestamp)
        {
            // A JSON round trip gives a separate copy, so the status, type, circuit and timestamp
            // set next leave the local congregation unchanged.
            PublicSpeakerCongregation shared = JsonConvert.DeserializeObject<PublicSpeakerCongregation>(JsonConvert.SerializeObject(congregation));
            shared.Status = status;
            // Primary when the circuit is the congregation's own, Guest otherwise.
            shared.Type = congregation.CircuitID == circuitID ? CircuitSharedTypes.Primary : CircuitSharedTypes.Guest;
            shared.SyncCircuitID = circuitID;
            shared.Timestamp = timestamp;

            // Speakers go out only when the congregation's Shared flag is set; otherwise an empty
            // list is sent, and receivers then delete that congregation's speakers.
            PublicSpeakerSharingData data = new PublicSpeakerSharingData
            {
                Congregation = shared,
                Speakers = congregation.Shared ? MyPublicSpeakers(congregation.ID) : new List<Person>(),
            };

            // Empty parts are dropped: empty first and last names give " " which trims away, so
            // with phone 123 and no email cobe is just "123".
            string cobe = JoinNonEmpty(congregation.COBEFirstName + " " + congregation.COBELastName, congregation.COBEPhone, congregation.COBEEmail);
            string ptc = JoinNonEmpty(congregation.PTCFirstName + " " + congregation.PTCLastName, congregation.PTCPhone);

            // Set without merge also writes deleted=false and a new expiryDate, so a document left
            // deleted by LeaveCircuit becomes live again.
            await CircuitDocument(circuitID).Collection(CONGREGATIONS).Document(HelperMethods.GetCongregationIDHash(congregation.ID)).SetAsync(new Dictionary<string, object>
            {
                ["id"] = EncryptForCircuit(circuitID, congregation.ID),
                ["name"] = EncryptForCircuit(circuitID, congregation.Name),
                ["circuitID"] = EncryptForCircuit(circuitID, congregation.CircuitID),
                ["circuitName"] = EncryptForCircuit(circuitID, congregation.CircuitID == circuitID ? circuitName : congregation.CircuitName),
                ["cobe"] = EncryptForCircuit(circuitID, cobe),
                ["ptc"] = EncryptForCircuit(circuitID, ptc),
                ["ptcEmail"] = EncryptForCircuit(circuitID, congregation.PTCEmail),
                ["status"] = status,
                ["type"] = shared.Type,
                ["deleted"] = false,
                ["ts"] = timestamp,
                ["expiryDate"] = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_SHARING_CONGREGATION),
                ["v"] = ProgramConstants.PROGRAM_VERSION + "." + ProgramConstants.BUILD_VERSION,
                ["data"] = EncryptForCircuit(circuitID, JsonConvert.SerializeObject(data)),
            });

            // Written after each successful write of the congregation document.
            JWSchedulerDataObject.FileWriter.WritePublicSpeakerSharingCongregationsAndSpeakersLog(new PublicSpeakerSharingLog { Date = DateTime.Now });
        }

        // My congregation's away public speakers, with only what other congregations need to invite them.
        private List<Person> MyPublicSpeakers(string congregationID)
        {
            // Local date; periods and talks before today are left out.
            DateTime today = DateTime.Now.Date;
            // Ending today or later; their PersonID is a string, matched below with the
            // invariant-culture text of the speaker's number.
            List<UnavailablePeriod> unavailablePeriods = JWSchedulerDataObject.UnavailablePeriodsList.Where(x => x.ToDate.Date >= today).ToList();
            // Away public talk assignments from today on; their dates, sorted, become
            // FuturePublicTalks.
            List<Assignment> awayTalks = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.AwayPublicTalk && x.Date.Date >= today).ToList();

            // Every away public speaker is copied with the fields listed, UseForPublicTalksAway
            // set and future away periods and talk dates attached; congregationID is written into
            // each copy's CongregationID.
            return JWSchedulerDataObject.AwayPublicSpeakersList.Select(x => new Person
            {
                CongregationID = congregationID,
                PersonID = x.PersonID,
                FirstName = x.FirstName,
                MiddleName = x.MiddleName,
                LastName = x.LastName,
                Suffix = x.Suffix,
                DisplayName = x.DisplayName,
                Gender = x.Gender,
                Privilege = x.Privilege,
                Email = x.Email,
                Email2 = x.Email2,
                PhoneMobile = x.PhoneMobile,
                PhoneHome = x.PhoneHome,
                PublicTalksCanGive = x.PublicTalksCanGive,
                PublicNotes = x.PublicNotes,
                AwayFrequencyPeriod = x.AwayFrequencyPeriod,
                AwayFrequencyType = x.AwayFrequencyType,
                UseForPublicTalksAway = true,
                AwayPeriods = unavailablePeriods.Where(y => y.PersonID == x.PersonID.ToString(CultureInfo.InvariantCulture)).ToList(),
                FuturePublicTalks = awayTalks.Where(y => y.PersonID == x.PersonID).Select(y => y.Date).OrderBy(y => y).ToList(),
                Timestamp = x.Timestamp,
            }).ToList();
        }

        // The other congregations' data: added or updated (approved and guest ones), no longer shared (left, denied), or deleted (data deleted remotely).
        private async Task ReceiveCongregationsAndSpeakers(string circuitID)
        {
            string myID = JWSchedulerDataObject.Congregation.ID;
            // A stored timestamp of 0 means no earlier receive, so every entry is applied whatever
            // its timestamp.
            bool refreshAll = JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingCongregationsAndSpeakersTimestamp == 0;
            // The stored value only decides refreshAll; each entry is compared with its own local
            // Timestamp below.
            long latestTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingCongregationsAndSpeakersTimestamp;
            // Every congregation and speaker received in this pass gets this same expiry, taken
            // once from the current time.
            DateTime expiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_SHARING_CONGREGATION);
            // IDs of congregations found Approved or Guest in this pass; any shared local one
            // missing from it is unshared at the end.
            HashSet<string> sharedIDs = new HashSet<string>();
            bool received = false;

            QuerySnapshot query = await CircuitDocument(circuitID).Collection(CONGREGATIONS).GetSnapshotAsync();
            foreach (DocumentSnapshot document in query.Documents)
            {
                if (document.Id == HelperMethods.GetCongregationIDHash(myID))
                {
                    continue;
                }

                long timestamp = document.ContainsField("ts") ? document.GetValue<long>("ts") : 0;
                // Taken before the filters, so deleted and skipped documents also raise the stored
                // timestamp.
                latestTimestamp = Math.Max(latestTimestamp, timestamp);

                // Deleted documents still count for the timestamp but never reach sharedIDs.
                if (!IsLiveDocument(document))
                {
                    // Its data was deleted remotely: delete it here too.
                    PublicSpeakerCongregation deleted = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Shared && x.SyncCircuitID == circuitID && HelperMethods.GetCongregationIDHash(x.ID) == document.Id);
                    if (deleted != null)
                    {
                        // Only a local congregation shared through this circuit whose hashed ID
                        // matches the document is removed.
                        JWSchedulerDataObject.DeletePublicSpeakerCongregation(deleted.ID);
                        received = true;
                    }
                    continue;
                }

                CircuitSharedCongregationStatuses status = GetStatus(document);
                // Requested, Denied and other statuses are skipped and not added to sharedIDs, so
                // a congregation that was shared and is no longer approved is unshared at the end.
                if (status != CircuitSharedCongregationStatuses.Approved && status != CircuitSharedCongregationStatuses.Guest)
                {
                    continue;
                }

                // A data field that is missing or does not decrypt is skipped, and the
                // congregation is then unshared by the final sweep.
                string decrypted = DecryptField(circuitID, document, "data");
                if (string.IsNullOrWhiteSpace(decrypted))
                {
                    continue;
                }

                PublicSpeakerSharingData data = JsonConvert.DeserializeObject<PublicSpeakerSharingData>(decrypted);
                // A missing congregation, an invalid ID or this congregation's own ID in the data
                // is ignored.
                if (data?.Congregation == null || !HelperMethods.IsCongregationIDValid(data.Congregation.ID) || data.Congregation.ID == myID)
                {
                    continue;
                }

                // Added before the timestamp check, so an unchanged congregation is not unshared
                // by the final sweep.
                sharedIDs.Add(data.Congregation.ID);

                PublicSpeakerCongregation local = JWSchedulerDataObject.PublicSpeakerCongregations.FirstOrDefault(x => x.ID == data.Congregation.ID);
                // Skipped only when already shared with the same status and not newer: local
                // Timestamp 100 and document ts 100 skip, while ts 101 or a changed status is
                // applied.
                if (!refreshAll && local != null && local.Shared && local.Status == status && timestamp <= local.Timestamp)
                {
                    continue;
                }

                // The received object itself is stored, after its local fields are set from the
                // circuit document rather than from the sender's data.
                PublicSpeakerCongregation congregation = data.Congregation;
                congregation.Status = status;
                congregation.Shared = true;
                congregation.SyncCircuitID = circuitID;
                congregation.Type = congregation.CircuitID == circuitID ? CircuitSharedTypes.Primary : CircuitSharedTypes.Guest;
                congregation.Timestamp = timestamp;
                congregation.Deleted = false;
                congregation.ExpiryDate = expiryDate;
                JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(congregation, true);

                // Missing speakers count as none, so every local speaker of that congregation is
                // then deleted.
                List<Person> speakers = data.Speakers ?? new List<Person>();
                foreach (Person speaker in speakers)
                {
                    // Congregation, timestamp, deleted flag and expiry of each speaker are
                    // overwritten from this document, not kept from the sender.
                    speaker.CongregationID = congregation.ID;
                    speaker.Timestamp = timestamp;
                    speaker.Deleted = false;
                    speaker.ExpiryDate = expiryDate;
                    JWSchedulerDataObject.AddUpdatePublicSpeaker(speaker, true);
                }

                // Speakers no longer sent are deleted; ToList copies the selection first, so
                // deleting does not change the sequence being looped over.
                foreach (Person removed in JWSchedulerDataObject.PublicSpeakersList.Where(x => x.CongregationID == congregation.ID && !speakers.Any(y => y.PersonID == x.PersonID)).ToList())
                {
                    JWSchedulerDataObject.DeletePublicSpeaker(removed.ID);
                }

                received = true;
            }

            // Congregations shared through this circuit that left it, or are no longer approved.
            foreach (PublicSpeakerCongregation congregation in JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => x.Shared && x.SyncCircuitID == circuitID && !sharedIDs.Contains(x.ID)).ToList())
            {
                // Its local data is kept, only no longer marked shared.
                congregation.Shared = false;
                congregation.Status = CircuitSharedCongregationStatuses.NotRequested;
                received = true;
            }

            // Never stores 0: with no ts fields at all the value becomes 1, so refreshAll happens
            // only once.
            JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingCongregationsAndSpeakersTimestamp = Math.Max(latestTimestamp, 1);

            // The log is written only when something changed.
            if (received)
            {
                JWSchedulerDataObject.FileWriter.WritePublicSpeakerSharingCongregationsAndSpeakersLog(new PublicSpeakerSharingLog { Date = DateTime.Now });
            }
        }

        /// <summary>
        /// Builds a congregation from the plain and decrypted fields of a circuit document, without
        /// reading its data field.
        /// </summary>
        private PublicSpeakerCongregation ReadCongregationPublic(string circuitID, DocumentSnapshot document)
        {
            string id = DecryptField(circuitID, document, "id");
            if (!HelperMethods.IsCongregationIDValid(id))
            {
                return null;
            }

            string cobe = DecryptField(circuitID, document, "cobe");
            string ptc = DecryptField(circuitID, document, "ptc");
            string ptcEmail = DecryptField(circuitID, document, "ptcEmail");

            // Type defaults to Guest and Timestamp to 0 when missing; the encrypted contact
            // strings are kept beside their decrypted text.
            return new PublicSpeakerCongregation
            {
                ID = id,
                Name = DecryptField(circuitID, document, "name"),
                CircuitID = DecryptField(circuitID, document, "circuitID"),
                CircuitName = DecryptField(circuitID, document, "circuitName"),
                Status = GetStatus(document),
                Type = document.ContainsField("type") ? (CircuitSharedTypes)document.GetValue<long>("type") : CircuitSharedTypes.Guest,
                SyncCircuitID = circuitID,
                Timestamp = document.ContainsField("ts") ? document.GetValue<long>("ts") : 0,
                EncryptedCOBEInformation = document.ContainsField("cobe") ? document.GetValue<string>("cobe") : "",
                DecryptedCOBEInformation = cobe,
                EncryptedPTCInformation = document.ContainsField("ptc") ? document.GetValue<string>("ptc") : "",
                DecryptedPTCInformation = ptc,
                EncryptedPTCEmail = document.ContainsField("ptcEmail") ? document.GetValue<string>("ptcEmail") : "",
                DecryptedPTCEmail = ptcEmail,
                IsLocalCongregation = id == JWSchedulerDataObject.Congregation.ID,
            };
        }

        #endregion

        //=======================================================================
        #region Requests

        /// <summary>Sends a new request, a reply or a change of one to the other congregation, through the circuit they share.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> SendPublicSpeakerRequest(PublicSpeakerRequest request)
        {
            try
            {
                // Both congregation IDs must be valid before signing in.
                if (request == null || !HelperMethods.IsCongregationIDValid(request.RequesterCongregationID) || !HelperMethods.IsCongregationIDValid(request.RequestedCongregationID))
                {
                    return (PublicSpeakerSharingStatus.Error, "SendPublicSpeakerRequest Error: request incomplete.");
                }

                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                string circuitID = RequestCircuitID(request);
                // An empty result means no joined circuit links the two congregations.
                if (string.IsNullOrWhiteSpace(circuitID))
                {
                    return (PublicSpeakerSharingStatus.Error, "SendPublicSpeakerRequest Error: the congregations share no circuit.");
                }

                // The caller's request object is changed: circuit and timestamp are set on it
                // before it is written.
                request.CircuitID = circuitID;
                request.Timestamp = NewTimestamp();
                // Only an expiry not later than now is recalculated; a future one from an earlier
                // send is kept.
                if (request.ExpiryDate <= DateTime.UtcNow)
                {
                    // Latest of the requested dates, DateRequested and the current UTC time; with
                    // all of them past, the expiry counts from now plus
                    // DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST days.
                    DateTime lastDate = request.RequestedDates.Append(request.DateRequested).Append(DateTime.UtcNow).Max();
                    request.ExpiryDate = lastDate.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_PUBLIC_SPEAKER_REQUEST);
                }

                string requesterHash = HelperMethods.GetCongregationIDHash(request.RequesterCongregationID);
                // The document ID joins the requester's hash and the request ID, so replies and
                // changes from either side overwrite the same document; by records the writing
                // congregation so receivers can skip their own writes.
                await CircuitDocument(circuitID).Collection(REQUESTS).Document(requesterHash + "_" + request.ID.ToString(CultureInfo.InvariantCulture)).SetAsync(new Dictionary<string, object>
                {
                    ["rq"] = requesterHash,
                    ["rd"] = HelperMethods.GetCongregationIDHash(request.RequestedCongregationID),
                    ["by"] = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID),
                    ["ts"] = request.Timestamp,
                    ["expiryDate"] = request.ExpiryDate,
                    ["data"] = EncryptForCircuit(circuitID, JsonConvert.SerializeObject(request)),
                });

                // An existing local request with this ID is left as it is.
                if (!JWSchedulerDataObject.PublicSpeakerRequests.Any(x => x.ID == request.ID))
                {
                    JWSchedulerDataObject.AddUpdatePublicSpeakerRequest(request, true);
                }

                JWSchedulerDataObject.FileWriter.WritePublicSpeakerSharingRequestsLog(new PublicSpeakerSharingLog { Date = DateTime.Now });

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("SendPublicSpeakerRequest", ex);
            }
        }

        /// <summary>Takes the requests to my congregation and the replies to its requests, from every circuit it has joined.</summary>
        public async Task<(PublicSpeakerSharingStatus, string)> GetPublicSpeakerRequests()
        {
            try
            {
                (bool signedIn, string signInError) = await EnsureSignedIn();
                if (!signedIn)
                {
                    return (PublicSpeakerSharingStatus.Error, signInError);
                }

                // Circuits are read in turn; an exception in one ends the loop and the remaining
                // circuits are not read.
                foreach (Circuit circuit in JoinedCircuits())
                {
                    await ReceivePublicSpeakerRequests(circuit.ID);
                }

                return (PublicSpeakerSharingStatus.Connected, "");
            }
            catch (Exception ex)
            {
                return ErrorResult("GetPublicSpeakerRequests", ex);
            }
        }

        private async Task ReceivePublicSpeakerRequests(string circuitID)
        {
            string myHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);
            // As for congregations, 0 means no earlier receive and every request is applied.
            bool refreshAll = JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingIncomingRequestsTimestamp == 0;
            long latestTimestamp = JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingIncomingRequestsTimestamp;
            bool received = false;

            CollectionReference requests = CircuitDocument(circuitID).Collection(REQUESTS);
            // Requests to this congregation (rd) and requests it sent, which hold the other side's
            // replies (rq).
            QuerySnapshot incoming = await requests.WhereEqualTo("rd", myHash).GetSnapshotAsync();
            QuerySnapshot replies = await requests.WhereEqualTo("rq", myHash).GetSnapshotAsync();

            foreach (DocumentSnapshot document in incoming.Documents.Concat(replies.Documents))
            {
                // What my congregation wrote itself is here already.
                if (!document.ContainsField("by") || document.GetValue<string>("by") == myHash)
                {
                    continue;
                }

                // Taken before the decrypt checks, so unreadable documents also raise the stored
                // timestamp.
                long timestamp = document.ContainsField("ts") ? document.GetValue<long>("ts") : 0;
                latestTimestamp = Math.Max(latestTimestamp, timestamp);

                string decrypted = DecryptField(circuitID, document, "data");
                if (string.IsNullOrWhiteSpace(decrypted))
                {
                    continue;
                }

                PublicSpeakerRequest request = JsonConvert.DeserializeObject<PublicSpeakerRequest>(decrypted);
                if (request == null)
                {
                    continue;
                }

                PublicSpeakerRequest local = JWSchedulerDataObject.PublicSpeakerRequests.FirstOrDefault(x => x.ID == request.ID);
                // Skipped when a local copy exists and the document is not newer than it.
                if (!refreshAll && local != null && timestamp <= local.Timestamp)
                {
                    continue;
                }

                // Circuit and timestamp come from the document, not from the sender's data.
                request.CircuitID = circuitID;
                request.Timestamp = timestamp;
                request.Deleted = false;
                // Every applied request is marked as needing action.
                request.ActionRequired = true;
                JWSchedulerDataObject.AddUpdatePublicSpeakerRequest(request, true);
                received = true;
            }

            // Never stores 0, so the full refresh happens once; this one timestamp is shared by
            // every circuit.
            JWSchedulerDataObject.DataTimestamps.PublicSpeakerSharingIncomingRequestsTimestamp = Math.Max(latestTimestamp, 1);

            if (received)
            {
                JWSchedulerDataObject.FileWriter.WritePublicSpeakerSharingRequestsLog(new PublicSpeakerSharingLog { Date = DateTime.Now });
                JWSchedulerDataObject.SetShowPublicSpeakerSharingWarnings();
            }
        }

        // The circuit through which the two congregations share: the request's own, if my congregation is in it, else the one
        // through which the other congregation's data came.
        private string RequestCircuitID(PublicSpeakerRequest request)
        {
            List<Circuit> joined = JoinedCircuits();
            // The request's own circuit wins when it is joined; else the other congregation's
            // SyncCircuitID, then its home CircuitID, each only if joined.
            if (joined.Any(x => x.ID == request.CircuitID))
            {
                return request.CircuitID;
            }

            // The other congregation is the requested one when this congregation asked, otherwise
            // the requester.
            string otherCongregationID = request.RequesterCongregationID == JWSchedulerDataObject.Congregation.ID ? request.RequestedCongregationID : request.RequesterCongregationID;
            PublicSpeakerCongregation other = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == otherCongregationID);
            if (other != null && joined.Any(x => x.ID == other.SyncCircuitID))
            {
                return other.SyncCircuitID;
            }

            if (other != null && joined.Any(x => x.ID == other.CircuitID))
            {
                return other.CircuitID;
            }

            // No joined circuit links them, and the sender reports an error.
            return "";
        }

        #endregion

        //=======================================================================
        #region Helpers

        private DocumentReference CircuitDocument(string circuitID) => db.Collection(CIRCUITS).Document(circuitID);

        /// <summary>
        /// Uses the local statuses, set through SetCircuitStatus after server reads and writes;
        /// nothing is read from the server here.
        /// </summary>
        private List<Circuit> JoinedCircuits() =>
            JWSchedulerDataObject.CircuitsList.Where(x => x.Status == CircuitSharedCongregationStatuses.Approved || x.Status == CircuitSharedCongregationStatuses.Guest).ToList();

        /// <summary>
        /// One read of this congregation's document; missing or deleted means NotRequested.
        /// </summary>
        private async Task<CircuitSharedCongregationStatuses> GetMyStatus(string circuitID)
        {
            DocumentSnapshot myDocument = await CircuitDocument(circuitID).Collection(CONGREGATIONS)
                .Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).GetSnapshotAsync();
            return IsLiveDocument(myDocument) ? GetStatus(myDocument) : CircuitSharedCongregationStatuses.NotRequested;
        }

        /// <summary>
        /// The status field is read as a long and cast to the enum; a missing field means
        /// NotRequested.
        /// </summary>
        private static CircuitSharedCongregationStatuses GetStatus(DocumentSnapshot document) =>
            document.ContainsField("status") ? (CircuitSharedCongregationStatuses)document.GetValue<long>("status") : CircuitSharedCongregationStatuses.NotRequested;

        /// <summary>
        /// Null-safe; a document without a deleted field counts as live.
        /// </summary>
        private static bool IsLiveDocument(DocumentSnapshot document) =>
            document != null && document.Exists && !(document.ContainsField("deleted") && document.GetValue<bool>("deleted"));

        // The circuit given, and our own copy of it, take the status.
        private void SetCircuitStatus(Circuit circuit, CircuitSharedCongregationStatuses status)
        {
            if (circuit.Status != status)
            {
                circuit.Status = status;
            }

            Circuit localCircuit = JWSchedulerDataObject.Circuits.FirstOrDefault(x => x.ID == circuit.ID);
            // The reference check keeps the given circuit, when it is the local one, from being
            // handled twice.
            if (localCircuit != null && localCircuit != circuit && localCircuit.Status != status)
            {
                localCircuit.Status = status;
            }
        }

        // The circuit's key: every congregation that the circuit's members share with derives it, nobody else.
        private string CircuitKey(string circuitID) =>
            HelperMethods.GetStringSha256Hash(circuitID + JWSchedulerDataObject.Config.PSSC_CODE + JWSchedulerDataObject.Config.FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_KEY);

        /// <summary>
        /// Null becomes ""; the text is GZip-compressed, then encrypted with the circuit's key, the
        /// reverse of DecryptField's order.
        /// </summary>
        private string EncryptForCircuit(string circuitID, string text) =>
            StringCipher.EncryptArgon2idAES256(StringCompressor.CompressGZip(text ?? ""), CircuitKey(circuitID));

        // "" when the field is missing or does not decrypt.
        private string DecryptField(string circuitID, DocumentSnapshot document, string field)
        {
            if (!document.ContainsField(field))
            {
                return "";
            }

            // Decrypted, then decompressed; the UNABLE_TO_DECRYPT result and any decompression
            // exception both give "".
            string decrypted = StringCipher.DecryptArgon2idAES256(document.GetValue<string>(field), CircuitKey(circuitID));
            if (decrypted == "UNABLE_TO_DECRYPT")
            {
                return "";
            }

            try
            {
                return StringCompressor.DecompressGZip(decrypted);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Parts are trimmed and empty ones dropped: ("a ", "", null, "b") gives "a, b".
        /// </summary>
        private static string JoinNonEmpty(params string[] parts) =>
            string.Join(", ", parts.Select(x => (x ?? "").Trim()).Where(x => x.Length > 0));

        /// <summary>
        /// UTC time as the digits yyyyMMddHHmmss in a long, so numeric order is time order to the
        /// second; a write at 13:05:09 ends in 130509.
        /// </summary>
        private static long NewTimestamp() => long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), CultureInfo.InvariantCulture);

        /// <summary>
        /// Classified in order: RpcException, then an internet error recognised from the exception
        /// text, then general; the full exception is logged and only its message returned.
        /// </summary>
        private static (PublicSpeakerSharingStatus, string) ErrorResult(string method, Exception ex)
        {
            string kind = ex is RpcException ? " Rpc Error: " : CongregationSharingHelpers.IsInternetError(ex.ToString()) ? " Internet Error: " : " General Error: ";
            LogWriter.WriteErrorLog("PublicSpeakerSharingConnector." + method + kind + ex);
            return (PublicSpeakerSharingStatus.Error, method + kind + ex.Message);
        }

        // What a congregation shares with the circuit: its public information, its speakers and the outlines they give.
        private class PublicSpeakerSharingData
        {
            /// <summary>
            /// Short names c and s are the JSON keys inside the encrypted data field; writing and
            /// reading both use this class.
            /// </summary>
            [JsonProperty(PropertyName = "c")]
            public PublicSpeakerCongregation Congregation { get; set; }

            [JsonProperty(PropertyName = "s")]
            public List<Person> Speakers { get; set; } = new List<Person>();
        }

        #endregion
    }
}
