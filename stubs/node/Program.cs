// Stand-in for the sabre node (the embedded controller): the console program. It starts the node on
// 127.0.0.1 and reads typed commands from stdin, one a line, that change the node's state. With stdin
// closed or empty it keeps serving until killed (or told `quit`).
using System;
using System.Linq;
using System.Threading;

namespace SabreNodeStandIn
{
    public static class Program
    {
        const string Help =
            "commands: status | relay <0-15> on|off | tank <0-3> <0|25|50|75|100> | battery <volts> [soc%] |\n" +
            "  amps <solar|aux|ac|load> <A> | gps <lat> <lon> [alt] [speed] | gps none | temp <C> |\n" +
            "  alarm raise <type|name...> | alarm clear <guid|name|all> | alarms | log | name <text> | touch | announce | quit";

        public static int Main(string[] args)
        {
            string guid = "5ab3e0c2-7d41-4b8e-9f1a-2c6d8e4f1a07", name = "Sabre Node", ssid = null;
            bool quiet = false;
            int interval = 3;
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--guid": guid = Next(); break;
                    case "--name": name = Next(); break;
                    case "--ssid": ssid = Next(); break;
                    case "--interval": interval = int.Parse(Next()); break;
                    case "--quiet": quiet = true; break;
                    default:
                        Console.WriteLine("usage: sabre-node [--guid G] [--name N] [--ssid S] [--interval seconds] [--quiet]\n" + Help);
                        return 2;
                }
            }
            ssid ??= "SABRE_NODE_" + new string(guid.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant()[^4..];

            var node = new SabreNode(guid, name) { Quiet = quiet, BroadcastSeconds = interval };
            try { node.StartTcp(); }
            catch (Exception e) { Console.WriteLine("[node] cannot listen on 127.0.0.1:" + SabreNode.TcpPort + ": " + e.Message); return 1; }
            node.StartUdp();
            Console.WriteLine("NODE guid=" + guid + " ssid=" + ssid + " name=" + name);
            Console.WriteLine("[node] sabre node stand-in: TCP 127.0.0.1:" + SabreNode.TcpPort + ", broadcasts to 127.0.0.1:" + SabreNode.UdpPort +
                              " every " + interval + " s; connect the app with `network wifi " + ssid + "`");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") return 0;
                try { Run(node, line.Trim()); }
                catch (Exception e) { Console.WriteLine("[node] " + e.Message); }
            }
            Thread.Sleep(Timeout.Infinite);   // stdin ended: keep serving until killed
            return 0;
        }

        static double D(string s) => double.Parse(s, SabreNode.Inv);

        public static void Run(SabreNode node, string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            string rest = string.Join(" ", w.Skip(1));
            Console.WriteLine("[node] typed: " + line);
            switch (w[0].ToLowerInvariant())
            {
                case "status":
                    Console.WriteLine(node.Read(() => Status(node)));
                    break;
                case "relay":
                    int ch = int.Parse(w[1]);
                    if (ch < 0 || ch > 15) throw new ArgumentException("relay 0-15");
                    node.Change(() => node.Relays[ch] = w[2].Equals("on", StringComparison.OrdinalIgnoreCase));
                    Console.WriteLine("[node] relay " + ch + " " + NodeConfig.Relays[ch].Name + " is now " + (node.Relays[ch] ? "ON" : "OFF"));
                    break;
                case "tank":
                    int tank = int.Parse(w[1]), level = int.Parse(w[2]);
                    if (tank < 0 || tank > 3 || level % 25 != 0 || level < 0 || level > 100) throw new ArgumentException("tank 0-3 0|25|50|75|100");
                    node.Change(() => node.Tanks[tank] = level);
                    Console.WriteLine("[node] tank " + tank + " " + NodeConfig.Tanks[tank] + " at " + level + "%");
                    break;
                case "battery":
                    node.Change(() => { node.BatVolts = D(w[1]); node.Soc = w.Length > 2 ? D(w[2]) : null; });
                    Console.WriteLine("[node] battery " + SabreNode.F(node.BatVolts) + " V, SOC " + SabreNode.F(node.StateOfCharge, "0") + "%");
                    break;
                case "amps":
                    double amps = D(w[2]);
                    switch (w[1].ToLowerInvariant())
                    {
                        case "solar": node.Change(() => node.SolarAmps = amps); break;
                        case "aux": node.Change(() => node.AuxAmps = amps); break;
                        case "ac": node.Change(() => node.AcAmps = amps); break;
                        case "load": node.Change(() => node.LoadAmps = amps); break;
                        default: throw new ArgumentException("amps solar|aux|ac|load <A>");
                    }
                    Console.WriteLine("[node] battery current now " + SabreNode.F(node.BatAmps) + " A");
                    break;
                case "gps":
                    if (rest == "none") node.Change(() => { node.Lat = null; node.Lon = null; });
                    else node.Change(() =>
                    {
                        node.Lat = D(w[1]); node.Lon = D(w[2]);
                        if (w.Length > 3) node.Alt = D(w[3]);
                        if (w.Length > 4) node.Speed = D(w[4]);
                    });
                    Console.WriteLine("[node] GPS " + (node.Lat == null ? "no fix" : SabreNode.F(node.Lat.Value, "0.000000") + "," + SabreNode.F(node.Lon.Value, "0.000000")));
                    break;
                case "temp":
                    node.Change(() => node.TempC = D(w[1]));
                    Console.WriteLine("[node] temperature " + SabreNode.F(node.TempC, "0.0") + " C");
                    break;
                case "alarm" when w.Length > 2 && w[1] == "raise":
                    var alarm = node.RaiseAlarm(string.Join(" ", w.Skip(2)));
                    Console.WriteLine("[node] raised " + alarm.Type + " '" + alarm.Name + "' guid=" + alarm.Guid);
                    break;
                case "alarm" when w.Length > 2 && w[1] == "clear":
                    var cleared = node.ClearAlarms(string.Join(" ", w.Skip(2)), "cleared");
                    Console.WriteLine("[node] cleared " + cleared.Count + " alarm(s)" + string.Concat(cleared.Select(a => " '" + a.Name + "'")));
                    break;
                case "alarms":
                    Console.WriteLine(node.Read(() => string.Join("\n", node.Alarms.Select(a => "[node] alarm " + a.Guid + " " + a.Type + " " + a.Status + " '" + a.Name + "' " + a.DateTime).DefaultIfEmpty("[node] no active alarms"))));
                    break;
                case "log":
                    Console.WriteLine(node.Read(() => string.Join("\n", node.AlarmLog.Select(a => "[node] log " + a.DateTime + " " + a.Status + " " + a.Name).DefaultIfEmpty("[node] alarm log empty"))));
                    break;
                case "name":
                    node.Change(() => node.Name = rest);
                    node.TouchConfig();
                    Console.WriteLine("[node] name '" + rest + "', config LAST_UPDATED " + node.LastUpdated);
                    break;
                case "touch":
                    node.TouchConfig();
                    Console.WriteLine("[node] config LAST_UPDATED " + node.LastUpdated);
                    break;
                case "announce":
                    node.Change(() => { });
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                default:
                    throw new ArgumentException("unknown command '" + w[0] + "'\n" + Help);
            }
        }

        static string Status(SabreNode n) =>
            "[node] " + n.Name + " " + n.Guid + " clock " + n.Clock.ToString("yyyy-MM-dd HH:mm:ss") + " LAST_UPDATED " + n.LastUpdated + " restarts " + n.Restarts + "\n" +
            "[node] relays " + string.Join(" ", n.Relays.Select((on, i) => i + "=" + (on ? "ON" : "off"))) + "\n" +
            "[node] tanks " + string.Join(" ", n.Tanks.Select((t, i) => NodeConfig.Tanks[i] + "=" + t + "%")) + "\n" +
            "[node] battery " + SabreNode.F(n.BatVolts) + " V SOC " + SabreNode.F(n.StateOfCharge, "0") + "% " + SabreNode.F(n.BatAmps) + " A (solar " +
                SabreNode.F(n.SolarAmps) + ", aux " + SabreNode.F(n.AuxAmps) + ", ac " + SabreNode.F(n.AcAmps) + ", load " + SabreNode.F(n.LoadAmps) + ")\n" +
            "[node] gps " + (n.Lat == null ? "no fix" : SabreNode.F(n.Lat.Value, "0.000000") + "," + SabreNode.F(n.Lon.Value, "0.000000") + " alt " + n.Alt + " speed " + n.Speed) +
                "  temp " + SabreNode.F(n.TempC, "0.0") + " C  alarms " + n.Alarms.Count + "  log " + n.AlarmLog.Count + "\n" +
            "[node] IR sent " + n.IrLog.Count + (n.IrLog.Count > 0 ? " (last: " + n.IrLog[^1] + ")" : "") + "  GPS messages " + n.GpsMessages.Count +
                "  remote key '" + n.RemoteAccessKey + "'";
    }
}
