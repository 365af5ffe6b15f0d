/*
 * Shows one setup tile whose look and click action come from its WIDGET_TYPE argument.
 * OnCreateView fills the title and footer and colours the header, body and footer. It also picks
 * the icon and attaches a click handler that switches on the same type. DASHBOARD_SETUP asks for
 * confirmation, resets the dashboard and runs the template setup on a new thread. The other four
 * known types show a "not yet enabled" dialog. An unknown type keeps the layout's defaults and its
 * clicks do nothing.
 */
using System;
using System.Text;
using System.Timers;
using System.Threading;
using System.Net.Sockets;
using System.IO;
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

using Firebase.Iid;

namespace ixraLix
{
	public class cl_frag_setupWidget : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Read from the arguments. Only _widget_type is used again, by the click handler.
		/// </summary>
		private String _dashboard_position, _node_guid, _widget_type, _widget_title, _widget_footer;
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.layout_setupwidget, container, false);
			
			TextView _title_text = view.FindViewById<TextView>(Resource.Id.setupFragTitleTxt);
			TextView _footer_text = view.FindViewById<TextView>(Resource.Id.setupFragFooterTxt);
			
			ImageView _image = view.FindViewById<ImageView>(Resource.Id.setupFragImage);
			LinearLayout _footer = view.FindViewById<LinearLayout>(Resource.Id.setupFragFooter);
			RelativeLayout _body = view.FindViewById<RelativeLayout>(Resource.Id.setupFragBody);
			LinearLayout _header = view.FindViewById<LinearLayout>(Resource.Id.setupFragHeader);
			
			_footer_text.Selected = true;
			
			// Without arguments the tile keeps the layout's text and images and gets no click
			// handler.
			if (base.Arguments != null)
			{
				_dashboard_position = base.Arguments.GetString("DASHBOARD_POSITION");
				_node_guid = base.Arguments.GetString("NODE_GUID");
				_widget_type = base.Arguments.GetString("WIDGET_TYPE");
				_widget_title = base.Arguments.GetString("WIDGET_TITLE");
				_widget_footer = base.Arguments.GetString("WIDGET_FOOTER");
				
				_title_text.Text = _widget_title;
				_footer_text.Text = _widget_footer;
				
				// On phones the footer is set to 20 dip and the icon is doubled in size. Tablets
				// keep the layout's sizes.
				if (!(act_dashboard.isTablet))
				{
					_footer_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
					
					_image.ScaleX = 2.0f;
					_image.ScaleY = 2.0f;
				}
				
				// Each type has a darker header over a lighter body and footer, as opaque RGB. For
				// example, DASHBOARD_SETUP uses a header of 74,137,67 over 103,169,98.
				switch(_widget_type)
				{
					case "DASHBOARD_SETUP":
						// OnCreateView already runs on the UI thread, so RunOnUiThread here runs
						// the action right away.
						base.Activity.RunOnUiThread(() => 
						{
							_header.SetBackgroundColor(new Color(74, 137, 67));
							_body.SetBackgroundColor(new Color(103, 169, 98));
							_footer.SetBackgroundColor(new Color(103, 169, 98));
							
							_image.SetImageResource(Resource.Drawable.gp_relays);
						});
						
					break;
					case "GPS_MESSAGE":
						base.Activity.RunOnUiThread(() => 
						{
							_header.SetBackgroundColor(new Color(6, 77, 78));
							_body.SetBackgroundColor(new Color(17, 128, 129));
							_footer.SetBackgroundColor(new Color(17, 128, 129));
							
							_image.SetImageResource(Resource.Drawable.gp_gpsmessage);
						});
						
					break;
					case "ALARMS_SETUP":
						base.Activity.RunOnUiThread(() => 
						{
							_header.SetBackgroundColor(new Color(129, 20, 17));
							_body.SetBackgroundColor(new Color(213, 49, 35));
							_footer.SetBackgroundColor(new Color(213, 49, 35));
							
							_image.SetImageResource(Resource.Drawable.gp_alarms);
						});
						
					break;
					case "TANK_SETUP":
						base.Activity.RunOnUiThread(() => 
						{
							_header.SetBackgroundColor(new Color(5, 62, 107));
							_body.SetBackgroundColor(new Color(16, 88, 146));
							_footer.SetBackgroundColor(new Color(16, 88, 146));
							
							_image.SetImageResource(Resource.Drawable.gp_water_tank);
						});
						
					break;
					case "BATTERYPOWER_SETUP":
						base.Activity.RunOnUiThread(() => 
						{
							_header.SetBackgroundColor(new Color(210, 131, 2));
							_body.SetBackgroundColor(new Color(255, 159, 0));
							_footer.SetBackgroundColor(new Color(255, 159, 0));
							
							_image.SetImageResource(Resource.Drawable.gp_battery_power);
						});
						
					break;
				}
				
				// Uses the same type strings as the switch above, so a new type needs a case in
				// both switches.
				_image.Click += delegate 
				{
					switch (_widget_type)
					{
						case "DASHBOARD_SETUP":
							click_defaultDashboardSetup();
						break;
						
						case "GPS_MESSAGE":
							show_message("GPS Message Setup", "This feature is not yet enabled.");
						break;
						
						case "ALARMS_SETUP":
							show_message("Alarms Setup", "This feature is not yet enabled.");
						break;
						
						case "TANK_SETUP":
							show_message("Water Tank Setup", "This feature is not yet enabled.");
						break;
						
						case "BATTERYPOWER_SETUP":
							show_message("Battery Setup", "This feature is not yet enabled.");
						break;
					}
					
				};
			}
			
			return view;
		}
		
		/// <summary>
		/// Shows an informational dialog whose single Ok button only closes it.
		/// </summary>
		private void show_message(String _title, String _messageText)
		{
			Android.App.AlertDialog.Builder _builder = null;
			_builder = new AlertDialog.Builder(base.Activity);
			AlertDialog _alert = null;
			
			_builder.SetTitle(_title);
			_builder.SetMessage(_messageText);
			_builder.SetPositiveButton("Ok", (senderAlert, args) => 
			{
				//confirmed
				return;
			});
				
			_alert = _builder.Create();
			_alert.Show();
		}
		
		/// <summary>
		/// Asks before resetting the dashboard. On Ok, template_reset runs on the UI thread, then
		/// template_init runs on a new thread. Cancel only shows a toast.
		/// </summary>
		private void click_defaultDashboardSetup()
		{
			cl_dashTemplates _templateLibrary = new cl_dashTemplates();
			
			Android.App.AlertDialog.Builder _builder = null;
			_builder = new AlertDialog.Builder(base.Activity);
			AlertDialog _alert = null;
				
			_builder.SetTitle("Confirm Default Dashboard Setup");
			_builder.SetMessage("This will set your current dashboard back to default settings. Please ensure that your device is connected to the SABRE WIFI network before proceeding\nAre you sure you want to do this?");
			_builder.SetPositiveButton("Ok", (senderAlert, args) => 
			{
				//confirmed
				_templateLibrary.template_reset(base.Activity);
				
				// Assigned before the thread starts, so template_init has the activity as soon as
				// it runs.
				_templateLibrary._mainActivity = base.Activity;
				Thread _templateRunThread = new Thread(_templateLibrary.template_init);
				_templateRunThread.Start();
			});
			_builder.SetNegativeButton("Cancel", (senderAlert, args) => 
			{
				//cancelled event
				Toast.MakeText(base.Activity, "Dashboard Setup Cancelled!", ToastLength.Short).Show();
			});
				
			_alert = _builder.Create();
			_alert.Show();
		}
	}
}
