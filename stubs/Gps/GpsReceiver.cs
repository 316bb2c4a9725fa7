// Stand-in for the GPS receiver: a small IGPSService written from its callers in src/ that replays
// fixes from a text track file instead of reading a device. The file holds NMEA sentences (GGA, RMC,
// GSA, GSV, any talker) or one "lat lon" fix in decimal degrees a line; '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuateRio.Mobile.Core;

namespace Gps
{
    /// <summary>
    /// Replays the track about once a second on a timer thread, looping the file, and raises each fix
    /// as a GPSEventArgs through StateChanged (the start publishes that event as MobileEventType.GPS).
    /// A missing file or one without fixes gives no events, which the map shows as no signal.
    /// </summary>
    public class GpsReceiver : IGPSService
    {
        private static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        private static readonly string[] qualities =
            { "Invalid", "GPS", "DGPS", "PPS", "RTK", "Float RTK", "Estimated", "Manual", "Simulation" };

        private readonly string trackPath;
        private readonly object sync = new object();
        private List<Fix> fixes = new List<Fix>();
        private int next;
        private System.Threading.Timer timer;
        private bool realtime;
        private GPSEventArgs lastFix;

        /// <summary>Raised with a GPSEventArgs as e for every fix replayed.</summary>
        public event EventHandler StateChanged;

        public GpsReceiver(string trackPath)
        {
            this.trackPath = trackPath;
        }

        public bool CheckLicense(ref string errorMsg)
        {
            errorMsg = "This GPS receiver is a track file replay and has no licence.";
            return false;
        }

        public bool UsingTrimbleSDK()
        {
            return false;
        }

        /// <summary>Reads the track file again and starts replaying it from the top.</summary>
        public void Start()
        {
            List<Fix> read = File.Exists(trackPath) ? Parse(File.ReadAllLines(trackPath)) : new List<Fix>();
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                }
                fixes = read;
                next = 0;
                lastFix = null;
                timer = new System.Threading.Timer(Tick, null, 0, Timeout.Infinite);
            }
        }

        public bool IsTracking()
        {
            return timer != null;
        }

        public void Stop()
        {
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                lastFix = null;
            }
        }

        public void StartRealtime()
        {
            realtime = true;
        }

        public bool IsRealtime()
        {
            return realtime;
        }

        public void EndRealtime()
        {
            realtime = false;
        }

        public void ShowGPSSettings()
        {
            MessageBox.Show(string.Format("Track file: {0}\r\nFixes: {1}\r\nTracking: {2}\r\nRealtime: {3}",
                trackPath, fixes.Count, IsTracking(), realtime), "GPS");
        }

        /// <summary>Gives the last fix replayed; false when stopped, before the first fix or without a fix.</summary>
        public bool GetPosition(ref double latitude, ref double longitude, ref string hDOP, ref string pDOP,
            ref string correctionType, ref string accuracy, ref string gpsDate, ref string receiverType)
        {
            GPSEventArgs fix = lastFix;
            if (fix == null || fix.FixType.Length == 0 || fix.FixType == "Unknown")
            {
                return false;
            }
            latitude = fix.Latitude;
            longitude = fix.Longitude;
            hDOP = fix.HDOP;
            pDOP = fix.PDOP;
            correctionType = fix.FixType;
            accuracy = fix.Accuracy;
            gpsDate = fix.GPSDate;
            receiverType = fix.ReceiverType;
            return true;
        }

        private void Tick(object state)
        {
            GPSEventArgs args;
            lock (sync)
            {
                if (timer == null || fixes.Count == 0)
                {
                    return;
                }
                args = fixes[next].ToArgs();
                next = (next + 1) % fixes.Count;
                lastFix = args;
            }
            try
            {
                EventHandler handler = StateChanged;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
            catch (Exception ex)
            {
                // A failing listener must not end the receiver's thread (or the program with it).
                Console.Error.WriteLine("GPS: " + ex.Message);
            }
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Change(1000, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// One epoch a fix: NMEA sentences with the same UTC time (GGA, RMC) belong to one epoch, and
        /// GSA/GSV join the epoch they follow. Satellites, DOPs and date carry on until reported again.
        /// </summary>
        private static List<Fix> Parse(string[] lines)
        {
            List<Fix> list = new List<Fix>();
            Fix cur = null;
            Fix carry = new Fix();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                if (line[0] != '$')
                {
                    string[] p = line.Split(new char[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    double lat, lon;
                    if (p.Length >= 2 && double.TryParse(p[0], NumberStyles.Float, inv, out lat)
                        && double.TryParse(p[1], NumberStyles.Float, inv, out lon))
                    {
                        Close(list, ref cur, ref carry);
                        list.Add(new Fix { Lat = lat, Lon = lon, Quality = "GPS", Valid = true });
                    }
                    continue;
                }
                string[] f = Sentence(line);
                if (f == null || f[0].Length < 3)
                {
                    continue;
                }
                string type = f[0].Substring(f[0].Length - 3);
                if (type == "GGA" || type == "RMC")
                {
                    if (cur == null || cur.Time != Field(f, 1))
                    {
                        Close(list, ref cur, ref carry);
                        cur = carry.Copy();
                        cur.Time = Field(f, 1);
                    }
                    bool ok = type == "GGA" ? Field(f, 6) != "" && Field(f, 6) != "0" : Field(f, 2) == "A";
                    cur.Valid = (cur.Valid ?? true) && ok;
                    int lat = type == "GGA" ? 2 : 3;
                    double y, x;
                    if (Degrees(Field(f, lat), Field(f, lat + 1), 2, out y) && Degrees(Field(f, lat + 2), Field(f, lat + 3), 3, out x))
                    {
                        cur.Lat = y;
                        cur.Lon = x;
                    }
                    if (type == "GGA")
                    {
                        int q;
                        cur.Quality = int.TryParse(Field(f, 6), out q) && q >= 0 && q < qualities.Length ? qualities[q] : "Unknown";
                        cur.Used = Field(f, 7);
                        cur.HDOP = Field(f, 8);
                        cur.Has3D = Field(f, 9) != "";
                    }
                    else
                    {
                        cur.Date = Field(f, 9);
                        if (cur.Quality == null)
                        {
                            cur.Quality = ok ? "GPS" : "Invalid";
                        }
                    }
                }
                else if (type == "GSA" && cur != null)
                {
                    int used = 0;
                    for (int i = 3; i <= 14; i++)
                    {
                        used += Field(f, i) != "" ? 1 : 0;
                    }
                    cur.Mode = Field(f, 2);
                    cur.Used = used.ToString(inv);
                    cur.PDOP = Field(f, 15);
                    cur.HDOP = Field(f, 16);
                }
                else if (type == "GSV" && cur != null)
                {
                    cur.InView = Field(f, 3);
                }
            }
            Close(list, ref cur, ref carry);
            return list;
        }

        private static void Close(List<Fix> list, ref Fix cur, ref Fix carry)
        {
            if (cur != null)
            {
                list.Add(cur);
                carry = cur.Copy();
                carry.Valid = null;
                carry.Quality = null;
                carry.Mode = null;
                carry.Has3D = false;
                cur = null;
            }
        }

        /// <summary>The fields of a sentence without '$' and checksum; null when the checksum is wrong.</summary>
        private static string[] Sentence(string line)
        {
            string body = line.Substring(1);
            int star = body.IndexOf('*');
            if (star >= 0)
            {
                int sum = 0;
                foreach (char c in body.Substring(0, star))
                {
                    sum ^= c;
                }
                int given;
                if (!int.TryParse(body.Substring(star + 1), NumberStyles.HexNumber, inv, out given) || given != sum)
                {
                    return null;
                }
                body = body.Substring(0, star);
            }
            return body.Split(',');
        }

        private static string Field(string[] f, int i)
        {
            return i < f.Length ? f[i].Trim() : "";
        }

        /// <summary>NMEA ddmm.mmmm (dddmm.mmmm for longitude) and hemisphere to signed degrees.</summary>
        private static bool Degrees(string value, string hemisphere, int degreeDigits, out double deg)
        {
            double d, m;
            deg = 0;
            if (value.Length <= degreeDigits || !double.TryParse(value.Substring(0, degreeDigits), NumberStyles.None, inv, out d)
                || !double.TryParse(value.Substring(degreeDigits), NumberStyles.AllowDecimalPoint, inv, out m))
            {
                return false;
            }
            deg = (hemisphere == "S" || hemisphere == "W" ? -1 : 1) * (d + m / 60.0);
            return true;
        }

        private class Fix
        {
            public double Lat, Lon;
            public bool? Valid;
            public bool Has3D;
            public string Time, Date, Quality, Mode, Used = "", InView = "", HDOP = "", PDOP = "";

            public Fix Copy()
            {
                return (Fix)MemberwiseClone();
            }

            /// <summary>
            /// Fix type from GSA (1 none, 2 2D, 3 3D), else from GGA/RMC validity and altitude. Date
            /// and time come from the file; a plain "lat lon" line takes the replay clock.
            /// </summary>
            public GPSEventArgs ToArgs()
            {
                bool valid = Valid ?? false;
                string type = Mode == "2" ? "2D" : Mode == "3" ? "3D" : Mode != null || !valid ? "Unknown" : Has3D ? "3D" : "2D";
                string when;
                DateTime t;
                if (Time == null)
                {
                    when = DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", inv);
                }
                else if (DateTime.TryParseExact((Date ?? "") + Time.Split('.')[0], "ddMMyyHHmmss", inv, DateTimeStyles.None, out t))
                {
                    when = t.ToString("MM/dd/yyyy HH:mm:ss", inv);
                }
                else
                {
                    when = DateTime.TryParseExact(Time.Split('.')[0], "HHmmss", inv, DateTimeStyles.None, out t)
                        ? t.ToString("HH:mm:ss", inv) : Time;
                }
                return new GPSEventArgs(Lat, Lon, InView, Used, HDOP, PDOP, Quality ?? "Unknown", type, "", when,
                    Time == null ? "Track file" : "NMEA track file");
            }
        }
    }
}
