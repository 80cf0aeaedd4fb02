using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ZalmeVan.Tests
{
    /// <summary>
    /// Tests that use the serial port share process-wide SERIAL_PORTS/VOLUMES_ROOT: run them one at a time.
    /// </summary>
    [CollectionDefinition("Board", DisableParallelization = true)]
    public class BoardCollection
    {
    }

    /// <summary>
    /// Starts socat (a pseudo-terminal pair in a temp folder) and the board stand-in on its board end, with an SD
    /// folder and a volumes root; sets SERIAL_PORTS to the host end and VOLUMES_ROOT. Dispose ends both.
    /// Lines holds every line the board received.
    /// </summary>
    public sealed class BoardFixture : IDisposable
    {
        readonly Process _socat;
        readonly Process _board;

        public string Dir { get; }
        public string HostPort { get; }
        public string SdFolder { get; }
        public string VolumesRoot { get; }
        public List<string> Lines { get; } = new List<string>();

        public BoardFixture(string sdFolder = null, string volumesRoot = null, bool startBoard = true)
        {
            Dir = Directory.CreateTempSubdirectory("board").FullName;
            HostPort = Path.Combine(Dir, "dev-host");
            var boardPort = Path.Combine(Dir, "dev-board");
            // Folders passed in by the caller are used as given and are not deleted by Dispose,
            // which removes only Dir.
            SdFolder = sdFolder ?? Directory.CreateDirectory(Path.Combine(Dir, "sd")).FullName;
            VolumesRoot = volumesRoot ?? Directory.CreateDirectory(Path.Combine(Dir, "volumes")).FullName;

            _socat = Start("socat", "-d", "-d", $"pty,raw,echo=0,link={boardPort}", $"pty,raw,echo=0,link={HostPort}");
            _socat.BeginErrorReadLine();
            // Polls for up to 5000 ms until both links exist.
            if (!Until(() => File.Exists(boardPort) && File.Exists(HostPort), 5000))
                throw new TimeoutException("socat did not make the pseudo-terminal pair");

            if (startBoard)
            {
                var config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
                var dll = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Board", "bin", config, "net10.0", "Board.dll");
                _board = Start("dotnet", dll, boardPort, SdFolder);
                var ready = new ManualResetEventSlim();
                _board.OutputDataReceived += (s, e) =>
                {
                    // The ready line is the start signal and is not stored. Null Data arrives when
                    // the stream ends and is skipped.
                    if (e.Data == "ready") ready.Set();
                    else if (e.Data != null) lock (Lines) Lines.Add(e.Data);
                };
                _board.BeginOutputReadLine();
                if (!ready.Wait(20000))
                    throw new TimeoutException("The board stand-in did not start");
            }
            Environment.SetEnvironmentVariable("SERIAL_PORTS", HostPort);
            Environment.SetEnvironmentVariable("VOLUMES_ROOT", VolumesRoot);
        }

        /// <summary>Waits until the board has received these lines (in this order, after any before).</summary>
        public bool Received(params string[] lines) =>
            Until(() => { lock (Lines) return Lines.Skip(Math.Max(0, Lines.Count - lines.Length)).SequenceEqual(lines); });

        public static bool Until(Func<bool> condition, int timeout = 3000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before the clock, so a condition that is already true
            // returns at once. After the timeout, the next failed check returns false. The loop
            // polls every 10 ms.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeout) return false;
                Thread.Sleep(10);
            }
            return true;
        }

        Process Start(string file, params string[] args)
        {
            var info = new ProcessStartInfo(file) { RedirectStandardOutput = true, RedirectStandardError = true };
            args.ToList().ForEach(info.ArgumentList.Add);
            // Each child process gets VOLUMES_ROOT in its own environment, so VolumesRoot must be
            // assigned before Start is called.
            info.Environment["VOLUMES_ROOT"] = VolumesRoot;
            return Process.Start(info);
        }

        public void Dispose()
        {
            foreach (var process in new[] { _board, _socat }.Where(m => m != null))
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
                process.Dispose();
            }
            Environment.SetEnvironmentVariable("SERIAL_PORTS", null);
            Environment.SetEnvironmentVariable("VOLUMES_ROOT", null);
            // Deletes the whole tree, including the default sd and volumes folders.
            Directory.Delete(Dir, true);
        }
    }
}
