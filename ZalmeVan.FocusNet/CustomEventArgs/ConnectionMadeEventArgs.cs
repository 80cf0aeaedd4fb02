/*
 * Event payload handing over an RJCP SerialPortStream together with its port name.
 */
using RJCP.IO.Ports;

namespace ZalmeVan.FocusNet.CustomEventArgs
{
    public class ConnectionMadeEventArgs
    {
        public SerialPortStream SaberPort { get; set; }
        public string PortName { get; set; }
    }
}
