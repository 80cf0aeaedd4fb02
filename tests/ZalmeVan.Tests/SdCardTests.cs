using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalmeVan.CoreConfigurator.Services;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.SdCard;
using static ZalmeVan.FocusNet.FocusApi;

namespace ZalmeVan.Tests
{
    /// <summary>The jobs on the SD card, through FocusApi and SdService, against the board stand-in.</summary>
    [Collection("Board")]
    public class SdCardTests
    {
        /// <summary>
        /// The board stand-in with a card (a main part and two blade profiles, two color profiles, prefs, two
        /// fonts), and the application-data folder (XDG_CONFIG_HOME here) in a temporary folder.
        /// </summary>
        sealed class Card : IDisposable
        {
            /// <summary>
            /// Read in a field initializer, before the constructor changes it, so Dispose can
            /// restore it. The initializers run in order, so the board starts before the
            /// constructor writes the card files.
            /// </summary>
            readonly string _xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            public readonly BoardFixture Board = new BoardFixture();
            public readonly string AppData = Directory.CreateTempSubdirectory("appdata").FullName;
            public readonly FocusApi Api;

            public Card()
            {
                // Profile 1's pname is empty, which later gives the name 1-Profile 1.
                Write("config.txt", "// main\nvol=70\nbeep=30\n[profile=0]\npname=Blue%20Blade\n[profile=1]\npname=\n");
                Write("colors.txt", "[color=0]\ncolor=0,0,1023,0\nfcolor=1023,1023,1023,0\ncname=Blue\n\n[color=1]\ncolor=1023,0,0,0\nfcolor=1023,1023,0,0\n");
                Write("prefs.txt", "// prefs\n[font=0]\ncolor=1\nprofile=1\n[font=1]\ncolor=0\nprofile=0\n");
                // Ronin's font_config sets both start values to -1, so it takes its profiles from
                // [font=0] in prefs.txt.
                Write("1-Ronin/font_config.txt", "start_blade=-1\nstart_color=-1\nbolt1=1\n");
                Write("2-Vader/font_config.txt", "start_blade=0\nstart_color=0\n");
                // Backups go under this folder, in ZalmeVan.net/backups/<id>.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
                var commands = new Commands(new ResponseParser(), new Connection(null));
                Api = new FocusApi(commands, new SdService(commands));
            }

            public string Path(string name) => System.IO.Path.Combine(Board.SdFolder, name);

            public void Write(string name, string text)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path(name)));
                File.WriteAllText(Path(name), text);
            }

            /// <summary>
            /// As the app's Import: connect (retried as BoardJobTests does), request the config, read the card for
            /// the board's version.
            /// </summary>
            public async Task<ReadSaberStatus> Import()
            {
                // A second Import on the same Card reuses the open connection.
                if (!Api.IsConnected)
                    Assert.True(await BoardJobTests.Connect(Api));
                var config = await Api.Commands.ReadConfig();
                Assert.NotNull(config);
                // The version from the board's reply picks the template folder, here Archives/3.1.
                return await Api.ReadSaberData(config.Version);
            }

            public void Dispose()
            {
                Api.Disconnect();
                Board.Dispose();
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _xdg);
                Directory.Delete(AppData, true);
            }
        }

        [Fact]
        public async Task Import_ReadsAndBacksUpTheCard_ReusesItsId_AndChecksItsHealth()
        {
            using var card = new Card();
            var sd = card.Api.SdService;
            var (ids, blades, colors, fonts) = (new List<string>(), new List<BladeProfile>(), new List<ColorProfile>(), new List<SoundFont>());
            CrystalConfig root = null;
            var read = 0;
            sd.CfxIDDiscovered += (s, e) => ids.Add(e.CfxID);
            sd.BladeProfileDiscovered += (s, e) => blades.Add(e.BladeProfile);
            sd.ColorProfileDiscovered += (s, e) => colors.Add(e.Data);
            sd.FontDiscovered += (s, e) => fonts.Add(e.Data);
            sd.RootConfigDiscovered += (s, e) => root = e.Configuration;
            card.Api.SaberDataRead += (s, e) => read++;

            Assert.Equal(ReadSaberStatus.Ok, await card.Import());

            // The card had no ZalmeVanNetID.txt. After import, its first line is the ID, and CfxId
            // matches it.
            var id = File.ReadLines(card.Path("ZalmeVanNetID.txt")).First();
            Assert.Equal((id, 1), (card.Api.CfxId, read));
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "Configs", "Archives", "3.1"), sd.ConfigRoot);
            var backup = sd.importFolderName;
            Assert.Equal(Path.Combine(card.AppData, "ZalmeVan.net", "backups", id), Path.GetDirectoryName(backup));
            // The backed-up config.txt has the // main comment removed but keeps its line break,
            // while colors.txt is copied as is.
            Assert.Equal("\nvol=70\nbeep=30\n[profile=0]\npname=Blue%20Blade\n[profile=1]\npname=\n", File.ReadAllText(Path.Combine(backup, "config.txt")));
            Assert.Equal(File.ReadAllText(card.Path("colors.txt")), File.ReadAllText(Path.Combine(backup, "colors.txt")));
            Assert.True(File.Exists(Path.Combine(backup, "prefs.txt")));
            Assert.Equal(File.ReadAllText(card.Path("2-Vader/font_config.txt")), File.ReadAllText(Path.Combine(backup, "2-Vader", "font_config.txt")));

            Assert.Equal(("70", "30"), (root.CfxProperties.Single(m => m.Name == "vol").Value, root.CfxProperties.Single(m => m.Name == "beep").Value));
            // Blade names are index-pname with %20 decoded, and an empty pname gives Profile plus
            // the index.
            Assert.Equal(new[] { "0-Blue Blade", "1-Profile 1" }, blades.Select(m => m.Name));
            // Each blade's config carries the same index as the profile.
            Assert.All(blades, m => Assert.Equal(m.Index, m.CrystalConfig.Index));
            // Color 1 has no cname, so it is named ColorProfile 1, and its blue channel is 0.
            Assert.Equal(new[] { ("Blue", 1023), ("ColorProfile 1", 0) }, colors.Select(m => (m.Name, m.Color.B)));
            // Ronin takes its profiles from prefs (start_*=-1), Vader from its own font_config.txt.
            Assert.Equal(new[] { ("1-Ronin", "1-Profile 1", "ColorProfile 1"), ("2-Vader", "0-Blue Blade", "Blue") },
                fonts.Select(m => (m.Name, m.BladeProfile.Name, m.ColorProfile.Name)));
            // A healthy card: numbered font folders, each with a config, and colors.txt present.
            Assert.False(sd.NumberingError || sd.fontDirsMissingConfig.Any() || !sd.colorConfigPresent);

            // The second import runs on a damaged card. colors.txt is gone, and an empty 4-Gap
            // folder skips number 3. The new prefs.txt has no comment before its first block.
            File.Delete(card.Path("colors.txt"));
            Directory.CreateDirectory(card.Path("4-Gap"));
            card.Write("prefs.txt", "[font=0]\ncolor=0\nprofile=0\n");
            // fonts still holds the first import's two fonts, so fonts[2] below is Ronin from this
            // import, now taking profile 0 from the new prefs.
            Assert.Equal(ReadSaberStatus.Ok, await card.Import());

            // A prefs.txt that starts with its first block is read too.
            Assert.Equal(("1-Ronin", "0-Blue Blade"), (fonts[2].Name, fonts[2].BladeProfile?.Name));

            // The ID stays on the card, so both imports report the same one.
            Assert.Equal(new[] { id, id }, ids);
            Assert.True(sd.NumberingError);
            Assert.False(sd.colorConfigPresent);
            // 4-Gap has no font_config.txt and is the only folder listed.
            Assert.Equal("4-Gap", Path.GetFileName(Assert.Single(sd.fontDirsMissingConfig)));
        }

        [Fact]
        public async Task FontConfig_SurvivesTheCloneThatAFontClickGivesTheEditor()
        {
            using var card = new Card();
            CrystalConfig font = null;
            // ??= keeps the first font found, Ronin.
            card.Api.SdService.FontDiscovered += (s, e) => font ??= e.Data.CrystalConfig;
            await card.Import();

            var clone = CloneService.DeepClone(font);

            // The clone must give the same config text and keep every fallback config.
            Assert.Equal(font.GetConfig(), clone.GetConfig());
            Assert.Equal(font.FallBackConfigs.Count, clone.FallBackConfigs.Count);
        }

        [Fact]
        public async Task Restore_PutsTheBackedUpFileBackOnTheCard_AndReadsItAgain()
        {
            using var card = new Card();
            var api = card.Api;
            await card.Import();
            // The Restore calls take the folder name of the last import's backup.
            var backup = Path.GetFileName(api.SdService.importFolderName);
            var before = new[] { "colors.txt", "config.txt", "2-Vader/font_config.txt" }.ToDictionary(m => m, m => File.ReadAllText(card.Path(m)));

            card.Write("colors.txt", "[color=0]\ncolor=1,1,1,0\nfcolor=1,1,1,0\n");
            // Restoring reads the card again, so ColorProfiles shows the backed-up names rather
            // than the overwritten file's.
            Assert.Equal(ReadSaberStatus.Ok, await api.RestoreColorProfiles(backup));
            Assert.Equal(new[] { "Blue", "ColorProfile 1" }, api.SdService.ColorProfiles.Select(m => m.Name));

            card.Write("config.txt", "vol=10\n[profile=0]\npname=Red\n");
            Assert.Equal(ReadSaberStatus.Ok, await api.RestoreMainConfig(backup));
            // The blade profiles likewise come back from the restored config.txt.
            Assert.Equal(new[] { "0-Blue Blade", "1-Profile 1" }, api.SdService.BladeProfiles.Select(m => m.Name));

            card.Write("2-Vader/font_config.txt", "start_blade=1\n");
            // Restores only this font's file.
            Assert.Equal(ReadSaberStatus.Ok, await api.RestoreFontConfig(backup, "2-Vader"));

            Assert.Equal(before["colors.txt"], File.ReadAllText(card.Path("colors.txt")));
            Assert.Equal(before["2-Vader/font_config.txt"], File.ReadAllText(card.Path("2-Vader/font_config.txt")));
            // The backup holds config.txt without its comments.
            Assert.Equal(before["config.txt"].Replace("// main", ""), File.ReadAllText(card.Path("config.txt")));
        }

        [Fact]
        public async Task DeleteAllBackups_RemovesTheSabersBackups()
        {
            using var card = new Card();
            await card.Import();
            var sd = card.Api.SdService;
            var backups = Path.GetDirectoryName(sd.importFolderName);

            // Returns OK and removes the whole backups/<id> folder. With no ID it returns FAIL.
            Assert.Equal("OK", sd.DeleteAllBackups(card.Api.CfxId));
            Assert.False(Directory.Exists(backups));
            Assert.Equal("FAIL", sd.DeleteAllBackups(null));
        }

        [Fact]
        public async Task NewProfiles_AddTheShippedDefaults_AndTheColorOneSendsItsColors()
        {
            using var card = new Card();
            await card.Import();
            var sd = card.Api.SdService;
            BladeProfile blade = null;
            sd.BladeProfileDiscovered += (s, e) => blade = e.BladeProfile;

            // The card has blade profiles 0 and 1, so the new one gets index 2, with flks set to 1
            // by the defaults.
            card.Api.ApplyNewBladeProfileDefaults(3);
            card.Api.ApplyNewColorProfileDefaults(3);

            Assert.Equal((2, "1"), (blade.Index, blade.CrystalConfig.CfxProperties.Single(m => m.Name == "flks").Value));
            // The object raised in the event is the same one now last in BladeProfiles.
            Assert.Same(blade, sd.BladeProfiles.Last());
            var color = sd.ColorProfiles.Last();
            // The new color profile gets Index and VisibleIndex 3, a dcolor green of 1000 and
            // tridentm 0000.
            Assert.Equal((3, 3, 1000, "0000"), (color.Index, color.VisibleIndex, color.DColor.G, color.Tridentm));
            // Its colors go to the board one line per key, color through dcolor in this order,
            // each set to 0,1000,0,0. Received checks that these are the last nine lines.
            Assert.True(card.Board.Received(new[] { "color", "fcolor", "bcolor", "lcolor", "xcolor", "ecolor", "kcolor", "tcolor", "dcolor" }
                .Select(m => m + "=0,1000,0,0").ToArray()));
        }
    }
}
