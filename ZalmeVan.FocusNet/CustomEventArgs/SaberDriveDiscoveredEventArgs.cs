/*
 * Event payload carrying a single string for a discovered-drive event.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class SaberDriveDiscoveredEventArgs
    {
        public string Data { get; set; }
    }
}
