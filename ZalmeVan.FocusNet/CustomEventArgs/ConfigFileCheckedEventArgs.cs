/*
 * Event payload giving a file path, a status text and a changed flag; both strings start empty
 * rather than null.
 */
namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class ConfigFileCheckedEventArgs
    {
        public string FilePath { get; set; } = "";
        public string Status { get; set; } = "";
        public bool FileChanged { get; set; }
    }
}
