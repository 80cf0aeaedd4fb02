/*
 * The class works with a saber's SD card in mass-storage mode. SetupMassStorageMode starts a WMI
 * volume watcher, asks the device through Commands to switch to mass storage, and waits up to ten
 * seconds for the watcher's handler to store the drive path in saberDrive. Reads then take
 * config.txt, colors.txt, prefs.txt, the numbered font folders and the extra/grafx folders from
 * that drive. They strip comments with cleanAllComments, split the text into sections on '[', pair
 * each section with a fresh JSON template (CrystalConfig) and raise an event for each item found.
 * Files that are read are also copied into the backup folder that CheckCreateBackupPath must
 * create first, and the Restore methods copy them back to the drive. BladeProfiles and
 * ColorProfiles grow with every read, and ReadFonts looks up each font's profiles in them, so
 * those lists should be filled before fonts are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.Models;
using ZalmeVan.FocusNet.Parsers;

using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using static ZalmeVan.FocusNet.Models.CrystalConfig;
using static ZalmeVan.FocusNet.Models.GraFxConfig;

namespace ZalmeVan.FocusNet.SdCard
{
    public class SdService
    {
        /// <summary>
        /// Name of the id file in the drive root; the id sits on its first line, where ReadIdFile
        /// looks for it.
        /// </summary>
        private readonly string CFIDFileName = "ZalmeVanNetID.txt";
        /// <summary>
        /// Starts unsignaled. driveDetectionHandler sets it once saberDrive is known,
        /// SetupMassStorageMode waits on it, and CheckAndSetupMassStorage resets it before and
        /// after that wait.
        /// </summary>
        private ManualResetEvent _saberdriveDiscoveredResetEvent = new ManualResetEvent(false);
        private Commands _commands;
        /// <summary>
        /// Drive name from the WMI arrival event. It is null until the first detection and keeps
        /// its last value after the drive is removed.
        /// </summary>
        private string saberDrive;

        /// <summary>
        /// Full paths of numbered font folders that lack font_config.txt or leds.txt; DoHealthCheck
        /// clears and refills both lists on each run.
        /// </summary>
        public List<string> fontDirsMissingConfig = new List<string>();
        public List<string> fontDirsMissingLed = new List<string>();

        /// <summary>
        /// Results of the last DoHealthCheck; the two presence flags read true until a check has
        /// run.
        /// </summary>
        public bool NumberingError;
        public bool mainconfigPresent = true;
        public bool colorConfigPresent = true;
        /// <summary>
        /// Mark that a watcher already has a handler. The added flag makes
        /// SetupMassStorageDriveDetection return early, and the removal flag is reset for each new
        /// removal watcher.
        /// </summary>
        private bool driveAddedIsSubScribed;
        private bool driveRemoveIsSubScribed;
        /// <summary>
        /// Removal watcher for the current drive; it is stopped and replaced on every new
        /// detection.
        /// </summary>
        private ManagementEventWatcher removeWatcher;

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Folder of JSON templates used by ReadMainConfig, AddCreateBladeProfile and ReadFonts. If
        /// it is unset or lacks a template, TryReadConfigConfigForFirmwareVersion returns null, and
        /// the next RawConfig assignment throws NullReferenceException.
        /// </summary>
        public string ConfigRoot { get; set; }

        public event EventHandler<FontsReceivedEventArgs> FontsReceived;
        public event EventHandler<FontDiscoveredEventArgs> FontDiscovered;
        public event EventHandler<RootConfigDiscoveredEventArgs> RootConfigDiscovered;
        public event EventHandler<SaberDriveDiscoveredEventArgs> SaberDriveDiscovered;
        public event EventHandler<EventArgs> SaberDriveRemoved;
        public event EventHandler<BladeProfileDiscoveredEventArgs> BladeProfileDiscovered;
        public event EventHandler<ColorProfileDiscoveredEventArgs> ColorProfileDiscovered;
        public event EventHandler<CfxIDDiscoveredEventArgs> CfxIDDiscovered;
        public event EventHandler<ConfigFileCheckedEventArgs> ConfigFileChecked;
        public event EventHandler<GraFxDiscoveredEventArgs> GraFxDiscovered;

        /// <summary>
        /// Both lists only grow: every Add...Profile call appends to them, and nothing in this
        /// class clears them.
        /// </summary>
        public List<BladeProfile> BladeProfiles { get; set; }
        public List<ColorProfile> ColorProfiles { get; set; }

        public SdService(Commands commands)
        {
            // Starting false makes the first CheckAndSetupMassStorage run drive detection.
            IsSaberDriveDiscovered = false;

            // Used only by SetupMassStorageMode, to send the mass-storage request to the device.
            _commands = commands;
            BladeProfiles = new List<BladeProfile>();
            ColorProfiles = new List<ColorProfile>();

        }


        /// <summary>
        /// Matches the file name alone, lower-cased, so "E:\\3-x\\FONT_CONFIG.TXT" gives "Font".
        /// Any other name gives "", which ValidateConfig treats as not a config file.
        /// </summary>
        public string GetConfigNameFromFilePath(string filePath)
        {
            switch (Path.GetFileName(filePath).ToLower())
            {
                case "colors.txt":
                    return "Color";
                case "font_config.txt":
                    return "Font";
                case "config.txt":
                    return "Main";
                case "special.txt":
                    return "Special";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns one CrystalConfig per section of the file, or null for an unknown file name.
        /// Read errors propagate to the caller; UpdateAllConfigFiles catches them for each file.
        /// </summary>
        public List<CrystalConfig> ValidateConfig(string filePath, string rootToFirmwareConfigs)
        {
            var configName = GetConfigNameFromFilePath(filePath);
            if (configName.Length > 0){
                // Only the comment-stripped text goes on to the analysers, so comments never reach
                // the configs built from it.
                var uploadedConfigText = cleanAllComments(File.ReadAllText(filePath));
                return AnalyseUploadedConfig(uploadedConfigText, configName, rootToFirmwareConfigs);
            }else{
                return null;
            }
        }

        /// <summary>
        /// The kind names must match those from GetConfigNameFromFilePath; an unknown name gives
        /// null.
        /// </summary>
        public List<CrystalConfig> AnalyseUploadedConfig(string uploadedConfigText,string configName, string rootToFirmwareConfigs)
        {
            switch (configName)
            {
                case "Color":
                    return AnalyseColorConfig(uploadedConfigText, rootToFirmwareConfigs);
                case "Main":
                    return AnalyseMainConfig(uploadedConfigText, rootToFirmwareConfigs);
                case "Font":
                    return AnalyseFontConfig(uploadedConfigText, rootToFirmwareConfigs);
                case "Special":
                    return AnalyseSpecialConfig(uploadedConfigText, rootToFirmwareConfigs);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The text before the first '[' becomes the Main config, and each later section becomes a
        /// Blade config with its '[' put back. Example: "vol=3\n[profile=0]\nled=1" gives Main
        /// "vol=3" and Blade "[profile=0]\nled=1".
        /// </summary>
        private List<CrystalConfig> AnalyseMainConfig(string uploadedConfigText, string rootToFirmwareConfigs)
        {
            var returnValue = new List<CrystalConfig>();
            // The split is taken before the text is cut down below, so the blade sections still
            // see the whole file. Without any '[', the text is kept as is, untrimmed.
            var sections = uploadedConfigText.Split('[');
            if (uploadedConfigText.Contains("["))
            {
                uploadedConfigText = sections[0].Trim();
            }

            // Each call deserializes the template again, so every returned entry is its own
            // object.
            var mainConfig = TryReadConfigConfigForFirmwareVersion("Main", rootToFirmwareConfigs);
            mainConfig.RawConfig = uploadedConfigText;
            returnValue.Add(mainConfig);

            // Starts at 1 because sections[0] is the main part handled above.
            for (var i = 1; i < sections.Length; i++)
            {
                var bladeProfileConfig = TryReadConfigConfigForFirmwareVersion("Blade", rootToFirmwareConfigs);
                bladeProfileConfig.RawConfig = "[" + sections[i];
                returnValue.Add(bladeProfileConfig);
            }

            return returnValue;
        }

        /// <summary>
        /// Font and Special files have no sections; the whole text becomes one config.
        /// </summary>
        private List<CrystalConfig> AnalyseFontConfig(string uploadedConfigText, string rootToFirmwareConfigs)
        {
            var returnValue = new List<CrystalConfig>();
            var fontConfig = TryReadConfigConfigForFirmwareVersion("Font", rootToFirmwareConfigs);
            fontConfig.RawConfig = uploadedConfigText;
            returnValue.Add(fontConfig);

            return returnValue;
        }
        private List<CrystalConfig> AnalyseSpecialConfig(string uploadedConfigText, string rootToFirmwareConfigs)
        {
            var returnValue = new List<CrystalConfig>();
            var specialConfig = TryReadConfigConfigForFirmwareVersion("Special", rootToFirmwareConfigs);
            specialConfig.RawConfig = uploadedConfigText;
            returnValue.Add(specialConfig);

            return returnValue;
        }

        /// <summary>
        /// Needs saberDrive to be set. Only top-level folders whose name up to the first '-' parses
        /// as an integer count as font folders; for those, a missing font_config.txt or leds.txt is
        /// recorded.
        /// </summary>
        internal void DoHealthCheck()
        {
            fontDirsMissingConfig.Clear();
            fontDirsMissingLed.Clear();
            var dirs = new Dictionary<int, DirectoryInfo>();
            Directory.GetDirectories(saberDrive, "*", SearchOption.TopDirectoryOnly).ToList().
                ForEach(m =>
                {
                    var dirInfo = new DirectoryInfo(m);
                    // ParseFolderNumber returns -2 on failure, so the test below keeps exactly the
                    // names that parsed.
                    var index = ParseFolderNumber(dirInfo.Name.Split('-')[0]);
                    if (index > -2)
                    {
                        // Two folders with the same number, such as "1-a" and "01-b", make Add
                        // throw ArgumentException and end the check.
                        dirs.Add(index, dirInfo);
                        if (!new FileInfo(Path.Combine(m, "font_config.txt")).Exists)
                        {
                            fontDirsMissingConfig.Add(m);
                        }
                        if (!new FileInfo(Path.Combine(m, "leds.txt")).Exists)
                        {
                            fontDirsMissingLed.Add(m);
                        }
                    }
                });

            NumberingError = FontNumberingError(dirs);
            mainconfigPresent = new FileInfo(Path.Combine(saberDrive, "config.txt")).Exists;
            colorConfigPresent = new FileInfo(Path.Combine(saberDrive, "colors.txt")).Exists;

        }

        /// <summary>
        /// Walks the folder numbers in ascending order. The first must be 0 or 1, and each next one
        /// must be exactly one more than the one before. Keys 1,2,4: index runs 1,2,3, and 3
        /// against 4 sets the error. Keys 2,3: the first is neither 0 nor 1, and index stays 0, so
        /// it mismatches too. No folders give false.
        /// </summary>
        private static bool FontNumberingError(Dictionary<int, DirectoryInfo> dirs)
        {
            var NumberingError = false;
            var firstNumber = 0;
            var index = 0;
            var firstSet = false;
            dirs.OrderBy(m => m.Key).ForEach(m =>
            {
                if (!firstSet)
                {
                    firstNumber = m.Key;
                    firstSet = true;
                    if (firstNumber != 0 && firstNumber != 1)
                    {
                        NumberingError = true;
                    }
                    else
                    {
                        index = firstNumber;
                    }
                }
                if (index != m.Key)
                {
                    NumberingError = true;
                }
                index++;
            });
            return NumberingError;
        }

        /// <summary>
        /// Each '[' section becomes a Color config. Name keeps the header, such as "[color=1]", and
        /// RawConfig is the text after the ']' with its first character, the line break, dropped.
        /// </summary>
        private List<CrystalConfig> AnalyseColorConfig(string uploadedConfigText, string rootToFirmwareConfigs)
        {
            var returnValue = new List<CrystalConfig>();
            var sections = uploadedConfigText.Split('[');
            for (var i = 1; i < sections.Length; i++)
            {
                var rawSection = "[" + sections[i].Trim();
                var colorProfileConfig = TryReadConfigConfigForFirmwareVersion("Color", rootToFirmwareConfigs);
                colorProfileConfig.Name = rawSection.Split(']')[0] + "]";
                colorProfileConfig.RawConfig = rawSection.Split(']')[1].Substring(1);

                // Needs the template to have an fcolor property; without one, FirstOrDefault
                // returns null and reading Value throws.
                var fColor = colorProfileConfig.CfxProperties.Where(m => m.Name == "fcolor").FirstOrDefault().Value;
                if (fColor.Length > 0)
                {
                    // When fcolor has a value, every property still without a value takes it as
                    // ExampleValue. UpdateAllConfigFiles then writes those keys with that color.
                    for (var k = 0; k < colorProfileConfig.CfxProperties.Count; k++)
                    {
                        if (colorProfileConfig.CfxProperties[k].Value == null)
                        {
                            colorProfileConfig.CfxProperties[k].ExampleValue = fColor;
                        }
                    }
                }
                returnValue.Add(colorProfileConfig);
            }

            return returnValue;
        }

        public string GetSaberDrive()
        {
            return saberDrive;
        }

        public bool IsSaberDriveDiscovered { get; set; }

        /// <summary>
        /// May block up to ten seconds while CheckAndSetupMassStorage waits for the drive. It
        /// returns null without raising CfxIDDiscovered when no drive is known.
        /// </summary>
        public string LinkZalmeVanId()
        {
            CheckAndSetupMassStorage();
            var zalmeVanNetId = "";

            if (saberDrive == null || CFIDFileName == null)
            {
                return null;
            }

            if (File.Exists(Path.Combine(saberDrive, CFIDFileName)))
            {
                // ReadIdFile gives "" on a read error and null for an empty file; either is passed
                // on as the id.
                zalmeVanNetId = ReadIdFile();
            }
            else
            {
                // A new id is a GUID in its default hyphenated 36-character form.
                zalmeVanNetId = Guid.NewGuid().ToString();
                if (!CreateZalmeVanID(zalmeVanNetId))
                {
                    // A failed write gives a null id, which is still raised in CfxIDDiscovered
                    // below.
                    zalmeVanNetId = null;
                }
            }

            CfxIDDiscovered?.Invoke(this, new CfxIDDiscoveredEventArgs() { CfxID = zalmeVanNetId });
            return zalmeVanNetId;
        }

        /// <summary>
        /// Copies colors.txt from
        /// AppData\\ZalmeVan.net\\backups\\&lt;CfxId&gt;\\&lt;restoreColorProfilesRoot&gt; to the
        /// drive root and overwrites the file there. That is the layout CheckCreateBackupPath and
        /// WriteBackupFile produce.
        /// </summary>
        internal void RestoreColorProfiles(string CfxId, string restoreColorProfilesRoot)
        {
            File.Copy(Path.Combine(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalmeVan.net"), "backups"), CfxId), restoreColorProfilesRoot, "colors.txt"), Path.Combine(saberDrive, "colors.txt"), true);
        }

        /// <summary>
        /// A missing prefs.txt yields "", which is handed to ConfigParser.GetPrefs as is.
        /// </summary>
        internal List<Pref> Prefs()
        {
            var content = readConfigToString("prefs.txt");
            return ConfigParser.GetPrefs(content);
        }

        internal void RestoreMainConfig(string CfxId, string restoreMainConfigRoot)
        {
            File.Copy(Path.Combine(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalmeVan.net"), "backups"), CfxId), restoreMainConfigRoot, "config.txt"), Path.Combine(saberDrive, "config.txt"), true);
        }

        /// <summary>
        /// The target font folder must already exist on the drive; otherwise File.Copy throws
        /// DirectoryNotFoundException.
        /// </summary>
        internal void RestoreFontConfig(string CfxId, string restoreFontConfigRoot, string restoreFontFolderName)
        {
            File.Copy(Path.Combine(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalmeVan.net"), "backups"), CfxId), restoreFontConfigRoot, restoreFontFolderName, "font_config.txt"), Path.Combine(saberDrive, restoreFontFolderName, "font_config.txt"), true);
        }

        /// <summary>
        /// Any exception gives "" instead of an id.
        /// </summary>
        private string ReadIdFile()
        {
            try
            {
                return File.ReadLines(Path.Combine(saberDrive, CFIDFileName)).FirstOrDefault();
            }
            catch (Exception e)
            {

            }

            return "";
        }

        /// <summary>
        /// Writes the id as the first line, followed by two marker lines. On a missing drive folder
        /// or a write error, it clears IsSaberDriveDiscovered, so the next CheckAndSetupMassStorage
        /// searches for the drive again, and it returns false.
        /// </summary>
        private bool CreateZalmeVanID(string zalmeVanNetID)
        {
            if (Directory.Exists(saberDrive))
            {
                try
                {
                    var fileContent = zalmeVanNetID + Environment.NewLine + "## DO NOT DELETE THIS FILE ##" + Environment.NewLine + "##  ##";
                    File.WriteAllText(Path.Combine(saberDrive, CFIDFileName), fileContent);
                    return true;
                }
                catch (Exception e)
                {

                }
            }
            IsSaberDriveDiscovered = false;
            return false;
        }

        public void UpdateZalmeVanNetID(string zalmeVanNetID)
        {
            try
            {
                // File.Create empties an existing file, and Close frees the handle so
                // CreateZalmeVanID can open the file again. Errors and the false result are
                // dropped.
                File.Create(Path.Combine(saberDrive, CFIDFileName)).Close();
                CreateZalmeVanID(zalmeVanNetID);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Must run before any read that backs up files, because WriteBackupFile combines paths
        /// with importFolderName, which is null until this sets it.
        /// </summary>
        internal void CheckCreateBackupPath(string CfxId)
        {
            var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var zalmeVanNetFolder = Path.Combine(localApplicationData, "ZalmeVan.net");
            if (!Directory.Exists(zalmeVanNetFolder))
            {
                Directory.CreateDirectory(zalmeVanNetFolder);
            }
            var zalmeVanNetBackupFolder = Path.Combine(zalmeVanNetFolder, "backups", CfxId);
            if (!Directory.Exists(zalmeVanNetBackupFolder))
            {
                Directory.CreateDirectory(zalmeVanNetBackupFolder);
            }
            // The folder name is a 14-digit timestamp down to the second, so two calls in the same
            // second share one backup folder.
            importFolderName = Path.Combine(zalmeVanNetBackupFolder, DateTime.Now.ToString("yyyyMMddHHmmss") ?? "");
            if (!Directory.Exists(importFolderName))
            {
                Directory.CreateDirectory(importFolderName);
            }
        }

        /// <summary>
        /// Removes every backup for this id, recursively. It returns "OK" also when there was
        /// nothing to delete, and "FAIL" on any exception.
        /// </summary>
        public string DeleteAllBackups(string CfxId)
        {
            try
            {
                var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var zalmeVanNetFolder = Path.Combine(localApplicationData, "ZalmeVan.net");
                var zalmeVanNetBackupFolder = Path.Combine(zalmeVanNetFolder, "backups", CfxId);
                if (Directory.Exists(zalmeVanNetBackupFolder))
                {
                    Directory.Delete(zalmeVanNetBackupFolder, true);
                }
                return "OK";
            }
            catch (Exception e)
            {
            }
            return "FAIL";
        }

        public string importFolderName { get; private set; }


        /// <summary>
        /// Once a drive is known this does nothing, until the removal handler or a failed id write
        /// clears the flag.
        /// </summary>
        public void CheckAndSetupMassStorage()
        {
            if (!IsSaberDriveDiscovered)
            {
                // Resetting first keeps an earlier Set from ending the wait at once, and resetting
                // afterwards leaves the event ready for the next detection.
                _saberdriveDiscoveredResetEvent.Reset();
                SetupMassStorageMode();
                _saberdriveDiscoveredResetEvent.Reset();
            }
        }

        /// <summary>
        /// Same mapping as TryReadConfigConfigForFirmwareVersion, but it reads from the Config
        /// folder next to the application. An unknown Type leaves the file name "", so the combined
        /// path is the folder itself, File.Exists is false, and null is returned.
        /// </summary>
        public CrystalConfig TryReadConfigConfig(string Type)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var jsonFilename = "";

            switch (Type)
            {
                case "Blade":
                    jsonFilename = "BladeProfileConfig.json";
                    break;
                case "Font":
                    jsonFilename = "FontConfig.json";
                    break;
                case "Main":
                    jsonFilename = "MainConfig.json";
                    break;
                case "Special":
                    jsonFilename = "SpecialConfig.json";
                    break;
                case "Color":
                    jsonFilename = "ColorConfig.json";
                    break;
            }

            if (Directory.Exists(Path.Combine(baseDirectory, "Config")))
            {
                var fullPathName = Path.Combine(baseDirectory, "Config", jsonFilename);
                if (File.Exists(fullPathName))
                {
                    return JsonConvert.DeserializeObject<CrystalConfig>(File.ReadAllText(fullPathName));
                }
            }

            return null;
        }

        /// <summary>
        /// Deserializes a new CrystalConfig on each call. It returns null when rootDir is null or
        /// missing, or the template file is absent.
        /// </summary>
        public CrystalConfig TryReadConfigConfigForFirmwareVersion(string Type, string rootDir)
        {
            var jsonFilename = "";

            switch (Type)
            {
                case "Blade":
                    jsonFilename = "BladeProfileConfig.json";
                    break;
                case "Font":
                    jsonFilename = "FontConfig.json";
                    break;
                case "Main":
                    jsonFilename = "MainConfig.json";
                    break;
                case "Special":
                    jsonFilename = "SpecialConfig.json";
                    break;
                case "Color":
                    jsonFilename = "ColorConfig.json";
                    break;
            }
            if (Directory.Exists(rootDir))
            {
                var fullPathName = Path.Combine(rootDir, jsonFilename);
                if (File.Exists(fullPathName))
                {
                    return JsonConvert.DeserializeObject<CrystalConfig>(File.ReadAllText(fullPathName));
                }
            }

            return null;
        }

        /// <summary>
        /// A missing file gives "". A null saberDrive makes Path.Combine throw
        /// ArgumentNullException.
        /// </summary>
        private string readConfigToString(String fileName)
        {
            var filePath = Path.Combine(saberDrive, fileName);
            if (!File.Exists(filePath))
            {
                return "";
            }

            return cleanAllComments(File.ReadAllText(filePath));
        }

        /// <summary>
        /// One regex with alternatives tried at each position. Block comments are removed, a //
        /// comment and its line break become one Environment.NewLine, and a ## comment is removed
        /// together with its line break. Quoted strings are matched only so that comment markers
        /// inside them stay. Example: "vol=3 // loud\r\nx=1" becomes "vol=3 " + NewLine + "x=1",
        /// while "## note\nx=1" becomes "x=1".
        /// </summary>
        public string cleanAllComments(string input)
        {
            var blockComments = @"/\*(.*?)\*/";
            var lineComments = @"//(.*?)\r?\n";
            var strings = @"""((\\[^\n]|[^""\n])*)""";
            var verbatimStrings = @"@(""[^""]*"")+";
            var netIdComments = @"\#\#(.*?)\r?\n";

            return Regex.Replace(input,
                 blockComments + "|" + lineComments + "|" + netIdComments + "|" + strings + "|" + verbatimStrings,
                me =>
                {
                    if (me.Value.StartsWith("/*") || me.Value.StartsWith("//") || me.Value.StartsWith("##"))
                        return me.Value.StartsWith("//") ? Environment.NewLine : "";
                    // Keep the literal strings
                    return me.Value;
                },
                RegexOptions.Singleline);
        }

        internal void ReadMainConfig()
        {
            // Uses ConfigRoot, and BackupMainconfigs needs importFolderName; blade sections are
            // left to ReadBladeProfiles.
            var mainConfig = TryReadConfigConfigForFirmwareVersion("Main", ConfigRoot);
            var rawContent = BackupMainconfigs();
            if (rawContent.Contains("["))
            {
                rawContent = rawContent.Split('[')[0].Trim();
            }
            mainConfig.RawConfig = rawContent;
            RootConfigDiscovered?.Invoke(this, new RootConfigDiscoveredEventArgs() { Configuration = mainConfig });
        }

        /// <summary>
        /// Backs up config.txt, prefs.txt and special.txt as comment-stripped text and returns the
        /// config.txt text.
        /// </summary>
        private string BackupMainconfigs()
        {
            var rawContent = readConfigToString("config.txt");
            WriteBackupFile("", "config.txt", rawContent);
            var prefsContents = readConfigToString("prefs.txt");
            WriteBackupFile("", "prefs.txt", prefsContents);
            var specialContents = readConfigToString("special.txt");
            WriteBackupFile("", "special.txt", specialContents);
            return rawContent;
        }

        /// <summary>
        /// Empty content writes nothing, so a missing file leaves no backup. filePath "" writes
        /// into the backup root, and a font folder name makes a matching subfolder, which
        /// RestoreFontConfig reads back.
        /// </summary>
        private void WriteBackupFile(string filePath, string fileName, string fileContent)
        {
            if (fileContent.Length > 0)
            {
                if (!Directory.Exists(Path.Combine(importFolderName, filePath)))
                {
                    Directory.CreateDirectory(Path.Combine( importFolderName,filePath));
                }
                File.WriteAllText(Path.Combine(importFolderName, filePath, fileName), fileContent);
            }
        }

        /// <summary>
        /// Each '[' section of config.txt becomes a profile with index i starting at 1. The '[' is
        /// not put back, so a section begins like "profile=2]". Calling this twice appends the
        /// profiles twice.
        /// </summary>
        internal List<BladeProfile> ReadBladeProfiles()
        {
            var rawBlades = readConfigToString("config.txt");
            var rawBladeProfiles = rawBlades.Split('[');

            for (var i = 1; i < rawBladeProfiles.Length; i++)
            {
                AddCreateBladeProfile(rawBladeProfiles[i], i);
            }

            return BladeProfiles;
        }

        public BladeProfile AddCreateBladeProfile(string rawconfig, int bladeProfileIndex, bool invokeDiscovery = true)
        {
            var bladeProfileConfig = TryReadConfigConfigForFirmwareVersion("Blade", ConfigRoot);
            bladeProfileConfig.RawConfig = rawconfig;
            // Index is zero-based: the first section, i = 1, gets 0.
            bladeProfileConfig.Index = bladeProfileIndex - 1;
            var profileProperties = rawconfig.Split('\n').ToList();
            var visibleIndex = 0;
            if (profileProperties[0].Contains("profile="))
            {
                // "profile=2]" gives 2. A first line without "profile=" leaves 0, and a non-number
                // there makes int.Parse throw FormatException.
                visibleIndex = int.Parse(profileProperties[0].Replace("profile=", string.Empty).Replace("]", string.Empty));
            }
            var bladeProfile = new BladeProfile()
            {
                Index = bladeProfileIndex - 1,
                VisibleIndex = visibleIndex,
                CrystalConfig = bladeProfileConfig
            };
            if (bladeProfile.Name.Length == 0)
            {
                // Falls back to a name built from the visible number, such as "Profile 2".
                bladeProfile.Name = $"Profile {visibleIndex}";
            }
            BladeProfiles.Add(bladeProfile);
            
            if (invokeDiscovery)
            {
                BladeProfileDiscovered?.Invoke(this, new BladeProfileDiscoveredEventArgs() { BladeProfile = bladeProfile });
            }
            return bladeProfile;
        }

        /// <summary>
        /// Backs up colors.txt, appends its profiles, and returns the whole ColorProfiles list, not
        /// only the new entries.
        /// </summary>
        internal object ReadColorProfiles()
        {
            var rawColors = readConfigToString("colors.txt");
            WriteBackupFile("", "colors.txt", rawColors);
            CreateColorProfilesFromConfigString(rawColors);
            return ColorProfiles;
        }

        /// <summary>
        /// Returns only the profiles parsed here, which AddCreateColorProfile also appends to
        /// ColorProfiles. Unlike blade profiles, the Index given starts at 1. Trimming removes the
        /// blank lines between sections before CreateColorProfile reads them.
        /// </summary>
        public List<ColorProfile> CreateColorProfilesFromConfigString(string colorConfig)
        {
            var returnValue = new List<ColorProfile>();
            var rawColorProfiles = colorConfig.Split('[');

            for (var i = 1; i < rawColorProfiles.Length; i++)
            {
                var profileContent = "[" + rawColorProfiles[i].Trim();
                returnValue.Add(AddCreateColorProfile(i, profileContent));
            }

            return returnValue;
        }

        /// <summary>
        ///  Reads and updates all configs to the given firmware version.
        ///  Templates are read from Configs/Archives/&lt;firmwareVersion&gt; in the application directory.
        /// </summary>
        public Dictionary<string, string> UpdateAllConfigFiles(string firmwareVersion)
        {
            var filesToCheck = new Dictionary<string, string>();
            try
            {
                // Templates for the firmware version come from the application folder, not from
                // ConfigRoot.
                var rootConfigFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", "Archives", firmwareVersion);
                if (!Directory.Exists(rootConfigFolder))
                {
                    // Shows a message box and returns the empty dictionary when there are no
                    // templates for this version.
                    MessageBox.Show("Please update your CFX to a recent firmware before checking the configuration files");
                    return filesToCheck;
                }

                // Keys are full file paths. Values go from "" to "Started" to "Success" or
                // "Error". A missing config.txt or colors.txt fails in File.ReadAllText and ends
                // as "Error".
                filesToCheck.Add(Path.Combine(saberDrive, "config.txt"), "");
                filesToCheck.Add(Path.Combine(saberDrive, "colors.txt"), "");
                // Finds font_config.txt in every folder of the drive, skipping any path that
                // contains "tracks" (case-sensitive) anywhere.
                Directory.GetFiles(saberDrive, "font_config.txt", SearchOption.AllDirectories).ForEach(m =>
                {
                    if (!m.Contains("tracks"))
                        filesToCheck.Add(m, "");
                });

                // Loops over a copy of the keys so that values can be set inside the loop.
                foreach (var key in filesToCheck.Keys.ToList())
                {
                    try
                    {
                        filesToCheck[key] = "Started";
                        var newConfig = ValidateConfig(key, rootConfigFolder);
                        if (newConfig == null)
                        {
                            continue;
                        }

                        var totalMissing = 0;
                        newConfig.ForEach(a =>
                        {
                            totalMissing += a.CfxProperties.Where(x => x.Value == null).Count();
                        });

                        // Rebuilds each file from the stripped text. For every section it writes
                        // the Name header if set, then the trimmed raw text, then
                        // "name=ExampleValue" for each template property without a value, then two
                        // blank lines. The file is always rewritten, so comments in it are not
                        // kept.
                        var rawConfig = new StringBuilder("");
                        var configChanged = false;
                        foreach (var config in newConfig)
                        {

                            if (!String.IsNullOrEmpty(config.Name))
                            {
                                rawConfig.Append(config.Name + Environment.NewLine);
                            }

                            rawConfig.Append(config.RawConfig.Trim() + Environment.NewLine);
                            foreach (var cfxProperty in config.CfxProperties.Where(xm => xm.Value == null).ToList())
                            {
                                rawConfig.Append($"{cfxProperty.Name}={cfxProperty.ExampleValue}" + Environment.NewLine);
                                // FileChanged is true only when at least one missing key was
                                // added.
                                configChanged = true;
                            }

                            rawConfig.Append(Environment.NewLine);
                            rawConfig.Append(Environment.NewLine);
                        }
                        File.WriteAllText(key, rawConfig.ToString());
                        filesToCheck[key] = "Success";
                        ConfigFileChecked?.Invoke(this, new ConfigFileCheckedEventArgs() { FilePath = key, Status = "Success", FileChanged = configChanged });
                    }
                    catch (Exception e)
                    {
                        // Any failure for one file is reported and marked "Error", and the loop
                        // goes on with the next file.
                        ConfigFileChecked?.Invoke(this, new ConfigFileCheckedEventArgs() { FilePath = key, Status = "Error", FileChanged = false });
                        filesToCheck[key] = "Error";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-file loop, such as an unset drive, end the check and
                // return what was collected so far.
                var x = ex.Message;

            }
            return filesToCheck;
        }

        /// <summary>
        /// Parses the section, names an unnamed profile from its visible number (such as
        /// "ColorProfile 3"), stores the caller's index, appends the profile and raises
        /// ColorProfileDiscovered unless told not to.
        /// </summary>
        public ColorProfile AddCreateColorProfile(int index, string profileContent, bool invokeDiscovery = true)
        {
            var colorProfile = CreateColorProfile(profileContent);

            if (string.IsNullOrEmpty(colorProfile.Name))
            {
                colorProfile.Name = $"ColorProfile {colorProfile.VisibleIndex}";
            }

            colorProfile.Index = index;
            ColorProfiles.Add(colorProfile);
            if (invokeDiscovery)
            {
                ColorProfileDiscovered?.Invoke(this, new ColorProfileDiscoveredEventArgs() { Data = colorProfile });
            }
            return colorProfile;
        }

        internal void ReadGraFx()
        {
            // Each numbered folder under extra\\grafx on the drive becomes one GraFxConfig;
            // nothing is raised when the folder is absent.
            var extraGraphicsDir = Path.Combine(saberDrive, "extra", "grafx");
            if (Directory.Exists(extraGraphicsDir))
            {
                var graFxDirs = Directory.GetDirectories(extraGraphicsDir, "*", SearchOption.TopDirectoryOnly).ToList();
                var dirs = new Dictionary<int, DirectoryInfo>();
                graFxDirs.ForEach(m =>
                {
                    var dirInfo = new DirectoryInfo(m);
                    // Split('-')[0] holds no '-', so a parsed number is never negative and the >=
                    // 0 test keeps exactly the names that parsed; a duplicate number makes Add
                    // throw.
                    var index = ParseFolderNumber(dirInfo.Name.Split('-')[0]);
                    if (index >= 0)
                    {
                        dirs.Add(index, dirInfo);
                    }
                });
                // Index counts the folders in number order from 1, so folders "3-a" and "7-b" get
                // 1 and 2.
                var i = 1;
                foreach (var dir in dirs.OrderBy(m => m.Key).ToList())
                {
                    var graFxConfig = new GraFxConfig
                    {
                        BitmapImages = new List<GraFxBitmap>(),
                        Index = i,
                        Name = dir.Value.Name
                    };
                    graFxConfig.GraFxRawConfig = ReadGraFxConfigToString(dir.Value);
                    // The raw text is kept in the config, and stages are parsed from a
                    // comment-stripped copy.
                    graFxConfig.Stages = ReadGraFxStages(cleanAllComments(graFxConfig.GraFxRawConfig));
                    var files = Directory.GetFiles(dir.Value.FullName, "*.bmp", SearchOption.TopDirectoryOnly).ToList();
                    files.ForEach(m =>
                    {
                        var pixelLines = new Dictionary<int, List<string>>();
                        var bmpi = new Bitmap(m);

                        
                        for (var y = 0; y < bmpi.Height; y++)
                        {
                            var bmpLine = new List<string>();

                            // Every row gets exactly 170 entries: columns past the bitmap width
                            // are padded with "#000", and columns past 170 are dropped.
                            for (var j = 0; j < 170; j++)
                            {
                                if (j < bmpi.Width)
                                {
                                    var pxColor = bmpi.GetPixel(j, y);
                                    // Hex RGB with alpha dropped; R=255, G=16, B=0 gives
                                    // "#FF1000".
                                    var rgb = "#" + pxColor.R.ToString("X2") + pxColor.G.ToString("X2") + pxColor.B.ToString("X2");
                                    bmpLine.Add(rgb);
                                }
                                else
                                {
                                    bmpLine.Add("#000");
                                }

                            }

                            pixelLines.Add(y, bmpLine);
                        }

                        graFxConfig.BitmapImages.Add(new GraFxBitmap { Name = m, BitmapImage = bmpi, PixelLines = pixelLines });
                    });

                    GraFxDiscovered?.Invoke(this, new GraFxDiscoveredEventArgs() { config = graFxConfig });
                    i++;
                }
            }
        }

        /// <summary>
        /// Each '[' section is one stage. The name is chosen by how the header starts, and an
        /// unknown header leaves Name unset. Lines starting with a known key set that field; a
        /// later duplicate overwrites an earlier one, and a non-numeric value makes int.Parse
        /// throw, which ends ReadGraFx.
        /// </summary>
        private List<GraFxStage> ReadGraFxStages(string graFxRawConfig)
        {
            var returnValue = new List<GraFxStage>();
            var graFxStagesInConfigs = graFxRawConfig.Split('[');
            for (var i = 1; i < graFxStagesInConfigs.Length; i++)
            {
                var stageProps = graFxStagesInConfigs[i].Split('\n').ToList();
                var stage = new GraFxStage();
                var firstRow = stageProps[0];
                if (firstRow.StartsWith("FOREVER"))
                {
                    stage.Name = "Forever";
                }
                if (firstRow.StartsWith("POWERON"))
                {
                    stage.Name = "Poweron";
                }
                if (firstRow.StartsWith("POWEROFF"))
                {
                    stage.Name = "Poweroff";
                }
                if (firstRow.StartsWith("PREON"))
                {
                    stage.Name = "Preon";
                }
                if (firstRow.StartsWith("POSTOFF"))
                {
                    stage.Name = "Postoff";
                }
                if (firstRow.StartsWith("LOCKUP"))
                {
                    stage.Name = "Lockup";
                }
                if (firstRow.StartsWith("LEDS"))
                {
                    // A LEDS header is stored under the name Normal.
                    stage.Name = "Normal";
                }
                stageProps.ForEach(m =>
                {
                    if (m.StartsWith("accents=")) 
                    {
                        stage.Accents = m.Replace("accents=",String.Empty);
                    }
                    if (m.StartsWith("many="))
                    {
                        stage.Many = int.Parse(m.Replace("many=", String.Empty));
                    }
                    if (m.StartsWith("delay="))
                    {
                        stage.Delay = int.Parse(m.Replace("delay=", String.Empty));
                    }
                    if (m.StartsWith("stop="))
                    {
                        stage.Stop = int.Parse(m.Replace("stop=", String.Empty));
                    }
                    if (m.StartsWith("accpulsed="))
                    {
                        stage.Accpulsed = int.Parse(m.Replace("accpulsed=", String.Empty));
                    }
                    if (m.StartsWith("accpulsel="))
                    {
                        stage.Accpulsel = int.Parse(m.Replace("accpulsel=", String.Empty));
                    }
                });
                returnValue.Add(stage);
            }
            return returnValue;
        }

        /// <summary>
        /// Prefs and the templates come from the drive and ConfigRoot. A duplicate folder number
        /// throws in the dictionary fill below, outside the per-folder try, and ends the whole
        /// read.
        /// </summary>
        internal List<SoundFont> ReadFonts(DateTime firmwareDate)
        {
            var prefs = Prefs();

            var returnValue = new List<SoundFont>();
            var allDirs = Directory.GetDirectories(saberDrive, "*", SearchOption.TopDirectoryOnly).ToList();
            var dirs = new Dictionary<int, DirectoryInfo>();

            allDirs.ForEach(m =>
            {
                var dirInfo = new DirectoryInfo(m);
                var index = ParseFolderNumber(dirInfo.Name.Split('-')[0]);
                if (index > -2)
                {
                    dirs.Add(index, dirInfo);
                }
            });
            var i = 0;

            foreach (var dir in dirs.OrderBy(m => m.Key).ToList())
            {
                // Every folder gets fresh Font, Blade and Main templates, so fonts never share
                // config objects.
                var fallbackConfig = TryReadConfigConfigForFirmwareVersion("Font", ConfigRoot);
                var fallbackConfigs = new List<CrystalConfig>();
                fallbackConfigs.Add(TryReadConfigConfigForFirmwareVersion("Blade", ConfigRoot));
                fallbackConfigs.Add(TryReadConfigConfigForFirmwareVersion("Main", ConfigRoot));

                fallbackConfig.FallBackConfigs = fallbackConfigs;

                // For firmware dates after the cutoff in the code, folder 0 is read too; otherwise
                // only folders numbered 1 and up are.
                var compareVersion = 0;
                if (firmwareDate > new DateTime(2021, 1, 12, 0, 0, 0))
                {
                    compareVersion = -1;
                }

                try
                {
                    // The per-folder try means one bad folder is logged and skipped, and the rest
                    // are still read. A missing template already throws at FallBackConfigs above,
                    // which ends the whole read.
                    if (dir.Key > compareVersion)
                    {
                        // The font config is read raw, so its backup keeps comments, unlike the
                        // backups of root files.
                        var rawConfig = readRawFontConfig(dir.Value);
                        fallbackConfig.RawConfig = rawConfig;
                        WriteBackupFile(dir.Value.Name, "font_config.txt", rawConfig);
                        // Index counts only the fonts read, from 0, and VisibleIndex keeps the
                        // folder number.
                        var font = new SoundFont
                        {
                            Name = dir.Value.Name,
                            Index = i,
                            VisibleIndex = dir.Key,
                            CrystalConfig = fallbackConfig,
                        };
                        // Prefs entries are matched on the font's Index, not on its folder number.
                        var p = prefs.Where(m => m.SoundFontIndex == font.Index).FirstOrDefault();

                        // With StartBlade -1, the blade comes from the prefs entry if its index is
                        // within BladeProfiles; otherwise StartBlade itself is used when it is in
                        // range. The same rule applies to colors below.
                        if (font.StartBlade == -1)
                        {
                            if (p != null && p.BladeProfileIndex < BladeProfiles.Count)
                            {
                                font.BladeProfile = BladeProfiles[p.BladeProfileIndex];
                                font.PrefsBlade = p.BladeProfileIndex;
                            }
                        }
                        else
                        {
                            if (font.StartBlade < BladeProfiles.Count && font.StartBlade > -1 && BladeProfiles[font.StartBlade] != null && font.StartBlade < BladeProfiles.Count)
                            {
                                font.BladeProfile = BladeProfiles[font.StartBlade];
                            }
                        }
                        if (font.StartColor == -1)
                        {
                            if (p != null && p.ColorProfileIndex < ColorProfiles.Count)
                            {
                                // This takes the list position, while AddCreateColorProfile stores
                                // Index from 1.
                                font.ColorProfile = ColorProfiles[p.ColorProfileIndex];
                                font.PrefsColor = p.ColorProfileIndex;
                            }
                        }
                        else
                        {
                            if (font.StartColor < ColorProfiles.Count && font.StartColor > -1 && ColorProfiles[font.StartColor] != null && font.StartColor < ColorProfiles.Count)
                            {
                                font.ColorProfile = ColorProfiles[font.StartColor];
                            }
                        }

                        returnValue.Add(font);
                        FontDiscovered?.Invoke(this, new FontDiscoveredEventArgs() { Data = font });
                        i++;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            // Raised once with every font read, after the per-font FontDiscovered events.
            FontsReceived?.Invoke(this, new FontsReceivedEventArgs() { Data = returnValue });
            return returnValue;
        }



        private string ReadGraFxConfigToString(DirectoryInfo value)
        {
            var fileName = Path.Combine(value.FullName, "grafx1.txt");
            if (File.Exists(fileName))
            {
                return File.ReadAllText(fileName);
            }
            return "";
        }

        /// <summary>
        /// Reads lines until the first empty one or the end of text;
        /// CreateColorProfilesFromConfigString trims each section, so only a blank line inside a
        /// section stops parsing early.
        /// </summary>
        private ColorProfile CreateColorProfile(string profileContent)
        {
            var returnValue = new ColorProfile();
            var sr = new StringReader(profileContent);
            var index = 0;
            while (true)//colors.txt has empty lines
            {
                var configLine = sr.ReadLine();
                if (configLine?.Length > 0)
                {
                    if (index == 0)
                    {
                        // The first non-empty line is the header; "[color=3]" gives VisibleIndex
                        // 3, and anything else makes int.Parse throw.
                        returnValue.VisibleIndex = int.Parse(configLine.Replace("[color=", string.Empty).Replace("]", string.Empty));
                        index++;
                        continue;
                    }
                    // A line without '=' makes colorSplit[1] throw IndexOutOfRangeException; text
                    // after a second '=' is dropped.
                    var colorSplit = configLine.Split('=');


                    // Split for every line, though only the color keys use it.
                    var colorValue = colorSplit[1].Split(',');

                    switch (colorSplit[0])
                    {
                        // Color keys need four comma-separated integers; "255,0,0,0" gives R 255,
                        // G 0, B 0, W 0, and fewer values throw.
                        case "color":
                            returnValue.Color = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "fcolor":
                            returnValue.FColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "bcolor":
                            returnValue.BColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "lcolor":
                            returnValue.LColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "xcolor":
                            returnValue.XColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "ecolor":
                            returnValue.EColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "kcolor":
                            returnValue.KColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "tcolor":
                            returnValue.TColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "dcolor":
                            returnValue.DColor = MakeColorProfileValue(colorValue, colorSplit[1]);
                            break;
                        case "mcolor":
                            // mcolor and tridentm are kept as raw text, and unknown keys are
                            // ignored.
                            returnValue.MColor = colorSplit[1];
                            break;
                        case "tridentm":
                            returnValue.Tridentm = colorSplit[1];
                            break;
                        case "cname":
                            // An empty cname leaves Name unset, so AddCreateColorProfile gives the
                            // default name.
                            if (!string.IsNullOrEmpty(colorSplit[1]))
                            {
                                returnValue.Name = colorSplit[1];
                            }
                            break;
                        default:
                            break;
                    }
                    index++;
                }
                else
                {
                    break;
                }
            }
            return returnValue;
        }

        private RgbColor MakeColorProfileValue(string[] val, string rawConfig = "")
        {
            // int.Parse allows spaces around each value, so " 255" works; RawConfig keeps the
            // original text after '=' for writing back.
            return new RgbColor()
            {
                R = int.Parse(val[0]),
                G = int.Parse(val[1]),
                B = int.Parse(val[2]),
                W = int.Parse(val[3]),
                RawConfig = rawConfig
            };
        }

        public void SetupMassStorageMode()
        {
            // The watcher starts before the command is sent, so the arrival event cannot come
            // before anything listens for it.
            SetupMassStorageDriveDetection(driveDetectionHandler);
            _commands.MassStorage();
            // Returns after the drive appears or after ten seconds, whichever is first, and at
            // once if the event is still set. Callers find out which by checking saberDrive or
            // IsSaberDriveDiscovered.
            _saberdriveDiscoveredResetEvent.WaitOne(10000);
        }

        private string readRawFontConfig(DirectoryInfo dirInfo)
        {
            var fileName = Path.Combine(dirInfo.FullName, "font_config.txt");
            if (File.Exists(fileName))
            {
                return File.ReadAllText(fileName);
            }
            return "";
        }

        private int ParseFolderNumber(string partOfFolderName)
        {
            if (int.TryParse(partOfFolderName, out var number))
            {
                return number;
            }
            return -2;
        }

        /// <summary>
        /// Runs on the watcher's thread. DriveName comes from Win32_VolumeChangeEvent.
        /// </summary>
        private void driveDetectionHandler(object sender, EventArrivedEventArgs e)
        {
            var driveName = e.NewEvent.Properties["DriveName"].Value.ToString();
            if (IsCFXDrive(driveName))
            {
                IsSaberDriveDiscovered = true;
                SetupMassStorageDriveRemovalDetection(driveName, driveRemovedHandler);
                // saberDrive is set before the event is signaled, so the woken caller sees the new
                // path.
                saberDrive = driveName;
                SaberDriveDiscovered?.Invoke(this, new SaberDriveDiscoveredEventArgs() { Data = saberDrive });
                _saberdriveDiscoveredResetEvent.Set();
            }
        }

        private void driveRemovedHandler(object sender, EventArrivedEventArgs e)
        {
            // saberDrive keeps the old path; only the flag changes, so the next
            // CheckAndSetupMassStorage searches again.
            IsSaberDriveDiscovered = false;
            SaberDriveRemoved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Accepts every drive name, so the first volume that arrives after the watcher starts
        /// becomes saberDrive.
        /// </summary>
        private bool IsCFXDrive(string discoveredDrive)
        {
            return true;
        }

        public void SetupMassStorageDriveDetection(EventArrivedEventHandler DriveDetectedHandler = null)
        {
            // The watcher that got the handler keeps running, so later calls start no other.
            if (driveAddedIsSubScribed) return;
            var insertWatcher = new ManagementEventWatcher();
            // EventType 2 in Win32_VolumeChangeEvent is a device arrival.
            var insertQuery = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 2");

            // The flag allows one subscription per service.
            if (DriveDetectedHandler != null && !driveAddedIsSubScribed)
            {
                insertWatcher.EventArrived += DriveDetectedHandler;
                driveAddedIsSubScribed = true;
            }

            // The watcher is started even without a handler.
            insertWatcher.Query = insertQuery;
            insertWatcher.Start();
        }

        public void SetupMassStorageDriveRemovalDetection(string driveName, EventArrivedEventHandler DriveRemovedHandler = null)
        {
            // Doubles backslashes and escapes quotes so the name fits inside the WQL string
            // literal; a null name becomes "".
            var escapedDriveName = (driveName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            // Only the current drive is watched: the watcher for an earlier drive is stopped, and the
            // new one gets the handler, so a removal after a reconnect under another drive letter is
            // still reported.
            removeWatcher?.Stop();
            // Cleared with the old watcher so that the new watcher below can take the handler.
            driveRemoveIsSubScribed = false;
            removeWatcher = new ManagementEventWatcher();
            // EventType 3 is a device removal, limited to this drive name.
            WqlEventQuery removeQuery = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 3 AND DriveName = '" + escapedDriveName + "'");

            if (DriveRemovedHandler != null && !driveRemoveIsSubScribed)
            {
                removeWatcher.EventArrived += DriveRemovedHandler;
                driveRemoveIsSubScribed = true;
            }

            removeWatcher.Query = removeQuery;
            removeWatcher.Start();
        }

        /// <summary>
        /// Renames the folders to "1-key", "2-key" and so on, in list order. The key is the text
        /// after the first '-', so "3-Dark-Side" becomes "1-Dark-Side". A name without '-' throws.
        /// The renames run one after another, so a target name that is still held by a later
        /// folder in the list makes Directory.Move throw partway through.
        /// </summary>
        public bool ReorderFonts(List<string> fontFolders)
        {
            // Calls SetupMassStorageMode directly, so it sends the mass-storage request every time
            // and may wait up to ten seconds.
            SetupMassStorageMode();

            // Directory.Exists gives false for a null path, so an undetected drive also ends here.
            if (!Directory.Exists(saberDrive))
            {
                MessageBox.Show("Saber SD-card not found. Please connect your saber and try again");
                return false;
            }

            // Numbering starts at 1, which FontNumberingError accepts as a first number.
            var index = 1;
            fontFolders.ForEach(m =>
            {
                var key = m.Split('-', 2)[1];
                // A folder already named for its position, such as "2-x" at index 2, is left as it
                // is.
                if ($"{index}-{key}" != m)
                {
                    var currentFontFolderName = Path.Combine(saberDrive, m);
                    var newFontFolderName = Path.Combine(saberDrive, $"{index}-{key}");
                    Directory.Move(currentFontFolderName, newFontFolderName);
                }
                index++;
            });
            return true;
        }
    }
}
