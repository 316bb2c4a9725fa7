/*
 * Contract for a spatial data source: one bulk call per geometry type, plus single-feature lookups
 * by id and table name.
 */
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    public interface ISpatialEngine
    {
        /// <summary>
        /// Takes three caller-supplied lists, one per geometry type, and returns nothing.
        /// </summary>
        void GetSpatialData(List<PointFeatureClass> pointFeatureClasses, List<LinearFeatureClass> linearFeatureClasses, List<PolygonFeatureClass> polygonFeatureClasses);
        PointFeature GetPointFeature(int oid, string tableName);
        LinearFeature GetLinearFeature(int oid, string tableName);
        PolygonFeature GetPolygonFeature(int oid, string tableName);
    }
}
