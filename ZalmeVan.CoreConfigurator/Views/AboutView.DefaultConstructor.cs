using System.Windows;
using System.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView
    {
        /// <summary>
        /// Loads the markup for this view; named elements are not usable before this call returns.
        /// </summary>
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
