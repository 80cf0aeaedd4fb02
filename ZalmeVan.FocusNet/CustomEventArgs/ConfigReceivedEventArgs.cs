/*
 * Event payload carrying a received configuration as one General instance.
 */
using ZalmeVan.FocusNet.Models;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class ConfigReceivedEventArgs
    {
        public General Data { get; set; }
    }
}
