namespace ZalmeVan.FocusNet.Models
{
    /// <summary>
    /// Filled by GetPrefs; each index stays 0 when its line is absent from a block.
    /// </summary>
    public class Pref
    {
        public int SoundFontIndex { get; set; }
        public int BladeProfileIndex { get; set; }
        public int ColorProfileIndex { get; set; }
    }
}
