/*
 * Shows the overall system status as a coloured tile whose icon, colours and footer follow two
 * shared static values on act_dashboard, systemStatus and currentNetworkType. OnResume starts a
 * background loop that, every two seconds while the running flag holds, reads those values, picks
 * the look and posts the view changes to the UI thread; OnPause clears the flag to end it. A long
 * press on the tile toggles systemStatus between STANDBY and OK, and the loop picks that up on its
 * next pass. The loop only repaints while the fragment named by the SENDER argument is not hidden.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;

using Android.Support.V4.App;
using Android.Support.V4.Content;
using static Android.Views.View;

namespace ixraLix
{
    public class cl_frag_statusWidget:Android.Support.V4.App.Fragment, View.IOnLongClickListener
    {

        private string _dashboard_position;
        private string _node_guid;
        private string _node_name;
        private string _item_type;
        private string _item_channel;
        private string _item_title;
        private string _item_footer;
        /// <summary>
        /// Tag of the fragment that hosts this tile; the loop finds it through FragmentManager and
        /// only repaints while it is not hidden. Null or empty means the loop only sleeps.
        /// </summary>
        private string _sender_frag;
        /// <summary>
        /// Set on the UI thread in OnResume and OnPause and read by the background loop as its only
        /// stop signal.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Handle to the polling task, kept so OnResume can tell whether a loop is still alive.
        /// </summary>
        private Task _updateFragmentData_task;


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
            // Clearing the flag does not stop the loop at once: it notices on its next check, up
            // to two seconds later, after the current sleep.
            _isRunning = false;
            base.OnPause();
        }

        public override void OnResume()
        {
            _isRunning = true;

            // A loop still sleeping through a quick pause and resume sees the flag true again and
            // carries on, so a new task is only started once the old one has ended; starting one
            // regardless would leave two loops repainting the same tile.
            if (_updateFragmentData_task == null || _updateFragmentData_task.IsCompleted)
            {
                _updateFragmentData_task = Task.Run(() => updateFragmentData());
            }
            base.OnResume();
        }

        /// <summary>
        /// Any status other than STANDBY, including ERROR, ALARM and NETWORK_ERROR, becomes
        /// STANDBY, and STANDBY becomes OK. The tile shows the change only on the loop's next pass.
        /// Returning true consumes the press so no click follows it.
        /// </summary>
        public bool OnLongClick(View v)
        {
            if(act_dashboard.systemStatus == "STANDBY")
            {
                act_dashboard.systemStatus = "OK";
            }
            else
            {
                act_dashboard.systemStatus = "STANDBY";
            }

            return true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The listener goes on the root view that OnCreateView returned, so the whole tile
            // answers the long press.
            this.View.SetOnLongClickListener(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // set the layout to use for this fragment
            var view = inflater.Inflate(Resource.Layout.cl_layout_status_widget, container, false);

            TextView text_label_title = view.FindViewById<TextView>(Resource.Id.text_statusWidget_title);


            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _item_type = Arguments.GetString("ITEM_TYPE");
                _item_channel = Arguments.GetString("ITEM_CHANNEL");
                _item_title = Arguments.GetString("ITEM_TITLE");
                _item_footer = Arguments.GetString("ITEM_FOOTER");
                _sender_frag = Arguments.GetString("SENDER");
            }





            // The title is only replaced when non-empty; a null or empty title leaves whatever
            // text the layout holds.
            if (_item_title != null)
            {
                if (_item_title.Length > 0)
                {
                    text_label_title.Text = _item_title;
                }
            }



            return view;
        }


        private void updateFragmentData()
        {
            while (_isRunning)
            {
                if (_sender_frag != null && _sender_frag.Length > 0)
                {
                    Android.Support.V4.App.FragmentManager fm = FragmentManager;
                    Android.Support.V4.App.Fragment fragment = fm.FindFragmentByTag(_sender_frag);

                    // A hidden host fragment skips all work for this pass, so the tile is not
                    // repainted until it shows again.
                    if (fragment.IsHidden == false)
                    {
                        string net_string = string.Empty;
                        string _footer_text_display = string.Empty;

                        Android.Graphics.Color _headerColor = new Android.Graphics.Color(0, 0, 0);
                        Android.Graphics.Color _bodyColor = new Android.Graphics.Color(0, 0, 0);
                        Android.Graphics.Color _footerColor = new Android.Graphics.Color(0, 0, 0);
                        int _imageResource = 0;

                        // Views are looked up again on each pass from the background thread; only
                        // the changes to them are posted to the UI thread below.
                        LinearLayout _headerView = View.FindViewById<LinearLayout>(Resource.Id.layout_statusWidget_header);
                        RelativeLayout _bodyView = View.FindViewById<RelativeLayout>(Resource.Id.layout_statusWidget_body);
                        LinearLayout _footerView = View.FindViewById<LinearLayout>(Resource.Id.layout_statusWidget_footer);
                        ImageView _image = View.FindViewById<ImageView>(Resource.Id.image_statusWidget_item);
                        TextView _footer_text = View.FindViewById<TextView>(Resource.Id.text_statusWidget_footer);

                        // Maps the shared network type to footer text: WIFI_SABRE gives WIFI, NONE
                        // gives NONE and any other value, null included, gives MOBILE.
                        switch (act_dashboard.currentNetworkType)
                        {
                            case "WIFI_SABRE":
                                net_string = "WIFI";
                                break;

                            case "NONE":
                                net_string = "NONE";
                                break;

                            default:
                                net_string = "MOBILE";
                                break;
                        }

                        // Each known status picks an icon, a footer label and three colours;
                        // ERROR, ALARM and NETWORK_ERROR share the error icon and colours and
                        // differ only in label. For example ALARM on network NONE gives the footer
                        // ALARM : NONE.
                        switch (act_dashboard.systemStatus)
                        {
                            case "OK":

                                _imageResource = Resource.Drawable.cl_status_ok;
                                _footer_text_display = "OK : " + net_string;

                                // The header takes a darker shade, while body and footer share one
                                // colour within each status.
                                _headerColor = new Android.Graphics.Color(74, 137, 67); //74, 137, 67
                                _bodyColor = new Android.Graphics.Color(103, 169, 98); //103, 169, 98
                                _footerColor = new Android.Graphics.Color(103, 169, 98); //103, 169, 98
                                break;

                            case "STANDBY":

                                _imageResource = Resource.Drawable.cl_status_off;
                                _footer_text_display = "STAND-BY : " + net_string;

                                _headerColor = new Android.Graphics.Color(211, 84, 0); //211, 84, 0
                                _bodyColor = new Android.Graphics.Color(230, 126, 34); //230, 126, 34
                                _footerColor = new Android.Graphics.Color(230, 126, 34); //230, 126, 34
                                break;

                            case "ERROR":

                                _imageResource = Resource.Drawable.cl_status_error;
                                _footer_text_display = "SYSTEM ERROR : " + net_string;

                                _headerColor = new Android.Graphics.Color(192, 54, 43); //192, 54, 43
                                _bodyColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                _footerColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                break;

                            case "ALARM":

                                _imageResource = Resource.Drawable.cl_status_error;
                                _footer_text_display = "ALARM : " + net_string;

                                _headerColor = new Android.Graphics.Color(192, 54, 43); //192, 54, 43
                                _bodyColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                _footerColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                break;

                            case "NETWORK_ERROR":

                                _imageResource = Resource.Drawable.cl_status_error;
                                _footer_text_display = "OFF-LINE : " + net_string;

                                _headerColor = new Android.Graphics.Color(192, 54, 43); //192, 54, 43
                                _bodyColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                _footerColor = new Android.Graphics.Color(231, 76, 60); //231, 76, 60
                                break;


                            // An unknown or null status is drawn like OK, but its footer drops the
                            // network part and reads just OK.
                            default:

                                _imageResource = Resource.Drawable.cl_status_ok;
                                _footer_text_display = "OK";

                                _headerColor = new Android.Graphics.Color(74, 137, 67); //74, 137, 67
                                _bodyColor = new Android.Graphics.Color(103, 169, 98); //103, 169, 98
                                _footerColor = new Android.Graphics.Color(103, 169, 98); //103, 169, 98
                                break;

                        }


                        Activity.RunOnUiThread(() => {

                            // On phones the footer text is set to 20 sp on every pass; tablets
                            // keep the size from the layout.
                            if (act_dashboard.isTablet == false)
                            {
                                _footer_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
                            }

                            _headerView.SetBackgroundColor(_headerColor);
                            _bodyView.SetBackgroundColor(_bodyColor);
                            _footerView.SetBackgroundColor(_footerColor);
                            _footer_text.Text = _footer_text_display.ToUpper();
                            _image.SetImageResource(_imageResource);
                        });
                    }
                }

                // The sleep sets both the refresh period and the longest delay before a cleared
                // running flag ends the loop.
                System.Threading.Thread.Sleep(2000);
            }
        }

    }
}
