/*
 * Event payload carrying one string of received data as text.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class SaberDataReceivedEventArgs
    {
        public string Data { get; set; }
    }
}
