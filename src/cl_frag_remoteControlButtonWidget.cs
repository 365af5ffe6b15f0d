/*
 * Shows one remote-control button for a device and sends its infrared command to a node when
 * pressed. OnCreateView reads the button and device details from the arguments and wires the click
 * handler. OnResume starts a background loop that, every two seconds, rebuilds the title, footer
 * and on/off image ids, but only while the tag-named sender fragment is visible or on the first
 * pass. A press goes straight to button_click on the WIFI_SABRE network type; otherwise it needs a
 * remote-access registration and a confirming dialog. button_click runs on its own thread: it
 * shows the pressed image, sends the command through cl_commands_tcp, and after 500 ms shows the
 * idle image again.
 */
using System;
using System.Text;
using System.Timers;
using System.Threading.Tasks;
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

namespace ixraLix
{
	public class cl_frag_remoteControlButtonWidget : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// All filled from the arguments in OnCreateView and left null when there are none.
		/// _device_type and _button_name pick the labels and images, _sender_frag is the fragment
		/// tag whose visibility gates refreshes, and _node_guid, _button_name, _device_name and
		/// _device_type are passed on to the command.
		/// </summary>
		private string _dashboard_position, _node_guid, _node_name, _button_command_id, _button_name, _button_code, _device_type, _device_name, _sender_type, _sender_frag;
		
		/// <summary>
		/// Drawable ids for the pressed and idle images. Only the refresh loop writes them, on the
		/// background task; button_click and the UI-thread callbacks read them. They are 0 until a
		/// pass assigns them.
		/// </summary>
		private int _on_buttonImageResource, _off_buttonImageResource;
		
		/// <summary>
		/// Loop condition for updateFragmentData. OnResume sets it true and OnPause sets it false,
		/// so the loop stops at its next check, up to one 2-second sleep after a pause.
		/// </summary>
		private bool _isRunning = false;
		
		/// <summary>
		/// Kept so OnResume can tell whether a refresh loop is still alive before starting another.
		/// </summary>
		private Task _updateFragmentData_task;
		
		private ImageView _image;
		
		#region activityState_eventHandlers
		
		public override void OnStart()
		{
			base.OnStart();
		}
		
		public override void OnPause()
		{
			// Only signals the loop; nothing waits for the background task to finish.
			_isRunning = false;
			base.OnPause(); 
		}
		
		public override void OnResume()
		{
			// Set before the task is started so the loop's first check already sees true.
			_isRunning = true;
			
			Boolean _startTask = false;
			
			// A new loop starts only when there is no task or the previous one has completed. If
			// pause and resume come within one sleep, the old loop has not yet seen false and is
			// still running; it finds _isRunning true again and carries on, so no second loop is
			// made.
			if (_updateFragmentData_task != null)
			{ 
				if (_updateFragmentData_task.IsCompleted)
				{
					_startTask = true;
				}
			}
			else
			{
				_startTask = true;
			}
			if (_startTask)
			{
				// Runs the loop on a thread-pool thread; every view change inside it goes through
				// RunOnUiThread.
				_updateFragmentData_task = System.Threading.Tasks.Task.Run(() =>
				{
					updateFragmentData();
				});
			}
			
			base.OnResume();
		}
		#endregion
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, 
			Bundle savedInstanceState)
		{
			
			// Inflated without attaching; the returned view becomes the fragment's View, which the
			// refresh loop later searches for the title and footer.
			View view = inflater.Inflate(Resource.Layout.layout_remotecontrolbuttonwidget, container, false);
			
			_image = view.FindViewById<ImageView>(Resource.Id.buttonImage);
			
			if (base.Arguments != null)
			{
				_dashboard_position = base.Arguments.GetString("DASHBOARD_POSITION");
				_node_guid = base.Arguments.GetString("NODE_GUID");
				_node_name = base.Arguments.GetString("NODE_NAME");
				_button_command_id = base.Arguments.GetString("BUTTON_COMMAND_ID");
				_button_name = base.Arguments.GetString("BUTTON_NAME");
				_button_code = base.Arguments.GetString("BUTTON_CODE");
				_device_name = base.Arguments.GetString("DEVICE_NAME");
				_device_type = base.Arguments.GetString("DEVICE_TYPE");
				_sender_type = base.Arguments.GetString("SENDER_TYPE");
				_sender_frag = base.Arguments.GetString("SENDER");
			}

			
			// The network type decides the path: the WIFI_SABRE type sends at once, and any other
			// type is treated as a remote send that must be confirmed.
			_image.Click += delegate 
			{
				// A remote send needs a non-empty act_dashboard.remoteAccessRegistrationGUID; null
				// and empty both end in the same "not setup" toast.
				if (act_dashboard.currentNetworkType != "WIFI_SABRE")
				{
					if (act_dashboard.remoteAccessRegistrationGUID != null)
					{
						if (act_dashboard.remoteAccessRegistrationGUID.Length > 0)
						{
							// The dialog is built on the UI thread. Only Ok calls button_click;
							// Cancel just shows a short toast.
							base.Activity.RunOnUiThread(() => 
							{
								Android.App.AlertDialog.Builder _builder = null;
								_builder = new AlertDialog.Builder(base.Activity);
								AlertDialog _alert = null;

								_builder.SetTitle("Remote Action");
								_builder.SetMessage("You are about to activate this switch remotely using the mobile network.\nPlease note that it may take a few minutes for this to occur.\nAre you sure you want to do this?");
								_builder.SetPositiveButton("Ok", (senderAlert, args) => 
								{
									button_click(_button_name, _button_code);
								});
								_builder.SetNegativeButton("Cancel", (senderAlert, args) => 
								{
									Toast.MakeText(base.Activity, "Remote Action Cancelled!", ToastLength.Short).Show();
								});
									
								_alert = _builder.Create();
								_alert.Show();	
							});
						}
						else
						{
							base.Activity.RunOnUiThread(() => 
							{
								Toast.MakeText(base.Activity, "Remote Access Registration Not Setup", ToastLength.Long).Show();
							});
						}
					}
					else
					{
						base.Activity.RunOnUiThread(() => 
						{
							Toast.MakeText(base.Activity, "Remote Access Registration Not Setup", ToastLength.Long).Show();
						});
					}
				}
				else
				{
					// Sends directly, with no confirmation.
					button_click(_button_name, _button_code);
				}
				
			};
			
			return view;
		}
		
		/// <summary>
		/// Loops until _isRunning is false. Each pass, when allowed, derives the display texts and
		/// image ids from the device type and button name, applies them on the UI thread, then
		/// sleeps 2 seconds.
		/// </summary>
		private void updateFragmentData()
		{
			cl_genFunctions _genFunc = new cl_genFunctions();
			// Forces the first pass to refresh even if the sender fragment is already hidden.
			// Later passes refresh only while it is visible.
			Boolean _firstrun = true;	//assume first time it will not be hidden as it is just opened
			
			while (_isRunning)
			{
				if (_sender_frag != null)
				{
					if (_sender_frag.Length > 0)
					{
						Android.Support.V4.App.FragmentManager _fragMgr = FragmentManager;
						// Finds the hosting fragment by the tag passed in the SENDER argument.
						Android.Support.V4.App.Fragment _senderFragment = _fragMgr.FindFragmentByTag(_sender_frag);
						
						if (!_senderFragment.IsHidden || _firstrun)
						{
							_firstrun = false;
							
							TextView _title_text = View.FindViewById<TextView>(Resource.Id.buttonTitle);
							TextView _footer_text = View.FindViewById<TextView>(Resource.Id.buttonFooter);
							
							String displayTitleText = String.Empty;
							String displayFooterText = String.Empty;
							
							String deviceDisplayName = String.Empty;
							
							// Turns the device type into a short prefix, case-insensitively. For
							// example "television" becomes "TELEVISION" and maps to "TV". Unlisted
							// types use the device name instead.
							switch (_device_type.ToUpper())
							{
								case "TELEVISION":
									deviceDisplayName = "TV";
								break;
								case "AIR_CONDITIONER":
									deviceDisplayName = "AIR";
								break;
								case "MEDIA_PLAYER":
									deviceDisplayName = "MP";
								break;
								case "SATELLITE_RECEIVER":
									deviceDisplayName = "SAT";
								break;
								default:
									deviceDisplayName = _device_name;
								break;
							}
							
							
							// Picks title, footer and image pair by button name. For example
							// "volume_up" on a TV gives title "TV VOLUME" and footer "UP".
							// REMOTE_EXIT and unlisted names leave both texts empty and keep the
							// image ids from earlier.
							switch (_button_name.ToUpper())
							{
								case "POWER_ON":
									displayTitleText = deviceDisplayName + " POWER";
									displayFooterText = "ON";
									_on_buttonImageResource = Resource.Drawable.remote_power_on_on;
									_off_buttonImageResource = Resource.Drawable.remote_power_on_off;
								break;
								
								case "POWER_OFF":
									displayTitleText = deviceDisplayName + " POWER";
									displayFooterText = "OFF";
									_on_buttonImageResource = Resource.Drawable.remote_power_off_on;
									_off_buttonImageResource = Resource.Drawable.remote_power_off_off;
								break;
								
								case "VOLUME_UP":
									displayTitleText = deviceDisplayName + " VOLUME";
									displayFooterText = "UP";
									_on_buttonImageResource = Resource.Drawable.remote_volume_up_on;
									_off_buttonImageResource = Resource.Drawable.remote_volume_up_off;
								break;
								
								case "VOLUME_DOWN":
									displayTitleText = deviceDisplayName + " VOLUME";
									displayFooterText = "DOWN";
									_on_buttonImageResource = Resource.Drawable.remote_volume_down_on;
									_off_buttonImageResource = Resource.Drawable.remote_volume_down_off;
								break;
								
								case "CHANNEL_UP":
									displayTitleText = deviceDisplayName + " CHANNEL";
									displayFooterText = "UP";
									_on_buttonImageResource = Resource.Drawable.remote_channel_up_on;
									_off_buttonImageResource = Resource.Drawable.remote_channel_up_off;
								break;
								
								case "CHANNEL_DOWN":
									displayTitleText = deviceDisplayName + " CHANNEL";
									displayFooterText = "DOWN";
									_on_buttonImageResource = Resource.Drawable.remote_channel_down_on;
									_off_buttonImageResource = Resource.Drawable.remote_channel_down_off;
								break;
								
								case "TEMPERATURE_UP":
									displayTitleText = deviceDisplayName + " TEMP";
									displayFooterText = "UP";
									_on_buttonImageResource = Resource.Drawable.remote_temp_up_on;
									_off_buttonImageResource = Resource.Drawable.remote_temp_up_off;
								break;
								
								case "TEMPERATURE_DOWN":
									displayTitleText = deviceDisplayName + " TEMP";
									displayFooterText = "DOWN";
									_on_buttonImageResource = Resource.Drawable.remote_temp_down_on;
									_off_buttonImageResource = Resource.Drawable.remote_temp_down_off;
								break;
								
								case "FAN_UP":
									displayTitleText = deviceDisplayName + " FAN";
									displayFooterText = "UP";
									_on_buttonImageResource = Resource.Drawable.remote_fan_up_on;
									_off_buttonImageResource = Resource.Drawable.remote_fan_up_off;
								break;
								
								case "FAN_DOWN":
									displayTitleText = deviceDisplayName + " FAN";
									displayFooterText = "DOWN";
									_on_buttonImageResource = Resource.Drawable.remote_fan_down_on;
									_off_buttonImageResource = Resource.Drawable.remote_fan_down_off;
								break;
								
								case "COOL_18_LOW":
									displayTitleText = deviceDisplayName + " COOL 18";
									displayFooterText = "18c LOW";
									_on_buttonImageResource = Resource.Drawable.remote_cool_18_low_on;
									_off_buttonImageResource = Resource.Drawable.remote_cool_18_low_off;
								break;
								
								case "COOL_18_HIGH":
									displayTitleText = deviceDisplayName + " COOL 18";
									displayFooterText = "18c HIGH";
									_on_buttonImageResource = Resource.Drawable.remote_cool_18_high_on;
									_off_buttonImageResource = Resource.Drawable.remote_cool_18_high_off;
								break;
								
								case "COOL_21_LOW":
									displayTitleText = deviceDisplayName + " COOL 21";
									displayFooterText = "21c LOW";
									_on_buttonImageResource = Resource.Drawable.remote_cool_21_low_on;
									_off_buttonImageResource = Resource.Drawable.remote_cool_21_low_off;
								break;
								
								case "COOL_21_HIGH":
									displayTitleText = deviceDisplayName + " COOL 21";
									displayFooterText = "21c HIGH";
									_on_buttonImageResource = Resource.Drawable.remote_cool_21_high_on;
									_off_buttonImageResource = Resource.Drawable.remote_cool_21_high_off;
								break;
								
								case "HOT_25_LOW":
									displayTitleText = deviceDisplayName + " HOT 25";
									displayFooterText = "25c LOW";
									_on_buttonImageResource = Resource.Drawable.remote_hot_25_low_on;
									_off_buttonImageResource = Resource.Drawable.remote_hot_25_low_off;
								break;
								
								case "HOT_25_HIGH":
									displayTitleText = deviceDisplayName + " HOT 25";
									displayFooterText = "25c HIGH";
									_on_buttonImageResource = Resource.Drawable.remote_hot_25_high_on;
									_off_buttonImageResource = Resource.Drawable.remote_hot_25_high_off;
								break;
								
								case "REMOTE_EXIT":
								break;
							}
							
							base.Activity.RunOnUiThread(() => 
							{
								// On phones the footer text is set to 20 dip, and buttons sent
								// from a REMOTE sender are also scaled 1.9 times in each
								// direction. Tablets keep the layout's sizes.
								if (!(act_dashboard.isTablet))
								{
									_footer_text.SetTextSize(Android.Util.ComplexUnitType.Dip, 20);
									
									if (_sender_type == "REMOTE")
									{
										_image.ScaleX = 1.9f;
										_image.ScaleY = 1.9f;
									}
									
								}
								_title_text.Text = displayTitleText;
								_footer_text.Text = displayFooterText;
								
								//set default off button image
								_image.SetImageResource(_off_buttonImageResource);
							});
						}
						
					}
				}
				
				// Sets the refresh rate and also how long the loop can outlive a pause.
				Thread.Sleep(2000);
			}
		}
		
		/// <summary>
		/// Sends one button press on a new thread, so the TCP call and the feedback delay stay off
		/// the UI thread. The node address is looked up from _node_guid. Failures inside the thread
		/// are shown as a long toast with the exception message.
		/// </summary>
		private void button_click(String _button, String _buttonCode)
		{
			try{
				Thread _buttonThread = new Thread(delegate()
				{
					base.Activity?.RunOnUiThread(() => 
					{
					//set pressed button image
					_image.SetImageResource(_on_buttonImageResource);
					});

					//build command object and send
					try
					{
						String _node_networkAddress;
						cl_genFunctions _genFunc = new cl_genFunctions();
						cl_commands_tcp _commands_tcp = new cl_commands_tcp();
						
						// If the address comes back empty, no command is sent, but the delay and
						// the switch back to the idle image still run.
						_node_networkAddress = _genFunc.getNodeIP(_node_guid);
						
						if (_node_networkAddress.Length > 0)
						{
							cl_dataStructures._returnResponse _response = _commands_tcp.tcp_command_LIRC_COMMAND(_node_networkAddress,_node_guid,_button, _device_name, _device_type);
							
							
							// An ERROR result is turned into an exception so the catch below shows
							// its message. In that case the pressed image is not switched back.
							if (_response.result == "ERROR")
							{
								throw new Exception(_response.message);
							}
						}
						
						// Keeps the pressed image on screen for about half a second before it is
						// reset.
						Thread.Sleep(500);
						
						// The fragment may have been detached during the send. The null check
						// skips the image reset instead of calling through a missing activity.
						if (base.Activity != null)
						{
							base.Activity.RunOnUiThread(() =>
							{
								//set default off button image
								_image.SetImageResource(_off_buttonImageResource);
							});
						}
					}
					catch (Exception ex_lircRemote)
					{
						base.Activity?.RunOnUiThread(() => 
						{
							Toast.MakeText(base.Activity, ex_lircRemote.Message, ToastLength.Long).Show();	
						});
					}
				});
				
				// The outer try covers only creating and starting the thread. Errors raised while
				// the thread runs are handled by the inner catch.
				_buttonThread.Start();
			}
			catch (Exception ex)
			{base.Activity.RunOnUiThread(() => 
				{
					Toast.MakeText(this.Activity, "Error: " + ex.Message, ToastLength.Long).Show();
				});
			}
		}
		
	}
}
