/*
 * Updates every configuration file on the connected device and streams the result into the
 * ConfigProgress text box. The button handler checks the connection, asks for confirmation,
 * switches the device to mass-storage mode and runs the update only when the drive was found.
 * While the update runs, each ConfigFileChecked event from the SD service appends either a line
 * naming a changed file or a single dot. It then pumps the dispatcher so the text refreshes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomEventArgs;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for ConfigUpdaterView.xaml
    /// </summary>
    public partial class ConfigUpdaterView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {

        public ConfigUpdaterView(FocusApi CFX, ViewModels.UpdaterViewModel updaterViewModel,
            WebConnector.FirmwareVersionsService firmwareVersionsService,
            AzureADB2CIdentityService azureADB2CIdentityService)
        {
            InitializeComponent();
            DataContext = updaterViewModel;
            App.CFX.SdService.ConfigFileChecked += OnConfigFileChecked;
        }

       

        public DockState Position => DockState.DockedLeft;

        /// <summary>
        /// Invokes an empty delegate at Background priority. That call returns only after
        /// higher-priority dispatcher work such as rendering has run, so text appended during a
        /// long synchronous call becomes visible.
        /// </summary>
        public static void DoEvents()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (App.CFX.IsConnected)
            {
                if(MessageBoxService.CheckAllConfigsDiag() == MessageBoxResult.OK)
                {
                    App.CFX.SdService.CheckAndSetupMassStorage();
                    // If mass-storage setup did not find the drive, nothing is written and no
                    // message is shown.
                    if (App.CFX.SdService.IsSaberDriveDiscovered)
                    {
                        ConfigProgress.Text =ConfigProgress.Text + "Starting the update. Only changed files will be shown below. " + Environment.NewLine;

                        App.CFX.SdService.UpdateAllConfigFiles(App.CfxVersion);

                        ConfigProgress.Text = ConfigProgress.Text + Environment.NewLine + Environment.NewLine + " ============== UPDATE COMPLETED ==============" + Environment.NewLine;
                        MessageBox.Show("Reset your saber (by pressing the aux button or power cycle)");
                    }
                }

            }
            else
            {
                MessageBox.Show("Please connect to your CFX");
            }
        }

        private void OnConfigFileChecked(object sender, ConfigFileCheckedEventArgs e)
        {
            if(e.FileChanged)
            {
                ConfigProgress.Text = ConfigProgress.Text + "File " + e.FilePath + " has been updated." + Environment.NewLine;
            }
            else
            {
                // Each unchanged file adds one dot to the current line, so ten unchanged files
                // show as ten dots.
                ConfigProgress.Text =ConfigProgress.Text + '.';
            }
            DoEvents();

        }
    }
}
