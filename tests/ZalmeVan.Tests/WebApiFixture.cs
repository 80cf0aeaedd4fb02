using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace ZalmeVan.Tests
{
    /// <summary>
    /// Starts the web service stand-in on a free loopback port, waits until it answers and sets ZALMEVAN_API to it.
    /// Dispose ends it.
    /// </summary>
    public sealed class WebApiFixture : IDisposable
    {
        readonly Process _api;

        public string Address { get; }

        public WebApiFixture()
        {
            // BaseDirectory is the target framework folder, so its parent names the build
            // configuration; for example, bin/Release/net10.0 gives Release.
            var config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            // Five levels up is the repository root, so the stub must be built in the same
            // configuration as the tests.
            var dll = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "WebApi", "bin", config, "net10.0", "WebApi.dll");
            var url = $"http://127.0.0.1:{FreePort()}";
            _api = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { dll, "--urls", url }, RedirectStandardOutput = true });
            _api.BeginOutputReadLine();
            Address = url + "/api/";
            using var client = new HttpClient();
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    client.GetAsync(Address + "firmwareversions/").Result.EnsureSuccessStatusCode();
                    break;
                }
                catch (Exception) when (watch.ElapsedMilliseconds < 20000 && !_api.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
            Environment.SetEnvironmentVariable("ZALMEVAN_API", Address);
        }

        /// <summary>
        /// Port 0 lets the system pick an unused port, and the listener is stopped so that the
        /// caller can bind that port.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ZALMEVAN_API", null);
            _api.Kill(true);
            _api.WaitForExit();
            _api.Dispose();
        }
    }
}
