// Job 12: the Location panel's map and GPS values follow the node's fix, and the weather for that place
// cycles in the temperature tile's footer. The weather address points at the service stand-in from the
// start, since the app fetches the weather once per 30 minutes, on the first fix it sees.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using SabreServiceStandIn;
using Xunit;

namespace ixraLix.Tests
{
    /// <summary>
    /// Drives the running app through the shared app fixture to check the Location panel. A change
    /// to the node's latitude, longitude, altitude, speed and satellite count must reach the map
    /// camera and marker, the dashboard's current-location fields and the six GPS text views. The
    /// weather reply for the node's place must rotate through the temperature tile footer. A module
    /// initializer starts a local listener and points both URL environment variables at it before
    /// any test runs, and the constructor waits for the first weather data before each test. Tests
    /// that move the fix put the node back and reopen the dashboard in a finally block, because
    /// later tests in the collection expect both.
    /// </summary>
    [Collection("app")]
    public class LocationTests
    {
        /// <summary>
        /// One port serves both URLs set below; they differ only by path.
        /// </summary>
        private const int WeatherPort = 49929;
        private readonly AppFixture _app;
        public LocationTests(AppFixture app)
        {
            // The wait's result is not checked here: the footer test asserts weatherData.temp
            // itself before it relies on it.
            _app = app;
            // the app asks the weather for the first fix it sees: let that be the node's own place
            AppFixture.WaitFor(() => act_dashboard.weatherData.temp != null, 60);
        }

        /// <summary>
        /// A module initializer runs once when the test assembly loads, before any test or app
        /// code, so the variables exist before the app first reads them; setting them later could
        /// miss the app's first weather fetch.
        /// </summary>
        [ModuleInitializer]
        internal static void PointWeatherAtServiceStandIn()
        {
            // The listener starts before the URLs point at it, so nothing can ask the new address
            // before something serves it.
            Program.Listen(WeatherPort, new SabreService("127.0.0.1", 44669, 44670));
            // Process-wide settings: the app and every test in this process see the same values.
            Environment.SetEnvironmentVariable("SABRE_WEATHER_URL", "http://127.0.0.1:" + WeatherPort + "/data/2.5/weather");
            Environment.SetEnvironmentVariable("SABRE_WS_URL", "http://127.0.0.1:" + WeatherPort + "/sabre_service.svc/soap");
        }

        [Fact]
        public void MapMarkerAndGpsValuesFollowTheNodesFix()
        {
            // Drawer item 7 opens the Location panel, whose map and GPS views the assertions read
            // from the dump.
            _app.Run("item dash_left_drawer 7");
            try
            {
                // The fix moves from the resting place to 12.5, -70.25 with 5 m altitude and speed
                // 3, all set in one Node.Change call.
                AppFixture.Node.Change(() => { AppFixture.Node.Lat = 12.5; AppFixture.Node.Lon = -70.25; AppFixture.Node.Alt = 5; AppFixture.Node.Speed = 3; });
                // Up to 25 s for the map line to show the camera, zoom 11 and a single Current
                // Location marker at the new fix; the full dump is the failure message.
                Assert.True(AppFixture.WaitFor(() => _app.Dump().Contains("LOCATION_MAP/widget_location_map_fullscreen_frame FrameLayout\nmapfull/root MapSurface camera=12.5,-70.25 zoom=11 markers=[\"Current Location\" 12.5,-70.25]"), 25), _app.Dump());
                // Compared as one tuple so a failure shows both stored coordinates together.
                Assert.Equal(("12.5", "-70.25"), (act_dashboard.currentLocation_lat, act_dashboard.currentLocation_lon));
                // 12.5 gives 12° and 0.5 × 60 = 30 minutes, N for positive; -70.25 gives 70° and
                // 0.25 × 60 = 15 minutes, W for negative; altitude 5 shows as 5m and speed 3 as
                // 3.0.
                Assert.True(AppFixture.WaitFor(() => GpsValues() == "12° 30'0\" N|70° 15'0\" W|8|1.2|5m|3.0", 10), _app.Dump());
            }
            finally
            {
                // Runs even when an assert fails, so the next test starts from the resting fix on
                // the dashboard.
                RestoreNode();
            }
        }

        [Fact]
        public void NoFixShowsEmptyValuesAndTheRefreshGoesOn()
        {
            _app.Run("item dash_left_drawer 7");
            try
            {
                // Chained assignment sets both coordinates to null, leaving the node with no fix.
                AppFixture.Node.Change(() => AppFixture.Node.Lat = AppFixture.Node.Lon = null);
                // With no fix the latitude, longitude, satellite and fourth fields are empty while
                // altitude and speed show zero.
                Assert.True(AppFixture.WaitFor(() => GpsValues() == "||||0m|0.0", 15), _app.Dump());
                // the map keeps the last fix: no marker at 0,0 and no weather asked for there
                Assert.False(AppFixture.WaitFor(() => _app.Dump().Contains("markers=[\"Current Location\" 0,0]"), 12), _app.Dump());
                // The dashboard's stored latitude must not have fallen back to zero either.
                Assert.NotEqual("0", act_dashboard.currentLocation_lat);
                // a satellite count that is no whole number shows empty
                AppFixture.Node.Change(() => { AppFixture.Node.Lat = -33.8688; AppFixture.Node.Lon = 151.2093; AppFixture.Node.Sats = "8.0"; });
                // Seconds are cut, not rounded: 0.8688 × 60 = 52.128 gives 52 minutes and 0.128 ×
                // 60 = 7.68 gives 7 seconds; 0.2093 gives 12 minutes and 33 seconds the same way.
                Assert.True(AppFixture.WaitFor(() => GpsValues() == "33° 52'7\" S|151° 12'33\" E||1.2|58m|0.0", 15), _app.Dump());
            }
            finally
            {
                RestoreNode();
            }
        }

        [Fact]
        public void WeatherReplyForTheNodesPlaceCyclesInTheTemperatureTileFooter()
        {
            // Without weather data the footer holds no weather text, so the waits below could only
            // time out.
            Assert.NotNull(act_dashboard.weatherData.temp);
            // The expected footer texts are read from the reply for the node's resting place
            // instead of being written out by hand.
            XElement reply = XDocument.Parse(Weather.Reply("-33.8688", "151.2093", out _)).Root;
            // Reads one attribute of the first element at an XPath under the root; a missing
            // element or attribute throws.
            string Attr(string path, string name) => reply.XPathSelectElement(path).Attribute(name).Value;
            // Wind speed is multiplied by 3.6 and shown with two decimals, so 5 becomes "WIND
            // 18.00 kph"; city, weather and speed name are upper-cased as the tile shows them.
            string[] texts =
            {
                "NOW " + Attr("temperature", "value") + "c",
                Attr("city", "name").ToUpper(),
                Attr("weather", "value").ToUpper(),
                "WIND " + (double.Parse(Attr("wind/speed", "value")) * 3.6).ToString("0.00") + " kph",
                "WIND DIR " + Attr("wind/direction", "code"),
                Attr("wind/speed", "name").ToUpper(),
                "HUMIDITY " + Attr("humidity", "value") + "%",
            };
            // First the footer must show any one of the seven texts within 15 s.
            Assert.True(AppFixture.WaitFor(() => texts.Contains(Footer()), 15), Footer() + " not in " + string.Join(" / ", texts));
            string first = Footer();
            // Then it must change to a different member of the set, which shows it cycles rather
            // than holding one text.
            Assert.True(AppFixture.WaitFor(() => Footer() != first && texts.Contains(Footer()), 15), Footer());
        }

        /// <summary>
        /// Each input is a positive value followed by its hemisphere letter; a blank input gives an
        /// empty result.
        /// </summary>
        [Theory]
        [InlineData("33.8688 S", "33° 52'7\" S")]
        [InlineData("151.2093 E", "151° 12'33\" E")]
        [InlineData("12.5 N", "12° 30'0\" N")]
        [InlineData("70.25 W", "70° 15'0\" W")]
        [InlineData(" ", "")]
        public void CoordinatesShowAsDegreesMinutesSecondsAndHemisphere(string coordinate, string shown)
        {
            // conv_location is a non-public instance method, so it is found by reflection and
            // called on a fresh fragment.
            MethodInfo conv = typeof(cl_frag_locationWidgetFullGPS).GetMethod("conv_location", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(shown, conv.Invoke(new cl_frag_locationWidgetFullGPS(), new object[] { coordinate }));
        }

        private string GpsValues()
        {
            string dump = _app.Dump();
            // Reads the six GPS views in display order and joins them with |; a view absent from
            // the dump gives an empty part because a failed Regex.Match has an empty group.
            return string.Join("|", new[] { "value_1", "value_2", "footer_value_1", "footer_value_2", "footer_value_3", "footer_value_4" }
                .Select(id => Regex.Match(dump, "GPS_LOCATION_DATA/locationGPS_" + id + " TextView \"(.*)\"").Groups[1].Value));
        }

        /// <summary>
        /// Takes the first dashboard tile's text_footer found in the dump; empty when none is
        /// shown.
        /// </summary>
        private string Footer() => Regex.Match(_app.Dump(), "db\\d/text_footer TextView \"(.*)\"").Groups[1].Value;

        /// <summary>
        /// Restores the resting fix: -33.8688, 151.2093, 58 m, speed 0 and satellite count "8",
        /// then reopens the dashboard.
        /// </summary>
        private void RestoreNode()
        {
            AppFixture.Node.Change(() => { AppFixture.Node.Lat = -33.8688; AppFixture.Node.Lon = 151.2093; AppFixture.Node.Alt = 58; AppFixture.Node.Speed = 0; AppFixture.Node.Sats = "8"; });
            _app.Run("item dash_left_drawer 0");
        }
    }
}
