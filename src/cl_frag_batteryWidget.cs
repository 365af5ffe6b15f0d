/*
 * Shows one node's battery voltage on the dashboard, with a charge-level image and a footer that
 * rotates between charging source, charge state and remaining time. OnCreateView reads the node
 * and sender tag from the arguments and sends taps to the hosting dashboard activity. OnResume
 * sets a running flag and starts a background loop if none is alive, and OnPause clears the flag.
 * Every two seconds the loop copies the node's readings from the activity's shared node list into
 * string fields, builds the display text off the UI thread and posts the view changes through
 * RunOnUiThread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ixraLix {
	public class cl_frag_batteryWidget : Android.Support.V4.App.Fragment {
		//	attributes for the fragment arguments
		private string _dashboard_position;	//	position in the dashboard
		private string _node_guid;          //  node guid
		private string _node_name;          //  node name
		private string _item_type;          //  item type
		private string _item_channel;       //  item channel
		private string _item_title;         //  item title

		/// <summary>
		/// Raw readings copied by th_getValues; they stay null until the node is first found, and
		/// keep their last values when a lookup fails.
		/// </summary>
		private string bat_current;			//	battery current
		private string bat_voltage;			//	battery voltage
		private string bat_power;			//	battery power
		private string aux_current;			//	aux current
		private string sol_current;			//	solar current
		private string sol_voltage;			//	solar voltage
		private string sol_power;			//	solar power
		private string bat_soc;				//	battery soc
		private string bat_discharge;		//	battery discharge
		private string bat_charge;			//	battery charge
		private string bat_capacity;		//	battery capacity
		private string ac_current;			//	ac current
		private string bat_type;			//	battery type

		/// <summary>
		/// Values 0–3 show the charging mode, 4–7 the charge or capacity text and 8–11 the
		/// remaining time, so each message stays for four passes, about eight seconds.
		/// </summary>
		private int statusDisplayCounter;	//	counter to display alternating statuses

		/// <summary>
		/// Tag of the fragment whose visibility gates updates; when null or empty the loop only
		/// sleeps.
		/// </summary>
		private string _sender_frag;
		/// <summary>
		/// Set and cleared on the UI thread but read by the background loop only at the top of each
		/// pass, so one more pass can run after OnPause.
		/// </summary>
		private bool _isRunning = false;
		/// <summary>
		/// Kept so OnResume does not start a second loop while an earlier one is still alive.
		/// </summary>
		private Task _updateFragmentData_task;



		public cl_frag_batteryWidget() {
			
		}

		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,	Bundle savedInstanceState) {
			View view = inflater.Inflate(Resource.Layout.fgmt_batteryWidget, container, false);

			TextView lblTitle = view.FindViewById<TextView>(Resource.Id.lblTitle);

			// Without arguments every field stays null and the title shows nothing.
			if (this.Arguments != null) {
				_dashboard_position = this.Arguments.GetString("DASHBOARD_POSITION");
				_node_guid = this.Arguments.GetString("NODE_GUID");
				_node_name = this.Arguments.GetString("NODE_NAME");
				_item_type = this.Arguments.GetString("ITEM_TYPE");
				_item_channel = this.Arguments.GetString("ITEM_CHANNEL");
				_item_title = this.Arguments.GetString("ITEM_TITLE");
				_sender_frag = this.Arguments.GetString("SENDER");
			}

			lblTitle.Text = _item_title;

			// The cast assumes the host activity is act_dashboard.
			view.Click += delegate {
				((act_dashboard)Activity).showBatteryPower();
			};

			return view;
		}

		public override void OnStart() {
			base.OnStart();
		}

		public override void OnPause() {

			_isRunning = false;

			base.OnPause();
		}


		public override void OnResume() {
			//  start the fragment data task. bu first check if the task is running
			_isRunning = true;

			Boolean startTask = false;

			// After a quick pause and resume the old loop may still be sleeping, so it is not
			// completed and no new task starts; that loop sees _isRunning true again and carries
			// on.
			if (_updateFragmentData_task != null) {
				if (_updateFragmentData_task.IsCompleted) {
					startTask = true;
				}
			} else {
				startTask = true;
			}

			if (startTask) {
				_updateFragmentData_task = Task.Run(() => {
					updateFragmentData();
				});
			}

			base.OnResume();

		}

		void updateFragmentData() {

			while (_isRunning) {

				//  check if the fragment is hidden
				if (_sender_frag != null && _sender_frag.Length > 0) {
					FragmentManager fragMan = this.FragmentManager;
					Android.Support.V4.App.Fragment sender_frag = fragMan.FindFragmentByTag(_sender_frag);

					// While the sender fragment is hidden, the pass does nothing and the footer
					// counter does not advance.
					if (sender_frag.IsHidden == false) {
						ImageView _image = View.FindViewById<ImageView>(Resource.Id.imageView);
						TextView _value_text = View.FindViewById<TextView>(Resource.Id.txtValue);
						TextView _unit_text = View.FindViewById<TextView>(Resource.Id.lblUnit);
						TextView _footer_text = View.FindViewById<TextView>(Resource.Id.lblFooter);

						//	get the values
						th_getValues(_node_guid);

						//	then display it
						string _footerTextDisplay = string.Empty;

						string _display_batteryVolts = string.Empty;
						if (bat_voltage != null) {
							_display_batteryVolts = bat_voltage;
						}

						//  battery capacity
						string _footerBatteryCalc = string.Empty;

						// SOC shows only when the capacity, type and SOC readings are all present.
						// Otherwise the footer shows capacity, with the type when known. A failed
						// parse leaves 0, so an unreadable SOC shows "0%".
						if (bat_capacity != null) {
							double _bat_capacity_dbl = 0;
							Double.TryParse(bat_capacity, out _bat_capacity_dbl);

							if (bat_type != null) {
								if (bat_soc != null) {
									double _bat_soc_dbl = 0;
									Double.TryParse(bat_soc, out _bat_soc_dbl);
									_footerBatteryCalc = _bat_soc_dbl.ToString("0")+"%";

									// The five ranges do not overlap, so each pass posts one
									// image; for example, an SOC of "73.4" gives "73%" and the B3
									// image.
									if (_bat_soc_dbl >= 87.5) {
										this.Activity.RunOnUiThread(() => {
											_image.SetImageResource(Resource.Drawable.Image_DashboardBatteryB4);
										});
									}
									if (_bat_soc_dbl >= 62.5 && _bat_soc_dbl < 87.5 ) {
										this.Activity.RunOnUiThread(() => {
											_image.SetImageResource(Resource.Drawable.Image_DashboardBatteryB3);
										});
									}
									if (_bat_soc_dbl >= 37.5 && _bat_soc_dbl < 62.5) {
										this.Activity.RunOnUiThread(() => {
											_image.SetImageResource(Resource.Drawable.Image_DashboardBatteryB2);
										});
									}
									if (_bat_soc_dbl >= 12.5 && _bat_soc_dbl <  37.5) {
										this.Activity.RunOnUiThread(() => {
											_image.SetImageResource(Resource.Drawable.Image_DashboardBatteryB1);
										});
									}
									if (_bat_soc_dbl <  12.5) {
										this.Activity.RunOnUiThread(() => {
											_image.SetImageResource(Resource.Drawable.Image_DashboardBattery);
										});
									}

								} else {
									// A capacity of "100" gives "100AH " followed by the type
									// text.
									_footerBatteryCalc = _bat_capacity_dbl.ToString("0") + "AH "+bat_type;
								}
							} else {
								_footerBatteryCalc = _bat_capacity_dbl.ToString("0") + "AH";
							}
						} else {
							_footerBatteryCalc = "";
						}

						//  charging mode
						string _footerChargingMode = string.Empty;
						// Priority is AC, then solar, then aux; TryParse on a null reading yields
						// 0, so a missing source counts as not charging. If ac_current is null the
						// mode stays empty.
						if (ac_current != null) {
							double _ac_current_dbl = 0;
							Double.TryParse(ac_current, out _ac_current_dbl);

							if (_ac_current_dbl > 0) {
								_footerChargingMode = "AC CHARGING";
							}
							else {
								double _sol_current_dbl = 0;
								Double.TryParse(sol_current, out _sol_current_dbl);

								if (_sol_current_dbl > 0) {
									_footerChargingMode = "SOLAR CHARGING";
								}
								else {
									double _aux_current_dbl = 0;
									Double.TryParse(aux_current, out _aux_current_dbl);
									if (_aux_current_dbl > 0) {
										_footerChargingMode = "AUX CHARGING";
									} else {
										_footerChargingMode = "DISCHARGING";
									}
								}
							}
						}

						//  remaining battery time
						string _footerRemainingTime = string.Empty;
						// The discharge value is treated as minutes and capped at 1200: 150 gives
						// "2.50 HOURS", 45 gives "45 MINUTES" and 2000 gives "20.00 HOURS". A null
						// discharge gives "0 MINUTES".
						if (bat_voltage != null) {
							double _bat_discharge_dbl = 0;
							Double.TryParse(bat_discharge, out _bat_discharge_dbl);
							if (_bat_discharge_dbl > 1200) {
								_bat_discharge_dbl = 1200;
							}

							if (_bat_discharge_dbl > 60) {
								_footerRemainingTime = (_bat_discharge_dbl/60).ToString("0.00") + " HOURS";
							} else {
								_footerRemainingTime = (_bat_discharge_dbl).ToString("0") + " MINUTES";
							}
						}

						//  display the footer
						if (bat_voltage != null) {
							//  display charging mode
							if (statusDisplayCounter >= 0 && statusDisplayCounter < 4) {
								_footerTextDisplay = _footerChargingMode;
							}

							//  display battery soc
							if (statusDisplayCounter >= 4 && statusDisplayCounter < 8) {
								_footerTextDisplay = _footerBatteryCalc;
							}

							//  remaining battery time
							if (statusDisplayCounter >= 8 && statusDisplayCounter < 12) {
								// While charging, the third window repeats the charging mode,
								// because a remaining time does not apply.
								if (_footerChargingMode == "DISCHARGING") {
									_footerTextDisplay = _footerRemainingTime;
								} else {
									_footerTextDisplay = _footerChargingMode;
								}
							}
						} else {
							// Until the first voltage reading arrives, the footer shows
							// "UPDATING..." and the counter still cycles.
							_footerTextDisplay = "UPDATING...";
						}

						// View changes must run on the UI thread; phones get smaller fixed text
						// sizes, while tablets keep the layout sizes.
						this.Activity.RunOnUiThread(() => {
							if (act_dashboard.isTablet==false) {
								_value_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 50);
								_footer_text.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
							}
							_value_text.Text = _display_batteryVolts;
							_unit_text.Text = "VOLTS";
							_footer_text.Text = _footerTextDisplay;
						});

						statusDisplayCounter++;
						if (statusDisplayCounter >= 12) {
							statusDisplayCounter = 0;
						}

					}
				}
				// The two-second sleep sets the refresh rate and the footer rotation speed.
				Thread.Sleep(2000);

			}
		}

		void th_getValues(string node_guid) {

			try {
				if (act_dashboard.nodesData != null) {
					// Matches the node by guid in the activity's shared list; any exception is
					// written to the console and swallowed, so the fields keep their previous
					// readings.
					cl_dataStructures._nodesDataClass node = act_dashboard.nodesData.Find(e => e.node_guid == node_guid);
					if (node != null) {
						bat_current = node.node_powerData.bat_current;
						bat_voltage = node.node_powerData.bat_voltage;
						bat_power = node.node_powerData.bat_power;
						aux_current = node.node_powerData.aux_current;
						sol_current = node.node_powerData.sol_current;
						sol_voltage = node.node_powerData.sol_voltage;
						sol_power = node.node_powerData.sol_power;
						bat_soc = node.node_powerData.bat_soc;
						bat_discharge = node.node_powerData.bat_discharge;
						bat_charge = node.node_powerData.bat_charge;
						bat_capacity = node.node_powerData.bat_capacity;
						ac_current = node.node_powerData.ac_current;
						bat_type = node.node_powerData.bat_type;
					}
				}
			}
			catch (Exception exc) {
				Console.WriteLine(exc.Message);
			}
		}
	}
}
