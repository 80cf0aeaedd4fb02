/*
 * Turns saber actions into newline-terminated text commands written to the serial port that
 * Connection holds, and turns the port's incoming text into events. Incoming chunks go from
 * DataReceived to ResponseParser. The parser's events come back here and are republished. A config
 * read pairs a "cfgrequest" command with a wait that ConfigReceived releases. Connection events do
 * the wiring: ConnectionMade attaches DataReceived to each newly adopted port, and ConnectionLost
 * stops the ping timer. Both send paths report each command through CfXDataSent before they check
 * whether the port can take it.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.Models;
namespace ZalmeVan.FocusNet
{
    public class Commands
    {
        /// <summary>
        /// Static, so one ping timer is shared by every Commands instance; each run of
        /// SetConnectionChecker replaces it with a new timer.
        /// </summary>
        static System.Timers.Timer conTimer;

        /// <summary>
        /// Signalled by ConfigReceived and waited on by ReadConfig. It is manual-reset, so
        /// ReadConfig resets it before its request and after each wait.
        /// </summary>
        readonly ManualResetEvent _cfgRequestResetEvent = new ManualResetEvent (false);
        readonly ManualResetEvent _selectfontResetEvent = new ManualResetEvent (false);
        
        /// <summary>
        /// Counts config re-requests after parse errors. ConfigErrorReceived retries while it is
        /// below 2, and only ConfigReceived sets it back to 0.
        /// </summary>
        private int retryConfig;
        
        public Connection Connection { get; private set; }
        private ResponseParser _responseParser;
        /// <summary>
        /// Last config delivered by ResponseParser. ReadConfig returns it whether or not a new one
        /// arrived within its wait.
        /// </summary>
        private General receivedConfig;
        private SoundFont receivedFont;
        
        

        public event EventHandler<EventArgs> ConnectionDisposed;
        
        public event EventHandler<EventArgs> CfxPrefsSaved;
        public event EventHandler<CfXDataEventArgs> CfxDataError;
        public event EventHandler<CfXDataEventArgs> CfXDataReceived;
        public event EventHandler<CfXDataEventArgs> CfXDataSent;
        public event EventHandler<BatteryLevelReceivedEventArgs> CfXBatteryLevelReceived;
        public event EventHandler<ConfigReceivedEventArgs> CFXConfigReceived;
        
        /// <summary>
        /// While true, SendCommand drops every command except "saveall". DataReceived clears it
        /// when incoming text contains "colors config saved", in any case. SendCommandAsync never
        /// checks it.
        /// </summary>
        bool blockAllExceptSaveAll;
        /// <summary>
        /// Reading starts only through ConnectionMade, so this instance does not read a port that
        /// was adopted before it subscribed.
        /// </summary>
        public Commands(ResponseParser responseParser, Connection connection)
        {
            _responseParser = responseParser;
            _responseParser.ConfigReceived += ConfigReceived;
            _responseParser.FontReceived += FontReceived;
            _responseParser.ConfigErrorReceived += ConfigErrorReceived;
            _responseParser.BatterylevelReceived += BatteryLevelReceived;
            _responseParser.PrefsSaved += PrefsSaved;
            this.Connection = connection;
            this.Connection.ConnectionLost += ConnectionLost;
            this.Connection.ConnectionMade += ConnectionMade;
        }

        private void PrefsSaved(object sender, EventArgs e)
        {
            CfxPrefsSaved?.Invoke(sender, e);
        }

        private void BatteryLevelReceived(object sender, BatteryLevelReceivedEventArgs e)
        {
            CfXBatteryLevelReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Runs once per adopted port, so each new SerialPortStream gets its own DataReceived
        /// subscription.
        /// </summary>
        private void ConnectionMade(object sender, ConnectionMadeEventArgs e)
        {
            Connection.SaberPort.DataReceived+= DataReceived;
        }

        private void ConnectionLost(object sender, EventArgs e)
        {
            if (conTimer != null)
            {
                conTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Fires every 5000 ms with AutoReset, so the ping repeats until OnTimedEvent or
        /// ConnectionLost disables the timer.
        /// </summary>
        private void SetConnectionChecker()
        {
            conTimer = new System.Timers.Timer(5000);
            conTimer.Elapsed += OnTimedEvent;
            conTimer.AutoReset = true;
            conTimer.Enabled = true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this ping can overlap
        /// commands sent from other threads. The ping goes through SendCommand, so it is dropped
        /// while blockAllExceptSaveAll is set. A closed port stops the timer.
        /// </summary>
        private  void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            if (Connection.SaberPort.IsOpen)
            {
                SendCommand("ping");
            }
            else
            {
                conTimer.Enabled = false;
            }

        }

        public void Ping()
        {
            SendCommand("ping");
        }

        public void Swing()
        {
            SendCommand("w-swing");
        }

        public void Clash()
        {
            SendCommand("w-clash");
        }

        public void Stab()
        {
            SendCommand("w-stab");
        }

        public void Spin()
        {
            SendCommand("w-spin");
        }

        public void StartLockup()
        {
            SendCommand("w-lock1");
        }

        public void EndLockup()
        {
            SendCommand("w-lock0");
        }

        public void StartDrag()
        {
            SendCommand("w-drag1");
        }

        public void EndDrag()
        {
            SendCommand("w-drag0");
        }

        public void Slash()
        {
            SendCommand("w-slash");
        }

        public void Wtfu()
        {
            SendCommand("wtfu");
        }

        public void Blaster()
        {
            SendCommand("w-blast");
            
        }

        public void ForceX()
        {
            SendCommand("w-force1");
        }

        public void ForceClash()
        {
            SendCommand("w-force2");
        }

        /// <summary>
        /// Any value above -1 selects a numbered track. For example, StartTrack(3) sends
        /// "w-track=3", while the default -1, or any negative value, sends a bare "w-track".
        /// </summary>
        public void StartTrack(int TrackNo = -1)
        {
            if (TrackNo > -1)
            {
                SendCommand($"w-track={TrackNo}");
            }
            else
            {
                SendCommand("w-track");
            }

        }

        public void Stoptrack()
        {
            SendCommand("w-stoptrack");
        }

        /// <summary>
        /// Maps the enum to a command key, and any value outside the three members falls back to
        /// "vol". For example, SetVolume(VolumeTypes.Beep, 5) sends "beep=5". The value is sent as
        /// given, with no range check.
        /// </summary>
        public void SetVolume(VolumeTypes type, int value)
        {
            string volumeType;

            switch (type)
            {
                case VolumeTypes.Vol:
                    volumeType = "vol";
                    break;
                case VolumeTypes.MenuVol:
                    volumeType = "menuvol";
                    break;
                case VolumeTypes.Beep:
                    volumeType = "beep";
                    break;
                default:
                    volumeType = "vol";
                    break;
            }

            SendCommand($"{volumeType}={value}");
        }

        /// <summary>
        /// Goes through SendCommandAsync, so unlike most commands it is not held back by
        /// blockAllExceptSaveAll. Its bool result is awaited but not passed on.
        /// </summary>
        public async Task StartUsb()
        {
           await SendCommandAsync("msd_edit");
        }

        public async Task EndUsb()
        {
           await  SendCommandAsync("msd_off");
        }

        public void PowerOn()
        {
            SendCommand($"w-pon");
        }

        public void PowerOff()
        {
            SendCommand($"w-poff");
        }

        public void Mute()
        {
            SendCommand($"w-mute1");
        }

        public void Unmute()
        {
            SendCommand($"w-mute0");
        }

        public void Battery()
        {
            SendCommand("battery");
        }

        public void GetBattery()
        {
            SendCommand("getbattery");
        }

        public void Reset()
        {
            SendCommand("reset");
        }

        public void MassStorage()
        {
            SendCommand("mass_storage");
        }

        public void SelectFont(int selectedIndex)
        {
            SendCommand($"selectfont={selectedIndex}");
        }

        public void SelectBlade(int selectedIndex)
        {
            SendCommand($"selectblade={selectedIndex}");
        }

        public void SelectColor(int selectedIndex)
        {
            SendCommand($"selectcolor={selectedIndex}");
        }

        /// <summary>
        /// WaitOne(1000) blocks a thread-pool thread for at most one second. If ConfigReceived has
        /// not fired by then, the result is whatever receivedConfig already held: a previous
        /// config, or null. On a parse error, ConfigErrorReceived calls this method again for its
        /// retries.
        /// </summary>
        public async Task<General> ReadConfig()
        {
            _cfgRequestResetEvent.Reset();
            SendCommand("cfgrequest");
            return await Task.Run(() =>
            {

                _cfgRequestResetEvent.WaitOne(1000);
                _cfgRequestResetEvent.Reset();

                return receivedConfig;
            });
            
        }
		
		 public void MaxBladeProfiles(int max)
        {
            SendCommand($"mblade={max}");
        }

        public void MaxColorProfiles(int max)
        {
            SendCommand($"mprofile={max}");
        }

        public void SaveConfig()
        {
            SendCommand("saveconfig");
        }

        public void SaveFontConfig()
        {
            SendCommand("savefontconfig");
        }

        public void SaveAll()
        {
            SendCommand("saveall");
        }

        public void SavePrefs()
        {
            SendCommand("saveprefs");
        }

        public void SaveColors()
        {
            SendCommand("savecolors");
        }

        /// <summary>
        /// Each command is first reported as "Sent". After that, a null port disconnects, and a
        /// disposed port raises ConnectionDisposed. Only an open port gets the text plus
        /// Environment.NewLine written. Each failure also emits a "Notification" through
        /// CfXDataSent, so listeners see the command even when it never reached the port. A null or
        /// closed port calls Connection.Disconnect, which raises ConnectionLost and so stops the
        /// ping timer.
        /// </summary>
        public void SendCommand(string command)
        {
            if (blockAllExceptSaveAll && command != "saveall")
            {
                return;
            }
            CfXDataSent?.Invoke(this, new CfXDataEventArgs()
            {
                Data = command,
                DataType = "Sent"
            });
            if (Connection.SaberPort == null)
            {
                Connection.Disconnect();
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is closed",
                    DataType = "Notification"
                });
                return;
            }

            if (Connection.SaberPort.IsDisposed)
            {
                ConnectionDisposed?.Invoke(this, EventArgs.Empty);
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is disposed",
                    DataType = "Notification"
                });
                return;
            }

            if (Connection.SaberPort.IsOpen)
            {
                Connection.SaberPort.Write(command + Environment.NewLine);
            }
            else
            {
                Connection.Disconnect();
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is closed",
                    DataType = "Notification"
                });
            }
        }

        /// <summary>
        /// Runs the same checks and raises the same events as SendCommand, but writes the text as
        /// ASCII bytes through WriteAsync. It returns false only for a null or disposed port. A
        /// closed port still disconnects, and the method then returns true.
        /// </summary>
        public async Task<bool> SendCommandAsync(string command)
        {
            CfXDataSent?.Invoke(this, new CfXDataEventArgs()
            {
                Data = command,
                DataType = "Sent"
            });
            if (Connection.SaberPort == null)
            {
                Connection.Disconnect();
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is closed",
                    DataType = "Notification"
                });
                return false;
            }

            if (Connection.SaberPort.IsDisposed)
            {
                ConnectionDisposed?.Invoke(this, EventArgs.Empty);
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is disposed",
                    DataType = "Notification"
                });
                return false;
            }

            if (Connection.SaberPort.IsOpen)
            {
                var b = System.Text.Encoding.ASCII.GetBytes(command + Environment.NewLine);
                await Connection.SaberPort.WriteAsync(b, 0, b.Length);
            }
            else
            {
                Connection.Disconnect();
                CfXDataSent?.Invoke(this, new CfXDataEventArgs()
                {
                    Data = "Connection is closed",
                    DataType = "Notification"
                });
            }
            return true;
        }

        /// <summary>
        /// ReadExisting returns whatever text is buffered at that moment, and the whole chunk goes
        /// to ResponseParser. Parser events, such as ConfigReceived and BatteryLevelReceived, run
        /// inside ParseGenericResponse before the checks below. Text starting with "Vbatt =" is
        /// kept out of CfXDataReceived, because battery readings go out through
        /// CfXBatteryLevelReceived. Any exception during parsing skips CfXDataReceived for this
        /// chunk and reports the raw text through CfxDataError instead.
        /// </summary>
        private void DataReceived(object sender, RJCP.IO.Ports.SerialDataReceivedEventArgs e)
        {
            var CfXData = new CfXDataEventArgs()
            {
                Data = Connection.SaberPort.ReadExisting(),
                DataType = "Received"
            };
            try
            {
                _responseParser.ParseGenericResponse(CfXData.Data);
                if(CfXData.Data.ToLower().Contains("colors config saved"))
                {
                    blockAllExceptSaveAll = false;
                }
                if (!CfXData.Data.StartsWith("Vbatt ="))
                {
                    CfXDataReceived?.Invoke(this, CfXData);
                }            }
            catch(Exception )
            {
                CfxDataError?.Invoke(this,new CfXDataEventArgs()
                {
                    Data= "=====================" + Environment.NewLine + "Could not process this CFX data: " + Environment.NewLine + CfXData.Data, DataType ="Received"
                });
            }
            
            
        }

        /// <summary>
        /// Stores the config before setting the event, so a ReadConfig waiter woken by Set returns
        /// the new value. It then clears the retry count and republishes the config to
        /// CFXConfigReceived subscribers.
        /// </summary>
        private void ConfigReceived(object sender, ConfigReceivedEventArgs e)
        {
            receivedConfig = e.Data;
            _cfgRequestResetEvent.Set();
            retryConfig = 0;

            CFXConfigReceived?.Invoke(this,new ConfigReceivedEventArgs()
            {
                Data=e.Data
            });
        }

        /// <summary>
        /// async void, so the parser's invoke returns at the first await. Example: a first error
        /// with retryConfig 0 sets it to 1, waits 200 ms and re-requests; a second error sets it to
        /// 2 and re-requests; a third sees 2 and reports the raw text through CfxDataError. The
        /// counter stays at 2 until a config parses, so any later error is reported at once.
        /// </summary>
        private async void ConfigErrorReceived(object sender, ConfigErrorReceivedEventArgs e)
        {
            if (retryConfig < 2)
            {
                retryConfig++;
                await Task.Delay(200);
                await this.ReadConfig();
            }
            else
            {
                CfxDataError?.Invoke(this,new CfXDataEventArgs()
                {
                    Data = "=====================" + Environment.NewLine + "Could not process this CFX data: " + Environment.NewLine +  e.Data, DataType = "Received"
                });
            }
            
        }

        private void FontReceived(object sender, FontReceivedEventArgs e)
        {
            receivedFont = e.Data;
            _selectfontResetEvent.Reset();
        }

        /// <summary>
        /// Selects the key that SetVolume writes: "vol", "menuvol" or "beep".
        /// </summary>
        public enum VolumeTypes
        {
            Vol,
            MenuVol,
            Beep
        }
    }
}
