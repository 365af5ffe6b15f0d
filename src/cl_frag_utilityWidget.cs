/*
 * Shows a system utility tile. WIDGET_TYPE from its arguments selects the colour scheme and icon,
 * and the icon's click handler acts on the same type. Restart and time sync look up the current
 * node's address, ask for confirmation, then send a TCP command on a background task and show a
 * toast if the result is ERROR. Shutdown only sets act_dashboard.shutdownApp. Remote access checks
 * the network type and any earlier registration before calling register_remoteAccess.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ixraLix
{
    // Utility Widget Fragment >
    // -------------------------------------
    public class cl_frag_utilityWidget : Android.Support.V4.App.Fragment
    {
        private string _dashboard_position;
        /// <summary>
        /// Read again by the click handler, so the action always matches the type the tile was
        /// created with.
        /// </summary>
        private string _widget_type;
        private string _widget_title;
        private string _widget_footer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View _view = inflater.Inflate(Resource.Layout.content_widget_system, container, false);

            TextView _tv_header = _view.FindViewById<TextView>(Resource.Id.tv_header_title);
            TextView _tv_footer = _view.FindViewById<TextView>(Resource.Id.tv_footer);
            ImageView _image = _view.FindViewById<ImageView>(Resource.Id.imageView);

            LinearLayout _footer = _view.FindViewById<LinearLayout>(Resource.Id.main_footer);
            RelativeLayout _body = _view.FindViewById<RelativeLayout>(Resource.Id.body);
            LinearLayout _header = _view.FindViewById<LinearLayout>(Resource.Id.header);

            // A TextView must be selected for marquee ellipsizing to scroll its text; setting it
            // has no visible effect if the layout does not use marquee.
            _tv_footer.Selected = true;

            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _widget_type = Arguments.GetString("WIDGET_TYPE");
                _widget_title = Arguments.GetString("WIDGET_TITLE");
                _widget_footer = Arguments.GetString("WIDGET_FOOTER");

                _tv_header.Text = _widget_title;
                _tv_footer.Text = _widget_footer;

                // On phones the footer text is set to 20 dip and the image is scaled to twice its
                // size on both axes.
                if (act_dashboard.isTablet == false)
                {
                    _tv_footer.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);

                    _image.ScaleX = 2.0f;
                    _image.ScaleY = 2.0f;
                }

                // Each known type gives a darker header over a lighter body and footer. For
                // example, RESTART_NODE uses (129,20,17) for the header and (213,49,35) for the
                // rest, all fully opaque. An unknown type keeps the layout's colours and icon.
                switch (_widget_type)
                {
                    case "REMOTE_ACCESS": { Activity.RunOnUiThread(() => { _header.SetBackgroundColor(new Color(74, 137, 67)); _body.SetBackgroundColor(new Color(103, 169, 98)); _footer.SetBackgroundColor(new Color(103, 169, 98)); _image.SetImageResource(Resource.Drawable.utility_access); }); } break;
                    case "RESTART_NODE": { Activity.RunOnUiThread(() => { _header.SetBackgroundColor(new Color(129, 20, 17)); _body.SetBackgroundColor(new Color(213, 49, 35)); _footer.SetBackgroundColor(new Color(213, 49, 35)); _image.SetImageResource(Resource.Drawable.utility_restart); }); } break;
                    case "SHUTDOWN_APP": { Activity.RunOnUiThread(() => { _header.SetBackgroundColor(new Color(210, 131, 2)); _body.SetBackgroundColor(new Color(255, 159, 0)); _footer.SetBackgroundColor(new Color(255, 159, 0)); _image.SetImageResource(Resource.Drawable.utility_shutdown); }); } break;
                    case "NODE_TIME_SYNC": { Activity.RunOnUiThread(() => { _header.SetBackgroundColor(new Color(6, 77, 78)); _body.SetBackgroundColor(new Color(17, 128, 129)); _footer.SetBackgroundColor(new Color(17, 128, 129)); _image.SetImageResource(Resource.Drawable.utility_clock); }); } break;
                }

                // The handler is attached only when arguments exist, so a tile without them does
                // nothing when tapped.
                _image.Click += (sender, e) =>
                {
                    switch (_widget_type)
                    {
                        case "REMOTE_ACCESS": { click_remoteAccessRegistration(); } break;
                        case "RESTART_NODE": { click_restartNode(); } break;
                        // No dialog for this case; the flag is set as soon as the icon is tapped.
                        case "SHUTDOWN_APP": { act_dashboard.shutdownApp = true; } break;
                        case "NODE_TIME_SYNC": { click_nodeTimeSync(); } break;
                    }
                };
            }

            return _view;
        }

        /// <summary>
        /// Confirms with the user and then sends a time sync command to the current node. The node
        /// address is resolved before the dialog is shown, and the command runs off the UI thread.
        /// </summary>
        private void click_nodeTimeSync()
        {
            cl_genFunctions _generalOBJ = new cl_genFunctions();

            string _node_networkAddress = _generalOBJ.getNodeIP(act_dashboard.currentNodeGuid);
            // An empty address ends the method silently, with no dialog and no toast.
            if (_node_networkAddress.Length == 0)
            {
                return;
            }

            AlertDialog.Builder _nodeTimeSync = new AlertDialog.Builder(Activity);
            _nodeTimeSync.SetTitle("Confirm Node Time Sync");
            _nodeTimeSync.SetMessage("You are about to sync your device date/time to your Sabre Node. \nAre you sure you want to do this?");
            _nodeTimeSync.SetPositiveButton("Ok", (senderb, args) =>
            {
                // The TCP call runs on a thread-pool thread because Android does not allow network
                // access on the main thread. That is also why the error toast is posted back
                // through RunOnUiThread.
                System.Threading.Tasks.Task.Run(() =>
                {
                    cl_commands_tcp _commandsTcpOBJ = new cl_commands_tcp();

                    cl_dataStructures._returnResponse _timeSyncResponse = _commandsTcpOBJ.tcp_command_NODE_TIME_SYNC(_node_networkAddress, act_dashboard.currentNodeGuid);
                    // Only a result of "ERROR" is reported. Any other result, success included,
                    // shows nothing.
                    if (_timeSyncResponse.result == "ERROR")
                    {
                        Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Node Time Sync Error: " + _timeSyncResponse.message, ToastLength.Long).Show());
                    }
                });
            });
            _nodeTimeSync.SetNegativeButton("Cancel", (senderb, args) =>
            {
                Toast.MakeText(Activity, "Node Time Sync Cancelled!", ToastLength.Short).Show();
            });
            Dialog _nodeTimeSyncDialog = _nodeTimeSync.Create();
            _nodeTimeSyncDialog.Show();
        }

        /// <summary>
        /// Same flow as click_nodeTimeSync, but it sends the restart command and uses restart
        /// wording. An empty node address returns before any dialog is shown.
        /// </summary>
        private void click_restartNode()
        {
            cl_genFunctions _generalOBJ = new cl_genFunctions();

            string _node_networkAddress = _generalOBJ.getNodeIP(act_dashboard.currentNodeGuid);
            if (_node_networkAddress.Length == 0)
            {
                return;
            }

            AlertDialog.Builder _nodeRestartConfirm = new AlertDialog.Builder(Activity);
            _nodeRestartConfirm.SetTitle("Confirm Node Restart");
            _nodeRestartConfirm.SetMessage("You are about to restart your Sabre Node. This process may take upto 3 minutes.\nAre you sure you want to do this?");
            _nodeRestartConfirm.SetPositiveButton("Ok", (senderb, args) =>
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    cl_commands_tcp _commandsTcpOBJ = new cl_commands_tcp();

                    cl_dataStructures._returnResponse _nodeRestartResponse = _commandsTcpOBJ.tcp_command_EXECUTE_NODE_RESTART(_node_networkAddress, act_dashboard.currentNodeGuid);
                    // Only an ERROR result produces a toast, which shows the response message.
                    if (_nodeRestartResponse.result == "ERROR")
                    {
                        Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Node Restart Error: " + _nodeRestartResponse.message, ToastLength.Long).Show());
                    }
                });
            });
            _nodeRestartConfirm.SetNegativeButton("Cancel", (senderb, args) =>
            {
                Toast.MakeText(Activity, "Node Restart Cancelled!", ToastLength.Short).Show();
            });
            Dialog _nodeRestartConfirmDialog = _nodeRestartConfirm.Create();
            _nodeRestartConfirmDialog.Show();
        }

        /// <summary>
        /// When the network type is not WIFI_SABRE, shows a dialog with only a Cancel button and
        /// stops. Otherwise it asks for confirmation. If a registration guid already exists, a
        /// second confirmation comes before register_remoteAccess runs.
        /// </summary>
        private void click_remoteAccessRegistration()
        {
            // Any value other than exactly "WIFI_SABRE", including null, gets the cancel-only
            // warning.
            if (act_dashboard.currentNetworkType != "WIFI_SABRE")
            {
                AlertDialog.Builder _noWifiConfirm = new AlertDialog.Builder(Activity);
                _noWifiConfirm.SetTitle("Remote Access Setup");
                _noWifiConfirm.SetMessage("Please connect to your caravan wifi before running this process.");
                _noWifiConfirm.SetNegativeButton("Cancel", (sendera, args) =>
                {
                    Toast.MakeText(Activity, "Remote Access Setup Cancelled!", ToastLength.Short).Show();
                });
                Dialog _remoteAccessRegistrationWarningDialog = _noWifiConfirm.Create();
                _remoteAccessRegistrationWarningDialog.Show();

                return;
            }

            AlertDialog.Builder _alert_remoteAccessRegistrationConfirm = new AlertDialog.Builder(Activity);
            _alert_remoteAccessRegistrationConfirm.SetTitle("Confirm Remote Access Setup");
            _alert_remoteAccessRegistrationConfirm.SetMessage("This will enable you to monitor and control the system remotely .\nAre you sure you want to do this?");
            _alert_remoteAccessRegistrationConfirm.SetPositiveButton("Ok", (sendera, args) =>
            {
                cl_genFunctions _generalOBJ = new cl_genFunctions();

                // A non-null, non-empty guid means registration ran before, so a second dialog
                // asks whether to run it again. Otherwise registration starts straight away.
                if (act_dashboard.remoteAccessRegistrationGUID != null && act_dashboard.remoteAccessRegistrationGUID.Length > 0)
                {
                    AlertDialog.Builder _configureRemote = new AlertDialog.Builder(Activity);
                    _configureRemote.SetTitle("Remote Access Setup - Already Completed");
                    _configureRemote.SetMessage("Remote Access Setup has already been completed on this device.\nAre you sure you want to re run this process?");
                    _configureRemote.SetPositiveButton("Ok", (senderb, e_args) =>
                    {
                        // Runs on the UI thread from the dialog button. It gets the activity so
                        // register_remoteAccess can work with it.
                        _generalOBJ.register_remoteAccess(Activity);
                    });
                    _configureRemote.SetNegativeButton("Cancel", (senderb, e_args) =>
                    {
                        Toast.MakeText(Activity, "Remote Access Setup Cancelled!", ToastLength.Short).Show();
                    });
                    Dialog _configureRemoteRegistrationDialog = _configureRemote.Create();
                    _configureRemoteRegistrationDialog.Show();
                }
                else
                {
                    _generalOBJ.register_remoteAccess(Activity);
                }
            });
            _alert_remoteAccessRegistrationConfirm.SetNegativeButton("Cancel", (sendera, args) =>
            {
                Toast.MakeText(Activity, "Remote Access Setup Cancelled!", ToastLength.Short).Show();
            });
            Dialog _remoteAccessRegistrationConfirmDialog = _alert_remoteAccessRegistrationConfirm.Create();
            _remoteAccessRegistrationConfirmDialog.Show();
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
