/*
 * The configuration record ConfigsService lists, creates, updates and deletes; UpdateConfig places
 * Id in the URL, and RawConfig carries the configuration as a string.
 */
using System;
using System.Collections.Generic;

namespace ZalmeVan.WebConnector.Models
{
    public class ShareableConfig
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Credit { get; set; }
        public string RawConfig { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Nullable, so a configuration may have no linked identity; SimpleIdentity holds the full
        /// record when the JSON includes it.
        /// </summary>
        public int? SimpleIdentityId { get; set; }
        public virtual SimpleIdentity SimpleIdentity { get; set; }
        public bool PublicConfiguration { get; set; }
        public string ConfigType { get; set; }
        public string OptimizedColorProfile { get; set; }
        public string VideoUrl { get; set; }
        /// <summary>
        /// Tags are plain strings here, not ConfigTag objects.
        /// </summary>
        public virtual List<string> ConfigTags { get; set; }
    }
}
