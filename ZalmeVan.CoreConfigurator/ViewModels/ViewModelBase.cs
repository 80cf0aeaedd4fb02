/*
 * Base for the view models. It keeps the Prism region manager given at construction, settable only
 * here, and inherits BindableBase change notification.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class ViewModelBase : BindableBase
    {
        public IRegionManager RegionManager { get; private set; }

        public ViewModelBase(IRegionManager manager)
        {
            this.RegionManager = manager;
        }
    }
}
