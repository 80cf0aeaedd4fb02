/*
 * A data record for a code; ValidUntill and PayPalOrderId are nullable, so a code may have no
 * expiry or order link.
 */
using System;

namespace ZalmeVan.WebConnector.Models
{
    public class DiscountCode
    {
        public int DiscountCodeId { get; set; }
        public string Code { get; set; }
        public string DiscountType { get; set; }
        public string PublishedTo { get; set; }
        public DateTime? ValidUntill { get; set; }
        public int? PayPalOrderId { get; set; }
    }
}
