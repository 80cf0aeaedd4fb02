/*
 * Owns the serial port to the saber and finds it by probing ports. Connect drops any current port,
 * tries the last port that answered, then scans the port names until TryConnect gets an answer to
 * "ping". Only TryConnect adopts a new port and raises ConnectionMade. Disconnect closes the port
 * and always raises ConnectionLost, which Commands uses to stop its ping timer.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZalmeVan.FocusNet.CustomEventArgs;
using ZalmeVan.FocusNet.CustomExceptions;
using RJCP.IO.Ports;

namespace ZalmeVan.FocusNet
{
    public class Connection
    {
        public event EventHandler<ConnectionMadeEventArgs> ConnectionMade;
        public event EventHandler<ConnectionMadeEventArgs> BootLoaderConnectionMade;
        public event EventHandler<EventArgs>             ConnectionLost;

        public event EventHandler<EventArgs> ConnectionAttemptFailed;
        
        public SerialPortStream SaberPort { get; private set; }
        
        

        /// <summary>
        /// Name of the last port that answered a probe. It stays empty until the first success, so
        /// until then Connect skips straight to the scan.
        /// </summary>
        private string LastUsedPortName = "";

        public Connection(SerialPortStream saberPort)
        {
            SaberPort = saberPort;
        }

        /// <summary>
        /// Errors from listing or probing ports are swallowed, so the outcome is judged only by
        /// SaberPort. A null port raises ConnectionAttemptFailed and throws
        /// ConnectionAttemptFailedError; otherwise the port's IsOpen is returned. By default names
        /// are scanned in descending order, for example COM5 before COM3, and searchReversed scans
        /// ascending. A last-used port that fails its first probe is probed again in the scan.
        /// </summary>
        public async Task<bool> Connect(bool searchReversed=false)
        {

            SaberPort?.Dispose();
            SaberPort = null;
            try
            {
                var portNames = SerialPortStream.GetPortNames();
                bool Connected = false;
                if (LastUsedPortName.Length > 0 && portNames.Any(m => m.Equals(LastUsedPortName)))
                {
                    Connected = await TryConnect(LastUsedPortName);
                }
                if (!Connected)
                {

                    if (!searchReversed)
                    {
                        foreach (var portName in portNames.OrderByDescending(m => m))
                        {
                            var connected = await TryConnect(portName);
                            if (connected)
                                break;
                        }
                    }
                    else
                    {
                        foreach (var portName in portNames.OrderBy(m => m))
                        {
                            var connected = await TryConnect(portName);
                            if (connected)
                                break;
                        }
                    }

                }

            }
            catch (Exception )
            {
            }

            if (SaberPort == null)
            {
                ConnectionAttemptFailed?.Invoke(this, EventArgs.Empty);
                throw new ConnectionAttemptFailedError();
            }
            else
                return SaberPort.IsOpen;
        }

        /// <summary>
        /// Close errors are ignored, and ConnectionLost fires even when there is no port, so
        /// listeners are told on every call.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (SaberPort != null)
                {
                    SaberPort.Close();
                }
            }
            catch (Exception )
            {
            }
            ConnectionLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the port at 115200 baud with 8 data bits, no parity and one stop bit, sends
        /// "ping", then waits up to 40 ms for one line. A reply of exactly "echo", or one
        /// containing "[BOOTLOADER]", adopts the port: the previous port is disposed, the name is
        /// remembered and ConnectionMade is raised. A bootloader reply also raises
        /// BootLoaderConnectionMade and returns true. Any exception, including the read timeout,
        /// counts as no answer.
        /// </summary>
        private async Task<bool> TryConnect(string portName)
        {
            var sendPort = new SerialPortStream(portName, 115200, 8, Parity.None, StopBits.One);

            try
            {
                sendPort.Open();

                var b = System.Text.Encoding.ASCII.GetBytes("ping" + Environment.NewLine);
                await sendPort.WriteAsync(b, 0, b.Length);

                sendPort.ReadTimeout = 40;

                string Response = sendPort.ReadLine();

                if (Response == "echo" || Response.Contains("[BOOTLOADER]"))
                {
                    SaberPort?.Dispose();
                    SaberPort = sendPort;
                    LastUsedPortName = portName;
                    ConnectionMade?.Invoke(this,new ConnectionMadeEventArgs()
                    {
                        SaberPort = this.SaberPort,
                        PortName=portName
                    });
                    if (Response.Contains("[BOOTLOADER]"))
                    {
                        BootLoaderConnectionMade?.Invoke(this, new ConnectionMadeEventArgs()
                        {
                            SaberPort = this.SaberPort,
                            PortName = portName
                        });
                        return true;
                    }
                    else
                    {
                        return SaberPort?.IsOpen ?? false;
                    }
                    
                }

                
            }
            catch (TimeoutException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            catch (Exception )
            {
            }

            finally
            {
                // Disposes the probe port on every path except adoption, so each failed probe
                // releases its port.
                if (SaberPort != sendPort)
                {
                    sendPort.Dispose();
                }
            }
            return false;
        }
    }
}
