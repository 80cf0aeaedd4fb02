namespace ZalmeVan.FocusNet.Models
{
    /// <summary>
    /// Filled by GetPrefs; SoundFontIndex and ColorProfileIndex stay 0 when their line is absent
    /// from a block.
    /// </summary>
    public class Pref
    {
        public int SoundFontIndex { get; set; }
        public int BladeProfileIndex { get; set; }
        public int ColorProfileIndex { get; set; }
    }
}
