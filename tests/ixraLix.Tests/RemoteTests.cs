// Job 10: Device Control and the five IR remotes, through the drawer, the device tiles and the remote buttons.
using System;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Widget;
using Xunit;

namespace ixraLix.Tests
{
    [Collection("app")]
    public class RemoteTests
    {
        private readonly AppFixture _app;
        public RemoteTests(AppFixture app) { _app = app; }

        private void OpenRemote(int tile, string remoteTag)
        {
            _app.Run("item dash_left_drawer 4");
            Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("DEVICE_" + tile + "/imageView"), 15), _app.Dump());
            _app.Run("click DEVICE_" + tile + "/imageView");
            Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains(remoteTag + "/root"), 5), _app.Dump());
        }

        [Fact]
        public void ARemoteButtonSendsItsCommandForItsDeviceToTheNode()
        {
            OpenRemote(1, "REMOTE_CONTROL_TV_B");
            string power = null;
            Assert.True(AppFixture.WaitFor(() => (power = _app.Dump().Split('\n').FirstOrDefault(l => l.EndsWith("/buttonImage ImageView image=remote_power_on_off"))) != null, 15), _app.Dump());

            _app.Run("click " + power.Split(' ')[0]);
            Assert.True(AppFixture.WaitFor(() => AppFixture.Node.IrLog.ToArray().Contains("Bedroom TV (TELEVISION 2) POWER_ON DEV2_KEY_POWER_ON"), 10),
                string.Join("\n", AppFixture.Node.IrLog.ToArray()));

            _app.Run("item dash_left_drawer 0");
        }

        [Fact]
        public void EachDeviceTileOpensTheRemoteForItsTypeFilledWithItsButtons()
        {
            // the node's devices 1-5: two televisions, air conditioner, media player, satellite receiver;
            // only the shown remote's views are in the dump, so a title there is a button in its own slots
            (string Remote, string Button)[] expected =
            {
                ("REMOTE_CONTROL_TV_A", "/buttonTitle TextView \"TV POWER\""),
                ("REMOTE_CONTROL_TV_B", "/buttonTitle TextView \"TV POWER\""),
                ("REMOTE_CONTROL_AC", "/buttonTitle TextView \"AIR COOL 18\""),
                ("REMOTE_CONTROL_MP", "/buttonTitle TextView \"MP VOLUME\""),
                ("REMOTE_CONTROL_SAT", "/buttonTitle TextView \"SAT CHANNEL\""),
            };
            for (int tile = 0; tile < expected.Length; tile++)
            {
                OpenRemote(tile, expected[tile].Remote);
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains(expected[tile].Button), 15), _app.Dump());
                Assert.Single(expected, e => _app.Dump().Contains(e.Remote + "/root"));
            }
            // a slot the node configures no device for holds a filler, not a tile
            _app.Run("item dash_left_drawer 4");
            Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("DEVICE_5/root FrameLayout"), 5), _app.Dump());
            Assert.DoesNotContain("DEVICE_5/imageView", _app.Dump());

            _app.Run("item dash_left_drawer 0");
        }

        [Fact]
        public void AButtonWhoseCommandFailsAfterItsFragmentIsGoneLeavesTheAppRunning()
        {
            // a button no longer in an activity, as when the user left while its command ran; the node refuses the command
            var bundle = new Bundle();
            bundle.PutString("NODE_GUID", _app.NodeGuid);
            bundle.PutString("BUTTON_NAME", "NO_SUCH_KEY");
            bundle.PutString("DEVICE_NAME", "Lounge TV");
            bundle.PutString("DEVICE_TYPE", "TELEVISION");
            var button = new cl_frag_remoteControlButtonWidget { Arguments = bundle };
            var refused = new ManualResetEventSlim();
            Action<string> quiet = AppFixture.Node.Log;
            AppFixture.Node.Log = s => { if (s.Contains("refused LIRC_COMMAND")) refused.Set(); };
            try
            {
                Android.App.AndroidHost.Invoke(() => button.OnCreateView(Android.App.AndroidHost.TopActivity.LayoutInflater, null, null)
                    .FindViewById<ImageView>(Resource.Id.buttonImage).PerformClick());
                Assert.True(refused.Wait(10000));
                Thread.Sleep(1000);
            }
            finally { AppFixture.Node.Log = quiet; }
        }
    }
}
