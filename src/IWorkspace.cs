using System;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    public interface IWorkspace
    {
        /// <summary>
        /// Adds a feature class record to the workspace.
        /// Called by the spatial engine when searching.
        /// Called by recordsets when browsing for a row.
        /// Used for determining what a feature class that the recordset is part of looks like (for drawing etc)
        /// </summary>
        /// <param name="featureClass"></param>
        void AddFeatureClass(FeatureClass featureClass);

        void LoadMap();

        /// <summary>
        /// Returns all feature classes registered so far.
        /// </summary>
        List<FeatureClass> GetFeatureClasses();

        /// <summary>
        /// Looks up by table name a feature class previously registered with AddFeatureClass.
        /// </summary>
        FeatureClass GetFeatureClass(String tableName);
    }
}
