/*
 * A data record: CheckStatus and Firmware strings, a TotalMissing count, CrystalConfig items in
 * ResultSet, and CorrectedConfig as a string.
 */
using ZalmeVan.FocusNet.Models;
using System.Collections.Generic;

namespace ZalmeVan.WebConnector.Models
{
    public class ConfigCheckResult
    {
        public string CheckStatus { get; set; }
        public string Firmware { get; set; }
        public int TotalMissing { get; set; }
        public List<CrystalConfig> ResultSet { get; set; }
        public string CorrectedConfig { get; set; }
    }
}
