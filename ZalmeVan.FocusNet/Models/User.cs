/*
 * Plain data record pairing an integer Id with an Email string.
 */
using System.ComponentModel.DataAnnotations;

namespace ZalmeVan.FocusNet.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Email { get; set; }
    }
}
