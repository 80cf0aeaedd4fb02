/*
 * Holds a ColorProfiles collection created empty at construction. No code in this class adds to
 * it.
 */
using ZalmeVan.FocusNet.Models;
using Prism.Commands;
using Prism.Regions;
using System.Collections.ObjectModel;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class ColorProfilesViewModel : ViewModelBase
    {
        public ObservableCollection<ColorProfile> ColorProfiles { get; set; }

        public ColorProfilesViewModel(IRegionManager manager) : base(manager)
        {
            this.ColorProfiles = new ObservableCollection<ColorProfile>();
        }
    }
}
