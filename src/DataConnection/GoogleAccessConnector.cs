using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using JW_Scheduler.UI_Objects;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Google sign-in for sending e-mail from a Gmail account (Settings.SendFromGmail): the OAuth 2.0 installed-application flow
    /// of Google.Apis.Auth (the browser opens Google's sign-in page once; the token is then kept and refreshed from the token
    /// store). The credential it gives is what GoogleEmailer.SendEmail signs in to Gmail's SMTP server with.
    /// </summary>
    public static class GoogleAccessConnector
    {
        /// <summary>
        /// Full Gmail access: the scope Gmail's SMTP server requires for OAuth 2.0 (XOAUTH2).
        /// </summary>
        private static readonly string[] SCOPES = { "https://mail.google.com/" };

        /// <summary>
        /// The program's OAuth client (Google Cloud "Desktop app" client secrets JSON), shipped with the program data.
        /// </summary>
        public static readonly string CLIENT_SECRETS_FILE = ProgramConstants.PROGRAM_DATA_FOLDER + "GoogleClientSecrets.json";

        /// <summary>
        /// Where the signed-in accounts' tokens are kept, one per e-mail address.
        /// </summary>
        public static readonly string TOKENS_FOLDER = ProgramConstants.NW_SCHEDULER_FOLDER + @"GoogleAuth\";

        /// <summary>
        /// Signs in to the Google account of the e-mail address (with the kept token, or through the browser the first time).
        /// </summary>
        /// <returns>The account's credential, or null when the sign-in failed or was cancelled.</returns>
        public static async Task<UserCredential> AuthenticateGoogle(string email)
        {
            try
            {
                GoogleClientSecrets clientSecrets;
                using (FileStream stream = new FileStream(CLIENT_SECRETS_FILE, FileMode.Open, FileAccess.Read))
                {
                    clientSecrets = await GoogleClientSecrets.FromStreamAsync(stream);
                }

                return await GoogleWebAuthorizationBroker.AuthorizeAsync(clientSecrets.Secrets, SCOPES, (email ?? "").Trim(), CancellationToken.None, new FileDataStore(TOKENS_FOLDER, true));
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("GoogleAccessConnector AuthenticateGoogle() Error." + Environment.NewLine + ex.ToString());
                return null;
            }
        }
    }
}
