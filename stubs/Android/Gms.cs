// Stand-in for Google Play services as src/ uses them: Android.Gms.Common (availability: always
// success) and Android.Gms.Maps (+Model): a SupportMapFragment whose GoogleMap records the camera
// and the markers, shown by a dump of the map's view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always reports success here, whereas the real check depends on the Play services
        /// installed on the device.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// Always false in this stub, while the real method returns true for errors that the user
        /// can resolve.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => false;
        public string GetErrorString(int errorCode) => "error " + errorCode;
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMapOptions : Java.Lang.Object
    {
        /// <summary>
        /// These options are ignored in this stub, and NewInstance drops them as well. The real map
        /// applies the map type and the zoom control, toolbar and compass settings.
        /// </summary>
        public GoogleMapOptions InvokeMapType(int mapType) => this;
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeMapToolbarEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target;
        internal float Zoom;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate { Target = new LatLng(latLng.Latitude, latLng.Longitude), Zoom = zoom };
        }
    }

    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;

        internal readonly List<MarkerOptions> Markers = new List<MarkerOptions>();

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2f);

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = new CameraPosition(update.Target, update.Zoom);
        }

        public Marker AddMarker(MarkerOptions options)
        {
            lock (Markers)
                Markers.Add(options);
            return new Marker();
        }

        public void Clear()
        {
            lock (Markers)
                Markers.Clear();
        }

        internal string Describe()
        {
            string text = "camera=" + CameraPosition.Target.Latitude + "," + CameraPosition.Target.Longitude + " zoom=" + CameraPosition.Zoom;
            lock (Markers)
                return text + " markers=[" + string.Join(", ", Markers.Select(m => "\"" + m.Title + "\" " + m.Position?.Latitude + "," + m.Position?.Longitude)) + "]";
        }
    }

    /// <summary>The map fragment: its view shows the map's state; OnMapReady comes once the view exists.</summary>
    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        private readonly GoogleMap _map = new GoogleMap();
        private readonly List<IOnMapReadyCallback> _waiting = new List<IOnMapReadyCallback>();

        public static SupportMapFragment NewInstance(GoogleMapOptions options)
        {
            return new SupportMapFragment();
        }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (View != null)
                Android.App.AndroidHost.Post(() => callback.OnMapReady(_map));
            else
                _waiting.Add(callback);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new MapSurface(inflater.Context, _map);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            foreach (IOnMapReadyCallback callback in _waiting)
                callback.OnMapReady(_map);
            _waiting.Clear();
        }

        private class MapSurface : View
        {
            private readonly GoogleMap _map;

            public MapSurface(Context context, GoogleMap map) : base(context)
            {
                _map = map;
            }

            internal override string Describe() => _map.Describe();
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; private set; }
        public float Zoom { get; private set; }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal string Title;
        internal string Snippet;

        public MarkerOptions SetPosition(LatLng position) => With(() => Position = new LatLng(position.Latitude, position.Longitude));
        public MarkerOptions SetTitle(string title) => With(() => Title = title);
        public MarkerOptions SetSnippet(string snippet) => With(() => Snippet = snippet);
        /// <summary>
        /// Draggable is ignored here, unlike the real MarkerOptions, which keeps it.
        /// </summary>
        public MarkerOptions Draggable(bool draggable) => this;

        private MarkerOptions With(Action set)
        {
            set();
            return this;
        }
    }

    public class Marker : Java.Lang.Object
    {
    }
}
