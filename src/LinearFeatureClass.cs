/*
 * Draws line features on a mobile map and picks out the features that touch a given envelope. Each
 * instance owns three stroke symbols: a base color taken from the shared LineColor rotation, and
 * wider dark orange strokes for active and selected lines. Draw, DrawSelected and GetFeatures walk
 * the same features list segment by segment and skip any segment whose two endpoints lie beyond
 * the same edge of a bounding box; Draw tests against the map's full extent, and the other two
 * test against the display extent or the given envelope.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
	public class LinearFeatureClass : FeatureClass
	{
        
        Symbol baseSymbol;
        public Symbol BaseSymbol
        {
            get { return baseSymbol; }
            set { baseSymbol = value; }
        }

        Symbol activeSymbol;
        public Symbol ActiveSymbol
        {
            get { return activeSymbol; }
            set { activeSymbol = value; }
        }

        Symbol selectedSymbol;
        public Symbol SelectedSymbol
        {
            get { return selectedSymbol; }
            set { selectedSymbol = value; }
        }

        public LinearFeatureClass(string layerName, string tableName, string className)
            : base(layerName, tableName, className)
		{
            // Each construction advances the LineColor rotation, so successive instances get
            // different base colors, and every copy made in GetFeatures advances it too. Widths
            // are larger on high-resolution screens: base 3 or 1, active 7 or 3, selected 10 or 5.
            baseSymbol = new Symbol(new ESRI.ArcGIS.Mobile.StrokePaintOperation(LineColor.GetColor(), MobileApp.IsScreenHiRes() ? 3 : 1, 0));
            activeSymbol = new Symbol(new ESRI.ArcGIS.Mobile.StrokePaintOperation(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 7 : 3, 0));
            selectedSymbol = new Symbol(new ESRI.ArcGIS.Mobile.StrokePaintOperation(Color.DarkOrange, MobileApp.IsScreenHiRes() ? 10 : 5, 0));
		}

		protected override void Draw( Display display ) 
		{
			if( display == null ) return;
			if( display.DrawingCancelled ) return;

			foreach( LinearFeature lineFeature in this.features )
			{
				List<LineSegment> segments = lineFeature.LineSegments();
                if (segments == null || segments.Count < 1) continue;

                ESRI.ArcGIS.Mobile.Geometries.Envelope extents = display.OwnerMap.GetFullExtent();

				foreach(LineSegment lineSegment in segments)
				{
                    // A segment is skipped only when both endpoints are beyond the same edge; with
                    // XMin 0, a segment from x -5 to x -2 is skipped, while one from -5 to 3 is
                    // still drawn because it can reach into the extent.
                    if (lineSegment.StartPoint.X < extents.XMin && lineSegment.EndPoint.X < extents.XMin)
                        continue;

                    if (lineSegment.StartPoint.X > extents.XMax && lineSegment.EndPoint.X > extents.XMax)
                        continue;
                    
                    if (lineSegment.StartPoint.Y < extents.YMin && lineSegment.EndPoint.Y < extents.YMin)
                        continue;

                    if (lineSegment.StartPoint.Y > extents.YMax && lineSegment.EndPoint.Y > extents.YMax)
                        continue;
                   
                    // if part of linefeature id active then path should be a dark orange color
                    if (lineFeature.IsActive)
                    {                        
                        // The wider active stroke is drawn first and the base stroke on top, so an
                        // active line shows its base color inside an orange border; reversing the
                        // order would cover the base color.
                        activeSymbol.DrawLine(display, lineSegment.StartPoint, lineSegment.EndPoint);
                    }
                    
                    baseSymbol.DrawLine(display, lineSegment.StartPoint, lineSegment.EndPoint);
                }
			}
        }
        
        /// <summary>
        /// Draws every feature held by this instance in the selected style alone, with no base
        /// stroke beneath it.
        /// </summary>
        public override void DrawSelected(Display display)
		{
            if (display == null) return;
			if( display.DrawingCancelled ) return;

			foreach( LinearFeature lineFeature in this.features )
			{
				List<LineSegment> segments = lineFeature.LineSegments();
                if (segments == null || segments.Count < 1) continue;

				foreach(LineSegment lineSegment in segments)
				{
					if( lineSegment.StartPoint.X < display.Extent.MinX && lineSegment.EndPoint.X < display.Extent.MinX )
						continue;
									
					if( lineSegment.StartPoint.X > display.Extent.MaxX && lineSegment.EndPoint.X > display.Extent.MaxX )
						continue;
									
					if( lineSegment.StartPoint.Y < display.Extent.MinY && lineSegment.EndPoint.Y < display.Extent.MinY )
						continue;
									
					if( lineSegment.StartPoint.Y > display.Extent.MaxY && lineSegment.EndPoint.Y > display.Extent.MaxY )
						continue;
                    
                    // draw line extra thick to show that it is selected
                    selectedSymbol.DrawLine(display, lineSegment.StartPoint, lineSegment.EndPoint); 
				}
			}
        }

        /// <summary>
        /// Returns a new LinearFeatureClass with the same layer, table and class names, holding
        /// only the features that have at least one segment meeting the envelope; when none match,
        /// it still returns an instance, with no features.
        /// </summary>
        public override FeatureClass GetFeatures(Envelope envelope)
        {
            LinearFeatureClass lfc = new LinearFeatureClass(LayerName, TableName, ClassName);

            foreach (LinearFeature lineFeature in this.features)
            {
                List<LineSegment> segments = lineFeature.LineSegments();
                if (segments == null || segments.Count < 1) continue;

                foreach (LineSegment lineSegment in segments)
                {
                    if (lineSegment.StartPoint.X < envelope.MinX && lineSegment.EndPoint.X < envelope.MinX)
                        continue;

                    if (lineSegment.StartPoint.X > envelope. MaxX && lineSegment.EndPoint.X > envelope.MaxX)
                        continue;

                    if (lineSegment.StartPoint.Y < envelope.MinY && lineSegment.EndPoint.Y < envelope.MinY)
                        continue;

                    if (lineSegment.StartPoint.Y > envelope.MaxY && lineSegment.EndPoint.Y > envelope.MaxY)
                        continue;

                    // The two-point polyline lets Crosses catch a segment that passes through the
                    // envelope with both ends outside, such as a diagonal across it; the Contains
                    // checks cover segments with an end inside.
                    Polyline line = new Polyline();
                    line.AddCoordinate(new Coordinate(lineSegment.StartPoint.X, lineSegment.StartPoint.Y));
                    line.AddCoordinate(new Coordinate(lineSegment.EndPoint.X, lineSegment.EndPoint.Y));                    

                    if (envelope.Crosses(line) || envelope.Contains(lineSegment.StartPoint.X, lineSegment.StartPoint.Y) || envelope.Contains(lineSegment.EndPoint.X, lineSegment.EndPoint.Y) )
                    {
                        lfc.features.Add(lineFeature);
                        // Stopping at the first matching segment adds each feature once, however
                        // many of its segments match.
                        break;
                    }
                }
            }

            return lfc;
        }
    }
}
