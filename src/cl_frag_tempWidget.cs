/*
 * Shows one node's inside temperature as a dashboard tile, refreshed every two seconds on a
 * background task. OnCreateView reads the title, node guid and sender fragment tag from the
 * fragment's Arguments. OnResume sets the running flag and starts the refresh loop unless an
 * earlier loop is still alive; OnPause clears the flag so the loop stops after its current pass.
 * Each pass that finds the sender fragment visible copies the node's temp_c from
 * act_dashboard.nodesData into a field and posts the value, an icon and a footer to the UI thread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Util;
using System;
using System.Text;
using System.Timers;
using Android.Graphics;
using Android.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Android.Support;
using Android.Support.V4.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Java.Lang;
using Android.Animation;
using static ixraLix.cl_dataStructures;

namespace ixraLix
{
    public class cl_frag_tempWidget : Android.Support.V4.App.Fragment
    {
        string _dashboard_position;
        string _node_guid;
        string _node_name;
        string _item_type;
        string _item_channel;
        string _item_title;
        string _sender_frag;
        string _temp_c;
        /// <summary>
        /// Written on the UI thread by OnResume and OnPause and read by the background loop only at
        /// the top of each pass, so the loop can run one more pass and end up to about two seconds
        /// after a pause.
        /// </summary>
        bool _isRunning = false;

        /// <summary>
        /// Keeps the most recently started loop so OnResume can tell whether it has finished.
        /// </summary>
        Task _updateFragmentData_task;

        public cl_frag_tempWidget()
        {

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
            _isRunning = true;
            bool _proceed = false;

            // A pause followed by a resume within the loop's two-second sleep finds the old task
            // not completed; no new task starts, and the old loop sees the flag true again and
            // carries on, so only one loop runs at a time.
            if (_updateFragmentData_task != null)
            {
                if (_updateFragmentData_task.IsCompleted)
                {
                    _proceed = true;
                }
            }
            else
            {
                _proceed = true;
            }


            if (_proceed)
            {
                _updateFragmentData_task = Task.Run(() => updateFragmentData());

            }

            base.OnResume();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.frag_tempWidget, container, false);

            TextView _title_text = view.FindViewById<TextView>(Resource.Id.textView1);
            _title_text.Text = "";

            // Without Arguments every field stays null: the title is set to null and the loop does
            // nothing but sleep, because _sender_frag is null.
            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _item_type = Arguments.GetString("ITEM_TYPE");
                _item_channel = Arguments.GetString("ITEM_CHANNEL");
                _item_title = Arguments.GetString("ITEM_TITLE");
                _sender_frag = Arguments.GetString("SENDER");
            }


            
            _title_text.Text = _item_title;



            return view;
        }


        void updateFragmentData()
        {
            while (_isRunning)
            {
                if (_sender_frag != null)
                {
                    if (_sender_frag.Length > 0)
                    {
                        Android.Support.V4.App.FragmentManager fragManager = this.FragmentManager;
                        // The sender fragment is looked up by the tag passed in SENDER and is used
                        // only to decide whether this tile should refresh while it is shown.
                        Android.Support.V4.App.Fragment senderFragment = fragManager.FindFragmentByTag(_sender_frag);

                        if (senderFragment.IsHidden != true)
                        {
                            // capture views
                            ImageView _image = this.View.FindViewById<ImageView>(Resource.Id.imageview);
                            TextView _value_text = this.View.FindViewById<TextView>(Resource.Id.text_value);
                            TextView _unit_text = this.View.FindViewById<TextView>(Resource.Id.text_unit);
                            TextView _footer_text = this.View.FindViewById<TextView>(Resource.Id.text_footer);

                            // Get values to process
                            th_getValues(_node_guid);

                            // Filled with the raw temp_c text; null or empty text shows "0.00" and
                            // leaves the icon as it was.
                            string _displayValue = string.Empty;

                            if (_temp_c != null)
                            {
                                if (_temp_c.Length > 0)
                                {
                                    _displayValue = _temp_c;

                                    double dTemp;
                                    // A failed parse leaves dTemp at 0, so text that is not a
                                    // number is still displayed but gets the cold icon. The test
                                    // is strictly greater than 15: "21.5" gives the hot icon,
                                    // while "15" gives the cold one.
                                    double.TryParse(_temp_c, out dTemp);

                                    if (dTemp > 15)
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            _image.SetImageResource(Resource.Drawable.ic_icons8_hot_weather_96);
                                        });
                                    }
                                    else
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            _image.SetImageResource(Resource.Drawable.ic_icons8_cold_weather_96);
                                        });

                                    }
                                }
                                else
                                {
                                    _displayValue = "0.00";
                                }
                            }
                            else
                            {
                                _displayValue = "0.00";
                            }


                            string _displayFooter = string.Empty;
                            // The footer comes from the shared act_dashboard.weatherDisplayText;
                            // null and empty both give an empty footer.
                            if (act_dashboard.weatherDisplayText != null)
                            {
                                if (act_dashboard.weatherDisplayText.Length > 0)
                                {
                                    _displayFooter = act_dashboard.weatherDisplayText;
                                }
                                else
                                {
                                    _displayFooter = string.Empty;
                                }
                            }
                            else
                            {
                                _displayFooter = string.Empty;
                            }


                            Activity.RunOnUiThread(() =>
                            {
                                // On phones the value and footer sizes are forced to 50sp and 20sp
                                // on every pass; tablets keep the sizes from the layout.
                                if (act_dashboard.isTablet != true)
                                {
                                    _value_text.SetTextSize(ComplexUnitType.Sp, 50);
                                    _footer_text.SetTextSize(ComplexUnitType.Sp, 20);
                                }

                                _value_text.Text = _displayValue;
                                _footer_text.Text = _displayFooter;
                                _unit_text.Text = "CELCIUS: INSIDE";
                            });
                        }
                    }
                }
                // Blocks the thread-pool thread between passes; the sleep happens even when the
                // sender is hidden or no sender tag was given.
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Finds the first entry in act_dashboard.nodesData whose node_guid matches and copies its
        /// temp_c into _temp_c. If the list, the node or its temperature data is missing, _temp_c
        /// keeps its previous value, so the tile goes on showing the last reading. Any exception is
        /// written to the console and not rethrown.
        /// </summary>
        void th_getValues(string node_guid)
        {
            try
            {
                if (act_dashboard.nodesData != null)
                {
                    _nodesDataClass _nodeData = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);

                    if (_nodeData != null)
                    {
                        if (_nodeData.node_temperatureData != null)
                        {
                            _temp_c = _nodeData.node_temperatureData.temp_c;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

    }

}
