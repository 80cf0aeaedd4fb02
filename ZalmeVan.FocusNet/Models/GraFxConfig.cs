/*
 * Data holders for a graphics configuration: its index, its name and its raw text, plus lists of
 * bitmaps and stages. GraFxBitmap pairs a System.Drawing Bitmap with lines of text keyed by
 * integer. GraFxStage holds an accents string and integer count and timing settings. The lists
 * start out null.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ZalmeVan.FocusNet.Models
{
    public class GraFxConfig
    {
        public int Index { get; set; }
        public string Name { get; set; }

        public string GraFxRawConfig { get; set; }
        public List<GraFxBitmap> BitmapImages { get; set; }
        public List<GraFxStage> Stages { get; set; }
    }

    public class GraFxBitmap
    {
        public string Name { get; set; }
        public Bitmap BitmapImage { get; set; }
        public Dictionary<int, List<string>> PixelLines { get; set; }
    }

    public class GraFxStage
    {
        public string Name { get; set; }
        public string Accents { get; set; }
        public int Many { get; set; }
        public int Delay { get; set; }
        public int Stop { get; set; }
        public int Accpulsed { get; set; }
        public int Accpulsel { get; set; }
    }
}
