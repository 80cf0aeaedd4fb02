// Stand-in for the sound-and-light controller board (a device): serves one end of a pseudo-terminal
// pair made by socat and answers the serial protocol as FocusNet reads it, from its own state.
// Usage: dotnet Board.dll <port> <SD folder>. On mass_storage/msd_edit it plugs its SD folder in as a
// volume (a link SD-<pid> in the folder named by VOLUMES_ROOT, if set); msd_off/reset unplug it.
// It prints "ready" once the port is open, then every line it receives, to stdout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

var sd = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
var volumesRoot = Environment.GetEnvironmentVariable("VOLUMES_ROOT");
var volume = string.IsNullOrEmpty(volumesRoot) ? null : Path.Combine(volumesRoot, $"SD-{Environment.ProcessId}");
var state = new Dictionary<string, string>
{
    ["version"] = "3.1", ["soundbank"] = "1", ["debug_"] = "0", ["logport"] = "0", ["menuvol"] = "50", ["vol"] = "80",
    ["beep"] = "40", ["muteb"] = "0", ["muteoff"] = "0", ["sleep"] = "300000", ["deep"] = "600000"
};
var millivolts = 3987;
var bootloader = false;

using var port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0);
using var reader = new StreamReader(port, Encoding.ASCII);
// The host waits only 40 ms for the answer to its first ping: compile the answering code before "ready".
new[] { "ping", "cfgrequest", "battery" }.ToList().ForEach(m => port.Write(Encoding.ASCII.GetBytes(Answer(m)), 0, 0));
Console.WriteLine("ready");
string line;
while ((line = reader.ReadLine()) != null)
{
    var reply = Answer(line);
    if (reply != null)
        port.Write(Encoding.ASCII.GetBytes(reply)); // each reply in one write: the host parses each chunk as a whole
    Console.WriteLine(line);
}

string Answer(string command)
{
    if (bootloader)
    {
        if (command == "GO") bootloader = false;
        return command == "ping" ? "[BOOTLOADER] waiting for GO\n" : null;
    }
    switch (command)
    {
        case "ping": return "echo\n";
        case "cfgrequest":
            return "Plecter Labs ZalmeVan\n" + string.Concat(state.Select(m => $"{m.Key} {m.Value}\n"));
        case "battery":
            return string.Format(CultureInfo.InvariantCulture, "Vbatt = {0} / {1:0.00} volts\n", millivolts, millivolts / 1000.0);
        case "saveprefs":
        case "saveall": return "prefs saved on SD card\n";
        case "bootloader": bootloader = true; return null;
        case "mass_storage":
        case "msd_edit":
            if (volume != null && !Path.Exists(volume)) Directory.CreateSymbolicLink(volume, sd);
            return null;
        case "msd_off":
        case "reset":
            if (volume != null && Path.Exists(volume)) File.Delete(volume);
            return null;
    }
    var nameValue = command.Split('=', 2);
    if (nameValue.Length < 2) return null;
    if (nameValue[0] == "selectfont") return int.TryParse(nameValue[1], out var n) ? SelectFont(n) : null;
    state[nameValue[0]] = nameValue[1];
    return null;
}

// Fonts are the SD folders "<n>[-name]" (n >= 0) in number order; N is the 0-based position.
string SelectFont(int n)
{
    var fonts = new DirectoryInfo(sd).GetDirectories()
        .Where(m => int.TryParse(m.Name.Split('-')[0], out var i) && i >= 0)
        .OrderBy(m => int.Parse(m.Name.Split('-')[0])).ToList();
    if (n < 0 || n >= fonts.Count) return null;
    state["soundbank"] = (n + 1).ToString();
    var tracks = Path.Combine(sd, "tracks");
    var trackCount = Directory.Exists(tracks) ? Directory.GetFiles(tracks).Length : 0;
    return $"soundbank {n + 1} max iSaber Tracks {trackCount}\n/{fonts[n].Name}/\n";
}
