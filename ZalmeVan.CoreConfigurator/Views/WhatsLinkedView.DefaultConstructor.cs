using System.Windows;
using System.Windows.Controls;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for WhatsLinkedView.xaml
    /// </summary>
    public partial class WhatsLinkedView
    {
        /// <summary>
        /// Loads the markup for this view; named elements in the XAML are not usable before this
        /// call returns.
        /// </summary>
        public WhatsLinkedView()
        {
            InitializeComponent();
        }
    }
}
