/*
 * Partial code-behind for the color profiles view; the constructor only loads the XAML components.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for ColorProfilesView.xaml
    /// </summary>
    public partial class ColorProfilesView
    {
        public ColorProfilesView()
        {
            InitializeComponent();
        }
    }
}
