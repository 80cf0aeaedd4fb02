/*
 * Turns text replies from the device into model objects. GetFromCfgRequest uses SetRawConfig to
 * read "key value" lines into a dictionary, then GetGeneralConfig fills a General from the keys it
 * knows. GetPrefs reads the '['-delimited preset blocks. BatteryLevel pulls a voltage out of a
 * status message. Most parsing errors are swallowed and give partial or zero results.
 */
using ZalmeVan.FocusNet.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;

namespace ZalmeVan.FocusNet.Parsers
{
    public class ConfigParser
    {
        public static General GetFromCfgRequest(string data)
        {
            var rawconfig = SetRawConfig(data);

            // Returns null when no line had a space after its first character.
            if (rawconfig.Count > 0) return GetGeneralConfig(rawconfig);

            return null;
        }



        /// <summary>
        /// Gets the ´general´ values from the configuration
        /// </summary>
        public static General GetGeneralConfig(Dictionary<string, string> RawConfig)
        {
            // Keys are applied in this order. The first failing parse or setter exception ends the
            // try and returns what was set so far. For example, a non-numeric "vol" keeps version
            // through menuvol, but leaves beep, muteb, muteoff, sleep and deep at their defaults.
            var gencfg = new General();
            try
            {

                if (RawConfig.ContainsKey("version")) gencfg.Version = RawConfig["version"];
                if (RawConfig.ContainsKey("soundbank")) gencfg.Soundbank = RawConfig["soundbank"];
                // The key matched here is "debug_", with the trailing underscore.
                if (RawConfig.ContainsKey("debug_")) gencfg.Debug = int.Parse(RawConfig["debug_"]);
                if (RawConfig.ContainsKey("logport")) gencfg.LogPort = int.Parse(RawConfig["logport"]);
                if (RawConfig.ContainsKey("menuvol")) gencfg.Menuvol = int.Parse(RawConfig["menuvol"]);
                if (RawConfig.ContainsKey("vol")) gencfg.Vol = int.Parse(RawConfig["vol"]);
                if (RawConfig.ContainsKey("beep")) gencfg.Beep = int.Parse(RawConfig["beep"]);
                if (RawConfig.ContainsKey("muteb")) gencfg.Muteb = int.Parse(RawConfig["muteb"]);
                if (RawConfig.ContainsKey("muteoff")) gencfg.Muteoff = int.Parse(RawConfig["muteoff"]);
                if (RawConfig.ContainsKey("sleep")) gencfg.Sleep = System.Numerics.BigInteger.Parse(RawConfig["sleep"]);
                if (RawConfig.ContainsKey("deep")) gencfg.Deep = System.Numerics.BigInteger.Parse(RawConfig["deep"]);


            }
            catch (Exception)
            {
                return gencfg;
            }
            return gencfg;
        }



        /// <summary>
        /// Gets the preset profiles of a config
        /// </summary>
        internal static List<Pref> GetPrefs(string data)
        {
            var prefs = new List<Pref>();

            // Everything before the first '[' is ignored, and without any '[' the list comes back
            // empty.
            var prefIndex = data.IndexOf('[');
            if (prefIndex >= 0)
            {

                // Each '[' starts one preset block. A non-numeric index later in a block makes
                // int.Parse throw FormatException, which nothing in this method catches.
                var prefs_profiles_lines = data.Substring(prefIndex)
                    .Split(new string[] { "[" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < prefs_profiles_lines.Length; i++)
                {
                    Pref pref = new Pref();

                    using (StringReader profile_line_reader = new StringReader(prefs_profiles_lines[i]))
                    {

                        string pf = "";
                        // Font and color lines may come in any order; a "profile=" line, or the
                        // block's end, ends the block. A trailing ']' is stripped, so "profile=2]"
                        // gives 2.
                        do
                        {
                            pf = profile_line_reader.ReadLine();
                            if (pf == null) break;
                            if (pf.StartsWith("font="))
                                pref.SoundFontIndex = int.Parse(pf.Replace("font=", "").Replace("]", ""));
                            if (pf.StartsWith("color="))
                            {
                                pref.ColorProfileIndex = int.Parse(pf.Replace("color=", "").Replace("]", ""));
                            }
                        } while (!pf.StartsWith("profile="));

                        if (pf != null) pref.BladeProfileIndex = int.Parse(pf.Replace("profile=", "").Replace("]", ""));


                        // Every block adds a Pref, even one with no recognised lines.
                        prefs.Add(pref);
                    }


                }
            }

            return prefs;
        }

        private static Dictionary<string, string> SetRawConfig(string data)
        {
            // Each line is split at its first space, so "vol 80" maps "vol" to "80". A line with
            // no space, or one starting with a space, is skipped. A repeated key makes Add throw,
            // and the inner catch swallows that, so the first occurrence wins.
            var _rawConfig = new Dictionary<string, string>();

            string config_line;
            StringReader data_reader = new StringReader(data);

            while (true)
            {
                try
                {
                    config_line = data_reader.ReadLine();
                    try
                    {
                        if (config_line == null) break;

                        var index = config_line.IndexOf(" ");
                        if (index > 0)
                            _rawConfig.Add(config_line.Substring(0, index), config_line.Substring(index + 1));
                    }
                    catch (Exception ex)
                    {
                    }
                }
                catch (ArgumentOutOfRangeException aofre)
                {

                    break;
                }
            }
            return _rawConfig;
        }

        /// <summary>
        /// Retrieves the battery level from a message
        /// </summary>
        public static double BatteryLevel(string data)
        {
            try
            {
                // Each line containing '/' replaces battery with the text after its first '/',
                // minus "volts". The first line starting "Vbatt =" returns the latest such value,
                // parsed with the invariant culture. For example, "Vbatt = 3.5 / 3.91 volts" gives
                // 3.91. Without such a line, or on a parse error, the method returns 0.
                var lines = data.Split('\n');
                string battery = "";
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Split('/').Length > 1)
                        battery = lines[i].Split('/')[1].Replace("volts", "").Trim();
                    if (lines[i].StartsWith("Vbatt ="))
                        return double.Parse(battery, CultureInfo.InvariantCulture);

                }
            }
            catch (Exception ex)
            {

            }
            return 0;
        }
    }
}
