// Job 14's registration and jobs 16-17: the remote route through cl_webService and cl_notification
// against the web-service stand-in (in this process, on its own port) and the in-process node.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Firebase.Messaging;
using SabreNodeStandIn;
using SabreServiceStandIn;
using Xunit;

namespace ixraLix.Tests
{
    /// <summary>
    /// Joins the "app" collection, so these tests share one AppFixture and its running app and
    /// node. Each test therefore puts back the key, network, node state and drawer page it changes.
    /// </summary>
    [Collection("app")]
    public class RemoteRouteTests
    {
        /// <summary>
        /// The web service listens on WsPort. PushPort is given both to SabreService and to the
        /// app's push listener, so the service's pushes land in this process.
        /// </summary>
        private const int WsPort = 49931, PushPort = 44681;
        /// <summary>
        /// One service serves every test in the class; tests read its Status and push alarms
        /// through SendAlarm.
        /// </summary>
        private static readonly SabreService Service;
        private readonly AppFixture _app;

        public RemoteRouteTests(AppFixture app) { _app = app; }

        static RemoteRouteTests()
        {
            // The app reads the address at each call. The push listener is the one AndroidHost.Start
            // starts when FIREBASE_PUSH_PORT is set, which the fixture's start did not have.
            Environment.SetEnvironmentVariable("SABRE_WS_URL", "http://127.0.0.1:" + WsPort + "/sabre_service.svc/soap");
            // The service is pointed at the in-process node's TCP port so it can forward remote
            // commands there, and at PushPort for the pushes it sends back.
            Service = new SabreService("127.0.0.1", SabreNode.TcpPort, PushPort);
            SabreServiceStandIn.Program.Listen(WsPort, Service);
            FirebaseMessagingService.StartPushListener(PushPort);
        }

        [Fact]
        public void RemoteAccessSetupOnTheNodesWifiSavesTheServicesKeyAndGivesItToTheNode()
        {
            // The whole rego file is kept so the finally block can write it back exactly, undoing
            // the REMOTE_ACCESS_KEY this test writes.
            string regoFile = Path.Combine(AppFixture.FilesDir, "SABRE_APP.rego"), rego = File.ReadAllText(regoFile);
            // The app's key and the node's key are both saved, so a test run after this one sees
            // the same registration as before.
            string before = act_dashboard.remoteAccessRegistrationGUID, nodeKey = AppFixture.Node.Read(() => AppFixture.Node.RemoteAccessKey);
            try
            {
                Open(8, "REMOTE_ACCESS_SETUP/imageView");
                // Later checks look only at output after this mark, so dialogs and toasts from
                // earlier tests cannot satisfy them.
                int mark = _app.Mark();
                _app.Run("click REMOTE_ACCESS_SETUP/imageView");
                Confirm(mark, "Confirm Remote Access Setup");
                // A second confirmation appears only when a key is already loaded; a null or empty
                // key goes straight to registration.
                if (!string.IsNullOrEmpty(before))
                    Confirm(mark, "Remote Access Setup - Already Completed");
                // The dismissal of the please-wait dialog marks the end of registration, so it is
                // awaited for up to 30 seconds before the key is checked.
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("dismissed \"Remote Access Setup - Please wait...\""), 30), _app.Output(mark));

                string key = act_dashboard.remoteAccessRegistrationGUID;
                // The new key has to reach four places: a GUID in memory, the rego file, the
                // service's device list and the node.
                Assert.True(Guid.TryParse(key, out _), _app.Output(mark));
                Assert.Contains("Registration Key Saved", _app.Output(mark));
                Assert.Contains("<REMOTE_ACCESS_KEY>" + key + "</REMOTE_ACCESS_KEY>", File.ReadAllText(regoFile));
                Assert.Contains("device " + key, Service.Status());
                Assert.Equal(key, AppFixture.Node.Read(() => AppFixture.Node.RemoteAccessKey));
            }
            finally
            {
                File.WriteAllText(regoFile, rego);
                act_dashboard.remoteAccessRegistrationGUID = before;
                AppFixture.Node.Change(() => AppFixture.Node.RemoteAccessKey = nodeKey);
                // Drawer item 0 puts the app back on the Dashboard for the next test.
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void RemoteRelaySwitchReachesTheNodeAndItsResultSetsTheTile()
        {
            // The expected text depends on the starting state. With was = false, the result reads
            // "Water Pump switched on OK" and the db4 footer "CURRENTLY: ON".
            bool was = AppFixture.Node.Read(() => AppFixture.Node.Relays[0]);
            OnMobile(true, () =>
            {
                int mark = _app.Mark();
                _app.Run("click db4/image_dashboardIconWidget_item");
                Confirm(mark, "Remote Action");
                AwaitResult(mark, "Water Pump switched " + (was ? "off" : "on") + " OK");
                Assert.Equal(!was, AppFixture.Node.Read(() => AppFixture.Node.Relays[0]));
                Assert.Contains("db4/text_dashboardIconWidget_footer TextView \"CURRENTLY: " + (was ? "OFF" : "ON") + "\"", _app.Dump());
            });
            // The relay is set back only after OnMobile has returned the app to Wi-Fi.
            AppFixture.Node.Change(() => AppFixture.Node.Relays[0] = was);
        }

        [Fact]
        public void RemoteButtonSendsItsIrCommandThroughTheService()
        {
            // Only IR log entries added after this count are searched, via Skip(sent), so earlier
            // sends of VOLUME_UP cannot pass the test.
            int sent = AppFixture.Node.Read(() => AppFixture.Node.IrLog.Count);
            OnMobile(true, () =>
            {
                Open(4, "DEVICE_0/imageView");
                _app.Run("click DEVICE_0/imageView");
                // The remote's view is ready once its volume-up button shows in the dump.
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("VOLUME_UP_BUTTONTV/buttonImage"), 10), _app.Dump());
                int mark = _app.Mark();
                _app.Run("click VOLUME_UP_BUTTONTV/buttonImage");
                Confirm(mark, "Remote Action");
                AwaitResult(mark, " VOLUME_UP sent OK");
                Assert.Contains("VOLUME_UP", AppFixture.Node.Read(() => string.Join(" ", AppFixture.Node.IrLog.Skip(sent))));
            });
        }

        [Fact]
        public void RemoteNodeRestartGoesThroughTheService()
        {
            // Exactly one more restart is expected, so a duplicate command would fail the test.
            int restarts = AppFixture.Node.Read(() => AppFixture.Node.Restarts);
            OnMobile(true, () =>
            {
                Open(8, "RESTART_NODE/imageView");
                int mark = _app.Mark();
                _app.Run("click RESTART_NODE/imageView");
                Confirm(mark, "Confirm Node Restart");
                AwaitResult(mark, "Node Restart OK");
                Assert.Equal(restarts + 1, AppFixture.Node.Read(() => AppFixture.Node.Restarts));
            });
        }

        [Fact]
        public void RemoteCommandTheNodeRefusesShowsTheNodesMessage()
        {
            OnMobile(true, () =>
            {
                int mark = _app.Mark();
                // The alarm is raised at the node so that the app shows its SABRE ALARM dialog.
                Alarm alarm = AppFixture.Node.RaiseAlarm("Bilge Pump Alarm");
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[dialog] \"SABRE ALARM\" | view: lbl_detail \"Bilge Pump Alarm\""), 15), _app.Output(mark));
                // The alarm is cleared at the node before the dialog is dismissed. The dismissal's
                // remote acknowledgement then finds no alarm, and the node's refusal text must
                // appear in the result dialog.
                AppFixture.Node.ClearAlarms(alarm.Guid, "cleared at the node");
                _app.Run("dialog Dismiss");
                AwaitResult(mark, "Alarm not found");
            });
        }

        [Fact]
        public void AlarmPushInTheBackgroundIsANotificationThatListsTheAlarmAndItsAcknowledgementClearsItRemotely()
        {
            // The alarm is added straight to the node's list rather than raised, so the app learns
            // of it only through the push sent below.
            var alarm = new Alarm { Guid = Guid.NewGuid().ToString(), Name = "Grey Water Full", Status = "ACTIVE", Interface = "NODE", Type = "ALARM", DateTime = "2024-01-01 00:00:00" };
            OnMobile(true, () =>
            {
                // With broadcasts paused, the alarm cannot reach the app by broadcast; the push is
                // the only route.
                using (PauseBroadcasts())
                {
                    // The returned 0 only satisfies Read, which takes a function with a result.
                    AppFixture.Node.Read(() => { AppFixture.Node.Alarms.Add(alarm); return 0; });
                    try
                    {
                        _app.Run("home");
                        Thread.Sleep(6000);   // the app's loops end in the background
                        int mark = _app.Mark();
                        Service.SendAlarm("ALARM", _app.NodeGuid, alarm.Name, alarm.Guid);
                        string posted = null;
                        // The notification whose text holds the alarm's guid is captured for the
                        // steps below.
                        Assert.True(AppFixture.WaitFor(() => (posted = AndroidHost.Notifications.FirstOrDefault(n => n.Contains(alarm.Guid))) != null, 10), _app.Output(mark));
                        Assert.Contains("SABRE ALARM", posted);

                        // The text before the first colon of the posted notification is what the
                        // notification command takes to open it.
                        _app.Run("notification " + posted.Split(':')[0]);
                        // Opening the notification must put the alarm in the app's node data
                        // before its dialog is awaited.
                        Assert.True(AppFixture.WaitFor(() => Listed(alarm.Guid), 10), _app.Output(mark));
                        Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[dialog] \"SABRE ALARM\" | view: lbl_detail \"Grey Water Full\""), 15), _app.Output(mark));
                        _app.Run("dialog Dismiss");
                        // Dismissing the dialog acknowledges the alarm remotely. The node must
                        // then drop it, and the app must stop listing it.
                        AwaitResult(mark, "Alarm Canceled OK");
                        Assert.DoesNotContain(AppFixture.Node.Read(() => AppFixture.Node.Alarms.ToArray()), a => a.Guid == alarm.Guid);
                        Assert.False(Listed(alarm.Guid));
                    }
                    finally
                    {
                        // The finally block brings the app back to the foreground and clears the
                        // alarm at the node, in case a step above failed with it still active.
                        _app.Run("open");
                        AppFixture.Node.ClearAlarms(alarm.Guid, "test end");
                    }
                }
            });
        }

        [Fact]
        public void RefreshAsksTheNodeThroughTheServiceAndItsReplySetsTheTilesButOnTheNodesWifiOnlyToasts()
        {
            double volts = AppFixture.Node.Read(() => AppFixture.Node.BatVolts);
            OnMobile(true, () =>
            {
                using (PauseBroadcasts())
                {
                    // The value set here can only reach the db2 tile through the refresh's reply.
                    AppFixture.Node.BatVolts = 11.87;   // not broadcast: only the refresh's reply carries it
                    try
                    {
                        int mark = _app.Mark();
                        _app.Run("menu MN_dash_refreshData");
                        Confirm(mark, "Remote Action");
                        Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[toast] Remote Request Sent"), 10), _app.Output(mark));
                        AwaitResult(mark, "App data refreshed OK");
                        Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("db2/txtValue TextView \"11.87\""), 15), _app.Dump());
                    }
                    finally
                    {
                        AppFixture.Node.Change(() => AppFixture.Node.BatVolts = volts);
                    }
                }
            });

            // Back on the node's Wi-Fi, the same menu item only toasts and sends nothing.
            int wifi = _app.Mark();
            _app.Run("menu MN_dash_refreshData");
            Assert.True(AppFixture.WaitFor(() => _app.Output(wifi).Contains("[toast] Data Refresh is a Remote Action Only"), 10), _app.Output(wifi));
            // The closing quote makes this match only a dialog titled exactly "Remote Action", not
            // the toast text "Remote Action Only".
            Assert.DoesNotContain("Remote Action\"", _app.Output(wifi));
        }

        [Fact]
        public void WithoutAKeyTheRemoteRouteSaysRemoteAccessIsNotSetUp()
        {
            bool was = AppFixture.Node.Read(() => AppFixture.Node.Relays[0]);
            // OnMobile(false) sets the key to an empty string, which the app treats as not
            // registered.
            OnMobile(false, () =>
            {
                int mark = _app.Mark();
                _app.Run("click db4/image_dashboardIconWidget_item");
                _app.Run("menu MN_dash_refreshData");
                // Two toasts are expected, one from the relay click and one from the refresh,
                // counted with Count.
                Assert.True(AppFixture.WaitFor(() => Count(_app.Output(mark), "[toast] Remote Access Registration Not Setup") == 2, 10), _app.Output(mark));
                Assert.DoesNotContain("[dialog]", _app.Output(mark));
                // The relay keeps its state, so no command reached the node.
                Assert.Equal(was, AppFixture.Node.Read(() => AppFixture.Node.Relays[0]));

                // with no key loaded at all (a first session) a node restart says so too
                act_dashboard.remoteAccessRegistrationGUID = null;
                // The restart still asks for confirmation with a null key, and only after the OK
                // does it toast the error. OnMobile restores the saved key afterwards.
                Open(8, "RESTART_NODE/imageView");
                _app.Run("click RESTART_NODE/imageView");
                Confirm(mark, "Confirm Node Restart");
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[toast] Node Restart Error: Remote Access Registration Not Setup"), 10), _app.Output(mark));
            });
        }

        [Fact]
        public void PushBodyParserReadsEachFieldAndDecryptsTheNodeButRefusesANodeItCannotDecrypt()
        {
            var notification = new cl_notification();
            string node = string.Empty;
            // The node's guid is encrypted into node, giving the ND field the parser must decrypt
            // back.
            Assert.Equal("OK", new cl_genFunctions().encr_encrypt_CBC(_app.NodeGuid, "KEY_PLACEHOLDER", "IV_PLACEHOLDER", ref node));

            var alarm = new cl_dataStructures._nodeAlarmsClass();
            // The body is pipe-separated fields. ND is decrypted to the node guid, and NG, NN, NS,
            // NT and NI fill guid, name, status, type and interface. The tag and title arguments
            // fill alarm_tag and alarm_title.
            var read = notification.notification_bodyParser("SABRE_ALERT", "SABRE ALERT", "ND:" + node + "|NG:a1|NN:Door open|NS:ACTIVE|NT:ALERT|NI:DOOR", ref alarm);
            Assert.Equal("OK", read.result);
            Assert.Equal(new[] { "SABRE_ALERT", "SABRE ALERT", _app.NodeGuid, "a1", "Door open", "ACTIVE", "ALERT", "DOOR" },
                new[] { alarm.alarm_tag, alarm.alarm_title, alarm.alarm_nodeGuid, alarm.alarm_guid, alarm.alarm_name, alarm.alarm_status, alarm.alarm_type, alarm.alarm_interface });

            // a command response's body is the bare command guid: no fields, no error
            var response = new cl_dataStructures._nodeAlarmsClass();
            Assert.Equal("OK", notification.notification_bodyParser("SABRE_COMMAND_RESPONSE", "T", Guid.NewGuid().ToString(), ref response).result);
            // The parser leaves the structure's fields unset for a response body, so alarm_guid
            // stays null.
            Assert.Null(response.alarm_guid);

            var forged = new cl_dataStructures._nodeAlarmsClass();
            // An ND value that does not decrypt makes the whole parse fail with "ERROR".
            Assert.Equal("ERROR", notification.notification_bodyParser("SABRE_ALARM", "T", "ND:bm90IGEgbm9kZQ==|NG:a2", ref forged).result);
        }

        [Fact]
        public void RegistrationTheServiceDoesNotAnswerShowsTheErrorAndKeepsNoKey()
        {
            string url = Environment.GetEnvironmentVariable("SABRE_WS_URL"), before = act_dashboard.remoteAccessRegistrationGUID;
            string regoFile = Path.Combine(AppFixture.FilesDir, "SABRE_APP.rego"), rego = File.ReadAllText(regoFile);
            // Port 1 on the loopback address is expected to refuse the connection, so the
            // registration call fails.
            Environment.SetEnvironmentVariable("SABRE_WS_URL", "http://127.0.0.1:1/sabre_service.svc/soap");
            try
            {
                Open(8, "REMOTE_ACCESS_SETUP/imageView");
                int mark = _app.Mark();
                _app.Run("click REMOTE_ACCESS_SETUP/imageView");
                Confirm(mark, "Confirm Remote Access Setup");
                if (!string.IsNullOrEmpty(before))
                    Confirm(mark, "Remote Access Setup - Already Completed");
                // Only the start of the error message is matched, since the failure detail follows
                // the dash.
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[dialog] \"Remote Access Setup - Error\" | message: \"Device Registration Failed - "), 30), _app.Output(mark));
                _app.Run("dialog Return");
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[toast] Remote Access Setup Failed!"), 10), _app.Output(mark));
                // The key ends up empty rather than back at its old value, because registration
                // clears it before calling the service.
                Assert.Equal(string.Empty, act_dashboard.remoteAccessRegistrationGUID);
                Assert.Equal(rego, File.ReadAllText(regoFile));
                // A failed registration must stop before any attempt to register with the node.
                Assert.DoesNotContain("Registering Node", _app.Output(mark));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SABRE_WS_URL", url);
                act_dashboard.remoteAccessRegistrationGUID = before;
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void ResultNotYetInIsAnErrorUntilTheNodeHasAnswered()
        {
            var ws = new cl_webService();
            string before = act_dashboard.remoteAccessRegistrationGUID;
            try
            {
                // A fresh key is needed, since the service accepts remote commands only from a
                // registered device.
                act_dashboard.remoteAccessRegistrationGUID = Register();
                var command = new cl_dataStructures._tcpCommandStructure();
                command.command = "READ_RELAY_STATE_ALL";
                command.header.datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                command.header.ttl = "60";
                // The TCP command's XML is reused here with a utf-16 declaration and without its
                // <EOF> marker.
                string xml = new cl_xmlFunctions().xml_build_TCP_command(command).xml.Replace("utf-8", "utf-16").Replace("<EOF>", string.Empty);

                // the node is held busy, so its answer cannot be in yet
                var (sent, early) = AppFixture.Node.Read(() =>
                {
                    // The send and the first result fetch both happen inside Node.Read, so the
                    // node cannot answer in between.
                    var s = ws.wcf_sendRemoteCommand(xml, _app.NodeGuid);
                    return (s, ws.wcf_getRemoteCommandResult(s.cmd_guid));
                });
                Assert.Equal("OK", sent.result);
                Assert.Equal("ERROR", early.result);
                // An early fetch gives ERROR with an empty result stream, not a partial one.
                Assert.Equal(string.Empty, early.cmd_resultStream);

                cl_dataStructures.wcf_getRemoteCommandResponse late = null;
                // The result is polled for up to 10 seconds until it reads OK. The last response's
                // message is shown if it never does.
                Assert.True(AppFixture.WaitFor(() => (late = ws.wcf_getRemoteCommandResult(sent.cmd_guid)).result == "OK", 10), late?.message);
                Assert.Contains("<RESULT>OK</RESULT>", late.cmd_resultStream);
                Assert.Contains("READ_RELAY_STATE_ALL", late.cmd_stream);
            }
            finally
            {
                act_dashboard.remoteAccessRegistrationGUID = before;
            }
        }

        #region Helpers
        /// <summary>Off the node's Wi-Fi (with a key from the service if asked), then back on it at the Dashboard.</summary>
        private void OnMobile(bool withKey, Action body)
        {
            // The caller's key is saved so that the finally block puts it back whatever body does.
            string key = act_dashboard.remoteAccessRegistrationGUID;
            try
            {
                act_dashboard.remoteAccessRegistrationGUID = withKey ? Register() : string.Empty;
                _app.Run("network mobile");
                // body runs only after the app itself reports MOBILE, since the remote route
                // depends on the app's own network type.
                Assert.True(AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "MOBILE", 15), act_dashboard.currentNetworkType);
                body();
            }
            finally
            {
                act_dashboard.remoteAccessRegistrationGUID = key;
                _app.Run("network wifi " + AppFixture.Ssid);
                // Rejoining the node's Wi-Fi is waited for but not asserted, so cleanup goes on to
                // the Dashboard even if it is slow.
                AppFixture.WaitFor(() => act_dashboard.currentNetworkType == "WIFI_SABRE", 15);
                _app.Run("item dash_left_drawer 0");
            }
        }

        /// <summary>A new key from the service, as register_remoteAccess gets one (it clears the old one first).</summary>
        private static string Register()
        {
            act_dashboard.remoteAccessRegistrationGUID = string.Empty;
            var registration = new cl_webService().wcf_deviceRegistration(act_dashboard.isTablet);
            // On failure, the service's message becomes the assertion text.
            Assert.True(registration.result == "OK", registration.message);
            return registration.registrationGuid;
        }

        private void Open(int drawerItem, string view)
        {
            _app.Run("item dash_left_drawer " + drawerItem);
            // The page counts as open once the given view is in the dump, for up to 10 seconds.
            Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains(view), 10), _app.Dump());
        }

        private void Confirm(int mark, string title)
        {
            // The closing quote after the title makes this match the whole title, not a longer one
            // that starts the same way.
            Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[dialog] \"" + title + "\""), 10), _app.Output(mark));
            _app.Run("dialog Ok");
        }

        /// <summary>Waits for the push, the fetched result and its "Remote Action Result" dialog, then closes it.</summary>
        private void AwaitResult(int mark, string message)
        {
            // Each output line is checked on its own, so the result dialog's title and the
            // expected message must be on the same line.
            Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Split('\n').Any(l => l.Contains("[dialog] \"Remote Action Result\" | message: \"") && l.Contains(message)), 30), _app.Output(mark));
            _app.Run("dialog Ok");
        }

        private bool Listed(string alarmGuid)
        {
            try
            {
                // The app can change nodesData while it is being read. The exception that
                // enumeration then throws counts as not listed, and WaitFor tries again.
                return act_dashboard.nodesData.Any(n => n.node_Alarms != null && n.node_Alarms.ToArray().Any(a => a.alarm_guid == alarmGuid));
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Stops the node's broadcasts (which reach the app on any network here) until disposed.</summary>
        private static IDisposable PauseBroadcasts()
        {
            int seconds = AppFixture.Node.BroadcastSeconds;
            AppFixture.Node.BroadcastSeconds = 3600;
            // The wait already under way ends with one more broadcast. For example, with a
            // 5-second period this sleeps 5.5 seconds so that broadcast is past before the test
            // starts.
            Thread.Sleep(seconds * 1000 + 500);   // the wait under way ends with one more broadcast
            // Disposing sets the old period back and then calls Change with an empty action.
            return new Resume(() => { AppFixture.Node.BroadcastSeconds = seconds; AppFixture.Node.Change(() => { }); });
        }

        /// <summary>
        /// Counts occurrences by the length lost when removing them. For example, two 10-character
        /// matches shorten the text by 20, and 20 / 10 = 2.
        /// </summary>
        private static int Count(string text, string what) => (text.Length - text.Replace(what, "").Length) / what.Length;

        private sealed class Resume : IDisposable
        {
            private readonly Action _resume;
            /// <summary>
            /// Dispose runs the action given here each time it is called.
            /// </summary>
            public Resume(Action resume) { _resume = resume; }
            public void Dispose() => _resume();
        }
        #endregion
    }
}
