/*
 * A WPF docking pane that edits one colour profile and mirrors every edit to a connected device as
 * text commands. The profile lives in the pane's DataContext. Assigning ColorProfile, which
 * happens in the constructor and on each App.ColorProfileChanged, runs SetColors to copy the
 * profile's name, colours and two four-digit masks into the pickers and checkboxes. The picker,
 * checkbox and name handlers write back into that same profile and, unless settingColors is set,
 * send a "key=values" command through _CFX.Commands. The save buttons ask the device to save
 * colours, and the share button wraps the profile's raw config for QuickImportView.
 */
using ZalmeVan.CoreConfigurator.CustomEventArgs;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;
using Prism.Regions;
using System;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ColorEditor;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for ColorsEditView.xaml
    /// </summary>
    public partial class ColorsEditView : RadDocumentPane, IPaneModel
    {
        FocusNet.FocusApi _CFX;
        SdService _sdService;
        /// <summary>
        /// True only while SetColors fills the controls. Picker handlers fired by that filling
        /// still write into the profile but send nothing. The Tri and Foc handlers skip their
        /// update entirely, so the device is not sent back the values it just supplied.
        /// </summary>
        bool settingColors = false;
        IRegionManager RegionManager { get; set; }
        public ColorsEditView(FocusNet.FocusApi CFX, IRegionManager manager, SdService sdService)
        {
            InitializeComponent();
            _CFX = CFX;
            // Must follow InitializeComponent, because SetColors writes to named controls that
            // exist only after it has run.
            ColorProfile = App.SelectedColorProfile;
            App.ColorProfileChanged += App_ColorProfileChanged;
            RegionManager = manager;
            _sdService = sdService;
        }

        /// <summary>
        /// Keeps the pane in step with App's selected profile by replacing the DataContext and
        /// refilling the controls.
        /// </summary>
        private void App_ColorProfileChanged(object sender, EventArgs e)
        {
            ColorProfile = App.SelectedColorProfile;
        }

        public DockState Position
        {
            get => DockState.DockedLeft;
        }

        public event EventHandler<ColorProfileUpdatedEventArgs> ColorProfileUpdated;

        /// <summary>
        /// Backed by DataContext, not a field, so the handlers always read and write the profile
        /// currently shown.
        /// </summary>
        public ColorProfile ColorProfile
        {
            get => (ColorProfile)this.DataContext;
            private set
            {
                this.DataContext = value;
                // SetColors returns early on a null profile. A null Color, BColor, XColor, FColor
                // or LColor throws inside SetColors and is caught here, and any controls already
                // filled keep their new values.
                try
                {
                    SetColors();
                }
                catch (Exception ex)
                {
                    // The exception skipped the reset at the end of SetColors. Without this line
                    // every later handler would stay silenced.
                    settingColors = false;
                    System.Windows.MessageBox.Show("Could not set all colors", "Colors not available");
                }
                
            }
        }

        private void SetColors()
        {
            var profile = (ColorProfile)this.DataContext;
            if (profile == null)
                return;
            settingColors = true;
            txtcname.Text = profile.Name;
            cpBlade.SelectedColor = FromDrawingColor(profile.Color.RealColor);
            cpBolt.SelectedColor = FromDrawingColor(profile.BColor.RealColor);
            cpCrystal.SelectedColor = FromDrawingColor(profile.XColor.RealColor);
            cpFoC.SelectedColor = FromDrawingColor(profile.FColor.RealColor);
            cpLockup.SelectedColor = FromDrawingColor(profile.LColor.RealColor);
            // The E, K, T and D colours are optional. When one is null, its picker keeps whatever
            // the previous profile left in it.
            if (profile.EColor != null)
            {
                cpEcolor.SelectedColor = FromDrawingColor(profile.EColor.RealColor);
            }
            if (profile.KColor != null)
            {
                cpkcolor.SelectedColor = FromDrawingColor(profile.KColor.RealColor);
            }
            if (profile.TColor != null)
            {
                cptcolor.SelectedColor = FromDrawingColor(profile.TColor.RealColor);
            }
            if (profile.DColor != null)
            {
                cpdcolor.SelectedColor = FromDrawingColor(profile.DColor.RealColor);
            }

            try
            {
                // Each character of Tridentm drives one checkbox, and "1" checks it. For example,
                // "1010" checks Tri1 and Tri3. A mask shorter than four characters or holding a
                // non-digit throws partway, and the boxes not yet reached keep their old state.
                Tri1.IsChecked = int.Parse(profile.Tridentm.ToString().ToCharArray()[0].ToString()) == 1;
                Tri2.IsChecked = int.Parse(profile.Tridentm.ToString().ToCharArray()[1].ToString()) == 1;
                Tri3.IsChecked = int.Parse(profile.Tridentm.ToString().ToCharArray()[2].ToString()) == 1;
                Tri4.IsChecked = int.Parse(profile.Tridentm.ToString().ToCharArray()[3].ToString()) == 1;
            }
            catch(Exception ex)
            {

            }

            try
            {
                // Same digit-per-checkbox reading for MColor and the Foc boxes.
                Foc1.IsChecked = int.Parse(profile.MColor.ToString().ToCharArray()[0].ToString()) == 1;
                Foc2.IsChecked = int.Parse(profile.MColor.ToString().ToCharArray()[1].ToString()) == 1;
                Foc3.IsChecked = int.Parse(profile.MColor.ToString().ToCharArray()[2].ToString()) == 1;
                Foc4.IsChecked = int.Parse(profile.MColor.ToString().ToCharArray()[3].ToString()) == 1;
            }
            catch (Exception ex)
            {

            }
            settingColors = false;
        }

        /// <summary>
        /// Copies all four 8-bit channels, alpha included, unchanged. Scaling to the device range
        /// happens only in the change handlers.
        /// </summary>
        private System.Windows.Media.Color FromDrawingColor(System.Drawing.Color drawingColor)
        {
            return new System.Windows.Media.Color()
            {
                R = drawingColor.R,
                G = drawingColor.G,
                B = drawingColor.B,
                A = drawingColor.A
            };
        }

        private void cpBlade_SelectedColorChanging(object sender, ColorChangeEventArgs e)
        {
            // Each channel goes through ConvertToCFXScale and is stored in the profile's Color,
            // with the picker's alpha kept as W. The same four scaled values are sent as
            // color=R,G,B,W. The profile is updated even while settingColors is true; only the
            // send is held back.
            RgbColor blade = ((ColorProfile)this.DataContext).Color;
            blade.R = RgbColor.ConvertToCFXScale(e.Color.R);
            blade.G = RgbColor.ConvertToCFXScale(e.Color.G);
            blade.B = RgbColor.ConvertToCFXScale(e.Color.B);
            blade.W = RgbColor.ConvertToCFXScale(e.Color.A);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"color={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},{RgbColor.ConvertToCFXScale(e.Color.A)}");
            }
        }

        private void cpFoC_SelectedColorChanged(object sender, ColorChangeEventArgs e)
        {
            // Same pattern as the blade handler, for FColor, sent as fcolor.
            RgbColor fColor = ((ColorProfile)this.DataContext).FColor;
            fColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            fColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            fColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            fColor.W = RgbColor.ConvertToCFXScale(e.Color.A);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"fcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},{RgbColor.ConvertToCFXScale(e.Color.A)}");
            }
        }

        private void cpLockup_SelectedColorChanged(object sender, ColorChangeEventArgs e)
        {
            // Same pattern for LColor, sent as lcolor.
            RgbColor lColor = ((ColorProfile)this.DataContext).LColor;
            lColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            lColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            lColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            lColor.W = RgbColor.ConvertToCFXScale(e.Color.A);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"lcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},{RgbColor.ConvertToCFXScale(e.Color.A)}");
            }
        }

        private void cpBolt_SelectedColorChanged(object sender, ColorChangeEventArgs e)
        {
            // Same pattern for BColor, sent as bcolor.
            RgbColor bColor = ((ColorProfile)this.DataContext).BColor;
            bColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            bColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            bColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            bColor.W = RgbColor.ConvertToCFXScale(e.Color.A);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"bcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},{RgbColor.ConvertToCFXScale(e.Color.A)}");
            }
        }

        private void cpCrystal_SelectedColorChanged(object sender, ColorChangeEventArgs e)
        {
            // Same pattern for XColor, sent as xcolor.
            RgbColor xColor = ((ColorProfile)this.DataContext).XColor;
            xColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            xColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            xColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            xColor.W = RgbColor.ConvertToCFXScale(e.Color.A);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"xcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},{RgbColor.ConvertToCFXScale(e.Color.A)}");
            }
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Asks the device to save its colours, then hands subscribers the profile currently in
            // DataContext.
            _CFX.Commands.SaveColors();
            ColorProfileUpdated?.Invoke(this, new ColorProfileUpdatedEventArgs()
            {
                ColorProfile = (ColorProfile)this.DataContext
            });
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Checked and Unchecked both rebuild the whole mask from all four boxes rather than
        /// flipping one digit.
        /// </summary>
        private void Tri_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!settingColors)
                UpdateTri();
        }

        private void Tri_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!settingColors)
                UpdateTri();
        }
        private void UpdateTri()
        {
            // For example, Tri1 and Tri4 checked with the others clear gives "1001". That value is
            // stored in Tridentm and sent as tridentm=1001.
            string triMask = $"{makeInt(Tri1.IsChecked)}{makeInt(Tri2.IsChecked)}{makeInt(Tri3.IsChecked)}{makeInt(Tri4.IsChecked)}";
            ((ColorProfile)this.DataContext).Tridentm = triMask;
            if (!settingColors)
            {
                _CFX.Commands.SendCommand("tridentm=" + triMask);
            }
        }
        private int makeInt(bool? value)
        {
            // Reads .Value, so a checkbox in the indeterminate (null) state throws
            // InvalidOperationException here.
            if(value.Value)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        private void Foc_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!settingColors)
                UpdateFoc();
        }
        private void Foc_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!settingColors)
                UpdateFoc();
        }
        private void UpdateFoc()
        {
            // Builds the mask the same way from Foc1 to Foc4, stores it in MColor and sends it as
            // mcolor.
            string focMask = $"{makeInt(Foc1.IsChecked)}{makeInt(Foc2.IsChecked)}{makeInt(Foc3.IsChecked)}{makeInt(Foc4.IsChecked)}";
            ((ColorProfile)this.DataContext).MColor = focMask;
            if (!settingColors)
            {
                _CFX.Commands.SendCommand("mcolor=" + focMask);
            }
        }

        private void btnShareConfig_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Starts from the "Color" config read through SdService, then overwrites its type and
            // raw content with this profile's. The result is left in App.ImportingConfig before
            // the browse region navigates to QuickImportView.
            ColorProfile profile = (ColorProfile)this.DataContext;
            var config = ReadFromFile("Color", "Color config");
            config.TypeConfig = "ColorConfig";
            config.RawConfig = profile.RawConfig();
            App.ImportingConfig = config;

            RegionManager.RequestNavigate("BrowseRegion", "QuickImportView");
        }

        private CrystalConfig ReadFromFile(string configName, string friendlyName)
        {
            // The config is used as TryReadConfigConfig returns it. Only each CfxProperties
            // entry's ConfigType is changed, set to friendlyName.
            var config = _sdService.TryReadConfigConfig(configName);

            config.CfxProperties.ForEach((m) =>
            {
                m.ConfigType = friendlyName;
            });

            return config;
        }

        private void btnSaveConfig_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saves through the application-wide App.CFX rather than the _CFX passed to the
            // constructor.
            App.CFX.Commands.SaveColors();

        }

        /// <summary>
        /// The E, K, T and D colours carry no W channel: only R, G and B are converted and the
        /// fourth value sent is always 0. When the profile has no colour yet, a new RgbColor is given
        /// to the profile and takes the values.
        /// </summary>
        private void cpEcolor_SelectedColorChanging(object sender, ColorChangeEventArgs e)
        {
            RgbColor eColor = ((ColorProfile)this.DataContext).EColor;
            if (eColor == null)
                eColor = ((ColorProfile)this.DataContext).EColor = new RgbColor();
            eColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            eColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            eColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"ecolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},0");
            }
        }

        private void cpkcolor_SelectedColorChanging(object sender, ColorChangeEventArgs e)
        {
            // Same as the E handler, for KColor, sent as kcolor with a fourth value of 0.
            RgbColor kColor = ((ColorProfile)this.DataContext).KColor;
            if (kColor == null)
                kColor = ((ColorProfile)this.DataContext).KColor = new RgbColor();
            kColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            kColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            kColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"kcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},0");
            }
        }

        private void cptcolor_SelectedColorChanging(object sender, ColorChangeEventArgs e)
        {
            // Same as the E handler, for TColor, sent as tcolor with a fourth value of 0.
            RgbColor tColor = ((ColorProfile)this.DataContext).TColor;
            if (tColor == null)
                tColor = ((ColorProfile)this.DataContext).TColor = new RgbColor();
            tColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            tColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            tColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"tcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},0");
            }
        }

        private void cpdcolor_SelectedColorChanging(object sender, ColorChangeEventArgs e)
        {
            // Same as the E handler, for DColor, sent as dcolor with a fourth value of 0.
            RgbColor dColor = ((ColorProfile)this.DataContext).DColor;
            if (dColor == null)
                dColor = ((ColorProfile)this.DataContext).DColor = new RgbColor();
            dColor.R = RgbColor.ConvertToCFXScale(e.Color.R);
            dColor.G = RgbColor.ConvertToCFXScale(e.Color.G);
            dColor.B = RgbColor.ConvertToCFXScale(e.Color.B);
            if (!settingColors)
            {
                _CFX.Commands.SendCommand($"dcolor={RgbColor.ConvertToCFXScale(e.Color.R)},{RgbColor.ConvertToCFXScale(e.Color.G)},{RgbColor.ConvertToCFXScale(e.Color.B)},0");
            }
        }

        private void txtcname_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return commits. The command is sent first, then the profile's Name is updated.
            // The text goes out as typed, so a comma or "=" in it is passed on unchanged.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                _CFX.Commands.SendCommand("cname=" + txtcname.Text);
                ((ColorProfile)this.DataContext).Name = txtcname.Text;
            }
        }

        private void bntUpdateName_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does the same as pressing Return in the name box, without the key check.
            _CFX.Commands.SendCommand("cname=" + txtcname.Text);
            ((ColorProfile)this.DataContext).Name = txtcname.Text;
        }
    }
}
