/*
 * View model with no members of its own beyond what ViewModelBase provides.
 */
using ZalmeVan.FocusNet.Models;
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using Prism.Regions;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class UpdaterViewModel : ViewModelBase
    {        

        public UpdaterViewModel(IRegionManager manager) : base(manager)
        {


        }
    }
}
