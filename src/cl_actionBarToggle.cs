/*
 * Passes drawer open, close and slide events on to the base ActionBarDrawerToggle only when they
 * come from the drawer view whose Tag is 0. The action bar toggle therefore tracks that one drawer
 * and ignores any other drawer in the same DrawerLayout.
 */
using Android.Support.V7.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Support.V4.Widget;
using Android.Util;

namespace ixraLix
{
    public class cl_actionBarToggle : ActionBarDrawerToggle
    {
        AppCompatActivity _mHostActivity;
        int _openedRes;
        int _closedRes;


        //constructor
        public cl_actionBarToggle(AppCompatActivity _host, DrawerLayout _drawerlayout, int openedRes, int closedRes)
            : base(_host, _drawerlayout, openedRes, closedRes)
        {
            _mHostActivity = _host;
            _closedRes = closedRes;
            _openedRes = openedRes;
        }//END constructor

        public override void OnDrawerOpened(View drawerView)
        {
            // Every drawer reported by the DrawerLayout must carry an integer Tag, because the
            // cast reads it back as an int before the check.
            int tag = (int)drawerView.Tag;
            if (tag == 0)
            {
                base.OnDrawerOpened(drawerView);
            }//end if
        }//EN DonDrawerOpened

        public override void OnDrawerClosed(View drawerView)
        {
            int tag = (int)drawerView.Tag;
            if (tag == 0)
            {
                base.OnDrawerClosed(drawerView);
            }//end if
        }//EN DonDrawerClosed

        /// <summary>
        /// Slide offsets from other drawers are dropped, so the toggle icon animates only while
        /// drawer 0 moves.
        /// </summary>
        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            int tag = (int)drawerView.Tag;
            if (tag == 0)
            {
                base.OnDrawerSlide(drawerView, slideOffset);
            }//end if
        }//EN DonDrawerSlide



    }//End Class
}//end namespace
