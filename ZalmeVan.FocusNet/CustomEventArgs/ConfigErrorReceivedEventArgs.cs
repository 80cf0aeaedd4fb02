/*
 * Event payload carrying a configuration error as a single string.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class ConfigErrorReceivedEventArgs
    {
        public string Data { get; set; }
    }
}
