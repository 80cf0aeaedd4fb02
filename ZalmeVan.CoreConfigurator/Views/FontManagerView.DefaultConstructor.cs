using System.Windows;
using System.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for FontManagerView.xaml
    /// </summary>
    public partial class FontManagerView
    {
        /// <summary>
        /// Loads the markup for this view; named elements in the XAML are not usable before this
        /// call returns.
        /// </summary>
        public FontManagerView()
        {
            InitializeComponent();
        }
    }
}
