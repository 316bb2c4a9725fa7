using System;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Contains data for the LocationChanged event of the GPSService.
    /// </summary>
    public class GPSEventArgs : EventArgs
    {
        /// <summary>GPS Latitude.</summary>
        private double latitude;
        /// <summary>GPS Longitude.</summary>
        private double longitude;
        /// <summary>Number of satellites GPS Receiver can see.</summary>
        private string satellitesInView = "";
        /// <summary>Number of satellites used to calculate the GPS location.</summary>
        private string satellitesInSolution = "";
        /// <summary>GPS Horizontal Dilution of Precision.</summary>
        private string hDOP = "";
        /// <summary>GPS Positional Dilution of Precision.</summary>
        private string pDOP = "";
        /// <summary>Localized (Friendly) version of the Fix Quality.</summary>
        private string fixQuality = "Unknown";
        /// <summary>Explanatory text about the current fixType.</summary>
        private string fixType = "";
        /// <summary>Explanatory text about the errors Latitude, Longitude, and Altitude.</summary>
        private string accuracy = "";
        /// <summary>GPS Date and Time from the GPS Receiver.</summary>
        private string gpsDate = "";
        /// <summary>GPS Receiver Type.</summary>
        private string receiverType = "";

        /// <summary>
        /// Apart from the position, every value is passed through as text, as the receiver reported
        /// it. Nothing is parsed or checked here.
        /// </summary>
        public GPSEventArgs(double latitude, double longitude,
                    string satellitesInView, string satellitesInSolution,
                    string hDOP, string pDOP,
                    string fixQuality, string fixType, string accuracy,
                    string gpsDate, string receiverType)
        {
            // Passing null for any text argument replaces its default of an empty string or
            // "Unknown".
            this.latitude = latitude;
            this.longitude = longitude;
            this.satellitesInView = satellitesInView;
            this.satellitesInSolution = satellitesInSolution;
            this.hDOP = hDOP;
            this.pDOP = pDOP;
            this.fixQuality = fixQuality;
            this.fixType = fixType;
            this.accuracy = accuracy;
            this.gpsDate = gpsDate;
            this.receiverType = receiverType;
        }

        /// <summary>
        /// GPS Latitude.
        /// </summary>
        public double Latitude
        {
            get
            {
                return this.latitude;
            }
        }

        /// <summary>
        /// GPS Longitude.
        /// </summary>
        public double Longitude
        {
            get
            {
                return this.longitude;
            }
        }

        /// <summary>
        /// Number of satellites GPS Receiver can see.
        /// </summary>
        public string SatellitesInView
        {
            get
            {
                return this.satellitesInView;
            }
        }

        /// <summary>
        /// Number of satellites used to calculate the GPS location.
        /// </summary>
        public string SatellitesInSolution
        {
            get
            {
                return this.satellitesInSolution;
            }
        }

        /// <summary>
        /// GPS Horizontal Dilution of Precision.
        /// </summary>
        public string HDOP
        {
            get
            {
                return this.hDOP;
            }
        }

        /// <summary>
        /// GPS Positional Dilution of Precision.
        /// </summary>
        public string PDOP
        {
            get
            {
                return this.pDOP;
            }
        }

        /// <summary>
        /// Localized (Friendly) version of the Fix Quality.
        /// </summary>
        public string FixQuality
        {
            get
            {
                return this.fixQuality;
            }
        }

        /// <summary>
        /// Explanatory text about the current fixType.
        /// </summary>
        public string FixType
        {
            get
            {
                return this.fixType;
            }
        }

        /// <summary>
        /// Explanatory text about the errors Latitude, Longitude, and Altitude.
        /// </summary>
        public string Accuracy
        {
            get
            {
                return this.accuracy;
            }
        }

        /// <summary>
        /// GPS Date and Time from the GPS Receiver.
        /// </summary>
        public string GPSDate
        {
            get
            {
                return this.gpsDate;
            }
        }

        /// <summary>
        /// GPS Receiver Type.
        /// </summary>
        public string ReceiverType
        {
            get
            {
                return this.receiverType;
            }
        }
    }
}
