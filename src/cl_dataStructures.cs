/*
 * Declares plain data containers for device registration, remote commands, weather, node readings,
 * node configuration, dashboard layout and TCP command messages. The types hold values and have no
 * methods, so the code that fills and reads them decides what counts as valid or missing.
 * _nodesDataClass and _nodesConfigClass are the roots of two trees, one of live readings and
 * alarms and one of configuration, that reach their parts through fields and Lists. The types
 * declared as structs are value types: assigning or passing one copies its fields, while the
 * classes are shared by reference. Most values, numeric ones included, are held as strings.
 */
using System.Collections.Generic;

namespace ixraLix
	{

	/// <summary>
	/// Every type below is nested in this class, so callers must qualify them, for example
	/// cl_dataStructures.weatherData.
	/// </summary>
	public class cl_dataStructures{	

		/// <summary>
		/// The outer class has no fields, so an instance carries no data, and the nested types can
		/// be created without one.
		/// </summary>
		public cl_dataStructures() {}
			
		/// <summary>
		/// Like the other response types, this pairs result and message strings; registrationGuid
		/// stays null unless the code building the response sets it.
		/// </summary>
		public class wcf_deviceRegistrationResponse{
			public string result;
			public string message;
			public string registrationGuid;
		}

		/// <summary>
		/// cmd_stream and cmd_resultStream are plain strings, and nothing in this class parses or
		/// checks their contents.
		/// </summary>
		public class wcf_getRemoteCommandResponse{ 
			public string result;
			public string message;
			public string cmd_stream;
			public string cmd_resultStream;
		}

		/// <summary>
		/// Uses the same result and message pair as the other responses, plus cmd_guid, which is
		/// null when never assigned.
		/// </summary>
		public class wcf_sendRemoteCommandResponse{ 
			public string result;
			public string message;
		public string cmd_guid;
		}

		/// <summary>
		/// Unlike the other types here, its members are auto-properties rather than fields, so
		/// reflection or serialization code that reads only fields, or only properties, treats it
		/// differently.
		/// </summary>
		public class remoteAccessRegistrationData{
			public string status {get; set;}
			public string message {get; set;}
			public string registrationKey {get; set;}
			public string ssid {get; set;}
		}

		/// <summary>
		/// All readings are strings, so a value never filled in, such as rain_3h, is null rather
		/// than zero, and any arithmetic needs parsing first.
		/// </summary>
		public class weatherData{ 
			public string humidity;
			public string pressure; 
			public string temp;
			public string temp_max;
			public string temp_min;
			public string name;
			public string rain_3h;
			public string country;	
			public string description;
			public string main;
			public string wind_degrees; 
			public string wind_speed; 
			public string wind_name; 
			public string wind_direction; 	
		}


		/// <summary>
		/// Unlike most types here, percent and voltage are numeric, so an unfilled instance reads 0
		/// and 0.0 rather than null.
		/// </summary>
		public class sabre_battery_SOC{
			public string batteryType;
			public int percent;
			public double voltage;
			public double specificGravity;
			public string displayColor;
		}

		/// <summary>
		/// temp_c and temp_f are set independently, and nothing here keeps the two in step.
		/// </summary>
		public class _nodeTemperatureClass{
			public string temp_c;
			public string temp_f;
		}

		/// <summary>
		/// Hemisphere letters are held apart from their values (g_LAT with g_LAT_NS, g_LON with
		/// g_LON_EW), and g_ALT_unit goes with g_ALT, so a position needs each pair read together.
		/// </summary>
		public class _nodeGPSClass{
			public string g_utc;
			public string g_LAT;
			public string g_LAT_NS;
			public string g_LON;
			public string g_LON_EW;
			public string g_SATS;
			public string g_DOP;
			public string g_ALT;
			public string g_ALT_unit;
			public string g_speed;
		}

        /// <summary>
        /// Every battery, solar, aux and ac figure is a string, so readers must parse them and
        /// handle null for fields the source did not send.
        /// </summary>
        public class _nodePowerDataClass
        {
            public string bat_current;
            public string bat_voltage;
            public string bat_power;
			public string aux_current;
			public string sol_current;
			public string sol_voltage;
			public string sol_power;
			public string bat_soc;
			public string bat_discharge;
			public string bat_charge;
			public string bat_capacity;
			public string ac_current;
			public string bat_type;
		}

		/// <summary>
		/// Sixteen flags, relay0 to relay15; bool fields default to false, so a fresh instance
		/// reports every relay as false until set.
		/// </summary>
		public class _nodeRelayStateClass 
		{
			public bool relay0 ;
			public bool relay1 ;
			public bool relay2 ;
			public bool relay3 ;
			public bool relay4 ;
			public bool relay5 ;
			public bool relay6 ;
			public bool relay7 ;
			public bool relay8 ;
			public bool relay9 ;
			public bool relay10 ;
			public bool relay11 ;
			public bool relay12 ;
			public bool relay13 ;
			public bool relay14 ;
			public bool relay15 ;
		}

		/// <summary>
		/// Holds four channels, channel0 to channel3, while _nodeConfig_ADC0MappingClass describes
		/// eight.
		/// </summary>
		public class _nodeADC_0Class{
			public string channel0;
			public string channel1;
			public string channel2;
			public string channel3;
		}

		/// <summary>
		/// alarm_nodeGuid ties each alarm record to a node by its guid string rather than by an
		/// object reference.
		/// </summary>
		public class _nodeAlarmsClass{
			public string alarm_nodeGuid;
			public string alarm_guid;
			public string alarm_name;
			public string alarm_status;
			public string alarm_interface;
			public string alarm_type;
			public string alarm_datetime;
			public string alarm_tag;
			public string alarm_title;
		}

		/// <summary>
		/// Root of one node's readings; each nested object and both Lists are null until assigned,
		/// so readers must check before dereferencing them.
		/// </summary>
		public class _nodesDataClass
		{
			public string node_guid;
			public string node_name;
			public string node_dateTime;
			public string node_hardwareVersion;
			public string node_softwareVersion;
			public string node_osVersion;
			public string node_status;
			public string node_networkAddress;
			public string node_lastUpdated;
			public _nodeTemperatureClass node_temperatureData;
			public _nodeGPSClass node_gpsdata;
            public _nodePowerDataClass node_powerData;
			public _nodeRelayStateClass node_relaysState;
			public _nodeADC_0Class node_adc0Data;
			/// <summary>
			/// node_Alarms and node_AlarmLog share one element type, so an alarm record can sit in
			/// either list unchanged.
			/// </summary>
			public List<_nodeAlarmsClass> node_Alarms;
			public List<_nodeAlarmsClass> node_AlarmLog;
		}

		/// <summary>
		/// Carries only a guid and a name, enough to list nodes without their readings or
		/// configuration.
		/// </summary>
		public class _nodesListClass
		{
			public string node_guid;
			public string node_name;
		}

		/// <summary>
		/// Root of one node's configuration; every section is a separate reference that starts out
		/// null.
		/// </summary>
		public class _nodesConfigClass
		{
			public string node_guid;
			public string node_name;
			public string node_status;
			public string node_registration;
			public string node_networkAddress;
			public _nodeConfig_BatteryConfigClass _batteryConfig;
			public _nodeConfig_PowerConfigClass _powerConfig;
			public _nodeConfig_RemoteSwitchingConfigClass _remoteSwitchingConfig;
			public _nodeConfig_CameraConfigClass _cameraConfig;
			public _nodeConfig_GPSConfigClass _gpsConfig;
			public _nodeConfig_SensorNodeConfigClass _sensorNodeConfig;
			public _nodeConfig_Adc0ConfigClass _adc0Config;
			public _nodeConfig_RelayConfigClass _relayConfig;
            public List<_nodeConfig_AlarmsConfigClass> _alarmsConfig;
            public _nodeConfig_RelayMappingClass _relayMapping;
            public _nodeConfig_RelayGroupingClass _relayGrouping ;
			public _nodeConfig_ADC0MappingClass _ADC0Mapping ;
			public _nodeConfig_ADC1MappingClass _ADC1Mapping ;
			/// <summary>
			/// Holds structs, so components[i].name = x does not compile; the element has to be
			/// copied out, changed and written back.
			/// </summary>
			public List<_componentCommandStructure> components;
		}

		/// <summary>
		/// Capacity is held as the string battery_ah, not as a number.
		/// </summary>
		public class _nodeConfig_BatteryConfigClass
		{
			public string battery_type ; 
			public string battery_ah ;
			 
		}

			/// <summary>
			/// The enable flags are strings, not bools, so their accepted values are set by the
			/// code that writes and reads them.
			/// </summary>
			public class _nodeConfig_PowerConfigClass
		{
			public string canbus_enabled  ; 
			public string sabre_enabled   ; 
			public string sabre_ch0_name  ; 
			public string sabre_ch1_name  ; 
			 
		}

		/// <summary>
		/// This map_option and map_value pair is repeated in two other mapping types; being
		/// distinct types, they cannot be swapped without copying.
		/// </summary>
		public class _nodeConfig_RemoteSwitchingConfigMappingClass
		{
			public string map_option  ; 
			public string map_value   ; 
		}

		/// <summary>
		/// Six separate lists, _switch_0_maps to _switch_5_maps, one per switch rather than a
		/// single indexed collection.
		/// </summary>
		public class _nodeConfig_RemoteSwitchingConfigClass
		{
			public string option ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_0_maps  ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_1_maps  ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_2_maps  ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_3_maps  ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_4_maps  ; 
			public List<_nodeConfig_RemoteSwitchingConfigMappingClass> _switch_5_maps  ; 
		}

		public class _nodeConfig_CameraConfigClass
		{
			public string option       ; 
			public string hw_interface ; 
			public string ipAddress    ; 
		}

		public class _nodeConfig_GPSConfigClass
		{
			public string option   ; 
			public string type     ; 
			public string port     ; 
			public string baud     ; 
			public string nmea_mode ; 
			public string log_period ; 
			public string log_to_file ; 
			public string log_to_web  ; 
		}

		/// <summary>
		/// Shares the log_period, log_to_file and log_to_web fields with the GPS configuration,
		/// again all as strings.
		/// </summary>
		public class _nodeConfig_TEMPConfigClass
		{
			public string option     ; 
			public string name       ; 
			public string name_int   ; 
			public string log_period ; 
			public string log_to_file ; 
			public string log_to_web 
			;     
		}

		public class _nodeConfig_IRRXConfigClass
		{
			public string option ; 
			public string name   ; 
		}

		/// <summary>
		/// device_guid repeats the guid of the owning device entry, linking each command back to it
		/// by value.
		/// </summary>
		public class _nodeConfig_IRTXCommandsConfigClass
		{
		public string device_guid ; 
		public string commandName ; 
		public string commandCode ; 
		}

		/// <summary>
		/// A device owns its command list, which is null until assigned.
		/// </summary>
		public class _nodeConfig_IRTXDevicesConfigClass
		{
			public string device_guid ; 
			public string name        ; 
			public string type        ; 
			public List<_nodeConfig_IRTXCommandsConfigClass> _irtxCommandsConfig  ; 
		}

		/// <summary>
		/// Forms a three-level tree: this configuration holds devices, and each device holds its
		/// commands.
		/// </summary>
		public class _nodeConfig_IRTXConfigClass
		{
			public string option ; 
			public string name   ; 
			public List<_nodeConfig_IRTXDevicesConfigClass> _irtxDevicesConfig  ; 
		}

		public class _nodeConfig_AirQualityConfigClass
		{
			public string option ; 
			public string name   ; 
		}

		public class _nodeConfig_StrobeConfigClass
		{
			public string option ; 
			public string name   ; 
		}

		public class _nodeConfig_SirenConfigClass
		{
			public string option ; 
			public string name   ; 
		}

		/// <summary>
		/// Groups the sensor sections under one option; each section is a separate reference that
		/// may be null.
		/// </summary>
		public class _nodeConfig_SensorNodeConfigClass
		{
			public string option ; 
			public _nodeConfig_TEMPConfigClass _tempConfig ; 
			public _nodeConfig_IRRXConfigClass _irrxConfig ; 
			public _nodeConfig_IRTXConfigClass _irtxConfig ; 
			public _nodeConfig_AirQualityConfigClass _airQualityConfig ; 
			public _nodeConfig_StrobeConfigClass _strobeConfig ; 
			public _nodeConfig_SirenConfigClass _sirenConfig ; 
		}

		public class _nodeConfig_Adc0ConfigMappingClass
		{
		public string map_option ; 
		public string map_value ; 	
		}

		/// <summary>
		/// Four channel lists, channel_0_maps to channel_3_maps, matching the four channels in
		/// _nodeADC_0Class.
		/// </summary>
		public class _nodeConfig_Adc0ConfigClass
		{
			public string option ; 
			public List<_nodeConfig_Adc0ConfigMappingClass> channel_0_maps  ; 
			public List<_nodeConfig_Adc0ConfigMappingClass> channel_1_maps  ; 
			public List<_nodeConfig_Adc0ConfigMappingClass> channel_2_maps  ; 
			public List<_nodeConfig_Adc0ConfigMappingClass> channel_3_maps  ; 
		}


			/// <summary>
			/// Each entry carries both group_guid and node_guid, so one group can map channels on
			/// more than one node.
			/// </summary>
			public class _nodeConfig_RelayGroupsConfigMappingClass
			{
			public string group_guid ; 
			public string node_guid ; 
			public string map_interface ; 
			public string map_channel ; 
			public string map_option ; 
			public string map_value ; 	
			}

			/// <summary>
			/// The list of channel mappings belongs to this group; group_status is a string like
			/// the other flags.
			/// </summary>
			public class _nodeConfig_RelayGroupsConfigClass
			{
				public string group_guid ; 
				public string group_name ; 
				public string group_status ; 
				public List<_nodeConfig_RelayGroupsConfigMappingClass> _relayGroupsConfig_maps  ; 
			}

				public class _nodeConfig_RelayConfigMappingClass
				{
				public string map_option ; 
				public string map_value ; 	
				}

				/// <summary>
				/// Sixteen per-channel lists, _channel_0_maps to _channel_15_maps, plus a list of
				/// relay groups in the same object.
				/// </summary>
				public class _nodeConfig_RelayConfigClass
				{
					public string option ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_0_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_1_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_2_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_3_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_4_maps;
					public List<_nodeConfig_RelayConfigMappingClass> _channel_5_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_6_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_7_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_8_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_9_maps;
					public List<_nodeConfig_RelayConfigMappingClass> _channel_10_maps;
					public List<_nodeConfig_RelayConfigMappingClass> _channel_11_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_12_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_13_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_14_maps  ; 
					public List<_nodeConfig_RelayConfigMappingClass> _channel_15_maps;		
					public List<_nodeConfig_RelayGroupsConfigClass> _relayGroupsConfig;	

				}

				/// <summary>
				/// Links an action to its alarm and node through alarm_guid and node_guid strings.
				/// </summary>
				public class _nodeConfig_AlarmActionConfigClass
				{
				public string alarm_guid ;            
				public string node_guid;              
				public string alarm_interface ;             
				public string endpoint ;              
				public string action ;            	
				}

				/// <summary>
				/// Thresholds and periods are strings in trigger and reset pairs, so comparing them
				/// with readings needs parsing on both sides.
				/// </summary>
				public class _nodeConfig_AlarmsConfigClass
				{
				public string alarm_guid;             
				public string alarm_name;             
				public string alarm_status;           
				public string alarm_interface;        
				public string alarm_interfaceChannel; 
				public string alarm_type;             
				public string alarm_condition;        
				public string alarm_triggerThreshold; 
				public string alarm_triggerPeriod;    
				public string alarm_resetThreshold;   
				public string alarm_resetPeriod;      
				public List<_nodeConfig_AlarmActionConfigClass> _alarmActionConfig  ;                              		
				}




				/// <summary>
				/// Four channels, each as a name and type pair, behind one option string.
				/// </summary>
				public class _nodeConfig_ADC1MappingClass
				{public string option;
					public string channel0_name;
					public string channel0_type;
					public string channel1_name;
					public string channel1_type;
					public string channel2_name;
					public string channel2_type;
					public string channel3_name;
					public string channel3_type;					
				}

				/// <summary>
				/// Eight channels, channel0 to channel7, each as a name and type pair.
				/// </summary>
				public class _nodeConfig_ADC0MappingClass
				{
					public string option;
					public string channel0_name;
					public string channel0_type;
					public string channel1_name;
					public string channel1_type;
					public string channel2_name;
					public string channel2_type;
					public string channel3_name;
					public string channel3_type;
					public string channel4_name;
					public string channel4_type;
					public string channel5_name;
					public string channel5_type;
					public string channel6_name;
					public string channel6_type;
					public string channel7_name ;
					public string channel7_type ;
				}

				/// <summary>
				/// Holds only an option string; the group definitions themselves are in
				/// _nodeConfig_RelayConfigClass.
				/// </summary>
				public class _nodeConfig_RelayGroupingClass
				{
				public string option;		
				}

				/// <summary>
				/// Sixteen channels, channel0 to channel15, each as a name and type pair, the same
				/// count as the relay flags.
				/// </summary>
				public class _nodeConfig_RelayMappingClass
				{public string option ;     
				 public string channel0_name ; 
				 public string channel0_type  ;  
				 public string channel1_name  ;  
				 public string channel1_type ;   
				 public string channel2_name ;   
				 public string channel2_type ;   
				 public string channel3_name ;   
				 public string channel3_type ;   
				 public string channel4_name ;   
				 public string channel4_type ;   
				 public string channel5_name ;   
				 public string channel5_type ;   
				 public string channel6_name ;   
				 public string channel6_type ;   
				 public string channel7_name ;   
				 public string channel7_type ;   
				 public string channel8_name ;   
				 public string channel8_type ;   
				 public string channel9_name ;   
				 public string channel9_type ;   
				 public string channel10_name;   
				 public string channel10_type;   
				 public string channel11_name;   
				 public string channel11_type;   
				 public string channel12_name;   
				 public string channel12_type;   
				 public string channel13_name;   
				 public string channel13_type;   
				 public string channel14_name;   
				 public string channel14_type;   
				 public string channel15_name ;   			
				 public string channel15_type ;   
				 }

	/// <summary>
	/// A value type: a copy taken from a List is independent of the stored element.
	/// </summary>
	public struct _componentCommandStructure
	{
		public string name;
		public string type;
		public string interface_name;
		public string guid;
		public string channel;
	}

	/// <summary>
	/// One layout entry; dashboardPosition and item_channel are strings, so their ordering and
	/// matching are text-based.
	/// </summary>
	public struct _dashboardlayoutStructure
		{
			public string dashboardPosition;
			public string node_guid;
			public string node_name;
			public string item_type;
			public string item_channel;
			public string item_title;
			public string item_footer;
		}


		/// <summary>
		/// Like each _return struct here, starts with result and message; a default instance has
		/// nulls for these and false for isConnected.
		/// </summary>
		public struct _returnNetworkInfo
		{
			public string result;
			public string message;
			public bool isConnected;
			public string networkType;
			public string SSID;

		}

			/// <summary>
			/// Carries the same sixteen relay flags as _nodeRelayStateClass, but as a value type
			/// with result and message added.
			/// </summary>
			public struct _returnRelayState
			{
				public string result;
				public string message;
				public bool relay0  ;
				public bool relay1  ;
				public bool relay2  ;
				public bool relay3  ;
				public bool relay4   ;
				public bool relay5  ;
				public bool relay6  ;
				public bool relay7  ;
				public bool relay8  ;
				public bool relay9  ;
				public bool relay10  ;
				public bool relay11  ;
				public bool relay12  ;
				public bool relay13  ;
				public bool relay14  ;
				public bool relay15  ;

			}

			/// <summary>
			/// The minimal result and message pair that the other _return structs extend.
			/// </summary>
			public struct _returnResponse
			{
				public string result;
				public string message;
			}

			/// <summary>
			/// Battery figures are strings, so hoursRemaining and soc need parsing before use in
			/// arithmetic.
			/// </summary>
			public struct _returnResponseBattery
			{
				public string result;
				public string message;
				public string volts;
				public string soc;
				public string hoursRemaining;
			}

		/// <summary>
		/// latitude and longitude are single strings, unlike the split value and hemisphere fields
		/// in _nodeGPSClass.
		/// </summary>
		public struct _returnResponseLocation
		{
			public string result;
			public string message;
			public string latitude;
			public string longitude;
		}

		/// <summary>
		/// Solar and load figures, all held as strings.
		/// </summary>
		public struct _returnResponsePower
			{
				public string result;
				public string message;
				public string pv_volts;
				public string pv_watts;
				public string cd_amps;
				public string cd_watts;
			}

		/// <summary>
		/// xml is an unparsed string; nothing here checks that it is well formed.
		/// </summary>
		public struct _returnResponseXml
		{
			public string result;
			public string message;
			public string xml;

		}

	/// <summary>
	/// datetime and ttl are strings, so their format and units are set by whoever fills them.
	/// </summary>
	public struct _tcpCommandHeaderStructure
		{
			public string datetime;
			public string ttl;
		}

		public struct _tcpCommandNodeDataStructure
		{
			public string node_guid;
		}

		/// <summary>
		/// Names the target component by guid, name, type, interface and channel, mirroring
		/// _componentCommandStructure.
		/// </summary>
		public struct _tcpCommandParametersStructure
		{
			public string component_guid;
			public string component_name;
			public string component_type;
			public string component_interface;
			public string component_channel;
		}

		/// <summary>
		/// Identifies the sender of a command by type, guid and network_address.
		/// </summary>
		public struct _tcpCommandSenderStructure
		{
			public string type;
			public string guid;
			public string network_address;
		}

		/// <summary>
		/// Nests its parts as struct fields, so header, sender, parameters and node_data are never
		/// null, and copying the command copies all of them.
		/// </summary>
		public struct _tcpCommandStructure
		{

			public string command ;
			public _tcpCommandHeaderStructure header ;
			public _tcpCommandSenderStructure sender ;
			public _tcpCommandParametersStructure parameters ;
			public _tcpCommandNodeDataStructure node_data ;
		}


		/// <summary>
		/// A one-field value type wrapping a single data string.
		/// </summary>
		public struct struc_udptest
		{
			public string data;
		}
	}
		

 
}
