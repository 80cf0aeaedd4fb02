/*
 * Shows the device's sound fonts in a reorderable list and writes a new order back. SetSoundFonts
 * rebuilds the view model's collection from App.SoundFonts sorted by Index and reselects
 * App.SelectedSoundFont. It runs when saber data is read, when the pane is deactivated and on
 * Reset, so in each case any reordering that was not applied is discarded. Apply sends the font
 * names in the list's current order to the SD service; on success it clears the app's font list,
 * rereads the fonts from the device and rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for FontReorderView.xaml
    /// </summary>
    public partial class FontReorderView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {
        private FocusApi _CFX;


        public FontReorderView(FocusApi CFX, SoundFontsViewModel soundFontsViewModel)
        {
            InitializeComponent();
            _CFX = CFX;
            DataContext = soundFontsViewModel;
            App.CfxSaberDataRead += SaberDataRead;
            Deactivated += DeactivatedHandler;
        }

        private void DeactivatedHandler(object sender, EventArgs e)
        {
            SetSoundFonts();
        }

        private void SaberDataRead(object sender, EventArgs e)
        {
            SetSoundFonts();
        }

        public DockState Position => DockState.DockedLeft;

        private void SetSoundFonts()
        {
            // Dispatcher.Invoke runs the rebuild on the pane's UI thread, whichever thread raised
            // the event that triggered it.
            Dispatcher.Invoke(() =>
            {
                if (DataContext as SoundFontsViewModel != null) { 
                    (DataContext as SoundFontsViewModel).SoundFonts.Clear();
                    // If App.SoundFonts is null, the collection stays empty after the Clear.
                    App.SoundFonts?.OrderBy(m => m.Index).ToList().ForEach(m =>
                    {
                        (DataContext as SoundFontsViewModel).SoundFonts.Add(m);
                    });
                    if(App.SelectedSoundFont != null)
                    {
                        rlbFonts.SelectedItems.Clear();
                        rlbFonts.SelectedItems.Add(App.SelectedSoundFont);
                    }
                }
            });
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            SetSoundFonts();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            List<string> fontOrder = new List<string>();
            // Items are read in display order, so position i in the list becomes position i in the
            // order sent to the device.
            for (int i = 0; i < rlbFonts.Items.Count; i++)
            {
                fontOrder.Add((rlbFonts.Items[i] as SoundFont).Name);
            }
            if (App.CFX.SdService.ReorderFonts(fontOrder)) {
                App.SoundFonts.Clear();
                _CFX.JustReadFonts();
                SetSoundFonts();
                MessageBoxService.MassStorageImportCompleted();
            }
        }
    }
}
