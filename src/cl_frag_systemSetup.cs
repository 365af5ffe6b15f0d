/*
 * Builds the system setup screen from five setup tiles. OnCreateView inflates a tablet or phone
 * layout and reads the selected node guid from the arguments. It then starts build_dashboard on a
 * background task and returns without waiting for it. build_dashboard creates five
 * cl_frag_setupWidget instances, each with a bundle of type, title and footer. Each instance is
 * placed into its own container with its own tag in a separate committed transaction.
 */
using System;
using System.Text;
using System.Timers;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Xml.Serialization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Locations;
using Android.Telephony;
using Android.Net;
using Android.Support.V4.Content;

using Firebase.Iid;

namespace ixraLix
{
	public class cl_frag_systemSetup : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Taken from SELECTED_NODEGUID and passed to every tile as NODE_GUID. It stays null when
		/// there are no arguments.
		/// </summary>
		private String _selectedNodeGuid;	
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		
		public override void OnStart()
		{
			base.OnStart();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnPause()
		{
			base.OnPause();
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
		{
			View view;
			
			// Both layouts must contain the five frag_systemSetup_setupWidget containers that
			// build_dashboard fills.
			if(act_dashboard.isTablet)
			{
				view = inflater.Inflate(Resource.Layout.layout_systemsetupwidget, container, false);
			}
			else
			{
				view = inflater.Inflate(Resource.Layout.layout_systemsetupwidgetphone, container, false);
			}
			
			if (base.Arguments != null)
			{
				_selectedNodeGuid = base.Arguments.GetString("SELECTED_NODEGUID");
			}
			
			// The task is not awaited, so the tiles are added whenever it gets to run, possibly
			// after OnCreateView has returned.
			Task _build_dashboard_task = Task.Run(() =>
			{
				build_dashboard();
			});
			
			return view;
		}
		
		/// <summary>
		/// Makes one tile per setup area. WIDGET_TYPE sets the tile's colours, icon and click
		/// action, WIDGET_TITLE and WIDGET_FOOTER its text. Replace swaps out whatever a container
		/// already holds, so running this again does not stack tiles.
		/// </summary>
		protected void build_dashboard()
		{
			String _strResult = String.Empty;
			
			// Sent as SENDER to every tile. cl_frag_setupWidget reads neither SENDER nor
			// SENDER_TYPE, and DASHBOARD_POSITION is never set here, so it reads as null there.
			String _senderFragment = "SYSTEM_SETUP";
			
			try
			{	
				//build default dashboard setup widget
				Android.Support.V4.App.FragmentManager _setupWidgetMgr = FragmentManager;
				
				Bundle _setupDashboardData = new Bundle();
				_setupDashboardData.PutString("NODE_GUID",_selectedNodeGuid);
				// Must match a case in cl_frag_setupWidget's switches, or the tile keeps default
				// colours and ignores clicks.
				_setupDashboardData.PutString("WIDGET_TYPE","DASHBOARD_SETUP");
				_setupDashboardData.PutString("WIDGET_TITLE","Default Dashboard");
				_setupDashboardData.PutString("WIDGET_FOOTER","SETUP");
				_setupDashboardData.PutString("SENDER_TYPE","SYSTEM_SETUP");
				_setupDashboardData.PutString("SENDER",_senderFragment);
				
				cl_frag_setupWidget _setupDashboardWidget = new cl_frag_setupWidget();
				
				_setupDashboardWidget.Arguments = _setupDashboardData;
				
				// Tag "DASHBOARD_SETUP" names this tile for later FindFragmentByTag lookups. Some
				// tags differ from their WIDGET_TYPE, such as GPS_SETUP for GPS_MESSAGE.
				FragmentManager.BeginTransaction().Replace(Resource.Id.frag_systemSetup_setupWidget1, _setupDashboardWidget, "DASHBOARD_SETUP").Commit();
				
				//build gps message setup widget
				Bundle _setupGPSMessageData = new Bundle();
				_setupGPSMessageData.PutString("NODE_GUID",_selectedNodeGuid);
				_setupGPSMessageData.PutString("WIDGET_TYPE","GPS_MESSAGE");
				_setupGPSMessageData.PutString("WIDGET_TITLE","GPS Messaging");
				_setupGPSMessageData.PutString("WIDGET_FOOTER","SETUP");
				_setupGPSMessageData.PutString("SENDER_TYPE","SYSTEM_SETUP");
				_setupGPSMessageData.PutString("SENDER",_senderFragment);
				
				cl_frag_setupWidget _setupGPSMessageWidget = new cl_frag_setupWidget();
				
				_setupGPSMessageWidget.Arguments = _setupGPSMessageData;
				
				// The GPS tile goes into the second container.
				FragmentManager.BeginTransaction().Replace(Resource.Id.frag_systemSetup_setupWidget2, _setupGPSMessageWidget, "GPS_SETUP").Commit();
				
				//build alarms setup widget
				Bundle _setupAlarmsData = new Bundle();
				_setupAlarmsData.PutString("NODE_GUID",_selectedNodeGuid);
				_setupAlarmsData.PutString("WIDGET_TYPE","ALARMS_SETUP");
				_setupAlarmsData.PutString("WIDGET_TITLE","Alarms & Notifications");
				_setupAlarmsData.PutString("WIDGET_FOOTER","SETUP");
				_setupAlarmsData.PutString("SENDER_TYPE","SYSTEM_SETUP");
				_setupAlarmsData.PutString("SENDER",_senderFragment);
				
				cl_frag_setupWidget _setupAlarmsWidget = new cl_frag_setupWidget();
				_setupAlarmsWidget.Arguments = _setupAlarmsData;
				
				// The alarms tile goes into the third container.
				FragmentManager.BeginTransaction().Replace(Resource.Id.frag_systemSetup_setupWidget3, _setupAlarmsWidget, "ALARMSNOTIFY_SETUP").Commit();
				
				//build tanks setup widget
				Bundle _setupTanksData = new Bundle();
				_setupTanksData.PutString("NODE_GUID",_selectedNodeGuid);
				_setupTanksData.PutString("WIDGET_TYPE","TANK_SETUP");
				_setupTanksData.PutString("WIDGET_TITLE","Water Tanks");
				_setupTanksData.PutString("WIDGET_FOOTER","SETUP");
				_setupTanksData.PutString("SENDER_TYPE","SYSTEM_SETUP");
				_setupTanksData.PutString("SENDER",_senderFragment);
				
				cl_frag_setupWidget _setupTanksWidget = new cl_frag_setupWidget();
				_setupTanksWidget.Arguments = _setupTanksData;
				
				// The water-tank tile goes into the fourth container.
				FragmentManager.BeginTransaction().Replace(Resource.Id.frag_systemSetup_setupWidget4, _setupTanksWidget, "TANKS_SETUP").Commit();
				
				//build battery/power setup widget
				Bundle _setupBatteryPowerData = new Bundle();
				_setupBatteryPowerData.PutString("NODE_GUID",_selectedNodeGuid);
				_setupBatteryPowerData.PutString("WIDGET_TYPE","BATTERYPOWER_SETUP");
				_setupBatteryPowerData.PutString("WIDGET_TITLE","Battery & Power");
				_setupBatteryPowerData.PutString("WIDGET_FOOTER","SETUP");
				_setupBatteryPowerData.PutString("SENDER_TYPE","SYSTEM_SETUP");
				_setupBatteryPowerData.PutString("SENDER",_senderFragment);
				
				cl_frag_setupWidget _setupBatteryPowerWidget = new cl_frag_setupWidget();
				_setupBatteryPowerWidget.Arguments = _setupBatteryPowerData;
				
				// The battery tile goes into the fifth container.
				FragmentManager.BeginTransaction().Replace(Resource.Id.frag_systemSetup_setupWidget5, _setupBatteryPowerWidget, "BATTERYPOWER_SETUP").Commit();
				
			}
			catch (Exception ex)
			{
				// Errors are only written to the console. Tiles committed before the failure stay
				// in place and the rest are missing.
				Console.WriteLine(ex.Message);
			}
		}	
	}
}
