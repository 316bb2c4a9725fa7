/*
 * Draws a layer of point features on an ArcGIS Mobile map using three circle symbols: a base
 * symbol whose fill colour comes from PointColor, a larger dark orange marker drawn beneath it for
 * active features, and a still larger dark orange symbol used when drawing the selection.
 * GetFeatures builds a new class with the same layer, table and class names, holding only the
 * features inside a given envelope.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace QuateRio.Mobile.Core
{
    public class PointFeatureClass : FeatureClass
    {
        private ESRI.ArcGIS.Mobile.Symbol baseSymbol;
        private ESRI.ArcGIS.Mobile.Symbol activeSymbol;
		private ESRI.ArcGIS.Mobile.Symbol selectedSymbol;

		public ESRI.ArcGIS.Mobile.Symbol BaseSymbol
		{
			get { return baseSymbol; }
			set { baseSymbol = value; }
		}

		public ESRI.ArcGIS.Mobile.Symbol SelectedSymbol
		{
			get { return selectedSymbol; }
			set { selectedSymbol = value; }
		}
        
        public PointFeatureClass(string layerName, string tableName, string className)
            : base(layerName, tableName, className)
        {
            // Each construction calls PointColor.GetColor once, so every new instance, including
            // those made by GetFeatures, takes the next colour in the rotation; every symbol size
            // doubles on high-resolution screens, for example 10 instead of 5.
            baseSymbol = new ESRI.ArcGIS.Mobile.Symbol(new PointPaintOperation(
                Color.Black,
                2,
                0,
                PointColor.GetColor(),
                0,
                (MobileApp.IsScreenHiRes() ? 10 : 5),
                ESRI.ArcGIS.Mobile.PointPaintStyle.Circle));
            activeSymbol = new ESRI.ArcGIS.Mobile.Symbol(new PointPaintOperation(
                Color.DarkOrange,
                4,
                0,
                Color.DarkOrange,
                100,
                (MobileApp.IsScreenHiRes() ? 14 : 7),
                ESRI.ArcGIS.Mobile.PointPaintStyle.Circle));
            selectedSymbol = new ESRI.ArcGIS.Mobile.Symbol(new PointPaintOperation(
                Color.DarkOrange,
                4,
                0,
                Color.DarkOrange,
                0,
                (MobileApp.IsScreenHiRes() ? 18 : 9),
                ESRI.ArcGIS.Mobile.PointPaintStyle.Circle));
        }

        protected override void Draw(Display display)
        {
            if (display == null)
                return;

			if (display.DrawingCancelled)
				return;

            // The cast expects every entry in features to be a PointFeature, and points outside
            // the map's full extent are skipped.
            foreach (PointFeature feature in features)
            {
                if (display.OwnerMap.GetFullExtent().Contains(feature.X, feature.Y))
                {
										// The active marker is drawn first, so the smaller base
										// symbol is painted on top of it and stays visible in its
										// centre.
										if (feature.IsActive)
										{
                    	activeSymbol.DrawPoint(display, new Coordinate(feature.X, feature.Y));
                  	}
                    baseSymbol.DrawPoint(display, new Coordinate(feature.X, feature.Y));
                }
                
            }

        }

		public override void DrawSelected(Display display)
		{
			if (display == null)
				return;
			if (display.DrawingCancelled)
				return;

			foreach (PointFeature feature in features)
			{
				// Unlike Draw, this tests the display's current extent rather than the map's full
				// extent.
				if (display.Extent.Contains(feature.X, feature.Y))
				{
					selectedSymbol.DrawPoint(display, new Coordinate(feature.X, feature.Y));
				}
			}
		}

        public override FeatureClass GetFeatures(Envelope envelope)
        {
            // The result holds references to the same feature objects, and building it advances
            // the shared PointColor counter, so its base colour differs from this instance's.
            FeatureClass result = new PointFeatureClass(base.LayerName, TableName, ClassName);
            foreach (PointFeature feature in features)
            {
                if (envelope.Contains(feature.X, feature.Y))
                {
                    result.Features.Add(feature);
                }
            }
            return result;
        }
    }
}
