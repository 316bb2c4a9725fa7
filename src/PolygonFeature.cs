/*
 * A polygon feature stored as an ordered list of vertices. LineSegments turns the ring into
 * segments and closes it back to the first vertex. GetBoundingEnvelope scans the same vertices for
 * their min and max X and Y.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
    public class PolygonFeature : Feature
    {
        private List<LinearPoints> points = new List<LinearPoints>();
        public List<LinearPoints> Points
        {
            get { return points; }
        }

        public List<LineSegment> LineSegments()
        {
            // Fewer than two vertices yield null rather than an empty list.
            if ((points == null) || (points.Count <= 1))
            {
                return null;
            }

            List<LineSegment> lineSegments = new List<LineSegment>();
            Coordinate prevCoord = null;
            Coordinate currCoord = null;
            // Each vertex after the first makes a segment from the one before it: points A, B, C
            // give AB and BC here.
            foreach (LinearPoints curPoints in points)
            {
                if (prevCoord == null)
                {
                    prevCoord = new Coordinate(curPoints.X, curPoints.Y);
                }
                else
                {
                    currCoord = new Coordinate(curPoints.X, curPoints.Y);
                    lineSegments.Add(new LineSegment(prevCoord, currCoord));
                    prevCoord = currCoord;
                }
            }

            // The closing segment from the last vertex back to the first completes the ring: for
            // A, B, C this adds CA. With exactly two points it adds BA, the reverse of AB.
            lineSegments.Add(new LineSegment(prevCoord, new Coordinate(points[0].X, points[0].Y)));

            return lineSegments;
        }

        public PolygonFeature(int assetOid, bool isActive, List<LinearPoints> points)
            : base( assetOid, isActive )
        {
            // The vertices are copied into this feature's own list. Passing a null list throws
            // from AddRange.
            this.points.AddRange( points );
        }

        public override Envelope GetBoundingEnvelope()
        {
            // Minimums start at MaxValue and maximums at MinValue, so the first vertex sets all
            // four values. For example, (1,5) and (3,2) give an envelope from (1,2) to (3,5). With
            // no vertices the envelope keeps these extreme values, so min is greater than max.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            foreach ( LinearPoints curPoints in Points )
            {
                minX = (curPoints.X < minX) ? curPoints.X : minX;
                maxX = (curPoints.X > maxX) ? curPoints.X : maxX;

                minY = (curPoints.Y < minY) ? curPoints.Y : minY;
                maxY = (curPoints.Y > maxY) ? curPoints.Y : maxY;
            }

            return new Envelope(new Coordinate(minX, minY), new Coordinate(maxX, maxY));
        }
    }
}
