/*
 * Event payload carrying a CrystalConfig through its Configuration property.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class RootConfigDiscoveredEventArgs
    {
        public CrystalConfig Configuration { get; set; }
    }
}
