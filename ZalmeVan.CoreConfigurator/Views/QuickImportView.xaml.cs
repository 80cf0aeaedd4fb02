/*
 * Lets the user import a configuration as `name=value` lines, check each line against the
 * properties in the config files read through `SdService`, send the lines to the connected device
 * through `FocusApi`, and share them through an online library. `ValidatePars` fills the view
 * model's `ImportParameters` list, which the grid shows, and sets `typeConfig` from the first line
 * it parses. `FieldsAreValid` and `btnSaveOnline_Click` depend on `typeConfig`, and
 * `txtParameters_TextChanged` clears it after any edit, so saving online needs a new validation
 * after the text changes. The blade and color library lists fill from `ConfigsService` with a
 * fresh access token on each call. Which list holds a selection decides whether a save updates a
 * shared profile or creates a new one.
 */
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;
using Telerik.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static ZalmeVan.CoreConfigurator.ViewModels.QuickImportViewModel;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for QuickImportView.xaml
    /// </summary>
    public partial class QuickImportView : RadDocumentPane, IPaneModel
    {

        /// <summary>
        /// Supplies the access token, requested for `App.Scopes`, that is passed to every
        /// `ConfigsService` call in this view.
        /// </summary>
        AzureADB2CIdentityService _azureADB2CIdentityService;
     
        /// <summary>
        /// Reads the config files that define the known properties, and stores blade and color
        /// profiles after an import.
        /// </summary>
        private SdService _sdService;
        /// <summary>
        /// Also the `DataContext`, so the grid and the two library lists bind to its collections.
        /// </summary>
        private QuickImportViewModel _quickImportViewModel;
        private ConfigsService _configsService;
        /// <summary>
        /// Sends the raw command lines and the save commands to the connected device.
        /// </summary>
        FocusApi _CFX;

        /// <summary>
        /// Captured once after `InitializeComponent`, so that `FieldsAreValid` can give a field
        /// back its normal border after marking it red.
        /// </summary>
        private Brush _defaultBrush;

        /// <summary>
        /// The `ConfigType` of the first parsed line, such as "Blade profile", "Color config" or
        /// "Unknown". An empty string means nothing has been parsed since the last edit, and
        /// `FieldsAreValid` then refuses to save.
        /// </summary>
        private string typeConfig = "";


        /// <summary>
        /// The view model is given the current identity and set as `DataContext` before
        /// `InitializeComponent`, so the bindings in the XAML find it when they are first
        /// evaluated.
        /// </summary>
        public QuickImportView(SdService sdService,QuickImportViewModel quickImportViewModel, FocusApi CFX, ConfigsService configsService, AzureADB2CIdentityService azureADB2CIdentityService)
        {
            _azureADB2CIdentityService = azureADB2CIdentityService;
            _sdService = sdService;
            _quickImportViewModel = quickImportViewModel;

            _configsService = configsService;
            _CFX = CFX;

            _quickImportViewModel.SimpleIdentity = App.SimpleIdentity;

           
            this.DataContext = _quickImportViewModel;

            // Keeps the online-save button enabled only while the user is signed in.
            App.LoggedInStatusChanged += loggedInStatusChanged;

            InitializeComponent();

            // Must come after `InitializeComponent`, because `txtProfileName` exists only once the
            // XAML has been loaded.
            _defaultBrush = txtProfileName.BorderBrush;
          
        }

        /// <summary>
        /// Runs for every change in the sign-in state and copies `App.isSignedIn` to the button's
        /// enabled state.
        /// </summary>
        private void loggedInStatusChanged(object sender, EventArgs e)
        {
            btnSaveOnline.IsEnabled = App.isSignedIn;
        }

        /// <summary>
        /// Tells the docking host, through `IPaneModel`, to dock this pane on the left.
        /// </summary>
        public Telerik.Windows.Controls.Docking.DockState Position => Telerik.Windows.Controls.Docking.DockState.DockedLeft;

        private void btnValidate_Click(object sender, RoutedEventArgs e)
        {
            ValidatePars();
        }

        /// <summary>
        /// Rebuilds `ImportParameters` from the text box. It reads the five config files, tags
        /// every known property with a friendly type name, and matches each `name=value` line to a
        /// property by exact, case-sensitive name. A line whose name is not found becomes a new
        /// property of type "Unknown". The blade-only "optimized for color" controls are shown only
        /// when the first parsed line belongs to the blade profile config. A null config from
        /// `ReadFromFile` makes the matching `AddRange` throw, and control then lands in the outer
        /// catch and its message box.
        /// </summary>
        private void ValidatePars()
        {
            try
            {
                // The list is cleared before the newline is appended below. The `TextChanged`
                // handler that the append raises therefore finds an empty list and leaves
                // `typeConfig` alone.
                _quickImportViewModel.ImportParameters.Clear();

                if (!txtParameters.Text.EndsWith(Environment.NewLine))
                {
                    txtParameters.Text += Environment.NewLine;
                }
                // Each call reads its file again and overwrites `ConfigType` on every property
                // with the friendly name, which becomes the type shown in the grid.
                CrystalConfig bladeProfileConfig = ReadFromFile("Blade", "Blade profile");
                CrystalConfig fontConfig = ReadFromFile("Font", "Font config");
                CrystalConfig mainConfig = ReadFromFile("Main", "Main config");
                CrystalConfig specialConfig = ReadFromFile("Special", "Special config");
                CrystalConfig colorConfig = ReadFromFile("Color", "Color config");


                // One flat list over all five configs. A name defined in more than one config
                // matches the config added first, in the order blade, font, main, special, color.
                List<CrystalConfig.CfxProperty> propertiesAllCfx = new List<CrystalConfig.CfxProperty>();
                propertiesAllCfx.AddRange(bladeProfileConfig.CfxProperties);
                propertiesAllCfx.AddRange(fontConfig.CfxProperties);
                propertiesAllCfx.AddRange(mainConfig.CfxProperties);
                propertiesAllCfx.AddRange(specialConfig.CfxProperties);
                propertiesAllCfx.AddRange(colorConfig.CfxProperties);



                // With `RemoveEmptyEntries`, blank lines and the appended trailing newline produce
                // no entries.
                string[] configLines = txtParameters.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                // Reset so that the first line parsed in this pass decides the type, not a line
                // from an earlier pass.
                typeConfig = "";
                for (int i = 0; i < configLines.Length; i++)
                {
                    try
                    {
                        // Only lines with exactly one '=' are used. For example, "a=b=c" splits
                        // into three parts and "abc" into one, so both are skipped without being
                        // reported.
                        string[] lNameValue = configLines[i].Split('=');

                        if (lNameValue.Length == 2)
                        {
                            // For a known name this returns the same instance from
                            // `propertiesAllCfx`. If a name appears on two lines, the shared
                            // instance is added twice and both rows show the value from the later
                            // line.
                            var property = propertiesAllCfx.Where(m => m.Name == lNameValue[0]).FirstOrDefault();

                            // Unknown names get their own new object, so they are still listed and
                            // can be shown in red by `gvParameters_RowLoaded`.
                            if (property == null)
                            {
                                property = new CrystalConfig.CfxProperty()
                                {
                                    Name = lNameValue[0],
                                    ConfigType = "Unknown"
                                };
                            }

                            // The value is kept as text; `gvParameters_RowLoaded` checks it
                            // against the property's type when the row is drawn.
                            property.Value = lNameValue[1];

                            // The type comes from the first valid line only. For example, a colour
                            // line followed by blade lines gives "Color config", and an unknown
                            // first name gives "Unknown".
                            if (typeConfig == "") //Set it the first time something is being parsed
                            {
                                typeConfig = property.ConfigType;
                            }


                            _quickImportViewModel.ImportParameters.Add(property);
                        }
                    }
                    catch (Exception)
                    {
                        // Nothing for now 
                    }




                }
                // These controls only make sense for blade profiles. For any other type they are
                // hidden and their text is cleared, so a later save does not carry an old
                // optimized color profile.
                if (typeConfig == "Blade profile")
                {
                    lblOptimizedForColor.Visibility = Visibility.Visible;
                    txtProfileOptimizedForColor.Visibility = Visibility.Visible;
                    btnUseSelectedColorProfile.Visibility = Visibility.Visible;
                }
                else
                {
                    lblOptimizedForColor.Visibility = Visibility.Hidden;
                    txtProfileOptimizedForColor.Visibility = Visibility.Hidden;
                    txtProfileOptimizedForColor.Text = "";
                    btnUseSelectedColorProfile.Visibility = Visibility.Hidden;
                }




                // Setting the source to null first makes the grid rebind and raise `RowLoaded`
                // again, so the coloring is redone for the new list.
                gvParameters.ItemsSource = null;
                gvParameters.ItemsSource = _quickImportViewModel.ImportParameters;

            }
            catch (Exception)
            {
                MessageBox.Show("Could not validate parameters. Most likely due to a config error. Please check the parameters", "Could not validate");
            }

        }

        /// <summary>
        /// Returns the `ConfigType` of the first property with exactly this name, or "Unknown" when
        /// none matches. This is the same rule `ValidatePars` uses.
        /// </summary>
        private string GetConfigLevel(string parameterName, List<CrystalConfig.CfxProperty> cfxParameters)
        {

            var parameter = cfxParameters.Where(m => m.Name == parameterName).FirstOrDefault();
            if (parameter == null)
            {
                return "Unknown";
            }
            else
            {
                return parameter.ConfigType;
            }

        }

        /// <summary>
        /// Reads a config through `SdService`, stamps `friendlyName` on each of its properties as
        /// `ConfigType`, and returns it. If the read returns null, it shows an error box and
        /// returns null, which the caller has to handle.
        /// </summary>
        private CrystalConfig ReadFromFile(string configName, string friendlyName)
        {
            var config = _sdService.TryReadConfigConfig(configName);
            if (config != null)
            {
                // The friendly name overwrites whatever type the loader set, so later comparisons
                // such as `typeConfig == "Blade profile"` depend on these exact strings.
                config.CfxProperties.ForEach(m =>
                {
                    m.ConfigType = friendlyName;
                });
                return config;
            }
            else
            {
                MessageBox.Show("Could not read config files! Did you extract all the files from the original ZIP-file?", "Could not find config files", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

        }



        /// <summary>
        /// Colors one grid row as it loads. Cell 0 (the name) turns red for a property of type
        /// "Unknown". Cell 1 (the value) turns red when the value does not fit the property's
        /// `Type`. A `Type` not listed in the switch, including "string", leaves the value valid.
        /// </summary>
        private void gvParameters_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
            if (e.DataElement != null)
            {
                if (((CrystalConfig.CfxProperty)e.DataElement).ConfigType == "Unknown")
                {
                    e.Row.Cells[0].Background = new SolidColorBrush(Color.FromArgb(255, 230, 10, 10));
                }
                // Starts as valid, and each case below can only clear it.
                bool valid = true;

                var cfProperty = ((CrystalConfig.CfxProperty)e.DataElement);

                switch (cfProperty.Type)
                {
                    // Must parse as an `int` with `int.TryParse` in the current culture. For
                    // example, "12" passes and "1.5" fails.
                    case "int":
                        {
                            valid = IsInt(cfProperty.Value);
                            break;
                        }
                    // Any number `double.TryParse` accepts passes; no range check is applied.
                    case "decimal":
                        {
                            double dValue;
                            valid = double.TryParse(cfProperty.Value, out dValue);
                            break;
                        }
                    // Must be the whole number 0 or 1. For example, "2" parses but fails the range
                    // check, and "true" fails the parse.
                    case "bool":
                        {
                            valid = IsInt(cfProperty.Value);
                            if (valid)
                            {
                                // This runs only after `IsInt` succeeded, so `int.Parse` cannot
                                // throw here.
                                if (!((int.Parse(cfProperty.Value) >= 0) && (int.Parse(cfProperty.Value) <= 1)))
                                {
                                    valid = false;
                                }
                            }


                            break;
                        }
                    // Allows 0 to 3. A value that fails to parse leaves `iValue` at 0, which
                    // passes the range check, but `valid` is already false from the `TryParse`.
                    case "tribool":
                        {

                            int iValue;
                            valid = int.TryParse(cfProperty.Value, out iValue);
                            if (!((iValue >= 0) && (iValue <= 3)))
                            {
                                valid = false;
                            }

                            break;
                        }

                    // Two comma-separated whole numbers, each within the property's `MinValue` and
                    // `MaxValue`. For example, with a range of 0 to 255, "10,200" passes and
                    // "10,300" fails because 300 > 255.
                    case "birange":
                        {

                            var pars = cfProperty.Value.Split(',');
                            if (pars.Length != 2)
                            {
                                valid = false;
                            }
                            else
                            {
                                //Check if all are numeric
                                if (!(IsInt(pars[0]) && IsInt(pars[1])))
                                {
                                    valid = false;
                                }
                                else
                                {
                                    // The parts are known to be integers here, so `double.Parse`
                                    // succeeds. It is used only to compare them with the double
                                    // range limits.
                                    if (double.Parse(pars[0]) < cfProperty.MinValue || double.Parse(pars[1]) < cfProperty.MinValue || double.Parse(pars[0]) > cfProperty.MaxValue || double.Parse(pars[1]) > cfProperty.MaxValue)
                                    {
                                        valid = false;
                                    }
                                }
                            }

                            break;
                        }
                    // Same rule as "birange" but with exactly three parts. "1,2" or "1,2,3,4" fail
                    // on the count before any number is checked.
                    case "trirange":
                        {

                            var pars = cfProperty.Value.Split(',');
                            if (pars.Length != 3)
                            {
                                valid = false;
                            }
                            else
                            {
                                //Check if all are numeric
                                if (!(IsInt(pars[0]) && IsInt(pars[1]) && IsInt(pars[2])))
                                {
                                    valid = false;
                                }
                                else
                                {
                                    if (double.Parse(pars[0]) < cfProperty.MinValue || double.Parse(pars[1]) < cfProperty.MinValue || double.Parse(pars[2]) < cfProperty.MinValue || double.Parse(pars[0]) > cfProperty.MaxValue || double.Parse(pars[1]) > cfProperty.MaxValue || double.Parse(pars[2]) > cfProperty.MaxValue)
                                    {
                                        valid = false;
                                    }
                                }
                            }

                            break;
                        }
                    // Two comma-separated decimals checked against `MinValue` and `MaxValue`.
                    // Because the value is split on commas first, each part has to be written with
                    // the decimal separator of the current culture, and a comma cannot be that
                    // separator here.
                    case "decimalbirange":
                        {

                            var pars = cfProperty.Value.Split(',');
                            if (pars.Length != 2)
                            {
                                valid = false;
                            }
                            else
                            {
                                //Check if all are numeric
                                if (!(IsDecimal(pars[0]) && IsDecimal(pars[1])))
                                {
                                    valid = false;
                                }
                                else
                                {
                                    if (double.Parse(pars[0]) < cfProperty.MinValue || double.Parse(pars[1]) < cfProperty.MinValue || double.Parse(pars[0]) > cfProperty.MaxValue || double.Parse(pars[1]) > cfProperty.MaxValue)
                                    {
                                        valid = false;
                                    }
                                }
                            }

                            break;
                        }


                    // Three whole numbers: the first is checked against the property range, and
                    // the second and third are angles that must lie between -90 and 90 inclusive.
                    // For example, with a range of 0 to 10, "3,-45,90" passes and "3,-45,100"
                    // fails on the second angle.
                    case "int_bianglerange":
                        {

                            var pars = cfProperty.Value.Split(',');
                            if (pars.Length != 3)
                            {
                                valid = false;
                            }
                            else
                            {
                                //Check if all are numeric
                                if (!(IsInt(pars[0]) && IsInt(pars[1]) && IsInt(pars[2])))
                                {
                                    valid = false;
                                }
                                else
                                {
                                    // The first part is checked against the property range. The
                                    // angles are checked only if it is within the range.
                                    int color = int.Parse(pars[0]);
                                    if (color < cfProperty.MinValue || color > cfProperty.MaxValue)
                                    {
                                        valid = false;
                                    }
                                    else
                                    {
                                        //Angle1
                                        var intangle = int.Parse(pars[1]);
                                        if (intangle < -90 || intangle > 90)
                                        {
                                            valid = false;
                                        }
                                        else
                                        {
                                            //Angle2
                                            intangle = int.Parse(pars[2]);
                                            if (intangle < -90 || intangle > 90)
                                            {
                                                valid = false;
                                            }
                                        }
                                    }

                                }
                            }

                            break;
                        }
                    // Free text; any value is accepted.
                    case "string":
                        {
                            break;
                        }
                }


                // Only the value cell is marked here. The name cell was handled above, so an
                // unknown name with a bad value shows both cells in red.
                if (!valid)
                {
                    e.Row.Cells[1].Background = new SolidColorBrush(Color.FromArgb(255, 230, 10, 10));
                }
            }
        }

        /// <summary>
        /// Parses with `double.TryParse` using the current culture's number format and discards the
        /// number.
        /// </summary>
        private bool IsDecimal(string value)
        {
            double dVal;
            return (double.TryParse(value, out dVal));
        }

        /// <summary>
        /// True only for text that `int.TryParse` accepts, so "3.0", an empty string and
        /// out-of-range numbers give false.
        /// </summary>
        private static bool IsInt(string value)
        {
            int iVal;
            return (int.TryParse(value, out iVal));
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ApplyParametersToSaber();

        }

        /// <summary>
        /// Sends the typed lines to the device as given, without using the validation results, then
        /// sends the profile name. If a blade profile is selected, the text is also stored as the
        /// next blade profile in the app's list. If `cbxApplyColorProfile` is checked, the
        /// optimized colour lines are sent and stored over the selected colour profile. It ends by
        /// raising the prefs-saved event and waiting half a second on the UI thread before clearing
        /// `SoundFontIsChanging`.
        /// </summary>
        private void ApplyParametersToSaber()
        {
            // Every non-empty line goes out, including unknown names and invalid values; only
            // blank lines are dropped.
            var commandLines = txtParameters.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var command in commandLines)
            {
                _CFX.Commands.SendCommand(command);
            }
            // The name is URL-encoded so that spaces or '=' in it do not break the `pname=`
            // command. For example, "My blade" is sent as "pname=My+blade".
            _CFX.Commands.SendCommand("pname=" + System.Web.HttpUtility.UrlEncode(txtProfileName.Text));



            // Stays true until after the 500 ms sleep at the end, so everything in between runs
            // while the flag is set.
            App.SoundFontIsChanging = true;

            if (txtParameters.Text.Length > 0)
            {
                if (App.SelectedBladeProfile != null)
                {
                    // The new profile goes into the slot after the selected one. For example, with
                    // the selected profile at Index 2, it is created at 3 and named "3-" followed
                    // by the profile name.
                    var createdBP = _sdService.AddCreateBladeProfile(txtParameters.Text, (App.SelectedBladeProfile.Index + 1), false);
                    createdBP.Name = string.Format("{0}-{1}", (App.SelectedBladeProfile.Index + 1), txtProfileName.Text);
                    App.SelectedBladeProfile = createdBP;
                    try
                    {
                        // Replaces the app's entry whose Index matches the new profile. If no
                        // entry matches, `FindIndex` returns -1, the indexer throws, and the
                        // message explains that only the device was updated.
                        App.BladeProfiles[App.BladeProfiles.FindIndex(m => m.Index == App.SelectedBladeProfile.Index)] = createdBP;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("The CFX is updated but we could not update Crystal FX data. Please save to CFX if you want to preserve the changes and Read the CFX data again.", "Could not update Crystal FX");
                    }
                }
            }

            // `IsChecked.Value` throws if the checkbox is in its indeterminate state, so this
            // relies on it holding true or false.
            if (cbxApplyColorProfile.IsChecked.Value)
            {
                CrystalConfig colorConfig = ReadFromFile("Color", "Color config");
                // Only the optimized colour text is used here, not the main parameter text.
                var lines = txtProfileOptimizedForColor.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    try
                    {
                        // The name is lowercased only for the lookup, because the color config
                        // names are compared exactly. The original line, in its original case, is
                        // what gets sent.
                        var tLine = line.ToLower();
                        var parName = tLine.Split('=')[0];
                        var x = colorConfig.CfxProperties.Where(m => m.Name == parName).FirstOrDefault();
                        if (x != null)
                        {
                            // Lines whose name is not a color property are dropped, so a pasted
                            // blade line cannot slip through in this step.
                            _CFX.Commands.SendCommand(line);
                        }
                    }
                    catch (Exception)
                    {
                        // Nothing for now
                    }
                }

                if (txtProfileOptimizedForColor.Text.Length > 0)
                {
                    if (App.SelectedColorProfile != null)
                    {
                        try
                        {
                            // The stored text gets a "[color=0]" header line in front of the
                            // optimized lines and overwrites the selected profile's slot.
                            App.SelectedColorProfile = _sdService.AddCreateColorProfile(App.SelectedColorProfile.Index, "[color=0]" + Environment.NewLine + txtProfileOptimizedForColor.Text, false);
                            // The app list is indexed at `Index - 1`, so colour profile Index
                            // values are taken to start at 1. For example, Index 1 is stored at
                            // position 0.
                            App.ColorProfiles[App.SelectedColorProfile.Index - 1] = App.SelectedColorProfile;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("The CFX is updated but we could not update Crystal FX data. Please save to CFX if you want to preserve the changes and Read the CFX data again.", "Could not update Crystal FX");
                        }
                    }
                }
            }

            // Raised once, after every command has been sent and both profiles have been stored.
            App.InvokePrefsSaved();


            // Blocks the UI thread for half a second before the flag is cleared, so the device has
            // time to pass the changes on before other code sees `SoundFontIsChanging` as false.
            System.Threading.Thread.Sleep(500); //Wait for CFX to forward
            App.SoundFontIsChanging = false;

        }

        /// <summary>
        /// Any edit to the raw text makes the parsed list out of date, so the list and `typeConfig`
        /// are cleared. The user must validate again before saving online.
        /// </summary>
        private void txtParameters_TextChanged(object sender, TextChangedEventArgs e)
        {
            // `Dispatcher.Invoke` runs the action on the UI thread and waits for it to finish
            // before returning.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_quickImportViewModel.ImportParameters.Count > 0)
                {
                    _quickImportViewModel.ImportParameters.Clear();
                    typeConfig = "";
                }
            }));
        }
        /// <summary>
        /// Only the Enter key starts a search, so typing does not send a request for every key
        /// press.
        /// </summary>
        private async void txtSearchBlade_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                await SearchOnlineBladeConfigs();
            }
        }

        private async void cbxShowOnlyOwnBlades_Checked(object sender, RoutedEventArgs e)
        {
            await SearchOnlineBladeConfigs();
        }

        /// <summary>
        /// Reloads the shared color configs that match the search text and the own-only filter, and
        /// optionally reselects an item by Id afterwards. The list is cleared before the request,
        /// so it stays empty if the server cannot be reached. An `HttpRequestException` is
        /// swallowed, while any other exception is not caught here.
        /// </summary>
        private async Task SearchOnlineColorConfigs(ShareableConfigViewModel toSelectAfterBinding = null)
        {
            try
            {
                // A null `IsChecked` keeps the default false, so `onlyOwn.Value` below cannot
                // throw.
                bool? onlyOwn = false;
                if (cbxShowOnlyOwnColors.IsChecked.HasValue)
                {
                    onlyOwn = cbxShowOnlyOwnColors.IsChecked;
                }
                _quickImportViewModel.shareableColorConfigs.Clear();
                // The token is requested again on every search. The last argument limits the
                // results to the type name that `ReadFromFile` gives the color config.
                var shareableConfigs = await _configsService.GetConfigs(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), onlyOwn.Value, txtSearchColor.Text, "Color config");
                if (shareableConfigs != null)
                {
                    _quickImportViewModel.shareableColorConfigs.AddRange(MapToViewModel(shareableConfigs));
                }
                // The caller passes in a view model built from a different object, so the match
                // has to be made by Id against the freshly loaded items.
                if (toSelectAfterBinding != null)
                {
                    rlbShareColorConfigs.SelectedItems.Clear();
                    var newViewModel = _quickImportViewModel.shareableColorConfigs.Where(m => m.Id == toSelectAfterBinding.Id).FirstOrDefault();
                    if (newViewModel != null)
                    {
                        rlbShareColorConfigs.SelectedItems.Add(newViewModel);
                    }

                }
                // Scrolling is switched on only when there is a selection. `ScrollIntoView` is
                // still called when the selection is null.
                if (rlbShareColorConfigs.SelectedItem != null)
                {
                    rlbShareColorConfigs.IsScrollIntoViewEnabled = true;
                }
                rlbShareColorConfigs.ScrollIntoView(rlbShareColorConfigs.SelectedItem);

            }
            catch (HttpRequestException)
            {

                //Possibly we're not connected to a server
            }

        }

        /// <summary>
        /// Same flow as `SearchOnlineColorConfigs`, but for blade profiles, with its own checkbox,
        /// search box and list. It is also called when the pane loads and after an update or
        /// delete.
        /// </summary>
        private async Task SearchOnlineBladeConfigs(ShareableConfigViewModel toSelectAfterBinding = null)
        {
            try
            {
                bool? onlyOwn = false;
                if (cbxShowOnlyOwnBlades.IsChecked.HasValue)
                {
                    onlyOwn = cbxShowOnlyOwnBlades.IsChecked;
                }
                _quickImportViewModel.shareableBladeConfigs.Clear();
                var shareableConfigs = await _configsService.GetConfigs(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), onlyOwn.Value, txtSearchBlade.Text, "Blade profile");
                if (shareableConfigs != null)
                {
                    // Blade results are shown in descending Id order. Color results are shown in
                    // the order the service returns them.
                    var tconfigs = shareableConfigs.OrderByDescending(m => m.Id).ToList();
                    _quickImportViewModel.shareableBladeConfigs.AddRange(MapToViewModel(tconfigs));

                }

                if (toSelectAfterBinding != null)
                {
                    rlbShareBladeConfigs.SelectedItems.Clear();
                    var newViewModel = _quickImportViewModel.shareableBladeConfigs.Where(m => m.Id == toSelectAfterBinding.Id).FirstOrDefault();
                    if (newViewModel != null)
                    {
                        rlbShareBladeConfigs.SelectedItems.Add(newViewModel);
                    }

                }



                if (rlbShareBladeConfigs.SelectedItem != null)
                {
                    rlbShareBladeConfigs.IsScrollIntoViewEnabled = true;
                }
                rlbShareBladeConfigs.ScrollIntoView(rlbShareBladeConfigs.SelectedItem);

            }
            catch (HttpRequestException)
            {

                //Possibly we're not connected to a server
            }

        }

        /// <summary>
        /// Converts each shared config with `CreateViewModel` and keeps the input order.
        /// </summary>
        private List<ShareableConfigViewModel> MapToViewModel(List<ShareableConfig> items)
        {
            List<ShareableConfigViewModel> returnItems = new List<ShareableConfigViewModel>();
            items.ForEach(m =>
            {
                returnItems.Add(CreateViewModel(m));
            });

            return returnItems;
        }

        private static ShareableConfigViewModel CreateViewModel(ShareableConfig m)
        {
            // `EditVisibility` is visible only when the config has an owner and that owner's id
            // matches the signed-in identity. The selection handlers use it to decide whether the
            // profile fields are editable and whether the save button reads "Update".
            ShareableConfigViewModel item = new ShareableConfigViewModel()
            {
                Created = m.Created,
                Credit = m.Credit,
                Description = m.Description,
                EditVisibility = (m.SimpleIdentity != null && m.SimpleIdentity?.SimpleIdentityId == App.SimpleIdentity?.SimpleIdentityId ? Visibility.Visible : Visibility.Hidden),
                Id = m.Id,
                PublicConfiguration = m.PublicConfiguration,
                RawConfig = m.RawConfig,
                SimpleIdentity = m.SimpleIdentity,
                SimpleIdentityId = m.SimpleIdentityId,
                Title = m.Title,
                ConfigType = m.ConfigType,
                OptimizedColorProfile = m.OptimizedColorProfile,
            };
            return item;
        }

        /// <summary>
        /// Tab 0 shows the blade library, tab 1 the color library, and tab 2 the raw config.
        /// Switching to either library tab moves focus to its list and validates again, so the grid
        /// matches whatever text is now in the box.
        /// </summary>
        private void rtcConfigSourceTabs_SelectionChanged(object sender, RadSelectionChangedEventArgs e)
        {
            switch (rtcConfigSourceTabs.SelectedIndex)
            {
                case 0:
                    rlbShareBladeConfigs.Focus();
                    ValidatePars();
                    break;
                case 1:
                    rlbShareColorConfigs.Focus();
                    ValidatePars();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the blade library once the pane is loaded. The color list is filled only by its
        /// own search box or checkbox.
        /// </summary>
        private async void RadDocumentPane_Loaded(object sender, RoutedEventArgs e)
        {
            await SearchOnlineBladeConfigs();
        }



        /// <summary>
        /// Loads a config that another part of the app placed in `App.ImportingConfig`. It clears
        /// the form, puts the config text in the raw tab and validates it. The config is then
        /// cleared, so later activations of the pane do not load it again.
        /// </summary>
        public void SetImportMode()
        {
            if (App.ImportingConfig != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    ResetInputs();
                    // `ResetInputs` runs first, so no library selection is left that could turn
                    // the next save into an update.
                    txtParameters.Text = App.ImportingConfig.GetConfig();
                    // Tab 2 has no branch in `rtcConfigSourceTabs_SelectionChanged`, so the
                    // explicit `ValidatePars` below is what parses the text.
                    rtcConfigSourceTabs.SelectedIndex = 2; //Set to raw-config
                    ValidatePars();
                });

                App.ImportingConfig = null;
            }

        }

        /// <summary>
        /// Works only while the color tab is open. Picking a shared color config copies its text
        /// and details into the form, makes the fields editable only for the owner, and validates
        /// the text. Unlike the blade handler, it leaves the optimized color text as it is.
        /// </summary>
        private async void rlbShareColorConfigs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lblStatus.Content = "";
            // Only one library list may hold a selection, because btnSaveOnline_Click decides
            // between updating a blade profile, updating a color profile or creating a new one by
            // checking which list has a selected item. Only a new selection clears the other list,
            // so the other list's handler, raised by that clearing, leaves this one alone.
            if (e.AddedItems.Count > 0)
                rlbShareBladeConfigs.SelectedItems.Clear();
            if (rtcConfigSourceTabs.SelectedIndex == 1)
            {
                if (rlbShareColorConfigs.SelectedItem != null)
                {
                    var shConfig = (ShareableConfigViewModel)rlbShareColorConfigs.SelectedItem;
                    txtParameters.Text = shConfig.RawConfig;
                    txtProfileCredit.Text = shConfig.Credit;
                    txtProfileDescription.Text = shConfig.Description;
                    txtProfileName.Text = shConfig.Title;
                

                    // Hides the save button for configs the user does not own, which also keeps
                    // them from being updated through `btnSaveOnline_Click`.
                    btnSaveOnline.Visibility = shConfig.EditVisibility;
                    var editable = (shConfig.EditVisibility == Visibility.Visible);
                    txtProfileCredit.IsEnabled = editable;
                    txtProfileDescription.IsEnabled = editable;
                    txtProfileName.IsEnabled = editable;
                    txtProfileOptimizedForColor.IsReadOnly = !editable;
                    btnUseSelectedColorProfile.IsEnabled = editable;
                    btnSaveOnline.ToolTip = "Update the selected profile";
                    // The button reads "Update" only for an owner. For anyone else the button is
                    // hidden, so its "Save to online library" label is not seen.
                    btnSaveOnline.Content = editable ? "Update" : "Save to online library";

                    ValidatePars();

                }
                else
                {
                    btnSaveOnline.ToolTip = "Fill in all parameters on the 'Raw config' tab, give the profile a name and a description and create the new profile";
                    btnSaveOnline.Content = "Save to online library";
                }
            }
        }

        /// <summary>
        /// Mirrors the color handler for blade profiles, and also fills the optimized color field
        /// from the shared config. Because of the clearing just below, `btnSaveOnline_Click` sees
        /// at most one selected list.
        /// </summary>
        private void rlbShareBladeConfigs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lblStatus.Content = "";
            if (e.AddedItems.Count > 0)
                rlbShareColorConfigs.SelectedItems.Clear();
            // A selection made while another tab is open only clears the other list; it does not
            // load anything into the form.
            if (rtcConfigSourceTabs.SelectedIndex == 0)
            {
                if (rlbShareBladeConfigs.SelectedItem != null)
                {
                    var shConfig = (ShareableConfigViewModel)rlbShareBladeConfigs.SelectedItem;
                    txtParameters.Text = shConfig.RawConfig;
                    txtProfileCredit.Text = shConfig.Credit;
                    txtProfileDescription.Text = shConfig.Description;
                    txtProfileName.Text = shConfig.Title;
                    // The optimized color text is fed from the blade config only, since that field
                    // exists only for blade profiles.
                    txtProfileOptimizedForColor.Text = shConfig.OptimizedColorProfile;

                    btnSaveOnline.Visibility = shConfig.EditVisibility;
                    var editable = (shConfig.EditVisibility == Visibility.Visible);
                    txtProfileCredit.IsEnabled = editable;
                    txtProfileDescription.IsEnabled = editable;
                    txtProfileName.IsEnabled = editable;
                    txtProfileOptimizedForColor.IsReadOnly = !editable;
                    btnUseSelectedColorProfile.IsEnabled = editable;
                    btnSaveOnline.ToolTip = "Update the selected profile";
                    btnSaveOnline.Content = editable ? "Update" : "Save to online library";

                    ValidatePars();
                }
                else
                {
                    btnSaveOnline.ToolTip = "Fill in all parameters on the 'Raw config' tab, give the profile a name and a description and create the new profile";
                    btnSaveOnline.Content = "Save to online library";
                }
            }
        }

        /// <summary>
        /// Saves the form to the online library once the user is signed in and `FieldsAreValid`
        /// passes. A selected blade profile is checked first, then a selected color config, and the
        /// save updates whichever is selected. With no selection, a new config is created. After an
        /// update the matching list is reloaded and the item is reselected by Id.
        /// </summary>
        private async void btnSaveOnline_Click(object sender, RoutedEventArgs e)
        {
            if (!App.isSignedIn)
            {
                MessageBoxService.OnlySaveOnlineWhenLoggedIn();
                return;
            }
            if (FieldsAreValid())
            {

                // The config is always marked public, gets the current local time as its creation
                // time, and gets `typeConfig` as its type. The blade and color branches below do
                // not check whether that type matches the list the selection came from.
                ShareableConfig shareableConfig = new ShareableConfig()
                {
                    Created = DateTime.Now,
                    Description = txtProfileDescription.Text,
                    Title = txtProfileName.Text,
                    Credit = txtProfileCredit.Text,
                    RawConfig = txtParameters.Text,
                    PublicConfiguration = true,
                    ConfigType = typeConfig,
                    OptimizedColorProfile = txtProfileOptimizedForColor.Text,
                };

                ShareableConfig createdShareableConfig;
                // The selected item's Id and owner are copied onto the new object, so the service
                // can tell which stored config to replace.
                if (rlbShareBladeConfigs.SelectedItem != null)
                {
                    //Update
                    var selected = (ShareableConfigViewModel)rlbShareBladeConfigs.SelectedItem;
                    shareableConfig.Id = selected.Id;
                    shareableConfig.SimpleIdentityId = selected.SimpleIdentityId;
                    shareableConfig.SimpleIdentity = selected.SimpleIdentity;
                    // A null result is reported as a failure in the status label. An exception
                    // from the service is not caught here.
                    createdShareableConfig = await _configsService.UpdateConfig(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), shareableConfig);


                    if (createdShareableConfig != null)
                    {
                        await SearchOnlineBladeConfigs();
                        // Selecting the reloaded item raises the blade selection handler, which
                        // loads the saved text back into the form.
                        rlbShareBladeConfigs.SelectedItem = _quickImportViewModel.shareableBladeConfigs.Where(m => m.Id == shareableConfig.Id).FirstOrDefault();
                        lblStatus.Content = "Online configuration has been updated";
                    }
                    else
                    {
                        lblStatus.Content = "Online configuration has not updated!";
                    }


                }
                else if (rlbShareColorConfigs.SelectedItem != null)
                {
                    //Update
                    var selected = (ShareableConfigViewModel)rlbShareColorConfigs.SelectedItem;
                    shareableConfig.Id = selected.Id;
                    shareableConfig.SimpleIdentityId = selected.SimpleIdentityId;
                    shareableConfig.SimpleIdentity = selected.SimpleIdentity;
                    createdShareableConfig = await _configsService.UpdateConfig(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), shareableConfig);

                    if (createdShareableConfig != null)
                    {
                        await SearchOnlineColorConfigs();
                        rlbShareColorConfigs.SelectedItem = _quickImportViewModel.shareableColorConfigs.Where(m => m.Id == shareableConfig.Id).FirstOrDefault();
                        lblStatus.Content = "Online configuration has been updated";
                    }
                    else
                    {
                        lblStatus.Content = "Online configuration has not updated!";
                    }

                }
                else
                {
                    //Create

                    createdShareableConfig = await _configsService.CreateConfig(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), shareableConfig);
                    // Only blade and color types reselect the new item; a profile of any other type
                    // is created but no list is refreshed.
                    if (createdShareableConfig == null)
                    {
                        lblStatus.Content = "Online configuration has not been created!";
                        return;
                    }
                    lblStatus.Content = string.Format("New online configuration with ID {0} has been created", createdShareableConfig.Id);
                    
                    // For example, a new config of type "Color config" switches to tab 1 and
                    // reloads the color list with the new item selected.
                    switch(typeConfig)
                    {
                        case "Blade profile":
                            rtcConfigSourceTabs.SelectedIndex = 0;
                            await SearchOnlineBladeConfigs(CreateViewModel(createdShareableConfig));

                            break;
                        case "Color config":
                            rtcConfigSourceTabs.SelectedIndex = 1;
                            await SearchOnlineColorConfigs(CreateViewModel(createdShareableConfig));

                            break;
                    }
                }


            }



        }

        /// <summary>
        /// Saving needs a parsed type and non-blank parameters, name and description. Each of those
        /// three fields gets a red or normal border, so every missing field is marked at once, and
        /// the status label explains the reason. Credit is optional.
        /// </summary>
        private bool FieldsAreValid()
        {
            // Returns before any border is set, so borders from an earlier check stay as they
            // were.
            if (typeConfig == "")
            {
                lblStatus.Content = "Type of configuration could not be determined";
                return false;
            }
            var errorBrush = Brushes.Red;

            // Text is trimmed before the check, so a name of only spaces counts as empty and gets
            // the red border.
            txtParameters.BorderBrush = (txtParameters.Text.Trim().Length > 0 ? _defaultBrush : errorBrush);
            txtProfileName.BorderBrush = (txtProfileName.Text.Trim().Length > 0 ? _defaultBrush : errorBrush);
            txtProfileDescription.BorderBrush = (txtProfileDescription.Text.Trim().Length > 0 ? _defaultBrush : errorBrush);





            // All three have to be non-blank. One blank field is enough to show the message and
            // return false.
            if ((txtParameters.Text.Trim().Length == 0) || (txtProfileName.Text.Trim().Length == 0) || (txtProfileDescription.Text.Trim().Length == 0))
            {
                lblStatus.Content = "Title, Description and Parameters are required to create a profile";
            }
            else
            {
                //Valid
                return true;
            }

            return false;


        }

        /// <summary>
        /// Deletes a shared blade profile after a yes/no confirmation, and only for a signed-in
        /// user with a blade selection. On success it reloads the blade list and clears the form.
        /// </summary>
        private async void btnDeleteBladeProfile_Click(object sender, RoutedEventArgs e)
        {
            if (!App.isSignedIn)
            {
                MessageBoxService.OnlySaveOnlineWhenLoggedIn();
                return;
            }
            // This checks that a selection exists, but the Id deleted below comes from the clicked
            // row, not from the selection.
            if (rlbShareBladeConfigs.SelectedItem != null)
            {
                if (MessageBox.Show("Are you sure you want to delete this shared blade profile?", "Profile deletion", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The Delete button sits inside the list item template, so the Id comes from the
                    // row whose button was clicked.
                    var configId = ((ShareableConfigViewModel)((FrameworkElement)sender).DataContext).Id;
                    var deleted = await _configsService.DeleteConfig(await _azureADB2CIdentityService.GetAccessTokenAsync(App.Scopes), configId);
                    if (deleted)
                    {
                        await SearchOnlineBladeConfigs(); //Refresh gridview
                        ResetInputs(); //Clear the inputs
                        lblStatus.Content = "Online configuration has been deleted";
                    }
                    else
                    {
                        lblStatus.Content = "Online configuration has not been deleted!";
                    }
                }
            }

        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            ResetInputs();
        }

        /// <summary>
        /// Puts the form back into create mode: no library selection, every field enabled and
        /// empty, and the parsed list cleared.
        /// </summary>
        private void ResetInputs()
        {

            // Clearing both lists raises their selection handlers with no added items, so those
            // handlers only reset the save button text and do not reload anything.
            rlbShareBladeConfigs.SelectedItems.Clear();
            rlbShareColorConfigs.SelectedItems.Clear();


            btnSaveOnline.Content = "Save to online library";


            btnSaveOnline.Visibility = Visibility.Visible;
            txtProfileCredit.IsEnabled = true;
            txtProfileDescription.IsEnabled = true;
            txtProfileName.IsEnabled = true;
            txtProfileOptimizedForColor.IsReadOnly = false;
            btnUseSelectedColorProfile.IsEnabled = true;
            txtProfileCredit.Text = "";
            txtProfileDescription.Text = "";
            txtProfileName.Text = "";
            txtParameters.Text = "";
            txtProfileOptimizedForColor.Text = "";

            if (_quickImportViewModel.ImportParameters.Count > 0)
            {
                _quickImportViewModel.ImportParameters.Clear();
            }

        }

        /// <summary>
        /// Same pattern as the blade search box: pressing Enter runs a new color search.
        /// </summary>
        private async void txtSearchColor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                await SearchOnlineColorConfigs();
            }
        }

        /// <summary>
        /// Both checking and unchecking the box run a new search with the new filter value.
        /// </summary>
        private async void cbxShowOnlyOwnColors_Checked(object sender, RoutedEventArgs e)
        {
            await SearchOnlineColorConfigs();
        }

        private async void cbxShowOnlyOwnColors_Unchecked(object sender, RoutedEventArgs e)
        {
            await SearchOnlineColorConfigs();
        }

        private  void btnDeleteColorProfile_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs each time the pane is activated, so a config handed over through
        /// `App.ImportingConfig` is picked up when the user switches to this pane.
        /// </summary>
        private void RadDocumentPane_Activated(object sender, EventArgs e)
        {
            SetImportMode();
        }

        /// <summary>
        /// Copies the raw text of the app's selected colour profile into the optimized color field.
        /// When no profile is selected, the field is left as it is.
        /// </summary>
        private void btnUseSelectedColorProfile_Click(object sender, RoutedEventArgs e)
        {
            if (App.SelectedColorProfile != null)
            {
                txtProfileOptimizedForColor.Text = App.SelectedColorProfile.RawConfig();
            }
        }

        /// <summary>
        /// These three buttons call the matching save command on `_CFX.Commands` and do nothing
        /// else.
        /// </summary>
        private void btnSaveConfig_Click(object sender, RoutedEventArgs e)
        {
            _CFX.Commands.SaveConfig();
        }

        private void btnSaveColors_Click(object sender, RoutedEventArgs e)
        {
            _CFX.Commands.SaveColors();
        }

        private void btnSaveAll_Click(object sender, RoutedEventArgs e)
        {
            _CFX.Commands.SaveAll();
        }
    }
}
