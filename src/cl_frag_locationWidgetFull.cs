/*
 * Shows a Google map for one node and keeps a marker on its latest position. OnCreateView places a
 * SupportMapFragment under the tag mapfull and requests the map, which OnMapReady stores. OnResume
 * starts a 10-second timer whose handler, updateMapMarker, reads the node's GPS fields through
 * getValue and stores the position in a static field and on the dashboard. It then redraws a
 * single marker on the UI thread and recentres the camera. OnPause disables the timer.
 */
using System;
using System.Text;
using System.Threading;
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
using Android.Webkit;
using Android.Locations;
using static ixraLix.cl_dataStructures;
using Math = System.Math;


namespace ixraLix
{
	public class cl_frag_locationWidgetFull : Android.Support.V4.App.Fragment, IOnMapReadyCallback
	{
		private string _dashboard_position;

		private string _node_guid;
		private string _node_name;
		private string _item_type;
		private string _item_channel;
		private string _item_title;

		/// <summary>
		/// Static, so it is shared by every instance and overwritten on each successful update.
		/// </summary>
		private static LatLng _currentPos = new LatLng(-41.178664, 146.3612799);

		/// <summary>
		/// False until the first marker update, which zooms to 11; later updates keep whatever zoom
		/// the user has set.
		/// </summary>
		private bool _zoomSet = false;

		private System.Timers.Timer _mapUpdateTimerFull;


		private GoogleMap _map;
		private SupportMapFragment _mapFragment;


		public cl_frag_locationWidgetFull()
		{
			
		}


		public override void OnStart()
		{
			base.OnStart();
		}


		public override void OnPause()
		{
			// Disabling stops further Elapsed calls; OnResume then sees a disabled timer and
			// builds a new one.
			_mapUpdateTimerFull.Enabled = false;

			base.OnPause();
		}


		public override void OnResume()
		{
			bool _start_timer = false;

			if (_mapUpdateTimerFull != null)
			{
				if (!_mapUpdateTimerFull.Enabled)
				{
					_start_timer = true;
				}
			}
			else
			{
				_start_timer = true;
			}

			// Each resume after a pause creates and subscribes a fresh timer instead of
			// re-enabling the old one. Elapsed is raised on a thread-pool thread, which is why
			// updateMapMarker posts its map work to the UI thread.
			if (_start_timer)
			{
				_mapUpdateTimerFull = new System.Timers.Timer();
				_mapUpdateTimerFull.Interval = 10000;
				_mapUpdateTimerFull.Elapsed += updateMapMarker;    
				_mapUpdateTimerFull.Enabled = true;
			}


			base.OnResume();
		}


		/// <summary>
		/// Does nothing until OnMapReady has set _map and a node guid is known. An unparsable
		/// latitude or longitude becomes 0. The latitude and longitude are also published as
		/// strings on act_dashboard for other code to read.
		/// </summary>
		private void updateMapMarker(Object sender, ElapsedEventArgs e)
		{
			if (_map != null)
			{
				if (_node_guid != null)
				{
					cl_dataStructures._returnResponseLocation _response = getValue(_node_guid);
					if (_response.result == "OK" && _response.latitude != null && _response.longitude != null)
					{
						double _lat;
						double.TryParse(_response.latitude, out _lat);

						double _lon;
						double.TryParse(_response.longitude, out _lon);

						_currentPos = new LatLng(_lat, _lon);

						act_dashboard.currentLocation_lat = _lat.ToString();
						act_dashboard.currentLocation_lon = _lon.ToString();

						Activity.RunOnUiThread(() =>
						{
							// Clearing first leaves only one marker on the map after each update.
							_map.Clear();

							float _newZoom;
							if (_zoomSet == false)
							{
								_newZoom = 11;
								_zoomSet = true;
							}
							else
							{
								_newZoom = _map.CameraPosition.Zoom;
							}

							CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(_currentPos, _newZoom);
							_map.MoveCamera(cameraUpdate);


							MarkerOptions _marker1 = new MarkerOptions().SetPosition(_currentPos).SetTitle("Current Location").SetSnippet("Your caravan is here.").Draggable(false);
							_map.AddMarker(_marker1);

						});
					}
				}
			}
		}


		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.frag_dashpage_location, container, false);

			InitMapFragment ();

			if (Arguments != null)
			{
				_dashboard_position = Arguments.GetString ("DASHBOARD_POSITION");

				_node_guid = Arguments.GetString ("NODE_GUID");
				_node_name = Arguments.GetString ("NODE_NAME");

				_item_type = Arguments.GetString ("ITEM_TYPE") ?? Arguments.GetString ("WIDGET_TYPE");
				_item_channel = Arguments.GetString ("ITEM_CHANNEL");
				_item_title = Arguments.GetString ("ITEM_TITLE") ?? Arguments.GetString ("WIDGET_TITLE");
			}

			return view;
		}


		/// <summary>
		/// Both branches build the same options. An existing mapfull fragment is replaced with a
		/// new one rather than reused; otherwise a new one is added. GetMapAsync then calls
		/// OnMapReady on this fragment.
		/// </summary>
		private void InitMapFragment()
		{
			_mapFragment = ChildFragmentManager.FindFragmentByTag("mapfull") as SupportMapFragment;
			if (_mapFragment == null)
			{
				GoogleMapOptions mapOptions = new GoogleMapOptions()
					.InvokeMapType(GoogleMap.MapTypeNormal)
					.InvokeZoomControlsEnabled(true)
					.InvokeMapToolbarEnabled(true)
					.InvokeCompassEnabled(true);

				Android.Support.V4.App.FragmentTransaction fragTx = ChildFragmentManager.BeginTransaction();
				_mapFragment = SupportMapFragment.NewInstance(mapOptions);
				fragTx.Add(Resource.Id.widget_location_map_fullscreen_frame, _mapFragment, "mapfull");
				fragTx.Commit();
			}
			else
			{
				GoogleMapOptions mapOptions = new GoogleMapOptions()
					.InvokeMapType(GoogleMap.MapTypeNormal)
					.InvokeZoomControlsEnabled(true)
					.InvokeMapToolbarEnabled(true)
					.InvokeCompassEnabled(true);

				Android.Support.V4.App.FragmentTransaction fragTx = ChildFragmentManager.BeginTransaction();
				_mapFragment = SupportMapFragment.NewInstance(mapOptions);
				fragTx.Replace(Resource.Id.widget_location_map_fullscreen_frame, _mapFragment, "mapfull");
				fragTx.Commit();
			}

			_mapFragment.GetMapAsync (this);
		}


		/// <summary>
		/// Builds signed decimal strings from the node's stored GPS fields. For example, g_LAT
		/// 41.17 with S gives -41.17 and with N gives 41.17; W negates the longitude the same way.
		/// An empty hemisphere field leaves that coordinate null, which makes updateMapMarker skip
		/// the update. An unknown node gives the result ERROR.
		/// </summary>
		protected cl_dataStructures._returnResponseLocation getValue(string node_guid)
		{
			cl_dataStructures._returnResponseLocation _response;
			_response = default(cl_dataStructures._returnResponseLocation);

			cl_dataStructures._nodesDataClass _gdata = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);
			if (_gdata != null && _gdata.node_guid != null)
			{
				_response.result = "OK";


				if (_gdata.node_gpsdata.g_LAT_NS.Length > 0)
				{
					if (_gdata.node_gpsdata.g_LAT_NS == "S")
					{
						_response.latitude = "-" + _gdata.node_gpsdata.g_LAT;
					}
					else
					{
						_response.latitude = _gdata.node_gpsdata.g_LAT;
					}
				}


				if (_gdata.node_gpsdata.g_LON_EW.Length > 0)
				{
					if (_gdata.node_gpsdata.g_LON_EW == "W")
					{
						_response.longitude = "-" + _gdata.node_gpsdata.g_LON;
					}
					else
					{
						_response.longitude = _gdata.node_gpsdata.g_LON;
					}
				}


				return _response;
			}
			else
			{
				_response.result = "ERROR";

				return _response;
			}
		}




		public void OnMapReady(GoogleMap map)
		{
			_map = map;
		}

	}
}
