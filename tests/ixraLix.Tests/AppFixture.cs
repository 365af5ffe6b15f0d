// The app as the host starts it, on the stand-ins: one node stand-in in this process, a clean files
// folder, the node's Wi-Fi, and act_dashboard launched from the manifest. The first run's node setup
// (30-s scan, pick the node) is done once here; every test then drives the same running app.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using SabreNodeStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ixraLix.Tests
{
    public class AppFixture
    {
        public const string Ssid = "SABRE_NODE_1A07";
        public static readonly SabreNode Node = StartNode();
        public static readonly string FilesDir = Path.Combine(Path.GetTempPath(), "ixraLix-tests-" + Environment.ProcessId);
        private static readonly StringBuilder _output = new StringBuilder();

        public string NodeGuid => Node.Guid;

        public AppFixture()
        {
            Directory.CreateDirectory(FilesDir);
            AndroidHost.FilesDir = FilesDir;
            AndroidHost.Out = new SyncWriter();
            AndroidHost.ExitProcess = code => AndroidHost.Print("process", "killed (test)");
            AndroidHost.SetNetwork("wifi", Ssid);
            AndroidHost.Launch(Host.Program.LauncherActivity());
            Assert.True(WaitFor(() => Dump().Contains("ns0/node_name_widget TextView \"Sabre Node\""), 60), Dump());
            Assert.True(WaitFor(() => !Dump().Contains("Scanning for Nodes - Please wait"), 40), Dump());
            Run("click ns0/root");
            Assert.True(WaitFor(() => Dump().Contains("DASHBOARD/root"), 30), Dump());
        }

        private static SabreNode StartNode()
        {
            var node = new SabreNode("5ab3e0c2-7d41-4b8e-9f1a-2c6d8e4f1a07", "Sabre Node") { Quiet = true, BroadcastSeconds = 2, Log = s => { } };
            node.StartTcp();
            node.StartUdp();
            return node;
        }

        /// <summary>One typed host command, as a person or script gives it.</summary>
        public void Run(string line) => Host.Program.Run(line);

        public string Dump() => AndroidHost.Dump();

        /// <summary>What the stand-in printed (toasts, dialogs, notifications ...) since the mark.</summary>
        public string Output(int mark = 0)
        {
            lock (_output)
                return _output.ToString(mark, _output.Length - mark);
        }

        public int Mark()
        {
            lock (_output)
                return _output.Length;
        }

        public static bool WaitFor(Func<bool> condition, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (condition())
                    return true;
                Thread.Sleep(250);
            }
            return condition();
        }

        private class SyncWriter : TextWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
            public override void Write(char value) { lock (_output) _output.Append(value); }
            public override void Write(string value) { lock (_output) _output.Append(value); }
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
