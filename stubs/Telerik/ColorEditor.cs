// Stand-in for Telerik UI for WPF (not served): RadColorEditor, a colour swatch with a slider per channel
// (R, G, B, A). Setting SelectedColor, from code or through the sliders, raises SelectedColorChanging.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.ColorEditor;

namespace Telerik.Windows.Controls.ColorEditor
{
    public class ColorChangeEventArgs : EventArgs
    {
        public ColorChangeEventArgs(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadColorEditor : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color), typeof(RadColorEditor),
            new FrameworkPropertyMetadata(Colors.Black, (d, e) => ((RadColorEditor)d).OnSelectedColorChanged()));

        private readonly Slider[] _channels = new Slider[4];
        private readonly Border _swatch = new Border { Width = 40, Margin = new Thickness(0, 0, 5, 0), Background = Brushes.Black };
        private bool _showingColor;

        /// <summary>
        /// This stub builds only a swatch and one 0–255 slider per channel (R, G, B, A), while
        /// Telerik's RadColorEditor also offers a colour spectrum pad and a hex text field for
        /// choosing the colour.
        /// </summary>
        public RadColorEditor()
        {
            var sliders = new StackPanel();
            string[] names = { "R", "G", "B", "A" };
            for (int i = 0; i < 4; i++)
            {
                _channels[i] = new Slider { Minimum = 0, Maximum = 255, Width = 200, IsSnapToTickEnabled = true, TickFrequency = 1 };
                _channels[i].ValueChanged += ChannelChanged;
                var row = new DockPanel();
                var label = new TextBlock { Text = names[i], Width = 15 };
                DockPanel.SetDock(label, Dock.Left);
                row.Children.Add(label);
                row.Children.Add(_channels[i]);
                sliders.Children.Add(row);
            }
            _channels[3].Value = 255;
            var panel = new DockPanel();
            DockPanel.SetDock(_swatch, Dock.Left);
            panel.Children.Add(_swatch);
            panel.Children.Add(sliders);
            Content = panel;
        }

        public event EventHandler<ColorChangeEventArgs> SelectedColorChanging;

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        private void ChannelChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!_showingColor)
                SelectedColor = Color.FromArgb((byte)_channels[3].Value, (byte)_channels[0].Value, (byte)_channels[1].Value, (byte)_channels[2].Value);
        }

        private void OnSelectedColorChanged()
        {
            var color = SelectedColor;
            _showingColor = true;
            _channels[0].Value = color.R;
            _channels[1].Value = color.G;
            _channels[2].Value = color.B;
            _channels[3].Value = color.A;
            _showingColor = false;
            _swatch.Background = new SolidColorBrush(color);
            SelectedColorChanging?.Invoke(this, new ColorChangeEventArgs(color));
        }
    }
}
