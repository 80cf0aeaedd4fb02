using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomExceptions;
using ZalmeVan.FocusNet.SdCard;
using static ZalmeVan.Tests.BoardFixture;

namespace ZalmeVan.Tests
{
    /// <summary>The board jobs, through FocusNet built as the app builds it, against the board stand-in.</summary>
    [Collection("Board")]
    public class BoardJobTests
    {
        static (FocusApi api, Commands commands) Build()
        {
            // Nothing is passed to Connection here. The tests rely on it finding the board among
            // the ports the fixture puts in SERIAL_PORTS.
            var connection = new Connection(null);
            var commands = new Commands(new ResponseParser(), connection);
            return (new FocusApi(commands, new SdService(commands)), commands);
        }

        /// <summary>
        /// Connection gives the board 40 ms to answer its ping; on a busy machine a try can miss that, and it is
        /// tried again, as the app does when the user clicks OK.
        /// </summary>
        internal static async Task<bool> Connect(FocusApi api)
        {
            // The exception filter swallows the failures on tries 0 to 8 and retries at once, so
            // up to ten tries are made. On the tenth try (i = 9) the filter is false and the error
            // reaches the test. Any other exception is never retried.
            for (var i = 0; ; i++)
                try { return await api.Connect(); }
                catch (ConnectionAttemptFailedError) when (i < 9) { }
        }

        static async Task<(FocusApi api, Commands commands)> Connected()
        {
            var built = Build();
            // Fails the test if the board was not found after all tries.
            Assert.True(await Connect(built.api));
            return built;
        }

        [Fact]
        public async Task Connect_FindsTheBoardAmongThePorts()
        {
            using var board = new BoardFixture();
            var (api, _) = Build();
            string port = null;
            // ConnectionMade reports which port answered, and that must be the fixture's host end.
            api.Commands.Connection.ConnectionMade += (s, e) => port = e.PortName;

            Assert.True(await Connect(api));
            Assert.Equal(board.HostPort, port);
            Assert.True(api.IsConnected);
        }

        [Fact]
        public async Task Connect_WithNoBoardAnswering_Fails()
        {
            // socat still makes the pair, so a port exists but nothing answers on it.
            using var board = new BoardFixture(startBoard: false);
            var (api, _) = Build();
            var failed = false;
            api.Commands.Connection.ConnectionAttemptFailed += (s, e) => failed = true;

            // Called directly rather than through the retrying Connect, so the first failure is
            // the expected result.
            await Assert.ThrowsAsync<ConnectionAttemptFailedError>(() => api.Connect());
            Assert.True(failed);
            Assert.False(api.IsConnected);
        }

        [Fact]
        public async Task RemoteControl_PutsEachCommandOnTheWire()
        {
            using var board = new BoardFixture();
            var (_, commands) = await Connected();
            var sent = new List<string>();
            // Subscribed after connecting, so the handshake is not recorded and sent holds only
            // the calls below.
            commands.CfXDataSent += (s, e) => sent.Add(e.Data);

            commands.PowerOn(); commands.Swing(); commands.Clash(); commands.Stab(); commands.Spin();
            commands.StartLockup(); commands.EndLockup(); commands.StartDrag(); commands.EndDrag(); commands.Slash();
            commands.Blaster(); commands.ForceX(); commands.ForceClash(); commands.Mute(); commands.Unmute();
            // StartTrack with no number sends a bare w-track.
            commands.StartTrack(3); commands.StartTrack(); commands.Stoptrack();
            commands.SetVolume(Commands.VolumeTypes.Vol, 70); commands.SetVolume(Commands.VolumeTypes.MenuVol, 20);
            commands.SetVolume(Commands.VolumeTypes.Beep, 10); commands.MassStorage(); commands.Reset(); commands.PowerOff();

            var expected = new[] { "w-pon", "w-swing", "w-clash", "w-stab", "w-spin", "w-lock1", "w-lock0", "w-drag1",
                "w-drag0", "w-slash", "w-blast", "w-force1", "w-force2", "w-mute1", "w-mute0", "w-track=3", "w-track",
                "w-stoptrack", "vol=70", "menuvol=20", "beep=10", "mass_storage", "reset", "w-poff" };
            // The recorded list must match exactly, so no call may add a line or drop one.
            Assert.Equal(expected, sent);
            // Received waits until the last 24 lines on the board are these, in this order.
            Assert.True(board.Received(expected));
        }

        [Fact]
        public async Task ReadConfig_ReturnsTheBoardsConfig_WithAVolumeSetBefore_EvenAfterAReplyNobodyWaitedFor()
        {
            using var board = new BoardFixture();
            var (_, commands) = await Connected();
            var received = 0;
            commands.CFXConfigReceived += (s, e) => received++;
            // A reply that comes when no ReadConfig waits, as a late one does.
            commands.SendCommand("cfgrequest");
            // Waits until the stray reply has raised the event, so it is already handled when
            // ReadConfig starts.
            Assert.True(Until(() => received == 1));

            // Sent before the request, so the reply must carry 33 rather than the board's earlier
            // volume.
            commands.SetVolume(Commands.VolumeTypes.Vol, 33);
            var config = await commands.ReadConfig();

            Assert.Equal((33, 50, 40, "3.1", "1"), (config.Vol, config.Menuvol, config.Beep, config.Version, config.Soundbank));
            // Each reply raises CFXConfigReceived once: one for the stray reply and one for
            // ReadConfig's.
            Assert.Equal(2, received);
        }

        [Fact]
        public async Task Battery_ReportsTheBoardsVoltageAndPercentage()
        {
            using var board = new BoardFixture();
            var (_, commands) = await Connected();
            FocusNet.CustomEventArgs.BatteryLevelReceivedEventArgs level = null;
            commands.CfXBatteryLevelReceived += (s, e) => level = e;

            commands.Battery();

            Assert.True(Until(() => level != null));
            // A 3.99 V reading gives 83 percent through Percentage on the event args.
            Assert.Equal((3.99, 83), (level.Voltage, level.Percentage()));
        }

        [Fact]
        public async Task SaveAll_RaisesPrefsSaved()
        {
            using var board = new BoardFixture();
            var (_, commands) = await Connected();
            var saved = false;
            commands.CfxPrefsSaved += (s, e) => saved = true;

            commands.SaveAll();

            Assert.True(Until(() => saved));
        }

        [Fact]
        public async Task SerialLog_CarriesTheBoardsReplies_ButNotBatteryLines()
        {
            using var board = new BoardFixture();
            var (_, commands) = await Connected();
            var log = new List<string>();
            var battery = false;
            commands.CfXDataReceived += (s, e) => log.Add(e.Data);
            commands.CfXBatteryLevelReceived += (s, e) => battery = true;

            commands.Battery();
            // Waits for the battery reply first, so the battery line has already passed through
            // the log before the prefs reply arrives. This is what makes the DoesNotContain check
            // meaningful.
            Assert.True(Until(() => battery));
            commands.SavePrefs();

            // Log entries keep the line's trailing newline.
            Assert.True(Until(() => log.Contains("prefs saved on SD card\n")));
            Assert.DoesNotContain(log, m => m.Contains("Vbatt"));
        }

        [Fact]
        public async Task Disconnect_ClosesTheConnection_AndALaterCommandReportsIt()
        {
            using var board = new BoardFixture();
            var (api, commands) = await Connected();
            var lost = false;
            var sent = new List<(string, string)>();
            api.Commands.Connection.ConnectionLost += (s, e) => lost = true;
            commands.CfXDataSent += (s, e) => sent.Add((e.DataType, e.Data));

            api.Disconnect();
            // Checked right after Disconnect with no wait, so ConnectionLost is raised during that
            // call.
            Assert.True(lost);
            Assert.False(api.IsConnected);

            commands.Ping();
            // After disconnecting, a command makes CfXDataSent report a Notification reading
            // Connection is closed as its last entry.
            Assert.Equal(("Notification", "Connection is closed"), sent.Last());
        }
    }
}
