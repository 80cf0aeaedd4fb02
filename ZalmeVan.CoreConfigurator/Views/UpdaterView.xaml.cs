/*
 * Updates the connected device's firmware through a chain of event handlers that share
 * FirmwareUpgradeActive and the ResetStep string. The install button stores the download URL and
 * switches the device to mass-storage mode. SaberDriveDiscovered then downloads the zip to a temp
 * file, and Completed extracts it and moves its .dat file to the drive root as fw.dat before
 * asking the user to reset. At Step 1, ConnectionMade sends the bootloader command and reconnects.
 * BootLoaderConnectionMade then sends GO, sets Step 3 and reconnects, and a ConnectionMade at Step
 * 3 ends the update.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;
using Telerik.Windows.Controls.Docking;
using System.IO;
using System.Net;
using System.IO.Compression;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for UpdaterView.xaml
    /// </summary>
    public partial class UpdaterView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {
        private FocusApi _CFX;

        private FirmwareVersionsService _firmwareVersionsService;
        private AzureADB2CIdentityService _azureADB2CIdentityService;
        /// <summary>
        /// Set by the install button and cleared on download failure or when Step 3 completes; the
        /// drive and connection handlers act only while it is true.
        /// </summary>
        private bool FirmwareUpgradeActive = false;
        private bool ConnectinMadeHooked = false;
        public string DownloadUrl { get; set; }
        /// <summary>
        /// One fixed temp path is reused by every update, so an earlier download is deleted before
        /// a new one starts.
        /// </summary>
        private string downloadFirmwarefileTo = Path.Combine(Path.GetTempPath(), "firmwareUpdate.zip");
        private string downloadFirmwareFrom = "";
        public string DownloadedTo { get; set; }
        public string SaberDrive { get; set; }

        private bool CompareFirmwareVersion = false;
        /// <summary>
        /// Retry counter shared with TryRetryConnection; it is reset to 0 when that method returns.
        /// </summary>
        private int ConnectionAttempts = 0;
        /// <summary>
        /// Step 0 is idle, Step 1 lasts from the install click until the next ConnectionMade, Step
        /// 2 follows the bootloader command, and Step 3 follows GO.
        /// </summary>
        private string ResetStep = "Step 0";

        public UpdaterView(FocusApi CFX, ViewModels.UpdaterViewModel updaterViewModel,
            FirmwareVersionsService firmwareVersionsService,
            AzureADB2CIdentityService azureADB2CIdentityService)
        {
            InitializeComponent();
            DataContext = updaterViewModel;
            _CFX = CFX;
            _firmwareVersionsService = firmwareVersionsService;
            _azureADB2CIdentityService = azureADB2CIdentityService;
            GetFwVersion();
            _CFX.SdService.SaberDriveDiscovered += SaberDriveDiscovered;
            _CFX.SdService.SaberDriveRemoved += SaberDriveRemoved;
            _CFX.Commands.Connection.ConnectionMade +=ConnectionMade;
            _CFX.Commands.Connection.BootLoaderConnectionMade += BootLoaderConnectionMade;

        }

        private void SaberDriveRemoved(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Called from the constructor without being awaited: it gets an access token for
        /// App.Scopes, loads the version list and shows the first entry's change log. Any
        /// exception, including First on an empty list, is caught and leaves the list and change
        /// log unset.
        /// </summary>
        private async void GetFwVersion()
        {
            try
            {
                var firmwareVersions = await _firmwareVersionsService.GetAll(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes));
                lvFirmwareVersion.ItemsSource = firmwareVersions;
                ChangeLog.Text = firmwareVersions.First()?.Changelog;
            }
            catch (Exception)
            {

                
            }
  
        }
        public DockState Position => DockState.DockedLeft;

        public static void DoEvents()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }
        protected async Task<bool> ClearUpdateConsole()
        {
            await this.Dispatcher.InvokeAsync(() => { InstallationProgress.Text = ""; });
            return true;
        }

        /// <summary>
        /// Prepends the line so the newest message is on top: after "A" then "B", the box shows
        /// "CrystalFX :&gt; B" above "CrystalFX :&gt; A". InvokeAsync lets WebClient callbacks and
        /// device events call it from any thread.
        /// </summary>
        protected async Task<bool> AddUpdateConsole(string newLine)
        {
            await this.Dispatcher.InvokeAsync(() => { InstallationProgress.Text = "CrystalFX :> " + newLine + Environment.NewLine + InstallationProgress.Text; });
            return true;
        }

        private async void InstallFirmware_Click(object sender, RoutedEventArgs e)
        {
            if (_CFX.IsConnected)
            {
                if (MessageBox.Show("Are you sure you want to update the firmware?",
                    "Update firmware confirmation", MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.OK)
                {
                    await ClearUpdateConsole();

                    await AddUpdateConsole("Firmware installation started.");
                    FirmwareUpgradeActive = true;
                    ResetStep = "Step 1";
                    // The button's CommandParameter carries the download URL for the chosen
                    // version; it is kept until the drive is discovered.
                    downloadFirmwareFrom = ((sender as Button).CommandParameter).ToString();
                    await AddUpdateConsole("Placing CFX into USB mode. (You can close any window that opens automatically)");
                    // The download starts only when the SD service raises SaberDriveDiscovered;
                    // until then the update waits at Step 1.
                    App.CFX.SdService.CheckAndSetupMassStorage();
                }

            }
            else
            {
                MessageBoxService.NotConnected();
            }
        }

        private async void SaberDriveDiscovered(object sender, SaberDriveDiscoveredEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                await AddUpdateConsole("CFX SD-card detected. Starting firmware package download.");
                // The drive path from the event is where fw.dat will be written.
                SaberDrive = e.Data;
                DownloadFwFile(downloadFirmwareFrom);
            }
        }

        private void DownloadFwFile(string downloadFrom)
        {
            try
            {

                if (File.Exists(downloadFirmwarefileTo))
                {
                    File.Delete(downloadFirmwarefileTo);
                }
                // DownloadFileAsync returns at once and the result arrives in Completed, so
                // download errors are reported there, not to this catch.
                WebClient cln2 = new WebClient();
                cln2.DownloadFileCompleted += Completed;
                cln2.DownloadProgressChanged += ProgressChanged;
                cln2.DownloadFileAsync(new Uri(downloadFrom), downloadFirmwarefileTo);
            }
            catch (Exception ex)
            {
                FirmwareUpgradeActive = false;
                ResetStep = "Step 0";
                _ = AddUpdateConsole("Firmware package download failed. The firmware has not been placed on the SD-card.");
                // When an earlier download is locked, File.Delete fails, and that case gets its
                // own message.
                if (ex.Message.Contains("The process cannot access the file"))
                {
                    MessageBox.Show("Could not delete previous downloaded firmware file", "Could not delete file");
                }
            }
        }

        private async void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            await AddUpdateConsole($"Firmware package download at {e.ProgressPercentage} percent.");
        }

        private async void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled or failed download returns to Step 0 with nothing written to the drive.
            if (e.Cancelled || e.Error != null)
            {
                FirmwareUpgradeActive = false;
                ResetStep = "Step 0";
                await AddUpdateConsole("Firmware package download failed. The firmware has not been placed on the SD-card.");
                return;
            }
            await AddUpdateConsole("Firmware package download completed. Extracting firmware to SD-card");
            await ExtractAndRenameFile();
        }

        private async Task<bool> ExtractAndRenameFile()
        {


            // Each run extracts into a new GUID-named temp folder, so earlier extractions cannot
            // collide.
            string extractedPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + "extracted");
            string fwFileName = Path.Combine(extractedPath, "fw.dat");


            ZipFile.ExtractToDirectory(downloadFirmwarefileTo, extractedPath);


            Directory.GetFiles(extractedPath).ToList().ForEach(m =>
            {

                // Any file whose full path contains .dat, in any letter case, is renamed to fw.dat
                // inside the extraction folder.
                if (m.ToLower().Contains(".dat"))
                {
                    File.Move(m, fwFileName);
                }
            });

            await PlaceFileOnSdCard(fwFileName);
            return true;
        }

        private async Task<bool> PlaceFileOnSdCard(string fwFileName)
        {
            // Overwrites any fw.dat already at the drive root.
            File.Move(fwFileName, Path.Combine(SaberDrive, "fw.dat"), true);
            await AddUpdateConsole("Extracting firmware to SD-card has completed");

            if (!ConnectinMadeHooked)
            {

                ConnectinMadeHooked = true;
            }
            await AddUpdateConsole("====== PLEASE RESET YOUR LIGHTSABER BY PRESSING THE AUX BUTTON (secondary button)!!! =====");
            await AddUpdateConsole("====== PLEASE RESET YOUR LIGHTSABER BY PRESSING THE AUX BUTTON (secondary button)!!! =====");
            await AddUpdateConsole("====== PLEASE RESET YOUR LIGHTSABER BY PRESSING THE AUX BUTTON (secondary button)!!! =====");
            MessageBoxService.PleaseReset();
            return true;
        }

        private async void BootLoaderConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                await AddUpdateConsole("Reconnected succesfully.");
                ResetStep = "Step 3";
                // GO is sent over the bootloader connection, and the 3 second delay comes before
                // the reconnect attempts.
                App.CFX.Commands.SendCommand("GO");
                await AddUpdateConsole("Firmware update command has been sent to the CFX.");
                await AddUpdateConsole("(This can take up to 30 seconds).");
                await Task.Delay(3000);
                CompareFirmwareVersion = true;
                await TryRetryConnection();
            }
        }
        private async void ConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                switch (ResetStep)
                {
                    case "Step 1":
                        await AddUpdateConsole("Thank you for resetting the CFX. Starting firmware update now. This should disconnect and reconnect the CFX automatically.");
                        ResetStep = "Step 2";
                        // Tells the device to enter its bootloader, then closes the link after a
                        // 200 ms blocking sleep and reopens it; the update continues only if that
                        // reconnect raises BootLoaderConnectionMade.
                        _CFX.Commands.SendCommand("bootloader");
                        System.Threading.Thread.Sleep(200);
                        _CFX.Disconnect();
                        await AddUpdateConsole("Attempting to reconnect.");
                        await TryRetryConnection();
                        break;
                    case "Step 3":
                        await AddUpdateConsole("Firmware update complete.");
                        FirmwareUpgradeActive = false;
                        ResetStep = "Step 0";
                        break;
                    default:
                        break;
                }
                // Checked for every step, so a reconnect that failed in TryRetryConnection is
                // reported to the user.
                if (!_CFX.IsConnected)
                {
                    MessageBoxService.CouldNotConnectToLightSaber();
                }
            }
        }

        private async Task TryRetryConnection()
        {
            // Starts from the shared counter, which is reset to 0 on exit, so a call normally
            // makes up to five Connect attempts, each after a 200 ms delay; exceptions count as
            // failed attempts. For example, three failures then a success give four attempts and
            // about 800 ms of delay.
            for (int i = ConnectionAttempts; i < 5; i++)
            {
                try
                {
                    await Task.Delay(200);
                    await _CFX.Connect(false);
                    if (_CFX.IsConnected)
                    {
                        ConnectionAttempts = 0;
                        break;
                    }
                }
                catch (Exception)
                {
                    
                }
                ConnectionAttempts++;
            }
            ConnectionAttempts = 0;
        }

        private void InstallationProgress_LayoutUpdated(object sender, EventArgs e)
        {
            
        }

    }
}
