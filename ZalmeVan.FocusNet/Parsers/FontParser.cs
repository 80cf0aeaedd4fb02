/*
 * Builds a SoundFont from a reply. The second space-separated token of the first line, minus one,
 * gives Index, so "font 3" gives 2. The text after the first '/' on the second line gives Name.
 */
using ZalmeVan.FocusNet.Models;
using System;

namespace ZalmeVan.FocusNet.Parsers
{
    internal class FontParser
    {
        public static SoundFont GetSoundFont(string Data)
        {
            var lines = Data.Split('\n');
            var pv = lines[0].Split(' ');

            var index = int.Parse(pv[1]) - 1;
            var Name = lines[1].Split('/')[1];

            return new SoundFont() { Index = index, Name = Name };
        }
    }
}
