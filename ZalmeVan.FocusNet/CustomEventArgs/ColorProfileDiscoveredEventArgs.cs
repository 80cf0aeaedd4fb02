/*
 * Event payload that passes one discovered ColorProfile to subscribers.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class ColorProfileDiscoveredEventArgs
    {
        public ColorProfile Data { get; set; }
    }
}
