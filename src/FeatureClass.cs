namespace QuateRio.Mobile.Core
{
    using System;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Mobile;
    using ESRI.ArcGIS.Mobile.Geometries;

    /// <summary>
    /// This class is the base class for all of the feature classes.
    /// </summary>
    public abstract class FeatureClass : ESRI.ArcGIS.Mobile.MapGraphicLayer
    {
        #region private members
        /// <summary>
        /// The name of the table.
        /// </summary>
        private string tableName;

        /// <summary>
        /// The name of the class.
        /// </summary>
        private string className;
        #endregion members

        #region public accessors
        /// <summary>
        /// The name of the table.
        /// </summary>
        public string TableName
        {
            // Unlike the constructor, this setter takes null or empty without checking.
            get { return this.tableName; }
            set { this.tableName = value; }
        }

        /// <summary>
        /// The features of the class.
        /// </summary>
        public List<Feature> Features
        {
            // Assigning here replaces the whole list without the duplicate check in AddFeature, so
            // unique AssetOid values hold only for features added through AddFeature.
            get { return this.features; }
            set { this.features = value; }
        }

        /// <summary>
        /// The name of the class.
        /// </summary>
        public string ClassName
        {
            // ClassName is never checked and may be null or empty.
            get { return this.className; }
            set { this.className = value; }
        }
        #endregion

        #region protected/protected internal members
        /// <summary>
        /// The generic feature list.
        /// </summary>
        protected List<Feature> features = new List<Feature>();
        #endregion

        #region constructor
        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="layerName">The layer name.</param>
        /// <param name="tableName">The table name.</param>
        /// <param name="className">The class name.</param>
        public FeatureClass(string layerName, string tableName, string className)
            : base(layerName)
        {
            // These checks run after base(layerName), so the base constructor has already received
            // the unchecked name.
            if ((layerName == null) || (layerName == ""))
                throw new ArgumentNullException("Invalid FeatureClass Name- cannot be null or empty.");
            if ((tableName == null) || (tableName == ""))
                throw new ArgumentNullException("Invalid Table Name- cannot be null or empty.");
            // LayerName is set again after the base constructor and after validation.
            this.LayerName = layerName;
            this.TableName = tableName;
            this.ClassName = className;
        }
        #endregion constructor

        #region public methods
        /// <summary>
        /// Draws the layer.
        /// </summary>
        /// <param name="display">The display.</param>
        protected override void Draw(Display display)
        {
        }

        /// <summary>
        /// Draws the highlighted/selected feature.
        /// </summary>
        /// <param name="display">The display.</param>
        public virtual void DrawSelected(Display display)
        {
        }
        #endregion

        #region protected internal
        /// <summary>
        /// This is the get returns the features in a specific extent.
        /// </summary>
        /// <param name="envelope">The extent envelope.</param>
        /// <returns></returns>
        public virtual FeatureClass GetFeatures(Envelope envelope)
        {
            // The base class returns null; callers must handle null unless a subclass overrides
            // this.
            return null;
        }

        /// <summary>
        /// This get the feature by its geo id from the "this.features".
        /// </summary>
        /// <param name="Oid">The features geo id.</param>
        /// <returns>The feature, or null if not found.</returns>
        public Feature GetFeature(int Oid)
        {
            // This is a linear scan that returns the first feature whose AssetOid matches.
            foreach (Feature feature in features)
                if (feature.AssetOid == Oid) { return feature; }

            // A missing id is reported as null, not as an exception.
            return null;
        }

        /// <summary>
        /// Method to add a feature to the generic feature list if it does not exist in the collection.
        /// </summary>
        /// <param name="newFeature">The Feature to be added to the featureClass.Features list. If a feature with the same AssetId exists an exception
        /// will be thrown.</param>
        public void AddFeature(Feature newFeature)
        {
            ///
            /// Ensure that the feature is not null.
            /// 
            if (newFeature == null)
                throw new ArgumentNullException("AddFeature must have a valid feature.");

            ///
            /// Check for duplication in the feature collection.
            /// 
            foreach (Feature exisitingFeature in this.features)
            {
                // Duplication is checked by OID
                if (newFeature.AssetOid == exisitingFeature.AssetOid)
                    throw new ArgumentException("Duplicate OID in feature class is not allowed");
            }

            ///
            /// if there is no duplication then add the feature to the collection.
            ///
            features.Add(newFeature);
        }

        /// <summary>
        /// Deletes a feature from the generic listFeature.
        /// </summary>
        /// <param name="oid">The features geo id.</param>
        public virtual void DeleteFeature(int oid)
        {
            // Deleting an id that is not in the list does nothing.
            Feature feature = this.GetFeature(oid);
            if (feature == null) { return; }

            // Remove takes out only the first occurrence, which matches the lookup above.
            this.features.Remove(feature);
        }
        #endregion

        #region static
        /// <summary>
        /// Comparison method for feature classes.
        /// </summary>
        /// <param name="obj1">First feature class for comparison.</param>
        /// <param name="obj2">Second feature class for comparison.</param>
        /// <returns>Zero if objects are the same, less than zero if obj1 needs to be sorted before obj2, greater than zero 
        /// if obj1 needs to be sorted after obj2.</returns>
        public static int Compare(FeatureClass obj1, FeatureClass obj2)
        {
            // sorting is based on layer name
            return string.Compare(obj1.LayerName, obj2.LayerName);
        }
        #endregion
    } // end class
} // end namespace
