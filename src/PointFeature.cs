/*
 * A map feature for a single point, carrying X and Y alongside the asset id and active flag passed
 * to the base Feature.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
    public class PointFeature : Feature
    {
        private double x;
        public double X
        {
            get { return x; }
            set { x = value; }
        }
        private double y;
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public PointFeature(int assetOid, bool isActive, double x, double y)
            : base(assetOid, isActive)
        {
            this.x = x;
            this.y = y;
        }
        
        /// <summary>
        /// A point has no area, so its bounding envelope has both corners at the same coordinate.
        /// </summary>
        public override ESRI.ArcGIS.Mobile.Geometries.Envelope GetBoundingEnvelope()
        {
            return new ESRI.ArcGIS.Mobile.Geometries.Envelope(new Coordinate(X, Y), new Coordinate(X, Y));
        }
    }
}
