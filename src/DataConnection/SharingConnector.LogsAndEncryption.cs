/*
 * Handles the congregation-sharing tasks that call the cloud or decode shared data: emailing all
 * elders through a cloud function, building receive-log records from Firestore documents, loading
 * and decrypting the congregation's sharing logs, building the encrypted request token, and
 * decrypting shared payloads. Each network method sets SharingStatus and ErrorMessage the same
 * way, choosing InternetError or ConnectionError from the exception text.
 * GetSharingLogsAllCongregation depends on DecryptDecompressSharedData, which in turn needs
 * _congregationID, Config.SC_CODE and Settings.TransferKey to be set before any call. Status
 * changes reach the UI through the property-change notifications raised here.
 */
using Flurl.Http;
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using Syncfusion.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using ThinkGeo.Core;
using static Google.Rpc.Context.AttributeContext.Types;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector : ObservableObject
    {
        #region Methods
        /// <summary>
        /// Posts the message, user and region with the congregation ID to the email-all-elders
        /// function of the cloud region that matches Settings.SharingServerRegion, authorised with
        /// the current Firebase token.
        /// </summary>
        public async Task EmailAllElders(string message, string user, string region)
        {
            try
            {
                // While the post runs, the status is Syncing and the progress texts say which work
                // is in progress; the secondary text is cleared only after the post succeeds.
                SharingStatus = SharingStatusTypes.Syncing;
                JWSchedulerDataObject.SharingSyncProgressTextMain = JWSchedulerDataObject.ProgramUI.Processing;
                JWSchedulerDataObject.SharingSyncProgressTextSecondary = JWSchedulerDataObject.ProgramUI.NotifyingAllElders;

                await (JWSchedulerDataObject.SharingRegions.FirstOrDefault(x => x.ID == JWSchedulerDataObject.Settings.SharingServerRegion)?.CloudFunction +
                            ProgramConstants.CONGREGATION_SHARING_CLOUD_FUNCTION_EMAIL_ALL_ELDERS)
                            .WithHeader("Content-Type", "application/json; charset=utf-8")
                            .WithOAuthBearerToken(firebaseAuth.FirebaseToken)
                            .PostJsonAsync(new { id = JWSchedulerDataObject.Congregation.ID, message = message, user = user, region = region });

                JWSchedulerDataObject.SharingSyncProgressTextSecondary = "";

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

                // On failure the status stays InternetError or ConnectionError and the full
                // exception text goes to ErrorMessage; nothing is rethrown, so callers must check
                // the status.
                ErrorMessage = $"EmailAllElders Rpc Error: {ex.ToString()}";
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

                ErrorMessage = $"EmailAllElders General Error: {ex.ToString()}";
            }
        }

        /// <summary>
        /// Builds a local log record for a received document: the receive time is now, and each
        /// optional field is copied only when the document contains it, so missing fields keep the
        /// SharedData defaults.
        /// </summary>
        private SharedData CreateCongregationSharingLocalReceiveLogData(SharedDataTypes sharedDataType, DocumentSnapshot document)
        {
            var sharedData = new SharedData
            {
                DataSendReceiveDate = DateTime.Now,
                DataID = document.Id,
                Type = sharedDataType,
            };

            if (document.ContainsField("timestamp"))
            {
                // The timestamp is stored as a 14-digit number read as yyyyMMddHHmmss; any value
                // that does not fit that pattern fails to parse and leaves DataChangeDate at
                // DateTime.MinValue.
                DateTime.TryParseExact(document.GetValue<Int64>("timestamp").ToString(),
                                "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime modifiedTime);
                sharedData.DataChangeDate = modifiedTime;
            }

            if (document.ContainsField("pID"))
            {
                sharedData.SharedPersonID = document.GetValue<Int32>("pID");
            }

            if (document.ContainsField("v"))
            {
                sharedData.ProgramVersion = document.GetValue<string>("v");
            }

            if (document.ContainsField("des"))
            {
                sharedData.Description = document.GetValue<string>("des");
            }

            return sharedData;
        }

        /// <summary>
        /// Reads every document in the sharing-logs collection and returns all of their decrypted
        /// logs as one list, or an empty list if the read fails.
        /// </summary>
        public async Task<List<SharingLog>> GetSharingLogsAllCongregation()
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                List<SharingLog> allSharingLogs = new List<SharingLog>();

                QuerySnapshot querySnapshot = await _sharingLogsCollectionReference.GetSnapshotAsync();

                int documentCount = querySnapshot.Documents.Count();
                // Integer division, so the bar may not reach 100: with 3 documents each step adds
                // 33 for a total of 99, and with more than 100 documents each step adds 0.
                int progressIncrement = documentCount > 0 ? 100 / documentCount : 0;

                foreach (DocumentSnapshot snapshot in querySnapshot.Documents)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressIncrement;

                    List<string> encryptedLogs = new List<string>();
                    // A document with no "logs" field contributes nothing, and neither does one
                    // whose field reads back as null.
                    if (snapshot.ContainsField("logs"))
                    {
                        encryptedLogs = snapshot.GetValue<List<string>>("logs");
                    }

                    if (encryptedLogs != null)
                        foreach (string encryptedLog in encryptedLogs)
                        {
                            // Each encrypted entry is handled on its own, so an entry that fails
                            // to decrypt, or whose JSON cannot be turned into a list, is skipped
                            // and the other entries still load.
                            try
                            {
                                bool success = false;
                                string log = "";
                                (success, log) = DecryptDecompressSharedData(encryptedLog);
                                if (success)
                                {
                                    allSharingLogs.AddRange(JsonConvert.DeserializeObject<List<SharingLog>>(log));
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                }

                SharingStatus = SharingStatusTypes.Connected;
                return allSharingLogs;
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

                ErrorMessage = $"GetSharingLogsAllCongregation Rpc Error: {ex.ToString()}";
                return new List<SharingLog>();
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

                ErrorMessage = $"GetSharingLogsAllCongregation General Error: {ex.ToString()}";
                return new List<SharingLog>();
            }
        }

        /// <summary>
        /// Only asks the UI to re-read CongregationSharingHasError; RefreshSharingStatus below also
        /// updates the icon and connection properties.
        /// </summary>
        public void UpdateSharingStatus()
        {
            RaisePropertyChanged("CongregationSharingHasError");
        }

        private void RefreshSharingStatus()
        {
            RaisePropertyChanged("ShowSharingIcon");
            RaisePropertyChanged("ShowSharingConnectingIcon");
            RaisePropertyChanged("CongregationSharingHasError");
            RaisePropertyChanged("IsNotConnected");
        }

        /// <summary>
        /// Joins the congregation ID, authentication key, trimmed lower-case email, verification
        /// token, the verification code with its spaces removed, program version and build version
        /// with TOKEN_DELIMITER, in that order, then encrypts the result with SHARING_TOKEN_CODE.
        /// </summary>
        private string CreateCongregationSharingRequestToken(string congregationID, string verificationCode)
        {
            return TokenGenerator.Encrypt(
                congregationID + ProgramConstants.TOKEN_DELIMITER +
                JWSchedulerDataObject.Settings.AuthenticationKey + ProgramConstants.TOKEN_DELIMITER +
                JWSchedulerDataObject.Settings.Email.ToLower().Trim() + ProgramConstants.TOKEN_DELIMITER +
                JWSchedulerDataObject.Settings.VerificationToken + ProgramConstants.TOKEN_DELIMITER +
                verificationCode.Replace(" ", "") + ProgramConstants.TOKEN_DELIMITER +
                ProgramConstants.PROGRAM_VERSION + ProgramConstants.TOKEN_DELIMITER +
                ProgramConstants.BUILD_VERSION.ToString(),
                JWSchedulerDataObject.Config.SHARING_TOKEN_CODE);
        }

        /// <summary>
        /// Passes the data object and this connector's congregation ID to EncryptionHelper, so it
        /// uses the same key parts that DecryptDecompressSharedData uses here.
        /// </summary>
        private (bool, string) CompressEncryptSharedData(string serializedString)
        {
            return EncryptionHelper.CompressEncryptSharedData(JWSchedulerDataObject, _congregationID, serializedString);
        }

        /// <summary>
        /// Returns (true, plain text) when a scheme decrypts the data; otherwise returns false with
        /// an empty string for blank input, or with a message saying why decryption failed.
        /// </summary>
        private (bool, string) DecryptDecompressSharedData(string dataString)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(dataString))
                {
                    // The Argon2id scheme is given the SHA-256 hash of congregation ID, SC_CODE
                    // and TransferKey, while the second scheme below is given the same
                    // concatenation unhashed.
                    string keyHash = HelperMethods.GetStringSha256Hash(_congregationID + JWSchedulerDataObject.Config.SC_CODE + JWSchedulerDataObject.Settings.TransferKey);
                    string compressedString = StringCipher.DecryptArgon2idAES256(dataString, keyHash);

                    if(compressedString != ProgramConstants.UNABLE_TO_DECRYPT)
                    {
                        // Each scheme has its own decompressor: Argon2id output is
                        // GZip-decompressed, while DecryptSharingData2024 output goes through
                        // Decompress, so the two must stay paired.
                        return (true, StringCompressor.DecompressGZip(compressedString));
                    }

                    // Tried only when the Argon2id attempt returns the UNABLE_TO_DECRYPT marker.
                    compressedString = StringCipher.DecryptSharingData2024(dataString, _congregationID + JWSchedulerDataObject.Config.SC_CODE + JWSchedulerDataObject.Settings.TransferKey);
                    if (compressedString != ProgramConstants.UNABLE_TO_DECRYPT)
                    {
                        return (true, StringCompressor.Decompress(compressedString));
                    }

                    // Failed to decrypt with old method, so show an error
                    return (false, ProgramConstants.UNABLE_TO_DECRYPT
                        + "|" + JWSchedulerDataObject.Settings.SharingServerRegion.ToString()
                        + "|" + _congregationID);
                }
                else
                {
                    return (false, "");
                }
            }
            catch (CryptographicException ex)
            {
                // These catch blocks also cover decompression errors, so a payload that decrypts
                // but will not decompress still returns false instead of throwing.
                return (false, $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted} [{ex.GetType()?.ToString()} {ex.ToString()}]");
            }
            catch (FormatException ex)
            {
                return (false, $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted} [{ex.GetType()?.ToString()} {ex.ToString()}]");
            }
            catch (Exception ex)
            {
                return (false, $"{JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted} [{ex.GetType()?.ToString()} {ex.ToString()}]");
            }
        }

        /// <summary>
        /// Shows a modal crash dialog with the exception text and a line number taken from the
        /// exception's stack trace.
        /// </summary>
        private void ShowExceptionMessage(Exception ex)
        {

            StackTrace st = new StackTrace(ex, true);
            // The last frame of an exception's trace is the outermost method it passed through;
            // the line number is 0 when no debug symbols are present.
            int line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();

            // Dispatcher.Invoke runs the dialog on the UI thread and blocks the calling thread
            // until it returns, so this can be called from background work.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var messageView = new CustomErrorCrashView("SharingConnector() - Line: " + line.ToString() + Environment.NewLine + ex.ToString())
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                };
                // ShowDialog keeps control here until the user closes the dialog, which is owned
                // by the main window and bound to this connector.
                messageView.ShowDialog();

            }));
        }
        #endregion
    }
}
