/*
 * Shows the node's battery, solar, auxiliary and AC currents in a two-by-two grid and refreshes
 * them every 2 seconds on a background loop. Each pass copies the node's readings from
 * act_dashboard.nodesData into string fields through th_getValues. It formats the readings to two
 * decimals, using "0.00" when a value is null, empty or unparsable, and posts the view updates to
 * the UI thread. The loop runs between OnResume and OnPause, and after its first pass it refreshes
 * only while the sender fragment is not hidden.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;


namespace ixraLix
{
    public class cl_frag_powerWidgetFull : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set from Arguments in OnCreateView; NODE_GUID selects the node and SENDER names the
        /// fragment whose visibility controls refresh.
        /// </summary>
        string _dashboard_position;
        string _node_guid;
        string _widget_type;
        string _widget_title;

        /// <summary>
        /// Raw readings kept as strings. Each pass overwrites them from the matching node, and they
        /// keep their last values when the node or its power data is missing.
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
            // loop just continues instead of a second one starting.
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
            View view = inflater.Inflate(Resource.Layout.frag_powerWidgetFull, container, false);
            TextView frag_title = view.FindViewById<TextView>(Resource.Id.pwr_title);

            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                // Bundle.GetString returns null for a missing key, so callers that use ITEM_TYPE
                // and ITEM_TITLE are still read.
                _widget_type = Arguments.GetString("WIDGET_TYPE") ?? Arguments.GetString("ITEM_TYPE");
                _widget_title = Arguments.GetString("WIDGET_TITLE") ?? Arguments.GetString("ITEM_TITLE");
                _sender_frag = Arguments.GetString("SENDER");
            }

            frag_title.Text = _widget_title;
            return view;
        }

        /// <summary>
        /// Background loop that formats on its own thread and changes views only through
        /// RunOnUiThread.
        /// </summary>
        private void updateFragmentData()
        {
            // Makes the first pass draw the grid even if the sender fragment starts out hidden.
            bool _firstrunWithVisibility = true;
            while (_isRunning == true)
            {
                //If the fragment that calls the method IS visible
                if (_sender_frag != null && _sender_frag.Length > 0)
                {
                    Android.Support.V4.App.FragmentManager fm = this.FragmentManager;
                    Android.Support.V4.App.Fragment fragBatPower = fm.FindFragmentByTag(_sender_frag);

                    // After the first pass, a hidden sender fragment skips formatting and view
                    // updates but keeps the loop sleeping and polling.
                    if (fragBatPower.IsHidden == false || _firstrunWithVisibility == true)
                    {
                        _firstrunWithVisibility = false;
                        

                        // Looked up on each pass from the root inflated in OnCreateView.
                        TextView row1_title1 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col1_title);
                        TextView row1_title2 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col2_title);

                        TextView row1_value1 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col1_value);
                        TextView row1_value2 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col2_value);

                        TextView row1_footer1 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col1_footer);
                        TextView row1_footer2 = View.FindViewById<TextView>(Resource.Id.pwr_row1_col2_footer);

                        TextView row2_title1 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col1_title);
                        TextView row2_title2 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col2_title);

                        TextView row2_value1 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col1_value);
                        TextView row2_value2 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col2_value);

                        TextView row2_footer1 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col1_footer);
                        TextView row2_footer2 = View.FindViewById<TextView>(Resource.Id.pwr_row2_col2_footer);


                        // Refreshes the fields first, so the strings below reflect the latest node
                        // data.
                        th_getValues(_node_guid);


                        // The six blocks below follow one rule. Null or empty gives "0.00", text
                        // that does not parse gives 0 and so "0.00", and anything else rounds to
                        // two places, e.g. "-3.456" gives "-3.46".
                        string display_batteryAmps = string.Empty;

                        if (bat_current != null)
                        {
                            if (bat_current.Length > 0)
                            {
                                double _bat_current = 0;
                                double.TryParse(bat_current, out _bat_current);
                                display_batteryAmps = _bat_current.ToString("0.00");
                            }
                            else
                                display_batteryAmps = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_batteryAmps = "0.00"; // if null the display zero instead


                        string display_batteryAmps_power = string.Empty;

                        if (bat_power != null)
                        {
                            if (bat_power.Length > 0)
                            {
                                double _bat_power = 0;
                                double.TryParse(bat_power, out _bat_power);
                                display_batteryAmps_power = _bat_power.ToString("0.00");
                            }
                            else
                                display_batteryAmps_power = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_batteryAmps_power = "0.00"; // if null the display zero instead



                        string display_solarAmps = string.Empty;

                        if (sol_current != null)
                        {
                            if (sol_current.Length > 0)
                            {
                                double _sol_current = 0;
                                double.TryParse(sol_current, out _sol_current);
                                display_solarAmps = _sol_current.ToString("0.00");
                            }
                            else
                                display_solarAmps = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_solarAmps = "0.00"; // if null the display zero instead


                        string display_solarAmps_power = string.Empty;

                        if (sol_power != null)
                        {
                            if (sol_power.Length > 0)
                            {
                                double _sol_power = 0;
                                double.TryParse(sol_power, out _sol_power);
                                display_solarAmps_power = _sol_power.ToString("0.00");
                            }
                            else
                                display_solarAmps_power = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_solarAmps_power = "0.00"; // if null the display zero instead


                        string display_auxAmps = string.Empty;

                        if (aux_current != null)
                        {
                            if (aux_current.Length > 0)
                            {
                                double _aux_current = 0;
                                double.TryParse(aux_current, out _aux_current);
                                display_auxAmps = _aux_current.ToString("0.00");
                            }
                            else
                                display_auxAmps = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_auxAmps = "0.00"; // if null the display zero instead


                        // AC current fills the lower-right cell of the grid.
                        string display_acAmps = string.Empty;

                        if (ac_current != null)
                        {
                            if (ac_current.Length > 0)
                            {
                                double _ac_current = 0;
                                double.TryParse(ac_current, out _ac_current);
                                display_acAmps = _ac_current.ToString("0.00");
                            }
                            else
                                display_acAmps = "0.00"; // if empty the display zero instead
                        }
                        else
                            display_acAmps = "0.00"; // if null the display zero instead



                        // The titles and "AMPS" footers are written on every pass along with the
                        // values, so the layout's own text does not matter.
                        this.Activity.RunOnUiThread(() => {


                            // On phones the sizes are shrunk on every pass; tablets keep the sizes
                            // from the layout.
                            if (act_dashboard.isTablet == false)
                            {
                                row1_title1.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                row1_title2.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);

                                row1_value1.SetTextSize(Android.Util.ComplexUnitType.Dip, 25);
                                row1_value2.SetTextSize(Android.Util.ComplexUnitType.Dip, 25);

                                row1_footer1.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);
                                row1_footer2.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);

                                row2_title1.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                                row2_title2.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);

                                row2_value1.SetTextSize(Android.Util.ComplexUnitType.Dip, 25);
                                row2_value2.SetTextSize(Android.Util.ComplexUnitType.Dip, 25);

                                row2_footer1.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);
                                row2_footer2.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);
                            }
                            

                            // Row 1 holds battery and solar current, and row 2 holds auxiliary and
                            // AC current.
                            row1_title1.Text = "BATTERY";
                            row1_value1.Text = display_batteryAmps;
                            row1_footer1.Text = "AMPS";

                            row1_title2.Text = "SOLAR";
                            row1_value2.Text = display_solarAmps;
                            row1_footer2.Text = "AMPS";


                            row2_title1.Text = "AUX";
                            row2_value1.Text = display_auxAmps;
                            row2_footer1.Text = "AMPS";
                            row2_title2.Text = "AC";
                            row2_value2.Text = display_acAmps;
                            row2_footer2.Text = "AMPS";
                        });
                    }
                }
                // Sets the refresh period, and also how long after OnPause the loop can take to
                // exit.
                Thread.Sleep(2000);
            } // loop while (_isRunning == true)
        }

        /// <summary>
        /// Matches the node by guid and copies its readings only when the node and its
        /// node_powerData exist. Otherwise the fields keep the previous values, and an exception is
        /// printed with the fields unchanged.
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
                        if (foundNode.node_powerData != null)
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
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
