using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// A workspace holds the map's feature classes loaded from
    /// the spatial engine and keeps them current after edits and syncs.
    /// </summary>
    public class Workspace : IWorkspace
    {
        /// <summary>
        /// these are the feature classes
        /// </summary>
        private List<FeatureClass> featureClasses = new List<FeatureClass>();

        /// <summary>
        /// event that will be fired after the map has been loaded from the spatial engine
        /// </summary>
        public event EventHandler AfterMapLoadEvent;
        /// <summary>
        /// The setter replaces the list outright, and AddFeatureClass's duplicate check does not
        /// apply to it.
        /// </summary>
        public List<FeatureClass> FeatureClasses
        {
            get { return featureClasses; }
            set { featureClasses = value; }
        }
        
        public Workspace()
        {
            //register publishing for AfterMapLoad Event
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Publish(MobileEventType.AfterMapLoad,
                                                     this,
                                                     "AfterMapLoadEvent");

            //subscribe to sync events
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.SyncComplete, 
                                                   new EventHandler(SyncComplete));

            //subscribe to map update events
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterInsert, 
                                                   new EventHandler(UpdateMapLayers));

            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterUpdate, 
                                                   new EventHandler(UpdateMapLayers));

            // Inserts, updates and deletes all go to UpdateMapLayers, which refreshes only the
            // affected layer.
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterDelete,  
                                                   new EventHandler(UpdateMapLayers));
        }

        /// <summary>
        /// adds a feature class, rejecting duplicates by layer name
        /// </summary>
        public void AddFeatureClass(FeatureClass featureClass)
        {
            if (featureClass == null)
            {
                throw new ArgumentNullException("Feature class cannot be null");
            }

            foreach (FeatureClass fc in featureClasses)
            {
                // Layer names are compared case-insensitively, so "Roads" and "roads" count as
                // duplicates.
                if (string.Compare(fc.LayerName, featureClass.LayerName, true) == 0)
                {
                    throw new ArgumentException("Feature Class already exists");
                }
            }

            featureClasses.Add(featureClass);
        }

        /// <summary>
        /// loads the map from the spatial engine
        /// </summary>
        public void LoadMap()
        {
            // The list is cleared first, so a reload never duplicates layers. If the engine is
            // missing, the list stays empty and the exception is thrown.
            featureClasses.Clear();

            ISpatialEngine engine = MobileApp.GetServiceMgr().GetService<ISpatialEngine>();

            if (engine == null)
            {
                throw new MobileException("Unable to obtain Spatial Engine");
            }

            // get spatial data
            List<PointFeatureClass> pointLayers = new List<PointFeatureClass>();
            List<LinearFeatureClass> lineLayers = new List<LinearFeatureClass>();
            List<PolygonFeatureClass> polygonLayers = new List<PolygonFeatureClass>();

            engine.GetSpatialData(pointLayers, lineLayers, polygonLayers);

            // add the layers to the map, in order of polygons, then linear layers, then point layers
            foreach (PolygonFeatureClass fc in polygonLayers)
            {
                this.featureClasses.Add(fc);
            }

            foreach (LinearFeatureClass fc in lineLayers)
            {
                this.featureClasses.Add(fc);
            }

            foreach (PointFeatureClass fc in pointLayers)
            {
                this.featureClasses.Add(fc);
            }

            if (AfterMapLoadEvent != null) 
            { //let people know the map finished loaded
                AfterMapLoadEvent(this,new EventArgs());
            }
        }

        /// <summary>
        /// returns feature classes
        /// </summary>
        /// <returns></returns>
        public List<FeatureClass> GetFeatureClasses()
        {
            return featureClasses;
        }

        /// <summary>
        /// returns feature class
        /// </summary>
        /// <returns></returns>
        public FeatureClass GetFeatureClass(string tableName)
        {
            foreach (FeatureClass fc in featureClasses)
            {
                // Matching is case-insensitive on TableName; the first match wins and null means
                // no layer.
                if (string.Compare(tableName, fc.TableName, true) == 0)
                {
                    return fc;
                }
            }

            return null;
        }

        /// <summary>
        /// When a sync is complete, we need to just reload everything from the spatial engine
        /// </summary>
        public void SyncComplete(object sender, EventArgs args)
        {
            LoadMap();
        }

        /// <summary>
        /// When the user has saved something, we only have to refresh the layer that was modified
        /// </summary>
        public void UpdateMapLayers(object sender, EventArgs args)
        {
            // This is a direct cast, so args that are not CRUDEventArgs throw here; only null args
            // reach the check below.
            CRUDEventArgs crudArgs = (CRUDEventArgs)args;

            if (crudArgs == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(crudArgs.TableName))
            {
                return;
            }

            string tableName = crudArgs.TableName;

            // Helper table suffixes are stripped to find the owning layer, e.g.
            // "Hydrant_cgCoordinates" becomes "Hydrant".
            tableName = tableName.Replace("_cgCoordinates", "");
            tableName = tableName.Replace("_cgPCoordinates", "");
            tableName = tableName.Replace("_cgEvents", "");

            FeatureClass fcUpdate = GetFeatureClass(tableName);

            if (fcUpdate == null)
            {
                return;
            }

            //delete feature
            fcUpdate.DeleteFeature(crudArgs.Oid);

            //get new feature from spatial engine and add to the map layer
            Feature fUpdate = GetFeatureFromSpatialEngine(fcUpdate, crudArgs.Oid, tableName);

            if (fUpdate != null)
            {
                fcUpdate.AddFeature(fUpdate);
            }
        }

        /// <summary>
        /// Returns null when the table name is empty, the engine is missing, no feature exists for
        /// the oid, or fc is not one of the three known types.
        /// </summary>
        public static Feature GetFeatureFromSpatialEngine(FeatureClass fc, int oid, string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return null;
            }

            ISpatialEngine engine = MobileApp.GetServiceMgr().GetService<ISpatialEngine>();

            if (engine == null)
            {
                return null;
            }

            if (fc is PointFeatureClass)
            {
                PointFeature point = engine.GetPointFeature(oid, tableName);

                if (point != null)
                {
                    return point;
                }
            }
            else if (fc is LinearFeatureClass)
            {
                LinearFeature line = engine.GetLinearFeature(oid, tableName);

                if (line != null)
                {
                    return line;
                }
            }
            else if (fc is PolygonFeatureClass)
            {
                PolygonFeature polygon = engine.GetPolygonFeature(oid, tableName);

                if (polygon != null)
                {
                    return polygon;
                }
            }

            return null;
        }
    }
}
