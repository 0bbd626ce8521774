using Firebase.Storage;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector1 : ObservableObject
    {
        /// <summary>
        /// Returns (true, "") once the file is uploaded and AttachmentDownloadURL is set. A missing
        /// local file returns a localized message, and any exception is caught and returned as
        /// text, so callers never see a throw.
        /// </summary>
        public async Task<(bool success, string errorMessage)> UploadAnnouncementAttachment(CongregationAnnouncement congregationAnnouncement)
        {
            try
            {
                if (File.Exists(congregationAnnouncement.AttachmentLocalPath))
                {
                    // The bucket is the name of the region whose ID matches the sharing setting,
                    // plus "-an"; documents use "-do" and maps use "-ma".
                    var server = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-an";
                    // File.Open with only a mode opens for read and write with no sharing, so a
                    // file held open elsewhere or marked read-only throws here; the text checks in
                    // the general catch look for these cases.
                    using (var stream = File.Open(congregationAnnouncement.AttachmentLocalPath, FileMode.Open))
                    {

                    // The await sits inside the using block, so the stream stays open until the
                    // upload finishes. The token factory reads firebaseAuth.FirebaseToken each
                    // time it is called, not once when the client is built. PutAsync's awaited
                    // result is the download URL.
                    congregationAnnouncement.AttachmentDownloadURL = await new FirebaseStorage(
                    server,
                    new FirebaseStorageOptions
                    {
                        AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                    })
                    .Child("c")
                    .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Child(congregationAnnouncement.ServerFileName)
                    .PutAsync(stream);
                    }

                    return (true, "");
                }
                else
                {
                    // The message is built from localized ProgramUI strings, with the announcement
                    // title and the missing path in parentheses, so the user can see which file to
                    // restore.
                    var errorMsg = JWSchedulerDataObject.ProgramUI.CongregationAnnouncement + " " + JWSchedulerDataObject.ProgramUI.Error + ": " + congregationAnnouncement.Title + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage1 + Environment.NewLine +
                    "(" + congregationAnnouncement.AttachmentLocalPath + ")" + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage2 + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage3 + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationAnnouncementAttachmentNotExistMessage4;

                    return (false, errorMsg);
                }
            }
            catch (Grpc.Core.RpcException ex1)
            {
                // This clause must come before the general one, since RpcException also derives
                // from Exception.
                return (false, "UploadAnnouncementAttachment Rpc Error: " + ex1);
            }
            catch (Exception ex2)
            {
                // ToString includes the exception type and stack trace as well as the message, and
                // the text matches below are run against all of it.
                var exceptionMessage = ex2.ToString();

                // Matches the sharing-violation text, which File.Open gives when another program
                // has the file open; localized advice and the path are then appended.
                if (exceptionMessage.Contains("process cannot access the file"))
                {
                    exceptionMessage += Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine +
                    congregationAnnouncement.AttachmentLocalPath + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                else if (exceptionMessage.Contains("is denied"))
                {
                    exceptionMessage += Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine +
                    congregationAnnouncement.AttachmentLocalPath + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }

                return (false, "UploadAnnouncementAttachment General Error: " + exceptionMessage);
            }
        }

        /// <summary>
        /// Same flow as UploadAnnouncementAttachment, but it uses the "-do" bucket, the document's
        /// fields and the document error strings.
        /// </summary>
        public async Task<(bool success, string errorMessage)> UploadDocumentAttachment(CongregationDocument congregationDocument)
        {
            try
            {
                if (File.Exists(congregationDocument.AttachmentLocalPath))
                {
                    var server = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-do";
                    using (var stream = File.Open(congregationDocument.AttachmentLocalPath, FileMode.Open))
                    {

                    congregationDocument.AttachmentDownloadURL = await new FirebaseStorage(
                    server,
                    new FirebaseStorageOptions
                    {
                        AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                    })
                    .Child("c")
                    .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Child(congregationDocument.ServerFileName)
                    .PutAsync(stream);
                    }

                    return (true, "");
                }
                else
                {
                    var errorMsg = JWSchedulerDataObject.ProgramUI.CongregationDocument + " " + JWSchedulerDataObject.ProgramUI.Error + ": " + congregationDocument.Title + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage1 + Environment.NewLine +
                    "(" + congregationDocument.AttachmentLocalPath + ")" + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage2 + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage3 + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.CongregationDocumentAttachmentNotExistMessage4;

                    return (false, errorMsg);
                }
            }
            catch (Grpc.Core.RpcException ex1)
            {
                return (false, "UploadDocumentAttachment Rpc Error: " + ex1);
            }
            catch (Exception ex2)
            {
                var exceptionMessage = ex2.ToString();

                if (exceptionMessage.Contains("process cannot access the file"))
                {
                    exceptionMessage += Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine +
                    congregationDocument.AttachmentLocalPath + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }
                else if (exceptionMessage.Contains("is denied"))
                {
                    exceptionMessage += Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage1 + Environment.NewLine + Environment.NewLine +
                    congregationDocument.AttachmentLocalPath + Environment.NewLine + Environment.NewLine +
                    JWSchedulerDataObject.ProgramUI.LocalAttachmentNotOpenMessage2;
                }

                return (false, "UploadDocumentAttachment General Error: " + exceptionMessage);
            }
        }

        /// <summary>
        /// Unlike the attachment uploads, the local path is resolved through GetMapFilePath.
        /// Failures return raw exception text or a fixed English message rather than localized
        /// strings.
        /// </summary>
        public async Task<(bool success, string errorMessage)> UploadMap(Territory territory)
        {
            try
            {
                var mapFilePath = GetMapFilePath(territory.MapFileName);

                // A null path means the file name was empty or pointed outside the maps folder.
                if (mapFilePath != null && File.Exists(mapFilePath))
                {
                    var server = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-ma";
                    using (var stream = File.Open(mapFilePath, FileMode.Open))
                    {

                    territory.MapDownloadURL = await new FirebaseStorage(
                    server,
                    new FirebaseStorageOptions
                    {
                        AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                    })
                    .Child("c")
                    .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Child(territory.MapFileName)
                    .PutAsync(stream);
                    }

                    return (true, "");
                }
                else
                {
                    return (false, "Local file not found.");
                }
            }
            catch (Grpc.Core.RpcException ex1)
            {
                return (false, ex1.ToString());
            }
            catch (Exception ex2)
            {
                return (false, ex2.ToString());
            }
        }

        /// <summary>
        /// Each file name queued for deletion is removed from its map bucket. Errors are recorded
        /// per file and the loop goes on to the next name, so one failure does not stop the rest.
        /// </summary>
        public async Task DeleteMaps()
        {
            this.SharingStatus = SharingStatusTypes.Syncing;

            // A copy is iterated, so the loop is unaffected if the queue changes as entries are
            // removed inside it.
            foreach (var fileName in JWSchedulerDataObject.MapsToDelete.ToList())
            {
                try
                {
                    var server = JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.ServerName + "-ma";

                    await new FirebaseStorage(
                    server,
                    new FirebaseStorageOptions
                    {
                        AuthTokenAsyncFactory = () => Task.FromResult(firebaseAuth.FirebaseToken)
                    })
                    .Child("c")
                    .Child(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Child(fileName)
                    .DeleteAsync();

                    // An entry leaves the queue only after a successful delete, so failed names
                    // stay queued for a later call.
                    JWSchedulerDataObject.RemoveMapsToDelete(fileName);
                }
                catch (Grpc.Core.RpcException ex1)
                {
                    if (CongregationSharingHelpers.IsInternetError(ex1.ToString()))
                    {
                        this.SharingStatus = SharingStatusTypes.InternetError;
                    }
                    else
                    {
                        this.SharingStatus = SharingStatusTypes.ConnectionError;
                    }
                    this.ErrorMessage = "DeleteMaps Rpc Error: " + ex1.ToString();
                }
                catch (FirebaseStorageException ex3)
                {
                    // A "Not Found" reply means the object is already gone, so the entry is
                    // dequeued as if deleted and the error state is cleared.
                    if (ex3.ToString().Contains("Not Found"))
                    {
                        JWSchedulerDataObject.RemoveMapsToDelete(fileName);
                        this.SharingStatus = SharingStatusTypes.Connected;
                        this.ErrorMessage = "";
                    }
                    else
                    {
                        if (CongregationSharingHelpers.IsInternetError(ex3.ToString()))
                        {
                            this.SharingStatus = SharingStatusTypes.InternetError;
                        }
                        else
                        {
                            this.SharingStatus = SharingStatusTypes.ConnectionError;
                        }
                        this.ErrorMessage = "DeleteMaps General Error: " + ex3.ToString();
                    }
                }
                catch (Exception ex2)
                {
                    // Here a "Not Found" text clears the status and message but leaves the name
                    // queued, unlike the FirebaseStorageException branch.
                    if (ex2.ToString().Contains("Not Found"))
                    {
                        this.SharingStatus = SharingStatusTypes.Connected;
                        this.ErrorMessage = "";
                    }
                    else
                    {
                        if (CongregationSharingHelpers.IsInternetError(ex2.ToString()))
                        {
                            this.SharingStatus = SharingStatusTypes.InternetError;
                        }
                        else
                        {
                            this.SharingStatus = SharingStatusTypes.ConnectionError;
                        }
                        this.ErrorMessage = "DeleteMaps General Error: " + ex2.ToString();
                    }
                }
            }

            // Set after the loop whatever happened inside it; an ErrorMessage written by a failed
            // entry is left in place. An empty queue goes straight from Syncing to Connected.
            this.SharingStatus = SharingStatusTypes.Connected;
        }

        /// <summary>
        /// Fetches MapDownloadURL into the maps folder under the validated file name and returns
        /// (true, "") on success. A null or malformed URL makes the Uri constructor throw, and that
        /// error comes back through the general catch as text.
        /// </summary>
        public async Task<(bool success, string errorMessage)> DownloadMap(Territory territory)
        {
            try
            {
                var mapFilePath = GetMapFilePath(territory.MapFileName);

                if (mapFilePath == null)
                {
                    return (false, "Invalid map file name: " + territory.MapFileName);
                }

                if (!Directory.Exists(ProgramConstants.MAPS_FOLDER_NEW))
                {
                    Directory.CreateDirectory(ProgramConstants.MAPS_FOLDER_NEW);
                }

                using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // Writes to the resolved path and overwrites any existing local copy of the
                    // map.
                    await webClient.DownloadFileTaskAsync(new Uri(territory.MapDownloadURL), mapFilePath);
                }

                return (true, "");
            }
            catch (Grpc.Core.RpcException ex1)
            {
                return (false, ex1.ToString());
            }
            catch (Exception ex2)
            {
                return (false, ex2.ToString());
            }
        }

        /// <summary>
        /// Returns the full path of a map file only if it lies strictly inside the maps folder;
        /// otherwise it returns null. With the folder "Maps\", the name "a.png" gives
        /// "&lt;cwd&gt;\Maps\a.png" and passes, "..\a.png" resolves to "&lt;cwd&gt;\a.png" and
        /// fails the prefix check, and "." resolves to the folder itself and fails the length
        /// check.
        /// </summary>
        private static string GetMapFilePath(string mapFileName)
        {
            if (string.IsNullOrEmpty(mapFileName))
            {
                return null;
            }

            var mapsFolder = ProgramConstants.MAPS_FOLDER_NEW;
            // Trimming and then adding one separator gives a base that ends in exactly one
            // separator, so a sibling folder such as "Maps2" cannot pass the prefix test. An empty
            // folder setting falls back to the current directory.
            var baseFolder = Path.GetFullPath(string.IsNullOrEmpty(mapsFolder) ? "." : mapsFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The folder and name are joined without a separator, so the folder constant must end
            // in one; otherwise the name merges into the last folder segment and the prefix check
            // rejects it.
            var fullPath = Path.GetFullPath(mapsFolder + mapFileName);

            // The case-insensitive comparison suits Windows paths, where case does not distinguish
            // folders.
            if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= baseFolder.Length)
            {
                return null;
            }

            return fullPath;
        }

        /// <summary>
        /// Marks the congregation as shared by writing its sharing key, program version and dates
        /// to its Firestore document. The outcome is reported through SharingStatus and
        /// ErrorMessage, so nothing is returned.
        /// </summary>
        public async Task SendCongregation(string sharingKey)
        {
            try
            {
                this.SharingStatus = SharingStatusTypes.Syncing;
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Syncing1;

                // db can be null if the Firestore connection was never made; that case is reported
                // as a connection error rather than thrown.
                if (db != null)
                {
                    DocumentReference congregationRef = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID));
                    // Both dates are converted to UTC before the write; the expiry is the current
                    // time plus DATA_EXPIRY_DAYS_SHARED_CONGREGATION days. "deleted" is written as
                    // false, so a document that carried true is set back.
                    Dictionary<string, object> congregationData = new Dictionary<string, object>
                {
                    { "code", sharingKey },
                    { "version", ProgramConstants.PROGRAM_VERSION },
                    { "consentDate", DateTime.Now.ToUniversalTime() },
                    { "expiryDate", DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_SHARED_CONGREGATION).ToUniversalTime() },
                    { "deleted", false }
                };
                    // MergeAll changes only these five fields and keeps any other fields already
                    // on the document, so repeated calls update the dates in place.
                    await congregationRef.SetAsync(congregationData, SetOptions.MergeAll);

                    this.SharingStatus = SharingStatusTypes.Connected;
                }
                else
                {
                    this.SharingStatus = SharingStatusTypes.ConnectionError;
                    this.ErrorMessage = "SharingConnector1 SendCongregation() Connection Error. DB is null. Please close and re-open NW Scheduler and try again.";
                }
            }
            catch (Grpc.Core.RpcException ex1)
            {
                // Both catch clauses sort failures into internet errors and other connection
                // errors using the exception text, and keep the full text in ErrorMessage.
                if (CongregationSharingHelpers.IsInternetError(ex1.ToString()))
                {
                    this.SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    this.SharingStatus = SharingStatusTypes.ConnectionError;
                }
                this.ErrorMessage = "SendCongregation Rpc Error: " + ex1.ToString();
            }
            catch (Exception ex2)
            {
                if (CongregationSharingHelpers.IsInternetError(ex2.ToString()))
                {
                    this.SharingStatus = SharingStatusTypes.InternetError;
                }
                else
                {
                    this.SharingStatus = SharingStatusTypes.ConnectionError;
                }
                this.ErrorMessage = "SendCongregation General Error: " + ex2.ToString();
            }
        }
    }
}
