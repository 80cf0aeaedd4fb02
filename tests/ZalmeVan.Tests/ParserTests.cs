/*
 * Pins down the parsing rules that the board and SD-card tests rely on, calling FocusNet's parsers
 * and models directly with no board. Each test feeds a short literal text and checks what comes
 * out, including edge cases: out-of-range and malformed numbers, comment markers inside quotes,
 * blank lines in colors.txt, color rescaling, and template keys found only in a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.Parsers;
using ZalmeVan.FocusNet.SdCard;
using static ZalmeVan.FocusNet.Models.CrystalConfig;

namespace ZalmeVan.Tests
{
    /// <summary>The rules the board and SD-card jobs rest on, through FocusNet's own parsers.</summary>
    public class ParserTests
    {
        [Fact]
        public void CfgReply_FillsGeneral_OutOfRangeGivesZero_BadIntStopsLaterFields()
        {
            var config = ConfigParser.GetFromCfgRequest("Plecter Labs ZalmeVan\nversion 3.1\nmenuvol 50\nvol 150\nbeep x\nmuteb 2\n");

            // menuvol 50 is read. vol 150 is out of range and gives 0. beep x is not a number, so
            // beep and every field after it, here muteb, stay 0.
            Assert.Equal(("3.1", 50, 0, 0, 0), (config.Version, config.Menuvol, config.Vol, config.Beep, config.Muteb));
            // A reply without the config lines gives null.
            Assert.Null(ConfigParser.GetFromCfgRequest("echo\n"));
        }

        [Fact]
        public void BatteryLine_GivesVoltage_AndPercentageFromTheTable()
        {
            // The volts figure, 3.74, is taken from the line, not the raw 3741.
            var voltage = ConfigParser.BatteryLevel("Vbatt = 3741 / 3.74 volts\n");

            Assert.Equal(3.74, voltage);
            Assert.Equal(0, ConfigParser.BatteryLevel("Vbatt = ?\n"));
            // Percentage maps 3.74 V to 52, 4.25 V to 100 and 3.1 V to 0.
            Assert.Equal(new[] { 52, 100, 0 }, new[] { voltage, 4.25, 3.1 }
                .Select(v => new BatteryLevelReceivedEventArgs { Voltage = v }.Percentage()));
        }

        [Fact]
        public void CleanAllComments_DropsComments_KeepsQuotedText()
        {
            var text = new SdService(null).cleanAllComments("vol=80 // main\n/* block\n */beep=40\n## id\ncname=\"a//b\"\nmenuvol=5");

            // The // comment goes but the space before it stays. The block comment and the ## line
            // go along with their line breaks. A // inside quotes stays, and a last line with no
            // newline is kept.
            Assert.Equal("vol=80 \nbeep=40\ncname=\"a//b\"\nmenuvol=5", text);
        }

        [Fact]
        public void ColorProfiles_FromColorsText_EndAtABlankLine_AndNeedEqualsOnEachLine()
        {
            var sd = new SdService(null);
            var profiles = sd.CreateColorProfilesFromConfigString(
                "[color=0]\ncolor=0,0,1023,0\ncname=Blue\n\nnote\n[color=5]\nfcolor=1023,0,0,0\n");

            // Index counts profiles from 1 in order, while VisibleIndex is the number in the
            // header. With no cname, the name is ColorProfile plus that number.
            Assert.Equal((1, 0, "Blue", 1023), (profiles[0].Index, profiles[0].VisibleIndex, profiles[0].Name, profiles[0].Color.B));
            // The blank line ends block 0, so the note line before [color=5] is skipped.
            Assert.Equal((2, 5, "ColorProfile 5", 1023), (profiles[1].Index, profiles[1].VisibleIndex, profiles[1].Name, profiles[1].FColor.R));
            // A line without = inside a block throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => sd.CreateColorProfilesFromConfigString("[color=0]\nnote\n"));
        }

        [Fact]
        public void RealColor_SetOnThe255Scale_IsStoredOnTheLedScale()
        {
            var color = new RgbColor { RealColor = System.Drawing.Color.FromArgb(0, 255, 128, 0) };

            // Channels are rescaled from 0-255 to 0-1023: 255 gives 1023 and 128 gives 514.
            Assert.Equal((1023, 514, 0, 0), (color.R, color.G, color.B, color.W));
        }

        [Fact]
        public void Template_FilledFromRawText_KnownFallbackAndUnknownKeys()
        {
            var blade = new CrystalConfig { CfxProperties = new List<CfxProperty> { new CfxProperty { Name = "pname" } } };
            var config = new CrystalConfig
            {
                TypeConfig = "MainConfig",
                CfxProperties = new List<CfxProperty> { new CfxProperty { Name = "vol" } },
                FallBackConfigs = new List<CrystalConfig> { blade }
            };

            // Setting RawConfig fills the properties. \r\n also ends a line, pname is found in the
            // fallback blade config and added, and foo is kept as unknown. Text after the
            // [profile=0] header is not read into this config.
            config.RawConfig = "vol=80\r\npname=Blue\nfoo=1\n[profile=0]\nbar=2";

            Assert.Equal(new[] { "80", "Blue" }, config.CfxProperties.Select(m => m.Value));
            // The fallback's own property object is added, not a copy.
            Assert.Same(blade.CfxProperties[0], config.CfxProperties[1]);
            Assert.Equal("foo", Assert.Single(config.UnknownCfxProperties).Name);
        }
    }
}
