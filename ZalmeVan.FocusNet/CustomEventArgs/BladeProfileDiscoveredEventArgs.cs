/*
 * Event payload that hands one discovered BladeProfile to subscribers.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class BladeProfileDiscoveredEventArgs
    {
        public BladeProfile BladeProfile { get; set; }
    }
}
