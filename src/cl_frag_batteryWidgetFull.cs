/*
 * Shows the battery state for one node and refreshes it every 2 seconds on a background loop. Each
 * pass copies that node's readings from act_dashboard.nodesData into string fields through
 * th_getValues. It then turns them into display text: voltage, charging source, battery type,
 * capacity, a state-of-charge percentage with a five-step battery icon, and the remaining time in
 * hours or minutes. All view changes are posted to the UI thread. The loop runs between OnResume
 * and OnPause, and after its first pass it refreshes only while the sender fragment is not hidden.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ixraLix
{
    public class cl_frag_batteryWidgetFull : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set from Arguments in OnCreateView; NODE_GUID picks which node's readings are shown.
        /// </summary>
        string _dashboard_position;
        string _node_guid;
        string _widget_type;
        string _widget_title;

        /// <summary>
        /// Raw readings kept as strings. Each pass overwrites them from the matching node, and they
        /// keep their last values when the node is missing.
        /// </summary>
        string bat_current;
        string bat_voltage;
        string bat_power;

        string aux_current;

        string sol_current;
        string sol_voltage;
        string sol_power;

        string bat_soc;
        string bat_discharge;
        string bat_charge;
        string bat_capacity;

        string ac_current;

        string bat_type;

        /// <summary>
        /// Tag of the hosting fragment, whose IsHidden state controls whether later passes refresh.
        /// </summary>
        string _sender_frag;
        bool _isRunning;

        /// <summary>
        /// Lets OnResume avoid starting a second loop while the previous one is still sleeping.
        /// </summary>
        Task _updateFragmentData_task;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnPause()
        {
            _isRunning = false;
            base.OnPause();
        }

        public override void OnResume()
        {
            // A pause and resume within one 2-second sleep finds the old task unfinished, so that
            // loop just continues.
            _isRunning = true;
            bool runTask = false;
            if (_updateFragmentData_task != null)
            {
                // task is not null, so check status to see if it is running.
                if (_updateFragmentData_task.IsCompleted)
                    runTask = true;
            }
            else
                runTask = true; // task is null, so run it.

            if (runTask == true)
                _updateFragmentData_task = Task.Run(() => { updateFragmentData(); });

            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.frag_batteryWidgetFull, container, false);
            TextView frag_title = view.FindViewById<TextView>(Resource.Id.bat_title);

            // Only the keys the battery page passes are read here; DASHBOARD_POSITION is null
            // unless a caller sets it.
            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _widget_type = Arguments.GetString("WIDGET_TYPE");
                _widget_title = Arguments.GetString("WIDGET_TITLE");
                _sender_frag = Arguments.GetString("SENDER");
            }

            frag_title.Text = _widget_title;
            return view;
        }

        /// <summary>
        /// Runs on a background thread: it reads the views and formats the strings here, and
        /// changes the views only inside the posted block.
        /// </summary>
        private void updateFragmentData()
        {
            // Makes the first pass draw even when the sender fragment is hidden, so the widget
            // never stays blank.
            bool _firstrunWithVisibility = true;
            while (_isRunning == true)
            {
                //If the fragment that calls the method IS visible
                if (_sender_frag != null && _sender_frag.Length > 0)
                {
                    Android.Support.V4.App.FragmentManager fm = this.FragmentManager;
                    Android.Support.V4.App.Fragment fragBatPower = fm.FindFragmentByTag(_sender_frag);

                    if (fragBatPower.IsHidden == false || _firstrunWithVisibility == true)
                    {
                        _firstrunWithVisibility = false;

                        // Looked up on each pass from the root inflated in OnCreateView.
                        ImageView _image = View.FindViewById<ImageView>(Resource.Id.bat_image);
                        TextView _image_text = View.FindViewById<TextView>(Resource.Id.bat_image_text);
                        TextView _value_text = View.FindViewById<TextView>(Resource.Id.bat_value_text);
                        TextView _footer_text = View.FindViewById<TextView>(Resource.Id.bat_footer_text);
                        TextView _row1_text = View.FindViewById<TextView>(Resource.Id.bat_row1_text);
                        TextView _row2_text = View.FindViewById<TextView>(Resource.Id.bat_row2_text);
                        TextView _row3_text = View.FindViewById<TextView>(Resource.Id.bat_row3_text);
                        TextView _row4_text = View.FindViewById<TextView>(Resource.Id.bat_row4_text);

                        // Refreshes the fields before any formatting; without this the text would
                        // show the previous pass's values.
                        th_getValues(_node_guid);


                        string _display_batteryVolts = string.Empty;

                        if (bat_voltage != null)
                            _display_batteryVolts = bat_voltage + " VOLTS";
                        else
                            _display_batteryVolts = string.Empty;


                        string _displaySOC = string.Empty;

                        // State of charge needs both capacity and type. With capacity "100" and
                        // type "AGM" but no soc, the text is "100AH AGM". With soc "93.4" it is
                        // "93%" and the full icon.
                        if (bat_capacity != null)
                        {
                            double _bat_capacity = 0;
                            // A value that does not parse leaves 0, so the text shows "0AH".
                            double.TryParse(bat_capacity, out _bat_capacity);

                            if (bat_type != null)
                            {
                                if (bat_soc != null)
                                {
                                    double _bat_soc = 0;
                                    double.TryParse(bat_soc, out _bat_soc);
                                    // The text rounds while the icon uses the raw value: 87.4
                                    // shows "87%" but gets battery_75, because it is below 87.5.
                                    _displaySOC = _bat_soc.ToString("0") + "%";

                                    // The bands are 12.5 wide and centered on 100, 75, 50, 25 and
                                    // 0, so exactly one icon matches. When soc is missing the icon
                                    // keeps its previous image.
                                    if (_bat_soc >= 87.5)
                                        this.Activity.RunOnUiThread(() => { _image.SetImageResource(Resource.Drawable.battery_full); });

                                    if (_bat_soc >= 62.5 && _bat_soc < 87.5)
                                        this.Activity.RunOnUiThread(() => { _image.SetImageResource(Resource.Drawable.battery_75); });

                                    if (_bat_soc >= 37.5 && _bat_soc < 62.5)
                                        this.Activity.RunOnUiThread(() => { _image.SetImageResource(Resource.Drawable.battery_50); });

                                    if (_bat_soc >= 12.5 && _bat_soc < 37.5)
                                        this.Activity.RunOnUiThread(() => { _image.SetImageResource(Resource.Drawable.battery_25); });

                                    if (_bat_soc < 12.5)
                                        this.Activity.RunOnUiThread(() => { _image.SetImageResource(Resource.Drawable.battery_empty); });
                                }
                                else
                                    _displaySOC = _bat_capacity.ToString("0") + "AH " + bat_type;
                            }
                            else
                                _displaySOC = _bat_capacity.ToString("0") + "AH";
                        }
                        else
                            _displaySOC = string.Empty;


                        string _displayBatteryState = string.Empty;

                        // The checks run in order AC, solar, aux, and the first positive current
                        // wins. For example, ac "0" and solar "2.1" give "SOLAR CHARGING". The
                        // state is empty only when ac_current is null.
                        if (ac_current != null)
                        {
                            double _ac_current = 0;
                            double.TryParse(ac_current, out _ac_current);

                            if (_ac_current > 0)
                                _displayBatteryState = "AC CHARGING";
                            else
                            {
                                double _sol_current = 0;
                                // double.TryParse returns false for null, so a missing solar
                                // reading counts as 0 and falls through to aux.
                                double.TryParse(sol_current, out _sol_current);

                                if (_sol_current > 0)
                                    _displayBatteryState = "SOLAR CHARGING";
                                else
                                {
                                    double _aux_current = 0;
                                    double.TryParse(aux_current, out _aux_current);

                                    if (_aux_current > 0)
                                        _displayBatteryState = "AUX CHARGING";
                                    else
                                        _displayBatteryState = "DISCHARGING";
                                }
                            }
                        }
                        else
                            _displayBatteryState = string.Empty;


                        string _display_BatteryTime = string.Empty;
                        string _display_BatteryTimeFooter = string.Empty;

                        // The time text depends on bat_voltage being present and non-empty, not on
                        // bat_discharge. An empty discharge value parses to 0 and shows "0 MIN".
                        if (bat_voltage != null)
                        {
                            if (bat_voltage.Length > 0)
                            {
                                double _bat_discharge = 0;
                                double.TryParse(bat_discharge, out _bat_discharge);

                                // The value is treated as minutes and capped at 1200, so the
                                // display never goes above "20.00" hours.
                                if (_bat_discharge > 1200)
                                    _bat_discharge = 1200; // cap the remaining time

                                // 90 gives "1.50" HOURS, 45 gives "45" MIN, and exactly 60 stays
                                // "60" MIN because the test is strictly greater.
                                if (_bat_discharge > 60)
                                {
                                    _display_BatteryTime = (_bat_discharge / 60).ToString("0.00");
                                    _display_BatteryTimeFooter = "HOURS\nREMAINING";
                                }
                                else
                                {
                                    _display_BatteryTime = _bat_discharge.ToString("0");
                                    _display_BatteryTimeFooter = "MIN\nREMAINING";
                                }
                            }
                            else
                            {
                                _display_BatteryTime = string.Empty;
                                _display_BatteryTimeFooter = string.Empty;
                            }
                        }
                        else
                        {
                            _display_BatteryTime = string.Empty;
                            _display_BatteryTimeFooter = string.Empty;
                        }


                        string _display_batteryType = string.Empty;

                        if (bat_type != null)
                        {
                            if (bat_type.Length > 0)
                                _display_batteryType = bat_type + " BATTERY";
                            else
                                _display_batteryType = string.Empty;
                        }
                        else
                            _display_batteryType = string.Empty;


                        string _display_batterySize = string.Empty;

                        if (bat_capacity != null)
                        {
                            if (bat_capacity.Length > 0)
                            {
                                float _bat_size = 0;
                                // Parsed as float and rounded, so "105.6" shows "106 AH CAPACITY".
                                float.TryParse(bat_capacity, out _bat_size);
                                _display_batterySize = _bat_size.ToString("0") + " AH CAPACITY";
                            }
                            else
                                _display_batterySize = string.Empty;
                        }
                        else
                            _display_batterySize = string.Empty;



                        // The phone text sizes are set on every pass; tablets keep the sizes from
                        // the layout.
                        this.Activity.RunOnUiThread(() => {

                            if (act_dashboard.isTablet == false)
                            {
                                _row1_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                _row2_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                _row3_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                _row4_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                _value_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 50);
                                _footer_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                            }

                            _row1_text.Text = _display_batteryVolts;
                            _row2_text.Text = _displayBatteryState;
                            _row3_text.Text = _display_batteryType;
                            _row4_text.Text = _display_batterySize;
                            _image_text.Text = _displaySOC;
                            _value_text.Text = _display_BatteryTime;
                            _footer_text.Text = _display_BatteryTimeFooter;
                        });
                    }
                }
                // Sets the refresh period, and also how long after OnPause the loop can take to
                // exit.
                Thread.Sleep(2000);
            } // loop while (_isRunning == true)
        }

        /// <summary>
        /// Matches the node by guid in the shared list. If the list is null or no node matches, the
        /// fields stay as they were, and any exception is printed with the fields unchanged.
        /// </summary>
        private void th_getValues(string node_guid)
        {
            try
            {
                if (act_dashboard.nodesData != null)
                {
                    //Find node
                    cl_dataStructures._nodesDataClass foundNode = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);

                    if (foundNode != null)
                    {
                        bat_current = foundNode.node_powerData.bat_current;
                        bat_voltage = foundNode.node_powerData.bat_voltage;
                        bat_power = foundNode.node_powerData.bat_power;
                        aux_current = foundNode.node_powerData.aux_current;
                        sol_current = foundNode.node_powerData.sol_current;
                        sol_voltage = foundNode.node_powerData.sol_voltage;
                        sol_power = foundNode.node_powerData.sol_power;
                        bat_soc = foundNode.node_powerData.bat_soc;
                        bat_discharge = foundNode.node_powerData.bat_discharge;
                        bat_charge = foundNode.node_powerData.bat_charge;
                        bat_capacity = foundNode.node_powerData.bat_capacity;
                        ac_current = foundNode.node_powerData.ac_current;
                        bat_type = foundNode.node_powerData.bat_type;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
