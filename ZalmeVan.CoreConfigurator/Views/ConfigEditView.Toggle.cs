using System.Windows;
using System.Windows.Controls.Primitives;

namespace ZalmeVan.CoreConfigurator.Views
{
    public partial class ConfigEditView
    {
        /// <summary>
        /// The switch sits directly in the grid cell, whose DataContext is the row's CfxProperty.
        /// On sends "name=1" and off "name=0"; the local copy keeps the same text.
        /// </summary>
        private async void toggleCheckChanged(object sender, RoutedEventArgs e)
        {
            var value = ((ToggleButton)sender).IsChecked == true ? "1" : "0";
            var parameterName = ((ZalmeVan.FocusNet.Models.CrystalConfig.CfxProperty)((FrameworkElement)((FrameworkElement)sender).Parent).DataContext).Name;
            await _CFX.Commands.SendCommandAsync($"{parameterName}={value}");
            UpdateLocalValue(parameterName, value);
        }
    }
}
