/*
 * Shows a node's GPS readings as text: latitude and longitude in degrees, minutes and seconds,
 * plus satellite count, DOP, altitude and speed. OnCreateView reads the node guid, title and
 * SENDER tag from the arguments, and OnResume starts updateFragmentData on a background task.
 * Every two seconds that loop copies the node's GPS fields into string fields through
 * th_getValues, formats them and writes them to the views on the UI thread. OnPause clears
 * _isRunning to end the loop.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Support.V4.App;
using System.Timers;
using System.Security.Cryptography;
using static ixraLix.cl_dataStructures;




namespace ixraLix
{
	public class cl_frag_locationWidgetFullGPS : Android.Support.V4.App.Fragment
	{
		private string _node_guid;
		private string _node_name;
		private string _item_type;
		private string _item_channel;
		private string _item_title;

		/// <summary>
		/// th_getValues fills these with the value and its unit or hemisphere joined by a space,
		/// such as 41.5 S; updateFragmentData parses them back. They stay null until the node has
		/// GPS data.
		/// </summary>
		private string gps_latitude;
		private string gps_longitude;
		private string gps_sats;
		private string gps_dop;
		private string gps_alt;
		private string gps_altUnit;
		private string gps_speed;

		/// <summary>
		/// Tag of the page fragment; that fragment's visibility decides whether the loop refreshes.
		/// </summary>
		private string _sender_frag;

		private bool _isRunning = false;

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
			_isRunning = false;

			base.OnPause();
		}


		public override void OnResume()
		{			
			_isRunning = true;

			bool _start_task = false;

			// Only one refresh loop runs at a time: a new task starts only if none exists or the
			// last one has ended. A loop still sleeping when the fragment resumes simply
			// continues, because _isRunning is true again.
			if (_updateFragmentData_task != null)
			{
				if (_updateFragmentData_task.IsCompleted)
				{
					_start_task = true;
				}
			}
			else
			{
				_start_task = true;
			}	

			// This task will monitor the GPS Data Parameters ...
			if (_start_task) {
				_updateFragmentData_task = Task.Run (() => {
					
					updateFragmentData ();
				});
			}


			base.OnResume();
		}


		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.frag_dashpage_location_gps_widget, container, false);

			TextView tv_title = view.FindViewById<TextView> (Resource.Id.txt_titlebar_locationGPSwidget);

			if (Arguments != null) {
				_node_guid = Arguments.GetString ("NODE_GUID");

				_item_type = Arguments.GetString ("ITEM_TYPE");
				_item_title = Arguments.GetString ("ITEM_TITLE");

				_sender_frag = Arguments.GetString ("SENDER");
			}

			tv_title.Text = _item_title;

			return view;
		}



		/// <summary>
		/// Runs on a background task until OnPause. Values are fetched and formatted on this
		/// thread, and only the view writes are posted to the UI thread.
		/// </summary>
		private void updateFragmentData()
		{
			bool _firsttime = true;

			while (_isRunning)
			{
				// Without a SENDER tag nothing is ever displayed and the loop only sleeps.
				if (_sender_frag != null)
				{
					if (_sender_frag.Length > 0)
					{
						Android.Support.V4.App.FragmentManager _fragmentmanager = FragmentManager;
						Android.Support.V4.App.Fragment _frag = _fragmentmanager.FindFragmentByTag (_sender_frag);

						// Refreshes only while the page fragment is visible, but always once on
						// the first pass, so the panel gets values even if the page starts out
						// hidden.
						if (_frag.IsHidden == false || _firsttime == true)
						{
							_firsttime = false;

							TextView _value_1_text = View.FindViewById<TextView> (Resource.Id.locationGPS_value_1);
							TextView _value_2_text = View.FindViewById<TextView> (Resource.Id.locationGPS_value_2);

							TextView _footer_value_1_text = View.FindViewById<TextView> (Resource.Id.locationGPS_footer_value_1);
							TextView _footer_value_2_text = View.FindViewById<TextView> (Resource.Id.locationGPS_footer_value_2);
							TextView _footer_value_3_text = View.FindViewById<TextView> (Resource.Id.locationGPS_footer_value_3);
							TextView _footer_value_4_text = View.FindViewById<TextView> (Resource.Id.locationGPS_footer_value_4);


							th_getValues (_node_guid);


							string _value1Text_display = string.Empty;
							if (gps_latitude != null)
							{
								_value1Text_display = conv_location (gps_latitude);
							}

							string _value2Text_display = string.Empty;
							if (gps_longitude != null)
							{
								_value2Text_display = conv_location (gps_longitude);
							}

							string _footerValue1Text_display = string.Empty;
							int _sats;
							// A satellite count that is not a whole number leaves the field blank.
							if (int.TryParse(gps_sats, out _sats))
							{
								_footerValue1Text_display = _sats.ToString();
							}

						
							string _footerValue2Text_display = string.Empty;
							if (gps_dop != null)
							{						
								_footerValue2Text_display = gps_dop;
							}
				
							string _footerValue3Text_display = string.Empty;
							if (gps_alt != null)
							{
								// gps_alt ends with the unit after a space. Removing M from "123.4
								// M" leaves a number that shows as 123m; any other unit makes the
								// parse fail and shows 0m.
								gps_alt = gps_alt.Replace("M", "");
								double _alt;
								double.TryParse(gps_alt, out _alt);
								_footerValue3Text_display = _alt.ToString("0") + "m";
							}
							
							string _footerValue4Text_display = string.Empty;
							if (gps_speed != null)
							{
								// gps_speed always ends with " Kph" from th_getValues. After that
								// is stripped, 12.34 shows as 12.3 and an unparsable value shows
								// as 0.0.
								gps_speed = gps_speed.Replace("Kph", "");
								double _speed;
								double.TryParse(gps_speed, out _speed);
								_footerValue4Text_display = _speed.ToString("0.0");
							}


							Activity.RunOnUiThread (() => {

								// On phones every value is set to 20sp; tablets keep the layout
								// sizes.
								if (!act_dashboard.isTablet)
								{
									_value_1_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
									_value_2_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
									_footer_value_1_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
									_footer_value_2_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
									_footer_value_3_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
									_footer_value_4_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
								}


								_value_1_text.Text = _value1Text_display;
								_value_2_text.Text = _value2Text_display;

								_footer_value_1_text.Text = _footerValue1Text_display;
								_footer_value_2_text.Text = _footerValue2Text_display;
								_footer_value_3_text.Text = _footerValue3Text_display;
								_footer_value_4_text.Text = _footerValue4Text_display;									

							});
						}
					}
				}

				Thread.Sleep(2000);
			}
		}


		/// <summary>
		/// Copies the node's GPS fields from the shared act_dashboard.nodesData list. If the list,
		/// the node or its GPS data is missing, the previous values are kept. Errors are only
		/// written to the console.
		/// </summary>
		private void th_getValues(string node_guid)
		{
			try
			{
				if (act_dashboard.nodesData != null)
				{
					cl_dataStructures._nodesDataClass _gdata = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);
					if (_gdata != null)
					{
						if (_gdata.node_gpsdata != null)
						{
							gps_latitude = _gdata.node_gpsdata.g_LAT + " " + _gdata.node_gpsdata.g_LAT_NS;
							gps_longitude = _gdata.node_gpsdata.g_LON + " " + _gdata.node_gpsdata.g_LON_EW;

							gps_sats = _gdata.node_gpsdata.g_SATS;
							gps_dop = _gdata.node_gpsdata.g_DOP;

							gps_alt = _gdata.node_gpsdata.g_ALT + " " + _gdata.node_gpsdata.g_ALT_unit;
							gps_speed = _gdata.node_gpsdata.g_speed + " Kph";
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}



		/// <summary>
		/// Turns a decimal coordinate with a hemisphere letter into degrees, minutes and seconds. S
		/// or W makes the number negative, and that sign later picks the direction letter. For
		/// example, 41.5 S becomes -41.5, so the direction is S; then degrees 41, minutes 0.5 × 60
		/// = 30 and seconds 0 give 41° 30'0" S. A value of exactly 0, or one that will not parse,
		/// returns an empty string.
		/// </summary>
		private string conv_location(string _coord)
		{
			string _loc = string.Empty;			
			if (_coord.Contains("S"))
			{
				_coord = "-" + _coord;
				_loc = "LAT";
			}			
			if (_coord.Contains("W"))
			{
				_coord = "-" + _coord;
				_loc = "LON";
			}

			if (_coord.Contains("N"))
			{				
				_loc = "LAT";
			}			
			if (_coord.Contains("E"))
			{				
				_loc = "LON";
			}

			// Letters are removed only after the sign and axis are decided; double.TryParse
			// accepts the trailing space left behind.
			_coord = _coord.Replace("N", string.Empty);
			_coord = _coord.Replace("S", string.Empty);
			_coord = _coord.Replace("E", string.Empty);
			_coord = _coord.Replace("W", string.Empty);

			double _val = 0;
			double.TryParse(_coord, out _val);

			if (_val != 0)
			{
				string _dir = string.Empty;
				if (_loc == "LAT")
				{
					
					_dir = _val >= 0 ? "N" : "S";
				}
				else
				{
					_dir = _val >= 0 ? "E" : "W";
				}


				_val = Math.Abs(_val);

				// Dividing by 1 changes nothing: minutes are the fractional degrees times 60 and
				// seconds are the fractional minutes times 60. Each is truncated when shown, not
				// rounded.
				double _minutes = (_val - Math.Truncate(_val) / 1) * 60;
				double _seconds = (_minutes - Math.Truncate(_minutes) / 1) * 60;

				// The degree sign in the format string is a literal, so 41 prints as 41°.
				string _retVal = Math.Truncate(_val).ToString("0°") + " " + Math.Truncate(_minutes).ToString() + "'" + Math.Truncate(_seconds).ToString() + "\" " + _dir;
				
				return _retVal;
				
			}

			return "";
		}

	}
}
