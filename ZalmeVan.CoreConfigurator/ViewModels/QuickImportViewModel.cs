/*
 * Holds the quick import view's state: an identity, a list of import parameters, and separate
 * lists of shareable blade and color configurations. The constructor creates all three
 * collections, so bindings find them non-null. It also attaches a change handler to
 * ImportParameters, whose body is empty.
 */
using ZalmeVan.FocusNet.Models;
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using ZalmeVan.WebConnector.Models;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class QuickImportViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public SimpleIdentity SimpleIdentity { get; set; }

        public ObservableCollection<CfxProperty> ImportParameters { get; set; }

        public ObservableCollection<ShareableConfigViewModel> shareableBladeConfigs { get; set; }
        public ObservableCollection<ShareableConfigViewModel> shareableColorConfigs { get; set; }

        public QuickImportViewModel(IRegionManager manager) : base(manager)
        {            
            this.ImportParameters = new ObservableCollection<CfxProperty>();
            this.shareableBladeConfigs = new ObservableCollection<ShareableConfigViewModel>();
            this.shareableColorConfigs = new ObservableCollection<ShareableConfigViewModel>();




            this.ImportParameters.CollectionChanged += CollectionChanged;
        }

       



        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Plain data record for one shareable configuration. Because it is nested here, it is a
        /// separate type from the same-named class in WhatsLinkedViewModel, and the two cannot
        /// share one collection.
        /// </summary>
        public class ShareableConfigViewModel
        {
            public int Id { get; set; }

            public string Title { get; set; }

            public string Description { get; set; }

            public string Credit { get; set; }

            public string RawConfig { get; set; }

            public DateTime Created { get; set; }

            public int? SimpleIdentityId { get; set; }

            public virtual SimpleIdentity SimpleIdentity { get; set; }

            public bool PublicConfiguration { get; set; } = false;
            /// <summary>
            /// Left unset, this is Visibility.Visible, the enum's default value.
            /// </summary>
            public Visibility EditVisibility { get; set; }

            public string ConfigType { get; set; }
            public string OptimizedColorProfile { get; set; }
        }
    }
}
