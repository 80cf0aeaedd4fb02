/*
 * Event payload carrying a single CfxID string to event subscribers.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class CfxIDDiscoveredEventArgs
    {
        public string CfxID { get; set; }
    }
}
