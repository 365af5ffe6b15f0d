// Jobs 4-9, 13-15 and 19: the drawer's panels and their commands to the node on the local route
// (WIFI_SABRE), through the host's typed commands; then the rules those jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using Xunit;

namespace ixraLix.Tests
{
    /// <summary>
    /// Runs the drawer's panels against the fixture's node. Each test opens a panel by drawer index
    /// and acts through the host's click, touch, dialog, menu and network commands. It then checks
    /// the view dump, the app's output after a mark, or the node's own state read with Node.Read.
    /// Node state is only changed inside Node.Change. Tests that alter relays, levels, power
    /// readings, status, the fix or the network put them back in a finally block, and most also
    /// return to the dashboard, since every test shares one running app and one node. The second
    /// region checks config lookup, the standby rule, the momentary-switch lock and the refusals
    /// when a command or message cannot go through.
    /// </summary>
    [Collection("app")]
    public class PanelTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Shorthand for the fixture's single node, shared by every test in the collection.
        /// </summary>
        private static SabreNodeStandIn.SabreNode Node => AppFixture.Node;
        public PanelTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Polls the whole dump for a substring until the timeout; false if it never appears.
        /// </summary>
        private bool Shows(string text, double seconds = 10) => AppFixture.WaitFor(() => _app.Dump().Contains(text), seconds);
        /// <summary>
        /// Only output after the mark counts, so text from an earlier step or test cannot satisfy
        /// the check.
        /// </summary>
        private bool Said(int mark, string text, double seconds = 10) => AppFixture.WaitFor(() => _app.Output(mark).Contains(text), seconds);
        /// <summary>
        /// Reads one relay flag through Node.Read, the same way every other node value is read
        /// here.
        /// </summary>
        private bool Relay(int channel) => Node.Read(() => Node.Relays[channel]);

        /// <summary>The node's own log lines while the action runs (the fixture keeps the node quiet).</summary>
        private List<string> NodeLog(Action action)
        {
            // The list is locked on each add and on the final copy because the node may log from
            // its own threads while the action runs.
            var lines = new List<string>();
            Action<string> quiet = Node.Log;
            Node.Log = s => { lock (lines) lines.Add(s); };
            // The finally puts the fixture's quiet logger back even when an assert inside the
            // action throws, so later tests do not keep writing into this list.
            try { action(); }
            finally { Node.Log = quiet; }
            // Returns a copy so later log calls cannot change what the caller inspects.
            lock (lines) return lines.ToList();
        }

        /// <summary>Presses the dialog's Ok while the node takes 3 s to answer; how long the press took.</summary>
        private long OkWhileTheNodeIsSlow()
        {
            // The 3 s sleep runs inside Node.Change on a pool thread, keeping the node busy for
            // that time.
            Task slow = Task.Run(() => Node.Change(() => Thread.Sleep(3000)));
            // 200 ms lets the slow change start before the press.
            Thread.Sleep(200);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            _app.Run("dialog Ok");
            // Only the host's Run call is timed; callers require under 1500 ms, well below the 3
            // s, so a press that waited for the node would fail.
            long ms = watch.ElapsedMilliseconds;
            // Waits out the slow change so the next step does not overlap it.
            slow.Wait();
            return ms;
        }

        #region Jobs ***
        [Fact]
        public void DrawerOpensEveryPanelWithItsTitleAndBackAsksToShutDown()
        {
            string[] titles = { "Dashboard", "Switches A", "Switches B", "Tanks", "Devices", "Battery", "Alarms", "Location", "Utilities", "Setup" };
            string[] widgets = { "db0/root", "SWITCHA_0/root", "SWITCHB_8/root", "tank_0/root", "DEVICE_0/root", "BAP_BATTERY/root",
                                 "ALARM_EVENT_LIST/root", "GPS_MESSAGE/root", "RESTART_NODE/root", "DASHBOARD_SETUP/root" };
            // Counts down so the loop ends on Dashboard, index 0, where the Back check below
            // starts.
            for (int i = 9; i >= 0; i--)
            {
                _app.Run("item dash_left_drawer " + i);
                // Each index must set the toolbar title and show the panel's first widget.
                Assert.True(Shows("-/dash_toolBar Toolbar title=\"" + titles[i] + "\"") && Shows(widgets[i]), _app.Dump());
            }

            string data = Path.Combine(AppFixture.FilesDir, "node" + _app.NodeGuid + ".data");
            // DateTime.MinValue when the node's data file does not exist yet, so any write after
            // Back counts.
            DateTime before = File.Exists(data) ? File.GetLastWriteTimeUtc(data) : DateTime.MinValue;
            int mark = _app.Mark();
            // Back on the dashboard asks for shutdown and writes the node's data file, which the
            // newer write time shows.
            _app.Run("back");
            Assert.True(Said(mark, "\"Confirm Shutdown\" | message: \"Are you sure you want to shutdown IxraLix?\""), _app.Output(mark));
            Assert.True(AppFixture.WaitFor(() => File.Exists(data) && File.GetLastWriteTimeUtc(data) > before, 10));
            // Cancel keeps the app running and says so in a toast.
            _app.Run("dialog Cancel");
            Assert.True(Said(mark, "[toast] Shutdown Cancelled!"));

            // Back's key-up, when it reaches the activity (before the dialog takes the focus), pops
            // the panel: home is the current panel again, so its battery tile opens its panel
            _app.Run("item dash_left_drawer 3");
            Assert.True(Shows("tank_0/root"), _app.Dump());
            // OnBackPressed is called on the UI thread straight from the Tanks panel, without key
            // events, so only the panel pop is exercised.
            Android.App.AndroidHost.Invoke(() => Android.App.AndroidHost.TopActivity.OnBackPressed());
            Assert.True(Shows("db2/root"), _app.Dump());
            _app.Run("click db2/root");
            Assert.True(Shows("BAP_BATTERY/root"), _app.Dump());
            // Leaves the app on the dashboard for the next test.
            _app.Run("item dash_left_drawer 0");
        }

        [Fact]
        public void SwitchTilesSwitchTheNodeRelayAndShowItsPolledState()
        {
            try
            {
                // Drawer item 1 is Switches A; clicking SWITCHA_1 turns relay 1 on at the node.
                _app.Run("item dash_left_drawer 1");
                _app.Run("click SWITCHA_1/image_dashboardIconWidget_item");
                Assert.True(AppFixture.WaitFor(() => Relay(1), 10));
                Assert.True(Shows("SWITCHA_1/text_dashboardIconWidget_footer TextView \"CURRENTLY: ON\""), _app.Dump());

                // switched at the node: the 2-s READ_RELAY_STATE_ALL poll brings it to the tile
                Node.Change(() => Node.Relays[1] = false);
                Assert.True(Shows("SWITCHA_1/image_dashboardIconWidget_item ImageView image=light_off"), _app.Dump());

                // a home tile: Outside Lights, relay 8
                _app.Run("item dash_left_drawer 0");
                // Clicking the same home tile twice switches relay 8 on and then off again.
                _app.Run("click db5/image_dashboardIconWidget_item");
                Assert.True(AppFixture.WaitFor(() => Relay(8), 10));
                Assert.True(Shows("db5/text_dashboardIconWidget_footer TextView \"CURRENTLY: ON\""), _app.Dump());
                _app.Run("click db5/image_dashboardIconWidget_item");
                Assert.True(AppFixture.WaitFor(() => !Relay(8), 10));
            }
            finally
            {
                // Array.Clear turns every relay off, in case an assert failed with one still on.
                Node.Change(() => Array.Clear(Node.Relays));
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void MomentarySwitchRunsTheRelayWhilePressed()
        {
            try
            {
                // Drawer item 2 is Switches B; SWITCHB_12 runs its relay only while held.
                _app.Run("item dash_left_drawer 2");
                Assert.True(Shows("SWITCHB_12/root"), _app.Dump());
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item down");
                Assert.True(AppFixture.WaitFor(() => Relay(12), 10));
                // The dashboard's static lock is held for as long as the press lasts.
                Assert.True(act_dashboard.momentarySwitch_inProgress);
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item up");
                Assert.True(AppFixture.WaitFor(() => !Relay(12), 10));
                // The release clears the lock as well as the relay.
                Assert.False(act_dashboard.momentarySwitch_inProgress);

                // a press that a parent view takes over (a scroll) ends in a cancel, not a release
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item down");
                Assert.True(AppFixture.WaitFor(() => Relay(12), 10));
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item cancel");
                Assert.True(AppFixture.WaitFor(() => !Relay(12), 10));
                Assert.False(act_dashboard.momentarySwitch_inProgress);
            }
            finally
            {
                // The static lock is cleared directly, since a failed assert could leave it set
                // and block every later momentary press.
                act_dashboard.momentarySwitch_inProgress = false;
                Node.Change(() => Array.Clear(Node.Relays));
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void StatusTileLongPressTogglesStandbyWhichSwitchesAllRelaysOff()
        {
            try
            {
                _app.Run("item dash_left_drawer 0");
                // Relays 3 and 5 start on so the standby's all-off has something to switch.
                Node.Change(() => { Node.Relays[3] = true; Node.Relays[5] = true; });
                // A long-press on the status tile sets systemStatus at once; the relays and the
                // footer follow later, hence the waits.
                _app.Run("longclick db0/root");
                Assert.Equal("STANDBY", act_dashboard.systemStatus);
                Assert.True(AppFixture.WaitFor(() => !Node.Read(() => Node.Relays.Any(on => on)), 10));
                Assert.True(Shows("db0/text_statusWidget_footer TextView \"STAND-BY : WIFI\""), _app.Dump());
                // A second long-press returns the status to OK.
                _app.Run("longclick db0/root");
                Assert.Equal("OK", act_dashboard.systemStatus);
                Assert.True(Shows("db0/text_statusWidget_footer TextView \"OK : WIFI\""), _app.Dump());
            }
            finally
            {
                // Restores the status directly in case an assert stopped the test in standby.
                act_dashboard.systemStatus = "OK";
                Node.Change(() => Array.Clear(Node.Relays));
            }
        }

        [Fact]
        public void BatteryAndPowerPanelShowsTheNodesPowerData()
        {
            try
            {
                // Discharging case: only a 12 A load and no SOC from the node. The expected 14.17
                // hours matches 200 Ah × 85% ÷ 12 A, and the power panel shows the battery at
                // -12.00.
                Node.Change(() => { Node.BatVolts = 12.65; Node.Soc = null; Node.SolarAmps = 0; Node.AuxAmps = 0; Node.AcAmps = 0; Node.LoadAmps = 12; });
                _app.Run("item dash_left_drawer 5");
                // Each text is waited for in turn, with the full dump in the failure message.
                foreach (string shown in new[] {
                    "BAP_BATTERY/bat_row1_text TextView \"12.65 VOLTS\"", "BAP_BATTERY/bat_row2_text TextView \"DISCHARGING\"",
                    "BAP_BATTERY/bat_row3_text TextView \"AGM BATTERY\"", "BAP_BATTERY/bat_row4_text TextView \"200 AH CAPACITY\"",
                    "BAP_BATTERY/bat_image_text TextView \"85%\"", "BAP_BATTERY/bat_image ImageView image=battery_75",
                    "BAP_BATTERY/bat_value_text TextView \"14.17\"", "BAP_BATTERY/bat_footer_text TextView \"HOURS\\nREMAINING\"",
                    "BAP_POWER/pwr_row1_col1_value TextView \"-12.00\"" })
                    Assert.True(Shows(shown), shown + "\n" + _app.Dump());

                // charging: the battery, solar, aux and AC amps as the node reads them
                Node.Change(() => { Node.BatVolts = 13.1; Node.Soc = 100; Node.SolarAmps = 20; Node.AuxAmps = 1.5; Node.AcAmps = 5; });
                // SOC 100 gives the full battery image; with the load still 12 A, the expected
                // battery figure 14.50 equals 20 + 1.5 + 5 - 12.
                Assert.True(Shows("BAP_BATTERY/bat_row2_text TextView \"AC CHARGING\"") && Shows("BAP_BATTERY/bat_image ImageView image=battery_full"), _app.Dump());
                // One dump, taken once the charging state shows, so all four amps are checked
                // against the same snapshot.
                string dump = _app.Dump();
                foreach (string amps in new[] { "row1_col1_value TextView \"14.50\"", "row1_col2_value TextView \"20.00\"", "row2_col1_value TextView \"1.50\"", "row2_col2_value TextView \"5.00\"" })
                    Assert.Contains("BAP_POWER/pwr_" + amps, dump);
            }
            finally
            {
                // Puts back the resting power readings.
                Node.Change(() => { Node.BatVolts = 12.65; Node.Soc = null; Node.SolarAmps = 0; Node.AuxAmps = 0; Node.AcAmps = 0; });
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void TanksPanelBarsFollowTheNodesLevels()
        {
            try
            {
                // Drawer item 3 is Tanks; tank_3's footer shows the name configured for that
                // channel.
                _app.Run("item dash_left_drawer 3");
                Assert.True(Shows("tank_3/tvFragTankBAR_Footer TextView \"DRINKING WATER\""), _app.Dump());
                // Only tank 0's level changes; the bar image name is compared as given.
                Node.Change(() => Node.Tanks[0] = 25);
                Assert.True(Shows("tank_0/tankWid_BAR_FragImage ImageView image=switch_BAR_0100"), _app.Dump());
            }
            finally
            {
                Node.Change(() => Node.Tanks[0] = 75);
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void SafetyMessageButtonsSendTheGpsMessageAfterConfirming()
        {
            try
            {
                _app.Run("item dash_left_drawer 7");
                // The count before the presses, so only this test's messages are counted.
                int sent = Node.Read(() => Node.GpsMessages.Count);
                int mark = _app.Mark();
                // The left footer button sends the OK message after the dialog is confirmed; the
                // right one sends HELP.
                _app.Run("click GPS_MESSAGE/locationGPSMsg_img_view_footer_left");
                Assert.True(Said(mark, "\"Confirm Message Send\""), _app.Output(mark));
                _app.Run("dialog Ok");
                Assert.True(AppFixture.WaitFor(() => Node.Read(() => Node.GpsMessages.Count) == sent + 1, 10));
                Assert.Contains("GPS_MESSAGE_OK", Node.Read(() => Node.GpsMessages.Last()));

                _app.Run("click GPS_MESSAGE/locationGPSMsg_img_view_footer_right");
                _app.Run("dialog Ok");
                Assert.True(AppFixture.WaitFor(() => Node.Read(() => Node.GpsMessages.Count) == sent + 2, 10));
                Assert.Contains("GPS_MESSAGE_HELP", Node.Read(() => Node.GpsMessages.Last()));
            }
            finally
            {
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void UtilitiesRestartAndTimeSyncTheNodeAndAskBeforeShuttingDown()
        {
            try
            {
                _app.Run("item dash_left_drawer 8");
                // Restart count before the press, so exactly one more restart is expected.
                int restarts = Node.Read(() => Node.Restarts);
                _app.Run("click RESTART_NODE/imageView");
                Assert.True(OkWhileTheNodeIsSlow() < 1500);   // the command waits for the node, the screen does not
                Assert.True(AppFixture.WaitFor(() => Node.Read(() => Node.Restarts) == restarts + 1, 10));

                // The node log is captured only around the time sync, so its clock line can be
                // found.
                List<string> log = NodeLog(() =>
                {
                    _app.Run("click NODE_TIME_SYNC/imageView");
                    Assert.True(_app.Dump().Contains("Confirm Node Time Sync"), _app.Dump());
                    Assert.True(OkWhileTheNodeIsSlow() < 1500);
                    // Gives the sync command time to reach the node before the logger is put back.
                    Thread.Sleep(1000);
                });
                // Only the date part of the node's clock line is compared with the local date.
                Assert.Contains(log, l => l.Contains("clock set to " + DateTime.Now.ToString("yyyy-MM-dd")));

                int mark = _app.Mark();
                _app.Run("click SHUTDOWN_APP/imageView");
                Assert.True(Said(mark, "\"Confirm Shutdown\""), _app.Output(mark));
                _app.Run("dialog Cancel");
                Assert.True(Said(mark, "[toast] Shutdown Cancelled!"));
            }
            finally
            {
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void SetupDefaultDashboardRunsNodeSetupAgainAndTheOtherTilesAreNotEnabled()
        {
            try
            {
                _app.Run("item dash_left_drawer 9");
                // Four setup tiles each show the not-enabled message, closed with Ok before the
                // next tile.
                foreach (string tile in new[] { "GPS_SETUP", "ALARMSNOTIFY_SETUP", "TANKS_SETUP", "BATTERYPOWER_SETUP" })
                {
                    int mark = _app.Mark();
                    _app.Run("click " + tile + "/setupFragImage");
                    Assert.True(Said(mark, "message: \"This feature is not yet enabled.\""), tile + ": " + _app.Output(mark));
                    _app.Run("dialog Ok");
                }

                string template = Path.Combine(AppFixture.FilesDir, "dashboard_current.tmpl");
                // Write time of the dashboard template before setup runs again.
                DateTime before = File.GetLastWriteTimeUtc(template);
                _app.Run("click DASHBOARD_SETUP/setupFragImage");
                // Confirming starts node setup again in act_nodeSetup.
                _app.Run("dialog Ok");
                Assert.True(AppFixture.WaitFor(() => _app.Dump().StartsWith("activity ixraLix.act_nodeSetup"), 10), _app.Dump());
                // Up to 60 s for the scan to finish and the first node tile ns0 to show.
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("ns0/node_name_widget") && !_app.Dump().Contains("Scanning for Nodes - Please wait"), 60), _app.Dump());
                // Choosing the node returns to the dashboard, rewrites the template and keeps the
                // same node guid and config file.
                _app.Run("click ns0/root");
                Assert.True(Shows("activity ixraLix.act_dashboard", 20), _app.Dump());
                Assert.True(AppFixture.WaitFor(() => File.Exists(template) && File.GetLastWriteTimeUtc(template) > before, 10));
                Assert.Equal(_app.NodeGuid, act_dashboard.currentNodeGuid);
                Assert.True(File.Exists(Path.Combine(AppFixture.FilesDir, "node" + _app.NodeGuid + ".conf")));
            }
            finally
            {
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void HelpMenuShowsTheHelpPageInAWebView()
        {
            // Opens help from the dashboard's options menu.
            _app.Run("menu MN_dash_showHelp");
            Assert.True(Shows("dialog/myWebView WebView url=https://help.vendor.example"), _app.Dump());
            _app.Run("dialog Ok");
            // After Ok the help dialog's title is gone from the dump.
            Assert.DoesNotContain("Sabre Help", _app.Dump());
        }

        [Fact]
        public void CameraTileShowsTheTitleTheDashboardGivesIt()
        {
            // The bundle as cl_frag_dashboard.build_dashboard gives it to a CAMERA template item.
            var bundle = new Bundle();
            bundle.PutString("NODE_GUID", _app.NodeGuid);
            bundle.PutString("NODE_NAME", "Sabre Node");
            bundle.PutString("ITEM_TYPE", "CAMERA");
            bundle.PutString("ITEM_TITLE", "Rear Camera");
            bundle.PutString("SENDER", "DASHBOARD");
            // The fragment gets its arguments only and is not attached to an activity.
            var camera = new cl_frag_cameraWidget { Arguments = bundle };
            // OnCreateView runs on the UI thread through AndroidHost.Invoke with a null container
            // and no saved state; the title is read from the text_clockTowerTimeWidget_title view.
            string title = Android.App.AndroidHost.Invoke(() =>
                camera.OnCreateView(Android.App.AndroidHost.TopActivity.LayoutInflater, null, null)
                      .FindViewById<TextView>(Resource.Id.text_clockTowerTimeWidget_title).Text);
            Assert.Equal("Rear Camera", title);
        }
        #endregion

        #region Rules and error paths ***
        [Fact]
        public void ConfigFindOptionReadsTheNodesConfigAndGivesEmptyForWhatItLacks()
        {
            // Lookups go by node guid, interface, channel and option name, and give an empty
            // string for anything missing.
            var lib = new cl_genFunctions();
            string guid = _app.NodeGuid;
            Assert.Equal("PUMP", lib.config_findOption(guid, "RELAY", 0, "type"));         // option names ignore case
            Assert.Equal("Aux Power", lib.config_findOption(guid, "RELAY", 15, "NAME"));
            Assert.Equal("", lib.config_findOption(guid, "RELAY", 14, "TYPE"));            // the unconfigured channel
            Assert.Equal("", lib.config_findOption(guid, "RELAY", 16, "NAME"));            // no such channel
            Assert.Equal("", lib.config_findOption(guid, "relay", 0, "NAME"));             // interfaces match exactly
            Assert.Equal("Drinking Water", lib.config_findOption(guid, "ADC_0", 3, "NAME"));
            Assert.Equal("", lib.config_findOption(guid, "ADC_0", 4, "NAME"));
            // An empty option name gives the interface's own value, here the GPS type.
            Assert.Equal("RXTX", lib.config_findOption(guid, "GPS_TYPE", 0, ""));
            Assert.Equal("AIR_CONDITIONER", lib.config_findOption(guid, "IR_DEVICE", 3, "TYPE"));
            Assert.Equal("Air Conditioner", lib.config_findOption(guid, "IR_DEVICE", 3, "NAME"));
            // An unknown node gives empty as well.
            Assert.Equal("", lib.config_findOption("no-such-node", "RELAY", 0, "NAME"));
        }

        [Fact]
        public void StandbyBlocksSwitchingAndSendsAllOffOncePerStandby()
        {
            try
            {
                _app.Run("item dash_left_drawer 0");
                List<string> log = NodeLog(() =>
                {
                    _app.Run("longclick db0/root");
                    Assert.True(AppFixture.WaitFor(() => Node.Read(() => Node.Relays.Count(on => on)) == 0, 10));
                    // 2.5 s lets more than one 2 s poll pass in standby, so a repeated all-off
                    // would show in the log.
                    Thread.Sleep(2500);

                    // once: a relay switched on at the node afterwards stays on through the standby
                    Node.Change(() => Node.Relays[2] = true);
                    int mark = _app.Mark();
                    // A tile click during standby is refused with a toast instead of a command.
                    _app.Run("click db4/image_dashboardIconWidget_item");
                    Assert.True(Said(mark, "[toast] System is in STANDBY MODE!"));
                    // 4.5 s spans at least two polls; relay 2 still on shows the all-off was not
                    // sent again.
                    Thread.Sleep(4500);
                    Assert.True(Relay(2));
                    Assert.False(Relay(0));
                });
                // Exactly one all-off and no relay-on for the whole standby.
                Assert.Single(log, l => l.Contains("EXECUTE_RELAY_ALL_OFF"));
                Assert.DoesNotContain(log, l => l.Contains("EXECUTE_RELAY_ON"));

                // back to OK re-arms it for the next standby
                _app.Run("longclick db0/root");
                // Waits 4.5 s in OK before going into standby again.
                Thread.Sleep(4500);
                _app.Run("longclick db0/root");
                // Relay 2, still on from above, goes off when the second standby sends all-off
                // again.
                Assert.True(AppFixture.WaitFor(() => !Relay(2), 10));
            }
            finally
            {
                // Restores OK status and all-off relays whatever the asserts did.
                act_dashboard.systemStatus = "OK";
                Node.Change(() => Array.Clear(Node.Relays));
            }
        }

        [Fact]
        public void MomentarySwitchLockRefusesASecondPressAndItsReleaseLeavesTheRelayOff()
        {
            try
            {
                _app.Run("item dash_left_drawer 2");
                Assert.True(Shows("SWITCHB_11/root"), _app.Dump());
                // Holding SWITCHB_10 takes the momentary lock.
                _app.Run("touch SWITCHB_10/image_dashboardIconWidget_item down");
                Assert.True(AppFixture.WaitFor(() => Relay(10), 10));
                // This second press comes while the lock is held and is refused.
                _app.Run("touch SWITCHB_11/image_dashboardIconWidget_item down");
                _app.Run("touch SWITCHB_10/image_dashboardIconWidget_item up");
                Assert.True(AppFixture.WaitFor(() => !Relay(10), 10));
                // Releasing the refused press sends nothing: after 2 s relay 11 is still off and
                // the lock is free.
                _app.Run("touch SWITCHB_11/image_dashboardIconWidget_item up");
                Thread.Sleep(2000);
                Assert.False(Relay(11));
                Assert.False(act_dashboard.momentarySwitch_inProgress);
            }
            finally
            {
                Node.Change(() => Array.Clear(Node.Relays));
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void ASwitchCommandThatFailsLeavesTheTileAndItsStateAsTheRelayIs()
        {
            var lib = new cl_genFunctions();
            try
            {
                _app.Run("item dash_left_drawer 2");
                Assert.True(Shows("SWITCHB_12/root"), _app.Dump());
                // With Node.Stopped set, both the click and the press below fail.
                Node.Stopped = true;
                _app.Run("click SWITCHB_8/image_dashboardIconWidget_item");
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item down");
                // 2.5 s covers a poll, so the footers reflect the relays rather than the presses.
                Thread.Sleep(2500);
                string dump = _app.Dump();
                foreach (int channel in new[] { 8, 12 })
                {
                    // Both the app's stored state and each tile's footer must still say off.
                    Assert.False(lib.getCurrentSwitchState(_app.NodeGuid, channel));
                    Assert.Contains("SWITCHB_" + channel + "/text_dashboardIconWidget_footer TextView \"CURRENTLY: OFF\"", dump);
                }
                // Releases the press so no touch is left open.
                _app.Run("touch SWITCHB_12/image_dashboardIconWidget_item up");
            }
            finally
            {
                Node.Stopped = false;
                // Clears the lock directly in case the release never ran.
                act_dashboard.momentarySwitch_inProgress = false;
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void SafetyMessageTheNodeRefusesOrOffTheNodesWifiIsNotSent()
        {
            // The fix is saved so it can be put back exactly, including a null.
            double? lat = Node.Read(() => Node.Lat), lon = Node.Read(() => Node.Lon);
            try
            {
                _app.Run("item dash_left_drawer 7");
                int sent = Node.Read(() => Node.GpsMessages.Count);

                // the node refuses it with no GPS fix: its message comes back as a toast
                Node.Change(() => Node.Lat = null);
                int mark = _app.Mark();
                _app.Run("click GPS_MESSAGE/locationGPSMsg_img_view_footer_right");
                _app.Run("dialog Ok");
                Assert.True(Said(mark, "[toast] No GPS fix - message not sent"), _app.Output(mark));
                Node.Change(() => { Node.Lat = lat; Node.Lon = lon; });

                // the node's address is not known yet: the app says it is not sent
                Node.Change(() => Node.Address = "");
                // Waits until the app's own record of the node IP is empty before pressing.
                Assert.True(AppFixture.WaitFor(() => new cl_genFunctions().getNodeIP(_app.NodeGuid) == "", 10));
                mark = _app.Mark();
                _app.Run("click GPS_MESSAGE/locationGPSMsg_img_view_footer_left");
                _app.Run("dialog Ok");
                Assert.True(Said(mark, "[toast] Send Message: Error retrieving node endpoint address"), _app.Output(mark));
                Node.Change(() => Node.Address = "127.0.0.1");

                // off the node's Wi-Fi the app does not send it
                _app.Run("network mobile");
                Assert.True(AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "MOBILE", 10));
                mark = _app.Mark();
                _app.Run("click GPS_MESSAGE/locationGPSMsg_img_view_footer_left");
                // Off the node's Wi-Fi a dialog explains instead of sending, and Cancel closes it.
                Assert.True(Said(mark, "Sending of messages can only be done when connected to your caravan WiFi"), _app.Output(mark));
                _app.Run("dialog Cancel");
                // None of the three attempts reached the node.
                Assert.Equal(sent, Node.Read(() => Node.GpsMessages.Count));
            }
            finally
            {
                // Restores the fix and address, then waits for the app to see the address and the
                // Wi-Fi network again, so later tests use the local route.
                Node.Change(() => { Node.Lat = lat; Node.Lon = lon; Node.Address = "127.0.0.1"; });
                AppFixture.WaitFor(() => new cl_genFunctions().getNodeIP(_app.NodeGuid) == "127.0.0.1", 10);
                _app.Run("network wifi " + AppFixture.Ssid);
                AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "WIFI_SABRE", 10);
                _app.Run("item dash_left_drawer 0");
            }
        }
        #endregion
    }
}
