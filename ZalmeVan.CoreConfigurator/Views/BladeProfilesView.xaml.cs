/*
 * Code-behind for the docked blade profile list. It rebuilds the view model's BladeProfiles from
 * App.BladeProfiles, attaches to each profile the sound fonts that use it, and rebuilds again
 * after saber data is read or preferences are saved. It communicates with the connected device
 * through FocusApi: selecting a profile sends SelectBlade, and the create button adds a profile
 * through a timed sequence of commands. App-wide flags coordinate it with SoundFontsView: while
 * IsAddingProfile or SoundFontIsChanging is set, selection changes send nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalmeVan.CoreConfigurator.ViewModels;
using Telerik.Windows.Controls.Docking;
using ZalmeVan.FocusNet;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZalmeVan.CoreConfigurator.Services;
using System.Linq;
using ZalmeVan.FocusNet.Models;
using Telerik.Windows.Controls;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for BladeProfilesView.xaml
    /// </summary>
    public partial class BladeProfilesView : IPaneModel
    {
        private FocusApi _CFX;
        private ShellViewModel _shellViewModel;
        private RestoreBackupView _restoreBackupView;


        public BladeProfilesView(FocusApi CFX, BladeProfilesViewModel bladeProfilesViewModel, ShellViewModel shellViewModel, RestoreBackupView restoreBackupView)
        {
            InitializeComponent();
            DataContext = bladeProfilesViewModel;
            _restoreBackupView = restoreBackupView;
            _CFX = CFX;
            // The list is filled once at construction. The App event subscriptions that follow
            // keep it current afterwards.
            SetBladeProfiles();
            App.CfxSaberDataRead += SaberDataRead;
            App.SoundFontChanged += SoundFontChanged;
            App.CfxPrefsSaved += CfxPrefsSaved;
            _shellViewModel = shellViewModel;
        }

        /// <summary>
        /// The flags are raised around the rebuild so that clearing and refilling the list does not
        /// make BladeProfile_SelectionChanged send SelectBlade commands.
        /// </summary>
        private void CfxPrefsSaved(object? sender, EventArgs e)
        {
            App.ReloadingBladeProfiles = true;

            App.IsAddingProfile = true;
            SetBladeProfiles();
            App.ReloadingBladeProfiles=false;
            App.IsAddingProfile = false;
        }

        private void SaberDataRead(object? sender, EventArgs e)
        {
            SetBladeProfiles();
        }

        private void SetBladeProfiles()
        {
           
                
            // Invoke runs the rebuild synchronously on the view's dispatcher, so this method can
            // be called from an event raised on another thread.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    if (this.DataContext != null)
                    {
                        ((BladeProfilesViewModel)DataContext).BladeProfiles.Clear();

                        App.BladeProfiles?.ForEach(m =>
                        {
                            m.Fonts.Clear();
                            // A font belongs to profile m when its StartBlade equals m.Index, when
                            // StartBlade is -1 and PrefsBlade equals m.Index, or when its own
                            // BladeProfile has that Index. For example, StartBlade -1 with
                            // PrefsBlade 2 lists the font under profile 2. A font can match more
                            // than one profile.
                            List<SoundFont> fonts = App.SoundFonts.Where(f => (f.StartBlade == m.Index || (f.StartBlade == -1 && f.PrefsBlade == m.Index )|| f.BladeProfile?.Index == m.Index)).ToList();
                        m.Fonts = fonts;
                        ((BladeProfilesViewModel)DataContext).BladeProfiles.Add(m);
                        });

                        // Clearing ItemsSource first makes the list box rebind even though the
                        // same collection instance is assigned again.
                        rlbBladeProfiles.ItemsSource = null;
                        rlbBladeProfiles.ItemsSource = ((BladeProfilesViewModel)DataContext).BladeProfiles;
                        // At 32 profiles the create button is hidden, matching the limit in
                        // btnCreate_Click. When App.BladeProfiles is null, the comparison is false
                        // and the button shows.
                        btnCreate.Visibility = (App.BladeProfiles?.Count == 32 ? Visibility.Hidden : Visibility.Visible);

                        try
                        {
                            


                            // Selection is restored only when nothing is selected. If no profile
                            // has the stored Index, FindIndex gives -1, the indexer throws, and
                            // the inner catch leaves nothing selected.
                            if (App.SelectedBladeProfile != null && rlbBladeProfiles.SelectedItems.Count == 0 && ((BladeProfilesViewModel)DataContext).BladeProfiles.Count >= App.SelectedBladeProfile.Index)
                            {
                            rlbBladeProfiles.SelectedItems.Add(((BladeProfilesViewModel)DataContext).BladeProfiles[((BladeProfilesViewModel)DataContext).BladeProfiles.ToList().FindIndex(m => m.Index == App.SelectedBladeProfile.Index)]);

                            }

                            


                        
                        }
                        catch (Exception)
                        {


                        }


                    }


                }
                catch (Exception)
                {
                    // Any other failure ends here, for example App.SoundFonts being null while
                    // App.BladeProfiles is set, which makes Where throw.
                    MessageBox.Show("Could not set the blade profiles. Please read CFX data", "Blade profiles not set");

                }
            });



        }





        public DockState Position => DockState.DockedLeft;

        /// <summary>
        /// Only the first added item counts. Its Index is sent to the device before it is stored as
        /// App.SelectedBladeProfile.
        /// </summary>
        private void BladeProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && !App.IsAddingProfile)
            {
                if (!App.SoundFontIsChanging)
                {
                    BladeProfile? bladeProfile = (BladeProfile)e.AddedItems[0];


                    int index = bladeProfile.Index;

                    _CFX.Commands.SelectBlade(index);
                    App.SelectedBladeProfile = bladeProfile;



                }
            }
        }

        private void BladeProfile_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (rlbBladeProfiles.SelectedItem == null)
                return;
            // The editor receives the profile's own CrystalConfig, not a clone.
            App.SelectedConfig = ((BladeProfile)rlbBladeProfiles.SelectedItem).CrystalConfig;
            _shellViewModel.Navigate("ConfigEditView");

        }





        /// <summary>
        /// Re-selects App.SelectedBladeProfile after the font changes. Any existing selection is
        /// dropped first.
        /// </summary>
        private void SoundFontChanged(object? sender, EventArgs e)
        {
            rlbBladeProfiles.SelectedItems.Clear();
            rlbBladeProfiles.SelectedItems.Add(App.SelectedBladeProfile);






        }

        private void RadPane_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns silently when no device is connected, and shows a message when no data has been
        /// read yet. Otherwise it works with zero-based positions: with 5 profiles, it sets the
        /// maximum to 6, selects blade 5 and applies defaults for 6. Pauses separate the commands,
        /// and IsAddingProfile stays set throughout so that the selection changes it makes send
        /// nothing.
        /// </summary>
        private async void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (!_CFX.IsConnected)
            {
                return;
            }

            if (App.BladeProfiles == null)
            {
                MessageBox.Show("Please read CFX data before adding new blade profiles", "No blade profile created");
                    return;
            }

            if (MessageBox.Show("This will add a new, default blade profile. After clicking OK, please wait until the CFX has saved main configuration.", "Please confirm", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {

                App.IsAddingProfile = true;
                int currentNoBladeProfiles = App.BladeProfiles.Count;

                if (currentNoBladeProfiles < 32)
                {
                    _CFX.Commands.MaxBladeProfiles(currentNoBladeProfiles + 1);

                    await Task.Delay(500);
                    _CFX.Commands.SelectBlade(currentNoBladeProfiles);
                    await Task.Delay(500);
                    _CFX.ApplyNewBladeProfileDefaults(currentNoBladeProfiles + 1);
                    // The last entry in the service's blade profile list becomes the new
                    // selection.
                    App.SelectedBladeProfile = _CFX.SdService.BladeProfiles[(_CFX.SdService.BladeProfiles.Count - 1)];

                    rlbBladeProfiles.SelectedItems.Clear();
                    rlbBladeProfiles.SelectedItems.Add(App.SelectedBladeProfile);

                    await Task.Delay(500);
                    // The "flks" command is sent before SaveConfig, and the final pause runs
                    // before the flag is cleared.
                    _CFX.Commands.SendCommand("flks="+1);
                    _CFX.Commands.SaveConfig();
                    await Task.Delay(2000);

                    App.IsAddingProfile = false;
                }
            }
        }

        /// <summary>
        /// A single restore dialog is shared through App: the first view to open it stores its own
        /// instance. Each click sets the owner and the Main restore type, then shows the dialog
        /// modally.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (App.RestoreBackupView == null)
            {
                App.RestoreBackupView = _restoreBackupView;
            }


            App.RestoreBackupView.Owner = Application.Current.MainWindow;
            App.RestoreBackupView.TypeRestore = RestoreBackupView.RestoreType.Main;
            App.RestoreBackupView.ShowDialog();
        }
    }
}
