/*
 * Joins the saber command channel with the SD card service. ReadSaberData is the main flow: it
 * connects when needed, links the saber's ID, and reads the config over serial. It then applies
 * any pending backup restore, loads configs, profiles, fonts and graphics from the card, and
 * raises SaberDataRead. The restore methods only stage a backup root and then run that same flow.
 * The profile-default helpers add an entry through SdService and raise SaberDataRead so listeners
 * reload. Removing the saber drive disconnects the serial link.
 */
using System;
using System.Threading.Tasks;
using ZalmeVan.FocusNet.SdCard;

namespace ZalmeVan.FocusNet
{
    public class FocusApi
    {
        public SdService SdService;
        /// <summary>
        /// Pending restore roots: null or empty means nothing to restore.
        /// </summary>
        string _restoreColorProfilesRoot;
        string _restoreMainConfigRoot;
        string _restoreFontConfigRoot;
        string _restoreFontFolderName;

        public enum ReadSaberStatus
        {
            Ok,
            Failed,
            IdCheckFailed
        }

        public Commands Commands { get; private set; }

        public event EventHandler<EventArgs> SaberDataRead;

        public string CfxId { get; set; }

        public DateTime FirmwareDateTime { get; set; }

        /// <summary>
        /// True only when a port exists and is open. A null Connection or a null port gives false
        /// rather than throwing.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (Commands.Connection == null || Commands.Connection.SaberPort == null)
                {
                    return false;
                }

                if (Commands.Connection.SaberPort.IsOpen)
                {
                    return true;
                }

                return false;
            }
        }

        public FocusApi(Commands commands, SdService sdService)
        {
            Commands = commands;
            SdService = sdService;
            SdService.SaberDriveRemoved += SaberDriveRemoved;
        }

        private void SaberDriveRemoved(object sender, EventArgs e)
        {
            Commands.Connection.Disconnect();
        }

        public async Task<bool> Connect(bool searchReversed=false)
        {
            return await Commands.Connection.Connect(searchReversed);
        }

        /// <summary>
        /// Stores the backup root, and ReadSaberData applies it once and then clears it; a read that
        /// returns Failed clears it too. The same applies to the two restore methods below.
        /// </summary>
        public async Task<ReadSaberStatus> RestoreColorProfiles(string selectedValue)
        {
            _restoreColorProfilesRoot = selectedValue;
            return await ReadSaberData(SdService.FirmwareVersion);
        }
        public async Task<ReadSaberStatus> RestoreMainConfig(string selectedValue)
        {
            _restoreMainConfigRoot = selectedValue;
            return await ReadSaberData(SdService.FirmwareVersion);
        }
        public async Task<ReadSaberStatus> RestoreFontConfig(string selectedValue, string selectedFontName)
        {
            _restoreFontConfigRoot = selectedValue;
            _restoreFontFolderName = selectedFontName;
            return await ReadSaberData(SdService.FirmwareVersion);

        }

        public void Disconnect()
        {
            Commands.Connection.Disconnect();
        }

        public string CurrentImportActivity { get; set; }

        /// <summary>
        /// CurrentImportActivity is set before each step, so after a Failed result it names the
        /// step that threw. A connect is attempted only when the drive is not yet discovered and
        /// the port is missing or closed. Any ConnectionAttemptFailedError from it is thrown
        /// outside the try and reaches the caller instead of becoming Failed.
        /// </summary>
        public async Task<ReadSaberStatus> ReadSaberData(string firmwareVersion)
        {
            SdService.FirmwareVersion = firmwareVersion;
            CurrentImportActivity = "Connecting";
            if (!SdService.IsSaberDriveDiscovered)
            {

                if (Commands.Connection.SaberPort == null || Commands.Connection.SaberPort.IsOpen == false)
                {
                    await Commands.Connection.Connect(false);
                }
            }

            CurrentImportActivity = "Link ID";
            // A null ID stops the flow before any card or config work and clears all pending
            // restore roots.
            CfxId = SdService.LinkZalmeVanId();

            if (CfxId == null)
            {
                _restoreColorProfilesRoot = _restoreMainConfigRoot = _restoreFontConfigRoot = "";
                return ReadSaberStatus.Failed;
            }

            CurrentImportActivity = "Check backup path";
            SdService.CheckCreateBackupPath(CfxId);

            try
            {
                CurrentImportActivity = "ReadConfig";

                // The returned config is not kept here, since subscribers get it through
                // Commands.CFXConfigReceived. ReadConfig returns within about a second even
                // without a reply, so a missing config does not stop the flow.
                await this.Commands.ReadConfig();
                CurrentImportActivity = "CheckAndSetupMassStorage";
                SdService.CheckAndSetupMassStorage();

                CurrentImportActivity = "RESTORE BACKUPS IF REQUESTED";

                // When more than one restore is pending, they run in the order color profiles,
                // main config, font config, and all of them before the health check and the reads.
                if (_restoreColorProfilesRoot != null && _restoreColorProfilesRoot.Length > 0)
                {
                    SdService.RestoreColorProfiles(this.CfxId, _restoreColorProfilesRoot);
                    _restoreColorProfilesRoot = "";
                }

                if (_restoreMainConfigRoot != null && _restoreMainConfigRoot.Length > 0)
                {
                    SdService.RestoreMainConfig(this.CfxId, _restoreMainConfigRoot);
                    _restoreMainConfigRoot = "";
                }

                if (_restoreFontConfigRoot != null && _restoreFontConfigRoot.Length > 0)
                {
                    SdService.RestoreFontConfig(this.CfxId, _restoreFontConfigRoot, _restoreFontFolderName);
                    _restoreFontConfigRoot = "";
                }


                CurrentImportActivity = "Checking sd-health";
                SdService.DoHealthCheck();

                CurrentImportActivity = "reading firmware version config";
                string programRoot = System.AppDomain.CurrentDomain.BaseDirectory;
                // Uses the archived config set for this firmware version if its folder exists,
                // otherwise the default "Config" folder.
                string configRoot = System.IO.Path.Combine(programRoot, "Configs", "Archives", SdService.FirmwareVersion);
                if (!System.IO.Directory.Exists(configRoot))
                {
                    configRoot = System.IO.Path.Combine(programRoot, "Config");
                }

                SdService.ConfigRoot = configRoot;

                CurrentImportActivity = "reading sd configs";

                CurrentImportActivity = "ReadMainConfig";
                SdService.ReadMainConfig();

                CurrentImportActivity = "ReadBladeProfiles";
                // Both lists are cleared before reading, so entries from an earlier read are not
                // kept.
                SdService.BladeProfiles.Clear();
                SdService.ReadBladeProfiles();

                CurrentImportActivity = "ReadColorProfiles";
                SdService.ColorProfiles.Clear();
                SdService.ReadColorProfiles();

                CurrentImportActivity = "ReadFonts";
                SdService.ReadFonts(this.FirmwareDateTime);

                CurrentImportActivity = "ReadGraFx";
                SdService.ReadGraFx();

                CurrentImportActivity = "";
                SaberDataRead?.Invoke(this, EventArgs.Empty);
                return ReadSaberStatus.Ok;
            }
            catch (Exception)
            {
                // Any exception after the ID link gives Failed and drops every pending restore,
                // and SaberDataRead is not raised.
                _restoreColorProfilesRoot = _restoreMainConfigRoot = _restoreFontConfigRoot = "";
                return ReadSaberStatus.Failed;
            }


        }


        /// <summary>
        /// Rereads only the fonts, using the same FirmwareDateTime as ReadSaberData, and raises no
        /// SaberDataRead.
        /// </summary>
        public void JustReadFonts()
        {
            SdService.ReadFonts(this.FirmwareDateTime);
        }

        public void TriggerSaberDataRead()
        {
            SaberDataRead?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing, and raises no event, unless Config/NewBladeProfile.txt exists under the
        /// program folder. Its text is passed unchanged as the new profile for bladeProfileIndex.
        /// </summary>
        public void ApplyNewBladeProfileDefaults(int bladeProfileIndex)
        {
            var programRoot = AppDomain.CurrentDomain.BaseDirectory;
            var defaultFileName = "NewBladeProfile.txt";
            if (System.IO.Directory.Exists(System.IO.Path.Combine(programRoot, "Config")))
            {
                string newProfileFile = System.IO.Path.Combine(programRoot, "Config", defaultFileName);
                if (System.IO.File.Exists(newProfileFile))
                {
                    var data = System.IO.File.ReadAllText(newProfileFile);
                    SdService.AddCreateBladeProfile(data, bladeProfileIndex, true);
                    SaberDataRead?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Stores a profile whose nine color keys share one value, then sends those nine keys to
        /// the saber so its live state matches. The mcolor and tridentm keys are stored but not
        /// sent. The sends go through SendCommand, so they are dropped while its save-only block is
        /// set.
        /// </summary>
        public void ApplyNewColorProfileDefaults(int index)
        {
            SdService.AddCreateColorProfile(index, $"[color={index}]\r\n" +
                "color=0,1000,0,0\r\n" +
                "fcolor=0,1000,0,0\r\n" +
                "bcolor=0,1000,0,0\r\n" +
                "lcolor=0,1000,0,0\r\n" +
                "xcolor=0,1000,0,0\r\n" +
                "ecolor=0,1000,0,0\r\n" +
                "kcolor=0,1000,0,0\r\n" +
                "tcolor=0,1000,0,0\r\n" +
                "dcolor=0,1000,0,0\r\n" +
                "mcolor=0000\r\n" +
                "tridentm=0000", true);

            this.Commands.SendCommand("color=0,1000,0,0");
            this.Commands.SendCommand("fcolor=0,1000,0,0");
            this.Commands.SendCommand("bcolor=0,1000,0,0");
            this.Commands.SendCommand("lcolor=0,1000,0,0");
            this.Commands.SendCommand("xcolor=0,1000,0,0");
            this.Commands.SendCommand("ecolor=0,1000,0,0");
            this.Commands.SendCommand("kcolor=0,1000,0,0");
            this.Commands.SendCommand("tcolor=0,1000,0,0");
            this.Commands.SendCommand("dcolor=0,1000,0,0");

            SaberDataRead?.Invoke(this, EventArgs.Empty);
        }

    }
}
