/*
 * Carries no state of its own; its constructor only forwards the region manager to ViewModelBase.
 */
using ZalmeVan.FocusNet.Models;
using ZalmeVan.WebConnector.Models;
using Prism.Regions;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class FontManagerViewModel : ViewModelBase
    {        

        public FontManagerViewModel(IRegionManager manager) : base(manager)
        {
          
           
          
          
           
        }
    }
}
