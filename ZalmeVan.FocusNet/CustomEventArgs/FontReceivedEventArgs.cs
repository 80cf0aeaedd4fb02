/*
 * Event payload carrying one received SoundFont to event subscribers.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class FontReceivedEventArgs
    {
        public SoundFont Data { get; set; }
    }
}
