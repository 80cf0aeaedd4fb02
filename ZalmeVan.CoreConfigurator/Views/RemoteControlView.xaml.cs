/*
 * Provides a docked remote-control pane that turns button, checkbox, slider and text-box events
 * into calls on the shared FocusApi's Commands, along with connect/disconnect and USB or
 * mass-storage actions. Slider positions are seeded from the app's main config at construction and
 * refreshed whenever the ResponseParser reports a received config. When saber data is read, the
 * firmware date decides which USB controls are visible. Connection is toggled through a static
 * helper that uses the app-wide FocusApi and a static reverse-search flag set by a checkbox.
 */
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using static ZalmeVan.FocusNet.Commands;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.CustomExceptions;
using ZalmeVan.CoreConfigurator.Services;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
	/// <summary>
	/// Interaction logic for RemoteControlView.xaml
	/// </summary>
	public partial class RemoteControlView : RadPane, IPaneModel
	{
		public FocusApi CFX { get; set; }
		private ResponseParser _responseParser;

		public RemoteControlView(RemoteControlViewModel viewModel, FocusApi cfx, ResponseParser responseParser)
		{
			InitializeComponent();
			DataContext = viewModel;
			CFX = cfx;
			_responseParser = responseParser;
			// Each config the parser reports is pushed into the three volume sliders through
			// SetVolumes.
			_responseParser.ConfigReceived += ConfigReceived;

			// Seeds the sliders from the app's current main config; a null config leaves them
			// unchanged.
			SetVolumes(App.MainConfig);


			CFX.SaberDataRead += SaberDataRead;

		}


		private void SaberDataRead(object sender, EventArgs e)
		{
			// Firmware newer than the fixed cutoff gets the separate start and end USB buttons and
			// loses the mass-storage button; older firmware gets the reverse, so exactly one of
			// the two options is shown.
			if(CFX.FirmwareDateTime > new DateTime(2021, 11, 24))
            {
				btnEndUsb.Visibility = System.Windows.Visibility.Visible;
				btnStartUsb.Visibility = System.Windows.Visibility.Visible;

				btnMassStorage.Visibility = System.Windows.Visibility.Collapsed;



			}
            else
            {
				btnEndUsb.Visibility = System.Windows.Visibility.Collapsed;
				btnStartUsb.Visibility = System.Windows.Visibility.Collapsed;

				btnMassStorage.Visibility = System.Windows.Visibility.Visible;

			}
		}

		private void ConfigReceived(object sender, ConfigReceivedEventArgs e)
		{
			SetVolumes(e.Data);
		}

		private void SetVolumes(ZalmeVan.FocusNet.Models.General generalConfig)
		{
			// A null config is ignored; otherwise the slider updates run through Dispatcher.Invoke
			// so they happen on the UI thread that owns the controls, whichever thread raised the
			// config event.
			if(generalConfig != null)
			Dispatcher.Invoke(() =>
			{
			
					// Vol drives the main slider, Beep the UI slider and Menuvol the vocal slider;
					// the volume handlers below use the same pairing when sending values back.
					sldrVolumeMain.Value = generalConfig.Vol;
					sldrVolumeUI.Value = generalConfig.Beep;
					sldrVolumeVocal.Value = generalConfig.Menuvol;
			
			});
		}

		public DockState Position => DockState.DockedLeft;

		private void btnPowerOn_Click(object sender, RoutedEventArgs e) => CFX.Commands.PowerOn();

		private void btnPowerOff_Click(object sender, RoutedEventArgs e) => CFX.Commands.PowerOff();

		private void sldrVolumeMain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// The cast truncates the slider's double value, so 7.9 is sent as 7.
			CFX.Commands.SetVolume(VolumeTypes.Vol, (int)e.NewValue);
		}

		private void sldrVolumeUI_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			CFX.Commands.SetVolume(VolumeTypes.Beep, (int)e.NewValue);
		}

		private void sldrVolumeVocal_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			CFX.Commands.SetVolume(VolumeTypes.MenuVol, (int)e.NewValue);
		}

		private void btnReset_Click(object sender, RoutedEventArgs e) => CFX.Commands.Reset();

		private void btnClash_Click(object sender, RoutedEventArgs e) => CFX.Commands.Clash();

		private void btnSwing_Click(object sender, RoutedEventArgs e) => CFX.Commands.Swing();

		private void btnStab_Click(object sender, RoutedEventArgs e) => CFX.Commands.Stab();

		private void btnSpin_Click(object sender, RoutedEventArgs e) => CFX.Commands.Spin();

		private void cbxLockup_Checked(object sender, RoutedEventArgs e) => CFX.Commands.StartLockup();

		private void cbxLockup_Unchecked(object sender, RoutedEventArgs e) => CFX.Commands.EndLockup();

		private void cbxDrag_Checked(object sender, RoutedEventArgs e) => CFX.Commands.StartDrag();

		private void cbxDrag_Unchecked(object sender, RoutedEventArgs e) => CFX.Commands.EndDrag();

		private void btnBlaster_Click(object sender, RoutedEventArgs e) => CFX.Commands.Blaster();

		private void btnForceX_Click(object sender, RoutedEventArgs e) => CFX.Commands.ForceX();

		private void btnForceClash_Click(object sender, RoutedEventArgs e) => CFX.Commands.ForceClash();

		private void btnSlash_Click(object sender, RoutedEventArgs e) => CFX.Commands.Slash();

		private void cbxMute_Checked(object sender, RoutedEventArgs e) => CFX.Commands.Mute();

		private void cbxMute_Unchecked(object sender, RoutedEventArgs e) => CFX.Commands.Unmute();

		private void cbxTrack_Unchecked(object sender, RoutedEventArgs e) => CFX.Commands.Stoptrack();

		private void cbxTrack_Checked(object sender, RoutedEventArgs e)
		{
            // Empty or non-numeric track text falls back to -1, which is passed to StartTrack
            // unchanged.
            if(!int.TryParse(txtTrackNo.Text, out int trackNo))
            {
				trackNo = -1;
            };

			CFX.Commands.StartTrack(trackNo);
		}
		/// <summary>
		/// Static so every instance shares one flag and the static ConnectCFX can read it.
		/// </summary>
		private static bool searchReversed;
		private void cbxReverseConnectSearch_checked(object sender, RoutedEventArgs e) => searchReversed = true;

		private void cbxReverseConnectSearch_unchecked(object sender, RoutedEventArgs e) => searchReversed = false;

        private void btnMassStorage_Click(object sender, RoutedEventArgs e)
        {
			CFX.SdService.CheckAndSetupMassStorage();
		}

        private void btnSaveConfigVolume_Click(object sender, RoutedEventArgs e) => CFX.Commands.SaveConfig();

        private void RadPane_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnBattery_Click(object sender, RoutedEventArgs e)
        {
			CFX.Commands.Battery();

		}

        private void btnGetBattery_Click(object sender, RoutedEventArgs e)
        {
			CFX.Commands.GetBattery();

		}

        private void txtCustomCommand_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
			{
				// Sends the box's raw text on Enter; the text stays in the box afterwards.
				CFX.Commands.SendCommand(txtCustomCommand.Text);
            }
        }

        private async void btnConnectSaber_Click(object sender, RoutedEventArgs e) => await ConnectCFX();

		/// <summary>
		/// Acts as a toggle on the app-wide FocusApi: disconnects when connected, otherwise
		/// connects, searching in reverse if the checkbox set the flag.
		/// </summary>
		private static async Task ConnectCFX()
        {
            if (!App.CFX.IsConnected)
            {
                try
                {
                    await App.CFX.Connect(searchReversed);
                }
                catch (ConnectionAttemptFailedError)
                {
					// Pressing OK on the failure message retries by calling this method again, so
					// the user can retry any number of times; any other answer ends the attempt.
					if (MessageBoxService.CouldNotConnectToLightSaber() == MessageBoxResult.OK)
					{
						await ConnectCFX();
					}
                }
            }
            else
            {
				App.CFX.Disconnect();

			}
		}

        private async void btnStartUsb_Click(object sender, RoutedEventArgs e) => await CFX.Commands.StartUsb();

		private async void btnEndUsb_Click(object sender, RoutedEventArgs e) => await CFX.Commands.EndUsb();

        private void TextBlock_KeyDown(object sender, KeyEventArgs e)
        {

        }
    }
}
