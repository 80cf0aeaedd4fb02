/*
 * The identity record SimpleIdentityService reads, creates and updates; that service fills only
 * Email, VisibleName and Created, so the id stays 0 and the licence fields stay null.
 */
using System;

namespace ZalmeVan.WebConnector.Models
{
    public class SimpleIdentity
    {
        public int SimpleIdentityId { get; set; }
        public string Email { get; set; }
        public DateTime Created { get; set; }
        public string VisibleName { get; set; }
        public string Licence { get; set; }
        public DateTime? LicenceStarted { get; set; }
        public DateTime? LicenceUntil { get; set; }
    }
}
