/*
 * Signs users in against an Azure AD B2C tenant through MSAL and keeps the latest
 * AuthenticationResult in authResult, the one piece of state all the token and login members
 * share. PublicClientApp must be assigned before any call, because the constructor leaves it
 * unset. LoginAsync fills authResult interactively, AcquireTokenSilentAsync and
 * GetAccessTokenAsync refresh it from the token cache, and LogoutAsync or a failed refresh clears
 * it. Callers follow these changes through three events: LoggedIn, LoggedOut and NotAuthenticated.
 */
using ZalmeVan.CoreConfigurator.Contracts.Services;
using ZalmeVan.CoreConfigurator.Helpers;
using ZalmeVan.FocusNet.Models;
using Microsoft.Identity.Client;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace ZalmeVan.CoreConfigurator.Services
{

    public class AzureADB2CIdentityService : IIdentityService
    {
        private static readonly string Tenant = "tenant.example";
        private static readonly string AzureAdB2CHostname = "login.example";
        private static readonly string ClientId = "YOUR_CLIENT_ID";
        private static readonly string RedirectUri = $"http://localhost";


        public static string PolicySignUpSignIn = "B2C_1_ZalmeVanNetLoginFlow";
        public static string PolicyEditProfile = "B2C_1_Edit_Profile";
        public static string PolicyResetPassword = "B2C_1_Pwd_Reset";
        /// <summary>
        /// Default scopes for interactive login, and for silent refresh when the caller passes
        /// none.
        /// </summary>
        public static string[] Scopes = {"openid", "profile",
                                        "https://tenant.example/webapi/WebApi" };

        /// <summary>
        /// Static field initializers run in textual order, so Tenant and AzureAdB2CHostname must
        /// stay declared above this line, and the policy names above the authorities below. Moved
        /// later, they would still be null here and their parts of the interpolated string would
        /// come out empty.
        /// </summary>
        private static string AuthorityBase = $"https://{AzureAdB2CHostname}/tfp/{Tenant}/";
        public static string AuthoritySignUpSignIn = $"{AuthorityBase}{PolicySignUpSignIn}";
        public static string AuthorityEditProfile = $"{AuthorityBase}{PolicyEditProfile}";
        public static string AuthorityResetPassword = $"{AuthorityBase}{PolicyResetPassword}";



        private readonly string[] _graphScopes = {"user.read", "user.read.all", "user.readwrite.all", "user.readwrite"};


        public event EventHandler<EventArgs> NotAuthenticated;
       
        /// <summary>
        /// Null before login and after logout; IsLoggedIn and GetAccountUserName read it.
        /// </summary>
        private AuthenticationResult authResult;

        public IPublicClientApplication PublicClientApp { get; set; }


        public event EventHandler LoggedIn;

        public event EventHandler LoggedOut;

        public AzureADB2CIdentityService()
        {
        }

        /// <summary>
        /// Tries to refresh the stored result from the MSAL token cache without UI; true means
        /// authResult now holds a current token for the given scopes (the fixed Scopes when none
        /// are given).
        /// </summary>
        public async Task<bool> AcquireTokenSilentAsync(string[] scopes = null)
        {
            // With no network the method returns false before touching MSAL and raises no event.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            try
            {
                var clientApp = PublicClientApp;
                // acquire token silent
                var accounts = await clientApp.GetAccountsAsync();
                // If this call throws, the assignment does not happen, so authResult keeps its
                // earlier value and IsLoggedIn can still report true after a failed refresh.
                authResult = await clientApp.AcquireTokenSilent(scopes ?? Scopes, GetAccountByPolicy(accounts, PolicySignUpSignIn)).ExecuteAsync();

                return true;
            }
            catch (MsalUiRequiredException ex)
            {
                // Only this exception type raises NotAuthenticated. Other exceptions, including
                // the one from a null PublicClientApp, return false silently.
                NotAuthenticated?.Invoke(this, EventArgs.Empty);
                return false;
            }
            catch (Exception ex2)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first cached account that matches, or null when none matches or the list is
        /// empty. The test is case-sensitive and only the policy side is lower-cased.
        /// </summary>
        private IAccount GetAccountByPolicy(IEnumerable<IAccount> accounts, string policy)
        {
            foreach (var account in accounts)
            {
                // For example an object id "abc-b2c_1_zalmevannetloginflow.tenant" gives
                // "abc-b2c_1_zalmevannetloginflow", which matches PolicySignUpSignIn.
                string userIdentifier = account.HomeAccountId.ObjectId.Split('.')[0];
                if (userIdentifier.EndsWith(policy.ToLower())) return account;
            }

            return null;
        }

        public async Task<string> GetAccessTokenAsync(string[] scopes)
        {
            // On success the stored result from the silent attempt supplies the token.
            if (await AcquireTokenSilentAsync(scopes))
            {
                return authResult.AccessToken;
            }

            // Second attempt runs only after a silent failure, for the same scopes (the fixed Scopes
            // when none are given).
            try
            {
                var clientApp = PublicClientApp;
                var accounts = await clientApp.GetAccountsAsync();
                authResult = await clientApp.AcquireTokenSilent(scopes ?? Scopes, GetAccountByPolicy(accounts, PolicySignUpSignIn)).ExecuteAsync();

                return authResult.AccessToken;
            }
            catch (MsalException msalEx)
            {
                // Only an MsalException reaches this handler, and the method then reports a logout
                // and returns an empty string rather than null. Other exceptions propagate to the
                // caller.
                authResult = null;
                LoggedOut?.Invoke(this, EventArgs.Empty);
                return string.Empty;
            }
        }

        public async Task<string> GetAccessTokenForGraphAsync()
        {
            return await GetAccessTokenAsync(_graphScopes);
        }

        public string GetAccountUserName()
        {
            return authResult?.Account?.Username;
        }

        public bool IsAuthorized()
        {
            bool authorized = true;
            return authorized;
        }

        public bool IsLoggedIn()
        {
            // True whenever a result is stored, without checking its token's expiry.
            return authResult != null;
        }

        public async Task<LoginResultType> LoginAsync()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return LoginResultType.NoNetworkAvailable;
            }
            // Cleared first, so a failed login leaves IsLoggedIn false even after an earlier
            // session.
            authResult = null;

            var app = PublicClientApp;

            try
            {
                // Because the cast uses as, an implementation that is not a
                // PublicClientApplication gives null here. The call then throws, and the general
                // catch returns UnknownError.
                authResult = await (app as PublicClientApplication).AcquireTokenInteractive(Scopes).ExecuteAsync();
                LoggedIn?.Invoke(this, EventArgs.Empty);

                return LoginResultType.Success;
            }
            catch (MsalException msalEx)
            {
                // When the message carries this code, a second interactive flow runs on the
                // reset-password authority with account selection. If it succeeds, it counts as a
                // normal login.
                if (msalEx.Message.Contains("AADB2C90118"))
                {
                    try
                    {
                        authResult = await (app as PublicClientApplication).AcquireTokenInteractive(Scopes)
                                                    .WithPrompt(Prompt.SelectAccount)
                                                    .WithB2CAuthority(AuthorityResetPassword)
                                                    .ExecuteAsync();
                        LoggedIn?.Invoke(this, EventArgs.Empty);

                        return LoginResultType.Success;
                    }
                    catch (Exception ex)
                    {                        
                        return LoginResultType.UnknownError;
                    }
                }

                // Every other MSAL error maps to UnknownError and raises no event.
                return LoginResultType.UnknownError;
            }
            catch (Exception ex2)
            {
                return LoginResultType.UnknownError;
            }

        }

        /// <summary>
        /// Removes cached accounts one at a time and re-reads the list after each removal until
        /// none remain, then clears the stored result and raises LoggedOut.
        /// </summary>
        public async Task LogoutAsync()
        {
            // This call is outside the try block, so an exception here reaches the caller.
            var accounts = await PublicClientApp.GetAccountsAsync();

            try
            {
                while (accounts.Any())
                {
                    await PublicClientApp.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await PublicClientApp.GetAccountsAsync();
                }
                // Reached only when no accounts remain. An MsalException during removal skips both
                // the clearing and LoggedOut.
                authResult = null;
                LoggedOut?.Invoke(this, EventArgs.Empty);
            }
            catch (MsalException ex)
            {

            }
        }

        /// <summary>
        /// Appends the level and message to a file named after the executing assembly's path plus
        /// ".msalLogs.txt". The containsPii value does not change the output.
        /// </summary>
        private static void Log(LogLevel level, string message, bool containsPii)
        {
            var formattedMessage = string.Format(
                "{0} {1}",
                level,
                message);
            StringBuilder sb = new StringBuilder();
            sb.Append(formattedMessage);
            File.AppendAllText(Assembly.GetExecutingAssembly().Location + ".msalLogs.txt", sb.ToString());
            sb.Clear();

        }
    }
}
