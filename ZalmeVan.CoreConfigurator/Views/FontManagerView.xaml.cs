/*
 * A Telerik document pane built from XAML that keeps the injected FocusApi, Prism region manager
 * and SD card service, and tells its host through IPaneModel to dock it on the left.
 */
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.SdCard;
using Prism.Regions;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
    public partial class FontManagerView : RadDocumentPane, IPaneModel
    {
        #region Properties
        private IRegionManager RegionManager { get; set; }
        #endregion

        #region Fields
        private FocusApi _CFX;
        SdService _sdService;
        #endregion

        #region Constructors
        public FontManagerView(FocusApi CFX, IRegionManager manager, SdService sdService)
        {
            // Builds the XAML-defined content before the injected services are stored.
            InitializeComponent();
            _CFX = CFX;
            RegionManager = manager;
            _sdService = sdService;
        }
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Fixed value: the pane always reports DockedLeft.
        /// </summary>
        public DockState Position { get { return DockState.DockedLeft; } }
        #endregion
    }
}
