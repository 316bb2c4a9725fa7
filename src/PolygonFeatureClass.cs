/*
 * Holds a layer's polygon features, draws them and extracts the ones that touch an envelope. Each
 * new layer takes the next fill from PolygonColor, and its pen widths depend on
 * MobileApp.IsScreenHiRes. Draw skips polygons that have no vertex in the map's full extent, while
 * DrawSelected outlines every feature. GetFeatures returns a new instance that shares this fill
 * and holds the features containing the envelope's center, having a vertex inside it, or having an
 * edge crossing it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
    public class PolygonFeatureClass : FeatureClass
    {

        private Symbol baseSymbol;
        private Pen activePolygon;
        private Pen selectedPolygon;
        private SolidBrush polygonBrush;

        #region Properties

        public Symbol BaseSymbol
        {
            get { return baseSymbol; }
            set { baseSymbol = value; }
        }

        public Pen ActivePolygon
        {
            get { return activePolygon; }
            set { activePolygon = value; }
        }

        public SolidBrush PolygonBrush
        {
            get { return polygonBrush; }
            set { polygonBrush = value; }
        }

        public Pen SelectedPolygon
        {
            get { return selectedPolygon; }
            set { selectedPolygon = value; }
        }

        #endregion

        public PolygonFeatureClass(string layerName, string tableName, string className)
            : base(layerName, tableName, className)
        {
            // Taking a color here advances the shared PolygonColor cycle, so layers built one
            // after another get different fills.
            polygonBrush = PolygonColor.GetColor();
            selectedPolygon = new Pen(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 10 : 5);
            baseSymbol = new Symbol(new StrokePaintOperation(LineColor.GetColor(), MobileApp.IsScreenHiRes() ? 3 : 1, 0));
            activePolygon = new Pen(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 7 : 3);
        }

        /// <summary>
        /// Called only by GetFeatures, so a subset reuses the given brush instead of taking a new
        /// color from the cycle.
        /// </summary>
        private PolygonFeatureClass(string layerName, string tableName, string className, SolidBrush fillColor)
            : base(layerName, tableName, className)
        {
            polygonBrush = fillColor;
            selectedPolygon = new Pen(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 10 : 5);
            baseSymbol = new Symbol(new StrokePaintOperation(LineColor.GetColor(), MobileApp.IsScreenHiRes() ? 3 : 1, 0));
            activePolygon = new Pen(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 7 : 3);
        }

        protected override void Draw(Display display)
        {
            // Nothing is drawn without a display, and a cancelled draw stops before any polygon is
            // built.
            if (display == null) return;
            if (display.DrawingCancelled) return;

            foreach (PolygonFeature feature in features)
            {
                if (this.PolygonInMapExtent(display, feature))
                {
                    Polygon poly = BuildPolygon(feature);

                    // Active features use the shared active pen; the others get a blue pen that is
                    // created per feature and disposed after drawing.
                    if (feature.IsActive)
                        display.DrawPolygon(activePolygon, polygonBrush, poly);
                    else
                        using (Pen pen = new Pen(Color.Blue))
                            display.DrawPolygon(pen, polygonBrush, poly);
                }
            }
        }

        public override void DrawSelected(Display display)
        {
            if (display == null) return;
            if (display.DrawingCancelled) return;

            // No extent check is made here, so every feature is outlined with the thicker selected
            // pen.
            foreach (PolygonFeature feature in features)
            {
                Polygon poly = BuildPolygon(feature);
                display.DrawPolygon(selectedPolygon, polygonBrush, poly);
            }

        }

        /// <summary>
        /// Makes a one-part polygon from the feature's vertices in their stored order.
        /// </summary>
        private Polygon BuildPolygon(PolygonFeature feature)
        {
            Polygon poly = new Polygon();
            CoordinateCollection cc = new CoordinateCollection();
            foreach (LinearPoints lp in feature.Points)
            {
                cc.Add(lp.X, lp.Y);
            }
            poly.AddPart(cc);
            return poly;
        }

        /// <summary>
        /// Only vertices are tested, and the method returns true at the first one inside the full
        /// extent. A polygon whose edges cross the extent while all its vertices lie outside
        /// returns false.
        /// </summary>
        private bool PolygonInMapExtent(Display display, PolygonFeature feature)
        {

            Envelope envelope = display.OwnerMap.GetFullExtent();

            foreach (LinearPoints lp in feature.Points)
            {
                if (envelope.Contains(lp.X, lp.Y))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Even-odd ray test in which j trails i, starting at the last vertex so the closing edge
        /// is checked. Only edges straddling pointX are used, which keeps the X difference nonzero
        /// for the division. Each edge whose Y at pointX is below pointY flips the flag. For the
        /// square (0,0),(2,0),(2,2),(0,2) and the point (1,1), edge (0,0)-(2,0) gives Y 0 and
        /// flips, while edge (2,2)-(0,2) gives Y 2 and doesn't: one flip means inside. An empty
        /// list returns false.
        /// </summary>
        public static bool IsPointInPolygon(List<LinearPoints> vertices, double pointX, double pointY)
        {
            int i, j = vertices.Count - 1;
            bool oddNodes = false;

            for (i = 0; i < vertices.Count; i++)
            {
                if ((vertices[i].X < pointX && vertices[j].X >= pointX) || (vertices[j].X < pointX && vertices[i].X >= pointX))
                {
                    if (vertices[i].Y + (pointX - vertices[i].X) / (vertices[j].X - vertices[i].X) * (vertices[j].Y - vertices[i].Y) < pointY)
                    {
                        oddNodes = !oddNodes;
                    }
                }
                j = i;
            }
            return oddNodes;
        }

        /// <summary>
        /// Rejects a segment only when both endpoints lie beyond the same side of the envelope. A
        /// true result can still miss the envelope, for example a diagonal passing a corner, so
        /// callers confirm with an exact test.
        /// </summary>
        public static bool LineSegmentEntersEnvelope(LineSegment segment, Envelope envelope)
        {
            if (segment.StartPoint.X < envelope.MinX && segment.EndPoint.X < envelope.MinX) return false;
            if (segment.StartPoint.X > envelope.MaxX && segment.EndPoint.X > envelope.MaxX) return false;
            if (segment.StartPoint.Y < envelope.MinY && segment.EndPoint.Y < envelope.MinY) return false;
            if (segment.StartPoint.Y > envelope.MaxY && segment.EndPoint.Y > envelope.MaxY) return false;
            return true;
        }

        public override FeatureClass GetFeatures(Envelope envelope)
        {
            PolygonFeatureClass featureClass = new PolygonFeatureClass(base.LayerName, this.TableName, this.ClassName, this.polygonBrush);

            // Tests run from cheapest to most costly: center in the polygon, then any vertex in
            // the envelope, then the edge tests. The else branches and breaks add each feature at
            // most once.
            foreach (PolygonFeature feature in this.features)
            {
                //first check if it's in the polygon
                if (PolygonFeatureClass.IsPointInPolygon(feature.Points, envelope.XCenter, envelope.YCenter))
                {
                    featureClass.features.Add(feature);
                }
                else
                {
                    //if that point isn't in the polygon

                    //for every point in the polygon
                    bool included = false;
                    foreach (LinearPoints lp in feature.Points)
                    {
                        if (envelope.Contains(lp.X, lp.Y))
                        {
                            featureClass.features.Add(feature);
                            included = true;
                            break;
                        }
                    }

                    if (!included)
                    {
                        //check if line crosses envelope
                        List<LineSegment> lineSegs = feature.LineSegments();

                        if (lineSegs != null && lineSegs.Count >= 1)
                        {
                            foreach (LineSegment segment in lineSegs)
                            {
                                if (PolygonFeatureClass.LineSegmentEntersEnvelope(segment, envelope))
                                {

                                    // A two-point polyline lets the envelope's Crosses test check
                                    // this segment. An endpoint inside the envelope also counts,
                                    // and the first hit adds the feature and stops.
                                    Polyline polyline = new Polyline();
                                    polyline.AddCoordinate(new Coordinate(segment.StartPoint.X, segment.StartPoint.Y));
                                    polyline.AddCoordinate(new Coordinate(segment.EndPoint.X, segment.EndPoint.Y));
                                    if (envelope.Crosses(polyline) || envelope.Contains(segment.StartPoint.X, segment.StartPoint.Y) || envelope.Contains(segment.EndPoint.X, segment.EndPoint.Y))
                                    {
                                        featureClass.features.Add(feature);
                                        break;
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return featureClass;
        }
    }
}
