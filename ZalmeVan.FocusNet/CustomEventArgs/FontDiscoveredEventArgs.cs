/*
 * Event payload carrying one discovered SoundFont to event subscribers.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class FontDiscoveredEventArgs
    {
        public SoundFont Data { get; set; }
    }
}
