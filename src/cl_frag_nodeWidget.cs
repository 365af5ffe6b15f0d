/*
 * Displays one node's name and, when tapped, shows a toast with the name and passes the node's
 * guid to the hosting activity. The host must implement interfaceCom_nodeGuid, because
 * OnCreateView casts Activity to it. The name and guid come from the NODE_NAME and NODE_GUID
 * arguments set before the fragment is added.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Content;

namespace ixraLix
{
    public class cl_frag_nodeWidget : Android.App.Fragment
    {
        // Globals
        private string _node_guid;
        private string _node_name;
        // Interface type
        private string _item_type;
        private string _item_channel;
        private string _item_title;


        // FRAGMENT LIFECYCLE

        // Initialization during creation
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Link interface
            _interfaceCom_nodeGuid = (interfaceCom_nodeGuid)Activity;

            // Inflate layout
            var view = inflater.Inflate(Resource.Layout.fragment_widget_node, container, false);

            TextView _nodeName = view.FindViewById<TextView>(Resource.Id.node_name_widget);
            TextView _nodeGuid = view.FindViewById<TextView>(Resource.Id.node_guid_widget);

            TextView _deviceName = view.FindViewById<TextView>(Resource.Id.device_name_widget);
            TextView _deviceSSID = view.FindViewById<TextView>(Resource.Id.device_ssid_widget);

            // Clear Text Defaults
            _nodeName.Text = "";
            _nodeGuid.Text = "";
            _deviceName.Text = "";


            // Without arguments, the name stays blank and a tap sends a null guid. GetString also
            // returns null for a missing key.
            if (Arguments != null)
            {
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");

                _nodeName.Text = _node_name;
            }

            // Handler for node clicked
            view.Click += delegate
            {
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Node Selected - " + _node_name, ToastLength.Long).Show());
                // The host decides what the guid means; act_nodeSetup, for one, returns it as its
                // result and finishes.
                _interfaceCom_nodeGuid.send_nodeGuid(_node_guid);

            };

            return view;
        }

        // Communicate with parent activity
        public interface interfaceCom_nodeGuid
        {
            void send_nodeGuid(String nodeGuid);
        }

        public interfaceCom_nodeGuid _interfaceCom_nodeGuid;
    }
}
