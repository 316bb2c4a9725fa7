using System;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Turns a GPS position (x = longitude, y = latitude, degrees) into map coordinates. With
    /// CoordTransIsLatLon not "0" the map is in lat/long and Transform leaves the values alone.
    /// The projection done is UTM (CoordTransGrid 0) on the WGS84 ellipsoid: CoordTransZone gives
    /// the zone number (e.g. "17" or "17N"; empty: the zone of each position), the hemisphere is
    /// that of the position, CoordTransUnits 0 gives metres and 1 US survey feet. CoordTransDatum is
    /// not used (WGS84 and NAD83 agree to about a metre). Any other grid or unit code is not known
    /// here, and the service then keeps lat/long.
    /// </summary>
    public class CoordinateTransformService : ICoordinateTransformService
    {
        private const double A = 6378137.0;
        private const double F = 1 / 298.257223563;
        private const double K0 = 0.9996;

        private bool loaded;
        private bool isLatLong = true;
        private int zone;
        private double metresPerUnit = 1.0;
        private string unitType = "deg";

        /// <summary>
        /// The settings are read again at the next use.
        /// </summary>
        public void ResetSettings()
        {
            loaded = false;
        }

        public bool IsLatLong()
        {
            Load();
            return isLatLong;
        }

        public string UnitType
        {
            get
            {
                Load();
                return unitType;
            }
        }

        public void Transform(ref double x, ref double y)
        {
            Load();
            if (isLatLong)
                return;

            double e2 = F * (2 - F);
            double ep2 = e2 / (1 - e2);
            int utmZone = (zone > 0) ? zone : Math.Min(60, (int)Math.Floor((x + 180) / 6) + 1);
            double lat = y * Math.PI / 180;
            double lon0 = ((utmZone - 1) * 6 - 180 + 3) * Math.PI / 180;

            double sin = Math.Sin(lat), cos = Math.Cos(lat), tan = Math.Tan(lat);
            double n = A / Math.Sqrt(1 - e2 * sin * sin);
            double t = tan * tan;
            double c = ep2 * cos * cos;
            double a = cos * (x * Math.PI / 180 - lon0);
            double m = A * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * lat
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * lat)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * lat)
                - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * lat));

            double easting = K0 * n * (a + (1 - t + c) * Math.Pow(a, 3) / 6
                + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(a, 5) / 120) + 500000;
            double northing = K0 * (m + n * tan * (a * a / 2 + (5 - t + 9 * c + 4 * c * c) * Math.Pow(a, 4) / 24
                + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(a, 6) / 720));
            if (y < 0)
                northing += 10000000;

            x = easting / metresPerUnit;
            y = northing / metresPerUnit;
        }

        private void Load()
        {
            if (loaded)
                return;
            loaded = true;
            isLatLong = true;
            unitType = "deg";
            if (Settings.GetSetting("CoordTransIsLatLon") != "0" || Settings.GetIntegerSetting("CoordTransGrid") != 0)
                return;

            switch (Settings.GetIntegerSetting("CoordTransUnits", -1))
            {
                case 0:
                    metresPerUnit = 1.0;
                    unitType = "m";
                    break;
                case 1:
                    metresPerUnit = 1200.0 / 3937.0;
                    unitType = "ft";
                    break;
                default:
                    unitType = "deg";
                    return;
            }
            string zoneText = Settings.GetSetting("CoordTransZone").Trim();
            int digits = 0;
            while (digits < zoneText.Length && char.IsDigit(zoneText[digits]))
                digits++;
            zone = (digits > 0) ? Convert.ToInt32(zoneText.Substring(0, digits)) : 0;
            if (zone > 60)
                zone = 0;
            isLatLong = false;
        }
    }
}
