/*
 * Shows a two-button safety message panel for one node and sends the chosen message to that node
 * over TCP. OnCreateView reads the node guid, title and button labels from the fragment arguments.
 * It adds a satellite or mobile suffix to the title based on the node's GPS_TYPE option, and wires
 * each footer image to send_message with BUTTON_1 or BUTTON_2. send_message runs on the UI thread
 * and only checks conditions and asks for confirmation; the network call itself runs in
 * cmd_SendGpsMessage on a new thread. Errors from either step appear as toasts.
 */
using System;
using System.Text;
using System.IO;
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

using System.Net.Sockets;
using System.Net.NetworkInformation;
using Android.Net.Wifi;
using Android.Text.Format;








namespace ixraLix
{
	public class cl_frag_GPSMessageWidget : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Node whose config option and IP are used for every check and send; it stays null when
		/// the fragment has no arguments, and in that case no click handlers are attached.
		/// </summary>
		private string _node_guid;

		/// <summary>
		/// Starts as the MESSAGE_TYPE argument, but cmd_SendGpsMessage overwrites it with the type
		/// matching the pressed button before sending.
		/// </summary>
		private string _message_type;
		private string _title;
		private string _footer_1;
		private string _footer_2;

		/// <summary>
		/// TABLET or PHONE, set in OnCreateView and sent along with each message.
		/// </summary>
		private string _device_type;





		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}


		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.frag_dashpage_location_gps_message_widget, container, false);

			TextView tv_title = view.FindViewById<TextView> (Resource.Id.txt_titlebar_locationGPS_msg_widget);

			ImageView img_footerLeft = view.FindViewById<ImageView>(Resource.Id.locationGPSMsg_img_view_footer_left);
			ImageView img_footerRight = view.FindViewById<ImageView>(Resource.Id.locationGPSMsg_img_view_footer_right);

			TextView tv_footerLeft = view.FindViewById<TextView>(Resource.Id.locationGPSMsg_txtv_footer_left);
			TextView tv_footerRight = view.FindViewById<TextView>(Resource.Id.locationGPSMsg_txtv_footer_right);


			// Cleared first, so a fragment without arguments shows blank text rather than whatever
			// text the layout holds.
			tv_title.Text = string.Empty;
			tv_footerLeft.Text = string.Empty;
			tv_footerRight.Text = string.Empty;


			if (act_dashboard.isTablet)
			{
				_device_type = "TABLET";
			}
			else
			{
				_device_type = "PHONE";				
			}


			if (Arguments != null)
			{
				_node_guid = Arguments.GetString("NODE_GUID");

				_message_type = Arguments.GetString("MESSAGE_TYPE");

				_title = Arguments.GetString("MESSAGE_TITLE");
				_footer_1 = Arguments.GetString("MESSAGE_FOOTER_BUTTON_1");
				_footer_2 = Arguments.GetString("MESSAGE_FOOTER_BUTTON_2");


				tv_title.Text = _title;
				tv_footerLeft.Text = _footer_1;
				tv_footerRight.Text = _footer_2;


				// On phones the footer icons are drawn at double size and the labels at 20sp;
				// tablets keep the layout sizes.
				if (!act_dashboard.isTablet)
				{
					img_footerLeft.ScaleX = 2;
					img_footerLeft.ScaleY = 2;

					img_footerRight.ScaleX = 2;
					img_footerRight.ScaleY = 2;

					tv_footerLeft.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
					tv_footerRight.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
				}
				


				// Check for Iridium or GPRS...
				if (isSatModemOptionEnabled())
				{
					// Only the suffix differs. With the title Safety Reporting, a tablet shows
					// "Safety Reporting - via Iridium Satellite Network" and a phone shows "Safety
					// Reporting - Satellite".
					if (act_dashboard.isTablet)
					{
						tv_title.Text = _title + " - via Iridium Satellite Network";
					}
					else
					{
						tv_title.Text = _title + " - Satellite";
					}
				}
				else
				{
					if (act_dashboard.isTablet)
					{
						tv_title.Text = _title + " - via Mobile Data Network";
					}
					else
					{
						tv_title.Text = _title + " - Mobile";
					}
				}



				// The left image sends BUTTON_1, which cmd_SendGpsMessage turns into
				// GPS_MESSAGE_OK; the right image sends BUTTON_2, which becomes GPS_MESSAGE_HELP.
				img_footerLeft.Click += (sender,e) => {

					
					send_message ("BUTTON_1");
				};

				img_footerRight.Click += (sender,e) => {

					send_message ("BUTTON_2");
				};

				
			}

					

			return view;
		}



		/// <summary>
		/// True only when the node's GPS_TYPE option is exactly RXTX; any other value gives false.
		/// </summary>
		private bool isSatModemOptionEnabled()
		{
			cl_genFunctions cl_gen = new cl_genFunctions ();
			string _val = cl_gen.config_findOption(_node_guid, "GPS_TYPE", 0, "");
			if (_val == "RXTX")
			{
				return true;
			}
			else
			{
				return false;
			}
		}




		private void send_message(string _button)
		{
			try
			{				
				cl_genFunctions cl_gen = new cl_genFunctions ();

				// GPS_TYPE is read again at click time instead of relying on the title check, so a
				// node without RXTX gets an explanation dialog and nothing is sent.
				if (cl_gen.config_findOption(_node_guid, "GPS_TYPE", 0, "") != "RXTX")
				{
					Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
					alert.SetTitle("Send Message Alert");
					alert.SetMessage("This option has not been enabled. Please contact your caravan dealer to have this option installed.");
					alert.SetNegativeButton("Cancel", (senderAlert, args) =>
					{

						Toast.MakeText(Activity, "Send Message Cancelled!", ToastLength.Short).Show();
						return;

					});

					Dialog _dialog = alert.Create();
					_dialog.Show();

					return;
				}


				// Sending also needs the dashboard's current network type to be WIFI_SABRE; on any
				// other network the method stops here with a dialog.
				if (act_dashboard.currentNetworkType != "WIFI_SABRE")
				{
					Android.App.AlertDialog.Builder _alert = new Android.App.AlertDialog.Builder(Activity);
					_alert.SetTitle("Send Message Alert");
					_alert.SetMessage("Sending of messages can only be done when connected to your caravan WiFi. Please connect and try again.");
					_alert.SetNegativeButton("Cancel", (senderAlert, args) =>
					{

						Toast.MakeText(Activity, "Send Message Cancelled!", ToastLength.Short).Show();
						return;

					});

					Dialog _dialog = _alert.Create();
					_dialog.Show();

					return;
				}



				Android.App.AlertDialog.Builder alert_confirm = new Android.App.AlertDialog.Builder(Activity);
				alert_confirm.SetTitle("Confirm Message Send");
				alert_confirm.SetMessage("You are about to send a message via the GPS network. Network costs may apply for this service.\nAre you sure you want to do this?");
				// Only Ok starts the send. It runs on a new thread so that the TCP call in
				// cmd_SendGpsMessage stays off the UI thread.
				alert_confirm.SetPositiveButton("Ok", (senderAlert, args) => {											

					// Start code to create thread here
					Thread thSendMessage = new Thread(() => cmd_SendGpsMessage(_button));
					thSendMessage.Start();
					// End of code to create thread here.							

				});
				alert_confirm.SetNegativeButton("Cancel", (senderAlert, args) => {

					Toast.MakeText(Activity, "Send Message Cancelled!", ToastLength.Short).Show();
					return;
				});

				Dialog _dialog_confirm = alert_confirm.Create();
				_dialog_confirm.Show();

			}
			catch (Exception ex)
			{
				// Any exception while building or showing the dialogs appears as a long toast
				// prefixed with "Error:".
				Activity.RunOnUiThread(() =>
				{
					Toast.MakeText(Activity, "Error: " + ex.Message, ToastLength.Long).Show();
					return;
				});
			}

		}



		/// <summary>
		/// Runs on the worker thread started from the confirm dialog. It resolves the node IP, maps
		/// the button to a message type and sends it with _device_type. An empty IP or an ERROR
		/// response is turned into an exception for the catch block; a successful send shows
		/// nothing.
		/// </summary>
		private void cmd_SendGpsMessage(string _button)
		{
			try
			{
				cl_commands_tcp cl_tcp = new cl_commands_tcp();
				cl_genFunctions cl_gen = new cl_genFunctions();
				
				string nodeIp = cl_gen.getNodeIP(_node_guid);

				// An empty IP string means the node's endpoint could not be found, and that is
				// reported through the catch block.
				if (nodeIp.Length > 0)
				{
					if (_button == "BUTTON_1")
					{
						_message_type = "GPS_MESSAGE_OK";
					}
					else
					{
						_message_type = "GPS_MESSAGE_HELP";
					}
					
					cl_dataStructures._returnResponse response = cl_tcp.tcp_command_SEND_GPS_MESSAGE (nodeIp, _node_guid, _message_type, _device_type);
					if (response.result == "ERROR")
					{
						throw new Exception(response.message);
					}
				}
				else
				{
					throw new Exception("Send Message: Error retrieving node endpoint address");
				}
			}
			catch (Exception ex)
			{
				// Activity is read once and checked, because the fragment may have been detached
				// while the send was running; in that case the error is not shown.
				Android.Support.V4.App.FragmentActivity _activity = Activity;
				if (_activity != null)
				{
					_activity.RunOnUiThread(() => {
						Toast.MakeText(_activity, ex.Message, ToastLength.Long).Show();
						return;
					});
				}
			}



		}


	}
}
