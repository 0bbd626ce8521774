/*
 * Keeps the congregation's custom email templates in step with a shared Firestore document, and
 * moves announcement attachments, congregation documents and territory maps to and from Firebase
 * Storage. Each storage bucket name is built from the server name of the selected sharing region
 * plus a short suffix, and every object is stored under "c", then the hashed congregation ID, then
 * the file name. The upload methods also store the returned download URL on the object they were
 * given. DeleteMaps and SendCongregation report through the shared SharingStatus and ErrorMessage
 * properties, while the other methods return a success flag with a message or a log text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using Google.Apis.Auth.OAuth2;
using System.IO;
using Firebase.Storage;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using Firebase.Auth;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.UI_Objects;
using System.Windows.Threading;
using JW_Scheduler.Models;
using MicroMvvm;
using Grpc.Core;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region EmailTemplates

        /// <summary>
        /// Merges custom templates both ways and returns a log for the user. Templates only on the
        /// server are saved locally. When the comparison reports local changes and the user may
        /// edit this data type, the whole local custom set is re-uploaded with a fresh timestamp.
        /// Otherwise only the server timestamp is adopted. The caller's dynamic timestampsUpdated
        /// object receives the new timestamp only when an upload is attempted.
        /// </summary>
        private async Task<string> SyncEmailTemplates(long serverDataTimestamp, dynamic timestampsUpdated)
        {
            string sharingLog = "";

            // Only templates with Custom set to true are compared, keyed by ID as a string. If two
            // custom templates share an ID, ToDictionary throws and the catch below handles it.
            try
            {
                //Create Local EmailTemplates Dictionary
                Dictionary<string, dynamic> localDataDictionary = JWSchedulerDataObject.EmailTemplates.Where(x => x.Custom is true).ToDictionary(x => x.ID.ToString(), x => (dynamic)x);

                //Get Cloud EmailTemplates Doc
                DocumentSnapshot serverDataSnapShot = await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_EMAIL_TEMPLATE).GetSnapshotAsync();
                (string, string, List<dynamic>, List<dynamic>) dataComparedList = SyncSpecificSharedDataList(serverDataSnapShot, localDataDictionary);
                // The comparison returns a tuple of (log text, error message, server items missing
                // locally, local items that should go to the server).
                sharingLog = dataComparedList.Item1;
                string errorMessage = dataComparedList.Item2;
                List<dynamic> newDataToAdd = dataComparedList.Item3;
                List<dynamic> dataToUpdate = dataComparedList.Item4;

                // A blank line separates any comparison log from the entries added below.
                if (!string.IsNullOrWhiteSpace(sharingLog))
                {
                    sharingLog += Environment.NewLine;
                }

                // Any comparison error stops the whole merge, so nothing is saved locally or
                // uploaded, and the local timestamp is left unchanged.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    //ITEM 1: Report the error message to the user
                    sharingLog += errorMessage + Environment.NewLine;
                }
                else
                {
                    //ITEM 2: Save new EmailTemplates from the Server to Local DB
                    foreach (var serverEmailTemplateItem in newDataToAdd)
                    {
                        // Server items arrive as dynamic objects, so each one is round-tripped
                        // through JSON to turn it into a typed EmailTemplate.
                        string decryptedItem = JsonConvert.SerializeObject(serverEmailTemplateItem);
                        EmailTemplate emailTemplatePreference = JsonConvert.DeserializeObject<EmailTemplate>(decryptedItem);
                        // The true argument is passed on every template that comes from the
                        // server.
                        JWSchedulerDataObject.AddUpdateEmailTemplate(emailTemplatePreference, true);
                        // The false argument marks this log entry as a template that came from the
                        // server, not one sent to it.
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogEmailTemplate(JWSchedulerDataObject, emailTemplatePreference, false);
                    }
                    //LOG
                    foreach (EmailTemplate emailTemplate in dataToUpdate)
                    {
                        sharingLog += CongregationSharingLogCreator.CreateSharingLogEmailTemplate(JWSchedulerDataObject, emailTemplate, true);
                    }

                    //ITEM 3: Save EmailTemplates to the Cloud
                    if (dataToUpdate.Count > 0 && CongregationSharingHelpers.HasEditUserAccessToThisSharedData(JWSchedulerDataObject, SharedDataTypes.EmailTemplate))
                    {
                        // The UTC time is written as a 14-digit yyyyMMddHHmmss number, so later
                        // times always compare as larger values.
                        JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                        timestampsUpdated.EmailTemplatesTimestamp = JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp;

                        (bool, string) compressEncryptResult = CompressEncryptSharedData(JsonConvert.SerializeObject((from r in JWSchedulerDataObject.EmailTemplates
                                                                                                    where r.Custom is true
                                                                                                    group r by r.ID into g
                                                                                                    select g.First()).ToList(), jsonSettings));
                        // On success, Item2 holds the payload, and it replaces the whole document
                        // as its single "data" field.
                        if (compressEncryptResult.Item1) 
                        {
                            await _sharedDataCollectionReference.Document(ProgramConstants.CONGREGATION_SHARING_EMAIL_TEMPLATE)
                                .SetAsync(new { data = compressEncryptResult.Item2 });
                        }
                        else
                        {
                            // On failure, Item2 holds the error text, and the log is replaced by
                            // this message rather than added to.
                            sharingLog = JWSchedulerDataObject.ProgramUI.DataCouldNotBeEncrypted + ": " + compressEncryptResult.Item2;
                        }
                    }
                    else
                    {
                        // This branch also runs when there are local changes but no edit access,
                        // so the local timestamp matches the server's even though the changes were
                        // not uploaded.
                        JWSchedulerDataObject.DataTimestamps.EmailTemplatesTimestamp = serverDataTimestamp;
                    }
                }
                return sharingLog;
            }
            catch (Exception e)
            {
                // Any exception, including failures from Firestore or JSON, is added to the log
                // built so far, written to the error log and returned instead of being rethrown.
                sharingLog += Environment.NewLine + "SyncEmailTemplates Error: " + e.ToString();
                LogWriter.WriteErrorLog(sharingLog);
                return sharingLog;
            }
        }
        #endregion


        #region Congregation Announcement Attachment (Upload / Delete / Download)
        /// <summary>
        /// Uploads the local attachment of an announcement and stores the resulting URL in
        /// AttachmentDownloadURL. It returns (true, "") on success, or false with a message built
        /// for the user.
        /// </summary>
        public async Task<(bool, string)> UploadAnnouncementAttachment(CongregationAnnouncement congregationAnnouncement)
        {
            try
            {
                // Check if the file exists before proceeding.
                if (File.Exists(congregationAnnouncement.AttachmentLocalPath))
                {
                    // If no region matches the setting, the null-conditional gives null, and
                    // concatenation leaves just "-an" as the bucket name.
                    string tmpBucketName = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-an";   //an = announcement attachment
                    // File.Open with only a mode asks for read/write access and no sharing. A file
                    // that another program has open, or one the user may not write to, therefore
                    // fails here and is handled by the text checks in the catch below.
                    using (FileStream fileStream = File.Open(congregationAnnouncement.AttachmentLocalPath, FileMode.Open))
                    {
                        // The token factory returns the current FirebaseToken each time it is
                        // called, and awaiting the upload gives the download URL as a string.
                        congregationAnnouncement.AttachmentDownloadURL = await new FirebaseStorage(tmpBucketName, new FirebaseStorageOptions
                        {
                            AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                        }).Child("c")
                        .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Child(congregationAnnouncement.ServerFileName)
                        .PutAsync(fileStream);
                    }
                    return (true,"");
                }
                else
                {
                    //File not found.  
                    string tmpMessage = JWSchedulerDataObject.ProgramUI.CongregationAnnouncement + " " + JWSchedulerDataObject.ProgramUI.Error + ": " + congregationAnnouncement.Title + Environment.NewLine + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage1 + Environment.NewLine +
                        "(" + congregationAnnouncement.AttachmentLocalPath + ")" + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage2 + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage3 + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage4;
                    // The message pieces come from ProgramUI, so this text follows the interface
                    // language and includes the missing path.
                    return (false, tmpMessage);
                    
                }
            }
            catch (RpcException e)
            {
                return (false, "UploadAnnouncementAttachment Rpc Error: " + e.ToString());
            }
            catch (Exception e)
            {
                string tmpErrorMessage = e.ToString();
                // The checks match exception message text. A locked file and denied access both
                // get the same hint with the file path.
                if (tmpErrorMessage.Contains("process cannot access the file"))
                {
                    tmpErrorMessage += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine + 
                        congregationAnnouncement.AttachmentLocalPath + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                else if (tmpErrorMessage.Contains("is denied"))
                {
                    tmpErrorMessage += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine +
                        congregationAnnouncement.AttachmentLocalPath + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                return (false, "UploadAnnouncementAttachment General Error: " + tmpErrorMessage);
            }
        }
        #endregion


        #region Congregation Documents (Upload / Download)
        /// <summary>
        /// Works the same way as UploadAnnouncementAttachment, but uses the "-do" bucket suffix,
        /// the document strings from ProgramUI and CongregationDocument's fields.
        /// </summary>
        public async Task<(bool, string)> UploadDocumentAttachment(CongregationDocument congregationDocument)
        {
            try
            {
                // Check if the file exists before proceeding.
                if (File.Exists(congregationDocument.AttachmentLocalPath))
                {
                    string tmpBucketName = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-do";   //do = Congregation Document
                    using (FileStream fileStream = File.Open(congregationDocument.AttachmentLocalPath, FileMode.Open))
                    {
                        congregationDocument.AttachmentDownloadURL = await new FirebaseStorage(tmpBucketName, new FirebaseStorageOptions
                        {
                            AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                        }).Child("c")
                        .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Child(congregationDocument.ServerFileName)
                        .PutAsync(fileStream);
                    }
                    return (true, "");
                }
                else
                {
                    //File not found.  
                    string tmpMessage = JWSchedulerDataObject.ProgramUI.CongregationDocument + " " + JWSchedulerDataObject.ProgramUI.Error + ": " + congregationDocument.Title + Environment.NewLine + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage1 + Environment.NewLine +
                        "(" + congregationDocument.AttachmentLocalPath + ")" + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage2 + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage3 + Environment.NewLine +
                        JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage4;
                    return (false, tmpMessage);

                }
            }
            catch (RpcException e)
            {
                return (false, "UploadDocumentAttachment Rpc Error: " + e.ToString());
            }
            catch (Exception e)
            {
                string tmpErrorMessage = e.ToString();
                // A match on the exception message adds the same hint about a locked or denied
                // file as the announcement upload.
                if (tmpErrorMessage.Contains("process cannot access the file"))
                {
                    tmpErrorMessage += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine + 
                        congregationDocument.AttachmentLocalPath + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                else if (tmpErrorMessage.Contains("is denied"))
                {
                    tmpErrorMessage += Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine + 
                        congregationDocument.AttachmentLocalPath + Environment.NewLine + Environment.NewLine + JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                return (false, "UploadDocumentAttachment General Error: " + tmpErrorMessage);
            }
        }
        #endregion


        #region Territory

        /// <summary>
        /// Uploads a territory map from the maps folder to the "-ma" bucket under MapFileName and
        /// stores the returned URL in MapDownloadURL. Errors come back as raw exception text, not
        /// as messages from ProgramUI.
        /// </summary>
        public async Task<(bool, string)> UploadMap(Territory territory)
        {
            try
            {
                // The name is joined to the folder without Path.Combine, so MAPS_FOLDER_NEW must
                // already end with a separator for the path to land inside it.
                string mapFilePath = ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName;
                // Check if the file exists before proceeding.
                if (IsInsideMapsFolder(mapFilePath) && File.Exists(mapFilePath))
                {
                    string tmpBucketName = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-ma";
                    using (FileStream fileStream = File.Open(mapFilePath, FileMode.Open))
                    {
                        territory.MapDownloadURL = await new FirebaseStorage(tmpBucketName, new FirebaseStorageOptions
                        {
                            AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                        }).Child("c")
                        .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Child(territory.MapFileName)
                        .PutAsync(fileStream);
                    }
                    return (true, "");
                }
                else
                {
                    // A path outside the folder gets the same reply as a missing file.
                    return (false, "Local file not found.");
                }
            }
            catch (RpcException e)
            {
                return (false, e.ToString());
            }
            catch (Exception e)
            {
                return (false, e.ToString());
            }
        }

        /// <summary>
        /// Works through the queue of map file names waiting for deletion from the "-ma" bucket.
        /// Each name leaves the queue only after the delete succeeds or storage answers that the
        /// file is not found. Failures set SharingStatus and ErrorMessage but do not stop the loop.
        /// </summary>
        public async Task DeleteMaps()
        {
            SharingStatus = SharingStatusTypes.Syncing;
            // ToList takes a copy because RemoveMapsToDelete changes MapsToDelete while the loop
            // is running.
            foreach (string fileName in JWSchedulerDataObject.MapsToDelete.ToList())
            {
                try
                {
                    //Maps: ma   https://firebase.google.com/docs/storage/web/delete-files
                    await new FirebaseStorage(JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-ma", new FirebaseStorageOptions
                    {
                        AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                    }).Child("c")
                        .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Child(fileName)
                        .DeleteAsync();

                    // The name is removed only after DeleteAsync finishes, so a failed delete
                    // stays queued for the next call.
                    JWSchedulerDataObject.RemoveMapsToDelete(fileName);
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
                    ErrorMessage = "DeleteMaps Rpc Error: " + e.ToString();
                }
                catch (FirebaseStorageException e)
                {
                    // A "Not Found" answer means the object is already gone, so it is dropped from
                    // the queue and any earlier error is cleared.
                    if (e.ToString().Contains("Not Found"))
                    {
                        JWSchedulerDataObject.RemoveMapsToDelete(fileName);
                        SharingStatus = SharingStatusTypes.Connected;
                        ErrorMessage = "";
                    }
                    else
                    {
                        if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                        {
                            SharingStatus = SharingStatusTypes.InternetError;
                        }
                        else
                        {
                            SharingStatus = SharingStatusTypes.ConnectionError;
                        }
                        ErrorMessage = "DeleteMaps General Error: " + e.ToString();
                    }
                }
                catch (Exception e)
                {
                    // Here a "Not Found" text clears the status and message, but the name stays in
                    // the queue.
                    if (e.ToString().Contains("Not Found"))
                    {
                        SharingStatus = SharingStatusTypes.Connected;
                        ErrorMessage = "";
                    }
                    else
                    {

                        if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                        {
                            SharingStatus = SharingStatusTypes.InternetError;
                        }
                        else
                        {
                            SharingStatus = SharingStatusTypes.ConnectionError;
                        }
                        ErrorMessage = "DeleteMaps General Error: " + e.ToString();
                    }
                }
            }
            // This runs after the loop whatever happened in it, so the final status is Connected
            // even after a failure, while ErrorMessage keeps the last error text.
            SharingStatus = SharingStatusTypes.Connected;
        }

        /// <summary>
        /// Downloads a territory map from MapDownloadURL into the maps folder under MapFileName. It
        /// returns (false, text) for an unsafe name or for any failure, such as a null or badly
        /// formed URL, which makes the Uri constructor throw.
        /// </summary>
        public async Task<(bool, string)> DownloadMap(Territory territory)
        {
            try
            {
                string mapFilePath = ProgramConstants.MAPS_FOLDER_NEW + territory.MapFileName;
                if (!IsInsideMapsFolder(mapFilePath))
                {
                    return (false, "Invalid map file name: " + territory.MapFileName);
                }
                // The folder is created on demand, so the download can write into it even on first
                // use.
                if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
                {
                    Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);
                }
                using (var webClient = new WebClient()
                {
                    Encoding = Encoding.UTF8
                })
                {
                    await webClient.DownloadFileTaskAsync(new Uri(territory.MapDownloadURL), mapFilePath);
                }
                return (true,"");
            }
            catch (RpcException e)
            {
                return (false, e.ToString());

            }
            catch (Exception e)
            {
                return (false,e.ToString());
            }
        }

        /// <summary>
        /// Returns true only when filePath resolves to something strictly below the maps folder. An
        /// empty folder setting means the current directory, and an empty path resolves to "." and
        /// so to the folder itself, which fails the length test.
        /// </summary>
        private static bool IsInsideMapsFolder(string filePath)
        {
            string mapsFolder = ProgramConstants.MAPS_FOLDER_NEW;
            string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(mapsFolder) ? "." : mapsFolder);
            // The trailing separator stops a sibling folder such as "Maps2" from passing a prefix
            // test against "Maps".
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFolder += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(filePath) ? "." : filePath);
            // For example, a base of "...\Maps\" with "...\Maps\t1.png" gives true, while
            // "...\Maps\" alone fails because its length is not greater. The test ignores case, so
            // "...\maps\t1.png" also passes.
            return fullPath.Length > baseFolder.Length && fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Congregation Links
        /// <summary>
        /// Writes or updates the congregation's link record in collection "c1", keyed by the hashed
        /// congregation ID. The record holds the given sharing key, the program version, a consent
        /// time, an expiry time and a cleared deleted flag. The outcome goes to SharingStatus and
        /// ErrorMessage, and nothing is returned.
        /// </summary>
        public async Task SendCongregation(string sharingKey)
        {
            try
            {
                SharingStatus = SharingStatusTypes.Syncing;
                // This sets the main progress text shown while the sync is running.
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;

                // When db is null, no request is sent, and the user is asked to restart the
                // program.
                if (db != null)
                {

                    DocumentReference sendCongregationInfoToFirestore = db.Collection("c1").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID));

                    // Both times are changed to UTC before storage. Expiry is
                    // DATA_EXPIRY_DAYS_SHARED_CONGREGATION days after now, so with 30 days a link
                    // sent now would expire 30 days later.
                    var linkData = new Dictionary<string, dynamic>(){
                        { "code", sharingKey },
                        { "version", ProgramConstants.PROGRAM_VERSION },
                        { "consentDate", DateTime.Now.ToUniversalTime() },
                        { "expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() },
                        { "deleted", false }
                    };

                    // MergeAll updates only these five fields and keeps any other fields already
                    // in the document.
                    await sendCongregationInfoToFirestore.SetAsync(linkData, SetOptions.MergeAll);

                    SharingStatus = SharingStatusTypes.Connected;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                    ErrorMessage = "SendCongregation Connection Error. DB is null. Please close and re-open NW Scheduler and try again.";
                }
            }
            catch (RpcException e)
            {
                // The exception text decides whether the failure counts as an internet problem or
                // as a server connection problem.
                if (CongregationSharingHelpers.IsInternetError(e.ToString()))
                {
                    SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    SharingStatus = SharingStatusTypes.ConnectionError;
                }
                ErrorMessage = "SendCongregation Rpc Error: " + e.ToString();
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
                ErrorMessage = "SendCongregation General Error: " + e.ToString();
            }
        }
        #endregion

    }
}
