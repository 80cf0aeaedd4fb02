/*
 * Shows the currently selected configuration as a tree of categories and sub categories beside a
 * grid of its properties. Each grid row gets an edit control picked by the property's options,
 * name and type. Every change is sent to the device as a "name=value" command and then copied into
 * App.SelectedConfig. Setting Config, from the Loaded event or from App.SelectedConfigChanged,
 * rebuilds the tree and property list in the shared ConfigEditViewModel. Tree events then set that
 * view model's category filter and rebind the grid, and each loaded row calls SetEditControl. The
 * save, share and rename buttons act on the static App state according to the config's TypeConfig.
 */
using ZalmeVan.CoreConfigurator.Models;
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet.Models;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using Telerik.Windows.Diagrams.Core;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for ConfigEditView.xaml
    /// </summary>
    public partial class ConfigEditView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {
        /// <summary>
        /// Device API passed in through the constructor and used by the cell edit handlers; the
        /// save and rename handlers call App.CFX instead.
        /// </summary>
        private ZalmeVan.FocusNet.FocusApi _CFX;

        private ShellViewModel _shellViewModel;
        private ConfigEditViewModel _configEditViewModel;
        private ZalmeVan.FocusNet.Models.CrystalConfig _config;
        /// <summary>
        /// Every assignment, including one with the same instance, reruns LoadConfig, which resets
        /// the tree selection and refills the property list.
        /// </summary>
        public ZalmeVan.FocusNet.Models.CrystalConfig Config
        {
            get => _config;
            set
            {
                 _config = value;
                LoadConfig();
            }
        }

        private IRegionManager RegionManager {get;set; }
        /// <summary>
        /// Subscribing here makes each later App.SelectedConfigChanged reload the pane; the first
        /// load comes from RadDocumentPane_Loaded.
        /// </summary>
        public ConfigEditView(ZalmeVan.FocusNet.FocusApi CFX, ShellViewModel shellViewModel, ConfigEditViewModel configEditViewModel, IRegionManager manager)
        {
            InitializeComponent();
            _CFX = CFX;

            App.SelectedConfigChanged += SelectedConfigChanged;

            _shellViewModel = shellViewModel;
            _configEditViewModel = configEditViewModel;

            RegionManager = manager;
        }


        private  void LoadConfig()
        {
            // A missing config, or one without properties, leaves the editor as it is.
            if (_config?.CfxProperties == null)
                return;
            // LoadHeader runs first and reads _config.TypeConfig, which the guard above has
            // already shown to be reachable.
            LoadHeader();

            // Bind tree categories and sub categories
            xTreeView.SelectedItems.Clear();
            _configEditViewModel.SelectedCategory = null;
            _configEditViewModel.SelectedSubCategory = null;

            if (_config != null && _config.CfxProperties != null)
            {
                // Create main categories
                var categories = _config.CfxProperties?
                    .Where(m => m != null)?
                    .ToList()
                    .GroupBy(c => new { c.Category })
                    .Select(gcs => new DataItem()
                    {
                        Id = gcs.Key.Category,
                        ParentId = "",
                        Text = gcs.Key.Category
                    }).ToList();

                // Create sub categories
                var subcategories = _config.CfxProperties?
                    .Where(m => m != null)?
                    .ToList()
                    .GroupBy(c => new { c.Category, c.SubCategory })
                    .Select(gcs => new DataItem()
                    {
                        Id = gcs.Key.SubCategory,
                        ParentId = gcs.Key.Category,
                        Text = gcs.Key.SubCategory,
                    }).ToList();

                // The combined list holds the sub categories first, followed by the top-level
                // categories.
                subcategories.AddRange(categories);

                // The collection is created only once, and later loads clear and refill that same
                // instance so the bindings on it stay in place.
                _configEditViewModel.TreeItems ??= new System.Collections.ObjectModel.ObservableCollection<DataItem>();
                _configEditViewModel.TreeItems.Clear();

                // Save into the view model for the UI to bind to
                foreach (DataItem item in subcategories)
                {
                    item.SetOwnerCollection(subcategories);
                    _configEditViewModel.TreeItems.Add(item);
                }

                _configEditViewModel.ConfigProperties ??= new System.Collections.ObjectModel.ObservableCollection<ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty>();
            }


            // Generate config properties
            _configEditViewModel.ConfigProperties.Clear();
            // The grid's source list receives every non-null property of the config, in the
            // config's order.
            _configEditViewModel.ConfigProperties.AddRange(
                 _config.CfxProperties?
                .Where(m => m != null)?
                .ToList()
                );

            // DataContext is set only after both collections are filled.
            DataContext = _configEditViewModel;

            // When the config has no "pname" property, the name text box keeps whatever text it
            // had before.
            var pname = _configEditViewModel.ConfigProperties.Where(m => m.Name == "pname")?.FirstOrDefault();
            if (pname != null)
                txtpname.Text = pname.Value;

            // Forces the tree to re-read its ItemsSource binding, because the TreeItems instance
            // can be the same one it was already bound to.
            xTreeView.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
        }

        private void LoadHeader()
        {
            // The name editor is shown only for BladeProfileConfig. The header is only set for
            // FontConfig, BladeProfileConfig and unlisted types, and only when the matching
            // selection exists.
            switch (_config.TypeConfig)
            {
                case "FontConfig":
                    if (App.SelectedSoundFont != null)
                        Header = "Font configuration: " + App.SelectedSoundFont.Name;
                    ConfigName.Visibility = Visibility.Hidden;
                    break;

                case "BladeProfileConfig":
                    if (App.SelectedBladeProfile != null)
                        Header = "Blade profile: " + App.SelectedBladeProfile.Name;
                    ConfigName.Visibility = Visibility.Visible;
                    break;

                case "MainConfig":
                    ConfigName.Visibility = Visibility.Hidden;
                    break;

                // Any other TypeConfig leaves ConfigName's visibility as it was.
                default:
                    if (App.SelectedBladeProfile != null)
                    Header = "Blade profile: " + App.SelectedBladeProfile.Name;
                    break;
            }
        }

        /// <summary>
        /// Handles App.SelectedConfigChanged by assigning the new selection to Config, which
        /// reloads the pane.
        /// </summary>
        private void SelectedConfigChanged(object sender, EventArgs e)
        {
            Config = App.SelectedConfig;

        }





        /// <summary>
        /// Sends the edited text of a row bound to a NameValue as "name=value". The response is not
        /// read, and no local copy is updated here.
        /// </summary>
        private async void dgConfig_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var parameterName = ((NameValue)e.Row.Item).Name;
            var parameterValue = ((TextBox)e.EditingElement).Text;
            // The good stuff!!
            var response = await _CFX.Commands.SendCommandAsync($"{(parameterName)}={(parameterValue)}");
        }

        /// <summary>
        /// Docking position this pane reports through IPaneModel.
        /// </summary>
        public Telerik.Windows.Controls.Docking.DockState Position => Telerik.Windows.Controls.Docking.DockState.DockedRight;

        /// <summary>
        /// Performs the first load from whatever App.SelectedConfig holds when the pane appears.
        /// </summary>
        private void RadDocumentPane_Loaded(object sender, RoutedEventArgs e)
        {
            Config = App.SelectedConfig;
        }

        private void gvConfig_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
            // Header and footer rows are told apart by their type names, and only other rows carry
            // a CfxProperty as DataElement. The third cell, index 2, is where the edit control
            // goes.
            if (e.Row.GetType().ToString() != "Telerik.Windows.Controls.GridView.GridViewHeaderRow" &&
                e.Row.GetType().ToString() != "Telerik.Windows.Controls.GridView.GridViewFooterRow" )
            {
                
                SetEditControl((ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty)e.DataElement, e.Row.Cells[2]);
            }
        }

        /// <summary>
        /// Splits on commas and drops empty entries, so "0,,5" gives ["0","5"], which has two
        /// entries. Null is returned if Split throws.
        /// </summary>
        private List<string>  parseNRangeValue(string value)
        {
            try
            {
                return value.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            catch (Exception e)
            {

                return null;
            }
            
        }

        /// <summary>
        /// The row's property is matched by name against Config, and the match supplies the
        /// options, range and type. Checks run in this order: a non-empty option list wins over any
        /// type, then the names start_blade and start_color, then the type. If Config is null or no
        /// property matches, the cell keeps its default content.
        /// </summary>
        private void SetEditControl(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell)
        {
            if (Config != null)
            {
                var item = Config.CfxProperties.Where(m => m.Name == config.Name)?.FirstOrDefault();
                if (item != null)
                {

                    if (item.Options != null && item.Options?.Count > 0)
                    {
                        CreateComboboxCell(config, editCell, item);
                        return;
                    }

                    if (item.Name == "start_blade")
                    {
                        CreateBladeConfigsComboboxCell(config, editCell);
                        return;
                    }

                    if (item.Name == "start_color")
                    {
                        CreateColorConfigsComboboxCell(config, editCell);
                        return;
                    }

                    // tribool gets an integer slider over the property's range. quadrange, string
                    // and unlisted types add no control, so those cells keep their default
                    // content.
                    switch (item.Type)
                    {
                        case "int":
                            CreateSliderCell(config, editCell, item);
                            break;
                        case "decimal":
                            CreateSliderCell(config, editCell, item, true);
                            break;

                        case "bool":
                            CreateBoolCell(config, editCell);
                            break;

                        case "birange":
                            CreateBirangeCell(config, editCell, item);
                            break;

                        case "tribool":
                            CreateSliderCell(config, editCell, item);
                            break;

                        case "trirange":
                            CreateTrirangeCell(config, editCell, item);
                            break;

                        case "quadrange":
                            break;

                        case "decimalbirange":
                            CreateBirangeCell(config, editCell, item, true);
                            break;

                        case "int_bianglerange":
                            CreateIntBirangeCell(config, editCell, item);
                            break;

                        case "string":
                            break;

                        default:
                            break;
                    }

                }



            }
        }

        /// <summary>
        /// The first slider uses the property's range; the other two are fixed to -90..90 and
        /// labelled as angles. A missing value is first written back as "0,0,0", and stored values
        /// are applied only when there are exactly three of them.
        /// </summary>
        private void CreateIntBirangeCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell, ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty item)
        {
            var container = new StackPanel();

            if (config.Value == null) config.Value = "0,0,0";
            var values = parseNRangeValue(config.Value);

            Slider slider = CreateSlider(item.MinValue, item.MaxValue, false);
            Slider slider2 = CreateSlider(-90, 90, false);
            Slider slider3 = CreateSlider(-90, 90, false);

            if (values.Count == 3)
            {
                slider.Value = double.Parse(values[0]);
                slider2.Value = double.Parse(values[1]);
                slider3.Value = double.Parse(values[2]);
            }

            slider2.ToolTip = "Angle";
            slider3.ToolTip = "Angle";

            slider.ValueChanged += intBiRangeValueChanged;
            slider2.ValueChanged += intBiRangeValueChanged;
            slider3.ValueChanged += intBiRangeValueChanged;

            container.Children.Add(slider);
            container.Children.Add(slider2);
            container.Children.Add(slider3);


            editCell.Content = container;
        }

        private void intBiRangeValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            
        }

        /// <summary>
        /// Options are shown by their Option member and selected by their Index member. Any
        /// exception from assigning config.Value as the selected value is swallowed, so the combo
        /// is still placed.
        /// </summary>
        private void CreateComboboxCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell, ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty item)
        {
            var combo = new ComboBox();
            combo.ItemsSource = item.Options;
            combo.DisplayMemberPath = "Option";
            combo.SelectedValuePath = "Index";
            try
            {
                combo.SelectedValue = config.Value;
            }
            catch (Exception e) { }
            // The handler is attached after the initial selection is made, so loading the row
            // sends no command.
            combo.SelectionChanged += ComboSelectionChanged;
            editCell.Content = combo;
        }

        /// <summary>
        /// Index -1 labelled "Bind by latest selection" comes first, followed by all of
        /// App.BladeProfiles with their own indexes.
        /// </summary>
        private void CreateBladeConfigsComboboxCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell)
        {
            List<ZalmeVan.FocusNet.Models.BladeProfile> options = new List<ZalmeVan.FocusNet.Models.BladeProfile>();
            options.Add(new ZalmeVan.FocusNet.Models.BladeProfile() { Index = -1, Name = "Bind by latest selection" });
            options.AddRange(App.BladeProfiles);

            var combo = new ComboBox();
            combo.ItemsSource = options;
            combo.DisplayMemberPath = "Name";
            combo.SelectedValuePath = "Index";
            combo.SelectedValue = config.Value;
            combo.SelectionChanged += ComboSelectionChanged;
            editCell.Content = combo;
        }

        /// <summary>
        /// Only profiles with Index above -1 are listed, and each is listed with its Index lowered
        /// by one; profiles at 1 and 4 appear as 0 and 3. The chosen one's value is sent as
        /// start_color.
        /// </summary>
        private void CreateColorConfigsComboboxCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell)
        {
            List<ZalmeVan.FocusNet.Models.ColorProfile> options = new List<ZalmeVan.FocusNet.Models.ColorProfile>();
            options.Add(new ZalmeVan.FocusNet.Models.ColorProfile() { Index = -1, Name = "Bind by latest selection" });
            foreach(var option in App.ColorProfiles)
            {
                if (option.Index > -1)
                {
                    options.Add(new ZalmeVan.FocusNet.Models.ColorProfile() { Index = option.Index - 1, Name = option.Name });
                }
            }
            

            var combo = new ComboBox();
            combo.ItemsSource = options;
            combo.DisplayMemberPath = "Name";
            combo.SelectedValuePath = "Index";
            combo.SelectedValue = config.Value;
            combo.SelectionChanged += ComboSelectionChanged;
            editCell.Content = combo;
        }

        /// <summary>
        /// Two sliders share the property's range. With decimals set, as for decimalbirange, they
        /// step by 0.01. A missing value becomes "0,0", and stored values are applied only when
        /// there are exactly two.
        /// </summary>
        private void CreateBirangeCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell, ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty item, bool decimals = false)
        {
            var container = new StackPanel();

            if (config.Value == null) config.Value = "0,0";
            var values = parseNRangeValue(config.Value);


            Slider slider = CreateSlider(item.MinValue, item.MaxValue, decimals);
            Slider slider2 = CreateSlider(item.MinValue, item.MaxValue, decimals);
            if (values.Count == 2)
            {
                slider.Value = double.Parse(values[0]);
                slider2.Value= double.Parse(values[1]);
            }

            slider.ValueChanged += biRangeSliderChanged;
            slider2.ValueChanged += biRangeSliderChanged;
            container.Children.Add(slider);
            container.Children.Add(slider2);
            editCell.Content = container;
        }

        /// <summary>
        /// A missing value becomes "10,10,10". All three sliders use the handler that joins every
        /// slider in the panel, so a change sends three values.
        /// </summary>
        private void CreateTrirangeCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell, ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty item, bool decimals = false)
        {
            var container = new StackPanel();

            if (config.Value == null) config.Value = "10,10,10";
            var values = parseNRangeValue(config.Value);


            Slider slider = CreateSlider(item.MinValue, item.MaxValue, decimals);
            Slider slider2 = CreateSlider(item.MinValue, item.MaxValue, decimals);
            Slider slider3 = CreateSlider(item.MinValue, item.MaxValue, decimals);

            if (values.Count == 3)
            {
                slider.Value = double.Parse(values[0]);
                slider2.Value = double.Parse(values[1]);
                slider3.Value = double.Parse(values[2]);
            }

            slider.ValueChanged += biRangeSliderChanged;
            slider2.ValueChanged += biRangeSliderChanged;
            slider3.ValueChanged += biRangeSliderChanged;
            container.Children.Add(slider);
            container.Children.Add(slider2);
            container.Children.Add(slider3);
            editCell.Content = container;
        }

        /// <summary>
        /// Snap-to-tick with the given step keeps values on Minimum plus whole steps; with a
        /// minimum of 0 and a step of 1, dragging to 2.6 lands on 3.
        /// </summary>
        private Slider CreateSlider(double minValue, double maxValue, bool decimals)
        {
            var slider = new Slider();
            slider.Minimum = minValue;
            slider.Maximum = maxValue;
            slider.IsSnapToTickEnabled = true;
            slider.AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
            if (decimals)
            {
                slider.TickFrequency = 0.01;
                slider.SmallChange = 0.01;
                slider.LargeChange = 0.01;

            }
            else
            {
                slider.TickFrequency = 1;
                slider.SmallChange = 1;
                slider.LargeChange = 1;

            }
            return slider;
        }

        /// <summary>
        /// The switch is on only when the value is exactly "1". Both events are attached after
        /// IsChecked is set, so the initial state raises neither of them.
        /// </summary>
        private void CreateBoolCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell)
        {
            var boolButton = new Telerik.Windows.Controls.RadToggleSwitchButton();
            boolButton.CheckedContent = "1";
            boolButton.UncheckedContent = "0";
            boolButton.IsChecked = config.Value == "1";
            boolButton.Checked += toggleCheckChanged;
            boolButton.Unchecked += toggleCheckChanged;
            editCell.Content = boolButton;
        }

        /// <summary>
        /// Builds the same kind of slider as CreateSlider, without using it. A missing value
        /// becomes "0". If Parse throws on a non-numeric value, the catch leaves the cell as it
        /// was, because the content is assigned last.
        /// </summary>
        private void CreateSliderCell(ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty config, Telerik.Windows.Controls.GridView.GridViewCellBase editCell, ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty item, bool decimals = false)
        {

            try
            {
                var slider = new Slider();
                slider.Minimum = item.MinValue;
                slider.Maximum = item.MaxValue;
                if (decimals)
                {
                    slider.TickFrequency = 0.01;
                    slider.SmallChange = 0.01;
                    slider.LargeChange = 0.01;
                }
                else
                {
                    slider.TickFrequency = 1;
                    slider.SmallChange = 1;
                    slider.LargeChange = 1;
                }
                slider.IsSnapToTickEnabled = true;

                if (config.Value == null) config.Value = "0";
                slider.Value = double.Parse(config.Value);
                slider.AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
                // Attached after Value is set, so the initial value is not sent to the device.
                slider.ValueChanged += sliderValueChanged;

                editCell.Content = slider;

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The slider sits directly in the grid cell, so one Parent step reaches the row's
        /// CfxProperty. The device and the local copy get the same text, with at most two decimals
        /// after a point. For example, 2.57 is sent as "name=2.57" and stored locally as "2.57".
        /// </summary>
        private async void sliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = (Slider)sender;
            // get the parameter name - there must be a better way
            var parameterName = ((ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty)((FrameworkElement)((FrameworkElement)sender).Parent).DataContext).Name;
            var value = slider.Value.ToString("0.##", CultureInfo.InvariantCulture);
            var response = await _CFX.Commands.SendCommandAsync($"{parameterName}={value}");
            // The local copy is written only after the awaited send returns, and the response is
            // not checked.
            UpdateLocalValue(parameterName, value);
        }

        /// <summary>
        /// Handles sliders built by CreateBirangeCell and CreateTrirangeCell. The sender's parent
        /// is the StackPanel and the panel's parent is the grid cell, whose DataContext is the
        /// CfxProperty. Every slider of the panel is read, so the value sent has the form "min,max"
        /// for a birange and "a,b,c" for a trirange.
        /// </summary>
        private async void biRangeSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
  
            var parameterName = ((ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty)((FrameworkElement)((FrameworkElement)((FrameworkElement)sender).Parent).Parent).DataContext).Name;

            // Slider order comes from the order in which the create methods add children to the
            // panel. A decimalbirange pair of 0.25 and 1.75 goes out as "0.25,1.75".
            var values = string.Join(",", ((Panel)((FrameworkElement)sender).Parent).Children.OfType<Slider>().Select(m => m.Value.ToString("0.##", CultureInfo.InvariantCulture)));
            var response = await _CFX.Commands.SendCommandAsync($"{parameterName}={values}");
            UpdateLocalValue(parameterName, values);

        }

        /// <summary>
        /// SelectedValue is the chosen item's Index, because of SelectedValuePath. Picking a blade
        /// profile with Index 2 sends "start_blade=2", and "Bind by latest selection" sends "-1".
        /// The combo's parent is the grid cell, whose DataContext is the row's property.
        /// </summary>
        private async void ComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            var newValue = combo.SelectedValue;
            var parameterName = ((ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty)((FrameworkElement)((FrameworkElement)sender).Parent).DataContext).Name;
            var response = await _CFX.Commands.SendCommandAsync($"{parameterName}={newValue}");
            UpdateLocalValue(parameterName, newValue.ToString());
        }

        /// <summary>
        /// While no category is selected, the first item prepared becomes the selected category.
        /// Its Id is non-null, so later items skip this block. Every prepared item is expanded.
        /// </summary>
        private void xTreeView_ItemPrepared(object sender, Telerik.Windows.Controls.RadTreeViewItemPreparedEventArgs e)
        {
            if (_configEditViewModel.SelectedCategory == null)
            {
                _configEditViewModel.SelectedCategory = ((DataItem)((FrameworkElement)e.PreparedItem).DataContext).Id;
                e.PreparedItem.IsSelected = true;

                // Force a refresh
                gvConfig.ItemsSource = _configEditViewModel.FilteredConfigProperties;
            }
            e.PreparedItem.ExpandAll();

        }

        /// <summary>
        /// Only the first added item is used. A top-level item selects its whole category with an
        /// empty sub category. A sub item sets its parent as the category and itself as the sub
        /// category; choosing Motion under Blade gives Blade and Motion.
        /// </summary>
        private void xTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (((DataItem)e.AddedItems[0]).ParentId == "")
                {
                    _configEditViewModel.SelectedCategory = ((DataItem)e.AddedItems[0]).Id;
                    _configEditViewModel.SelectedSubCategory = "";
                }
                else
                {
                    _configEditViewModel.SelectedCategory = ((DataItem)e.AddedItems[0]).ParentId;
                    _configEditViewModel.SelectedSubCategory = ((DataItem)e.AddedItems[0]).Id;
                }

                gvConfig.ItemsSource = _configEditViewModel.FilteredConfigProperties;
            }
        }
        /// <summary>
        /// Writes into the first property of App.SelectedConfig with this name, not into the Config
        /// field. A name with no match is ignored.
        /// </summary>
        private void UpdateLocalValue(string parameterName, string value)
        {
            var item = App.SelectedConfig.CfxProperties.Where(m => m.Name == parameterName)?.FirstOrDefault();
            if (item != null)
            {
                item.Value = value;
                
            }
        }

        /// <summary>
        /// Passes the current config through App.ImportingConfig and shows QuickImportView in the
        /// BrowseRegion.
        /// </summary>
        private void btnShareConfig_Click(object sender, RoutedEventArgs e)
        {
            App.ImportingConfig = Config;
            RegionManager.RequestNavigate("BrowseRegion", nameof(QuickImportView));
        }

        private void btnSaveConfig_Click(object sender, RoutedEventArgs e)
        {
            // BladeProfileConfig and MainConfig call SaveConfig, FontConfig calls SavePrefs and
            // SaveFontConfig, and any other TypeConfig saves nothing.
            switch (Config.TypeConfig)
            {
                case "BladeProfileConfig":
                case "MainConfig":
                    App.CFX.Commands.SaveConfig();
                    break;

                case "FontConfig":
                    App.CFX.Commands.SavePrefs();
                    App.CFX.Commands.SaveFontConfig();
                    // The device saves above are already issued, so any exception here only means
                    // that the app-side font copy, the current selection or the SelectFont call
                    // failed, and the message box reports that.
                    try
                    {
                        // The selected font's Index is used as a position in App.SoundFonts and is
                        // written only when the list is longer than that index.
                        if (App.SoundFonts.Count > App.SelectedSoundFont.Index)
                        {
                            App.SoundFonts[App.SelectedSoundFont.Index].CrystalConfig = App.SelectedConfig;
                        }
                        App.UpdateFontColorAndBladeToCurrentSelection();
                        App.CFX.Commands.SelectFont(App.SelectedSoundFont.Index);
                    }
                    catch (Exception)
                    {

                        MessageBox.Show("The CFX has saved your data but updating the data in Crystal FX has failed. Best to Read the CFX data before continuing", "Updating Crystal FX data failed");
                    }
                    break;
            }


        }

        /// <summary>
        /// Enter in the name box does the same as the update button.
        /// </summary>
        private void txtpname_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UpdateName();
            }
        }

        private void bntUpdateName_Click(object sender, RoutedEventArgs e)
        {
            UpdateName();
        }

        /// <summary>
        /// Sends "pname=" plus the text, then updates the local data instead of reading it back
        /// from the device. With Config.Index 3 and the text "Saber", the blade profile with Index
        /// 3 and every sound font whose blade profile has Index 3 get the name "3-Saber". The two
        /// App events are raised last, after all names have been updated.
        /// </summary>
        private void UpdateName()
        {
            App.CFX.Commands.SendCommand("pname=" + txtpname.Text);

            ///Update the local Crystal FX configs so we dont have to read the changes back from the CFX
            var pname = ((ConfigEditViewModel)DataContext).ConfigProperties.Where(p => p.Name == "pname")?.FirstOrDefault();
            if (pname != null)
                pname.Value = txtpname.Text;

            var bladeprofile = App.BladeProfiles.Where(m => m.Index == Config.Index).FirstOrDefault();
            bladeprofile.Name = $"{Config.Index}-{txtpname.Text}";

            App.SoundFonts.Where(m => m.BladeProfile.Index == Config.Index).ForEach(m => m.Name = $"{Config.Index}-{txtpname.Text}");
            
            App.InvokePrefsSaved();
            App.InvokeBladeprofileChanged();
        }
    }
}
