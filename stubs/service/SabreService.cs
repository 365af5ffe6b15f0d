// Stand-in for the app's remote web service (sabre_service_interface, SOAP 1.1 as a WCF BasicHttpBinding
// client sends it): devices, nodes, queued commands and results in memory. A queued command is carried to
// the node stand-in over its TCP port (SABRE_COMMAND ... <EOF> in, SABRE_RESPONSE ... <EOF> out) and, once
// its answer is in, a push {TAG,TTL,BDY} goes to the app's Firebase stand-in (one JSON object a line).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace SabreServiceStandIn
{
    public class SabreService
    {
        // The protocol's shared values, as the app has them (cl_genFunctions, webService_functions, cl_notification).
        const string Psk = "PSK_PLACEHOLDER", PskPassword = "AES_PASSWORD_PLACEHOLDER", PskSalt = "AES_SALT_PLACEHOLDER";
        const string FieldPassword = "YOUR_ENCRYPTION_KEY", FieldSalt = "YOUR_ENCRYPTION_IV";
        const string PushPassword = "KEY_PLACEHOLDER", PushSalt = "IV_PLACEHOLDER";

        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/", T = "http://tempuri.org/",
            A = "http://schemas.datacontract.org/2004/07/sabre_ws", I = "http://www.w3.org/2001/XMLSchema-instance";

        class Device { public string Key, Token, Type, Version; }
        class Command { public string Guid, Key, NodeGuid, Stream, DateTime, Status, Response; public string Name => Regex.Match(Stream ?? "", "<COMMAND>(.*?)</COMMAND>").Groups[1].Value; }

        readonly object _lock = new object();
        readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        readonly List<Command> _commands = new List<Command>();
        readonly Dictionary<string, Dictionary<string, string>> _nodes = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> _lastGps, _lastTemp;
        readonly BlockingCollection<Command> _toNode = new BlockingCollection<Command>();
        readonly string _nodeHost;
        readonly int _nodePort, _pushPort;

        public SabreService(string nodeHost, int nodePort, int pushPort)
        {
            _nodeHost = nodeHost; _nodePort = nodePort; _pushPort = pushPort;
            new Thread(() => { foreach (var c in _toNode.GetConsumingEnumerable()) Carry(c); }) { IsBackground = true }.Start();
        }

        #region SOAP
        public string HandleSoap(string soapAction, string envelope, out int status)
        {
            string op = "?";
            try
            {
                XElement call = XDocument.Parse(envelope).Root.Element(S + "Body").Elements().First();
                op = call.Name.LocalName;
                if (soapAction != null && soapAction.Trim('"') != "http://tempuri.org/sabre_service_interface/" + op)
                    throw new Exception("SOAPAction " + soapAction + " does not match " + op);
                // Parameter fields by local name ("...Field" for the one [Serializable] contract); i:nil gives null.
                var f = new Dictionary<string, string>();
                foreach (var e in call.Elements().FirstOrDefault()?.Elements() ?? Enumerable.Empty<XElement>())
                    f[Regex.Replace(e.Name.LocalName, "Field$", "")] = (string)e.Attribute(I + "nil") == "true" ? null : e.Value;
                object result;
                lock (_lock) result = Dispatch(op, f);
                status = 200;
                return Envelope(new XElement(T + (op + "Response"), new XElement(T + (op + "Result"), ResultContent(result))));
            }
            catch (Exception e)
            {
                Console.WriteLine("[service] " + op + " fault: " + e.Message);
                status = 500;
                return Envelope(new XElement(S + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message)));
            }
        }

        static string Envelope(XElement content) =>
            new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S), new XElement(S + "Body", content)).ToString(SaveOptions.DisableFormatting);

        // A string result is the element's text; a data contract's members go in the order the
        // DataContractSerializer reads them (ordinal by name), nulls as i:nil.
        static object[] ResultContent(object result)
        {
            if (result is string s) return new object[] { s };
            var fields = (Dictionary<string, string>)result;
            var content = new List<object> { new XAttribute(XNamespace.Xmlns + "a", A), new XAttribute(XNamespace.Xmlns + "i", I) };
            foreach (var kv in fields.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                content.Add(kv.Value == null ? new XElement(A + kv.Key, new XAttribute(I + "nil", "true")) : new XElement(A + kv.Key, kv.Value));
            return content.ToArray();
        }

        object Dispatch(string op, Dictionary<string, string> f)
        {
            string F(string name) => f.TryGetValue(name, out string v) ? v : null;
            switch (op)
            {
                case "sab_appDeviceRegistration":
                {
                    var r = new Dictionary<string, string> { ["Reg_deviceRegistrationGuid"] = null };
                    if (!PskOk(F("Reg_psk"))) { r["Reg_result"] = "ERROR"; r["Reg_message"] = "Invalid PSK"; return r; }
                    string key = string.IsNullOrEmpty(F("Reg_deviceRegistrationGuid")) ? Guid.NewGuid().ToString() : F("Reg_deviceRegistrationGuid");
                    bool update = _devices.TryGetValue(key, out Device old);
                    string token = string.IsNullOrEmpty(F("Reg_FCMToken")) ? old?.Token : F("Reg_FCMToken");   // an update without a token keeps the last one
                    _devices[key] = new Device { Key = key, Token = token, Type = F("Reg_deviceType"), Version = F("Reg_deviceVersion") };
                    r["Reg_deviceRegistrationGuid"] = key; r["Reg_result"] = "OK"; r["Reg_message"] = update ? "Device registration updated" : "Device registered";
                    Console.WriteLine("[service] device " + (update ? "updated" : "registered") + ": " + key + " (" + F("Reg_deviceType") + ", token " + token + ")");
                    return r;
                }
                case "sab_appSendRemoteCommand":
                {
                    var r = new Dictionary<string, string> { ["Cmd_guid"] = null, ["Cmd_result"] = "ERROR" };
                    string key = Decrypt(F("Cmd_appRegistrationGuid"), FieldPassword, FieldSalt), node = Decrypt(F("Cmd_nodeGuid"), FieldPassword, FieldSalt);
                    if (!PskOk(F("Cmd_psk"))) r["Cmd_message"] = "Invalid PSK";
                    else if (key == null || !_devices.ContainsKey(key)) r["Cmd_message"] = "Unknown remote access key";
                    else if (string.IsNullOrEmpty(node)) r["Cmd_message"] = "Invalid node";
                    else if (string.IsNullOrEmpty(F("Cmd_stream"))) r["Cmd_message"] = "Empty command";
                    else
                    {
                        var c = new Command { Guid = Guid.NewGuid().ToString(), Key = key, NodeGuid = node, Stream = F("Cmd_stream"), DateTime = F("Cmd_datetime"), Status = "QUEUED" };
                        _commands.Add(c);
                        _toNode.Add(c);
                        r["Cmd_guid"] = c.Guid; r["Cmd_result"] = "OK"; r["Cmd_message"] = "Command queued";
                        Console.WriteLine("[service] command " + c.Guid + " queued: " + c.Name + " for node " + node);
                    }
                    return r;
                }
                case "sab_appGetRemoteCommandResult":
                {
                    var r = new Dictionary<string, string> { ["Cmd_responseStream"] = null, ["Cmd_stream"] = null, ["Cmd_result"] = "ERROR" };
                    string key = Decrypt(F("Cmd_appRegistrationGuid"), FieldPassword, FieldSalt), guid = Decrypt(F("Cmd_guid"), FieldPassword, FieldSalt);
                    var c = _commands.FirstOrDefault(x => x.Guid == guid);
                    if (!PskOk(F("Cmd_psk"))) r["Cmd_message"] = "Invalid PSK";
                    else if (key == null || !_devices.ContainsKey(key)) r["Cmd_message"] = "Unknown remote access key";
                    else if (c == null || c.Key != key) r["Cmd_message"] = "Unknown command";
                    else if (c.Response == null) { r["Cmd_result"] = c.Status; r["Cmd_message"] = "Command result not yet available"; }
                    else { r["Cmd_result"] = "OK"; r["Cmd_message"] = "Command " + c.Status.ToLowerInvariant(); r["Cmd_stream"] = c.Stream; r["Cmd_responseStream"] = c.Response; }
                    return r;
                }
                case "sab_nodeRegistration":
                    if (string.IsNullOrEmpty(F("node_guid"))) return "ERROR node_guid missing";
                    _nodes[F("node_guid")] = f;
                    return "OK";
                case "sab_nodeRegisterRemoteAccess":
                    return new Dictionary<string, string>();
                case "sab_nodePostRemoteCommandStatus":
                {
                    var c = _commands.FirstOrDefault(x => x.Guid == F("Cmd_guid"));
                    if (c != null && c.Response == null) Complete(c, F("Cmd_resultMessage") ?? "", "COMPLETED");
                    return new Dictionary<string, string>();
                }
                case "sab_nodeCheckForRemoteCommands":
                {
                    var c = _commands.FirstOrDefault(x => x.Status == "QUEUED");
                    var r = new Dictionary<string, string> { ["Cmd_datetime"] = null, ["Cmd_guid"] = null, ["Cmd_nodeGuid"] = null, ["Cmd_senderGuid"] = null, ["Cmd_status"] = null, ["Cmd_stream"] = null };
                    r["Cmd_remaining"] = Math.Max(0, _commands.Count(x => x.Status == "QUEUED") - 1).ToString();
                    if (c == null) { r["Cmd_result"] = "NONE"; r["Cmd_message"] = "No commands queued"; return r; }
                    c.Status = "SENT";
                    r["Cmd_datetime"] = c.DateTime; r["Cmd_guid"] = c.Guid; r["Cmd_nodeGuid"] = c.NodeGuid; r["Cmd_senderGuid"] = c.Key;
                    r["Cmd_status"] = c.Status; r["Cmd_stream"] = c.Stream; r["Cmd_result"] = "OK"; r["Cmd_message"] = "Command found";
                    return r;
                }
                case "sab_node_conf_new":
                case "sab_node_conf_change":
                case "sab_node_conf_delete":
                case "sab_node_conf_get":
                {
                    string g = F("Node_guid");
                    if (string.IsNullOrEmpty(g)) return "ERROR Node_guid missing";
                    bool known = _nodes.ContainsKey(g);
                    if (op == "sab_node_conf_new") { if (known) return "ERROR node exists"; _nodes[g] = f; return "OK"; }
                    if (!known) return "ERROR node not found";
                    if (op == "sab_node_conf_change") { foreach (var kv in f) if (kv.Value != null) _nodes[g][kv.Key] = kv.Value; return "OK"; }
                    if (op == "sab_node_conf_delete") { _nodes.Remove(g); return "OK"; }
                    return _nodes[g].TryGetValue("Node_default_config_XML", out string xml) ? xml ?? "" : "";
                }
                case "sab_gpsDataLogger": _lastGps = f; return "OK";
                case "sab_tempDataLogger": _lastTemp = f; return "OK";
                // Their requests have no members, so they answer with the last record logged.
                case "sab_node_getLastGPS": return _lastGps == null ? "" : string.Join(",", new[] { "G_latitude", "G_latitudeNS", "G_longitude", "G_longitudeEW" }.Select(k => _lastGps.GetValueOrDefault(k)));
                case "sab_node_getLastTEMP": return _lastTemp?.GetValueOrDefault("Temp_degreesCelcius") ?? "";
                default: throw new Exception("Unknown operation " + op);
            }
        }
        #endregion

        #region Node and push
        void Carry(Command c)
        {
            lock (_lock) { if (c.Status != "QUEUED") return; c.Status = "SENT"; }
            string reply, status = "COMPLETED";
            try
            {
                using var tcp = new TcpClient();
                tcp.Connect(_nodeHost, _nodePort);
                tcp.ReceiveTimeout = 15000;
                var stream = tcp.GetStream();
                byte[] cmd = Encoding.UTF8.GetBytes(c.Stream.Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"") + "<EOF>");
                stream.Write(cmd, 0, cmd.Length);
                var sb = new StringBuilder();
                var buf = new byte[8192];
                int n;
                while (!sb.ToString().Contains("<EOF>") && (n = stream.Read(buf, 0, buf.Length)) > 0) sb.Append(Encoding.UTF8.GetString(buf, 0, n));
                reply = sb.ToString().Replace("<EOF>", "").Trim().TrimStart('\uFEFF');
            }
            catch (Exception e)
            {
                status = "FAILED";
                reply = new XElement("SABRE_RESPONSE", new XElement("HEADER", new XElement("DATETIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), new XElement("TTL", "60")),
                    new XElement("RESPONSE", new XElement("RESULT", "ERROR"), new XElement("MESSAGE", "Node not reachable: " + e.Message))).ToString(SaveOptions.DisableFormatting);
            }
            lock (_lock) Complete(c, reply, status);
        }

        void Complete(Command c, string response, string status)
        {
            c.Response = response; c.Status = status;
            Console.WriteLine("[service] command " + c.Guid + " " + status.ToLowerInvariant() + ": " + Regex.Match(response, "<RESULT>(.*?)</RESULT>").Groups[1].Value);
            string guid = c.Guid;
            ThreadPool.QueueUserWorkItem(_ => Push("SABRE_COMMAND_RESPONSE", "SABRE COMMAND RESPONSE", guid));
        }

        /// <summary>Sends an ALARM or ALERT push in the body format cl_notification.notification_bodyParser reads (a new alarm guid unless one of the node's is given).</summary>
        public void SendAlarm(string type, string nodeGuid, string text, string alarmGuid = null)
        {
            text = text.Replace('|', '/').Replace(':', ' ');   // the body's separators
            string body = "ND:" + Encrypt(nodeGuid, PushPassword, PushSalt) + "|NG:" + (alarmGuid ?? Guid.NewGuid().ToString()) + "|NN:" + text + "|NS:ACTIVE|NT:" + type + "|NI:NODE";
            Push("SABRE_" + type, "SABRE " + type, body);
        }

        void Push(string tag, string title, string body)
        {
            string json = JsonSerializer.Serialize(new Dictionary<string, string> { ["TAG"] = tag, ["TTL"] = title, ["BDY"] = body },
                new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            try
            {
                using var tcp = new TcpClient();
                tcp.Connect("127.0.0.1", _pushPort);
                byte[] bytes = Encoding.UTF8.GetBytes(json + "\n");
                tcp.GetStream().Write(bytes, 0, bytes.Length);
                Console.WriteLine("[service] push sent: " + json);
            }
            catch (Exception e) { Console.WriteLine("[service] push not delivered to 127.0.0.1:" + _pushPort + " (" + e.Message + "): " + json); }
        }

        public string Status()
        {
            lock (_lock)
            {
                var sb = new StringBuilder("[service] node " + _nodeHost + ":" + _nodePort + ", push port " + _pushPort + "\n");
                foreach (var d in _devices.Values) sb.Append("  device " + d.Key + " " + d.Type + " " + d.Version + " token " + d.Token + "\n");
                foreach (var n in _nodes.Keys) sb.Append("  node " + n + "\n");
                foreach (var c in _commands) sb.Append("  command " + c.Guid + " " + c.Name + " node " + c.NodeGuid + " " + c.Status + "\n");
                return sb.ToString().TrimEnd();
            }
        }
        #endregion

        #region Encryption (as cl_genFunctions encr_*: PBKDF2-SHA1 1000 rounds, 32-byte key then 16-byte IV, AES-CBC PKCS7, ASCII, Base64)
        static Aes MakeAes(string password, string salt)
        {
            byte[] kiv = Rfc2898DeriveBytes.Pbkdf2(Encoding.ASCII.GetBytes(password), Encoding.ASCII.GetBytes(salt), 1000, HashAlgorithmName.SHA1, 48);
            var aes = Aes.Create();
            aes.Key = kiv[..32];
            aes.IV = kiv[32..];
            return aes;
        }

        public static string Encrypt(string value, string password, string salt)
        {
            using var aes = MakeAes(password, salt);
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.ASCII.GetBytes(value), aes.IV));
        }

        /// <summary>The plain text, or null when the value does not decrypt.</summary>
        public static string Decrypt(string value, string password, string salt)
        {
            try
            {
                using var aes = MakeAes(password, salt);
                return Encoding.ASCII.GetString(aes.DecryptCbc(Convert.FromBase64String(value), aes.IV));
            }
            catch (Exception) { return null; }
        }

        static bool PskOk(string psk) => Decrypt(psk, PskPassword, PskSalt) == Psk;
        #endregion
    }
}
