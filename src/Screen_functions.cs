/*
 * Fetches current weather as XML for a latitude and longitude, copies selected attributes into the
 * shared act_dashboard.weatherData object, and a separate loop rotates one of those values into
 * act_dashboard.weatherDisplayText every ten seconds while the dashboard is not in the background.
 * Two fragment classes show a tank level: each looks up a node in act_dashboard.nodesData by GUID,
 * picks one of four ADC channel strings by the ITEM_CHANNEL argument, and maps the exact strings
 * "0", "25", "50", "75" or "100" to an image. The first fragment reads the value once, when its
 * view is built. The second starts a background task in OnResume that polls every two seconds
 * until OnPause clears its running flag. All shared state lives in static members of
 * act_dashboard, so these classes show nothing until that data has been filled.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using System.Net;
using System.Xml;
using System.IO;
using System.Threading.Tasks;

using ixraLix.sabre_ws;
using System.Threading;
using Android.Graphics;
using Firebase.Iid;
using Firebase.Messaging;
using Android.Support.V7.App;

namespace ixraLix {
    /// <summary>
    /// Holds no state of its own: read_openWeather writes into act_dashboard.weatherData, and
    /// displayWeatherText only reads from it, so the display shows empty text for each field until
    /// a reading has been parsed.
    /// </summary>
    public class cl_openWeather {
        public const string openWeatherAPIKey = "YOUR_OPENWEATHER_API_KEY";
        public cl_openWeather() { }
        /// <summary>
        /// Builds the request URL from the SABRE_WEATHER_URL environment variable when it is set,
        /// otherwise from the fixed endpoint, then adds the coordinates, XML mode, metric units and
        /// the key. The coordinates must be non-null, because their Length is read before the try.
        /// An empty latitude or longitude returns at once and leaves weatherData unchanged. A
        /// network or XML failure is only written to the console, so weatherData keeps its previous
        /// values.
        /// </summary>
        public void read_openWeather(string _latitude, string _longitude) {
            if (_latitude.Length == 0) return;
            if (_longitude.Length == 0) return;
            try {
                string strURL = string.Empty;
                // The coordinates are inserted exactly as given, so latitude "51.5" and longitude
                // "-0.12" yield the query "?lat=51.5&lon=-0.12&mode=xml&units=metric&appid="
                // followed by the key.
                strURL = (System.Environment.GetEnvironmentVariable("SABRE_WEATHER_URL") ?? "http://api.openweathermap.org/data/2.5/weather") + "?lat=" + _latitude + "&lon=" + _longitude + "&mode=xml&units=metric&appid=" + openWeatherAPIKey;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(strURL));
                request.ContentType = "application/xml";
                request.Method = "GET";

                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver stops XmlDocument.Load from fetching external DTDs or
                // entities that the response refers to.
                xmlDoc.XmlResolver = null;
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        xmlDoc.Load(stream);
                    }
                }
                // Parsing starts only after the whole stream has been loaded and the response
                // disposed.
                parse_openWeather_XML(xmlDoc);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Fills act_dashboard.weatherData field by field in a fixed order, under one try. If a
        /// required node or attribute is missing, the exception stops the sequence, so the fields
        /// before it hold the new reading and the rest keep the old one. Humidity, pressure,
        /// temperature, city, country, weather and wind speed are required. Precipitation and wind
        /// direction are optional.
        /// </summary>
        private void parse_openWeather_XML(XmlDocument _xmlDoc) {
            try
            {
                XmlNode child = null;
                
                XmlNode node = _xmlDoc.SelectSingleNode("current/humidity");
                // Value and unit are joined without a space, so value "81" and unit "%" give
                // "81%".
                act_dashboard.weatherData.humidity = node.Attributes["value"].InnerText + node.Attributes["unit"].InnerText;

                node = _xmlDoc.SelectSingleNode("current/pressure");
                act_dashboard.weatherData.pressure = node.Attributes["value"].InnerText + node.Attributes["unit"].InnerText;

                node = _xmlDoc.SelectSingleNode("current/temperature");
                // Temperature keeps only the number, because displayWeatherText appends the "c"
                // when it shows it.
                act_dashboard.weatherData.temp = node.Attributes["value"].InnerText;
                act_dashboard.weatherData.temp_min = node.Attributes["min"].InnerText;
                act_dashboard.weatherData.temp_max = node.Attributes["max"].InnerText;

                node = _xmlDoc.SelectSingleNode("current/city");
                act_dashboard.weatherData.name = node.Attributes["name"].InnerText.ToUpper();
                child = _xmlDoc.SelectSingleNode("current/city/country");
                // The country is taken from the element's inner XML, not from an attribute.
                act_dashboard.weatherData.country = child.InnerXml;

                // Precipitation is optional. An absent element, or mode "no", sets rain_3h to an
                // empty string instead of keeping the last value.
                node = _xmlDoc.SelectSingleNode("current/precipitation");
                if (node != null)
                {
                    if (node.Attributes["mode"].InnerText != "no")
                    {
                        act_dashboard.weatherData.rain_3h = node.Attributes["value"].InnerText;
                    }
                    else
                    {
                        act_dashboard.weatherData.rain_3h = string.Empty;
                    }
                }
                else
                {
                    act_dashboard.weatherData.rain_3h = string.Empty;
                }

                node = _xmlDoc.SelectSingleNode("current/weather");
                act_dashboard.weatherData.description = node.Attributes["value"].InnerText.ToUpper();

                node = _xmlDoc.SelectSingleNode("current/wind/speed");
                act_dashboard.weatherData.wind_speed = node.Attributes["value"].InnerText;
                // The null-conditional operators let the speed name, and the direction element or
                // its code, be absent. In that case they store null, which displayWeatherText
                // shows as empty text.
                act_dashboard.weatherData.wind_name = node.Attributes["name"]?.InnerText.ToUpper();
                node = _xmlDoc.SelectSingleNode("current/wind/direction");
                act_dashboard.weatherData.wind_direction = node?.Attributes["code"]?.InnerText.ToUpper();
                // TryParse leaves 0 when the text cannot be parsed, so a non-numeric speed and a
                // zero speed both end up as an empty string.
                double dblWindSpeed = 0;
                double.TryParse(act_dashboard.weatherData.wind_speed, out dblWindSpeed);
                if (dblWindSpeed > 0)
                {
                    // Multiplying by 3.6 converts metres per second, from the metric units
                    // requested, to kilometres per hour: 5.1 becomes 18.36 and is stored as
                    // "18.36".
                    dblWindSpeed = dblWindSpeed * 3.6;
                    act_dashboard.weatherData.wind_speed = dblWindSpeed.ToString("0.00");
                }
                else
                {
                    act_dashboard.weatherData.wind_speed = "";
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Blocks the thread it runs on until act_dashboard.isBackground becomes true. On each pass
        /// it sets weatherDisplayText to one of seven items and then sleeps ten seconds. The flag
        /// is checked only once per pass, so the loop can run up to ten seconds after the flag
        /// changes. A null field produces empty text instead of the label alone.
        /// </summary>
        public void displayWeatherText() {
            int i =0;
            while (!act_dashboard.isBackground)
            {
                try
                {
                    // While weatherData is null, i does not advance, so the rotation starts at the
                    // temperature once data arrives.
                    if (act_dashboard.weatherData != null)
                    {
                        switch (i)
                        {
                            case 0:
                                if (act_dashboard.weatherData.temp != null)
                                {
                                    act_dashboard.weatherDisplayText = "NOW " + act_dashboard.weatherData.temp + "c";
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 1:
                                if (act_dashboard.weatherData.name != null)
                                {
                                    act_dashboard.weatherDisplayText = act_dashboard.weatherData.name;
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 2:
                                if (act_dashboard.weatherData.description != null)
                                {
                                    act_dashboard.weatherDisplayText = act_dashboard.weatherData.description;
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 3:
                                if (act_dashboard.weatherData.wind_speed != null)
                                {
                                    act_dashboard.weatherDisplayText = "WIND " + act_dashboard.weatherData.wind_speed + " kph";
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 4:
                                if (act_dashboard.weatherData.wind_direction != null)
                                {
                                    act_dashboard.weatherDisplayText = "WIND DIR " + act_dashboard.weatherData.wind_direction;
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 5:
                                if (act_dashboard.weatherData.wind_name != null)
                                {
                                    act_dashboard.weatherDisplayText = act_dashboard.weatherData.wind_name;
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                            case 6:
                                if (act_dashboard.weatherData.humidity != null)
                                {
                                    act_dashboard.weatherDisplayText = "HUMIDITY " + act_dashboard.weatherData.humidity;
                                }
                                else
                                {
                                    act_dashboard.weatherDisplayText = "";
                                }
                                break;
                        }
                        // i steps from 0 to 6 and then wraps: after case 6 it becomes 7 and is
                        // reset to 0, which gives a seven-item cycle of seventy seconds.
                        i = i + 1;
                        if (i > 6)
                        {
                            i = 0;
                        }
                    }
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine(exception.Message);
                }
                // The sleep also runs after a caught exception, so a failing pass still waits ten
                // seconds before the next one.
                System.Threading.Thread.Sleep(10000);
            }
        }
    }


    /// <summary>
    /// Reads the tank level once, during OnCreateView, from whatever act_dashboard.nodesData holds
    /// at that moment. A later change to the data is shown only when the view is created again.
    /// </summary>
    public class cl_frag_tankWidget : Android.App.Fragment {
        private string _dashboard_position;
        private string _dashboard_type;
        private string _node_guid;
        private string _node_name;
        private string _item_type;
        private string _item_channel;
        private string _item_title;
        private string _item_value;

        private string _old_value;

        /// <summary>
        /// Copies of the node's four ADC channel strings, filled by th_getValues. They stay null
        /// when the node or its ADC data is not found.
        /// </summary>
        private string adc_value0;
        private string adc_value1;
        private string adc_value2;
        private string adc_value3;

        public override void OnCreate(Android.OS.Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View view = inflater.Inflate(Resource.Layout.frag_tankWidget, container, false);
            TextView _tv_litresValue = view.FindViewById<TextView>(Resource.Id.tv_fragMygekkoXTank_litresValue);
            TextView _tv_footer = view.FindViewById<TextView>(Resource.Id.tv_tankWidgetFooter);
            ImageView _switch = view.FindViewById<ImageView>(Resource.Id.imgV_tankWidgetSwitch);
            TextView _tv_title = view.FindViewById<TextView>(Resource.Id.tv_fragMygekkoXTank_title);

            _tv_footer.Selected = true;

            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _item_type = Arguments.GetString("ITEM_TYPE");
                _item_channel = Arguments.GetString("ITEM_CHANNEL");
                _item_title = Arguments.GetString("ITEM_TITLE");

                // The values must be fetched before the channel switch below reads them.
                th_getValues(_node_guid);

                // ITEM_CHANNEL is parsed as an integer. A null argument converts to 0, non-numeric
                // text throws, and a number outside 0 to 3 leaves _item_value null.
                switch (System.Convert.ToInt32(_item_channel))
                {
                    case 0:
                        _item_value = adc_value0;
                        break;
                    case 1:
                        _item_value = adc_value1;
                        break;
                    case 2:
                        _item_value = adc_value2;
                        break;
                    case 3:
                        _item_value = adc_value3;
                        break;
                }
                
                // Only the five exact strings match. Any other value, such as null or "30", leaves
                // the footer and image as the layout defines them.
                switch (_item_value)
                {
                    case "0":
                        // OnCreateView already runs on the UI thread, where RunOnUiThread runs the
                        // action immediately, so the footer and image are set before the view is
                        // returned.
                        this.Activity.RunOnUiThread(() =>
                        {
                            _tv_footer.Text = "WATER 0%";
                            _switch.SetImageResource(Resource.Drawable.sabre_switch_0);
                        });
                        break;
                    case "25":
                        this.Activity.RunOnUiThread(() =>
                        {
                            _tv_footer.Text = "WATER 25%";
                            _switch.SetImageResource(Resource.Drawable.sabre_switch_25);
                        });
                        break;
                    case "50":
                        this.Activity.RunOnUiThread(() =>
                        {
                            _tv_footer.Text = "WATER 50%";
                            _switch.SetImageResource(Resource.Drawable.sabre_switch_50);
                        });
                        break;
                    case "75":
                        this.Activity.RunOnUiThread(() =>
                        {
                            _tv_footer.Text = "WATER 75%";
                            _switch.SetImageResource(Resource.Drawable.sabre_switch_75);
                        });
                        break;
                    case "100":
                        this.Activity.RunOnUiThread(() =>
                        {
                            _tv_footer.Text = "WATER 100%";
                            _switch.SetImageResource(Resource.Drawable.sabre_switch_100);
                        });
                        break;
                }
                _old_value = _item_value;
            }
            // The layout's title is replaced only when a non-empty ITEM_TITLE was supplied.
            if ((_item_title != null) && (_item_title.Length > 0)) {
                _tv_title.Text = _item_title;
            }
            return view;
        }

        /// <summary>
        /// Takes the first node whose node_guid equals the argument. If there is no match or no ADC
        /// data, the previous channel values are kept. Any exception is only written to the
        /// console.
        /// </summary>
        private void th_getValues(string node_guid) {
            try {
                if (act_dashboard.nodesData != null) {
                    var nodeDatas = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);
                    if ((nodeDatas != null) && (nodeDatas.node_adc0Data != null)) {
                        adc_value0 = nodeDatas.node_adc0Data.channel0;
                        adc_value1 = nodeDatas.node_adc0Data.channel1;
                        adc_value2 = nodeDatas.node_adc0Data.channel2;
                        adc_value3 = nodeDatas.node_adc0Data.channel3;
                    }
                }
            }
            catch (Exception e) {
                System.Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Keeps refreshing while resumed: OnResume starts updateFragmentData on a thread-pool task,
    /// and OnPause clears _isRunning, which ends the loop after its current sleep.
    /// </summary>
    public class cl_frag_tankWidget_BAR : Android.Support.V4.App.Fragment {

        private string _dashboard_position;
        private string _dashboard_type;
        private string _node_guid;
        private string _node_name;
        private string _item_type;
        private string _item_channel;
        private string _item_footer;
        private string _item_title;
        /// <summary>
        /// Set on the UI thread by OnResume and OnPause, and read by the polling task on every
        /// pass.
        /// </summary>
        private bool _isRunning = false;

        /// <summary>
        /// Tag of the fragment whose visibility decides whether a refresh happens. Without a SENDER
        /// argument the loop only sleeps.
        /// </summary>
        private string _sender_frag;

        string _item_value;

        private string adc_value0;
        private string adc_value1;
        private string adc_value2;
        private string adc_value3;

        /// <summary>
        /// Keeps the last polling task so that OnResume does not start a second loop while one is
        /// still running.
        /// </summary>
        Task _updateFragmentData_task;

        ImageView _image;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override void OnStart() {
            base.OnStart();
        }

        public override void OnPause() {
            _isRunning = false;
            base.OnPause();
        }

        /// <summary>
        /// A new task starts only when none exists or the previous one has finished. Suppose the
        /// fragment is paused and resumed within a single two-second sleep. The old task then sees
        /// _isRunning true again and carries on, so no second loop is started.
        /// </summary>
        public override void OnResume() {
            _isRunning = true;
            bool _start_task = false;
            if (_updateFragmentData_task != null) {
                if (_updateFragmentData_task.IsCompleted) {
                    _start_task = true;
                }
            } else {
                _start_task = true;
            }
            if (_start_task) {
                _updateFragmentData_task = Task.Run(() => updateFragmentData());
            }
            base.OnResume();
        }
        /// <summary>
        /// Stores the arguments that the polling loop later reads. ITEM_CHANNEL and ITEM_FOOTER
        /// must be present for a refresh, because one is parsed and the other is upper-cased there.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View view = inflater.Inflate(Resource.Layout.frag_tankWud_BAR, container, false);
            TextView _tv_title = view.FindViewById<TextView>(Resource.Id.tv_tankWud_BAR_FragTitle);

            _image = view.FindViewById<ImageView>(Resource.Id.tankWid_BAR_FragImage);
            if (Arguments != null) {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _item_type = Arguments.GetString("ITEM_TYPE");
                _item_channel = Arguments.GetString("ITEM_CHANNEL");
                _item_title = Arguments.GetString("ITEM_TITLE");
                _item_footer = Arguments.GetString("ITEM_FOOTER");
                _sender_frag = Arguments.GetString("SENDER");

            }
            if ((_item_title != null) && (_item_title.Length > 0)) {
                _tv_title.Text = _item_title;
            }

            // The click handler casts the host activity to act_dashboard before calling showTanks,
            // so this fragment must be hosted by that activity.
            _image.Click += delegate {
                ((act_dashboard)Activity).showTanks();
            };
            return view;
        }

        /// <summary>
        /// _reload forces one refresh on the first pass even when the sender fragment is hidden.
        /// After that, a refresh happens only while the sender is visible.
        /// </summary>
        private void updateFragmentData() {
            bool _reload = true;
            while (_isRunning) {
                if (_sender_frag != null && _sender_frag.Length > 0) {
                    // The sender fragment is looked up by tag on every pass, through this
                    // fragment's FragmentManager.
                    Android.Support.V4.App.FragmentManager _fragmentManager = this.FragmentManager;
                    Android.Support.V4.App.Fragment _fragment = _fragmentManager.FindFragmentByTag(_sender_frag);
                    if (!_fragment.IsHidden || _reload) {
                        _reload = false;
                        // The view lookup runs on the polling thread. Only the changes to the
                        // views are posted to the UI thread below.
                        TextView _footer_text = View.FindViewById<TextView>(Resource.Id.tvFragTankBAR_Footer);

                        // Re-reading on every refresh means node data added to
                        // act_dashboard.nodesData later is picked up on the next pass.
                        th_getValues(_node_guid);

                        switch (System.Convert.ToInt32(_item_channel))
                        {
                            case 0:
                                _item_value = adc_value0;
                                break;
                            case 1:
                                _item_value = adc_value1;
                                break;
                            case 2:
                                _item_value = adc_value2;
                                break;
                            case 3:
                                _item_value = adc_value3;
                                break;
                        }

                        // Unlike the first fragment, any value that does not match, including
                        // null, falls back to the same image as "0".
                        int _imageID = 0;
                        switch (_item_value) {
                            case "0":
                                _imageID = Resource.Drawable.switch_BAR_090;
                                break;
                            case "25":
                                _imageID = Resource.Drawable.switch_BAR_0100;
                                break;
                            case "50":
                                _imageID = Resource.Drawable.switch_BAR_0200;
                                break;
                            case "75":
                                _imageID = Resource.Drawable.switch_BAR_0300;
                                break;
                            case "100":
                                _imageID = Resource.Drawable.switch_BAR_090180;
                                break;
                            default:
                                _imageID = Resource.Drawable.switch_BAR_090;
                                break;
                        }
                        // The lambda captures _imageID and _footer_text for the UI thread. On
                        // phones the footer size is set to 20 dip again on every refresh.
                        this.Activity.RunOnUiThread(() => {
                            if (!act_dashboard.isTablet) {
                                _footer_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                            }
                            _footer_text.Text = _item_footer.ToUpper();
                            _image.SetImageResource(_imageID);
                        });
                    }
                }
                // The two-second sleep runs whether or not a refresh happened. It also bounds how
                // long the loop keeps running after OnPause.
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Same lookup as in cl_frag_tankWidget, but here it runs on the polling task on every
        /// refresh.
        /// </summary>
        private void th_getValues(string node_guid) {
            try {
                if (act_dashboard.nodesData != null) {
                    var nodeDatas = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);
                    if ((nodeDatas != null) && (nodeDatas.node_adc0Data != null)) {
                        adc_value0 = nodeDatas.node_adc0Data.channel0;
                        adc_value1 = nodeDatas.node_adc0Data.channel1;
                        adc_value2 = nodeDatas.node_adc0Data.channel2;
                        adc_value3 = nodeDatas.node_adc0Data.channel3;
                    }
                }
            }
            catch (Exception e) {
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
