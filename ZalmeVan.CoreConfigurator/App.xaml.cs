using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Prism.Regions;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.CoreConfigurator.Views;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;

namespace ZalmeVan.CoreConfigurator
{
    /// <summary>
    /// The application. Its static members hold what the board gave on the last read and what the
    /// user has selected; each selection raises its Changed event when set.
    /// </summary>
    public partial class App : Application
    {
        private static SoundFont _selectedSoundFont;
        private static BladeProfile _selectedBladeProfile;
        private static ColorProfile _selectedColorProfile;
        private static GraFxConfig _selectedGraFxConfig;
        private static CrystalConfig _selectedConfig;
        private static bool _isSignedIn;
        private IHost _host;

        public static FocusApi CFX { get; set; }
        public static string[] Scopes => AzureADB2CIdentityService.Scopes;
        public static string CfxId { get; set; }
        public static string CfxVersion { get; set; }
        public static General MainConfig { get; set; }
        public static CrystalConfig RootConfig { get; set; }

        /// <summary>
        /// Filled in discovery order, so an index of the board is a position in the list.
        /// </summary>
        public static List<SoundFont> SoundFonts { get; } = new List<SoundFont>();
        public static List<BladeProfile> BladeProfiles { get; set; }
        public static List<ColorProfile> ColorProfiles { get; set; }
        public static List<GraFxConfig> GraFxConfigs { get; set; }

        public static CrystalConfig SelectedConfigReference { get; set; }
        public static CrystalConfig ImportingConfig { get; set; }
        public static SimpleIdentity SimpleIdentity { get; set; }
        public static UpdateFirmware UpdateFirmware { get; set; }
        public static RestoreBackupView RestoreBackupView { get; set; }

        public static bool AppIsImporting { get; set; }
        public static bool IsAddingProfile { get; set; }
        public static bool SoundFontIsChanging { get; set; }
        public static bool ReloadingBladeProfiles { get; set; }

        public static event EventHandler ConfigInfoReceived;
        public static event EventHandler CfxSaberDataRead;
        public static event EventHandler CfxPrefsSaved;
        public static event EventHandler SoundFontChanged;
        public static event EventHandler BladeProfileChanged;
        public static event EventHandler ColorProfileChanged;
        public static event EventHandler SelectedConfigChanged;
        public static event EventHandler GraFxConfigChanged;
        public static event EventHandler LoggedInStatusChanged;

        /// <summary>
        /// Selecting a font first selects its blade and color profile, because the panes that
        /// handle SoundFontChanged select those again.
        /// </summary>
        public static SoundFont SelectedSoundFont
        {
            get { return _selectedSoundFont; }
            set
            {
                _selectedSoundFont = value;
                if (value != null)
                {
                    SelectedBladeProfile = value.BladeProfile;
                    SelectedColorProfile = value.ColorProfile;
                }
                SoundFontChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static BladeProfile SelectedBladeProfile
        {
            get { return _selectedBladeProfile; }
            set { _selectedBladeProfile = value; BladeProfileChanged?.Invoke(null, EventArgs.Empty); }
        }

        public static ColorProfile SelectedColorProfile
        {
            get { return _selectedColorProfile; }
            set { _selectedColorProfile = value; ColorProfileChanged?.Invoke(null, EventArgs.Empty); }
        }

        public static GraFxConfig SelectedGraFxConfig
        {
            get { return _selectedGraFxConfig; }
            set { _selectedGraFxConfig = value; GraFxConfigChanged?.Invoke(null, EventArgs.Empty); }
        }

        public static CrystalConfig SelectedConfig
        {
            get { return _selectedConfig; }
            set { _selectedConfig = value; SelectedConfigChanged?.Invoke(null, EventArgs.Empty); }
        }

        public static bool isSignedIn
        {
            get { return _isSignedIn; }
            set { _isSignedIn = value; LoggedInStatusChanged?.Invoke(null, EventArgs.Empty); }
        }

        /// <summary>
        /// Builds the container with one instance of each service, view model, dialog and pane (they subscribe
        /// to App's static events), joins FocusNet's events to App, opens the region "BrowseRegion" on the shell's
        /// docking and shows the shell. A navigation name is the type name of a pane.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var types = typeof(App).Assembly.GetTypes();
            var panes = types.Where(t => t.IsClass && typeof(IPaneModel).IsAssignableFrom(t)).ToList();
            var singletons = panes.Concat(types.Where(t => t.IsSubclassOf(typeof(ViewModelBase))))
                .Concat(new[] { typeof(ShellView), typeof(UpdateFirmware), typeof(RestoreBackupView) });
            _host = Host.CreateDefaultBuilder().ConfigureServices(services =>
            {
                services.AddSingleton<ResponseParser>();
                services.AddSingleton(sp => new Connection(null));
                services.AddSingleton<Commands>();
                services.AddSingleton<SdService>();
                services.AddSingleton<FocusApi>();
                services.AddSingleton<ConfigsService>();
                services.AddSingleton<FirmwareVersionsService>();
                services.AddSingleton<SimpleIdentityService>();
                services.AddSingleton<AzureADB2CIdentityService>();
                services.AddSingleton(sp => new RegionManager(name => sp.GetRequiredService(panes.Single(t => t.Name == name))));
                services.AddSingleton<IRegionManager>(sp => sp.GetRequiredService<RegionManager>());
                foreach (var type in singletons)
                    services.AddSingleton(type);
            }).Build();

            CFX = _host.Services.GetRequiredService<FocusApi>();
            CFX.SdService.FontDiscovered += (sender, args) => SoundFonts.Add(args.Data);
            CFX.SdService.BladeProfileDiscovered += (sender, args) => (BladeProfiles ??= new List<BladeProfile>()).Add(args.BladeProfile);
            CFX.SdService.ColorProfileDiscovered += (sender, args) => (ColorProfiles ??= new List<ColorProfile>()).Add(args.Data);
            CFX.SdService.RootConfigDiscovered += (sender, args) => RootConfig = args.Configuration;
            CFX.SdService.GraFxDiscovered += (sender, args) => (GraFxConfigs ??= new List<GraFxConfig>()).Add(args.config);
            // Raised on the serial port's thread; the subscribers marshal to the UI themselves.
            CFX.Commands.CFXConfigReceived += (sender, args) =>
            {
                CfxVersion = args.Data.Version;
                ConfigInfoReceived?.Invoke(null, EventArgs.Empty);
            };
            CFX.Commands.CfxPrefsSaved += (sender, args) => InvokePrefsSaved();
            CFX.SaberDataRead += (sender, args) => CfxSaberDataRead?.Invoke(null, EventArgs.Empty);

            var shell = _host.Services.GetRequiredService<ShellView>();
            _host.Services.GetRequiredService<RegionManager>().RegisterRegion("BrowseRegion", new DockingRegion(shell));
            MainWindow = shell;
            shell.Show();
        }

        public static void InvokePrefsSaved() => CfxPrefsSaved?.Invoke(null, EventArgs.Empty);

        public static void InvokeBladeprofileChanged() => BladeProfileChanged?.Invoke(null, EventArgs.Empty);

        /// <summary>
        /// Empties what the last read gave, so that the next read fills it again without doubles.
        /// The board's ID, version and main config are kept; the selections, which point into the
        /// old lists, are dropped without raising their events.
        /// </summary>
        public static void ResetImportedData()
        {
            SoundFonts.Clear();
            BladeProfiles?.Clear();
            ColorProfiles?.Clear();
            GraFxConfigs?.Clear();
            RootConfig = null;
            _selectedSoundFont = null;
            _selectedBladeProfile = null;
            _selectedColorProfile = null;
            _selectedGraFxConfig = null;
        }

        /// <summary>
        /// Links the selected font again to the blade and color profile its start_blade and
        /// start_color name (as the SD card read does: -1 or a number outside the list keeps the
        /// current one), then selects the font again so that the profiles follow.
        /// </summary>
        public static void UpdateFontColorAndBladeToCurrentSelection()
        {
            var font = SelectedSoundFont;
            if (font.StartBlade > -1 && font.StartBlade < BladeProfiles.Count)
                font.BladeProfile = BladeProfiles[font.StartBlade];
            if (font.StartColor > -1 && font.StartColor < ColorProfiles.Count)
                font.ColorProfile = ColorProfiles[font.StartColor];
            SelectedSoundFont = font;
        }
    }
}
