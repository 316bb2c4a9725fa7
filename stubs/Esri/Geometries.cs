// Stand-in for ESRI ArcGIS Mobile geometries: a small replacement written from the callers in src/;
// the envelope arithmetic is real.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    public class Coordinate : IComparable<Coordinate>
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Coordinate()
        {
        }

        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        // Orders by X, then by Y; 0 means the same position.
        public int CompareTo(Coordinate other)
        {
            int c = X.CompareTo(other.X);
            return c != 0 ? c : Y.CompareTo(other.Y);
        }
    }

    // Holds references: a coordinate changed through the indexer changes in the collection.
    public class CoordinateCollection : List<Coordinate>
    {
        public void Add(double x, double y)
        {
            Add(new Coordinate(x, y));
        }

        // A new envelope on every call, bounding the coordinates as they are now.
        public Envelope GetEnvelope()
        {
            Envelope e = new Envelope(double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);
            foreach (Coordinate c in this)
            {
                e.XMin = Math.Min(e.XMin, c.X);
                e.YMin = Math.Min(e.YMin, c.Y);
                e.XMax = Math.Max(e.XMax, c.X);
                e.YMax = Math.Max(e.YMax, c.Y);
            }
            return e;
        }
    }

    // A geometry is a list of parts; a polygon's parts are closed rings.
    public abstract class Geometry
    {
        internal readonly List<CoordinateCollection> Parts = new List<CoordinateCollection>();
        internal virtual bool Closed { get { return false; } }
    }

    public class Polyline : Geometry
    {
        public void AddCoordinate(Coordinate coordinate)
        {
            if (Parts.Count == 0)
                Parts.Add(new CoordinateCollection());
            Parts[0].Add(coordinate);
        }
    }

    public class Polygon : Geometry
    {
        internal override bool Closed { get { return true; } }

        public void AddPart(CoordinateCollection part)
        {
            Parts.Add(part);
        }
    }

    // Min/Max as given (not reordered), so an inverted envelope stays empty.
    public class Envelope
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }

        public double MinX { get { return XMin; } set { XMin = value; } }
        public double MinY { get { return YMin; } set { YMin = value; } }
        public double MaxX { get { return XMax; } set { XMax = value; } }
        public double MaxY { get { return YMax; } set { YMax = value; } }

        internal Envelope(double xmin, double ymin, double xmax, double ymax)
        {
            XMin = xmin;
            YMin = ymin;
            XMax = xmax;
            YMax = ymax;
        }

        public Envelope(Coordinate min, Coordinate max)
            : this(min.X, min.Y, max.X, max.Y)
        {
        }

        public Envelope(Coordinate center, double width, double height)
            : this(center.X - width / 2, center.Y - height / 2, center.X + width / 2, center.Y + height / 2)
        {
        }

        public Envelope(Envelope envelope)
            : this(envelope.XMin, envelope.YMin, envelope.XMax, envelope.YMax)
        {
        }

        public double Width { get { return XMax - XMin; } }
        public double Height { get { return YMax - YMin; } }
        public double XCenter { get { return (XMin + XMax) / 2; } }
        public double YCenter { get { return (YMin + YMax) / 2; } }

        public Coordinate GetCenter()
        {
            return new Coordinate(XCenter, YCenter);
        }

        // Moves the envelope, keeping its size.
        public void CenterAt(double x, double y)
        {
            double w = Width, h = Height;
            XMin = x - w / 2;
            XMax = x + w / 2;
            YMin = y - h / 2;
            YMax = y + h / 2;
        }

        public void CenterAt(Coordinate center)
        {
            CenterAt(center.X, center.Y);
        }

        // Scales width and height by factor about the centre, in place.
        public void Resize(double factor)
        {
            double x = XCenter, y = YCenter, w = Width * factor, h = Height * factor;
            XMin = x - w / 2;
            XMax = x + w / 2;
            YMin = y - h / 2;
            YMax = y + h / 2;
        }

        // A copy grown by dx on the left and right and dy at the top and bottom (negative shrinks).
        public Envelope Resize(double dx, double dy)
        {
            return new Envelope(XMin - dx, YMin - dy, XMax + dx, YMax + dy);
        }

        // Edges count as inside.
        public bool Contains(double x, double y)
        {
            return x >= XMin && x <= XMax && y >= YMin && y <= YMax;
        }

        public bool Intersects(Envelope envelope)
        {
            return XMin <= envelope.XMax && envelope.XMin <= XMax && YMin <= envelope.YMax && envelope.YMin <= YMax;
        }

        // True when any segment of the geometry meets the envelope (crosses it or lies inside).
        public bool Crosses(Geometry geometry)
        {
            foreach (CoordinateCollection part in geometry.Parts)
            {
                int n = part.Count;
                if (n == 1 && Contains(part[0].X, part[0].Y))
                    return true;
                for (int i = 1; i < (geometry.Closed ? n + 1 : n); i++)
                {
                    if (SegmentMeets(part[i - 1], part[i % n]))
                        return true;
                }
            }
            return false;
        }

        // Liang-Barsky: clips the segment a-b to the rectangle; it meets it if anything is left.
        private bool SegmentMeets(Coordinate a, Coordinate b)
        {
            double t0 = 0, t1 = 1, dx = b.X - a.X, dy = b.Y - a.Y;
            return Clip(-dx, a.X - XMin, ref t0, ref t1) && Clip(dx, XMax - a.X, ref t0, ref t1)
                && Clip(-dy, a.Y - YMin, ref t0, ref t1) && Clip(dy, YMax - a.Y, ref t0, ref t1);
        }

        private static bool Clip(double p, double q, ref double t0, ref double t1)
        {
            if (p == 0)
                return q >= 0;
            double t = q / p;
            if (p < 0)
            {
                if (t > t1) return false;
                if (t > t0) t0 = t;
            }
            else
            {
                if (t < t0) return false;
                if (t < t1) t1 = t;
            }
            return true;
        }
    }
}
