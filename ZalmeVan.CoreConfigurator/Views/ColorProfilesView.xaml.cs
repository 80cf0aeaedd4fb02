/*
 * A pane docked on the left that mirrors App.ColorProfiles into the view model's list, gives each
 * profile the sound fonts that point at it, and keeps the list box selection in step with
 * App.SelectedColorProfile. The list is rebuilt when it is built and whenever App raises
 * CfxSaberDataRead or CfxPrefsSaved, and SoundFontChanged reselects the current profile. Picking
 * an item sends SelectColor to _CFX unless App.IsAddingProfile or App.SoundFontIsChanging is set,
 * so selections the code makes itself are not sent back. The create button appends and saves a
 * profile through _CFX, and the restore button opens the shared RestoreBackupView as a modal
 * dialog.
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
    /// Interaction logic for ColorProfilesView.xaml
    /// </summary>
    public partial class ColorProfilesView : IPaneModel
    {
        private RestoreBackupView _restoreBackupView;
        private FocusApi _CFX;
        private ShellViewModel _shellViewModel;
        public ColorProfilesView(FocusApi CFX, ColorProfilesViewModel colorProfilesViewModel, ShellViewModel shellViewModel, RestoreBackupView restoreBackupView)
        {
            InitializeComponent();
            DataContext = colorProfilesViewModel;
            _restoreBackupView = restoreBackupView;
            _CFX = CFX;
            // Fills the list once from what App already holds; the handlers below keep it current
            // from then on.
            SetColorProfiles();
            App.CfxSaberDataRead += SaberDataRead;
            App.SoundFontChanged += SoundFontChanged;
            App.CfxPrefsSaved += CfxPrefsSaved;
            _shellViewModel = shellViewModel;
        }

        private void CfxPrefsSaved(object? sender, EventArgs e)
        {
            // The flag keeps the selection set during the rebuild from being sent to _CFX as a new
            // SelectColor command.
            App.IsAddingProfile = true;

            SetColorProfiles();
            App.IsAddingProfile = false;

        }



        private void SaberDataRead(object? sender, EventArgs e)
        {
            SetColorProfiles();
        }

        private void SetColorProfiles()
        {
            // Invoke runs the rebuild synchronously on the UI thread, whichever thread raised the
            // event.
            Dispatcher.Invoke(() =>
            {
                if (this.DataContext != null)
                {
                    ((ColorProfilesViewModel)DataContext).ColorProfiles.Clear();

                    App.ColorProfiles?.ForEach(m =>
                    {
                        m.Fonts.Clear();


                        // Profile Index is 1-based, while StartColor and PrefsColor are 0-based.
                        // For a profile with Index 3, a font matches if StartColor is 2, if
                        // StartColor is -1 and PrefsColor is 2, or if its ColorProfile has Index
                        // 3.
                        List<SoundFont> fonts = App.SoundFonts.Where(f => (f.StartColor == m.Index - 1 || (f.StartColor == -1 && f.PrefsColor == m.Index - 1) || f.ColorProfile?.Index == m.Index)).ToList();

                        m.Fonts = fonts;
                        ((ColorProfilesViewModel)DataContext).ColorProfiles.Add(m);

                    });

                    // At 32 profiles the button is hidden, the same limit btnCreate_Click checks.
                    // If App.ColorProfiles is null, the comparison is false and the button stays
                    // visible.
                    btnCreate.Visibility = (App.ColorProfiles?.Count == 32 ? Visibility.Hidden : Visibility.Visible);
                    if (App.SelectedColorProfile != null && rlbColorProfiles.SelectedItems.Count == 0 && ((ColorProfilesViewModel)DataContext).ColorProfiles.Count > 0)
                    {

                        // Relies on list position matching Index-1, so Index 1 is taken from
                        // position 0.
                        rlbColorProfiles.SelectedItems.Add(((ColorProfilesViewModel)DataContext).ColorProfiles[App.SelectedColorProfile.Index-1]);
                    }


                }
            });



        }





        public DockState Position => DockState.DockedLeft;

        private void ColorProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events that only remove items, and skips selections made while a profile is
            // being added.
            if (e.AddedItems.Count > 0 && !App.IsAddingProfile)
            {
                if (!App.SoundFontIsChanging)
                {
                    ColorProfile? colorProfile = (ColorProfile)e.AddedItems[0];


                    int index = colorProfile.Index-1;

                    _CFX.Commands.SelectColor(index);
                    App.SelectedColorProfile = colorProfile;
                }

            }
        }





        private void SoundFontChanged(object? sender, EventArgs e)
        {
            // Clearing first leaves the App's current profile as the only selected item.
            rlbColorProfiles.SelectedItems.Clear();
            rlbColorProfiles.SelectedItems.Add(App.SelectedColorProfile);
        }

        private void ColorProfile_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _shellViewModel.Navigate("ColorsEditView");
        }

        private void RadPane_Activated(object sender, EventArgs e)
        {

        }

        private async void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (!_CFX.IsConnected)
            {
                return;
            }

            if (App.ColorProfiles == null)
            {
                MessageBox.Show("Please read CFX data before adding new color profiles", "No color profile created");
                return;
            }
            


            if (MessageBox.Show($"This will add a new, green color profile. After clicking OK, please wait until the CFX has saved color configuration.", "Please confirm", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {

                App.IsAddingProfile = true;
                // With 5 profiles, this raises the maximum to 6, selects 0-based color 5, and
                // applies defaults to 1-based profile 6.
                int currentNoColorProfiles = App.ColorProfiles.Count;

                if (currentNoColorProfiles < 32)
                {
                    _CFX.Commands.MaxColorProfiles(currentNoColorProfiles + 1);
                    _CFX.Commands.SelectColor(currentNoColorProfiles);

                    _CFX.ApplyNewColorProfileDefaults(currentNoColorProfiles + 1);
                    // Takes the last entry of SdService.ColorProfiles as the new profile.
                    App.SelectedColorProfile = _CFX.SdService.ColorProfiles[(_CFX.SdService.ColorProfiles.Count - 1)];

                    rlbColorProfiles.SelectedItems.Clear();
                    rlbColorProfiles.SelectedItems.Add(App.SelectedColorProfile);

                    // IsAddingProfile stays set across the await, so selection events before
                    // SaveColors are ignored.
                    await Task.Delay(500);
                    _CFX.Commands.SaveColors();
                }
                // Cleared even when the limit blocked the add.
                App.IsAddingProfile = false;
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The first click stores the injected view in App, and later clicks reuse that same
            // instance.
            if (App.RestoreBackupView == null)
            {
                App.RestoreBackupView = _restoreBackupView;
            }


            App.RestoreBackupView.Owner = Application.Current.MainWindow;
            App.RestoreBackupView.TypeRestore = RestoreBackupView.RestoreType.Colors;
            // ShowDialog blocks until the restore window closes.
            App.RestoreBackupView.ShowDialog();
        }
    }
}
