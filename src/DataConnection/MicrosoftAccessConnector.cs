using Microsoft.Graph;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Signs in to Microsoft Graph through MSAL as a public client against the common authority.
    /// </summary>
    class MicrosoftAccessConnector
    {

        //The tenant name or Guid of the Azure AD tenant in which the application is registered.
        private static string Tenant = "common";

        //The Application (client) ID that the Azure portal - App registrations experience assigned to your app.
        private static string ClientId = "YOUR_CLIENT_ID";

        //Set the API Endpoint to Graph 'me' endpoint. 
        // To change from Microsoft public cloud to a national cloud, use another value of graphAPIEndpoint.
        private static string graphAPIEndpoint = "https://graph.microsoft.com/v1.0/me";

        //Set the scope for API call to user.read and Mail.Send.
        private static String[] scopes = { "user.read", "Mail.Send" };

        public static async Task<AuthenticationResult> AuthenticateMicrosoft(String emailAddress)
        {
            // A new client is built on each call, so only accounts in this instance's token cache
            // are seen.
            IPublicClientApplication _clientApp = PublicClientApplicationBuilder.Create(ClientId)
                .WithAuthority(AzureCloudInstance.AzurePublic, Tenant, true)
                .WithDefaultRedirectUri()
                .Build();

            IEnumerable<IAccount> accounts = await _clientApp.GetAccountsAsync();
            IAccount firstAccount = accounts.FirstOrDefault();

            AuthenticationResult authResult = null;

            try
            {
                // The silent attempt comes first; MsalUiRequiredException falls through to the
                // interactive prompt.
                authResult = await _clientApp.AcquireTokenSilent(scopes, firstAccount)
                    .ExecuteAsync();
            }
            catch (MsalUiRequiredException ex)
            {
                //A MsalUiRequiredException happened on AcquireTokenSilent.
                //This indicates you need to call AcquireTokenInteractive to acquire a token

                try
                {
                    // SelectAccount makes the user pick an account even when one is known. Any
                    // MSAL failure here returns null.
                    authResult = await _clientApp.AcquireTokenInteractive(scopes)
                        .WithAccount(accounts.FirstOrDefault())
                        .WithPrompt(Microsoft.Identity.Client.Prompt.SelectAccount)
                        .ExecuteAsync();
                }
                catch (MsalException msalex)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

            if (authResult != null)
            {
                // The Graph "me" response is read but discarded.
                await GetHttpContentWithToken(graphAPIEndpoint, authResult.AccessToken);
                DisplayBasicTokenInfo(authResult);
            }

            return authResult;
        }

        /// <summary>
        /// Perform an HTTP GET request to a URL using an HTTP Authorization header
        /// </summary>
        /// <param name="url">The URL</param>
        /// <param name="token">The token</param>
        /// <returns>String containing the results of the GET operation</returns>
        public async static Task<string> GetHttpContentWithToken(string url, string token)
        {
            // Failures come back as the exception text instead of being thrown, and the body is
            // returned whatever the status code, so callers cannot tell an error from content.
            var httpClient = new System.Net.Http.HttpClient();
            System.Net.Http.HttpResponseMessage response;
            try
            {
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                //Add the token in Authorization header
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                response = await httpClient.SendAsync(request);
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        private static void DisplayBasicTokenInfo(AuthenticationResult authResult)
        {
        }
    }
}
