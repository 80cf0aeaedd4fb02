/*
 * A data record pairing a Tag string with two integer keys, ConfigTagId and Id.
 */
namespace ZalmeVan.WebConnector.Models
{
    public class ConfigTag
    {
        public int ConfigTagId { get; set; }
        public string Tag { get; set; }
        public int Id { get; set; }
    }
}
