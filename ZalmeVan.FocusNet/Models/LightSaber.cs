/*
 * Plain data record for a saber, which links to its Brand both by the nullable BrandId and by
 * reference.
 */
namespace ZalmeVan.FocusNet.Models
{
    public class LightSaber
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? BrandId { get; set; }
        public Brand Brand { get; set; }
        public string ImageUrl { get; set; }
    }
}
