/*
 * Holds the ordered points of one line feature and turns them into straight segments or a bounding
 * envelope. Points flagged BreakFollows end a run, so one feature can draw as several separate
 * pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
    public class LinearFeature : Feature
    {
        private List<LinearPoints> points = new List<LinearPoints>();

        public List<LinearPoints> Points
        {
            get { return points; }
        }

        public LinearFeature(int assetOid, bool isActive, List<LinearPoints> points)
            : base(assetOid, isActive)
        {
            // AddRange copies the items into this feature's own list, so the caller may clear or
            // reuse its list afterwards, as CreateLinearFeature in SpatialEngine does.
            this.points.AddRange(points);
        }


        public List<LineSegment> LineSegments()
        {
            // Zero or one point gives null instead of an empty list, so callers must check for
            // null.
            if (points == null || points.Count <= 1)
                return null;

            List<LineSegment> segments = new List<LineSegment>();
            Coordinate prevcoord = null;
            Coordinate currcoord;
            foreach (LinearPoints point in points)
            {
                if (prevcoord == null)
                {
                    // A flagged point that arrives while no run is open adds no segment. Example:
                    // A, B(break), C, D gives segments A-B and C-D.
                    if (!point.BreakFollows)
                        prevcoord = new Coordinate(point.X, point.Y);
                    continue;
                }
                currcoord = new Coordinate(point.X, point.Y);
                segments.Add(new LineSegment(prevcoord, currcoord));
                if (point.BreakFollows)
                    prevcoord = null;
                else
                    prevcoord = currcoord;
                
            }
            return segments;
        }

        public override Envelope GetBoundingEnvelope()
        {
            // Minimums start at the largest double and maximums at the most negative, so the first
            // point sets all four. With no points these extremes are returned. Example: (1,5) and
            // (3,2) give corners (1,2) and (3,5).
            double xmin = double.MaxValue;
            double ymin = double.MaxValue;
            double xmax = double.MinValue;
            double ymax = double.MinValue;
            foreach (LinearPoints pt in this.Points)
            {
                xmin = pt.X < xmin ? pt.X : xmin;
                xmax = pt.X > xmax ? pt.X : xmax;
                ymin = pt.Y < ymin ? pt.Y : ymin;
                ymax = pt.Y > ymax ? pt.Y : ymax;
            }
            return new Envelope(new Coordinate(xmin, ymin), new Coordinate(xmax, ymax));
        }
    }
}
