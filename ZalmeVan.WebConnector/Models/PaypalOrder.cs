/*
 * An order record with status, id and intent strings plus a list of PayPallLink entries, each
 * holding Rel, Href and Method strings.
 */
using System.Collections.Generic;

namespace ZalmeVan.WebConnector.Models
{
    public class PaypalOrder
    {
        public string Status { get; set; }
        public string Id { get; set; }
        public string Intent { get; set; }
        public List<PayPallLink> Links { get; set; }

        /// <summary>
        /// This is the only constructor, so every order is built with all four values, and orderId
        /// is stored in Id.
        /// </summary>
        public PaypalOrder(string status, string orderId, string intent, List<PayPallLink> links)
        {
            Links = new List<PayPallLink>();
            Status = status;
            Id = orderId;
            Intent = intent;
            Links = links;
        }
    }

    public class PayPallLink
    {
        public string Rel { get; set; }
        public string Href { get; set; }
        public string Method { get; set; }
    }
}
