/*
 * A plain data record: an id, name, credit and description around a RawConfig carried as a string.
 */
namespace ZalmeVan.WebConnector.Models
{
    public class ColorProfileCollection
    {
        public int ColorProfileCollectionId { get; set; }
        public string Name { get; set; }
        public string RawConfig { get; set; }
        public string Credit { get; set; }
        public string Description { get; set; }
    }
}
