/*
 * Reads and writes a congregation's data on the app server, using a Firestore database and the
 * server's cloud functions. GetAppLogs decrypts one log category. GetAuthenticationToken gets a
 * token from an encrypted request. DeleteApp posts a delete-congregation request and then passes
 * the derived user IDs to DeleteUsersAsync. RemoveDevice and RemovePersons delete single
 * documents. Every public method except GetAuthenticationToken reports through the shared
 * AppStatus, AppStatusTextMain, AppStatusTextSecondary and ErrorMessage properties, and all of
 * them catch exceptions instead of throwing. The db and firebaseAuth fields they rely on are set
 * elsewhere, and Firestore paths start at the hashed congregation ID under collection "c".
 */
#nullable disable
using CsvHelper;
using CsvHelper.Configuration;
using Firebase.Auth;
using Flurl.Http;
using Google.Cloud.Firestore;
using Grpc.Core;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Controls;
using static System.Net.WebRequestMethods;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector : ObservableObject
    {
        #region AppLogs

        /// <summary>
        /// Reads every document in the category's subcollection under logs/doc. Each document's
        /// "logs" field is a list of encrypted strings, and each string decrypts to a JSON array of
        /// AppDataLog; all entries are joined in the order they are read.
        /// </summary>
        public async Task<List<AppDataLog>> GetAppLogs(UI_Objects.Enums.AppLogCategories appLogCategory)
        {
            try
            {

                AppStatus = UI_Objects.Enums.AppStatus.Connecting;

                // update app status text
                AppStatusTextMain = JWSchedulerDataObject.ProgramUI.ReceivingAppData;
                AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.AppLogs;

                // The enum member's name is used as the Firestore collection name, so renaming an
                // enum member changes which collection is read.
                string appLogCategoryName = Enum.GetName(typeof(UI_Objects.Enums.AppLogCategories), appLogCategory);

                List<AppDataLog> appLogs = new List<AppDataLog>();

                // check logs
                var snapshot = await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                        .Collection("logs").Document("doc")
                        .Collection(appLogCategoryName).GetSnapshotAsync();
                foreach (DocumentSnapshot document in snapshot.Documents)
                {
                    // Documents without a "logs" field are skipped rather than treated as errors.
                    if (document.ContainsField("logs"))
                    {
                        var logs = document.GetValue<List<string>>("logs");

                        foreach (var log in logs)
                        {
                            string logJson = DecryptAppLogs(log);
                            // The catch blocks sit outside both loops. A single entry that fails
                            // to decrypt or deserialize therefore makes the whole call return an
                            // empty list, dropping any logs already gathered.
                            var newAppLogs = JsonConvert.DeserializeObject<List<AppDataLog>>(logJson);
                            appLogs.AddRange(newAppLogs);
                        }

                    }
                }

                AppStatus = UI_Objects.Enums.AppStatus.Connected;
                ErrorMessage = "";
                AppStatusTextMain = AppStatusTextSecondary = "";

                return appLogs;

            }
            catch (RpcException rex)
            {
                // On failure the status goes back to Connected rather than Error, so only
                // ErrorMessage records that the read failed.
                AppStatus = UI_Objects.Enums.AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "GetAppLogs Rpc Error: " + rex.GetType()?.ToString() + " " + rex.ToString();
                return new List<AppDataLog>();
            }
            catch (Exception ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Connected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "GetAppLogs General Error: " + ex.GetType()?.ToString() + " " + ex.ToString();
                return new List<AppDataLog>();
            }
        }
        #endregion

        #region Authentication

        /// <summary>
        /// Newtonsoft settings that leave out properties holding their default values (null, 0,
        /// false) when serializing.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore };

        /// <summary>
        /// Never throws. On success it returns the server's response with an empty error string. On
        /// failure it returns an empty AuthenticationTokenResponse with a message starting
        /// "GetAuthenticationToken() ERROR:", so callers must check the string.
        /// </summary>
        public async Task<(AuthenticationTokenResponse authenticationValues, string error)> GetAuthenticationToken(string congregationPIN, AppServer appServer)
        {
            try
            {

                // The key is SHA-384 of the concatenated SHA-384 hashes of the congregation ID and
                // of the PIN. The PIN itself never enters the request, only this derived value
                // inside the encrypted token.
                string congregationIDHash = HelperMethods.GetStringSha384Hash(HelperMethods.GetStringSha384Hash(JWSchedulerDataObject.Congregation.ID) + HelperMethods.GetStringSha384Hash(congregationPIN));
                string appRequestToken = CreateAppRequestToken(congregationIDHash);

                // The endpoint URL is the server's CloudFunctions base with the function constant
                // appended. The body is a JSON object whose single property, requestToken, holds
                // the encrypted token.
                AuthenticationTokenResponse response = await (appServer.CloudFunctions + ProgramConstants.NW_PUBLISHER_CLOUD_FUNCTION_AUTHENTICATE_CLIENT)
                        .WithHeader("Content-Type", "application/json; charset=utf-8") // must do this in order to prevent it from failing due to being a bug with .NET core https://github.com/tmenier/Flurl/issues/434
                        .PostJsonAsync(new { requestToken = appRequestToken })
                        .ReceiveJson<AuthenticationTokenResponse>();

                return (response, "");
            }
            catch (Exception ex)
            {
                // something went wrong... 
                return (new AuthenticationTokenResponse(), "GetAuthenticationToken() ERROR: " + ex.ToString());
            }
        }

        #endregion

        #region DeleteApp

        /// <summary>
        /// If the congregation ID fails the regex or firebaseAuth is null, nothing is sent and the
        /// method still ends NotConnected with no error. An unknown appServerID ends in Error. When
        /// isChangeAppRegion is set, the server receives "CHANGE_REGION" in place of the email
        /// list.
        /// </summary>
        public async Task DeleteApp(int appServerID, bool isChangeAppRegion)
        {

            try
            {
                AppStatus = UI_Objects.Enums.AppStatus.Connecting;

                // update app status text
                AppStatusTextMain = isChangeAppRegion ? JWSchedulerDataObject.ProgramUI.RemovingCurrentAppRegion : JWSchedulerDataObject.ProgramUI.DisableApp;
                AppStatusTextSecondary = "";

                // delete database
                if (ProgramConstants.CONGREGATION_ID_REGEX.IsMatch(JWSchedulerDataObject.Congregation.ID))
                {
                    // Without a Firebase login there is no bearer token, so remote deletion is
                    // skipped entirely.
                    if (firebaseAuth != null)
                    {
                        // delete doc data
                        string congregationIDHash = HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID);

                        AppServer appServer = JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == appServerID);
                        if (appServer != null)
                        {

                            // get the emails of those with full edit access
                            string publisherEmails = "";

                            foreach (SharedPerson person in JWSchedulerDataObject.SharedPersons.Where(x => x.UserAccess.CongregationSharingAccess == UI_Objects.Enums.ViewAccessTypes.Edit && !x.RemotelyDeleteData).OrderBy(x => x.FullNameReverse))
                            {
                                publisherEmails += person.Email + ",";
                            }
                            publisherEmails = publisherEmails.TrimEnd(',');

                            // submittedBy is the user's log name, a space, and the email from
                            // settings. The response body is read as a string and ignored.
                            await (appServer.CloudFunctions + ProgramConstants.NW_PUBLISHER_CLOUD_FUNCTION_DELETE_CONGREGATION)
                                   .WithHeader("Content-Type", "application/json; charset=utf-8") // must do this in order to prevent it from failing due to being a bug with .NET core https://github.com/tmenier/Flurl/issues/434
                                   .WithOAuthBearerToken(firebaseAuth.FirebaseToken).PostJsonAsync(new { congregationIDHash, publisherEmails = isChangeAppRegion ? "CHANGE_REGION" : publisherEmails, submittedBy = JWSchedulerDataObject.GetMyLogName() + " " + JWSchedulerDataObject.Settings.Email })
                                   .ReceiveString();

                            // this will revoke users token and remove them from the app
                            List<string> usersToDelete = new List<string>();
                            // Each person yields three user IDs. Congregation ID C and PersonID 7
                            // give "C-7", "C-7-NWS" and "C-7-NWSM", so the list is three times the
                            // size of PersonsListAppWithCO.
                            foreach (var p in JWSchedulerDataObject.PersonsListAppWithCO)
                            {
                                usersToDelete.Add(JWSchedulerDataObject.Congregation.ID + "-" + p.PersonID);
                                usersToDelete.Add(JWSchedulerDataObject.Congregation.ID + "-" + p.PersonID + "-NWS");
                                usersToDelete.Add(JWSchedulerDataObject.Congregation.ID + "-" + p.PersonID + "-NWSM");
                            }
                            if (usersToDelete.Count > 0)
                            {
                                // The server here is Settings.AppServerID, not the appServerID
                                // argument, so users are deleted through the server stored in
                                // settings.
                                JWSchedulerDataObject.AppConnector.DeleteUsersAsync(JWSchedulerDataObject.Settings.AppServerID, usersToDelete);
                            }

                        }
                        else
                        {
                            AppStatus = UI_Objects.Enums.AppStatus.Error;
                            AppStatusTextMain = AppStatusTextSecondary = "";
                            ErrorMessage = "DisableApp() Error: AppServer is null. AppServerID: " + appServerID;
                            return;
                        }

                    }

                }

                // Reached both after a successful deletion and when deletion was skipped, so
                // NotConnected alone does not show that data was removed.
                AppStatus = UI_Objects.Enums.AppStatus.NotConnected;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "";

            }
            catch (Exception ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "ERROR DisableApp()" + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Deletes the document named deviceID from the "dO" subcollection of the hashed
        /// congregation document. The status text lines are left unchanged on both success and
        /// error.
        /// </summary>
        public async Task RemoveDevice(string deviceID)
        {
            try
            {

                AppStatus = UI_Objects.Enums.AppStatus.Connecting;

                await db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Collection("dO").Document(deviceID).DeleteAsync();

                AppStatus = UI_Objects.Enums.AppStatus.Connected;
                ErrorMessage = "";

            }
            catch (Exception ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Error;

                ErrorMessage = "ERROR RemoveDevice()" + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Deletes each person's document in "pO", using the person ID's decimal string as the
        /// document ID.
        /// </summary>
        public async Task RemovePersons(List<int> personsDeleteFromApp)
        {
            try
            {

                AppStatus = UI_Objects.Enums.AppStatus.Connecting;

                if (db != null)
                {
                    // All deletes go into one batch and commit together, so either every listed
                    // document is removed or the commit fails and ErrorMessage is set. An empty
                    // list commits an empty batch.
                    var batch = db.StartBatch();
                    var ccref = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID))
                    .Collection("pO");
                    foreach (var personID in personsDeleteFromApp)
                    {
                        batch.Delete(ccref.Document(personID.ToString()));
                    }

                    await batch.CommitAsync();

                    AppStatus = UI_Objects.Enums.AppStatus.Connected;
                    ErrorMessage = "";
                    return;
                }

                // Reached only when db is null. No request is made, and the status is Error.
                AppStatus = UI_Objects.Enums.AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "AppConnector - RemovePersons() - No Connection (db is null)." + Environment.NewLine;
            }
            catch (Exception ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Error;

                ErrorMessage = "ERROR RemovePersons()" + Environment.NewLine + ex.ToString();
            }
        }

        /// <summary>
        /// Posts the user IDs to the server's delete-users function with the Firebase token as
        /// bearer authorization; the parsed response is not used. With firebaseAuth null nothing is
        /// sent and the method ends Connected.
        /// </summary>
        public async Task DeleteUsersAsync(int appServerID, List<string> uids)
        {
            try
            {

                AppStatus = UI_Objects.Enums.AppStatus.Connecting;

                if (firebaseAuth != null)
                {
                    AppServer appServer = JWSchedulerDataObject.AppServers.FirstOrDefault(x => x.ID == appServerID);
                    if (appServer != null)
                    {

                        AuthenticationTokenResponse response = await (appServer.CloudFunctions + ProgramConstants.NW_PUBLISHER_CLOUD_FUNCTION_DELETE_USERS)       // Calling cloud function "deleteUsers"
                                                .WithHeader("Content-Type", "application/json; charset=utf-8") // must do this in order to prevent it from failing due to being a bug with .NET core https://github.com/tmenier/Flurl/issues/434
                                                .WithOAuthBearerToken(firebaseAuth.FirebaseToken)                     // adding authentication token
                                                .PostJsonAsync(new { uids = uids })                                   // passing data to cloud function
                                                .ReceiveJson<AuthenticationTokenResponse>();
                    }
                    else
                    {
                        AppStatus = UI_Objects.Enums.AppStatus.Error;
                        AppStatusTextMain = AppStatusTextSecondary = "";
                        ErrorMessage = "DeleteUserAsync() Error: AppServer is null. AppServerID: " + appServerID;
                        return;
                    }
                }

                AppStatus = UI_Objects.Enums.AppStatus.Connected;
                ErrorMessage = "";
            }
            catch (RpcException ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Error;
                ErrorMessage = "RPC ERROR DeleteUserAsync " + Environment.NewLine + ex.GetType()?.ToString() + " " + ex.ToString();
            }
            catch (Exception ex)
            {
                AppStatus = UI_Objects.Enums.AppStatus.Error;
                ErrorMessage = "GENERAL ERROR DeleteUserAsync " + Environment.NewLine + ex.GetType()?.ToString() + " " + ex.ToString();
            }
        }
        #endregion

        #region Log
        /// <summary>
        /// Produces "&lt;date&gt; &lt;time&gt; &lt;log name&gt;&lt;Updated
        /// text&gt;&lt;space&gt;&lt;dataType&gt;", with date and time formatted by the user's
        /// ShortDateFormat and TimeFormat settings.
        /// </summary>
        private string CreateSendLog(string dataType)
        {
            return DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.TimeFormat) + " "
                + JWSchedulerDataObject.GetMyLogName() + JWSchedulerDataObject.CongregationLanguageUI.Updated + JWSchedulerDataObject.ProgramUI.SPACECHAR + dataType;
        }

        /// <summary>
        /// One header line ending in " &lt;=" and a newline, then one " - " line per publisher
        /// report (its month as yyyy/MM plus the person ID) and one per contact information entry
        /// (person ID only). Empty lists give just the header.
        /// </summary>
        private string CreateReceiveAppDataLogs(List<PublisherReport> publisherReports, List<ContactInformation> contactInformationList)
        {
            string log = JWSchedulerDataObject.GetMyLogName() + JWSchedulerDataObject.CongregationLanguageUI.ReceiveFromApp + " <=" + Environment.NewLine;
            foreach (var pr in publisherReports)
            {
                log += " - " + JWSchedulerDataObject.CongregationLanguageUI.PublisherReport + " " + pr.Date.ToString("yyyy/MM") + ", " + JWSchedulerDataObject.CongregationLanguageUI.Person + " ID: " + pr.PersonID + Environment.NewLine; ;
            }

            foreach (var ci in contactInformationList)
            {
                log += " - " + JWSchedulerDataObject.CongregationLanguageUI.ContactInformation + ", " + JWSchedulerDataObject.CongregationLanguageUI.Person + " ID: " + ci.PersonID + Environment.NewLine;
            }

            return log;
        }
        #endregion

        #region Gets

        /// <summary>
        /// The plaintext is the congregation ID, the authentication key and the SharedPersonID,
        /// joined by TOKEN_DELIMITER. It is encrypted with Config.APP_TOKEN_CODE.
        /// </summary>
        private string CreateAppRequestToken(string authenticationKey)
        {
            // Get a token for the app to authenticate with the function app
            return TokenGenerator.Encrypt(JWSchedulerDataObject.Congregation.ID + ProgramConstants.TOKEN_DELIMITER + authenticationKey + ProgramConstants.TOKEN_DELIMITER + JWSchedulerDataObject.Settings.SharedPersonID.ToString(), JWSchedulerDataObject.Config.APP_TOKEN_CODE);
        }

        #endregion

        #region Encryption

        /// <summary>
        /// Blank or whitespace input returns "" without encrypting. The key is the congregation ID
        /// followed by APP_LOG_KEY, so logs stored under one congregation ID decrypt only with that
        /// same ID.
        /// </summary>
        private string EncryptAppLogs(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";

            return StringCipher.EncryptSharingData2024(text, JWSchedulerDataObject.Congregation.ID + JWSchedulerDataObject.Config.APP_LOG_KEY);
        }

        /// <summary>
        /// Must build the key exactly as EncryptAppLogs does. Unlike encryption, blank input is not
        /// special-cased and goes straight to the cipher.
        /// </summary>
        private string DecryptAppLogs(string text)
        {
            return StringCipher.DecryptSharingData2024(text, JWSchedulerDataObject.Congregation.ID + JWSchedulerDataObject.Config.APP_LOG_KEY);
        }
        #endregion
    }
}
