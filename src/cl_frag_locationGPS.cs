/*
 * Hosts the GPS page and fills it with three child widgets once the dashboard layout names a node
 * for the LOCATION item: a map (cl_frag_locationWidgetFull), a GPS data panel
 * (cl_frag_locationWidgetFullGPS) and the safety message panel (cl_frag_GPSMessageWidget).
 * OnResume starts build_dashboard on a background task. build_dashboard polls the shared layout
 * list until a node guid appears, places any widget not already found by tag, and marks the page
 * as built. Clearing _isRunning in OnPause stops the polling.
 */
using System;
using System.Text;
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
	public class cl_frag_locationGPS : Android.Support.V4.App.Fragment
	{

		private string _selectedNodeGuid;
		private bool _isRunning = false;
		/// <summary>
		/// Set once the widgets are placed; after that, OnResume never starts another build.
		/// </summary>
		private bool _dashboardBuilt = false;
		private Task _buildDashboardTask;


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
			
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view;

			// Tablet and phone use different layouts, and each must contain the three frame ids
			// that build_dashboard fills.
			if (act_dashboard.isTablet)
			{
				view = inflater.Inflate (Resource.Layout.frag_dashpage_location_gps_tablet, container, false);
			}
			else
			{
				view = inflater.Inflate (Resource.Layout.frag_dashpage_location_gps, container, false);
			}
			
			if (Arguments != null)
			{
				_selectedNodeGuid = Arguments.GetString ("SELECTED_NODEGUID");
			}
			
			return view;
		}


		public override void OnStart()
		{
			base.OnStart();
		}


		public override void OnResume()
		{
			_isRunning = true;

			bool _start_task = false;

			// A new task starts only if none exists or the previous one has finished. If an
			// earlier build is still sleeping when the page resumes, setting _isRunning above lets
			// that same loop carry on, so only one build runs at a time.
			if (!_dashboardBuilt)
			{
				if (_buildDashboardTask != null)
				{
					if (_buildDashboardTask.IsCompleted)
					{
						_start_task = true;
					}
				}
				else
				{
					_start_task = true;
				}		

				// This task will build the Widgets and when built flags true - will not build any more widgets...
				if (_start_task)
				{
					_buildDashboardTask = Task.Run (() =>
					{
						build_dashboard ();
					});
				}
			}

			base.OnResume();
		}
			

		public override void OnPause()
		{
			_isRunning = false;

			base.OnPause();
		}


		/// <summary>
		/// Loops once per second until the LOCATION layout entry has a node guid or the page
		/// pauses. Each widget is looked up by tag first, so widgets the fragment manager already
		/// holds are not added twice. Any exception is written to the console and ends the task
		/// with _dashboardBuilt still false, so the next OnResume tries again.
		/// </summary>
		protected void build_dashboard()
		{
			string node_guid = string.Empty;
			// Passed to each widget as SENDER; cl_frag_locationWidgetFullGPS looks up a fragment
			// by this tag to decide whether to refresh its values.
			string _sender = "LOCATION_FRAG";

			string _imageName = string.Empty;



			cl_genFunctions cl_gen = new cl_genFunctions();


			try
			{

				Android.Support.V4.App.FragmentManager _fragManager = FragmentManager;




				while (_dashboardBuilt == false && _isRunning == true)
				{
					cl_dataStructures._dashboardlayoutStructure _gdata = act_dashboard.dashLayoutList.Find(e => e.item_type == "LOCATION");



					if (_gdata.node_guid != null)
					{
						node_guid = _gdata.node_guid;
					


						// Widget: LOCATION_MAP
						Android.Support.V4.App.Fragment _locationMap_frag = _fragManager.FindFragmentByTag("LOCATION_MAP");
						if (_locationMap_frag == null)
						{
							// Data to Display...
							Bundle _locationMap_data = new Bundle();
							// The map widget reads WIDGET_TYPE and WIDGET_TITLE only as fallbacks
							// for ITEM_TYPE and ITEM_TITLE, which are not set in this bundle.
							_locationMap_data.PutString("NODE_GUID", node_guid);
							_locationMap_data.PutString("WIDGET_TYPE", "LOCATION_MAP");
							_locationMap_data.PutString("WIDGET_TITLE", "LOCATION MAP");
							_locationMap_data.PutString("SENDER_TYPE", "LOCATION_MAP");
							_locationMap_data.PutString("SENDER", _sender);

							cl_frag_locationWidgetFull _widgetLocationMap_frag = new cl_frag_locationWidgetFull();
							_widgetLocationMap_frag.Arguments = _locationMap_data;

							this.FragmentManager.BeginTransaction().Replace(Resource.Id.GPSLocation_MAP_frame, _widgetLocationMap_frag, "LOCATION_MAP").Commit();
						}


							
						// Widget: GPS_LOCATION_DATA
						Android.Support.V4.App.Fragment _gpsLocation_frag = _fragManager.FindFragmentByTag("GPS_LOCATION_DATA");
						if (_gpsLocation_frag == null)
						{
							// Data to Display...
							Bundle _location_data = new Bundle();
							// These keys must match the ones read in
							// cl_frag_locationWidgetFullGPS.OnCreateView; ITEM_TITLE becomes its
							// title bar text.
							_location_data.PutString("NODE_GUID", node_guid);
							_location_data.PutString("ITEM_TYPE", "GPS_DATA");
							_location_data.PutString("ITEM_TITLE", "GPS Location Data");
							_location_data.PutString("SENDER_TYPE", "GPS_DATA");
							_location_data.PutString("SENDER", _sender);

							cl_frag_locationWidgetFullGPS _widgetGPSLocation_frag = new cl_frag_locationWidgetFullGPS();
							_widgetGPSLocation_frag.Arguments = _location_data;

							this.FragmentManager.BeginTransaction().Replace(Resource.Id.GPSLocation_DATA_frame, _widgetGPSLocation_frag, "GPS_LOCATION_DATA").Commit();
						}


						// Widget: GPS_MESSAGE
						Android.Support.V4.App.Fragment _gpsMessage_frag = _fragManager.FindFragmentByTag("GPS_MESSAGE");
						if (_gpsMessage_frag == null)
						{
							// Data to Display...
							Bundle _message_data = new Bundle();
							_message_data.PutString("NODE_GUID", node_guid);
							_message_data.PutString("MESSAGE_TYPE", "GPS_MESSAGE");
							_message_data.PutString("MESSAGE_TITLE", "Safety Reporting");
							// These labels become the footer captions: ALL OK is BUTTON_1 and
							// sends GPS_MESSAGE_OK, and EMERGENCY is BUTTON_2 and sends
							// GPS_MESSAGE_HELP.
							_message_data.PutString("MESSAGE_FOOTER_BUTTON_1", "ALL OK");
							_message_data.PutString("MESSAGE_FOOTER_BUTTON_2", "EMERGENCY");
							_message_data.PutString("SENDER_TYPE", "GPS_MESSAGE");
							_message_data.PutString("SENDER", _sender);

							cl_frag_GPSMessageWidget _widgetGPSMessage_frag = new cl_frag_GPSMessageWidget();
							_widgetGPSMessage_frag.Arguments = _message_data;

							this.FragmentManager.BeginTransaction().Replace(Resource.Id.GPSLocation_msg_frame, _widgetGPSMessage_frag, "GPS_MESSAGE").Commit();
						}


						// Set whether the widgets were just added or already existed; this ends
						// the loop.
						_dashboardBuilt = true;
					}
					else
					{
						// No node for the LOCATION entry yet, so wait a second and check the
						// shared layout list again.
						Thread.Sleep(1000);
					}
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}

		}

	}
}
