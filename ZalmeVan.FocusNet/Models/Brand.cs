/*
 * Plain data record for a brand: an optional id, a name and a website.
 */
namespace ZalmeVan.FocusNet.Models
{
    public class Brand
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Website { get; set; }
    }
}
