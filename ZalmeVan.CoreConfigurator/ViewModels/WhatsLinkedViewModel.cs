/*
 * Holds the same shape of state as QuickImportViewModel: an identity, import parameters, and
 * shareable blade and color configuration lists. Each collection is created in the constructor.
 * The handler attached to ImportParameters has an empty body, so changes to that list do nothing
 * here.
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
    public class WhatsLinkedViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until something assigns it.
        /// </summary>
        public SimpleIdentity SimpleIdentity { get; set; }

        public ObservableCollection<CfxProperty> ImportParameters { get; set; }

        public ObservableCollection<ShareableConfigViewModel> shareableBladeConfigs { get; set; }
        public ObservableCollection<ShareableConfigViewModel> shareableColorConfigs { get; set; }

        public WhatsLinkedViewModel(IRegionManager manager) : base(manager)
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
        /// Its own nested copy of the shareable configuration record. It is a distinct type from
        /// QuickImportViewModel.ShareableConfigViewModel even though the members match.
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

            /// <summary>
            /// A new record starts as not public, and EditVisibility, left unset, defaults to
            /// Visibility.Visible.
            /// </summary>
            public bool PublicConfiguration { get; set; } = false;
            public Visibility EditVisibility { get; set; }

            public string ConfigType { get; set; }
            public string OptimizedColorProfile { get; set; }
        }
    }
}
