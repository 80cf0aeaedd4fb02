/*
 * Record linking a user to an optional LightSaber and an optional Store. Each link is an id plus a
 * navigation property, with nullable ids where the link may be absent, and the record also carries
 * a Guid identifier.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ZalmeVan.FocusNet.Models
{
    public class UserSaber
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int UserId { get; set; }
        public User User { get; set; }
        public int? LightSaberId { get; set; }
        public LightSaber LightSaber { get; set; }
        public int? StoreId { get; set; }
        public Store Store { get; set; }
        public Guid ZalmeVanNetId { get; set; }
    }
}
