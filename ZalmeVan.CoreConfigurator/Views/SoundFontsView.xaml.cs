/*
 * Code-behind for the docked sound font list. It mirrors App.SoundFonts into the view model sorted
 * by Index, refreshes after saber data is read, and turns a selection into a SelectFont command
 * plus a cloned config in App.SelectedConfig. It shares flags with BladeProfilesView through App:
 * SoundFontIsChanging is set during a font switch, and IsAddingProfile suppresses selection
 * handling. When the blade profile changes, the selected profile is written onto the selected font
 * unless an import is running.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalmeVan.CoreConfigurator.ViewModels;
using Telerik.Windows.Controls.Docking;
using ZalmeVan.FocusNet;
using ZalmeVan.CoreConfigurator.Services;
using System.Linq;
using ZalmeVan.FocusNet.Models;
using Telerik.Windows.Controls;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for SoundFontsView.xaml
    /// </summary>
    public partial class SoundFontsView : IPaneModel
    {
        private FocusApi _CFX;
        private ShellViewModel _shellViewModel;

        /// <summary>
        /// Handed to App.RestoreBackupView when no shared dialog exists yet.
        /// </summary>
        public RestoreBackupView _restoreBackupView { get; private set; }

        public SoundFontsView(FocusApi CFX, SoundFontsViewModel soundFontsViewModel, ShellViewModel shellViewModel, RestoreBackupView restoreBackupView)
        {
            InitializeComponent();
            DataContext = soundFontsViewModel;
            _restoreBackupView = restoreBackupView;
            _CFX = CFX;
            SetSoundFonts();
            App.CfxSaberDataRead += SaberDataRead;
            
            App.ColorProfileChanged += ColorProfileChanged;

            App.BladeProfileChanged += BladeProfileChanged;
            _shellViewModel = shellViewModel;
        }



        /// <summary>
        /// The font is found by using SelectedSoundFont.Index as a list position. This matches only
        /// when font indexes run 0, 1, 2 and so on without gaps: indexes 0 to 4 put font 3 at
        /// position 3. The Count check skips indexes past the end of the list.
        /// </summary>
        private void BladeProfileChanged(object? sender, EventArgs e)
        {
            if (!App.AppIsImporting)
            {
                if (App.SelectedBladeProfile != null && ((SoundFontsViewModel)DataContext).SoundFonts != null && App.SelectedSoundFont != null && ((SoundFontsViewModel)DataContext).SoundFonts.Count > App.SelectedSoundFont.Index)
                {
                    ((SoundFontsViewModel)DataContext).SoundFonts[App.SelectedSoundFont.Index].BladeProfile = App.SelectedBladeProfile;
                }
            }
        }

        private void ColorProfileChanged(object? sender, EventArgs e)
        {

        }



        private void SaberDataRead(object? sender, EventArgs e)
        {
            SetSoundFonts();
        }

        private void SetSoundFonts()
        {
            // Runs on the view's dispatcher so that saber data events from another thread can
            // update the list. When App.SoundFonts is null, the list stays empty.
            Dispatcher.Invoke(() =>
            {
                if ((SoundFontsViewModel)DataContext != null)
                {
                    ((SoundFontsViewModel)DataContext).SoundFonts.Clear();
                    App.SoundFonts?.OrderBy(m => m.Index).ToList().ForEach(m =>
                    {
                        ((SoundFontsViewModel)DataContext).SoundFonts.Add(m);

                    });
                    if (App.SelectedSoundFont != null)
                    {
                        rlbFonts.SelectedItems.Clear();
                        rlbFonts.SelectedItems.Add(App.SelectedSoundFont);


                    }
                }
            });



        }

        public DockState Position => DockState.DockedLeft;

        private void SoundFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && !App.IsAddingProfile)
            {
                // While this flag is set, BladeProfilesView ignores selection changes, so a font
                // switch does not also send SelectBlade.
                App.SoundFontIsChanging = true;
                SoundFont? soundFont = (SoundFont)e.AddedItems[0];

                int index = soundFont.Index;



                _CFX.Commands.SelectFont(index);
                App.SelectedSoundFont = soundFont;

                


                // Here we clone the SoundFont object to avoid changing the configuration from there.
                try
                {
                    FocusNet.Models.CrystalConfig clone = CloneService.DeepClone(soundFont.CrystalConfig);
                    clone.IsClone = true;
                    App.SelectedConfig = clone;
                    // The original config is kept alongside the clone, which is marked with
                    // IsClone, so edits go to the copy while the font's own config stays
                    // reachable.
                    App.SelectedConfigReference = soundFont.CrystalConfig;

                    App.SoundFontIsChanging = false;
                }
                catch (Exception)
                {
                    // A font without a config that can be cloned still ends the font switch.
                    App.SoundFontIsChanging = false;
                    System.Windows.MessageBox.Show("Could not load configuration parameters", "Please read CFX data");
                };

                ;
            }
        }

        private void SoundFont_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // With nothing selected, the cast gives null, reading CrystalConfig throws, and
                // the message below is shown. Unlike a selection change, the editor here receives
                // the font's own config, not a clone.
                App.SelectedConfig = ((SoundFont)rlbFonts.SelectedItem).CrystalConfig;
                _shellViewModel.Navigate("ConfigEditView");
            }
            catch (Exception)
            {

                System.Windows.MessageBox.Show("Could not load configuration parameters", "Please read CFX data");
            }




        }





        private void RadPane_Activated(object sender, EventArgs e)
        {

        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (App.RestoreBackupView == null)
            {
                App.RestoreBackupView = _restoreBackupView;
            }


            App.RestoreBackupView.Owner = Application.Current.MainWindow;
            // Same shared dialog as in BladeProfilesView, opened with the Font restore type.
            App.RestoreBackupView.TypeRestore = RestoreBackupView.RestoreType.Font;
            App.RestoreBackupView.ShowDialog();
        }

        private void btnReorder_Click(object sender, RoutedEventArgs e)
        {
            _shellViewModel.Navigate("FontReorderView");
        }
    }
}
