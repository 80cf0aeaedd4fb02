/*
 * Event payload that passes a GraFxConfig through its lowercase config property.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class GraFxDiscoveredEventArgs
    {
        public GraFxConfig config { get; set; }
    }
}
