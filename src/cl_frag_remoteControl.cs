/*
 * Shows an infrared remote for one device kind, chosen by the fragment's tag, and fills it with
 * one child button fragment per configured command. OnCreateView inflates a layout picked by tag
 * and form factor. OnResume starts build_dashboard on a thread-pool task when no build has
 * finished and no earlier task is waiting or running. build_dashboard polls act_dashboard.nodesConfig until
 * the current node's entry appears, then walks its IRTX devices and commands and puts a
 * cl_frag_remoteControlButtonWidget into a container picked by command, tag and form factor. The
 * _isRunning and _dashboardBuilt flags, set by the lifecycle methods and by the task, decide when
 * polling stops and whether a later resume builds again.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ixraLix
{
    /// <summary>
    /// A support-library fragment whose tag (REMOTE_CONTROL_TV_A, _TV_B, _AC, _MP or _SAT) selects
    /// both its layout and which devices and command slots it fills, so one class serves all five
    /// remote kinds. The tag must be set by whoever adds the fragment, because this.Tag is read in
    /// OnCreateView and again on the background task in build_dashboard, and nothing here assigns
    /// it.
    /// </summary>
    public class cl_frag_remoteControl : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set to a fixed 7 in OnCreateView each time the view is created; the value is assigned
        /// directly, not counted from the inflated layout.
        /// </summary>
        private int _numPlaceHolders = 0;
        /// <summary>
        /// Filled from the SELECTED_NODEGUID argument in OnCreateView when the fragment has an
        /// arguments bundle; it stays null when no bundle or no such key was supplied.
        /// </summary>
        private string _selectedNodeGuid;
        private string _selectedDevice;
        /// <summary>
        /// True between OnResume and OnPause. The build loop checks it on every pass, so pausing
        /// the fragment ends a build that is still waiting for node configuration. OnResume sets it
        /// before starting the task so that the loop's first check passes.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// Becomes true only after a full pass over a node's device list in build_dashboard. It is
        /// written by the background task and read by OnResume and by the loop condition. Once it
        /// is true the build loop ends and every later OnResume skips starting a task, so a
        /// fragment instance places its buttons in one completed pass.
        /// </summary>
        private bool _dashboardBuilt = false;
        /// <summary>
        /// Holds the most recent build task so that OnResume can see whether a build is still
        /// waiting or running before starting another. When a new task is started the reference is
        /// replaced; the old task is never awaited.
        /// </summary>
        private Task _buildDashboardTask;

        /// <summary>
        /// Only forwards to the base fragment; view inflation and argument reading happen in
        /// OnCreateView.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }//function: OnCreate

        /// <summary>
        /// Inflates one of ten layouts: the outer branch picks the tablet or phone set from
        /// act_dashboard.isTablet and the inner switch picks by this.Tag. Each layout must hold the
        /// container views whose ids build_dashboard passes to Replace for the same tag and form
        /// factor, so a layout change and the container-id switches have to change together. With
        /// attachToRoot false the container only supplies layout parameters; the fragment manager
        /// attaches the returned view itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;

            // act_dashboard.isTablet is read here and again for every command inside
            // build_dashboard, so both places must see the same value for the inflated layout and
            // the chosen container ids to match.
            if (act_dashboard.isTablet)
            {
                // The tag comparison is exact and case-sensitive, like the container-id switches
                // in build_dashboard. For example, a fragment added with tag REMOTE_CONTROL_AC on
                // a tablet inflates layout_remotecontrol_ac_tablet, and the same tag on a phone
                // inflates layout_remotecontrol_ac_phone.
                switch (this.Tag)
                {
                    case "REMOTE_CONTROL_TV_A":
                        // The tablet REMOTE_CONTROL_TV_A layout; the default branch below inflates
                        // this same resource id.
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_tablet_a, container, false);
                        break;
                    case "REMOTE_CONTROL_TV_B":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_tablet_b, container, false);
                        break;
                    case "REMOTE_CONTROL_AC":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_ac_tablet, container, false);
                        break;
                    case "REMOTE_CONTROL_MP":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_mp_tablet, container, false);
                        break;
                    case "REMOTE_CONTROL_SAT":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_sat_tablet, container, false);
                        break;
                    // Any other tag, including a null one (a C# switch on a null string goes to
                    // default), falls back to the same tablet layout as REMOTE_CONTROL_TV_A, so
                    // the view is always non-null.
                    default:
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_tablet_a, container, false);
                        break;
                }//switch
            }//if
            else
            {
                // Phone layouts use resource ids different from the tablet ones above but cover
                // the same five tags and the same fallback.
                switch (this.Tag)
                {
                    case "REMOTE_CONTROL_TV_A":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_phone_a, container, false);
                        break;
                    case "REMOTE_CONTROL_TV_B":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_phone_b, container, false);
                        break;
                    case "REMOTE_CONTROL_AC":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_ac_phone, container, false);
                        break;
                    case "REMOTE_CONTROL_MP":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_mp_phone, container, false);
                        break;
                    case "REMOTE_CONTROL_SAT":
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_sat_phone, container, false);
                        break;
                    // Unknown or null tags fall back to the phone layout used for
                    // REMOTE_CONTROL_TV_A, mirroring the tablet default.
                    default:
                        view = inflater.Inflate(Resource.Layout.layout_remotecontrol_tv_phone_a, container, false);
                        break;
                }//switch
            }//else


            //get number of placeholders in fragment
            this._numPlaceHolders = 7;

            //get arguments bundle values if it is not empty
            if (this.Arguments != null)
            {
                // Arguments is null when the fragment was created without a bundle, in which case
                // this line is skipped and _selectedNodeGuid keeps its null default;
                // Bundle.GetString also returns null when the key is absent.
                this._selectedNodeGuid = this.Arguments.GetString("SELECTED_NODEGUID");
            }

            // The view is returned before any buttons exist; build_dashboard adds them later,
            // after OnResume, by replacing the contents of container views inside this view.
            return view;
        }//function: OnCreateView

        //start called
        public override void OnStart()
        {
            //base OnStart method
            base.OnStart();
        }//function: OnStart

        //resume called
        public override void OnResume()
        {
            //set running flag
            this._isRunning = true;

            // Decides whether a new build task may start. _isRunning has already been set to true
            // above, so a task started here passes its first loop check; with the order reversed,
            // the loop could see false and end at once without placing anything.
            bool startBuildDashboardTask = false;

            //build dashboard
            if (this._dashboardBuilt == false)
            {
                //if task exists
                if (this._buildDashboardTask != null)
                {
                    //if task has ended
                    if (this._buildDashboardTask.IsCompleted)
                    {
                        // An earlier task exists and has ended, for example RanToCompletion after
                        // a pause ended the polling loop or after the catch in build_dashboard
                        // handled an exception. In both cases _dashboardBuilt is still false, so a
                        // fresh build is started. A task still waiting to run is left to run, so
                        // two builds never place buttons at once.
                        startBuildDashboardTask = true;
                    }//if
                }//if
                else
                {
                    // First resume of this fragment instance: no task has been created yet, so a
                    // build starts unconditionally.
                    startBuildDashboardTask = true;
                }//else

                //check flag start task
                if (startBuildDashboardTask == true)
                {
                    //build dashboard
                    this._buildDashboardTask = Task.Run(() =>
                    {
                        // Runs the whole build on a thread-pool thread so that OnResume returns at
                        // once while the loop sleeps and polls. Exceptions are caught inside
                        // build_dashboard, so the task itself completes normally and its reference
                        // stays in _buildDashboardTask for the next resume to inspect.
                        this.build_dashboard();
                    });
                }//if
            }//if

            //call base resume method
            base.OnResume();
        }//function: OnResume

        //pause called
        public override void OnPause()
        {
            //reset running flag
            this._isRunning = false;

            //call base pause method
            base.OnPause();
        }//function: OnPause

        //build dashboard
        protected void build_dashboard()
        {
            //button container id
            int buttonContainerID = default(int);
            // Works in three stages: map this.Tag to a device type, a device id and a button
            // suffix; poll until the node entry for act_dashboard.currentNodeGuid exists, sleeping
            // 1000 ms between attempts, so buttons appear up to about a second after that entry
            // arrives; then, for every device of the matching type and every command of that
            // device, add one button fragment unless one with the same tag is already in the
            // manager. senderFlag is a copy of this.Tag that each button receives under SENDER.
            string senderFlag = string.Empty;
            // deviceType, deviceId and buttonType start empty and are filled only by the tag
            // switch below; deviceId is set only for the two television tags, since only
            // televisions are told apart by guid in the device loop.
            string deviceType = string.Empty;
            string deviceId = string.Empty;
            // buttonType becomes the suffix of every child fragment tag: POWER_ON_BUTTON plus TV
            // gives POWER_ON_BUTTONTV. That tag is how a later pass recognizes a button that is
            // already in the manager.
            string buttonType = string.Empty;

            cl_genFunctions genFunctions = new cl_genFunctions();

            // Everything below runs inside one try, so any exception ends the whole build,
            // including the polling loop, and leaves _dashboardBuilt false unless the final
            // assignment had already run.
            try
            {
                // fm is used for the FindFragmentByTag checks, while the transactions below go
                // through this.FragmentManager; both are the manager that holds this fragment, so
                // each button is added as a sibling of this fragment in that manager rather than
                // through its child fragment manager.
                Android.Support.V4.App.FragmentManager fm = this.FragmentManager;

                //bind sender flag
                senderFlag = this.Tag;

                // The tag is upper-cased here, so a tag such as remote_control_ac still maps to
                // AIR_CONDITIONER and AC. Example: REMOTE_CONTROL_TV_B sets deviceId 2, deviceType
                // TELEVISION and buttonType TVB. A null tag throws at ToUpper; the catch below
                // prints the message and the method ends with nothing placed.
                switch (senderFlag.ToUpper())
                {
                    // The first television is identified by the literal device guid 1, which the
                    // device loop compares against each entry's device_guid.
                    case "REMOTE_CONTROL_TV_A":
                        deviceId = "1";
                        deviceType = "TELEVISION";
                        buttonType = "TV";
                        break;
                    // The second television uses guid 2. Its buttonType is TVB, so its child tags,
                    // such as VOLUME_UP_BUTTONTVB, differ from the first television's.
                    case "REMOTE_CONTROL_TV_B":
                        deviceId = "2";
                        deviceType = "TELEVISION";
                        buttonType = "TVB";
                        break;
                    // No deviceId is set for this or the other non-television tags; the guid
                    // filter in the device loop applies only to TELEVISION, so every configured
                    // device of this type is processed.
                    case "REMOTE_CONTROL_AC":
                        deviceType = "AIR_CONDITIONER";
                        buttonType = "AC";
                        break;
                    case "REMOTE_CONTROL_MP":
                        deviceType = "MEDIA_PLAYER";
                        buttonType = "MP";
                        break;
                    // The satellite receiver's button suffix is SR, not SAT, so its child tags end
                    // in SR, for example FAN_DOWN_BUTTONSR.
                    case "REMOTE_CONTROL_SAT":
                        deviceType = "SATELLITE_RECEIVER";
                        buttonType = "SR";
                        break;
                }//switch

                //repeat until dashboard is built or fragment is paused
                while (this._dashboardBuilt == false && this._isRunning == true)
                {
                    //get node configuration
                    cl_dataStructures._nodesConfigClass nodeConfig = act_dashboard.nodesConfig.Find(e => e.node_guid == act_dashboard.currentNodeGuid);

                    //if node configuration is loaded
                    if (nodeConfig != null)
                    {
                        //if devices config is available
                        if (nodeConfig._sensorNodeConfig._irtxConfig._irtxDevicesConfig != null)
                        {
                            //process all devices
                            foreach (cl_dataStructures._nodeConfig_IRTXDevicesConfigClass deviceConfig in nodeConfig._sensorNodeConfig._irtxConfig._irtxDevicesConfig)
                            {
                                //check if this device is of our type
                                if (deviceConfig.type.ToUpper() == deviceType.ToUpper())
                                {
                                    //we dont want to construct TV1 remote on TV2, similarly TV2 remote on TV1, lets filter it here
                                    if (deviceType.ToUpper() == "TELEVISION" && deviceConfig.device_guid != deviceId)
                                    {
                                        // Skips television entries whose guid is not this remote's
                                        // deviceId. Example: on REMOTE_CONTROL_TV_A deviceId is 1,
                                        // so a TELEVISION entry with device_guid 2 is passed over
                                        // and only the entry with guid 1 contributes buttons. The
                                        // comparison is exact string equality, without
                                        // upper-casing.
                                        continue;
                                    }//if

                                    //run loop for all IRTX commands available
                                    foreach (cl_dataStructures._nodeConfig_IRTXCommandsConfigClass commandConfig in deviceConfig._irtxCommandsConfig)
                                    {
                                        #region XSWITCH_BLOCK
                                        // Command names are upper-cased, so power_on in the
                                        // configuration still matches POWER_ON. Every case repeats
                                        // the same three steps: choose a container id from form
                                        // factor and tag, check whether a fragment with that
                                        // command's tag is already in the manager, and if not,
                                        // replace the container's content with a new button
                                        // fragment that carries the command details in its
                                        // arguments.
                                        switch (commandConfig.commandName.ToUpper())
                                        {
                                            #region KEY_PWR_ON
                                            // POWER_ON on a tablet goes to the first id of each
                                            // tag's block of eight, for example remote_tva_slot0 for
                                            // TV_A. On a phone the same tag uses remote_tva_slot6, the
                                            // id a tablet uses for VOLUME_DOWN on TV_A, so a given
                                            // container id sits in a different place in the two
                                            // layout sets.
                                            case "POWER_ON":
                                                if (act_dashboard.isTablet)
                                                {
                                                    // The inner switches compare this.Tag exactly,
                                                    // without the upper-casing applied earlier. A tag
                                                    // that matched the first switch only after ToUpper
                                                    // matches none here, and buttonContainerID keeps
                                                    // whatever the previous command left, or 0 for the
                                                    // first command of the pass.
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot0;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    // Phone ids for each tag stay in the same block of
                                                    // eight as the tablet ids, for example AC within
                                                    // remote_ac_slot0 to remote_ac_slot7, but the position inside
                                                    // the block differs per command.
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot6;
                                                            break;
                                                    }//switch
                                                }//else

                                                // The tag check keeps a command from being placed
                                                // again: when build_dashboard runs after the manager
                                                // already holds POWER_ON_BUTTONTV, that button is
                                                // kept and no transaction is made.
                                                if (fm.FindFragmentByTag("POWER_ON_BUTTON" + buttonType) == null)
                                                {
                                                    // The bundle becomes the button's Arguments and is
                                                    // the only data handed to it: node guid and name,
                                                    // the command entry's guid, name and code, and the
                                                    // device's name and type.
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    // BUTTON_COMMAND_ID is taken from the command
                                                    // entry's device_guid field, not from the device
                                                    // entry, and is passed on unchanged.
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    // SENDER_TYPE is the constant REMOTE and SENDER is
                                                    // this fragment's tag as set, for example
                                                    // REMOTE_CONTROL_AC, so each button carries the
                                                    // remote it was placed from.
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    // A new button fragment is created per placed
                                                    // command; Arguments is assigned before the fragment
                                                    // enters a transaction, because a fragment's
                                                    // arguments cannot be set once it is attached and
                                                    // its state saved.
                                                    cl_frag_remoteControlButtonWidget power_on_button = new cl_frag_remoteControlButtonWidget();
                                                    power_on_button.Arguments = bundle;

                                                    // Replace removes whatever fragments already sit in
                                                    // buttonContainerID and adds the new one under the
                                                    // given tag; Commit schedules the transaction on the
                                                    // main thread instead of running it at once. The tag
                                                    // passed here must equal the one checked above, or
                                                    // the button would be added again on every build.
                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, power_on_button, "POWER_ON_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                // break ends only this command's case; the loop
                                                // continues with the next command of the same
                                                // device.
                                                break;
                                            #endregion
                                            #region KEY_PWR_OFF
                                            // POWER_OFF takes the fifth id of each tablet block,
                                            // for example remote_tva_slot4 for TV_A, and the last id of
                                            // each phone block, for example remote_tva_slot7 for TV_A.
                                            case "POWER_OFF":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot4;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot4;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot4;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot4;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot4;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot7;
                                                            break;
                                                    }//switch
                                                }//else

                                                // POWER_OFF_BUTTON plus the suffix is checked on its
                                                // own, so the power-on and power-off buttons of one
                                                // device are tracked separately.
                                                if (fm.FindFragmentByTag("POWER_OFF_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    // Only the tag and container passed to Replace
                                                    // decide what this fragment is placed as; the local
                                                    // variable's name plays no part.
                                                    cl_frag_remoteControlButtonWidget power_off_button = new cl_frag_remoteControlButtonWidget();
                                                    power_off_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, power_off_button, "POWER_OFF_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_VOLUP_ON
                                            // VOLUME_UP shares its container ids with
                                            // TEMPERATURE_UP in both layout sets, for example
                                            // remote_tva_slot2 on a tablet TV_A. Because Replace clears
                                            // the container, a device listing both commands ends
                                            // up with the button committed last in that slot,
                                            // while the two tags are still checked separately.
                                            case "VOLUME_UP":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot2;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot0;
                                                            break;
                                                    }//switch
                                                }//else

                                                // The tag prefix is VOLUME_UP_BUTTON, distinct from
                                                // TEMPERATURE_UP's TEMP_UP_BUTTON, so a shared
                                                // container does not make one of these commands
                                                // count as already placed for the other.
                                                if (fm.FindFragmentByTag("VOLUME_UP_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget volume_up_button = new cl_frag_remoteControlButtonWidget();
                                                    volume_up_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, volume_up_button, "VOLUME_UP_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_VOLDOWN_ON
                                            // VOLUME_DOWN uses the seventh id of each tablet
                                            // block, for example remote_tva_slot6 for TV_A, and the
                                            // third id of each phone block, for example
                                            // remote_tva_slot2; TEMPERATURE_DOWN reuses exactly these
                                            // ids.
                                            case "VOLUME_DOWN":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot6;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot2;
                                                            break;
                                                    }//switch
                                                }//else

                                                // Checked separately from VOLUME_UP, so a device may
                                                // get either volume button without the other.
                                                if (fm.FindFragmentByTag("VOLUME_DOWN_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget volume_down_button = new cl_frag_remoteControlButtonWidget();
                                                    volume_down_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, volume_down_button, "VOLUME_DOWN_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_CHANUP_ON
                                            // CHANNEL_UP takes the fourth tablet id, for example
                                            // remote_tva_slot3 for TV_A, and the second phone id, for
                                            // example remote_tva_slot1. FAN_UP uses the same ids, and so
                                            // do the COOL and HOT cases for every tag except
                                            // REMOTE_CONTROL_AC.
                                            case "CHANNEL_UP":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                // For a television remote this tag is
                                                // CHANNEL_UP_BUTTONTV, or CHANNEL_UP_BUTTONTVB for
                                                // the second television.
                                                if (fm.FindFragmentByTag("CHANNEL_UP_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget channel_up_button = new cl_frag_remoteControlButtonWidget();
                                                    channel_up_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, channel_up_button, "CHANNEL_UP_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_CHANDOWN_ON
                                            // CHANNEL_DOWN takes the last tablet id, for example
                                            // remote_tva_slot7 for TV_A, and the fourth phone id, for
                                            // example remote_tva_slot3; FAN_DOWN repeats these ids in
                                            // both layout sets.
                                            case "CHANNEL_DOWN":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot7;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//else

                                                // As in the other cases, nothing is placed while a
                                                // fragment with this tag is still held by the
                                                // manager from an earlier pass.
                                                if (fm.FindFragmentByTag("CHANNEL_DOWN_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget channel_down_button = new cl_frag_remoteControlButtonWidget();
                                                    channel_down_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, channel_down_button, "CHANNEL_DOWN_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_TEMP_UP_ON
                                            // TEMPERATURE_UP copies the VOLUME_UP ids: remote_ac_slot2
                                            // on a tablet AC remote and remote_ac_slot0 on a phone AC
                                            // remote, so on an air conditioner the temperature and
                                            // volume commands target the same slot.
                                            case "TEMPERATURE_UP":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot2;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot0;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot0;
                                                            break;
                                                    }//switch
                                                }//else

                                                // The tag prefix is TEMP_UP_BUTTON, shorter than the
                                                // command name, so a lookup of this button must use
                                                // that form, for example TEMP_UP_BUTTONAC.
                                                if (fm.FindFragmentByTag("TEMP_UP_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget temp_up_button = new cl_frag_remoteControlButtonWidget();
                                                    temp_up_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, temp_up_button, "TEMP_UP_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_TEMP_DOWN_ON
                                            // TEMPERATURE_DOWN copies the VOLUME_DOWN ids:
                                            // remote_ac_slot6 on a tablet AC remote and remote_ac_slot2 on a
                                            // phone AC remote.
                                            case "TEMPERATURE_DOWN":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot6;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot2;
                                                            break;
                                                    }//switch
                                                }//else

                                                // TEMP_DOWN_BUTTON plus the suffix, for example
                                                // TEMP_DOWN_BUTTONAC, again shorter than the command
                                                // name.
                                                if (fm.FindFragmentByTag("TEMP_DOWN_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget temp_down_button = new cl_frag_remoteControlButtonWidget();
                                                    temp_down_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, temp_down_button, "TEMP_DOWN_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_FANUP_ON
                                            // FAN_UP uses the CHANNEL_UP ids, for example
                                            // remote_ac_slot3 on a tablet AC remote and remote_ac_slot1 on a
                                            // phone AC remote.
                                            case "FAN_UP":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("FAN_UP_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget fan_up_button = new cl_frag_remoteControlButtonWidget();
                                                    fan_up_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, fan_up_button, "FAN_UP_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_COOLXX18_ON
                                            // The COOL and HOT cases differ from each other only
                                            // in their AC entries. COOL_18_LOW on an AC tablet
                                            // gets remote_ac_slot1, an id no other command uses on that
                                            // layout; on an AC phone it gets remote_ac_slot2, which it
                                            // shares with VOLUME_DOWN and TEMPERATURE_DOWN.
                                            case "COOL_18_LOW":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                // Each temperature preset has its own tag, for
                                                // example COOL_18_LOW_BUTTONAC, independent of the
                                                // container it is placed in.
                                                if (fm.FindFragmentByTag("COOL_18_LOW_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget cool_18_low_button = new cl_frag_remoteControlButtonWidget();
                                                    cool_18_low_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, cool_18_low_button, "COOL_18_LOW_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_COOLXX18_ON
                                            // COOL_18_HIGH: the tablet AC id remote_ac_slot5 is shared
                                            // with no other command; the phone AC id remote_ac_slot3 is
                                            // shared with CHANNEL_DOWN and FAN_DOWN.
                                            case "COOL_18_HIGH":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot5;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("COOL_18_HIGH_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget cool_18_high_button = new cl_frag_remoteControlButtonWidget();
                                                    cool_18_high_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, cool_18_high_button, "COOL_18_HIGH_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_COOLXX21_ON
                                            // COOL_21_LOW: the tablet AC id remote_ac_slot2 is the
                                            // TEMPERATURE_UP and VOLUME_UP slot; the phone AC id
                                            // remote_ac_slot4 is used by no other command.
                                            case "COOL_21_LOW":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot2;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot4;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("COOL_21_LOW_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget cool_21_low_button = new cl_frag_remoteControlButtonWidget();
                                                    cool_21_low_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, cool_21_low_button, "COOL_21_LOW_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_COOLXX21_ON
                                            // COOL_21_HIGH: the tablet AC id remote_ac_slot6 is shared
                                            // with TEMPERATURE_DOWN and VOLUME_DOWN; the phone AC
                                            // id remote_ac_slot5 belongs to this command alone.
                                            case "COOL_21_HIGH":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot5;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("COOL_21_HIGH_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget cool_21_high_button = new cl_frag_remoteControlButtonWidget();
                                                    cool_21_high_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, cool_21_high_button, "COOL_21_HIGH_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_HOTXX25_ON
                                            // HOT_25_LOW: the tablet AC id remote_ac_slot3 is shared
                                            // with CHANNEL_UP and FAN_UP.
                                            case "HOT_25_LOW":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        // On a phone the AC id remote_ac_slot6 is also the one
                                                        // POWER_ON uses for AC, so when both commands are
                                                        // configured the later Replace leaves only one of
                                                        // those two buttons in that slot.
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot6;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("HOT_25_LOW_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget hot_25_low_button = new cl_frag_remoteControlButtonWidget();
                                                    hot_25_low_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, hot_25_low_button, "HOT_25_LOW_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion
                                            #region KEY_HOT25_ON
                                            // HOT_25_HIGH: the tablet AC id remote_ac_slot7 is the
                                            // CHANNEL_DOWN and FAN_DOWN slot; on a phone the same
                                            // id is the POWER_OFF slot for AC.
                                            case "HOT_25_HIGH":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot1;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot1;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("HOT_25_HIGH_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget hot_25_high_button = new cl_frag_remoteControlButtonWidget();
                                                    hot_25_high_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, hot_25_high_button, "HOT_25_HIGH_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                break;
                                            #endregion

                                            #region KEY_FANDOWN_ON
                                            // FAN_DOWN repeats the CHANNEL_DOWN ids in both layout
                                            // sets, for example remote_ac_slot7 on a tablet AC remote
                                            // and remote_ac_slot3 on a phone AC remote.
                                            case "FAN_DOWN":
                                                if (act_dashboard.isTablet)
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot7;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot7;
                                                            break;
                                                    }//switch
                                                }//if
                                                else
                                                {
                                                    switch (this.Tag)
                                                    {
                                                        case "REMOTE_CONTROL_TV_A":
                                                            buttonContainerID = Resource.Id.remote_tva_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_TV_B":
                                                            buttonContainerID = Resource.Id.remote_tvb_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_AC":
                                                            buttonContainerID = Resource.Id.remote_ac_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_MP":
                                                            buttonContainerID = Resource.Id.remote_mp_slot3;
                                                            break;
                                                        case "REMOTE_CONTROL_SAT":
                                                            buttonContainerID = Resource.Id.remote_sat_slot3;
                                                            break;
                                                    }//switch
                                                }//else

                                                if (fm.FindFragmentByTag("FAN_DOWN_BUTTON" + buttonType) == null)
                                                {
                                                    Bundle bundle = new Bundle();
                                                    bundle.PutString("NODE_GUID", nodeConfig.node_guid);
                                                    bundle.PutString("NODE_NAME", nodeConfig.node_name);
                                                    bundle.PutString("BUTTON_COMMAND_ID", commandConfig.device_guid);
                                                    bundle.PutString("BUTTON_NAME", commandConfig.commandName);
                                                    bundle.PutString("BUTTON_CODE", commandConfig.commandCode);
                                                    bundle.PutString("DEVICE_NAME", deviceConfig.name);
                                                    bundle.PutString("DEVICE_TYPE", deviceConfig.type);
                                                    bundle.PutString("SENDER_TYPE", "REMOTE");
                                                    bundle.PutString("SENDER", senderFlag);

                                                    cl_frag_remoteControlButtonWidget fan_down_button = new cl_frag_remoteControlButtonWidget();
                                                    fan_down_button.Arguments = bundle;

                                                    this.FragmentManager
                                                        .BeginTransaction()
                                                        .Replace(buttonContainerID, fan_down_button, "FAN_DOWN_BUTTON" + buttonType)
                                                        .Commit();
                                                }//if
                                                // Last case; a command name that, after
                                                // upper-casing, matches none of the cases above adds
                                                // no button and raises no error.
                                                break;
                                            #endregion
                                        }//switch
                                        #endregion
                                    }//foreach
                                }//if
                            }//foreach

                            // Set once every device and command of this node has been processed,
                            // whether or not any button was placed, so a node with no device of
                            // this type still counts as built. It is reached only when the device
                            // list is not null, and the while condition then ends the loop.
                            this._dashboardBuilt = true;
                        }//if
                    }//if
                    else
                    {
                        //wait for sync
                        System.Threading.Thread.Sleep(1000);
                    }//else
                }//while
            }//try
            catch (Exception exception)
            {
                // Only the exception message is written to the console; the loop and the task end,
                // _dashboardBuilt keeps its value, and a later OnResume starts a new task if the
                // build had not finished.
                Console.WriteLine(exception.Message);
            }//catch
        }//function: build_dashboard
    }//class
}//namespace
