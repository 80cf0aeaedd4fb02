namespace ZalmeVan.WebConnector.Models
{
    /// <summary>
    /// Term and description pair for the wiki lookup.
    /// </summary>
    public class WikiTerm
    {
        public int WikiTermId { get; set; }
        public string WikiTermName { get; set; }
        public string WikiTermDescr { get; set; }
    }
}
