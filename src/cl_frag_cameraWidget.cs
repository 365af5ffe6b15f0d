/*
 * Fragment for a camera tile that inflates a title-and-time layout, blanks the time text, reads
 * node identity and a title from its arguments and shows that title; it starts no background work
 * and never refreshes the tile afterwards.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace ixraLix
{
    public class cl_frag_cameraWidget : Android.Support.V4.App.Fragment
    {

        private string _node_guid;
        private string _node_networkAddress;
        private string _node_name;
        private string _widgetTitle;
        private string _widgetValue;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // set the layout to use for this fragment
            var view = inflater.Inflate(Resource.Layout.cl_layout_clockTowerTimeWidget, container, false);

            _node_networkAddress = string.Empty;
            

            TextView text_clock_time = view.FindViewById<TextView>(Resource.Id.text_clockTowerTimeWidget_time);
            // The time view is emptied on each view creation, so text left in the layout never
            // shows.
            text_clock_time.Text = "";
            text_clock_time.Selected = true;

            // Without arguments the guid, name and title stay null, so the title view below is
            // given null and shows no text.
            if (Arguments != null)
            {
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _widgetTitle = Arguments.GetString("ITEM_TITLE");
            }

            TextView text_clock_title = view.FindViewById<TextView>(Resource.Id.text_clockTowerTimeWidget_title);
            text_clock_title.Text = _widgetTitle;


            return view;
        }


        public override void OnStart()
        {
            base.OnStart();

        }
    }
}
