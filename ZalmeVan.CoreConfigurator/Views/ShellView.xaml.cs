/*
 * Hosts the main window of a configuration tool. It wires the device connection to the UI and adds
 * MSAL B2C sign-in and firmware, import, backup and navigation commands. The constructor
 * subscribes to connection, battery, drive and config events on the shared App.CFX object, builds
 * the static MSAL client and starts a 10-second timer. That timer polls the battery while
 * connected and calls Disconnect otherwise. Sign-in state, the current identity and imported data
 * live in static App members that other views read. The connect and import paths retry by calling
 * themselves again each time the user answers OK to the failure prompt.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.CustomExceptions;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;
using Microsoft.Extensions.Hosting;
using Microsoft.Identity.Client;
using Microsoft.IdentityModel.Tokens;
using Prism.Commands;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : RadWindow
    {
        /// <summary>
        /// Injected firmware dialog, used by UpdateFirmWare only when App.UpdateFirmware has not
        /// been set yet.
        /// </summary>
        UpdateFirmware _updateFirmware;
        /// <summary>
        /// Also assigned as DataContext; Navigate opens the docked panes and ConnectedColor drives
        /// the status colour.
        /// </summary>
        public ShellViewModel _viewModel;
        /// <summary>
        /// Backend identity service used by CheckCreateSimpleIdentity to read, create or update the
        /// signed-in user's record.
        /// </summary>
        private SimpleIdentityService _simpleIdentityService;
        /// <summary>
        /// Receives the shared PublicClientApp in the constructor and supplies access tokens for
        /// backend calls.
        /// </summary>
        private AzureADB2CIdentityService _azureADB2CIdentityService;
        private FirmwareVersionsService _firmwareVersionsService;
        /// <summary>
        /// Set by menuFirmwareUpdate_Click right before UpdateFirmWare copies it to the dialog; it
        /// stays null if no current version came back.
        /// </summary>
        private string fwDownloadUrl;
        /// <summary>
        /// Declared here; no code in this class reads or assigns it.
        /// </summary>
        private IHost _host;
        /// <summary>
        /// Static readonly fields initialise in textual order, so Tenant and AzureAdB2CHostname
        /// must stay above AuthorityBase or the authorities would be built with null parts.
        /// </summary>
        private static readonly string Tenant = "yourtenant.onmicrosoft.com";
        // ZALMEVAN_LOGIN (host and port) points sign-in at another host, e.g. the sign-in stand-in.
        private static readonly string AzureAdB2CHostname = Environment.GetEnvironmentVariable("ZALMEVAN_LOGIN") ?? "yourtenant.b2clogin.com";
        /// <summary>
        /// Application ID passed to PublicClientApplicationBuilder.Create.
        /// </summary>
        private static readonly string ClientId = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Loopback redirect used by the interactive MSAL flow.
        /// </summary>
        private static readonly string RedirectUri = $"http://localhost";

        // Names of the authentication policies selected.
        // These are defined in your B2C tenant.
        public static string PolicySignUpSignIn = $"B2C_1_ZalmeVanNetLoginFlow";
        /// <summary>
        /// Used only through AuthorityEditProfile, which nothing in this class calls.
        /// </summary>
        public static string PolicyEditProfile = $"B2C_1_Edit_Profile";
        /// <summary>
        /// Password reset policy; SignInButton_Click_1 switches to its authority when sign-in fails
        /// with the reset code.
        /// </summary>
        public static string PolicyResetPassword = $"B2C_1_Pwd_Reset";

        private static string AuthorityBase = $"https://{AzureAdB2CHostname}/tfp/{Tenant}/";
        public static string AuthoritySignUpSignIn = $"{AuthorityBase}{PolicySignUpSignIn}";
        public static string AuthorityEditProfile = $"{AuthorityBase}{PolicyEditProfile}";
        public static string AuthorityResetPassword = $"{AuthorityBase}{PolicyResetPassword}";

        /// <summary>
        /// Provides application-wide access to the client application that is used for all client interactions with MSAL. 
        /// </summary>
        public static IPublicClientApplication PublicClientApp { get; private set; }

		/// <summary>
		/// Subscribes to the device events first, then builds the static MSAL client with verbose
		/// logging and PII logging off. It binds the client's token cache to TokenCacheHelper and
		/// gives the same client to the B2C identity service, so both share one cache. It then
		/// starts the battery timer, sets the header to the assembly version and starts the
		/// auto-updater check. PublicClientApp is static, so constructing another ShellView
		/// replaces the client for every user of it.
		/// </summary>
		public ShellView(FocusApi CFX, ShellViewModel viewModel, SimpleIdentityService simpleIdentityService, AzureADB2CIdentityService azureADB2CIdentityService, FirmwareVersionsService firmwareVersionsService, UpdateFirmware updateFirmware)
        {
            InitializeComponent();
            App.CFX = CFX;
            App.CFX.Commands.Connection.ConnectionMade += ConnectionMade;
            App.CFX.Commands.Connection.ConnectionLost += ConnectionLost;
            App.CFX.Commands.Connection.ConnectionAttemptFailed += ConnectionAttemptFailed;
            App.CFX.Commands.CfXBatteryLevelReceived += BatteryLevelReceived;
            App.CFX.SdService.SaberDriveRemoved += SaberDriveRemoved;
            App.CFX.SdService.CfxIDDiscovered += CfxIDDiscovered;
            App.ConfigInfoReceived += ConfigInfoReceived;
            _updateFirmware = updateFirmware;
			_viewModel = viewModel;
            DataContext = viewModel;
            _simpleIdentityService = simpleIdentityService;
            _azureADB2CIdentityService = azureADB2CIdentityService;
            PublicClientApp = PublicClientApplicationBuilder.Create(ClientId)
                .WithB2CAuthority(AuthoritySignUpSignIn)
                .WithRedirectUri(RedirectUri)
                .WithLogging(Log, LogLevel.Verbose, false)
                .Build();
            TokenCacheHelper.Bind(PublicClientApp.UserTokenCache);
            _azureADB2CIdentityService.PublicClientApp = PublicClientApp;
            _firmwareVersionsService = firmwareVersionsService;
            Icon = new System.Windows.Controls.Image
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/CFNetLogoSmallIcon.png", UriKind.Relative))
            };
            SetTimer();

            Header = $"Crystal FX (by vendor.example) {Assembly.GetExecutingAssembly().GetName().Version}";
            AutoUpdaterDotNET.AutoUpdater.Start("https://updates.example/downloads/configurator/ConfiguratorUpdateInfo.xml");
        }
        /// <summary>
        /// Stores the discovered device ID on App.CfxId; RadMenuItem_Click later uses it to choose
        /// which backups to delete.
        /// </summary>
        private void CfxIDDiscovered(object sender, CfxIDDiscoveredEventArgs e)
        {
            App.CfxId = e.CfxID;
        }

        /// <summary>
        /// MSAL logging callback that appends "level message" to a file named after the running
        /// assembly plus ".msalLogs.txt". Any exception while writing is swallowed, so logging can
        /// never break sign-in.
        /// </summary>
        private static void Log(LogLevel level, string message, bool containsPii)
        {
            try
            {
                string str = $"{level} {message}";
                StringBuilder sb = new StringBuilder();
                sb.Append(str);
                System.IO.File.AppendAllText(Assembly.GetExecutingAssembly().Location + ".msalLogs.txt", sb.ToString());
                sb.Clear();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Picks the cached account whose ObjectId, before its first '.', ends with the lowercased
        /// policy name. For policy "B2C_1_Flow" and ObjectId "id-b2c_1_flow.tenant", the segment
        /// "id-b2c_1_flow" matches. The match is case-sensitive on the ObjectId side. It returns
        /// null when nothing matches, and the caller's catch blocks then absorb the silent-token
        /// failure.
        /// </summary>
        private IAccount GetAccountByPolicy(IEnumerable<IAccount> accounts, string policy)
        {
            foreach (var account in accounts)
            {
                if (account.HomeAccountId.ObjectId.Split('.')[0].EndsWith(policy.ToLower())) return account;
            }

            return null;
        }

        /// <summary>
        /// Interactive sign-in. On success the ID token is turned into a backend identity and the
        /// buttons switch to signed-in. MSAL errors go to the reset branch and are otherwise
        /// dropped silently. Any other exception shows a generic failure box.
        /// </summary>
        private async void SignInButton_Click_1(object sender, RoutedEventArgs e)
        {
            AuthenticationResult result = null;
            var app = PublicClientApp;

            try
            {
                result = await ((PublicClientApplication)app).AcquireTokenInteractive(App.Scopes)
                    .ExecuteAsync();
                var simpleIdentity = await DisplayUserInfo(result);
                UpdateSignInState(true, simpleIdentity);
            }
            catch (MsalException ex)
            {
                try
                {
                    // When the exception message carries this code, the interactive flow is run
                    // again against the password reset authority with account selection. Its
                    // result signs the user in as the first call would have.
                    if (ex.Message.Contains("AADB2C90118"))
                    {
                        result = await ((PublicClientApplication)app).AcquireTokenInteractive(App.Scopes)
                            .WithPrompt(Prompt.SelectAccount)
                            .WithB2CAuthority(AuthorityResetPassword)
                            .ExecuteAsync();
                        UpdateSignInState(true, await DisplayUserInfo(result));
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Signing in failed. Please try again.", "Sign-in failed");
            }
        }

        /// <summary>
        /// Accounts are read before the try, so a failure there is not caught by the MsalException
        /// handler.
        /// </summary>
        private async void SignOutButton_Click_1(object sender, RoutedEventArgs e)
        {
            var accounts = await PublicClientApp.GetAccountsAsync();

            try
            {
                // There are multiple policies in this app, but there may be only one signed-in user.
                while (accounts.Any())
                {
                    // Removes one account, then re-reads the cache so the loop ends only when it
                    // is empty.
                    await PublicClientApp.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await PublicClientApp.GetAccountsAsync();
                }

                // Reached only if every removal succeeded; an MsalException leaves the buttons in
                // the signed-in state.
                UpdateSignInState(false, null);
            }
            catch (MsalException)
            {
            }
        }
        /// <summary>
        /// Stores the flag and identity on App for other views, then swaps the two buttons. Hidden
        /// keeps each button's layout space, so the toolbar does not shift when they swap.
        /// </summary>
        private void UpdateSignInState(bool signedIn, SimpleIdentity simpleIdentity)
        {
            App.isSignedIn = signedIn;
            App.SimpleIdentity = simpleIdentity;

            if (signedIn)
            {
                SignOutButton.Visibility = Visibility.Visible;
                // A signed-in user can have a null identity, for example when DisplayUserInfo
                // could not read the token, so the tooltip is only set when one exists.
                if(App.SimpleIdentity!=null)
                    SignOutButton.ToolTip = string.Format("{0} {1}",App.SimpleIdentity.SimpleIdentityId, App.SimpleIdentity.Email);

                SignInButton.Visibility = Visibility.Hidden;
            }
            else
            {
                SignOutButton.ToolTip = "";
                SignOutButton.Visibility = Visibility.Hidden;
                SignInButton.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Returns null when the ID token cannot be parsed as a JWT. Otherwise it reads the claims
        /// and gets or creates the backend identity from them, storing it on App.SimpleIdentity as
        /// well as returning it.
        /// </summary>
        private async Task<SimpleIdentity> DisplayUserInfo(AuthenticationResult authResult)
        {
            // idToken
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            string idTokenStr = authResult.IdToken;
            if (handler.CanReadToken(idTokenStr))
            {
                JwtSecurityToken jsonToken = handler.ReadJwtToken(idTokenStr);
                var header = jsonToken.Header;

                string jsonHeader = "{";
                foreach (var h in header)
                {
                    jsonHeader += "\"" + h.Key + "\":\"" + h.Value + "\",";
                }
                jsonHeader += "}";

                // claims
                var claims = jsonToken.Claims;
                string jsonClaims = "{";
                foreach (var claim in claims)
                {
                    jsonClaims += "\"" + claim.Type + "\":\"" + claim.Value + "\",";
                }
                jsonClaims += "}";

                App.SimpleIdentity = await CheckCreateSimpleIdentity(claims);
                return App.SimpleIdentity;
            }
            return null;
        }
        private async Task<SimpleIdentity> CheckCreateSimpleIdentity(IEnumerable<System.Security.Claims.Claim> claims)
        {
            // A fresh access token comes from the identity service rather than from the
            // AuthenticationResult, so the service's own cache and scopes apply.
            var token = await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes);
            var simpleIdentity = await _simpleIdentityService.GetMyIdentity(token);
            // A missing identity is created and one with an empty VisibleName is updated, both
            // using the first "emails" claim. If the token has no such claim, the email is null.
            if(simpleIdentity==null || simpleIdentity.VisibleName == "")
            {
                var email = claims.Where(m => m.Type == "emails").FirstOrDefault()?.Value;
                
                if(simpleIdentity==null)
                    return  await _simpleIdentityService.CreateMyIdentity(token, email, email);
                else
                    return await _simpleIdentityService.UpdateMyIdentity(token, simpleIdentity.Email, email);
            }
            return simpleIdentity;
        }
        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so timer_Tick can run device calls without
        /// marshalling. The timer is never stopped and runs for the window's lifetime.
        /// </summary>
        private void SetTimer()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(10);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // While connected this requests a battery reading, whose answer arrives through
            // BatteryLevelReceived. When not connected it calls Disconnect on every tick.
            if (App.CFX.IsConnected)
                App.CFX.Commands.Battery();
            else
                App.CFX.Disconnect();
        }
        /// <summary>
        /// The event is marshalled onto the UI thread before touching the progress bar.
        /// </summary>
        private void BatteryLevelReceived(object sender, BatteryLevelReceivedEventArgs e)
        {
            this.Dispatcher.Invoke(() => {
                rpgBattery.Value = e.Percentage();
                rpgBattery.ToolTip = $"{rpgBattery.Value}%";
                // The four ranges do not overlap, so exactly one colour applies: 60 gives green,
                // 50 yellow, 25 orange and 5 red.
                if (rpgBattery.Value > 50)
                    rpgBattery.Foreground = System.Windows.Media.Brushes.Green;
                if ((rpgBattery.Value <= 50) && (rpgBattery.Value > 25))
                    rpgBattery.Foreground = System.Windows.Media.Brushes.Yellow;
                if ((rpgBattery.Value <= 25) && (rpgBattery.Value > 5))
                    rpgBattery.Foreground = System.Windows.Media.Brushes.Orange;
                if (rpgBattery.Value <= 5)
                    rpgBattery.Foreground = System.Windows.Media.Brushes.Red;
            });
        }
        /// <summary>
        /// Passes the device firmware version to the SD service before the import reads any data,
        /// then appends it to the window header. SetVisualConnectionStatus removes it again on
        /// disconnect.
        /// </summary>
        private async void ConfigInfoReceived(object sender, EventArgs e)
        {
            App.CFX.SdService.FirmwareVersion = App.CfxVersion;
            Dispatcher.Invoke(() =>
            {
                Header = $"Crystal FX (by vendor.example) {Assembly.GetExecutingAssembly().GetName().Version} | {App.CfxVersion}";
            });
        }
        private async void SaberDriveRemoved(object sender, EventArgs e)
        {
            // Only reconnects over serial if the user agrees in the prompt.
            if (MessageBoxService.ReconnectSerialAfterDriveRemoved())
            {
                // Invoke with an async lambda returns the lambda's Task, so the await waits for
                // ConnectCFX to finish.
                await Dispatcher.Invoke(async () =>
                {
                    await ConnectCFX();
                });
            }
        }
        private void ConnectionAttemptFailed(object sender, EventArgs e)
        {
            // Resets the toggle so it no longer shows a connection that failed.
            tglConnectionStatus.IsChecked = false;
        }
        private void ConnectionLost(object sender, EventArgs e)
        {
            SetVisualConnectionStatus();
        }
        private async void ConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            SetVisualConnectionStatus();
            // After the status refresh the device configuration is read into App.MainConfig; this
            // runs on each new connection.
            App.MainConfig = await App.CFX.Commands.ReadConfig();
        }
        /// <summary>
        /// Shared by connect and disconnect. It always clears the battery bar to 0, and the next
        /// timer poll fills it again while connected.
        /// </summary>
        private void SetVisualConnectionStatus()
        {
            this.Dispatcher.Invoke(() => {
                tglConnectionStatus.IsChecked = App.CFX.IsConnected;
                _viewModel.ConnectedColor = App.CFX.IsConnected ? "Green" : "Red";
                lblConnectionStatus.Content = App.CFX.IsConnected ? "Connected" : "Not connected";
                rpgBattery.Value = 0;
                rpgBattery.ToolTip = "";
                if(!App.CFX.IsConnected)
                {
                    Header = $"Crystal FX (by vendor.example) {Assembly.GetExecutingAssembly().GetName().Version}";
                }
            });
        }
        /// <summary>
        /// Works as a toggle: it disconnects when already connected, otherwise sends Wtfu and
        /// connects. On ConnectionAttemptFailedError it calls itself again for as long as the user
        /// answers OK, so each retry adds a nested call.
        /// </summary>
        private static async Task ConnectCFX()
        {
            if (!App.CFX.IsConnected)
            {
                try
                {
                    App.CFX.Commands.Wtfu();
                    await App.CFX.Connect(false);
                }
                catch (ConnectionAttemptFailedError)
                {
                    if (MessageBoxService.CouldNotConnectToLightSaber() == MessageBoxResult.OK)
                    {
                        await ConnectCFX();
                    }
                }
            }
            else
                App.CFX.Disconnect();
        }
        private void btnResetSaber_Click(object sender, RoutedEventArgs e)
        {

            App.CFX.Commands.Reset();

        }

        /// <summary>
        /// App.AppIsImporting is true for the whole import and is reset in finally even if the
        /// import throws. Imported data is cleared before the user is asked. The device is
        /// disconnected afterward whether or not the user confirmed.
        /// </summary>
        private async void btnImportData_Click(object sender, RoutedEventArgs e)
        {
            App.AppIsImporting = true;
            try
            {
                App.CFX.Commands.Wtfu();
                App.ResetImportedData();
                if (MessageBoxService.MassStorageImportStart() == MessageBoxResult.OK)
                {
                    await InitializeImport();
                }

                App.CFX.Disconnect();
            }
            finally
            {
                App.AppIsImporting = false;
            }
        }

        /// <summary>
        /// Retries DoReadCfx by calling itself while the user answers OK to the connection prompt.
        /// Any other exception is shown only when its message contains the runtime text; otherwise
        /// it is dropped.
        /// </summary>
        internal static async Task InitializeImport()
        {
            try
            {
                await DoReadCfx();
            }
            catch (ConnectionAttemptFailedError)
            {
                if (MessageBoxService.CouldNotConnectToLightSaber() == MessageBoxResult.OK)
                {
                    await InitializeImport();
                }
            }
            catch (Exception exc)
            {
                if (exc.Message.Contains("Please, update the .NET Framework."))
                {
                    MessageBox.Show("Please install the .NET Desktop Runtime 5.x.xx", "Please update the .Net Framework");
                }
            }
        }
        private static async Task DoReadCfx()
        {
            try
            {
                // A serial connection is only opened when the saber drive has not been found and
                // the port is missing or closed.
                if (!App.CFX.SdService.IsSaberDriveDiscovered)
                {
                    if (App.CFX.Commands.Connection.SaberPort == null || !App.CFX.Commands.Connection.SaberPort.IsOpen)
                    {
                        await App.CFX.Commands.Connection.Connect(false);
                    }
                }

                // The configuration is read before the saber data so that App.CfxVersion is
                // current when it is passed to ReadSaberData.
                await App.CFX.Commands.ReadConfig();

                var result = await App.CFX.ReadSaberData(App.CfxVersion);
                switch (result)
                {
                    case FocusApi.ReadSaberStatus.Ok:
                        StringBuilder sb = new StringBuilder("");
                        // Each problem found is appended to one message, and its service flag or
                        // list is reset right after. A later import then starts clean, and the
                        // problem is reported again only if it still exists.
                        if (App.CFX.SdService.fontDirsMissingConfig.Count > 0)
                        {
                            sb.Append("These font-folders are missing their font_config.txt file:\n");
                            App.CFX.SdService.fontDirsMissingConfig.ForEach(m => {
                                var folder = new DirectoryInfo(m).Name;
                                sb.Append(folder + "\n");
                            });
                            App.CFX.SdService.fontDirsMissingConfig.Clear();
                        }
                        if (App.CFX.SdService.NumberingError)
                        {
                            sb.Append("\n\nYour font folders are not numbered correctly.\n");
                            App.CFX.SdService.NumberingError = false;
                        }
                        if (!App.CFX.SdService.mainconfigPresent)
                        {
                            sb.Append("\n\nYour main configuration file is missing.\n");
                            App.CFX.SdService.mainconfigPresent = true;
                        }
                        if (!App.CFX.SdService.colorConfigPresent)
                        {
                            sb.Append("\n\nYour color configuration file is missing.\n");
                            App.CFX.SdService.colorConfigPresent = true;
                        }

                        string errors = sb.ToString();
                        // An empty builder means no problems, so only then is completion reported;
                        // otherwise the user sees the list.
                        if (string.IsNullOrEmpty(errors))
                        {
                            MessageBoxService.MassStorageImportCompleted();
                        }
                        else
                        {
                            RadWindow.Alert("Before we can continue, please fix these errors:\n\n" + errors);
                        }

                        break;

                    case FocusApi.ReadSaberStatus.Failed:
                        MessageBoxService.ReadSaberFailed(App.CFX.CurrentImportActivity);
                        break;

                    case FocusApi.ReadSaberStatus.IdCheckFailed:
                        // Marks the drive as not discovered, so the next DoReadCfx goes through
                        // the serial connect check at its top.
                        App.CFX.SdService.IsSaberDriveDiscovered = false;

                        if (MessageBoxService.SaberIdDidNotMatch() == MessageBoxResult.OK)
                        {
                            // On confirmation the SD service's ID update is called with
                            // string.Empty, then the user is told the ID was updated.
                            App.CFX.SdService.UpdateZalmeVanNetID(string.Empty);
                            MessageBoxService.ZalmeVanIDUpdated();
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (ConnectionAttemptFailedError)
            {
                // Handed on to InitializeImport, which offers to try again.
                throw;
            }
            catch (Exception exc)
            {
                if (exc.Message.Contains("Please, update the .NET Framework."))
                {
                    MessageBox.Show("Please install the .NET Desktop Runtime 5.x.xx", "Please update the .Net Framework");
                }
                else
                {
                    MessageBoxService.ReadSaberFailed(App.CFX.CurrentImportActivity);
                }
            }
        }

        /// <summary>
        /// Opens the three default panes in this order when the window loads.
        /// </summary>
        private void OpenDefaultPanes()
        {
            _viewModel.Navigate(nameof(RemoteControlView));
            _viewModel.Navigate(nameof(SerialComLogView));
            _viewModel.Navigate(nameof(ColorProfilesView));
        }

        private void RadWindow_Activated(object sender, EventArgs e)
        {

        }
        private void btnQuickImport_Click(object sender, RoutedEventArgs e)
        {

            _viewModel.Navigate("QuickImportView");

        }


        /// <summary>
        /// Opens the default panes, then tries a silent sign-in with the cached account for the
        /// sign-up/sign-in policy. Any failure, including no matching account, leaves the
        /// signed-out buttons as they are so the user can sign in interactively.
        /// </summary>
        private async void RadWindow_Loaded(object sender, RoutedEventArgs e)
        {
            OpenDefaultPanes();
            try
            {

                IPublicClientApplication app;
                app = PublicClientApp;
                var accounts = await PublicClientApp.GetAccountsAsync();

                // Let's see if AcquireTokenSilent finds the first user account 
                // in the cache. If the user has not signed in (and consented?)
                // before, it will throw an exception
                var result = await app.AcquireTokenSilent(App.Scopes, GetAccountByPolicy(accounts, PolicySignUpSignIn))
                    .ExecuteAsync();
                var simpleIdentity = await DisplayUserInfo(result);
                UpdateSignInState(true, simpleIdentity);
            }
            catch (MsalUiRequiredException)
            {
            }
            catch (Exception)
            {
                // Doesn't matter, we go in interactive mode
            }
        }

        /// <summary>
        /// Reuses the App-wide dialog once set, falling back to the injected one. It sets the owner
        /// and download URL on every call and shows the dialog modally.
        /// </summary>
        private void UpdateFirmWare()
        {
            if (App.UpdateFirmware == null)
            {
                App.UpdateFirmware = _updateFirmware;
            }

            App.UpdateFirmware.Owner = this;
            App.UpdateFirmware.DownloadUrl = fwDownloadUrl;
            Dispatcher.Invoke(() => App.UpdateFirmware.ShowDialog());
        }
        private async void menuFirmwareUpdate_Click(object sender, RadRoutedEventArgs e)
        {
            // Gets an access token, asks the firmware service for the current version and keeps
            // its download URL. The URL is null when the service returns no version.
            fwDownloadUrl = (await _firmwareVersionsService.GetCurrent(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes)))?.DownloadUrl;
            UpdateFirmWare();
        }

        private void btnEditMainConfig_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until a root configuration has been loaded, since the editor works on
            // App.SelectedConfig.
            if (App.RootConfig != null)
            {
                App.SelectedConfig = App.RootConfig;
                _viewModel.Navigate("ConfigEditView");
            }
        }
        private void menuUpdater_Click(object sender, RadRoutedEventArgs e)
        {
            _viewModel.Navigate("UpdaterView");
        }
        /// <summary>
        /// Deletes all backups for the current device after confirmation. Only the exact reply "OK"
        /// counts as success and triggers a fresh read of the saber data; any other reply is
        /// reported as nothing to delete.
        /// </summary>
        private void RadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            if (MessageBoxService.ConfirmDeleteAllBackups() == MessageBoxResult.OK)
            {
                if (App.CFX.SdService.DeleteAllBackups(App.CfxId) == "OK")
                {
                    App.CFX.TriggerSaberDataRead();
                    MessageBox.Show("Backups have been deleted", "Backups deleted", MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show("Nothing to delete", "Backups not deleted", MessageBoxButton.OK);
                }
            }
        }

        private void btnSaveAll_Click(object sender, RoutedEventArgs e)
        {
            // Tells the device to save everything, then raises App's prefs-saved notification for
            // other views.
            App.CFX.Commands.SaveAll();
            App.InvokePrefsSaved();
        }

        private void menuConfigUpdater_Click(object sender, RadRoutedEventArgs e)
        {
            _viewModel.Navigate(nameof(ConfigUpdaterView));
        }

        private void btnWhatsLinked_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Navigate("WhatsLinkedView");
        }

        private void btnGraFx_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Navigate("GraFxView");

        }
    }
}
