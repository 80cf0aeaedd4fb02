// Stand-in for Telerik UI for WPF (not served): the dark look of the control suite's theme. The look is dark
// because the views are written for it: they write their text in white. Pane groups, panes, windows, tab
// controls and list boxes get a dark background and light text; Label, CheckBox and RadioButton, which set
// their own text colour, get light text too. Text boxes, combo boxes and buttons keep their own readable look.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    internal static class DarkLook
    {
        private static readonly Brush Background = new SolidColorBrush(Color.FromRgb(0x2D, 0x2D, 0x30));

        private static readonly Brush Text = Brushes.WhiteSmoke;

        public static void Apply(Control control)
        {
            control.Background = Background;
            control.Foreground = Text;
            foreach (var type in new[] { typeof(Label), typeof(CheckBox), typeof(RadioButton) })
                control.Resources[type] = new Style(type) { Setters = { new Setter(Control.ForegroundProperty, Text) } };
        }

        /// <summary>
        /// A tab's content takes its text colour from the tab, whose header stays dark on a light tab, so the
        /// content is given the light text itself.
        /// </summary>
        public static void ApplyToContent(object content)
        {
            if (content is DependencyObject element)
                element.SetValue(TextElement.ForegroundProperty, Text);
        }
    }
}
