/*
 * Plain data record for a store: an Id, a name and two web address strings.
 */
using System.ComponentModel.DataAnnotations;

namespace ZalmeVan.FocusNet.Models
{
    public class Store
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string WebSite { get; set; }
        public string WebShop { get; set; }
    }
}
