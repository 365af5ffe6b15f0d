/*
 * Defines the app's launcher activity, which only runs Android's base creation step and shows no
 * layout of its own.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.ServiceModel;



using Xamarin.Android;
using Android.Webkit;
using Android.Support.V7.App;
using ixraLix.sabre_ws;



namespace ixraLix
{
    [Activity(Label = "ixraLix", MainLauncher = true, Icon = "@mipmap/icon")]
    public class MainActivity : Activity
    {
        int count = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Android requires this base call; leaving it out raises a SuperNotCalledException.
            base.OnCreate(savedInstanceState);
        }

    }
}
