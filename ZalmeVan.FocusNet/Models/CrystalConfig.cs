/*
 * Models one configuration block read from the crystal as a list of named properties, and parses
 * raw text into them. Setting RawConfig stores the text and then, depending on TypeConfig, splits
 * it into "name=value" lines and writes each value into the CfxProperty of that name. A name not
 * found there is searched for in FallBackConfigs, and a match is added to CfxProperties. A name
 * found nowhere goes to UnknownCfxProperties. TypeConfig and CfxProperties must therefore be set
 * before RawConfig. GetConfig writes the properties back out as text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalmeVan.FocusNet.Models
{
    [Serializable]
    [JsonObject]
    public class CrystalConfig
    {
        string _rawConfig;
        [JsonObject]
        [Serializable]
        public class CfxProperty
        {
            public string ConfigType { get; set; }
            public string Name { get; set; }
            public string FriendlyName { get; set; }
            public string Category { get; set; }
            string _subCategory;
            public string SubCategory
            {
                get
                {
                    // Only an empty string maps to "General"; null is returned as null.
                    if (_subCategory == "") return "General";
                    return _subCategory;
                }
                set
                {
                    _subCategory = value;
                }
            }
            public string Type { get; set; }
            public double MinValue { get; set; }
            public double MaxValue { get; set; }
            public string Description { get; set; }
            List<IndexedOption> _options;
            public List<IndexedOption> Options { get; set; }

            public string Value { get; set; }
            public string ExampleValue { get; set; }

            public string VideoUrl { get; set; }
        }
        [Serializable]
        [JsonObject]
        public class IndexedOption
        {
            public int Index { get; set; }
            public string Option { get; set; }
            public string Description { get; set; }
            public string VideoUrl { get; set; }
        }
        public CrystalConfig()
        {
            // Only UnknownCfxProperties is created here; CfxProperties and FallBackConfigs start
            // out null.
            UnknownCfxProperties = new List<CfxProperty>();
        }

        /// <summary>
        /// The name. mostly configured on the swclient
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The index. Should always be 0 for non-itterable configs
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// if the crystal is cloned or not
        /// </summary>
        public bool IsClone { get; set; }

        /// <summary>
        /// The type of config.. eg.. FontConfig
        /// </summary>
        public string TypeConfig { get; set; }

        /// <summary>
        /// The ConfigProperty, When requested from the Crystal, It will only be filled with Name / Value
        /// </summary>
        public List<CfxProperty> CfxProperties { get; set; }

        public List<CrystalConfig> FallBackConfigs { get; set; }
        public List<CfxProperty> UnknownCfxProperties { get; set; }


        public string RawConfig
        {
            get => _rawConfig;
            set
            {
                _rawConfig = value;
                SetValues(value);
            }
        }

        public string GetConfig()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("");

            // Writes the properties in list order, one "name=value" per Environment.NewLine. For
            // example, pname with value Blue gives "pname=Blue" plus a newline. This throws if
            // CfxProperties is null.
            CfxProperties.ForEach(m =>
            {
                sb.Append(m.Name + "=" + m.Value + Environment.NewLine);
            });
            return sb.ToString();
        }
        private void SetValues(string content)
        {
            // FontConfig, ColorConfig and MainConfig parse only the text before the first '['.
            // BladeProfileConfig parses every line that does not start with '['. Any other type
            // keeps the raw text without parsing. The parsers read the RawConfig property.
            switch (TypeConfig)
            {
                case "FontConfig":
                    ParseRegularConfig();
                    break;
                case "BladeProfileConfig":
                    ParseBladeConfig();
                    break;
                case "ColorConfig":
                    ParseRegularConfig();
                    break;
                case "MainConfig":
                    ParseRegularConfig();
                    break;
                case "PrefsConfig":

                    break;
                case "MainSpecialConfig":

                    break;
                default:
                    break;
            }
        }




        private void ParseBladeConfig()
        {

            // Splitting on '\n' alone leaves a '\r' at the end of each line; Clean trims it from
            // stored values.
            var lines = RawConfig.Split('\n').ToList();
            lines.ForEach(m =>
            {
                if (!m.StartsWith("["))
                    ParseLine(m);


            });

        }




        private void ParseRegularConfig()
        {
            // For example, "a=1\nb=2\n[x]\nc=3" keeps only the lines "a=1" and "b=2".
            var lines = RawConfig.Split('[')[0].Split('\n').ToList();
            lines.ForEach(m =>
            {
                ParseLine(m);


            });


        }
        private void ParseLine(string configLine)
        {
            // Lines without '=' are skipped, so blank lines are ignored. With more than one '=',
            // only the text between the first and second '=' is used as the value: "a=b=c" stores
            // "b".
            if (!configLine.Contains("=")) return;
            var nameValue = configLine.Split('=');
            CfxProperty setValueTo = null;

            // In a font config, any name containing "bolt" (for example "bolt3") is written to the
            // single "bolt<n>" template property, so the last such line wins.
            if (nameValue[0].Contains("bolt") && TypeConfig == "FontConfig")
                setValueTo = CfxProperties?.Where(m => m.Name == "bolt<n>")?.FirstOrDefault();
            else
                try
                {
                    setValueTo = CfxProperties?.Where(m => m.Name == nameValue[0])?.FirstOrDefault();
                }
                catch (Exception)
                {


                }


            if (setValueTo == null)
            {
                // The fallback search uses the name exactly as it appears in the line.
                setValueTo = HandleFallBack(nameValue, setValueTo);
            }
            if (setValueTo == null)
            {
                // Unknown entries keep their value uncleaned, including any trailing '\r'.
                UnknownCfxProperties.Add(new CfxProperty { Name = nameValue[0], Value = nameValue[1] });
                return;
            }
            else
                setValueTo.Value = Clean(nameValue[1]);



        }

        private CfxProperty HandleFallBack(string[] nameValue, CfxProperty setValueTo)
        {
            // FallBackConfigs are searched in order, and the first config holding a property of
            // that name wins. setValueTo is captured by the lambda, so later configs are skipped
            // once a match is found. The matched object itself is added to CfxProperties, so the
            // value written afterward also shows in that fallback config.
            FallBackConfigs?.ForEach(config =>
            {
                if (setValueTo == null)
                {
                    setValueTo = config?.CfxProperties?.Where(m => m.Name == nameValue[0])?.FirstOrDefault();
                    if (setValueTo != null)
                        CfxProperties.Add(setValueTo);
                }
            });

            return setValueTo;
        }

        private string Clean(string value)
        {
            // Trim removes surrounding whitespace, including the '\r' left by the line split.
            return value.Replace('\n', '\0').Trim();
        }
    }


}
