/*
 * Holds the sound font list that SoundFontsView clears and refills. The change handler on that
 * list has an empty body.
 */
using ZalmeVan.FocusNet.Models;
using Prism.Regions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms.Internals;

namespace ZalmeVan.CoreConfigurator.ViewModels
{
    public class SoundFontsViewModel : ViewModelBase
    {
        public ObservableCollection<SoundFont> SoundFonts { get; set; }

        public SoundFontsViewModel(IRegionManager manager) : base(manager)
        {
            this.SoundFonts = new ObservableCollection<SoundFont>();
            this.SoundFonts.CollectionChanged += CollectionChanged;
        }

     

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Returns a new list holding the same SoundFont objects. Adding to or removing from the
        /// copy leaves SoundFonts untouched, but edits to an element show in both.
        /// </summary>
        public List<SoundFont> SoundFontsCopy()
        {
            List<SoundFont> soundFonts = new List<SoundFont>();

            this.SoundFonts.ForEach(m => soundFonts.Add(m));

            return soundFonts;
        }
    }
}
