// Stand-in for RJCP.SerialPortStream (not served by the package registry): the members that
// FocusNet's Connection and Commands call, handing on to System.IO.Ports.SerialPort.
using System;
using System.IO;
using System.Linq;

namespace RJCP.IO.Ports
{
    /// <summary>
    /// Only None exists in this stub; RJCP's Parity also has Odd, Even, Mark and Space.
    /// </summary>
    public enum Parity { None }

    /// <summary>
    /// Only One exists here, valued 1 so the numeric cast in the constructor gives
    /// System.IO.Ports.StopBits.One; RJCP's StopBits also has One5 and Two.
    /// </summary>
    public enum StopBits { One = 1 }

    /// <summary>
    /// Empty in this stub, unlike RJCP's, which reports through EventType whether characters or end
    /// of file arrived.
    /// </summary>
    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPortStream : Stream
    {
        private readonly System.IO.Ports.SerialPort _port;

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public SerialPortStream(string port, int baud, int data, Parity parity, StopBits stopbits)
        {
            _port = new System.IO.Ports.SerialPort
            {
                BaudRate = baud,
                DataBits = data,
                Parity = (System.IO.Ports.Parity)(int)parity,
                StopBits = (System.IO.Ports.StopBits)(int)stopbits,
                PortName = port
            };
            _port.DataReceived += (s, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
        }

        /// <summary>The system's serial ports, plus the ones named in SERIAL_PORTS (separated by ';').</summary>
        public static string[] GetPortNames()
        {
            var extra = (Environment.GetEnvironmentVariable("SERIAL_PORTS") ?? "")
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            string[] system;
            try { system = System.IO.Ports.SerialPort.GetPortNames(); }
            catch (Exception) { system = Array.Empty<string>(); }
            return system.Concat(extra).Distinct().ToArray();
        }

        public bool IsOpen => !IsDisposed && _port.IsOpen;

        public bool IsDisposed { get; private set; }

        // A closed serial port receives nothing; a pseudo-terminal keeps what came while it was closed: drop that.
        public void Open()
        {
            _port.Open();
            _port.DiscardInBuffer();
        }

        public override int ReadTimeout
        {
            get => _port.ReadTimeout;
            set => _port.ReadTimeout = value;
        }

        public string ReadLine() => _port.ReadLine();

        public string ReadExisting() => _port.ReadExisting();

        public void Write(string text) => _port.Write(text);

        public override void Close()
        {
            if (!IsDisposed)
                _port.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                _port.Dispose();
                IsDisposed = true;
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => IsOpen;
        public override bool CanSeek => false;
        public override bool CanWrite => IsOpen;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => _port.BaseStream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => _port.Read(buffer, offset, count);
        public override void Write(byte[] buffer, int offset, int count) => _port.Write(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
