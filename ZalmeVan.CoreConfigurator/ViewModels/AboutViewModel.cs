/*
 * View model with no state of its own; it only hands the region manager to ViewModelBase.
 */
using ZalmeVan.FocusNet.Models;
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using Prism.Regions;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        public AboutViewModel(IRegionManager manager) : base(manager)
        {
        }
    }
}
