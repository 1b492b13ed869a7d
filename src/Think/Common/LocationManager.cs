/*
 * Holds the player's location, fetched from the server once signed in, and measures great-circle
 * distances from it. Awake subscribes to the login event and also fetches right away when already
 * signed in; OnDestroy unsubscribes. HasLocation stays false until a fetch succeeds, and
 * GeoDistanceToMe needs it true.
 */
using System;
using Think.Data.Models;

namespace Think.Common
{
    /// <summary>
    /// Knows where the player is (the server locates the device once signed in) and measures
    /// distances from there.
    /// </summary>
    public class LocationManager : Singleton<LocationManager>
    {
        private const double EARTH_RADIUS_KM = 6371;

        private Location _location;

        public bool HasLocation
        {
            get { return _location != null; }
        }

        protected override void Awake()
        {
            base.Awake();
            AuthenticationManager.LoggedIn += FetchLocation;
            // Covers a login that happened before this subscription.
            if (Singleton<AuthenticationManager>.Instance.IsLoggedIn)
            {
                FetchLocation();
            }
        }

        void OnDestroy()
        {
            AuthenticationManager.LoggedIn -= FetchLocation;
        }

        void FetchLocation()
        {
            LocationProxy.GetLocation().ContinueWith(t =>
            {
                // A failed fetch keeps any earlier location.
                if (!t.IsFaulted)
                {
                    _location = t.Result;
                }
            });
        }

        /// <summary>
        /// Great-circle distance in kilometres from the player's location.
        /// </summary>
        public static double GeoDistanceToMe(double latitude, double longitude)
        {
            var me = Instance._location;
            var dLat = ToRadians(latitude - me.Latitude);
            var dLon = ToRadians(longitude - me.Longitude);
            // Haversine formula: h is the haversine of the central angle. Example: one degree of
            // latitude apart on the same longitude gives 2 × 6371 × asin(sin 0.5°) ≈ 111.2 km.
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(me.Latitude)) * Math.Cos(ToRadians(latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EARTH_RADIUS_KM * Math.Asin(Math.Sqrt(h));
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
