// Stand-in for the sabre node (the embedded controller): its fixed configuration, that is the
// relay, tank, IR device and alarm set-up, and the GET_CONFIG reply the app saves as node<guid>.conf
// (read back by cl_settings_io.config_loadToList and cl_genFunctions.config_findOption).
using System.Linq;
using System.Xml.Linq;

namespace SabreNodeStandIn
{
    public static class NodeConfig
    {
        // Relay channels 0-15: name and type (types the app knows: cl_frag_switchWidget). Channel 14
        // is left unconfigured (empty name and type) so the app's "unconfigured" look can be seen.
        public static readonly (string Name, string Type)[] Relays =
        {
            ("Water Pump", "PUMP"), ("Cabin Lights", "LIGHT"), ("Awning Light", "LIGHT"), ("Fridge", "SWITCH"),
            ("Water Heater", "WATER_HEATER"), ("Heater", "HEATER"), ("Air Con", "AIR_CON"), ("Inverter", "SWITCH"),
            ("Outside Lights", "LIGHT"), ("Grey Water Pump", "PUMP"), ("Slide In", "SLIDE_IN"), ("Slide Out", "SLIDE_OUT"),
            ("TV Down", "TV_DOWN"), ("TV Up", "TV_UP"), ("", ""), ("Aux Power", "SWITCH"),
        };

        // ADC_0 channels 0-3: the tanks (type TANK is what the dashboard shows as a tank tile).
        public static readonly string[] Tanks = { "Fresh Water", "Grey Water", "Black Water", "Drinking Water" };

        static readonly string[] Tv = { "POWER_ON", "POWER_OFF", "VOLUME_UP", "VOLUME_DOWN", "CHANNEL_UP", "CHANNEL_DOWN" };
        static readonly string[] Ac = { "POWER_ON", "POWER_OFF", "TEMPERATURE_UP", "TEMPERATURE_DOWN", "FAN_UP", "FAN_DOWN",
                                        "COOL_18_LOW", "COOL_18_HIGH", "COOL_21_LOW", "COOL_21_HIGH", "HOT_25_LOW", "HOT_25_HIGH" };

        // IR devices (SENSOR_NODE_DATA/IRTX/DEVICE): guid "1".."8"; TELEVISION "1" is TV A, "2" TV B.
        public static readonly (string Guid, string Name, string Type, string[] Commands)[] IrDevices =
        {
            ("1", "Lounge TV", "TELEVISION", Tv),
            ("2", "Bedroom TV", "TELEVISION", Tv),
            ("3", "Air Conditioner", "AIR_CONDITIONER", Ac),
            ("4", "Media Player", "MEDIA_PLAYER", Tv),
            ("5", "Satellite Receiver", "SATELLITE_RECEIVER", Tv),
        };

        // The IR code the node would send for a command: device prefix plus a LIRC-style key name.
        public static string IrCode(string deviceGuid, string command) => "DEV" + deviceGuid + "_KEY_" + command;

        // Configured alarms (SABRE_RESPONSE/ALARMS/ALARM): guid, name, interface, channel, type
        // (ALARM / ALERT / NOTIFICATION, as cl_notification shows them), condition, threshold.
        public static readonly (string Guid, string Name, string Interface, string Channel, string Type, string Condition, string Threshold)[] Alarms =
        {
            ("A1", "Low Battery", "POWER", "0", "ALARM", "LESS_THAN", "11.8"),
            ("A2", "Fresh Water Low", "ADC_0", "0", "ALERT", "LESS_THAN", "25"),
            ("A3", "High Temperature", "TEMP", "0", "NOTIFICATION", "GREATER_THAN", "35"),
            ("A4", "Caravan Moved", "GPS", "0", "ALARM", "GREATER_THAN", "100"),
        };

        public const string BatteryType = "AGM";
        public const double BatteryAh = 200;

        static XElement E(string name, params object[] content) => new XElement(name, content);

        // The GET_CONFIG reply. HEADER/DATETIME is the config's LAST_UPDATED stamp: the app compares
        // the saved file's DATETIME with the ANNOUNCE's LAST_UPDATED to decide whether to re-fetch.
        public static XElement Build(string guid, string name, string address, string lastUpdated)
        {
            return E("SABRE_RESPONSE",
                E("HEADER", E("DATETIME", lastUpdated), E("TTL", "60")),
                E("RESPONSE", E("RESULT", "OK"), E("MESSAGE", "")),
                E("SABRE_NODE", E("NODE_GUID", guid), E("NODE_NAME", name), E("STATUS", "ONLINE"), E("NETWORK_ADDRESS", address)),
                E("BATTERY_DATA", E("BATTERY_TYPE", BatteryType), E("BATTERY_AH", BatteryAh.ToString("0", SabreNode.Inv))),
                E("POWER_DATA", E("CANBUS_ENABLED", "NO"), E("SABRE_ENABLED", "YES"), E("SABRE_CHANNEL0", "BATTERY"), E("SABRE_CHANNEL1", "SOLAR")),
                E("REMOTE_SWITCH_DATA", E("OPTION", "DISABLED"), E("MAPPING",
                    Enumerable.Range(0, 6).Select(i => E("SWITCH_" + i, E("RELAY_CHANNEL", ""), E("MODE", ""))))),
                E("RELAY_DATA", E("OPTION", "ENABLED"),
                    E("MAPPING", Relays.Select((r, i) => E("CHANNEL_" + i, E("NAME", r.Name), E("TYPE", r.Type)))),
                    E("GROUPING", E("GROUP", E("GUID", "G1"), E("NAME", "All Lights"), E("STATUS", "ENABLED"),
                        new[] { 1, 2, 8 }.Select(c => E("GROUP_MAP", E("NODE_GUID", guid), E("INTERFACE", "RELAY"), E("CHANNEL", c)))))),
                E("ADC_0_DATA", E("OPTION", "ENABLED"),
                    E("MAPPING", Tanks.Select((t, i) => E("CHANNEL_" + i, E("NAME", t), E("TYPE", "TANK"))))),
                E("CAMERA_DATA", E("OPTION", "DISABLED"), E("INTERFACE", ""), E("IP_ADDRESS", "")),
                E("GPS_DATA", E("OPTION", "ENABLED"), E("TYPE", "RXTX"), E("PORT", "/dev/ttyS1"), E("BAUD", "9600"),
                    E("NMEA_MODE", "GPRMC"), E("LOG_PERIOD", "60"), E("LOG_TO_FILE", "YES"), E("LOG_TO_WEB", "NO")),
                E("SENSOR_NODE_DATA", E("OPTION", "ENABLED"),
                    E("TEMP", E("OPTION", "ENABLED"), E("NAME", "Outside"), E("NAME_INT", "Cabin"), E("LOG_PERIOD", "60"),
                        E("LOG_TO_FILE", "YES"), E("LOG_TO_WEB", "NO")),
                    E("IRRX", E("OPTION", "DISABLED"), E("NAME", "")),
                    E("IRTX", E("OPTION", "ENABLED"), E("NAME", "IR Sender"),
                        IrDevices.Select(d => E("DEVICE", E("GUID", d.Guid), E("NAME", d.Name), E("TYPE", d.Type),
                            E("COMMANDS", d.Commands.Select(c => E("COMMAND", E("CMD_NAME", c), E("CMD_CODE", IrCode(d.Guid, c))))))))),
                E("ALARMS", Alarms.Select(a => E("ALARM", E("GUID", a.Guid), E("NAME", a.Name), E("STATUS", "ENABLED"),
                    E("INTERFACE", a.Interface), E("INTERFACE_CHANNEL", a.Channel), E("ALARM_TYPE", a.Type),
                    E("ALARM_CONDITION", a.Condition), E("TRIGGER_THRESHOLD", a.Threshold), E("TRIGGER_PERIOD", "60"),
                    E("RESET_THRESHOLD", a.Threshold), E("RESET_PERIOD", "60"),
                    E("ACTION", E("NODE_GUID", guid), E("INTERFACE", "APP"), E("ENDPOINT", "ALL"), E("ACTION", "NOTIFY"))))));
        }
    }
}
