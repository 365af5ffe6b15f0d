// Stand-in for the sabre node (the embedded controller the app talks to on its own Wi-Fi): its state
// (relays, tanks, power, GPS, temperature, alarms, alarm log, clock), the TCP command server on
// 127.0.0.1:44669 (SABRE_COMMAND ... <EOF> in, SABRE_RESPONSE ... <EOF> out, then close) and the UDP
// SABRE_BROADCAST datagrams sent to 127.0.0.1:44668.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SabreNodeStandIn
{
    public class Alarm
    {
        public string Guid, Name, Status, Interface, Type, DateTime;
    }

    public class SabreNode
    {
        public const int TcpPort = 44669, UdpPort = 44668;
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string Stamp = "yyyy-MM-dd HH:mm:ss";

        public string Guid, Name, Address = "127.0.0.1";
        public int BroadcastSeconds = 3;
        public bool Quiet;
        /// <summary>A stopped node is as one switched off: no broadcasts, connections closed unanswered.</summary>
        public volatile bool Stopped;
        public Action<string> Log = Console.WriteLine;

        readonly object _lock = new object();
        readonly AutoResetEvent _wake = new AutoResetEvent(false);
        TimeSpan _clockOffset;
        DateTime _lastUpdated;

        // State. Tank levels are the app's steps 0/25/50/75/100; currents in A (+ into the battery).
        public readonly bool[] Relays = new bool[16];
        public readonly int[] Tanks = { 75, 50, 25, 100 };
        public double BatVolts = 12.65, SolarVolts = 18.4, SolarAmps = 0, AuxAmps = 0, AcAmps = 0, LoadAmps = 12, TempC = 22.5;
        public double? Soc;                       // null: worked out from the volts
        public double? Lat = -33.8688, Lon = 151.2093;
        public double Alt = 58, Speed = 0;
        public string Sats = "8";
        public readonly List<Alarm> Alarms = new List<Alarm>();
        public readonly List<Alarm> AlarmLog = new List<Alarm>();
        public readonly List<string> IrLog = new List<string>(), GpsMessages = new List<string>();
        public string RemoteAccessKey = "";
        public int Restarts;

        public SabreNode(string guid, string name)
        {
            Guid = guid; Name = name;
            _lastUpdated = DateTime.Now.AddSeconds(-1);
        }

        public DateTime Clock => DateTime.Now + _clockOffset;
        public string LastUpdated => _lastUpdated.ToString(Stamp, Inv);
        public static string F(double v, string fmt = "0.00") => v.ToString(fmt, Inv);
        public double StateOfCharge => Soc ?? Math.Clamp((BatVolts - 11.8) / (12.8 - 11.8) * 100, 0, 100);
        public double BatAmps => SolarAmps + AuxAmps + AcAmps - LoadAmps;

        // Changes under the node's lock, then wakes the broadcaster so the app hears at once.
        public void Change(Action change) { lock (_lock) change(); _wake.Set(); }
        public T Read<T>(Func<T> read) { lock (_lock) return read(); }

        /// <summary>Marks the configuration as changed: the next ANNOUNCE makes the app re-fetch it.</summary>
        public void TouchConfig() => Change(() =>
        {
            var now = Clock;
            _lastUpdated = now > _lastUpdated ? now : _lastUpdated.AddSeconds(1);
        });

        public Alarm RaiseAlarm(string what)
        {
            var def = NodeConfig.Alarms.FirstOrDefault(a => a.Type.Equals(what, StringComparison.OrdinalIgnoreCase)
                || a.Name.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0
                || a.Interface.Equals(what, StringComparison.OrdinalIgnoreCase));
            var alarm = new Alarm
            {
                Guid = System.Guid.NewGuid().ToString(), Status = "ACTIVE", DateTime = Clock.ToString(Stamp, Inv),
                Name = def.Name ?? what, Interface = def.Interface ?? "NODE", Type = def.Type ?? "ALARM",
            };
            Change(() => { Alarms.Add(alarm); AddLog(alarm, alarm.Name, "ACTIVE"); });
            return alarm;
        }

        /// <summary>Clears active alarms by guid, by name or "all"; returns those cleared.</summary>
        public List<Alarm> ClearAlarms(string what, string note)
        {
            var cleared = new List<Alarm>();
            Change(() =>
            {
                cleared.AddRange(Alarms.Where(a => what == "all" || a.Guid == what || a.Name.Equals(what, StringComparison.OrdinalIgnoreCase)));
                foreach (var a in cleared) { Alarms.Remove(a); AddLog(a, a.Name + " - " + note, "CLEARED"); }
            });
            return cleared;
        }

        void AddLog(Alarm a, string name, string status)
        {
            AlarmLog.Add(new Alarm { Guid = System.Guid.NewGuid().ToString(), Name = name, Status = status, Interface = a.Interface, Type = a.Type, DateTime = Clock.ToString(Stamp, Inv) });
            if (AlarmLog.Count > 50) AlarmLog.RemoveAt(0);
        }

        #region TCP
        public void StartTcp()
        {
            var listener = new TcpListener(IPAddress.Loopback, TcpPort);
            listener.Start();
            new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); if (Stopped) c.Close(); else ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }) { IsBackground = true }.Start();
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 15000;
                    var stream = client.GetStream();
                    var received = new MemoryStream();
                    var buffer = new byte[4096];
                    int n;
                    // The app ends a command with <EOF>; a sender may instead just shut its side.
                    while (!Encoding.UTF8.GetString(received.ToArray()).Contains("<EOF>") && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        received.Write(buffer, 0, n);
                    string reply = Answer(Encoding.UTF8.GetString(received.ToArray()).Replace("<EOF>", ""));
                    var bytes = Encoding.ASCII.GetBytes(reply + "<EOF>");
                    stream.Write(bytes, 0, bytes.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception e) { Log("[node] connection error: " + e.Message); }
            }
        }

        static string Xml(XElement root) => "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root;
        static XElement E(string name, params object[] content) => new XElement(name, content);

        XElement Response(string result, string message, params object[] data) =>
            E("SABRE_RESPONSE", E("HEADER", E("DATETIME", Clock.ToString(Stamp, Inv)), E("TTL", "60")),
                E("RESPONSE", E("RESULT", result), E("MESSAGE", message)), data);

        static XElement AlarmXml(string tag, Alarm a) => E(tag, E("ALARM_GUID", a.Guid), E("ALARM_NAME", a.Name),
            E("ALARM_STATUS", a.Status), E("ALARM_INTERFACE", a.Interface), E("ALARM_TYPE", a.Type), E("ALARM_DATETIME", a.DateTime));

        /// <summary>Answers one SABRE_COMMAND document with a SABRE_RESPONSE document.</summary>
        public string Answer(string commandXml)
        {
            string command = "?";
            try
            {
                var root = XDocument.Parse(commandXml).Root;
                if (root.Name != "SABRE_COMMAND") throw new Exception("Not a SABRE_COMMAND");
                command = (string)root.Element("COMMAND") ?? "";
                string P(string name) => (string)root.Element("PARAMETERS")?.Element(name) ?? "";
                string sender = (string)root.Element("SENDER")?.Element("SENDER_TYPE") ?? "";
                bool poll = command == "READ_RELAY_STATE_ALL" || command == "GET_ALARMS" || command == "GET_ALARM_LOG";
                if (!(Quiet && poll)) Log("[node] <- " + command + Describe(command, P) + (sender.Length > 0 ? "  (from " + sender + ")" : ""));
                string reply;
                lock (_lock) reply = Xml(Execute(command, P, root, sender));
                if (!poll && !command.StartsWith("GET_") && !command.StartsWith("REMOTE_")) _wake.Set();   // a change: broadcast now
                return reply;
            }
            catch (Exception e)
            {
                Log("[node] refused " + command + ": " + e.Message);
                return Xml(Response("ERROR", e.Message));
            }
        }

        static string Describe(string command, Func<string, string> p) => command switch
        {
            "EXECUTE_RELAY_ON" or "EXECUTE_RELAY_OFF" => " channel " + p("COMPONENT_CHANNEL") + " (" + p("COMPONENT_NAME") + ")",
            "CANCEL_ALARM" => " alarm " + p("COMPONENT_GUID"),
            "LIRC_COMMAND" => " " + p("COMPONENT_NAME") + " to '" + p("COMPONENT_TYPE") + "'",
            "SEND_GPS_MESSAGE" => " " + p("COMPONENT_NAME"),
            "NODE_TIME_SYNC" => " parameter " + p("COMPONENT_GUID"),
            _ => "",
        };

        XElement Execute(string command, Func<string, string> p, XElement root, string sender)
        {
            switch (command)
            {
                case "GET_CONFIG":
                    return NodeConfig.Build(Guid, Name, Address, LastUpdated);

                case "READ_RELAY_STATE_ALL":
                    // One line of "channel=state" pairs, as the node reads them (ends in a line break).
                    return Response("OK", string.Join("|", Relays.Select((on, i) => i + "=" + (on ? "ON" : "OFF"))) + "\n");

                case "EXECUTE_RELAY_ON":
                case "EXECUTE_RELAY_OFF":
                    if (!int.TryParse(p("COMPONENT_CHANNEL"), out int ch) || ch < 0 || ch > 15)
                        throw new Exception("Invalid relay channel '" + p("COMPONENT_CHANNEL") + "'");
                    Relays[ch] = command == "EXECUTE_RELAY_ON";
                    Log("[node]    relay " + ch + " " + NodeConfig.Relays[ch].Name + " is now " + (Relays[ch] ? "ON" : "OFF"));
                    return Response("OK", "RELAY " + ch + (Relays[ch] ? " ON" : " OFF"));

                case "EXECUTE_RELAY_ALL_OFF":
                case "SWITCH_RELAY_ALL_OFF":
                    Array.Clear(Relays);
                    Log("[node]    all relays are now OFF");
                    return Response("OK", "ALL RELAYS OFF");

                case "GET_ALARMS":
                    return Response("OK", "", E("SABRE_ALARM_DATA", Alarms.Select(a => AlarmXml("ALARM", a))));

                case "GET_ALARM_LOG":
                    return Response("OK", "", E("SABRE_ALARM_LOG_DATA", AlarmLog.Select(a => AlarmXml("ALARM_LOG", a))));

                case "CANCEL_ALARM":
                    var alarm = Alarms.FirstOrDefault(a => a.Guid == p("COMPONENT_GUID")) ?? throw new Exception("Alarm not found");
                    Alarms.Remove(alarm);
                    AddLog(alarm, alarm.Name + " - acknowledged", "CLEARED");
                    Log("[node]    alarm '" + alarm.Name + "' cleared");
                    return Response("OK", "ALARM CANCELLED");

                case "EXECUTE_NODE_RESTART":
                    Restarts++;
                    Array.Clear(Relays);
                    Log("[node]    restarting (restart " + Restarts + "): relays off");
                    return Response("OK", "NODE RESTARTING");

                case "NODE_TIME_SYNC":
                    // The sender's clock is in the header; the node takes its time from there.
                    var sent = DateTime.ParseExact((string)root.Element("HEADER")?.Element("DATETIME"), Stamp, Inv);
                    _clockOffset = sent - DateTime.Now;
                    Log("[node]    clock set to " + Clock.ToString(Stamp, Inv));
                    return Response("OK", "TIME SET " + Clock.ToString(Stamp, Inv));

                case "SEND_GPS_MESSAGE":
                    string kind = p("COMPONENT_NAME");
                    if (kind != "GPS_MESSAGE_OK" && kind != "GPS_MESSAGE_HELP") throw new Exception("Unknown GPS message '" + kind + "'");
                    if (Lat == null) throw new Exception("No GPS fix - message not sent");
                    GpsMessages.Add(Clock.ToString(Stamp, Inv) + " " + kind + " at " + F(Lat.Value, "0.000000") + "," + F(Lon.Value, "0.000000"));
                    Log("[node]    sent " + GpsMessages[^1]);
                    return Response("OK", "MESSAGE SENT");

                case "LIRC_COMMAND":
                    // The app sends the command name, the device's name as COMPONENT_TYPE and the
                    // device's type as SENDER_TYPE.
                    var device = NodeConfig.IrDevices.FirstOrDefault(d => d.Name.Equals(p("COMPONENT_TYPE"), StringComparison.OrdinalIgnoreCase));
                    if (device.Name == null)
                        device = NodeConfig.IrDevices.FirstOrDefault(d => d.Type == p("COMPONENT_TYPE") || d.Type == sender);
                    if (device.Name == null) throw new Exception("Unknown IR device '" + p("COMPONENT_TYPE") + "'");
                    string irCommand = p("COMPONENT_NAME").ToUpperInvariant();
                    if (!device.Commands.Contains(irCommand)) throw new Exception("Unknown IR command '" + irCommand + "' for " + device.Name);
                    IrLog.Add(device.Name + " (" + device.Type + " " + device.Guid + ") " + irCommand + " " + NodeConfig.IrCode(device.Guid, irCommand));
                    Log("[node]    IR sent: " + IrLog[^1]);
                    return Response("OK", "IR " + irCommand + " SENT");

                case "REGISTER_REMOTE_ACCESS":
                    RemoteAccessKey = (string)root.Element("SENDER")?.Element("SENDER_GUID") ?? "";
                    Log("[node]    remote access key registered: " + RemoteAccessKey);
                    return Response("OK", "REGISTERED", E("SABRE_NODE", E("NODE_GUID", Guid), E("NODE_NAME", Name)));

                case "REMOTE_REFRESH_DATA_ALL":
                    return Response("OK", "", NodeData());

                default:
                    throw new Exception("Unknown command '" + command + "'");
            }
        }

        // All the node's data, in the form xml_parse_TCP_response_REMOTE_REFRESH_DATA_ALL reads.
        XElement NodeData() => E("SABRE_NODE_DATA",
            E("NODE_DATA", E("GUID", Guid), E("NAME", Name), E("STATUS", "ONLINE"), E("LAST_UPDATED", LastUpdated),
                E("DATE_TIME", Clock.ToString(Stamp, Inv)), E("HARDWARE_VERSION", "SABRE-HW-2"), E("SOFTWARE_VERSION", "5.0.0"),
                E("OS_VERSION", "Linux 4.14"), E("NETWORK_ADDRESS", Address)),
            E("RELAY_DATA", Relays.Select((on, i) => E("RELAY_" + i, on ? "ON" : "OFF"))),
            E("ADC0_DATA", Tanks.Select((t, i) => E("CHANNEL_" + i, t))),
            E("POWER_DATA", PowerValues()),
            E("GPS_DATA", GpsValues().Select(x => E("GPS_" + x.Name.LocalName, x.Value))),
            E("TEMP_DATA", TempValues()));
        #endregion

        #region Readings
        IEnumerable<XElement> PowerValues()
        {
            double soc = StateOfCharge, amps = BatAmps, stored = NodeConfig.BatteryAh * soc / 100;
            yield return E("BAT_VOLTAGE", F(BatVolts));
            yield return E("BAT_CURRENT", F(amps));
            yield return E("BAT_POWER", F(BatVolts * amps, "0.0"));
            yield return E("SOL_VOLTAGE", F(SolarVolts));
            yield return E("SOL_CURRENT", F(SolarAmps));
            yield return E("SOL_POWER", F(SolarVolts * SolarAmps, "0.0"));
            yield return E("AUX_CURRENT", F(AuxAmps));
            yield return E("AC_CURRENT", F(AcAmps));
            yield return E("BAT_SOC", F(soc, "0"));
            // Minutes until empty while discharging, minutes until full while charging.
            yield return E("BAT_DISCHARGE", amps < 0 ? F(stored / -amps * 60, "0") : "0");
            yield return E("BAT_CHARGE", amps > 0 ? F((NodeConfig.BatteryAh - stored) / amps * 60, "0") : "0");
            yield return E("BAT_CAPACITY", F(NodeConfig.BatteryAh, "0"));
            yield return E("BAT_TYPE", NodeConfig.BatteryType);
        }

        // With no fix every GPS value is empty.
        IEnumerable<XElement> GpsValues()
        {
            bool fix = Lat != null;
            string V(Func<string> value) => fix ? value() : "";
            yield return E("UTC", V(() => Clock.ToUniversalTime().ToString("HHmmss.00", Inv)));
            yield return E("LAT", V(() => F(Math.Abs(Lat.Value), "0.000000")));
            yield return E("LAT_NS", V(() => Lat < 0 ? "S" : "N"));
            yield return E("LON", V(() => F(Math.Abs(Lon.Value), "0.000000")));
            yield return E("LON_EW", V(() => Lon < 0 ? "W" : "E"));
            yield return E("SATS", V(() => Sats));
            yield return E("DOP", V(() => "1.2"));
            yield return E("ALT", V(() => F(Alt, "0.0")));
            yield return E("ALT_UNIT", V(() => "M"));
            yield return E("SPEED", V(() => F(Speed, "0.0")));
        }

        IEnumerable<XElement> TempValues()
        {
            yield return E("TEMP_C", F(TempC, "0.0"));
            yield return E("TEMP_F", F(TempC * 9 / 5 + 32, "0.0"));
        }
        #endregion

        #region UDP
        /// <summary>The broadcasts of one round: ANNOUNCE, the four data types and one per active alarm.</summary>
        public List<string> Broadcasts()
        {
            lock (_lock)
            {
                var node = E("SABRE_NODE", E("NODE_GUID", Guid), E("NODE_NAME", Name), E("NODE_HARDWARE_VERSION", "SABRE-HW-2"),
                    E("NODE_SOFTWARE_VERSION", "5.0.0"), E("NODE_OS_VERSION", "Linux 4.14"), E("STATUS", "ONLINE"),
                    E("NETWORK_ADDRESS", Address), E("LAST_UPDATED", LastUpdated));
                string B(string type, params object[] data) => Xml(E("SABRE_BROADCAST",
                    E("BROADCAST", E("TYPE", type), E("TTL", "60"), E("DATETIME", Clock.ToString(Stamp, Inv))), new XElement(node), data));
                var list = new List<string>
                {
                    B("ANNOUNCE", E("RELAY_DATA", Relays.Select((on, i) => E("RELAY_" + i, on ? "ON" : "OFF")))),
                    B("ADC_DATA", E("ADC_0_DATA", Tanks.Select((t, i) => E("CHANNEL_" + i, t)))),
                    B("POWER_DATA", E("POWER_DATA", PowerValues())),
                    B("GPS_DATA", E("GPS_DATA", GpsValues())),
                    B("TEMPERATURE", E("TEMPERATURE_DATA", TempValues())),
                };
                foreach (var a in Alarms)
                    list.Add(B(a.Type, E("ALARM_DATA", E("ALARM_HEADER", E("ALARM_GUID", a.Guid), E("ALARM_NAME", a.Name),
                        E("ALARM_STATUS", a.Status), E("ALARM_INTERFACE", a.Interface), E("ALARM_TYPE", a.Type)))));
                return list;
            }
        }

        public void StartUdp()
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var target = new IPEndPoint(IPAddress.Loopback, UdpPort);
            new Thread(() =>
            {
                while (true)
                {
                    foreach (var message in Stopped ? new List<string>() : Broadcasts())
                    {
                        var bytes = Encoding.UTF8.GetBytes(message);
                        try { udp.Send(bytes, bytes.Length, target); } catch (SocketException) { }
                    }
                    _wake.WaitOne(BroadcastSeconds * 1000);
                }
            }) { IsBackground = true }.Start();
        }
        #endregion
    }
}
