/*
 * Holds the blade profile collection that BladeProfilesView clears, refills and binds. The
 * collection is created once in the constructor and then reused.
 */
using ZalmeVan.FocusNet.Models;
using Prism.Commands;
using Prism.Regions;
using System.Collections.ObjectModel;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class BladeProfilesViewModel : ViewModelBase
    {
        public ObservableCollection<BladeProfile> BladeProfiles { get; set; }


        public BladeProfilesViewModel(IRegionManager manager) : base(manager)
        {
            this.BladeProfiles = new ObservableCollection<BladeProfile>();

          
        }
    }
}
