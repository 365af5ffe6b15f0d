// Stand-in for the app's remote web service (the SOAP service behind sabre_service_interface) and for the
// weather service (openweathermap-style XML): one console process on 127.0.0.1, plain http, state in memory.
//   dotnet run --project stubs/service -- [--port 49919] [--node 127.0.0.1:44669] [--push-port <FIREBASE_PUSH_PORT|44670>]
// SOAP 1.1 on POST (any path, e.g. /sabre_service.svc/soap); weather on GET /data/2.5/weather?lat=..&lon=..
// Typed commands on stdin: alarm <nodeGuid> <text> | alert <nodeGuid> <text> | status | quit
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SabreServiceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 49919;
            string node = "127.0.0.1:44669";
            string pushEnv = Environment.GetEnvironmentVariable("FIREBASE_PUSH_PORT");
            int pushPort = int.TryParse(pushEnv, out int p) ? p : 44670;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--node": node = args[i + 1]; break;
                    case "--push-port": pushPort = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            string[] hp = node.Split(':');
            var service = new SabreService(hp[0], int.Parse(hp[1]), pushPort);

            Listen(port, service);
            Console.WriteLine("[service] listening on http://127.0.0.1:" + port + "/ (SOAP on POST, weather on GET /data/2.5/weather); node " + node + "; push to 127.0.0.1:" + pushPort);

            // Typed commands; with stdin closed (background use) the service keeps running.
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                try
                {
                    switch (w[0].ToLowerInvariant())
                    {
                        case "alarm":
                        case "alert":
                            if (w.Length < 3) { Console.WriteLine("usage: " + w[0] + " <nodeGuid> <text>"); break; }
                            service.SendAlarm(w[0].ToUpperInvariant(), w[1], w[2]);
                            break;
                        case "status": Console.WriteLine(service.Status()); break;
                        case "quit": return 0;
                        default: Console.WriteLine("commands: alarm <nodeGuid> <text> | alert <nodeGuid> <text> | status | quit"); break;
                    }
                }
                catch (Exception e) { Console.WriteLine("[service] " + e.Message); }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts the HTTP part (SOAP and weather) on 127.0.0.1:port, served on a background thread.</summary>
        public static void Listen(int port, SabreService service)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var ctx = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(service, ctx));
                }
            }) { IsBackground = true }.Start();
        }

        static void Handle(SabreService service, HttpListenerContext ctx)
        {
            try
            {
                string body, type = "text/xml; charset=utf-8";
                int status = 200;
                var req = ctx.Request;
                if (req.HttpMethod == "POST")
                {
                    using var reader = new StreamReader(req.InputStream, Encoding.UTF8);
                    body = service.HandleSoap(req.Headers["SOAPAction"], reader.ReadToEnd(), out status);
                }
                else if (req.HttpMethod == "GET" && req.Url.AbsolutePath == "/data/2.5/weather")
                {
                    body = Weather.Reply(req.QueryString["lat"], req.QueryString["lon"], out status);
                    type = "application/xml; charset=utf-8";
                }
                else
                {
                    status = 404;
                    body = "<error>not found</error>";
                }
                byte[] bytes = new UTF8Encoding(false).GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("[service] request error: " + e.Message);
                try { ctx.Response.Abort(); } catch { }
            }
        }
    }

    /// <summary>The weather reply cl_openWeather.parse_openWeather_XML reads, made from the place asked.</summary>
    public static class Weather
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Cities = { "Port Alder", "Kestrel Bay", "Stonebridge", "Millford", "Eastwater", "Highmoor", "Saltmarsh", "Cedar Point" };
        static readonly string[] Compass = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
        static readonly (int Number, string Value, string Icon)[] Skies = { (800, "clear sky", "01d"), (801, "few clouds", "02d"), (803, "broken clouds", "04d"), (500, "light rain", "10d"), (701, "mist", "50d") };

        /// <summary>
        /// Only lat and lon are read and every other query value is ignored. This stub answers
        /// without an appid key, always in XML and always in Celsius. OpenWeatherMap, by contrast,
        /// refuses a request with no valid key (401), answers in JSON unless mode=xml is asked, and
        /// gives kelvin unless units are set.
        /// </summary>
        public static string Reply(string latText, string lonText, out int status)
        {
            if (!double.TryParse(latText, NumberStyles.Float, Inv, out double lat) || Math.Abs(lat) > 90 ||
                !double.TryParse(lonText, NumberStyles.Float, Inv, out double lon) || Math.Abs(lon) > 180)
            {
                status = 400;
                return "<ClientError><cod>400</cod><message>wrong latitude or longitude</message></ClientError>";
            }
            status = 200;
            // The same place (to 0.01 degree) always gives the same weather.
            int h = (int)((Math.Abs(Math.Round(lat * 100)) * 31 + Math.Abs(Math.Round(lon * 100)) * 17) % 100003);
            double temp = Math.Round(30 - Math.Abs(lat) * 0.5 + (h % 50) / 10.0, 1);
            double wind = 1 + (h % 90) / 10.0;
            int dir = h % 360;
            var sky = Skies[h % Skies.Length];
            string windName = wind < 1.6 ? "Light air" : wind < 3.4 ? "Light breeze" : wind < 5.5 ? "Gentle Breeze" : wind < 8 ? "Moderate breeze" : "Fresh Breeze";
            string f(double v) => v.ToString("0.##", Inv);
            string precipitation = sky.Number == 500 ? "<precipitation value=\"0.4\" mode=\"rain\" unit=\"1h\"/>" : "<precipitation mode=\"no\"/>";
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<current>" +
                $"<city id=\"{h}\" name=\"{Cities[h / 7 % Cities.Length]}\"><coord lon=\"{f(lon)}\" lat=\"{f(lat)}\"/><country>ZZ</country><timezone>0</timezone></city>" +
                $"<temperature value=\"{f(temp)}\" min=\"{f(temp - 1.5)}\" max=\"{f(temp + 2)}\" unit=\"celsius\"/>" +
                $"<feels_like value=\"{f(temp - 0.8)}\" unit=\"celsius\"/>" +
                $"<humidity value=\"{40 + h % 55}\" unit=\"%\"/><pressure value=\"{995 + h % 35}\" unit=\"hPa\"/>" +
                $"<wind><speed value=\"{f(wind)}\" unit=\"m/s\" name=\"{windName}\"/><direction value=\"{dir}\" code=\"{Compass[(int)Math.Round(dir / 22.5) % 16]}\" name=\"\"/></wind>" +
                $"<clouds value=\"{h % 100}\" name=\"{sky.Value}\"/><visibility value=\"10000\"/>{precipitation}" +
                $"<weather number=\"{sky.Number}\" value=\"{sky.Value}\" icon=\"{sky.Icon}\"/>" +
                $"<lastupdate value=\"{DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss", Inv)}\"/></current>";
        }
    }
}
