/*
 * Classifies each chunk of text read from the saber by substring and prefix tests, and turns the
 * recognized kinds into typed events. Config, font and battery text goes to ConfigParser or
 * FontParser, and the parsed result is raised. Config parse failures become ConfigErrorReceived
 * rather than exceptions. Ping, profile, connected and unrecognized text is still given a type,
 * but raises nothing.
 */
using System;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.Parsers;


namespace ZalmeVan.FocusNet
{
    public class ResponseParser
    {
        public enum TypeSaberDataResponse
        {
            CfxrequestResponse,
            Ping,
            SelectFontResponse,
            BladeProfile,
            ColorProfile,
            SaberConnectedResponse,
            BatteryLevelResponse,
            PrefsSavedResponse,
            Undetermined,
            
        }

        public event EventHandler<ConfigReceivedEventArgs> ConfigReceived;
        public event EventHandler<ConfigErrorReceivedEventArgs> ConfigErrorReceived;

        public event EventHandler<FontReceivedEventArgs> FontReceived;
        public event EventHandler<EventArgs> PrefsSaved;
        public event EventHandler<BatteryLevelReceivedEventArgs> BatterylevelReceived;

        /// <summary>
        /// The checks run in order, and the first match wins. The config check has to come before
        /// the connected check because both match "Plecter Labs ZalmeVan".
        /// </summary>
        TypeSaberDataResponse GetTypeSaberData(string saberData)
        {

            // Only this test ignores case; every later test is case-sensitive, so text starting
            // with "vbatt =" comes out as Undetermined.
            if (saberData.ToLower().Contains("prefs saved on sd card"))
            {
                return TypeSaberDataResponse.PrefsSavedResponse;
            }

            if (saberData.Contains("debug_") && saberData.Contains("Plecter Labs ZalmeVan"))
                return TypeSaberDataResponse.CfxrequestResponse;
            if (saberData.StartsWith("echo"))
                return TypeSaberDataResponse.Ping;
            if (saberData.StartsWith("soundbank") && saberData.Contains("max iSaber Tracks"))
                return TypeSaberDataResponse.SelectFontResponse;
            if (saberData.StartsWith("mprofile") && saberData.Contains("selectcolor"))
                return TypeSaberDataResponse.ColorProfile;

            if (saberData.StartsWith("mblade") && saberData.Contains("selectblade"))
                return TypeSaberDataResponse.BladeProfile;

            // Requires a space after the banner text, unlike the config test above, which matches
            // the text without it.
            if (saberData.Contains("Plecter Labs ZalmeVan "))
                return TypeSaberDataResponse.SaberConnectedResponse;
            if (saberData.StartsWith("Vbatt ="))
                return TypeSaberDataResponse.BatteryLevelResponse;

            return TypeSaberDataResponse.Undetermined;

        }

        /// <summary>
        /// Events are raised synchronously on the caller's thread, which is the serial DataReceived
        /// handler in Commands, so handlers finish before this returns. Exceptions from FontParser
        /// or BatteryLevel are not caught here and propagate to that handler.
        /// </summary>
        internal void ParseGenericResponse(string saberResponse)
        {
            TypeSaberDataResponse responseType = GetTypeSaberData(saberResponse);

            switch (responseType)
            {
                // Both catch blocks raise the same event with the raw text, so every config parse
                // failure, a missing key or any other error, becomes a ConfigErrorReceived that
                // Commands retries.
                case TypeSaberDataResponse.CfxrequestResponse:
                    try
                    {
                        var config = ConfigParser.GetFromCfgRequest(saberResponse);
                        ConfigReceived?.Invoke(this, new ConfigReceivedEventArgs
                        {
                            Data = config
                        });
                    }
                    catch (System.Collections.Generic.KeyNotFoundException)
                    {
                        ConfigErrorReceived?.Invoke(this, new ConfigErrorReceivedEventArgs
                        {
                            Data = saberResponse
                        });
                    }
                    catch (Exception)
                    {
                        ConfigErrorReceived?.Invoke(this, new ConfigErrorReceivedEventArgs
                        {
                            Data = saberResponse
                        });
                    }
                    break;
                case TypeSaberDataResponse.SelectFontResponse:
                    var font = FontParser.GetSoundFont(saberResponse);
                    FontReceived?.Invoke(this, new FontReceivedEventArgs
                    {
                        Data = font
                    });
                    break;
                case TypeSaberDataResponse.PrefsSavedResponse:
                    PrefsSaved?.Invoke(this, EventArgs.Empty);
                    
                    break;

                case TypeSaberDataResponse.BatteryLevelResponse:
                    BatterylevelReceived?.Invoke(this,new BatteryLevelReceivedEventArgs()
                    {
                        Voltage=ConfigParser.BatteryLevel(saberResponse)
                    });
                    break;


            }
        }
    }
}
