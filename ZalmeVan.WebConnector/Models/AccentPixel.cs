/*
 * A data record with no behaviour: an index, X and Y offsets held as strings, and an
 * AccentPixelSetupId key.
 */
using System;

namespace ZalmeVan.WebConnector.Models
{
    public class AccentPixel
    {
        public int AccentPixelId { get; set; }
        public int Index { get; set; }
        public string OffsetX { get; set; }
        public string OffsetY { get; set; }

        public int AccentPixelSetupId { get; set; }
    }
}
