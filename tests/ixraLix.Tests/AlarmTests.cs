// Job 11 (issue 7): a node's alarm reaches the user as a dialog (in front) or a notification (in the
// background), the user acknowledges it, and the Alarms panel lists the alarm events and the node's log.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using SabreNodeStandIn;
using Xunit;
using static ixraLix.cl_dataStructures;

namespace ixraLix.Tests
{
    [Collection("app")]
    public class AlarmTests
    {
        /// <summary>
        /// xUnit supplies the single fixture instance shared by every class in the "app"
        /// collection.
        /// </summary>
        private readonly AppFixture _app;
        public AlarmTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Finds this node's entry in the app's static node list by guid; if the node is not listed
        /// this returns null, and AppAlarm would then throw.
        /// </summary>
        private _nodesDataClass NodeData => act_dashboard.nodesData.Find(n => n.node_guid == _app.NodeGuid);
        /// <summary>
        /// Returns null both when the guid is absent and when node_Alarms itself is null.
        /// </summary>
        private _nodeAlarmsClass AppAlarm(string guid) => NodeData.node_Alarms?.ToArray().FirstOrDefault(a => a.alarm_guid == guid);
        /// <summary>
        /// The exact line the host prints for an alarm dialog: the title ends with the alarm type
        /// and the detail label holds its name, so ("ALARM", "Bilge Pump Alarm") must match a
        /// dialog of that type showing that name.
        /// </summary>
        private static string DialogOf(string type, string name) => "[dialog] \"SABRE " + type + "\" | view: lbl_detail \"" + name + "\"";

        /// <summary>
        /// Sends a GET_ALARMS command over TCP to the address the app resolves for the node, then
        /// returns the parsed response.
        /// </summary>
        private _returnResponse GetAlarms() => new cl_commands_tcp().tcp_command_GET_ALARMS(new cl_genFunctions().getNodeIP(_app.NodeGuid), _app.NodeGuid);

        [Fact]
        public void AlarmInFrontShowsItsDialogAndDismissCancelsItOnTheNode()
        {
            // Output written before this mark belongs to earlier tests; every check below reads
            // only what follows it.
            int mark = _app.Mark();
            Alarm alarm = AppFixture.Node.RaiseAlarm("Bilge Pump Alarm");
            // The failure message is the output since the mark, so a failed wait shows what
            // appeared instead of the dialog.
            Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains(DialogOf("ALARM", "Bilge Pump Alarm")), 15), _app.Output(mark));
            // While its dialog is up, the app holds the alarm as PROCESSING, not ACTIVE.
            Assert.Equal("PROCESSING", AppAlarm(alarm.Guid).alarm_status);

            _app.Run("dialog Dismiss");
            Assert.True(AppFixture.WaitFor(() => AppFixture.Node.Read(() => AppFixture.Node.Alarms.Count) == 0, 10));
            Assert.Null(AppAlarm(alarm.Guid));
            // The node records the acknowledgement as the alarm name followed by " -
            // acknowledged".
            Assert.Contains(AppFixture.Node.Read(() => AppFixture.Node.AlarmLog.ToArray()), l => l.Name == "Bilge Pump Alarm - acknowledged");
            Assert.Equal("OK", GetAlarms().result);     // the next check does not bring it back
            Assert.Null(AppAlarm(alarm.Guid));
        }

        [Fact]
        public void AlarmInTheBackgroundIsNotifiedAndTheTappedNotificationShowsItsDialog()
        {
            int mark = _app.Mark();
            // "home" puts the app in the background; the finally block reopens it so that later
            // tests find it in front.
            _app.Run("home");
            try
            {
                Alarm alarm = AppFixture.Node.RaiseAlarm("ALERT");      // Fresh Water Low
                // th_alarmMonitor has stopped; cl_alarmReceiver's check (every 15 s) posts the notification
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("\"SABRE ALERT\": Fresh Water Low"), 25), _app.Output(mark));
                // While the app is in the background, only the notification may appear, never the
                // dialog.
                Assert.DoesNotContain("[dialog] \"SABRE", _app.Output(mark));
                Assert.Equal("PROCESSING", AppAlarm(alarm.Guid).alarm_status);
                // Takes the numeric id from the printed notification line; if nothing matches, the
                // group value is empty and the tap below carries no id.
                string id = Regex.Match(_app.Output(mark), @"\[notification\] (\d+) ""SABRE ALERT""").Groups[1].Value;

                _app.Run("notification " + id);
                // Tapping the notification delivers a new intent to act_dashboard, and only after
                // that does the dialog come up.
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains("[activity] new intent ixraLix.act_dashboard"), 5), _app.Output(mark));
                Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains(DialogOf("ALERT", "Fresh Water Low")), 15), _app.Output(mark));
                _app.Run("dialog Dismiss");
                Assert.True(AppFixture.WaitFor(() => AppFixture.Node.Read(() => AppFixture.Node.Alarms.Count) == 0, 10));
            }
            finally
            {
                _app.Run("open");
            }
        }

        [Fact]
        public void AlarmsPanelListsTheAlarmEventsAndTheNodeLogNewestFirst()
        {
            AppFixture.Node.Change(() =>
            {
                AppFixture.Node.AlarmLog.Add(new Alarm { Guid = "log-1", Name = "Gas Leak", Status = "ACTIVE", Interface = "NODE", Type = "ALARM", DateTime = "2030-01-01 10:00:00" });
                AppFixture.Node.AlarmLog.Add(new Alarm { Guid = "log-2", Name = "Gas Leak - cleared", Status = "CLEARED", Interface = "NODE", Type = "ALARM", DateTime = "2030-01-01 10:05:00" });
            });
            // what th_nodeLogsUpdater does every minute
            Assert.Equal("OK", new cl_commands_tcp().tcp_command_GET_ALARM_LOG(new cl_genFunctions().getNodeIP(_app.NodeGuid), _app.NodeGuid).result);

            // Drawer item 6 opens the Alarms panel; the finally block goes back to item 0.
            _app.Run("item dash_left_drawer 6");
            try
            {
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("ALARM_EVENT_LIST/lvAlarmEventID ListView items=[0:\"Low Battery\\nStatus: ENABLED\", 1:\"Fresh Water Low\\nStatus: ENABLED\", 2:\"High Temperature\\nStatus: ENABLED\", 3:\"Caravan Moved\\nStatus: ENABLED\"]"), 15), _app.Dump());
                // The later entry is listed first, and each item shows its date-time on one line
                // and its name on the next.
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("ALARM_HISTORY_LOG/lvAlarmLogID ListView items=[0:\"2030-01-01 10:05:00\\nGas Leak - cleared\", 1:\"2030-01-01 10:00:00\\nGas Leak\""), 15), _app.Dump());

                // an empty log shows its message
                List<Alarm> nodeLog = null;
                AppFixture.Node.Change(() => { nodeLog = AppFixture.Node.AlarmLog.ToList(); AppFixture.Node.AlarmLog.Clear(); });
                List<_nodeAlarmsClass> log = NodeData.node_AlarmLog;
                NodeData.node_AlarmLog = new List<_nodeAlarmsClass>();
                try
                {
                    Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("ALARM_HISTORY_LOG/lvAlarmLogID ListView items=[0:\"No Log Items Found\"]"), 15), _app.Dump());
                }
                finally
                {
                    // InsertRange at index 0 puts the saved entries ahead of anything the node
                    // logged in the meantime.
                    NodeData.node_AlarmLog = log;
                    AppFixture.Node.Change(() => AppFixture.Node.AlarmLog.InsertRange(0, nodeLog));
                }
            }
            finally
            {
                _app.Run("item dash_left_drawer 0");
            }
        }

        [Fact]
        public void AlarmParsingTakesEachAlarmOnceAndADataBroadcastAddsNone()
        {
            var xml = new cl_xmlFunctions();
            // Builds a GET_ALARMS reply that carries one alarm, guid parse-1, with the given
            // result, message and status.
            string Reply(string result, string message, string status) =>
                "<SABRE_RESPONSE><HEADER><DATETIME>2030-01-01 10:00:00</DATETIME><TTL>60</TTL></HEADER><RESPONSE><RESULT>" + result + "</RESULT><MESSAGE>" + message + "</MESSAGE></RESPONSE>" +
                "<SABRE_ALARM_DATA><ALARM><ALARM_GUID>parse-1</ALARM_GUID><ALARM_NAME>Door Open</ALARM_NAME><ALARM_STATUS>" + status + "</ALARM_STATUS>" +
                "<ALARM_INTERFACE>NODE</ALARM_INTERFACE><ALARM_TYPE>ALERT</ALARM_TYPE><ALARM_DATETIME>2030-01-01 09:59:00</ALARM_DATETIME></ALARM></SABRE_ALARM_DATA></SABRE_RESPONSE>";
            try
            {
                // An ERROR reply returns its result and message as they are and adds no alarm.
                _returnResponse refused = xml.xml_parse_TCP_response_GET_ALARMS(Reply("ERROR", "Node busy", "CLEARED"), _app.NodeGuid);
                Assert.Equal(("ERROR", "Node busy"), (refused.result, refused.message));
                Assert.Null(AppAlarm("parse-1"));

                // a status other than ACTIVE is never shown; a repeat with another status is ignored
                Assert.Equal("OK", xml.xml_parse_TCP_response_GET_ALARMS(Reply("OK", "", "CLEARED"), _app.NodeGuid).result);
                Assert.Equal("OK", xml.xml_parse_TCP_response_GET_ALARMS(Reply("OK", "", "ACTIVE"), _app.NodeGuid).result);
                // After a CLEARED reply and then an ACTIVE one, the fields from the first parse
                // are kept; the node guid comes from the argument, not from the XML.
                _nodeAlarmsClass a = AppAlarm("parse-1");
                Assert.Equal((_app.NodeGuid, "Door Open", "CLEARED", "NODE", "ALERT", "2030-01-01 09:59:00"),
                    (a.alarm_nodeGuid, a.alarm_name, a.alarm_status, a.alarm_interface, a.alarm_type, a.alarm_datetime));
                Assert.Single(NodeData.node_Alarms, x => x.alarm_guid == "parse-1");

                // Broadcasts are parsed directly here; none of them may change the number of
                // alarms the app holds.
                int count = NodeData.node_Alarms.Count;
                foreach (string broadcast in AppFixture.Node.Broadcasts())
                    Assert.Equal("OK", xml.xml_parse_UDPdata(broadcast).result);
                Assert.Equal(count, NodeData.node_Alarms.Count);
            }
            finally
            {
                // Removes parse-1 even when an assertion failed, so later tests never see it.
                new cl_genFunctions().alarmsList_deleteItem(_app.NodeGuid, "parse-1");
            }
        }

        [Fact]
        public void WhileConfiguringNoAlarmIsShownAndTheForegroundCheckLeavesItForTheDialog()
        {
            int mark = _app.Mark();
            // A static flag; the finally block clears it because the app is shared.
            act_dashboard.dashboardConfigMode = true;
            Alarm alarm;
            try
            {
                System.Threading.Thread.Sleep(5000);    // a check th_alarmMonitor started just before has run
                alarm = AppFixture.Node.RaiseAlarm("Smoke Alarm");
                // The alarm is still collected into the app's list while configuring.
                Assert.True(AppFixture.WaitFor(() => AppAlarm(alarm.Guid) != null, 10));
                // cl_alarmReceiver's check in front has no activity to show the alarm on
                new cl_notification().notification_process(null, Application.Context);
                // Passes only if no alarm text shows up at all during the whole 7 seconds.
                Assert.False(AppFixture.WaitFor(() => _app.Output(mark).Contains("SABRE ALARM"), 7), _app.Output(mark));
                // Left ACTIVE rather than PROCESSING, so the dialog can take it once config mode
                // ends.
                Assert.Equal("ACTIVE", AppAlarm(alarm.Guid).alarm_status);
            }
            finally
            {
                act_dashboard.dashboardConfigMode = false;
            }
            // Once config mode is cleared, the ordinary dialog appears for the same alarm.
            Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains(DialogOf("ALARM", "Smoke Alarm")), 15), _app.Output(mark));
            _app.Run("dialog Dismiss");
            Assert.True(AppFixture.WaitFor(() => AppAlarm(alarm.Guid) == null, 10));
        }

        [Fact]
        public void AlarmTheNodeNoLongerHasIsDismissedQuietlyAndATapForItChangesNothing()
        {
            int mark = _app.Mark();
            Alarm alarm = AppFixture.Node.RaiseAlarm("Anchor Drag Alarm");
            Assert.True(AppFixture.WaitFor(() => _app.Output(mark).Contains(DialogOf("ALARM", "Anchor Drag Alarm")), 15), _app.Output(mark));
            // The node drops the alarm while its dialog is still open.
            AppFixture.Node.ClearAlarms(alarm.Guid, "cleared at the node");

            _app.Run("dialog Dismiss");
            Assert.True(AppFixture.WaitFor(() => AppAlarm(alarm.Guid) == null, 10));
            // Dismissing an alarm the node no longer has must show no error text within 3 seconds.
            Assert.False(AppFixture.WaitFor(() => _app.Output(mark).Contains("Alert Dismiss Error"), 3), _app.Output(mark));

            // a tapped notification whose alarm has gone marks nothing and still reports OK
            var general = new cl_genFunctions();
            // A guid that is not in the list gives OK and is not added back.
            Assert.Equal("OK", general.alarmsList_updateStatus(_app.NodeGuid, alarm.Guid, "ACTIVE").result);
            Assert.Null(AppAlarm(alarm.Guid));
        }
    }
}
