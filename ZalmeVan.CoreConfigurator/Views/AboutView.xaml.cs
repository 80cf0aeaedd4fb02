/*
 * A left-docked about pane. It builds its XAML content and keeps the FocusApi it is given, but has
 * no behavior of its own.
 */
using ZalmeVan.FocusNet;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Telerik.Windows.Controls.RadDocumentPane, IPaneModel
    {
        private FocusApi _CFX;

        public AboutView(FocusApi CFX)
        {
            InitializeComponent();
            _CFX = CFX;
        }

        public DockState Position => DockState.DockedLeft;
    }
}
