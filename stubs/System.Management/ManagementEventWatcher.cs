// Stand-in for System.Management's WMI volume events (Win32_VolumeChangeEvent), which exist only on
// Windows: the members SdService calls. A volume is a folder under the folder named by the
// environment variable VOLUMES_ROOT. "EventType = 2" reports a folder appearing there, with
// DriveName its full path; "EventType = 3 AND DriveName = '...'" reports that folder going away.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class ManagementBaseObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(string driveName)
        {
            NewEvent.Properties["DriveName"] = new PropertyData { Value = driveName };
        }

        public ManagementBaseObject NewEvent { get; } = new ManagementBaseObject();
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }
    }

    public class ManagementEventWatcher
    {
        // WMI keeps a started watcher alive; the file-system watcher is held here for the same reason.
        private static readonly List<FileSystemWatcher> Started = new List<FileSystemWatcher>();

        private FileSystemWatcher _watcher;

        public event EventArrivedEventHandler EventArrived;

        public WqlEventQuery Query { get; set; }

        public void Start()
        {
            var root = Environment.GetEnvironmentVariable("VOLUMES_ROOT");
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return;
            }

            var eventType = Regex.Match(Query.QueryString, @"EventType\s*=\s*(\d+)").Groups[1].Value;
            var drive = Regex.Match(Query.QueryString, @"DriveName\s*=\s*'((?:\\.|[^'])*)'");
            var driveName = drive.Success ? Regex.Replace(drive.Groups[1].Value, @"\\(.)", "$1") : null;

            var watcher = new FileSystemWatcher(root);
            if (eventType == "2")
            {
                // A volume is plugged in as a folder or as a link to one.
                watcher.Created += (s, e) =>
                {
                    if (Directory.Exists(e.FullPath))
                    {
                        EventArrived?.Invoke(this, new EventArrivedEventArgs(e.FullPath));
                    }
                };
            }
            else if (eventType == "3")
            {
                watcher.Deleted += (s, e) =>
                {
                    if (driveName == null || e.FullPath == driveName)
                    {
                        EventArrived?.Invoke(this, new EventArrivedEventArgs(e.FullPath));
                    }
                };
            }

            watcher.EnableRaisingEvents = true;
            _watcher = watcher;
            lock (Started)
            {
                Started.Add(watcher);
            }
        }

        public void Stop()
        {
            if (_watcher == null)
            {
                return;
            }
            _watcher.Dispose();
            lock (Started)
            {
                Started.Remove(_watcher);
            }
            _watcher = null;
        }
    }
}
