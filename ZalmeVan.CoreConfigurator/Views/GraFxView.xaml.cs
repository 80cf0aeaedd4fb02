/*
 * Previews a pixel-strip animation and lets the user pick which profile and bitmap feed it.
 * Profiles come from the app-wide App.GraFxConfigs list and are loaded into the view model on load
 * and on the data-read event. Picking a profile sets App.SelectedGraFxConfig, and the
 * config-changed event then refills the bitmap choices from it. Picking a bitmap loads its rows
 * into shared fields, shows one ellipse per bitmap column, takes the timer interval from the
 * matching stage and starts the timer. Each tick then pushes one row of 170 colors into the view
 * model, moving upward through the rows.
 */
using ZalmeVan.CoreConfigurator.ViewModels;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for GraFxView.xaml
    /// </summary>
    public partial class GraFxView : RadDocumentPane, IPaneModel
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread rather than the UI thread,
        /// which is why TimerElapsed goes through the Dispatcher. Its Interval is in milliseconds,
        /// one bitmap row per tick.
        /// </summary>
        private System.Timers.Timer timer;

        ZalmeVan.FocusNet.FocusApi _CFX;
        /// <summary>
        /// Maps a row index to that row's color strings, one per pixel, taken from the chosen
        /// bitmap's PixelLines. TimerElapsed reads entries 0 to 169 of a row, so each row it shows
        /// needs at least 170 strings that ColorConverter can parse.
        /// </summary>
        Dictionary<int, List<string>> animationLinesForBitmap;

        /// <summary>
        /// Bitmap height, the number of rows playback cycles through; it stays 0 until a bitmap is
        /// chosen.
        /// </summary>
        int maxLines;
        /// <summary>
        /// Bitmap width, which sets how many of the 170 ellipses stay visible.
        /// </summary>
        int maxWidth;
        /// <summary>
        /// Row the next tick will show; it counts down from maxLines - 1 to 0 and then wraps.
        /// </summary>
        int lineIndex;

        /// <summary>
        /// Wires the pane to its view model and to the app-wide events. The timer is created here
        /// but not started, so nothing animates until a bitmap is picked or Play is clicked.
        /// </summary>
        public GraFxView(FocusApi CFX, GraFxViewModel viewModel)
        {
            InitializeComponent();
            // Every handler below reaches the view model through DataContext and checks its type
            // first. If DataContext held another type, those handlers would do nothing.
            DataContext = viewModel;

            _CFX = CFX;

            // 25 ms is the default tick, which is 40 rows per second. ComboBox_SelectionChanged
            // replaces it with the selected stage's delay when there is one.
            timer = new System.Timers.Timer { Interval = 25 };

            timer.Elapsed += TimerElapsed;

            // Both App events lead back into this pane. A data read rebuilds the profile list, and
            // a config change refills the bitmap choices for the selected profile.
            App.CfxSaberDataRead += SaberDataRead;
            App.GraFxConfigChanged += GraFxConfigChanged;

            // InvokeAsync queues this work on the UI thread to run after the constructor returns.
            // The loop covers pxl1 to pxl170, matching the 170 colors set on each tick.
            this.Dispatcher.InvokeAsync(() =>
          {
              for (int i = 1; i < 171; i++)
              {
                  // FindName resolves the ellipse by its XAML name, and the cast expects each of
                  // the 170 names to exist as an Ellipse.
                  var ell = (Ellipse)this.FindName($"pxl{i}");

                  BlurEffect myBlurEffect = new BlurEffect();
                  myBlurEffect.KernelType = KernelType.Gaussian;
                  myBlurEffect.Radius = 3;

                  // Each ellipse gets its own Gaussian blur of radius 3, which softens the edges
                  // of each dot.
                  ell.Effect = myBlurEffect;
              }
          });
        }

        /// <summary>
        /// Runs when App.CfxSaberDataRead fires. It repeats the same rebuild from App.GraFxConfigs
        /// that happens when the pane loads.
        /// </summary>
        private void SaberDataRead(object sender, EventArgs e)
        {
            GetGraFxConfigs();
        }

        /// <summary>
        /// Shows one animation frame. It copies the colors of row lineIndex into Color0 to Color169
        /// and then steps lineIndex down by one. Dispatcher.Invoke blocks the timer thread until
        /// the UI thread has applied the frame, because DataContext and the new brushes belong to
        /// the UI thread.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // When the map is null (no bitmap chosen), the check stops before the indexer, so
                // nothing is drawn. Otherwise the dictionary indexer throws if lineIndex is not a
                // key, so every row from 0 to maxLines - 1 must be present. Entry i of the row
                // becomes Color i, and ConvertFromString accepts forms such as "#FF0000" or named
                // colors.
                if (animationLinesForBitmap != null && animationLinesForBitmap[lineIndex] != null && this.DataContext is GraFxViewModel)
                {
                    (this.DataContext as GraFxViewModel).Color0 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][0]));
                    (this.DataContext as GraFxViewModel).Color1 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][1]));
                    (this.DataContext as GraFxViewModel).Color2 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][2]));
                    (this.DataContext as GraFxViewModel).Color3 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][3]));
                    (this.DataContext as GraFxViewModel).Color4 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][4]));
                    (this.DataContext as GraFxViewModel).Color5 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][5]));
                    (this.DataContext as GraFxViewModel).Color6 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][6]));
                    (this.DataContext as GraFxViewModel).Color7 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][7]));
                    (this.DataContext as GraFxViewModel).Color8 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][8]));
                    (this.DataContext as GraFxViewModel).Color9 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][9]));
                    (this.DataContext as GraFxViewModel).Color10 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][10]));
                    (this.DataContext as GraFxViewModel).Color11 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][11]));
                    (this.DataContext as GraFxViewModel).Color12 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][12]));
                    (this.DataContext as GraFxViewModel).Color13 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][13]));
                    (this.DataContext as GraFxViewModel).Color14 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][14]));
                    (this.DataContext as GraFxViewModel).Color15 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][15]));
                    (this.DataContext as GraFxViewModel).Color16 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][16]));
                    (this.DataContext as GraFxViewModel).Color17 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][17]));
                    (this.DataContext as GraFxViewModel).Color18 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][18]));
                    (this.DataContext as GraFxViewModel).Color19 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][19]));
                    (this.DataContext as GraFxViewModel).Color20 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][20]));
                    (this.DataContext as GraFxViewModel).Color21 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][21]));
                    (this.DataContext as GraFxViewModel).Color22 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][22]));
                    (this.DataContext as GraFxViewModel).Color23 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][23]));
                    (this.DataContext as GraFxViewModel).Color24 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][24]));
                    (this.DataContext as GraFxViewModel).Color25 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][25]));
                    (this.DataContext as GraFxViewModel).Color26 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][26]));
                    (this.DataContext as GraFxViewModel).Color27 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][27]));
                    (this.DataContext as GraFxViewModel).Color28 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][28]));
                    (this.DataContext as GraFxViewModel).Color29 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][29]));
                    (this.DataContext as GraFxViewModel).Color30 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][30]));
                    (this.DataContext as GraFxViewModel).Color31 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][31]));
                    (this.DataContext as GraFxViewModel).Color32 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][32]));
                    (this.DataContext as GraFxViewModel).Color33 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][33]));
                    (this.DataContext as GraFxViewModel).Color34 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][34]));
                    (this.DataContext as GraFxViewModel).Color35 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][35]));
                    (this.DataContext as GraFxViewModel).Color36 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][36]));
                    (this.DataContext as GraFxViewModel).Color37 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][37]));
                    (this.DataContext as GraFxViewModel).Color38 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][38]));
                    (this.DataContext as GraFxViewModel).Color39 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][39]));
                    (this.DataContext as GraFxViewModel).Color40 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][40]));
                    (this.DataContext as GraFxViewModel).Color41 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][41]));
                    (this.DataContext as GraFxViewModel).Color42 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][42]));
                    (this.DataContext as GraFxViewModel).Color43 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][43]));
                    (this.DataContext as GraFxViewModel).Color44 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][44]));
                    (this.DataContext as GraFxViewModel).Color45 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][45]));
                    (this.DataContext as GraFxViewModel).Color46 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][46]));
                    (this.DataContext as GraFxViewModel).Color47 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][47]));
                    (this.DataContext as GraFxViewModel).Color48 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][48]));
                    (this.DataContext as GraFxViewModel).Color49 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][49]));
                    (this.DataContext as GraFxViewModel).Color50 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][50]));
                    (this.DataContext as GraFxViewModel).Color51 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][51]));
                    (this.DataContext as GraFxViewModel).Color52 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][52]));
                    (this.DataContext as GraFxViewModel).Color53 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][53]));
                    (this.DataContext as GraFxViewModel).Color54 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][54]));
                    (this.DataContext as GraFxViewModel).Color55 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][55]));
                    (this.DataContext as GraFxViewModel).Color56 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][56]));
                    (this.DataContext as GraFxViewModel).Color57 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][57]));
                    (this.DataContext as GraFxViewModel).Color58 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][58]));
                    (this.DataContext as GraFxViewModel).Color59 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][59]));
                    (this.DataContext as GraFxViewModel).Color60 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][60]));
                    (this.DataContext as GraFxViewModel).Color61 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][61]));
                    (this.DataContext as GraFxViewModel).Color62 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][62]));
                    (this.DataContext as GraFxViewModel).Color63 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][63]));
                    (this.DataContext as GraFxViewModel).Color64 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][64]));
                    (this.DataContext as GraFxViewModel).Color65 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][65]));
                    (this.DataContext as GraFxViewModel).Color66 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][66]));
                    (this.DataContext as GraFxViewModel).Color67 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][67]));
                    (this.DataContext as GraFxViewModel).Color68 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][68]));
                    (this.DataContext as GraFxViewModel).Color69 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][69]));
                    (this.DataContext as GraFxViewModel).Color70 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][70]));
                    (this.DataContext as GraFxViewModel).Color71 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][71]));
                    (this.DataContext as GraFxViewModel).Color72 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][72]));
                    (this.DataContext as GraFxViewModel).Color73 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][73]));
                    (this.DataContext as GraFxViewModel).Color74 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][74]));
                    (this.DataContext as GraFxViewModel).Color75 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][75]));
                    (this.DataContext as GraFxViewModel).Color76 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][76]));
                    (this.DataContext as GraFxViewModel).Color77 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][77]));
                    (this.DataContext as GraFxViewModel).Color78 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][78]));
                    (this.DataContext as GraFxViewModel).Color79 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][79]));
                    (this.DataContext as GraFxViewModel).Color80 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][80]));
                    (this.DataContext as GraFxViewModel).Color81 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][81]));
                    (this.DataContext as GraFxViewModel).Color82 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][82]));
                    (this.DataContext as GraFxViewModel).Color83 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][83]));
                    (this.DataContext as GraFxViewModel).Color84 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][84]));
                    (this.DataContext as GraFxViewModel).Color85 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][85]));
                    (this.DataContext as GraFxViewModel).Color86 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][86]));
                    (this.DataContext as GraFxViewModel).Color87 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][87]));
                    (this.DataContext as GraFxViewModel).Color88 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][88]));
                    (this.DataContext as GraFxViewModel).Color89 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][89]));
                    (this.DataContext as GraFxViewModel).Color90 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][90]));
                    (this.DataContext as GraFxViewModel).Color91 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][91]));
                    (this.DataContext as GraFxViewModel).Color92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][92]));
                    (this.DataContext as GraFxViewModel).Color93 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][93]));
                    (this.DataContext as GraFxViewModel).Color94 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][94]));
                    (this.DataContext as GraFxViewModel).Color95 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][95]));
                    (this.DataContext as GraFxViewModel).Color96 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][96]));
                    (this.DataContext as GraFxViewModel).Color97 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][97]));
                    (this.DataContext as GraFxViewModel).Color98 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][98]));
                    (this.DataContext as GraFxViewModel).Color99 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][99]));
                    (this.DataContext as GraFxViewModel).Color100 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][100]));
                    (this.DataContext as GraFxViewModel).Color101 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][101]));
                    (this.DataContext as GraFxViewModel).Color102 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][102]));
                    (this.DataContext as GraFxViewModel).Color103 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][103]));
                    (this.DataContext as GraFxViewModel).Color104 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][104]));
                    (this.DataContext as GraFxViewModel).Color105 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][105]));
                    (this.DataContext as GraFxViewModel).Color106 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][106]));
                    (this.DataContext as GraFxViewModel).Color107 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][107]));
                    (this.DataContext as GraFxViewModel).Color108 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][108]));
                    (this.DataContext as GraFxViewModel).Color109 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][109]));
                    (this.DataContext as GraFxViewModel).Color110 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][110]));
                    (this.DataContext as GraFxViewModel).Color111 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][111]));
                    (this.DataContext as GraFxViewModel).Color112 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][112]));
                    (this.DataContext as GraFxViewModel).Color113 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][113]));
                    (this.DataContext as GraFxViewModel).Color114 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][114]));
                    (this.DataContext as GraFxViewModel).Color115 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][115]));
                    (this.DataContext as GraFxViewModel).Color116 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][116]));
                    (this.DataContext as GraFxViewModel).Color117 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][117]));
                    (this.DataContext as GraFxViewModel).Color118 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][118]));
                    (this.DataContext as GraFxViewModel).Color119 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][119]));
                    (this.DataContext as GraFxViewModel).Color120 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][120]));
                    (this.DataContext as GraFxViewModel).Color121 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][121]));
                    (this.DataContext as GraFxViewModel).Color122 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][122]));
                    (this.DataContext as GraFxViewModel).Color123 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][123]));
                    (this.DataContext as GraFxViewModel).Color124 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][124]));
                    (this.DataContext as GraFxViewModel).Color125 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][125]));
                    (this.DataContext as GraFxViewModel).Color126 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][126]));
                    (this.DataContext as GraFxViewModel).Color127 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][127]));
                    (this.DataContext as GraFxViewModel).Color128 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][128]));
                    (this.DataContext as GraFxViewModel).Color129 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][129]));
                    (this.DataContext as GraFxViewModel).Color130 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][130]));
                    (this.DataContext as GraFxViewModel).Color131 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][131]));
                    (this.DataContext as GraFxViewModel).Color132 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][132]));
                    (this.DataContext as GraFxViewModel).Color133 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][133]));
                    (this.DataContext as GraFxViewModel).Color134 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][134]));
                    (this.DataContext as GraFxViewModel).Color135 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][135]));
                    (this.DataContext as GraFxViewModel).Color136 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][136]));
                    (this.DataContext as GraFxViewModel).Color137 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][137]));
                    (this.DataContext as GraFxViewModel).Color138 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][138]));
                    (this.DataContext as GraFxViewModel).Color139 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][139]));
                    (this.DataContext as GraFxViewModel).Color140 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][140]));
                    (this.DataContext as GraFxViewModel).Color141 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][141]));
                    (this.DataContext as GraFxViewModel).Color142 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][142]));
                    (this.DataContext as GraFxViewModel).Color143 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][143]));
                    (this.DataContext as GraFxViewModel).Color144 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][144]));
                    (this.DataContext as GraFxViewModel).Color145 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][145]));
                    (this.DataContext as GraFxViewModel).Color146 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][146]));
                    (this.DataContext as GraFxViewModel).Color147 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][147]));
                    (this.DataContext as GraFxViewModel).Color148 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][148]));
                    (this.DataContext as GraFxViewModel).Color149 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][149]));
                    (this.DataContext as GraFxViewModel).Color150 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][150]));
                    (this.DataContext as GraFxViewModel).Color151 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][151]));
                    (this.DataContext as GraFxViewModel).Color152 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][152]));
                    (this.DataContext as GraFxViewModel).Color153 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][153]));
                    (this.DataContext as GraFxViewModel).Color154 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][154]));
                    (this.DataContext as GraFxViewModel).Color155 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][155]));
                    (this.DataContext as GraFxViewModel).Color156 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][156]));
                    (this.DataContext as GraFxViewModel).Color157 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][157]));
                    (this.DataContext as GraFxViewModel).Color158 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][158]));
                    (this.DataContext as GraFxViewModel).Color159 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][159]));
                    (this.DataContext as GraFxViewModel).Color160 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][160]));
                    (this.DataContext as GraFxViewModel).Color161 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][161]));
                    (this.DataContext as GraFxViewModel).Color162 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][162]));
                    (this.DataContext as GraFxViewModel).Color163 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][163]));
                    (this.DataContext as GraFxViewModel).Color164 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][164]));
                    (this.DataContext as GraFxViewModel).Color165 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][165]));
                    (this.DataContext as GraFxViewModel).Color166 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][166]));
                    (this.DataContext as GraFxViewModel).Color167 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][167]));
                    (this.DataContext as GraFxViewModel).Color168 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][168]));
                    (this.DataContext as GraFxViewModel).Color169 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(animationLinesForBitmap[lineIndex][169]));
                }

                // The decrement runs on every tick, even when the check above skipped drawing, so
                // rows play from the bottom (height - 1) up to row 0.
                lineIndex--;

                // Wraps to the bottom row. With maxLines 3 the order is 2, 1, 0, 2, 1, 0. When no
                // bitmap has been chosen, maxLines is 0, so lineIndex stays at -1 on every tick
                // and the null check keeps the frame empty.
                if (lineIndex < 0)
                    lineIndex = maxLines - 1;
            });
        }

        /// <summary>
        /// Docking side reported through IPaneModel, which places this pane docked on the left.
        /// </summary>
        public DockState Position => DockState.DockedLeft;

        private void RadPane_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fills the profile list when the pane first appears. It awaits nothing, so the whole body
        /// runs synchronously inside the Loaded event.
        /// </summary>
        private async void RadDocumentPane_Loaded(object sender, RoutedEventArgs e)
        {
            GetGraFxConfigs();
        }

        /// <summary>
        /// Rebuilds the view model's stage list and profile list from App.GraFxConfigs and
        /// reselects App.SelectedGraFxConfig. All view-model work goes through Dispatcher.Invoke,
        /// so it can be called from the event thread as well as the UI thread.
        /// </summary>
        void GetGraFxConfigs()
        {
            // When App.GraFxConfigs is null, the view model keeps its old lists. The same holds
            // for an empty list, because the ForEach body then never runs.
            if (App.GraFxConfigs != null)
            {
                // The body never uses config and rebuilds both lists in full on each pass. With N
                // configs the rebuild runs N times, but each pass clears first, so the result
                // matches a single pass.
                App.GraFxConfigs.ForEach(config =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The stage list always becomes the six fixed entries Preon, Poweron,
                        // Normal, Lockup, Poweroff and Postoff, in that order, whatever the
                        // configs contain.
                        if (this.DataContext is GraFxViewModel)
                        {
                            (this.DataContext as GraFxViewModel).GraFxConfigs?.Clear();
                            (this.DataContext as GraFxViewModel).GraFxStages?.Clear();

                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Preon" });
                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Poweron" });
                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Normal" });
                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Lockup" });
                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Poweroff" });
                            (this.DataContext as GraFxViewModel).GraFxStages.Add(new GraFxStage { Name = "Postoff" });

                            // Profiles are added sorted ascending by Index. OrderBy is a stable
                            // sort, so configs with equal Index keep their order from
                            // App.GraFxConfigs.
                            App.GraFxConfigs?.OrderBy(m => m.Index)?.ToList()?.ForEach(m => (this.DataContext as GraFxViewModel).GraFxConfigs.Add(m));

                            // Restores the list box selection after the refresh, so the box still
                            // shows the app's current profile.
                            if (App.SelectedGraFxConfig != null)
                            {
                                // Clearing before adding leaves the list box with exactly one
                                // selected item.
                                this.rlbGraFxProfiles.SelectedItems.Clear();
                                this.rlbGraFxProfiles.SelectedItems.Add(App.SelectedGraFxConfig);
                            }
                        }
                    });

                });
            }
        }

        /// <summary>
        /// Records the profile the user picked as App.SelectedGraFxConfig, the value
        /// GraFxConfigChanged and the refresh above both read. Deselections (no added items) and
        /// changes made while App.IsAddingProfile is set leave it unchanged. If several items are
        /// added at once, only the first one counts.
        /// </summary>
        private void rlbGraFxProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && !App.IsAddingProfile)
            {
                // The cast relies on the list box holding GraFxConfig items, which is what
                // GetGraFxConfigs puts into the bound GraFxConfigs list.
                var item = (GraFxConfig)e.AddedItems[0];

                var cId = item.Index;

                // This is the value GetGraFxConfigs puts back into the list box selection on every
                // refresh.
                App.SelectedGraFxConfig = item;
            }
        }

        /// <summary>
        /// Replaces the bitmap choices with the BitmapImages of App.SelectedGraFxConfig, so
        /// App.SelectedGraFxConfig must be set before App.GraFxConfigChanged fires.
        /// ComboBox_SelectionChanged later looks up the chosen bitmap by name in this list.
        /// </summary>
        private void GraFxConfigChanged(object sender, EventArgs e)
        {
            if (this.DataContext is GraFxViewModel)
            {
                (this.DataContext as GraFxViewModel).AvailableBitmapsForStage?.Clear();

                // Bitmaps are added in the order they appear in BitmapImages.
                App.SelectedGraFxConfig.BitmapImages.ForEach(m => (this.DataContext as GraFxViewModel).AvailableBitmapsForStage.Add(m));
            }
        }

        /// <summary>
        /// Loads the chosen bitmap into the playback fields, starts the timer, shows as many
        /// ellipses as the bitmap is wide, and takes the tick interval from the matching stage of
        /// the selected profile. A null SelectedValue, for example after the list is cleared,
        /// changes nothing and leaves the timer as it was.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string stringSelected;

            // The text of the selected value is what gets compared with each bitmap's Name below.
            var selectedVal = ((ComboBox)sender).SelectedValue;

            if (selectedVal != null)
            {
                stringSelected = selectedVal.ToString();

                // The match is exact and case-sensitive. If two bitmaps share a name, the first
                // one in AvailableBitmapsForStage is used.
                var bm = (this.DataContext as GraFxViewModel).AvailableBitmapsForStage.Where(m => m.Name == stringSelected)?.FirstOrDefault();

                // All three fields are replaced before the timer starts, so the first tick already
                // reads the new bitmap.
                animationLinesForBitmap = bm.PixelLines;
                maxLines = bm.BitmapImage.Height;
                maxWidth = bm.BitmapImage.Width;
                // Playback starts at the last row. For a bitmap 120 rows high, the first frame
                // shows row 119.
                lineIndex = maxLines - 1;

                // Playback starts at once. The interval for this bitmap is set a few lines below,
                // within the same handler.
                timer.Start();

                // This handler already runs on the UI thread, so Dispatcher.Invoke runs the block
                // synchronously before returning.
                this.Dispatcher.Invoke(() =>
                {
                    (this.DataContext as GraFxViewModel).ErrorMsg = "No errors";

                    // Ellipse pxl i shows entry i - 1, so it is shown while i is at most the image
                    // width. For a width of 60, pxl1 to pxl60 are visible and the rest are hidden.
                    for (int i = 1; i < 171; i++)
                    {
                        var ell = (Ellipse)this.FindName($"pxl{i}");

                        if (i <= maxWidth)
                        {
                            ell.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Hidden keeps the ellipse's layout space, unlike Collapsed, so the
                            // remaining dots keep their positions when the width changes.
                            ell.Visibility = Visibility.Hidden;
                        }
                    }

                    // The stage key is taken from lowercase substrings of the bitmap name. If no
                    // substring matches, the key stays empty, which makes the stage lookup below
                    // find nothing.
                    string stageName = "";

                    // The checks are independent ifs, so the last match wins. A name containing
                    // both "normal" and "lockup" gets the key "lockup". string.Contains is ordinal
                    // and case-sensitive here, so "Preon" with a capital P matches none of them.
                    if(stringSelected.Contains("preon"))
                    {
                        stageName = "preon";
                    }
                    if (stringSelected.Contains("poweron"))
                    {
                        stageName = "poweron";
                    }
                    if (stringSelected.Contains("normal"))
                    {
                        stageName = "normal";
                    }
                    if (stringSelected.Contains("poweroff"))
                    {
                        stageName = "poweroff";
                    }
                    // The name is searched for "pstoff", but the key stored is "postoff", which is
                    // what the stage lookup compares against.
                    if (stringSelected.Contains("pstoff"))
                    {
                        stageName = "postoff";
                    }
                    if (stringSelected.Contains("forever"))
                    {
                        stageName = "forever";
                    }
                    if (stringSelected.Contains("lockup"))
                    {
                        stageName = "lockup";
                    }

                    (this.DataContext as GraFxViewModel).SelectedGraFxStage = App.SelectedGraFxConfig.Stages?.Where(m => stageName != "" && m.Name.ToLower().Contains(stageName))?.FirstOrDefault();

                    // The lookup just above picks the first stage in
                    // App.SelectedGraFxConfig.Stages whose lowercased name contains the key. A
                    // Delay of 0 falls back to 25 ms. Any other Delay becomes the milliseconds per
                    // row; for example, Delay 40 gives 25 rows per second, so a 100-row bitmap
                    // loops every 4 seconds. If no stage is found, only the error message is set
                    // and the timer keeps its previous interval.
                    if ((this.DataContext as GraFxViewModel).SelectedGraFxStage != null)
                        if ((this.DataContext as GraFxViewModel).SelectedGraFxStage.Delay == 0)
                            timer.Interval = 25;
                        else
                            timer.Interval = (this.DataContext as GraFxViewModel).SelectedGraFxStage.Delay;
                    else
                        (this.DataContext as GraFxViewModel).ErrorMsg = "Stage-configuration not found in GraFx/Pixies configuration file!";
                });
            }
        }

        /// <summary>
        /// Resumes from the current lineIndex. Before any bitmap has been chosen, the ticks run but
        /// draw nothing.
        /// </summary>
        private void PlayClick(object sender, RoutedEventArgs e)
        {
            timer.Start();
        }

        /// <summary>
        /// Stopping also rewinds, so the next Play starts again from the bottom row, maxLines - 1,
        /// rather than where playback paused.
        /// </summary>
        private void StopClick(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            lineIndex = maxLines - 1;
        }
    }
}
