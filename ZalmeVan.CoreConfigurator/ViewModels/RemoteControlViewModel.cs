/*
 * View model with no members beyond the region manager it passes to ViewModelBase.
 */
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using Prism.Regions;
using static ZalmeVan.CoreConfigurator.Views.RemoteControlView;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class RemoteControlViewModel : ViewModelBase
    {

        public RemoteControlViewModel(IRegionManager manager) : base(manager)
        {
           

        }

    }
}
