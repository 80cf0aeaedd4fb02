/*
 * Event payload pairing a data string with a string naming its type.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class CfXDataEventArgs
    {
        public string Data { get; set; }
        public string DataType { get; set; }
    }
}
