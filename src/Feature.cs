/*
 * Abstract base for map features. It holds the asset oid and an active flag set at construction,
 * and each subclass computes its own bounding envelope from its geometry.
 */
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
    public abstract class Feature
    {
        private int assetOid;
        public int AssetOid
        {
            get { return assetOid; }
            set { assetOid = value; }
        }

        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public Feature( int assetOid, bool isActive )
        {
            this.assetOid = assetOid;
            this.isActive = isActive;
        }

        /// <summary>
        /// Each subclass derives this from its own geometry, for example the min and max of its
        /// vertices.
        /// </summary>
        public abstract Envelope GetBoundingEnvelope();
    }
}
