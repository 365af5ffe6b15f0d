/*
 * Fills an empty dashboard slot: it inflates the device filler layout when FILLER_TYPE is
 * "DEVICE", and otherwise returns a blank View.
 */
using System;
using System.Text;

using Android.OS;
using Android.Views;
using Android.Widget;

namespace ixraLix
{
    public class cl_frag_fillerWidget : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set from the FILLER_TYPE argument in OnCreateView.
        /// </summary>
        public String _fillerType;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // This blank view is returned when there are no arguments, or when FILLER_TYPE is null
            // or any value other than "DEVICE", because a null string matches no case.
            View view = new View(Activity);

            if (Arguments != null)
            {
                _fillerType = Arguments.GetString("FILLER_TYPE");

                switch (_fillerType)
                {
                    case "DEVICE":
                        view = inflater.Inflate(Resource.Layout.content_widget_filler_device, container, false); break;
                }
            }

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
