/*
 * Filters a list of configuration properties by a selected category and subcategory. Setting
 * either selection assigns FilteredConfigProperties, and its private setter ignores the assigned
 * value and rebuilds the list from ConfigProperties using the current selections. Both selections
 * must be non-null for any filtering to happen. An empty subcategory matches every subcategory
 * within the category.
 */
using ZalmeVan.CoreConfigurator.Models;
using ZalmeVan.CoreConfigurator.Services;
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class ConfigEditViewModel : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        public ObservableCollection<DataItem> TreeItems { get; set; }
        public ObservableCollection<CfxProperty> ConfigProperties { get; set; }
        private string _selectedCategory;
        public string SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {
                _selectedCategory = value;
                // The assigned value is discarded; the assignment only runs the setter, which
                // recomputes the filtered list from the new selection.
                FilteredConfigProperties = _filteredConfigProperties;
                NotifyPropertyChanged("SelectedCategory");
            }
        }
        private string _selectedSubCategory;
        public string SelectedSubCategory
        {
            get
            {
                return _selectedSubCategory;
            }
            set
            {
                _selectedSubCategory = value;
                FilteredConfigProperties = _filteredConfigProperties;
                NotifyPropertyChanged("SelectedSubCategory");
            }
        }
        private ObservableCollection<CfxProperty> _filteredConfigProperties;
        public ObservableCollection<CfxProperty> FilteredConfigProperties
        {
            get
            {
                return _filteredConfigProperties;
            }
            private set
            {
                // With either selection still null the filtered list is null rather than empty.
                if (SelectedCategory == null || SelectedSubCategory == null)
                {
                    _filteredConfigProperties = null;
                }
                else
                {
                    // ConfigProperties must be non-null here. With Category "Audio" and
                    // SubCategory "" every "Audio" item is kept; with SubCategory "Swing" only
                    // "Audio" items whose SubCategory is "Swing" remain.
                    var filtered = ConfigProperties.Where(m => m.Category == SelectedCategory && (SelectedSubCategory == "" || SelectedSubCategory != "" && m.SubCategory == SelectedSubCategory)).ToList();
                    // Each call builds a new collection, not changing the previous one in place.
                    _filteredConfigProperties = new ObservableCollection<CfxProperty>(filtered);
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public ConfigEditViewModel(IRegionManager manager) : base(manager)
        {
        }
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        internal void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
