/*
 * Shows which sound fonts are linked to the currently selected blade profile and color profile.
 * GetLinkedSoundFonts filters App.SoundFonts against App.SelectedBladeProfile and
 * App.SelectedColorProfile, and binds each result next to the selected profile itself. It runs
 * when the pane loads and whenever the app raises a sound font, blade profile or color profile
 * change. When a selected profile is null, its section keeps whatever it showed before.
 */
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for WhatsLinkedView.xaml
    /// </summary>
    public partial class WhatsLinkedView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {
        private AzureADB2CIdentityService _azureADB2CIdentityService;
        private SdService _sdService;
        private WhatsLinkedViewModel _whatsLinkedViewmodel;
        private ConfigsService _configsService;
        private Brush _defaultBrush;
        private FocusApi _CFX;

        public WhatsLinkedView(SdService sdService,
            WhatsLinkedViewModel whatsLinkedViewModel,
            FocusApi CFX, 
            ConfigsService configsService,
            AzureADB2CIdentityService azureADB2CIdentityService)
        {
            _azureADB2CIdentityService = azureADB2CIdentityService;
            _sdService = sdService;
            _whatsLinkedViewmodel = whatsLinkedViewModel;
            _configsService = configsService;
            _CFX = CFX;
            _whatsLinkedViewmodel.SimpleIdentity = App.SimpleIdentity;
            DataContext = _whatsLinkedViewmodel;
            App.SoundFontChanged += SoundFontChanged;
            App.BladeProfileChanged += BladeProfileChanged;
            App.ColorProfileChanged += ColorProfileChanged;
            InitializeComponent();
        }

        private void ColorProfileChanged(object sender, EventArgs e)
        {
            GetLinkedSoundFonts();
        }

        private void BladeProfileChanged(object sender, EventArgs e)
        {
            GetLinkedSoundFonts();
        }

        private void SoundFontChanged(object sender, EventArgs e)
        {
            GetLinkedSoundFonts();
        }

        public DockState Position => DockState.DockedLeft;

        private bool IsDecimal(string value)
        {
            return Double.TryParse(value, out Double j);
        }

        private static bool IsInt(string value)
        {
            return int.TryParse(value, out int j);
        }


        private async void RadDocumentPane_Loaded(object sender, RoutedEventArgs e)
        {
            GetLinkedSoundFonts();
        }

        private void GetLinkedSoundFonts()
        {
            if (App.SelectedBladeProfile != null)
            {

                // The selected profile is wrapped in a one-item list so it can be bound as an
                // ItemsSource.
                rlbSelectedBladeProfile.ItemsSource = new List<BladeProfile>() { App.SelectedBladeProfile };
                // A font matches when its StartBlade equals the profile Index, when StartBlade is
                // -1 and PrefsBlade equals that Index instead, or when its linked BladeProfile has
                // that Index.
                rlbFontsLinkedToBladeProfile.ItemsSource = App.SoundFonts.Where(m => m.StartBlade == App.SelectedBladeProfile.Index || (m.StartBlade == -1 && m.PrefsBlade == App.SelectedBladeProfile.Index) || m.BladeProfile?.Index == App.SelectedBladeProfile.Index);
            }
            if (App.SelectedColorProfile != null) { 
            rlbSelectedColorProfile.ItemsSource = new List<ColorProfile>() { App.SelectedColorProfile };
                // StartColor and PrefsColor are compared with Index - 1, while the linked
                // ColorProfile is compared with Index itself. For a selected profile with Index 3,
                // a font matches with StartColor 2, with StartColor -1 and PrefsColor 2, or with
                // ColorProfile.Index 3.
                rlbFontsLinkedToColorProfile.ItemsSource = App.SoundFonts.Where(m => m.StartColor == App.SelectedColorProfile.Index-1 || (m.StartColor == -1 && m.PrefsColor == App.SelectedColorProfile.Index-1) || m.ColorProfile?.Index == App.SelectedColorProfile.Index);
            }
        }

        private void RadDocumentPane_Activated(object sender, EventArgs e)
        {
        }
    }
}
