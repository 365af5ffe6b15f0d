/*
 * Shows one infrared device tile. It reads the device name and type from its arguments and sets
 * the header title, the footer name and the icon from the type. Tapping the icon asks the hosting
 * act_dashboard to show the remote for that device type and guid. Phone layouts get a doubled
 * image and a 20 dip footer.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ixraLix
{
    public class cl_frag_deviceWidget : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Copied from the arguments in OnCreateView. The click handler reads _device_type and
        /// _device_guid from here, so a tap uses the values from the bundle the widget was created
        /// with.
        /// </summary>
        private string _dashboard_position;
        private string _node_guid;
        private string _node_name;
        private string _device_guid;
        private string _device_name;
        private string _device_type;
        private string _item_title;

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
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View _view = inflater.Inflate(Resource.Layout.content_widget_device, container, false);

            TextView _tv_footer = _view.FindViewById<TextView>(Resource.Id.tv_footer);
            ImageView _image = _view.FindViewById<ImageView>(Resource.Id.imageView);
            TextView _title = _view.FindViewById<TextView>(Resource.Id.tv_header_title);

            // Without arguments, the texts and the icon keep their layout defaults, and a tap
            // passes a null type and guid.
            if (Arguments != null)
            {
                _dashboard_position = Arguments.GetString("DASHBOARD_POSITION");
                _node_guid = Arguments.GetString("NODE_GUID");
                _node_name = Arguments.GetString("NODE_NAME");
                _device_guid = Arguments.GetString("DEVICE_GUID");
                _device_name = Arguments.GetString("DEVICE_NAME");
                _device_type = Arguments.GetString("DEVICE_TYPE");

                _item_title = Arguments.GetString("ITEM_TITLE");

                // On phones the image is scaled to twice its size on both axes and the footer text
                // is set to 20 dip.
                if (act_dashboard.isTablet == false)
                {
                    _image.ScaleX = 2.0f;
                    _image.ScaleY = 2.0f;

                    _tv_footer.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
                }

                // A null type leaves the tile at its layout defaults. ToUpper makes the match
                // case-insensitive, and a type matching no case changes nothing.
                if (_device_type != null)
                {
                    switch (_device_type.ToUpper())
                    {
                        // Underscores in the device name are shown as spaces, for example
                        // "LOUNGE_TV" becomes "LOUNGE TV". The air conditioner and satellite cases
                        // use shorter titles on phones.
                        case "TELEVISION": { Activity.RunOnUiThread(() => { _tv_footer.Text = _device_name.Replace("_", " "); _title.Text = "TELEVISION"; _image.SetImageResource(Resource.Drawable.tv_s); }); } break;
                        case "AIR_CONDITIONER": { Activity.RunOnUiThread(() => { if (act_dashboard.isTablet == true) { _tv_footer.Text = _device_name.Replace("_", " "); _title.Text = "AIR CONDITIONER"; } else { _tv_footer.Text = _device_name.Replace("_", " "); _title.Text = "AIR CON"; } _image.SetImageResource(Resource.Drawable.aircon_s); }); } break;
                        case "MEDIA_PLAYER": { Activity.RunOnUiThread(() => { _title.Text = "MEDIA PLAYER"; _tv_footer.Text = _device_name.Replace("_", " "); _image.SetImageResource(Resource.Drawable.media_s); }); } break;
                        case "SATELLITE_RECEIVER": { Activity.RunOnUiThread(() => { if (act_dashboard.isTablet == true) { _title.Text = "SATELLITE TV"; _tv_footer.Text = _device_name.Replace("_", " "); } else { _title.Text = "SAT TV"; _tv_footer.Text = _device_name.Replace("_", " "); } _image.SetImageResource(Resource.Drawable.sat_s); }); } break;
                    }
                }
            }

            // The handler casts Activity to act_dashboard, so this widget only works when hosted
            // by that activity; any other host makes the cast throw on tap.
            _image.Click += (sender, e) =>
            {
                ((act_dashboard)Activity).showRemote(_device_type, _device_guid);
            };

            return _view;
        }
    }
}
