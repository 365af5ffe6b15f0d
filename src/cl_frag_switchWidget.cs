/*
 * Shows one relay-driven device as a tile whose icon pair depends on the item type and whose
 * footer reads ON or OFF. A background loop, started in OnResume and stopped through the running
 * flag in OnPause, reads the stored switch state for this node and channel through cl_genFunctions
 * every two seconds and repaints the tile. Taps on ordinary types toggle the relay through
 * process_click, while SLIDE_IN, SLIDE_OUT, TV_DOWN and TV_UP drive it on press and release
 * through process_touch, with shared flags on act_dashboard letting only one such tile be held at
 * a time. Both paths update the tile and stored state first, send the command over TCP on a new
 * thread and restore the prior state when the reply is ERROR.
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

using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace ixraLix
{
    public class cl_frag_switchWidget:Android.Support.V4.App.Fragment
    {

        private string _dashboard_position;
        private string _node_guid;
        private string _node_name;
        private string _item_type;
        private string _item_channel;
        private string _item_title;
        /// <summary>
        /// Compared with SWITCHES on phones to decide whether the icon is drawn at double size.
        /// </summary>
        private string _sender_type;
        /// <summary>
        /// Tag of the hosting fragment; the loop repaints only while it is not hidden, apart from
        /// its first pass.
        /// </summary>
        private string _sender_frag;
        /// <summary>
        /// Last known relay state, written by the loop and by both command paths; process_click
        /// toggles from it and the command paths keep a copy for rollback.
        /// </summary>
        private bool _switchState;
        private bool _isRunning;
        private Task _updateFragmentData_task;
        /// <summary>
        /// Kept as fields because the loop and the command threads update these views long after
        /// OnCreateView.
        /// </summary>
        private TextView _footer_text;
        private ImageView _image;

        /// <summary>
        /// Drawables for the two states, chosen by item type in the loop; they are zero until the
        /// loop's first pass has run.
        /// </summary>
        private int _switch_on_resource;
        private int _switch_off_resource;


        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnPause()
        {
            // The loop notices the cleared flag only after its current two-second sleep.
            _isRunning = false;
            base.OnPause();
        }

        public override void OnResume()
        {
            _isRunning = true;
            // A loop that survived a quick pause and resume keeps running, so a new one is only
            // started once the old task has ended.
            if (_updateFragmentData_task == null || _updateFragmentData_task.IsCompleted)
            {
                _updateFragmentData_task = Task.Run(() => updateFragmentData());
            }
            base.OnResume();

        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // set the layout to use for this fragment
            var view = inflater.Inflate(Resource.Layout.cl_layout_dashboard_icon_widget, container, false);
            view.Clickable = true;

            TextView text_label_title = view.FindViewById<TextView>(Resource.Id.text_dashboardIconWidget_title);
            _footer_text = view.FindViewById<TextView>(Resource.Id.text_dashboardIconWidget_footer);
            _image = view.FindViewById<ImageView>(Resource.Id.image_dashboardIconWidget_item);

            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _item_type = Arguments.GetString("ITEM_TYPE");
                _item_channel = Arguments.GetString("ITEM_CHANNEL");
                _item_title = Arguments.GetString("ITEM_TITLE");
                _sender_type = Arguments.GetString("SENDER_TYPE");
                _sender_frag = Arguments.GetString("SENDER");
            }
            

            

            // Unlike the status tile, a null or empty title clears the title text rather than
            // leaving the layout's text.
            if (_item_title != null)
            {
                if (_item_title.Length > 0)
                {
                    text_label_title.Text = _item_title;
                }
                else
                {
                    text_label_title.Text = string.Empty;
                }

            }
            else
            {
                text_label_title.Text = string.Empty;
            }


            // Momentary types work by holding: pressing sends DOWN and releasing sends UP, instead
            // of a tap toggling the state.
            _image.Touch += delegate (object sender, View.TouchEventArgs touchEvent) {

                //SLIDE_IN  //SLIDE_OUT   //TV_DOWN  //TV_UP

                if (_item_type != "SLIDE_IN" && _item_type != "SLIDE_OUT" && _item_type != "TV_DOWN" && _item_type != "TV_UP")
                {
                    // Other types leave the touch unhandled so the view goes on to detect the tap
                    // and raise Click.
                    touchEvent.Handled = false;
                    return;
                }


                // While another momentary tile is held, every touch here is swallowed, its release
                // included, so only one momentary relay is driven at a time. For example with
                // SLIDE_IN held, touches on TV_UP do nothing until SLIDE_IN is released.
                if (act_dashboard.momentarySwitch_inProgress && act_dashboard.momentarySwitch_sender != _item_type)
                {
                    touchEvent.Handled = true;
                    return;
                }

                // Off the WIFI_SABRE network momentary control is refused outright: any touch
                // event shows this dialog and nothing is sent, with no remote path such as taps
                // have.
                if (act_dashboard.currentNetworkType != "WIFI_SABRE")
                {
                    Activity.RunOnUiThread(() => {

                        AlertDialog.Builder alert = new AlertDialog.Builder(Activity);

                        alert.SetTitle("Remote Action Not Allowed");
                        alert.SetMessage("Controlling this device remotely is not available.");

                        alert.SetPositiveButton("Ok", (senderAlert, args) => {

                        });

                        Dialog dialog = alert.Create();
                        dialog.Show();
                    });
                    touchEvent.Handled = true;
                    return;
                }

                // Masking drops the pointer-index bits so only the action is compared; Move and
                // other actions fall through and are just marked handled.
                switch (touchEvent.Event.Action & MotionEventActions.Mask)
                {
                    case MotionEventActions.Down:

                        // A Down that arrives while the shared flag is already set can only come
                        // from this tile, since other tiles' touches were swallowed above, and it
                        // sends nothing.
                        if (!act_dashboard.momentarySwitch_inProgress)
                        {
                            act_dashboard.momentarySwitch_inProgress = true;
                            act_dashboard.momentarySwitch_sender = _item_type;

                            process_touch(_item_type, "DOWN");
                        }
                        
                        break;

                    // Cancel counts as a release so a gesture taken from the view still sends UP,
                    // which sets the relay off, and frees the shared flag.
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        act_dashboard.momentarySwitch_inProgress = false;
                        process_touch(_item_type, "UP");
                        break;
                }

                touchEvent.Handled = true;
            };


            _image.Click += delegate {

                //SLIDE_IN  //SLIDE_OUT   //TV_DOWN  //TV_UP

                if (_item_type == "SLIDE_IN" || _item_type == "SLIDE_OUT")
                {
                    return;
                }

                if (_item_type == "TV_DOWN" || _item_type == "TV_UP")
                {
                    return;
                }

                // Off WIFI_SABRE a tap needs a non-empty remote access registration guid: then a
                // confirmation dialog runs process_click on Ok, while a null or empty guid only
                // gives a toast. On WIFI_SABRE the toggle runs at once.
                if (act_dashboard.currentNetworkType != "WIFI_SABRE")
                {
                    if (act_dashboard.remoteAccessRegistrationGUID != null)
                    {
                        if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                        {
                            Activity.RunOnUiThread(() => {

                                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);

                                alert.SetTitle("Remote Action");
                                alert.SetMessage(
                                    "You are about to activate this switch remotely using the moble network.\n" +
                                    "Please note that it may take a few minutes for this to occur.\n"+
                                    "Are you sure you want to do this?");

                                alert.SetPositiveButton("Ok", (senderAlert, args) => {

                                    process_click();
                                   
                                });

                                alert.SetNegativeButton("Cancel", (senderAlert, args) => {

                                    Toast.MakeText(Activity, "Remote Action Cancelled!", ToastLength.Short).Show();

                                });


                                Dialog dialog = alert.Create();
                                dialog.Show();
                            });
                        }
                        else
                        {
                            Activity.RunOnUiThread(() => {
                                Toast.MakeText(Activity, "Remote Access Registration Not Setup", ToastLength.Long).Show();
                            });
                        }

                    }
                    else
                    {
                        Activity.RunOnUiThread(() => {
                            Toast.MakeText(Activity, "Remote Access Registration Not Setup", ToastLength.Long).Show();
                        });
                    }
                }
                else
                {
                    process_click();
                }


     
            };

            return view;
        }

        /// <summary>
        /// Same two-second loop as the status tile, but it reads the stored state for this node and
        /// channel and repaints the switch icon and footer.
        /// </summary>
        private void updateFragmentData()
        {
            cl_genFunctions _general = new cl_genFunctions();
            // firstRun is local, so each new loop task does one pass even when the host fragment
            // is hidden, filling in the drawables and state that taps depend on.
            bool firstRun = true;

            while (_isRunning)
            {
                if (_sender_frag != null && _sender_frag.Length > 0)
                {
                    Android.Support.V4.App.FragmentManager fm = FragmentManager;
                    Android.Support.V4.App.Fragment fragment = fm.FindFragmentByTag(_sender_frag);

                    if (fragment.IsHidden == false || firstRun == true)
                    {
                        firstRun = false;

                        //______________________________________________
                        switch (_item_type)
                        {
                            case "LIGHT":
                                _switch_on_resource = Resource.Drawable.light_on;
                                _switch_off_resource = Resource.Drawable.light_off;
                                break;

                            case "SLIDE_IN":
                                _switch_on_resource = Resource.Drawable.slide_in_on;
                                _switch_off_resource = Resource.Drawable.slide_in_off;
                                break;


                            case "SLIDE_OUT":
                                _switch_on_resource = Resource.Drawable.slide_out_on;
                                _switch_off_resource = Resource.Drawable.slide_out_off;
                                break;

                            case "TV_DOWN":
                                _switch_on_resource = Resource.Drawable.tv_down_on;
                                _switch_off_resource = Resource.Drawable.tv_down_off;
                                break;

                            case "TV_UP":
                                _switch_on_resource = Resource.Drawable.tv_up_on;
                                _switch_off_resource = Resource.Drawable.tv_up_off;
                                break;

                            case "PUMP":
                                _switch_on_resource = Resource.Drawable.pump_on;
                                _switch_off_resource = Resource.Drawable.pump_off;
                                break;

                            case "WATER_HEATER":
                                _switch_on_resource = Resource.Drawable.wh_on;
                                _switch_off_resource = Resource.Drawable.wh_off;
                                break;

                            case "HEATER":
                                _switch_on_resource = Resource.Drawable.heater_on;
                                _switch_off_resource = Resource.Drawable.heater_off;
                                break;

                            case "AIR_CON":
                                _switch_on_resource = Resource.Drawable.aircon_on;
                                _switch_off_resource = Resource.Drawable.aircon_off;
                                break;

                            case "SWITCH":
                                _switch_on_resource = Resource.Drawable.switch_on;
                                _switch_off_resource = Resource.Drawable.switch_off;
                                break;

                            default:
                                _switch_on_resource = Resource.Drawable.switch_unknown;
                                _switch_off_resource = Resource.Drawable.switch_unknown;
                                break;
                        }
                        //______________________________________________



                        string displayFooterText = string.Empty;
                        int switchImageResource = 0;

                        // Convert.ToInt32 turns a null channel into 0, while a channel that is not
                        // a whole number throws FormatException, which ends this task.
                        if (_general.getCurrentSwitchState(_node_guid, Convert.ToInt32(_item_channel)))
                        {
                            displayFooterText = "CURRENTLY: ON";
                            switchImageResource = _switch_on_resource;

                            // The cached state is what process_click toggles from: a read of OFF
                            // makes the next tap send on.
                            _switchState = true;
                        }
                        else
                        {
                            displayFooterText = "CURRENTLY: OFF";
                            switchImageResource = _switch_off_resource;

                            _switchState = false;
                        }

                        Activity.RunOnUiThread(() => {

                            // On phones the footer is set to 20 sp, and icons on tiles whose
                            // sender type is SWITCHES are scaled to twice their size.
                            if(act_dashboard.isTablet == false)
                            {
                                _footer_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);

                                if(_sender_type == "SWITCHES")
                                {
                                    _image.ScaleX = 2;
                                    _image.ScaleY = 2;
                                }
                            }
                            
                            _footer_text.Text = displayFooterText;
                            _image.SetImageResource(switchImageResource);

                        });
                    }
                }

                System.Threading.Thread.Sleep(2000);
            }
        }


        /// <summary>
        /// Sends the relay command for one press or release on a new thread after updating the tile
        /// and stored state first; DOWN means on and any other touch type means off.
        /// </summary>
        private void process_touch(string _switchType, string _touchType)
        {
            // In STANDBY nothing is sent or changed for press and release alike, though the touch
            // handler still sets and clears the shared momentary flag.
            if(act_dashboard.systemStatus == "STANDBY")
            {
                Activity.RunOnUiThread(() => { Toast.MakeText(Activity, "System is in STANDBY MODE!", ToastLength.Long).Show(); });
                return;
            }


            // A dedicated thread keeps the TCP call off the UI thread; each touch event that gets
            // this far starts its own.
            System.Threading.Thread process_setSwitchState_thread = new System.Threading.Thread(new System.Threading.ThreadStart(() => {

                cl_genFunctions _general = new cl_genFunctions();
                cl_commands_tcp tcp = new cl_commands_tcp();

                cl_dataStructures._componentCommandStructure _command;
                _command = new cl_dataStructures._componentCommandStructure();
                _command.channel = _item_channel;
                _command.type = _item_type;
                _command.interface_name = "RELAY";
                _command.guid = _node_guid;
                _command.name = _item_title;

                string _nodeIP = _general.getNodeIP(_node_guid);

                // An empty node address means nothing happens at all: no tile change, no stored
                // state and no command.
                if (_nodeIP.Length > 0)
                {

                    // Rollback point used if the relay reports ERROR.
                    bool _lastState = _switchState;

                    if (_touchType == "DOWN")
                    {
                        // Activity is null once the fragment is detached; the view update is then
                        // skipped, but the state is still stored and the command still sent.
                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = "CURRENTLY: ON";

                            _image.SetImageResource(_switch_on_resource);
                        });

                        _general.setCurrentSwitchState(_node_guid, true, Convert.ToInt32(_item_channel));
                        _switchState = true;
                    }
                    else
                    {

                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = "CURRENTLY: OFF";

                            _image.SetImageResource(_switch_off_resource);
                        });

                        _general.setCurrentSwitchState(_node_guid, false, Convert.ToInt32(_item_channel));
                        _switchState = false;
                    }



                    

                    // The command carries the new state, the TABLET source string and the node,
                    // channel, type, title and RELAY interface packed above.
                    cl_dataStructures._returnResponse res = tcp.tcp_command_SWITCH_RELAY(_nodeIP, _switchState, "TABLET", _command);

                    // Only the result text ERROR counts as failure; any other result keeps the new
                    // state.
                    if (res.result == "ERROR") //ERROR
                    {
                        Console.WriteLine(res.message);

                        // the relay did not switch: the state and the tile go back to what they were
                        _switchState = _lastState;
                        _general.setCurrentSwitchState(_node_guid, _switchState, Convert.ToInt32(_command.channel));

                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = _lastState ? "CURRENTLY: ON" : "CURRENTLY: OFF";

                            _image.SetImageResource(_lastState ? _switch_on_resource : _switch_off_resource);
                            Toast.MakeText(Activity, res.message, ToastLength.Long).Show();
                        });
                    }
                    else //FOUND
                    {

                        // Stores the new state again, the same value already stored before the
                        // send.
                        _general.setCurrentSwitchState(_node_guid, _switchState, Convert.ToInt32(_command.channel));
                        
                    }

                }



            }));
            process_setSwitchState_thread.Start();
        }


        /// <summary>
        /// Toggles an ordinary switch: the tile and stored state flip at once, the command goes out
        /// on its own thread and an ERROR reply flips them back. For example with _switchState
        /// false the tile shows ON and true is stored and sent; on ERROR it returns to OFF and the
        /// reply message appears as a toast.
        /// </summary>
        private void process_click()
        {
            // STANDBY blocks the toggle before any state changes.
            if (act_dashboard.systemStatus == "STANDBY")
            {
                Activity.RunOnUiThread(() => { Toast.MakeText(Activity, "System is in STANDBY MODE!", ToastLength.Long).Show(); });
                return;
            }

            //SLIDE_IN  //SLIDE_OUT   //TV_DOWN  //TV_UP

            if (_item_type == "SLIDE_IN" || _item_type == "SLIDE_OUT")
            {
                return;
            }

            if (_item_type == "TV_DOWN" || _item_type == "TV_UP")
            {
                return;
            }

            // Same thread-per-command pattern as process_touch, but the direction comes from
            // _switchState instead of the touch type.
            System.Threading.Thread process_setSwitchState_thread = new System.Threading.Thread(new System.Threading.ThreadStart(() => {

                cl_genFunctions _general = new cl_genFunctions();
                cl_commands_tcp tcp = new cl_commands_tcp();

                cl_dataStructures._componentCommandStructure _command;
                _command = new cl_dataStructures._componentCommandStructure();
                _command.channel = _item_channel;
                _command.type = _item_type;
                _command.interface_name = "RELAY";
                _command.guid = _node_guid;
                _command.name = _item_title;

                string _nodeIP = _general.getNodeIP(_node_guid);

                // An empty node address leaves the tile, the stored state and the relay untouched.
                if (_nodeIP.Length > 0)
                {

                    bool _lastState = _switchState;

                    // A cached state of off means this tap turns the relay on, and on means it
                    // turns it off.
                    if (_switchState == false)
                    {
                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = "CURRENTLY: ON";

                            _image.SetImageResource(_switch_on_resource);
                        });

                        _general.setCurrentSwitchState(_node_guid, true, Convert.ToInt32(_item_channel));
                        _switchState = true;
                    }
                    else
                    {

                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = "CURRENTLY: OFF";

                            _image.SetImageResource(_switch_off_resource);
                        });

                        _general.setCurrentSwitchState(_node_guid, false, Convert.ToInt32(_item_channel));
                        _switchState = false;
                    }




                    cl_dataStructures._returnResponse res = tcp.tcp_command_SWITCH_RELAY(_nodeIP, _switchState, "TABLET", _command);

                    // Only the result text ERROR restores the previous state; any other result
                    // keeps the toggle.
                    if (res.result == "ERROR") //ERROR
                    {
                        Console.WriteLine(res.message);

                        // the relay did not switch: the state and the tile go back to what they were
                        _switchState = _lastState;
                        _general.setCurrentSwitchState(_node_guid, _switchState, Convert.ToInt32(_command.channel));

                        Activity?.RunOnUiThread(() => {
                            _footer_text.Text = _lastState ? "CURRENTLY: ON" : "CURRENTLY: OFF";

                            _image.SetImageResource(_lastState ? _switch_on_resource : _switch_off_resource);
                            Toast.MakeText(Activity, res.message, ToastLength.Long).Show();
                        });
                    }
                    else //FOUND
                    {

                        // Stores the toggled state again, the same value already stored before the
                        // send.
                        _general.setCurrentSwitchState(_node_guid, _switchState, Convert.ToInt32(_command.channel));

                    }



                }



            }));
            process_setSwitchState_thread.Start();
        }

    }
}
