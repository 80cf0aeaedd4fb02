/*
 * Checks SdService's config validation and upload analysis against the version 3.1 templates
 * copied to the test output folder. A card file is matched to its template and comes back as one
 * CrystalConfig per block, with the template keys the file lacks left null. Missing lists those
 * keys in property order. SdService is built with null Commands, and these file jobs run with it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;

namespace ZalmeVan.Tests
{
    /// <summary>The config check (the config updater's core) against the shipped templates.</summary>
    public class ConfigTemplateTests
    {
        static readonly string Templates = Path.Combine(AppContext.BaseDirectory, "Configs", "Archives", "3.1");

        static string[] Missing(CrystalConfig config) =>
            config.CfxProperties.Where(m => m.Value == null).Select(m => m.Name).ToArray();

        [Fact]
        public void ValidateConfig_ReportsTheKeysEachCardFileLacks()
        {
            var card = Directory.CreateTempSubdirectory("card").FullName;
            var sd = new SdService(null);
            // This local function is named File and so hides System.IO.File, hence the full name
            // inside it. It also creates subfolders such as 1-Ronin.
            string File(string name, string text)
            {
                var path = Path.Combine(card, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                System.IO.File.WriteAllText(path, text);
                return path;
            }
            var mainKeys = sd.TryReadConfigConfig("Main").CfxProperties.Select(m => m.Name);

            // The main file splits into the main part plus one BladeProfileConfig per [profile=n]
            // block.
            var main = sd.ValidateConfig(File("config.txt", "// main\nvol=70\nbeep=30\n[profile=0]\npname=Blue%20Blade\n[profile=1]\nflks=1\n"), Templates);
            var colors = sd.ValidateConfig(File("colors.txt", "[color=0]\ncolor=0,0,1023,0\nfcolor=1023,1023,1023,0\ncname=Blue\n\n[color=1]\nfcolor=1023,1023,0,0\n"), Templates);
            var font = sd.ValidateConfig(File("1-Ronin/font_config.txt", "start_blade=0 // first\nbolt2=1\n"), Templates).Single();

            Assert.Equal(new[] { "MainConfig", "BladeProfileConfig", "BladeProfileConfig" }, main.Select(m => m.TypeConfig));
            Assert.Equal(mainKeys.Except(new[] { "vol", "beep" }), Missing(main[0]));
            // A block's RawConfig starts at its header and runs up to the next header.
            Assert.Equal(("70", "[profile=0]\npname=Blue%20Blade\n"), (main[0].CfxProperties.Single(m => m.Name == "vol").Value, main[1].RawConfig));
            // The blade template has just pname and flks, so each profile block lacks only the one
            // it does not set.
            Assert.Equal(new[] { "flks" }, Missing(main[1]));
            Assert.Equal(new[] { "pname" }, Missing(main[2]));

            Assert.Equal(new[] { "[color=0]", "[color=1]" }, colors.Select(m => m.Name));
            Assert.Equal(new[] { "bcolor", "lcolor", "xcolor", "ecolor", "kcolor", "tcolor", "dcolor", "mcolor", "tridentm" }, Missing(colors[0]));
            Assert.Equal(new[] { "color", "bcolor", "lcolor", "xcolor", "ecolor", "kcolor", "tcolor", "dcolor", "mcolor", "tridentm", "cname" }, Missing(colors[1]));
            // Keys that a color block lacks take that block's fcolor as their ExampleValue. Block
            // 1 sets only fcolor, so even color is missing there.
            Assert.All(colors[1].CfxProperties.Where(m => m.Value == null), m => Assert.Equal("1023,1023,0,0", m.ExampleValue));

            Assert.Equal(new[] { "start_color" }, Missing(font));
            // The trailing comment is stripped from the value, and bolt2 lands at index 2 of the
            // font's properties.
            Assert.Equal(("0", "1"), (font.CfxProperties[0].Value, font.CfxProperties[2].Value));

            // special.txt gives one config with no properties, while prefs.txt gives null instead
            // of a list.
            Assert.Empty(sd.ValidateConfig(File("special.txt", "x=1\n"), Templates).Single().CfxProperties);
            Assert.Null(sd.ValidateConfig(File("prefs.txt", "[font=0]\nprofile=0\n"), Templates));
            Directory.Delete(card, true);
        }

        [Fact]
        public void AnalyseUploadedConfig_MainWithoutProfiles_UnknownType()
        {
            var sd = new SdService(null);

            // Text with no [profile] block still yields exactly one config, the main part.
            var main = Assert.Single(sd.AnalyseUploadedConfig("vol=1\n", "Main", Templates));
            Assert.Equal("1", main.CfxProperties.Single(m => m.Name == "vol").Value);
            // The type Prefs gives null.
            Assert.Null(sd.AnalyseUploadedConfig("vol=1", "Prefs", Templates));
        }
    }
}
