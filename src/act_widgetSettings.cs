/*
 * Shows the configured nodes as tappable widgets in either the tablet or the phone layout.
 * OnCreate reads the dashboard_position extra, and build_settings_nodes then places one
 * cl_frag_nodeWidget per act_dashboard.nodesConfig entry into up to four placeholders. A final
 * blank widget with an empty guid and name goes into the try-refresh placeholder.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Widget;


namespace ixraLix
{
    
    [Activity(Theme = "@style/theme_settings")]
    public class act_widgetSettings : Activity
    {
        // Containers
        bool _isTablet;
        int _dashboardPosition;
        private List<string> nodeList;
        private List<string> nodeWidgetsList;

        private ArrayAdapter<string> nodeAdapter;
        private ArrayAdapter<string> nodeWidgetsAdapter;

        // ACTIVITY CYCLE
        protected override void OnCreate(Bundle savedInstanceState)
        {

            // Initialize
            base.OnCreate(savedInstanceState);

            // A missing extra reads as 0, so both position 0 and a missing extra stop OnCreate
            // before any layout is set or any node is built.
            _dashboardPosition = Intent.GetIntExtra("dashboard_position", 0);
            if (_dashboardPosition == 0) { return; }

            cl_genFunctions _genFunctions = new cl_genFunctions();
            _isTablet = _genFunctions.isTablet(this);

            if (_isTablet)
            {
                SetContentView(Resource.Layout.act_fragWidgetRelaySelectTablet);
            }
            else
            {
                SetContentView(Resource.Layout.act_fragWidgetRelaySelect);
            }


            // Build Nodes
            build_settings_nodes();
        }

        protected void build_settings_nodes()
        {
            int _currentPlaceHolder = 0;
            

            try
            {
                var fragmentManager = FragmentManager;

                int _iterator = 0;

                foreach(cl_dataStructures._nodesConfigClass _thisNode in act_dashboard.nodesConfig)
                {
                    
    
                    // _iterator picks both the placeholder and the fragment tag, "0" to "3". The
                    // default branch also skips the increment, so once four nodes are placed every
                    // later node is skipped.
                    switch (_iterator)
                    {
                        case 0:
                            _currentPlaceHolder = Resource.Id.frame_placeholder_ns00;
                            break;
                        case 1:
                            _currentPlaceHolder = Resource.Id.frame_placeholder_ns01;
                            break;
                        case 2:
                             _currentPlaceHolder = Resource.Id.frame_placeholder_ns02;
                            break;
                        case 3:
                             _currentPlaceHolder = Resource.Id.frame_placeholder_ns03;
                            break;
                        default:
                            continue;   // four node places: a later node would replace the fourth
                    }

                    Bundle _arguments1 = new Bundle();
                    _arguments1.PutString("NODE_GUID", _thisNode.node_guid);
                    _arguments1.PutString("NODE_NAME", _thisNode.node_name);

                    cl_frag_nodeWidget _nodeFrag1 = new cl_frag_nodeWidget();
                    _nodeFrag1.Arguments = _arguments1;

                    FragmentManager.BeginTransaction()
                       .Replace(_currentPlaceHolder, _nodeFrag1, _iterator.ToString())
                       .Commit();
                

                    _iterator++;
                }

                // Add Final Blank Fragment
                Bundle _arguments = new Bundle();
                // The empty guid and name give a widget that sends an empty guid to the host when
                // tapped. Its tag "99" keeps it apart from the node tags.
                _arguments.PutString("NODE_GUID", "");
                _arguments.PutString("NODE_NAME", "");

                cl_frag_nodeWidget _tryRefreshFrag = new cl_frag_nodeWidget();
                _tryRefreshFrag.Arguments = _arguments;

                FragmentManager.BeginTransaction()
                .Replace(Resource.Id.frame_placeholder_ns_try_refresh, _tryRefreshFrag, "99")
                .Commit();

            }
            catch (Exception ex)
            {
                // Any exception is only written to the console; fragments committed before it stay
                // in place.
                System.Console.WriteLine(ex.Message);
            }




        }
    }
}
