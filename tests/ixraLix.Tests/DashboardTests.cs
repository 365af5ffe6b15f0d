// Jobs 2, 3, 18 and 20 with the node stand-in: a scan with the node stopped, the home tiles following
// the node, node data saved on pause/back and read back, configs re-fetched when the node's
// LAST_UPDATED is newer, and the network monitor in the status tile; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ixraLix.Tests
{
    [Collection("app")]
    public class DashboardTests
    {
        private readonly AppFixture _app;
        public DashboardTests(AppFixture app) { _app = app; }

        /// <summary>
        /// The app keeps one config file and one data file per node, named from the node guid.
        /// </summary>
        private string ConfFile => Path.Combine(AppFixture.FilesDir, "node" + _app.NodeGuid + ".conf");
        private string DataFile => Path.Combine(AppFixture.FilesDir, "node" + _app.NodeGuid + ".data");

        // The app deletes and rewrites these files; a read in between sees nothing.
        private static string Read(string path)
        {
            // A missing file also returns an empty string, since FileNotFoundException is an
            // IOException.
            try { return File.ReadAllText(path); }
            catch (IOException) { return string.Empty; }
        }

        /// <summary>
        /// True only when a single dump contains every given line, so all lines are matched against
        /// the same moment; with no lines it is true.
        /// </summary>
        private bool Shows(params string[] lines)
        {
            string dump = _app.Dump();
            return lines.All(dump.Contains);
        }

        #region Jobs ***
        [Fact]
        public void ScanWithTheNodeStoppedEndsInItsToastAndTheCancelledResult()
        {
            SabreNodeStandIn.SabreNode node = AppFixture.Node;
            node.Stopped = true;
            try
            {
                int mark = _app.Mark();
                // Drawer item 9 opens setup; tapping its image and confirming starts a node scan.
                _app.Run("item dash_left_drawer 9");
                _app.Run("click DASHBOARD_SETUP/setupFragImage");
                _app.Run("dialog Ok");
                // Waits up to 45 seconds, long enough for a full scan to run out before the setup
                // activity finishes.
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[activity] finish ixraLix.act_nodeSetup"), 45), _app.Output(mark));
                Assert.Contains("[toast] No Nodes Found - Please Run Default Dashboard Setup", _app.Output(mark));

                // cancelled: back on the dashboard with no node, no layout and nothing saved
                Thread.Sleep(1000);
                // The cancelled scan leaves the dashboard in front with no layout, no node config
                // and neither file written.
                Assert.IsType<act_dashboard>(Android.App.AndroidHost.TopActivity);
                Assert.DoesNotContain("Saved Rego Data", _app.Output(mark));
                Assert.Empty(act_dashboard.dashLayoutList);
                Assert.Empty(act_dashboard.nodesConfig);
                Assert.False(File.Exists(Path.Combine(AppFixture.FilesDir, "dashboard_current.tmpl")));
                Assert.False(File.Exists(ConfFile));
            }
            finally
            {
                // the node back on and the setup done again, as the first start did it
                node.Stopped = false;
                // Repeats the first-start setup so that later tests have the node selected and its
                // six-tile phone layout again.
                _app.Run("click DASHBOARD_SETUP/setupFragImage");
                _app.Run("dialog Ok");
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("ns0/node_name_widget"), 45), _app.Dump());
                _app.Run("click ns0/root");
                Assert.True(AppFixture.WaitFor(() => act_dashboard.dashLayoutList.Count == 6 && act_dashboard.currentNodeGuid == _app.NodeGuid, 15), _app.Dump());
                _app.Run("item dash_left_drawer 0");
            }
        }

        // The running app is a phone (6 tiles); the tablet's 8 are the layout rule below.
        [Fact]
        public void HomeTilesFollowTheNodesChanges()
        {
            SabreNodeStandIn.SabreNode n = AppFixture.Node;
            double volts = n.BatVolts, temp = n.TempC;
            // Soc, Lat and Lon are nullable, and a null is restored as null.
            double? soc = n.Soc, lat = n.Lat, lon = n.Lon;
            try
            {
                // Relays 0 and 8 drive the pump and light tiles; the battery tile shows two
                // decimals, so 11.9 appears as 11.90.
                n.Change(() => { n.BatVolts = 11.9; n.Soc = 30; n.TempC = 31.5; n.Relays[0] = true; n.Relays[8] = true; n.Lat = 51.5; n.Lon = -0.12; });
                Assert.True(AppFixture.WaitFor(() => Shows(
                    "db0/text_statusWidget_footer TextView \"OK : WIFI\"",
                    "markers=[\"Current Location\" 51.5,-0.12]",
                    "db2/txtValue TextView \"11.90\"", "db2/imageView ImageView image=Image_DashboardBatteryB1",
                    "db3/text_value TextView \"31.5\"",
                    "db4/image_dashboardIconWidget_item ImageView image=pump_on",
                    "db5/image_dashboardIconWidget_item ImageView image=light_on"), 25), _app.Dump());
            }
            finally
            {
                n.Change(() => { n.BatVolts = volts; n.Soc = soc; n.TempC = temp; n.Relays[0] = false; n.Relays[8] = false; n.Lat = lat; n.Lon = lon; });
                // Restoring is only waited on, not asserted, so a slow update cannot fail a test
                // that already passed.
                AppFixture.WaitFor(() => Shows("db4/image_dashboardIconWidget_item ImageView image=pump_off", "db5/image_dashboardIconWidget_item ImageView image=light_off"), 10);
            }
        }

        [Fact]
        public void NodeDataIsSavedOnPauseAndBackAndReadBackAtTheNextStart()
        {
            SabreNodeStandIn.SabreNode n = AppFixture.Node;
            double temp = n.TempC;
            // Looks the node up again on each call, because the list is cleared and refilled
            // below.
            cl_dataStructures._nodesDataClass Live() => act_dashboard.nodesData.Find(e => e.node_guid == _app.NodeGuid);
            try
            {
                n.Change(() => n.TempC = 19.5);
                // The app must hold the new value before the pause; otherwise the file would be
                // saved with the old one.
                Assert.True(AppFixture.WaitFor(() => Live()?.node_temperatureData.temp_c == "19.5" && Live().node_name == n.Name, 10));
                _app.Run("home");
                Assert.True(AppFixture.WaitFor(() => Read(DataFile).Contains("<TEMP_C>19.5</TEMP_C>"), 10), Read(DataFile));
                _app.Run("open");

                n.Change(() => { n.TempC = 20.5; n.Relays[3] = true; });
                Assert.True(AppFixture.WaitFor(() => Live()?.node_temperatureData.temp_c == "20.5" && Live().node_relaysState?.relay3 == true, 10));
                _app.Run("back");
                // Back saves the data and asks to confirm shutdown; Cancel keeps the app running.
                Assert.True(AppFixture.WaitFor(() => Read(DataFile).Contains("<TEMP_C>20.5</TEMP_C>") && _app.Dump().Contains("dialog \"Confirm Shutdown\""), 10), _app.Dump());
                _app.Run("dialog Cancel");

                // the next start: the node silent, the list emptied as OnCreate does, then the loader
                n.Stopped = true;
                // With broadcasts every 2 seconds, a 2.5-second wait lets any broadcast already on
                // its way arrive before the list is cleared.
                Thread.Sleep(2500);
                act_dashboard.nodesData.Clear();
                // The loader refills the list from the data file alone, since the node is silent.
                Assert.NotEqual("ERROR", new cl_nodeData_io().nodeData_FileToList().result);
                Assert.Equal("20.5", Live().node_temperatureData.temp_c);
                Assert.True(Live().node_relaysState.relay3);
                Assert.Equal("127.0.0.1", Live().node_networkAddress);
                Assert.Equal(n.Name, Live().node_name);

                // and saved again with its name while the node is still silent
                File.Delete(DataFile);
                // With the node silent, pausing again must rewrite the file from the reloaded
                // entry, including its name.
                _app.Run("home");
                Assert.True(AppFixture.WaitFor(() => Read(DataFile).Contains("<NAME>" + n.Name + "</NAME>"), 10), Read(DataFile));
                _app.Run("open");
            }
            finally
            {
                n.Stopped = false;
                n.Change(() => { n.TempC = temp; n.Relays[3] = false; });
            }
        }

        [Fact]
        public void ConfigIsFetchedAgainWhenTheNodesLastUpdatedIsNewer()
        {
            SabreNodeStandIn.SabreNode n = AppFixture.Node;
            string name = n.Name;
            try
            {
                n.Change(() => n.Name = "Caravan One");
                // Renames the node and advances its LastUpdated stamp; the app refetches the
                // config only when the stamp is newer than its own.
                n.TouchConfig();
                Assert.True(AppFixture.WaitFor(() => Read(ConfFile).Contains("<NODE_NAME>Caravan One</NODE_NAME>")
                    && Read(ConfFile).Contains("<DATETIME>" + n.LastUpdated + "</DATETIME>"), 15), Read(ConfFile));
            }
            finally
            {
                n.Change(() => n.Name = name);
                n.TouchConfig();
                // Waits for the original name to be back in the file but does not assert it.
                AppFixture.WaitFor(() => Read(ConfFile).Contains("<NODE_NAME>" + name + "</NODE_NAME>"), 15);
            }
        }

        [Fact]
        public void NetworkMonitorShowsTheNetworkInTheStatusTileAndRecoversFromNone()
        {
            const string footer = "db0/text_statusWidget_footer TextView ";
            try
            {
                // off the node's Wi-Fi the tile names the remote route
                _app.Run("network wifi OTHER_NET");
                // On a Wi-Fi other than the node's, the type is WIFI with that SSID and the footer
                // names the MOBILE route.
                Assert.True(AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "WIFI" && act_dashboard.current_networkSSID == "OTHER_NET"
                    && Shows(footer + "\"OK : MOBILE\""), 15), _app.Dump());
                _app.Run("network mobile");
                Assert.True(AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "MOBILE" && Shows(footer + "\"OK : MOBILE\""), 15), _app.Dump());

                // no network: NETWORK_ERROR, the last type kept
                _app.Run("network none");
                // With no network the status becomes NETWORK_ERROR and the footer keeps the last
                // type, MOBILE.
                Assert.True(AppFixture.WaitFor(() => act_dashboard.systemStatus == "NETWORK_ERROR"
                    && Shows(footer + "\"OFF-LINE : MOBILE\"", "db0/image_statusWidget_item ImageView image=cl_status_error"), 15), _app.Dump());

                // the node's Wi-Fi back: OK again
                _app.Run("network wifi " + AppFixture.Ssid);
                // On the node's own SSID the type becomes WIFI_SABRE and the footer reads WIFI.
                Assert.True(AppFixture.WaitFor(() => act_dashboard.systemStatus == "OK" && act_dashboard.currentNetworkType == "WIFI_SABRE"
                    && Shows(footer + "\"OK : WIFI\"", "db0/image_statusWidget_item ImageView image=cl_status_ok"), 15), _app.Dump());
            }
            finally
            {
                // Rejoins the node's Wi-Fi even if an assertion failed, then waits for OK.
                _app.Run("network wifi " + AppFixture.Ssid);
                AppFixture.WaitFor(() => act_dashboard.systemStatus == "OK" && act_dashboard.currentNetworkType == "WIFI_SABRE", 15);
            }
        }
        #endregion

        #region Rules and error paths ***
        [Fact]
        public void DefaultDashboardOnATabletHasEightTilesAndNeedsAKnownNode()
        {
            // Keeps the list object itself, so that Assert.Same can show a failing call left it in
            // place.
            var phoneLayout = act_dashboard.dashLayoutList;
            act_dashboard.isTablet = true;
            try
            {
                var templates = new cl_dashTemplates();
                // An unknown guid gives ERROR and leaves the layout untouched.
                cl_dataStructures._returnResponse unknown = templates.template_default_V5(Guid.NewGuid().ToString());
                Assert.Equal("ERROR", unknown.result);
                Assert.Same(phoneLayout, act_dashboard.dashLayoutList);

                Assert.Equal("OK", templates.template_default_V5(_app.NodeGuid).result);
                // Sorted by position parsed as a number, so the order follows the positions and
                // not string order.
                Assert.Equal(new[] { "STATUS", "BATTERY", "POWER", "LOCATION", "PUMP", "LIGHT", "TEMPERATURE", "TANK" },
                    act_dashboard.dashLayoutList.OrderBy(i => int.Parse(i.dashboardPosition)).Select(i => i.item_type));
                // Only the PUMP, LIGHT and TANK tiles carry a channel, in that order.
                Assert.Equal(new[] { "0", "8", "0" }, act_dashboard.dashLayoutList.Where(i => i.item_channel != null).Select(i => i.item_channel));
            }
            finally
            {
                act_dashboard.isTablet = false;
                act_dashboard.dashLayoutList = phoneLayout;
            }
        }

        [Fact]
        public void TilesFollowTheNodeAgainAfterTheAppWasInTheBackground()
        {
            SabreNodeStandIn.SabreNode n = AppFixture.Node;
            double temp = n.TempC;
            int tank = n.Tanks[0];
            try
            {
                // long enough for every tile's loop to end
                _app.Run("home");
                // Three seconds in the background, then open again.
                Thread.Sleep(3000);
                _app.Run("open");
                // The tank level flips between 25 and 50 so that it always changes: starting at 25
                // it goes to 50 and the image ending 200 is expected, otherwise the one ending
                // 100.
                n.Change(() => { n.TempC = 28.5; n.Tanks[0] = tank == 25 ? 50 : 25; });
                Assert.True(AppFixture.WaitFor(() => Shows("db3/text_value TextView \"28.5\""), 10), _app.Dump());
                // Drawer item 3 opens the tank panel.
                _app.Run("item dash_left_drawer 3");
                Assert.True(AppFixture.WaitFor(() => Shows("tank_0/tankWid_BAR_FragImage ImageView image=switch_BAR_0" + (tank == 25 ? "200" : "100")), 10), _app.Dump());
            }
            finally
            {
                n.Change(() => { n.TempC = temp; n.Tanks[0] = tank; });
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void ConfigUpdateFetchesOnlyForANewerStampAndKeepsTheFileWhenTheNodeDoesNotAnswer()
        {
            var settings = new cl_settings_io();
            DateTime written = File.GetLastWriteTimeUtc(ConfFile);

            // None of these three calls may write: the first has an older stamp, the second a
            // stamp that cannot be parsed, and the third a newer stamp sent to an address where
            // nothing answers.
            settings.th_confUpdate(_app.NodeGuid, "127.0.0.1", "2000-01-01 00:00:00");
            settings.th_confUpdate(_app.NodeGuid, "127.0.0.1", "not a date");
            settings.th_confUpdate(_app.NodeGuid, "127.0.0.2", DateTime.Now.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal(written, File.GetLastWriteTimeUtc(ConfFile));
            // The file still holds the node's current stamp after the refused updates.
            Assert.Contains("<DATETIME>" + AppFixture.Node.LastUpdated + "</DATETIME>", Read(ConfFile));

            // a missing config is fetched at the node's next ANNOUNCE
            File.Delete(ConfFile);
            // With the file deleted, the node's next ANNOUNCE fetches it again within 10 seconds.
            Assert.True(AppFixture.WaitFor(() => Read(ConfFile).Contains("<DATETIME>" + AppFixture.Node.LastUpdated + "</DATETIME>"), 10));
        }

        [Fact]
        public void NodeDataFileWithMissingSectionsLoadsEmptyValuesAndOneWithoutAGuidIsRefused()
        {
            string guid = "00000000-0000-0000-0000-0000000000d8";
            string file = Path.Combine(AppFixture.FilesDir, "node" + guid + ".data");
            string noGuid = Path.Combine(AppFixture.FilesDir, "node-no-guid.data");
            try
            {
                // A file holding only a GUID loads, with empty strings and false relays for the
                // missing sections.
                File.WriteAllText(file, "<SABRE_NODE_DATA><NODE_DATA><GUID>" + guid + "</GUID></NODE_DATA></SABRE_NODE_DATA>");
                Assert.NotEqual("ERROR", new cl_nodeData_io().nodeData_FileToList().result);
                cl_dataStructures._nodesDataClass node = act_dashboard.nodesData.Find(e => e.node_guid == guid);
                Assert.Equal(string.Empty, node.node_networkAddress);
                Assert.False(node.node_relaysState.relay0);
                Assert.Equal(string.Empty, node.node_adc0Data.channel0);
                Assert.Equal(string.Empty, node.node_powerData.bat_voltage);
                Assert.Equal(string.Empty, node.node_gpsdata.g_LAT);
                Assert.Equal(string.Empty, node.node_temperatureData.temp_c);

                // One file without a GUID makes the whole load return ERROR.
                File.WriteAllText(noGuid, "<SABRE_NODE_DATA><NODE_DATA><NAME>x</NAME></NODE_DATA></SABRE_NODE_DATA>");
                Assert.Equal("ERROR", new cl_nodeData_io().nodeData_FileToList().result);
            }
            finally
            {
                // Removes the test entry and both files so that later loads see only the real
                // node.
                act_dashboard.nodesData.RemoveAll(e => e.node_guid == guid);
                File.Delete(file);
                File.Delete(noGuid);
            }
        }
        #endregion
    }
}
