/*
 * Runs a firmware update of the connected board as a chain of event handlers. After confirmation,
 * Save asks the SD service to set up mass storage. When a drive is discovered, the firmware zip is
 * downloaded to the temp folder, extracted, and its .dat file moved onto that drive as fw.dat. The
 * next connection made at Step 1 sends the board the bootloader command and reconnects. The
 * bootloader connection then gets GO, and a later config report is compared with the version from
 * the firmware versions service. ResetStep, FirmwareUpgradeActive and CompareFirmwareVersion carry
 * the progress between handlers, and closing the window resets them and unhooks the device events.
 */
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.WebConnector;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for UpdateFirmware.xaml
    /// </summary>
    public partial class UpdateFirmware
    {
        /// <summary>
        /// Set on activation and cleared on close. The drive, connection and config handlers do
        /// nothing while it is false.
        /// </summary>
        bool FirmwareUpgradeActive;
        bool ConnectinMadeHooked = false;
        FocusApi _CFX;
        /// <summary>
        /// Step 1 once the user confirms, Step 2 once the bootloader command is sent, so only the
        /// first ConnectionMade after confirming switches to the bootloader. Closing puts it back
        /// to Step 0.
        /// </summary>
        private string ResetStep = "Step 0";
        private FirmwareVersionsService _firmwareVersionsService;
        private AzureADB2CIdentityService _azureADB2CIdentityService;

        public string DownloadUrl { get; set; }
        public string DownloadedTo { get; set; }
        public string ChangeLog { get; set; }
        public string SaberDrive { get; set; }
        /// <summary>
        /// Set only after GO and a 3 s wait, so ConfigInfoReceived compares versions only for
        /// reports that arrive after the reboot.
        /// </summary>
        private bool CompareFirmwareVersion;
        private int ConnectionAttempts = 0;

        public UpdateFirmware(FocusApi CFX, FirmwareVersionsService firmwareVersionsService, AzureADB2CIdentityService azureADB2CIdentityService)
        {
            _CFX = CFX;
            _firmwareVersionsService = firmwareVersionsService;
            _azureADB2CIdentityService = azureADB2CIdentityService;
            // The App-level config event is hooked here in the constructor. The SD and connection
            // events are hooked in Loaded and unhooked in Closed.
            App.ConfigInfoReceived += ConfigInfoReceived;
            InitializeComponent();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to update the firmware?", "Update firmware confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Step 1 arms ConnectionMade. The mass-storage setup leads on to
                // SaberDriveDiscovered, which continues the chain.
                ResetStep = "Step 1";
                App.CFX.SdService.CheckAndSetupMassStorage();
            }
        }

        private void SaberDriveDiscovered(object sender, SaberDriveDiscoveredEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                this.Dispatcher.Invoke(() =>
                {
                    lblDoneMassStorage.Visibility = Visibility.Visible;
                });

                // e.Data is kept as the drive root that PlaceFileOnSdCard writes fw.dat into.
                SaberDrive = e.Data;

                var TEMP = Path.GetTempPath();
                // A new GUID for each download keeps it from overwriting an earlier zip in the
                // temp folder.
                DownloadedTo = Path.Combine(TEMP, $"{Guid.NewGuid()}_firmwareUpdate.zip");

                DownloadFwFile(DownloadedTo);
            }
        }
        private void DownloadFwFile(string downloadTo)
        {
            // The download runs asynchronously. The chain continues in Completed, and
            // ProgressChanged moves the bar from 0 to 100.
            WebClient wc = new WebClient();
            wc.DownloadFileCompleted += Completed;
            wc.DownloadProgressChanged += ProgressChanged;
            wc.DownloadFileAsync(new Uri(DownloadUrl), downloadTo);
        }
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                rpgDownload.Value = e.ProgressPercentage;
                rpgDownload.ToolTip = $"{e.ProgressPercentage}%";
            });
        }
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled or failed download ends the chain here with a message, and none of the
            // later steps run.
            if (e.Cancelled || e.Error != null)
            {
                MessageBox.Show("Downloading the firmware file failed", "Downloading firmware failed");
                return;
            }
            this.Dispatcher.Invoke(() =>
            {
                lblDoneDownload.Visibility = Visibility.Visible;
            });
            try
            {
                ExtractAndRenameFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Extracting the downloaded firmware file failed", "Extracting firmware failed");
            }
        }
        private void ExtractAndRenameFile()
        {
            var TEMP = Path.GetTempPath();

            // A GUID-named folder, so extraction never lands in an existing directory.
            var extractedPath = Path.Combine(TEMP, $"{Guid.NewGuid()}extracted");
            var fwFileName = Path.Combine(extractedPath, "fw.dat");
            ZipFile.ExtractToDirectory(DownloadedTo, extractedPath);

            // Only top-level files are scanned, with a case-insensitive substring test on the full
            // path. A .dat match is renamed to fw.dat in the same folder and a .txt match is read
            // as the change log. If two names contain .dat, the second move finds fw.dat already
            // there and throws, which Completed reports as an extraction failure. With no .dat at
            // all, the move in PlaceFileOnSdCard fails instead and shows the sd-card message.
            Directory.GetFiles(extractedPath).ToList().ForEach(m =>
            {
                if (m.ToLower().Contains(".dat"))
                {
                    File.Move(m, fwFileName);
                }
                if (m.ToLower().Contains(".txt"))
                {
                    ChangeLog = File.ReadAllText(m);
                }
            });

            this.Dispatcher.Invoke(() =>
            {
                lblDoneExtract.Visibility = Visibility.Visible;
            });

            try
            {
                PlaceFileOnSdCard(fwFileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not place firmware file on sd-card.", "Could not place firmware file on sd-card");
            }
        }
        private void PlaceFileOnSdCard(string fwFileName)
        {
            // Moves with overwrite, so an fw.dat already on the drive is replaced.
            File.Move(fwFileName, Path.Combine(SaberDrive,"fw.dat"), true);
            this.Dispatcher.Invoke(() =>
            {
                lblDonePlaceFile.Visibility = Visibility.Visible;
            });
            if (!this.ConnectinMadeHooked)
            {
                this.ConnectinMadeHooked = true;
            }
            // This label stays red until ConnectionMade at Step 1 turns it green.
            this.Dispatcher.Invoke(() =>
            {
                lblDoneResetCFXMessage.Visibility = Visibility.Visible;
            });
        }
        private void SaberDriveRemoved(object sender, EventArgs e)
        {
        }

        private async void BootLoaderConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                // Sends GO to the board. After 3 s the version check is armed and the connection
                // retried, so any config report that arrives after that gets compared.
                App.CFX.Commands.SendCommand("GO");
                this.Dispatcher.Invoke(() =>
                {
                    lblDoneReboot.Visibility = Visibility.Visible;
                });

                await Task.Delay(3000);
                CompareFirmwareVersion = true;
                await TryRetryConnection();
            }
        }

        private async void ConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                if (ResetStep == "Step 1")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        lblDoneResetCFXMessage.Foreground = Brushes.Green;
                        lblDoneResetCFX.Visibility = Visibility.Visible;
                    });
                    ResetStep = "Step 2";
                    // Sends bootloader, allows 200 ms before disconnecting, then retries the
                    // connection. Step 2 is set first so the reconnect does not repeat this
                    // branch.
                    _CFX.Commands.SendCommand("bootloader");
                    Thread.Sleep(200);
                    _CFX.Disconnect();

                    this.Dispatcher.Invoke(() =>
                    {
                        lblDoneSetBootloader.Visibility = Visibility.Visible;
                    });
                    await TryRetryConnection();
                }
                // Checked on every connection while the update is active, including after the Step
                // 1 branch. If the retries left the board unconnected, the user is told.
                if (!_CFX.IsConnected)
                {
                    MessageBoxService.CouldNotConnectToLightSaber();
                }
            }
        }

        private async Task TryRetryConnection()
        {
            // Tries Connect up to 5 − ConnectionAttempts times, waiting 200 ms before each try,
            // and stops at the first try that leaves _CFX connected. An exception from Connect
            // counts as a failed attempt. From the usual start of 0 that is at most five tries,
            // and the counter is back at 0 when the method returns.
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
                catch (Exception ex)
                {

                }
                ConnectionAttempts++;
            }
            ConnectionAttempts = 0;
        }

        private void RadWindow_Closed(object sender, WindowClosedEventArgs e)
        {

            // Closing always reports true. Every label, colour, the progress bar and the step
            // flags go back to their starting state, so the window can be opened again for a new
            // update.
            this.DialogResult = true;
            ConnectionAttempts = 0;
            ResetStep = "Step 0";
            CompareFirmwareVersion = false;
            // Removes exactly the four handlers that RadWindow_Loaded added.
            _CFX.SdService.SaberDriveDiscovered -= this.SaberDriveDiscovered;
            _CFX.Commands.Connection.ConnectionMade -= this.ConnectionMade;
            _CFX.Commands.Connection.BootLoaderConnectionMade -= this.BootLoaderConnectionMade;
            _CFX.SdService.SaberDriveRemoved -= this.SaberDriveRemoved;

            this.lblDoneCheckSuccess.Visibility = Visibility.Hidden;
            this.lblDoneDownload.Visibility = Visibility.Hidden;
            this.lblDoneExtract.Visibility = Visibility.Hidden;
            this.lblDonePlaceFile.Visibility = Visibility.Hidden;
            this.lblDoneReboot.Visibility = Visibility.Hidden;
            this.lblDoneResetCFX.Visibility = Visibility.Hidden;
            this.lblDoneSetBootloader.Visibility = Visibility.Hidden;
            this.lblDoneMassStorage.Visibility = Visibility.Hidden;
            this.lblDoneResetCFXMessage.Visibility = Visibility.Hidden;
            this.lblAllDone.Visibility = Visibility.Hidden;
            this.btnSave.Visibility = Visibility.Visible;
            
            this.lblDoneResetCFXMessage.Foreground = Brushes.Red;
            this.lblDoneCheckSuccess.Foreground = Brushes.Green;
            rpgDownload.Value = 0;

            FirmwareUpgradeActive = false;
        }

        private void RadWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _CFX.SdService.SaberDriveDiscovered += this.SaberDriveDiscovered;
            _CFX.SdService.SaberDriveRemoved += this.SaberDriveRemoved;
            _CFX.Commands.Connection.ConnectionMade += this.ConnectionMade;
            _CFX.Commands.Connection.BootLoaderConnectionMade += this.BootLoaderConnectionMade;
        }

        private async void ConfigInfoReceived(object sender, EventArgs e)
        {
            if (FirmwareUpgradeActive)
            {
                if (CompareFirmwareVersion == true)
                {
                    // Gets the current version from the firmware versions service using an access
                    // token for App.Scopes. A null result counts as failed. The result sets the
                    // check label to Done or Failed. On success Save is hidden and the final label
                    // shown; on failure Save stays visible so the update can be started again.
                    var currentFwVersion = await _firmwareVersionsService.GetCurrent(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes));
                    // The update has worked when the board now reports the current version.
                    var updated = currentFwVersion != null && currentFwVersion.VersionName == App.CfxVersion;

                    this.Dispatcher.Invoke(() =>
                    {
                        lblDoneCheckSuccess.Visibility = Visibility.Visible;
                        lblDoneCheckSuccess.Foreground = updated ? Brushes.Green : Brushes.Red;
                        this.lblDoneCheckSuccess.Content = updated ? "Done" : "Failed";
                        this.lblAllDone.Visibility = updated ? Visibility.Visible : Visibility.Hidden;
                        this.btnSave.Visibility = updated ? Visibility.Hidden : Visibility.Visible;
                    });
                }
            }
        }

        private void RadWindow_Activated(object sender, EventArgs e)
        {
            // Arms all the handlers. Only RadWindow_Closed clears it again.
            FirmwareUpgradeActive = true;
        }
    }
}
