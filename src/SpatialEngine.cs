/*
 * Loads map features from the local SQL Server Compact database, either as whole feature classes
 * or as one feature by oid. GetSpatialData asks the products service for point, line and polygon
 * recordsets and builds one feature class per recordset. Each builder first reads coordinates into
 * a dictionary keyed by oid with IsActive false. A second query then sets IsActive on features
 * that have an event whose _Completed is not 1, or on work orders with no _StopDateActual. Table
 * names follow fixed suffixes: the oid column is the table name plus "Oid", coordinates live in a
 * "_cgCoordinates" or "_cgPCoordinates" table, and events live in a "_cgEvents" table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using ESRI.ArcGIS.Mobile;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
    public class SpatialEngine : ISpatialEngine
    {
        /// <summary>
        /// The three lists are filled in place and keep the order in which the service returns
        /// recordsets.
        /// </summary>
        public void GetSpatialData(List<PointFeatureClass> pointFeatureClasses, List<LinearFeatureClass> linearFeatureClasses, List<PolygonFeatureClass> polygonFeatureClasses)
        {
            if (pointFeatureClasses == null)
                throw new ArgumentNullException("pointFeatureClasses");
            if (linearFeatureClasses == null)
                throw new ArgumentNullException("linearFeatureClasses");
            if (polygonFeatureClasses == null)
                throw new ArgumentNullException("polygonFeatureClasses");

            // Earlier contents are dropped before loading. If a later builder throws, the lists
            // keep whatever classes were already added.
            pointFeatureClasses.Clear();
            linearFeatureClasses.Clear();
            polygonFeatureClasses.Clear();

            List<Recordset> rsPoint = new List<Recordset>();
            List<Recordset> rsLine = new List<Recordset>();
            List<Recordset> rsPoly = new List<Recordset>();

            // reset colors
            PointColor.Reset();
            LineColor.Reset();
            PolygonColor.Reset();

            // get the list of spatial data sets for this location
            MobileApp.GetServiceMgr().GetService<IProductsService>().GetSpatialRecordsets(rsPoint, rsLine, rsPoly);

            // get the point feature classes
            foreach (Recordset set in rsPoint)
            {
                // Each recordset yields exactly one feature class. A missing base table or
                // coordinates table throws MobileException and stops the whole load.
                pointFeatureClasses.Add(GetPointFeatureClass(set));
            }

            // get the linear feature classes
            foreach (Recordset set in rsLine)
            {
                linearFeatureClasses.Add(GetLinearFeatureClass(set));
            }

            // get the polygon feature classes
            foreach (Recordset set in rsPoly)
            {
                polygonFeatureClasses.Add(GetPolygonFeatureClass(set));
            }
        }

        /// <summary>
        /// Get a point for the given oid
        /// </summary>
        public PointFeature GetPointFeature(int oid, string tableName)
        {
            // Rows with a null _x or _y are excluded, so a point that exists but has no position
            // returns null, as does an unknown oid.
            if (!DatabaseUtilities.DoesTableExist(tableName))
                throw new MobileException("Table does not exist: " + tableName);

            string oidColName = tableName + "Oid";
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // Example: tableName "Valves" and oid 7 give "Select ValvesOid, _x, _y from Valves
            // where ValvesOid = 7 and _x is not null and _y is not null".
            string sqlCmd = string.Format("Select {0}, _x, _y from {1} where {0} = {2} and _x is not null and _y is not null", oidColName, tableName, oid);

            using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
            {
                using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                {
                    if (sdr.Read())
                    {
                        // IsActive is found with a separate count query on the same connection,
                        // through GetGlow.
                        return new PointFeature((int)sdr.GetValue(oidColName), GetGlow(conn, oidColName, tableName, oid), (double)sdr.GetValue("_x"), (double)sdr.GetValue("_y"));
                    }
                }
            }
            return null;
            
        }

        /// <summary>
        /// Check to see if this asset has any active events
        /// </summary>
        private bool GetGlow(SqlCeConnection conn, string oidColumnName, string tableName, int oid)
        {
            // Work orders are matched without regard to case. They count as active while
            // _StopDateActual is null. Other tables count as active when their events table has a
            // row for the oid with _completed not equal to 1. A table with no events table is
            // never active.
            string sqlCmd = string.Empty;
            // optimization for work order
            if (string.Compare(tableName, "_cgWOrkOrders", true) == 0)
                sqlCmd = string.Format("select count(_cgWorkORdersOID) from _cgWorkOrders where _StopDateActual is null and _cgWorkORdersOID = {0}", oid);
            else
            {
                if (!DatabaseUtilities.DoesTableExist(tableName + "_cgEvents"))
                    return false;
                // The events table is expected to carry the same oid column name as its parent
                // table, e.g. ValvesOid in Valves_cgEvents.
                sqlCmd = string.Format("select count({0}) from {1}_cgEvents where _completed <> 1 and {0} = {2}", oidColumnName, tableName, oid);
            }
            using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
            {
                // COUNT returns an int, so any positive count means active and zero means
                // inactive.
                if ((int)cmd.ExecuteScalar() == 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Get a line for the given oid
        /// </summary>
        public LinearFeature GetLinearFeature(int oid, string tableName)
        {
            // The suffix is used twice: appended to the table name for the coordinates table, and
            // with "Oid" as a column in the select list, e.g. "_cgCoordinatesOid".
            string coordinatesTable = GetCoordinatesTable(tableName);
            if (string.IsNullOrEmpty(coordinatesTable))
                throw new MobileException("Coordinates table not found for: " + tableName);
            string oidColumnName = tableName + "Oid";
            string coordinatesTableName = tableName + coordinatesTable;

            // _BreakFollows is optional. Without it every point reads as false, so LineSegments
            // draws one continuous path.
            bool hasBreakFollows = DatabaseUtilities.DoesColumnExistInTable(coordinatesTableName, "_BreakFollows");

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string sqlCmd = string.Empty;
            // Ordering by _orderedId keeps the points in the order they are joined into segments.
            if (hasBreakFollows)
                sqlCmd = string.Format("Select {0}Oid, {1}, _orderedId, _BreakFollows, _x, _y from {2} where {1} = {3} and _x is not null and _y is not null order by _orderedId", coordinatesTable, oidColumnName, coordinatesTableName, oid);
            else
                sqlCmd = string.Format("Select {0}Oid, {1}, _orderedId, _x, _y from {2} where {1} = {3} and _x is not null and _y is not null order by _orderedId", coordinatesTable, oidColumnName, coordinatesTableName, oid);

            List<LinearPoints> lp = new List<LinearPoints>();
            using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
            {
                using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                {
                    while (sdr.Read())
                    {
                        bool breakFollows = false;
                        if (hasBreakFollows)
                            breakFollows = DatabaseUtilities.GetBool(sdr, "_BreakFollows");
                        lp.Add(new LinearPoints((double)sdr.GetValue("_x"), (double)sdr.GetValue("_y"), breakFollows));
                    }
                    // An oid with no located coordinate rows returns null instead of an empty
                    // feature.
                    if (lp.Count > 0)
                    {
                        return new LinearFeature(oid, GetGlow(conn, oidColumnName, tableName, oid), lp);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get a polygon for the given oid
        /// </summary>
        public PolygonFeature GetPolygonFeature(int oid, string tableName)
        {
            // Same lookup as GetLinearFeature, but polygons never read _BreakFollows, so every
            // point gets false.
            string coordinatesTable = GetCoordinatesTable(tableName);
            if (string.IsNullOrEmpty(coordinatesTable))
                throw new MobileException("Coordinates table not found for: " + tableName);

            string oidColumnName = tableName + "Oid";
            string coordinatesTableName = tableName + coordinatesTable;

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string sqlCmd = string.Format("Select {0}Oid, {1}, _orderedId, _x, _y from {2} where {1} = {3} and _x is not null and _y is not null order by _orderedId", coordinatesTable, oidColumnName, coordinatesTableName, oid);

            List<LinearPoints> lp = new List<LinearPoints>();
            using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
            {
                using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                {
                    while (sdr.Read())
                    {
                        lp.Add(new LinearPoints((double)sdr.GetValue("_x"), (double)sdr.GetValue("_y"), false));
                    }
                    if (lp.Count > 0)
                    {
                        return new PolygonFeature(oid, GetGlow(conn, oidColumnName, tableName, oid), lp);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a point feature class
        /// </summary>
        private PointFeatureClass GetPointFeatureClass(Recordset rset)
        {
            // The class name is the runtime type name without "Recordset", e.g. a type named
            // HydrantRecordset gives "Hydrant".
            string rsetName = rset.GetRsetName();
            string className = rset.GetType().Name.Replace("Recordset", "");

            // check to see if the table exists
            if (!DatabaseUtilities.DoesTableExist(rsetName))
                throw new MobileException("Table does not exist: " + rsetName);

            // create the feature class object
            PointFeatureClass fc = new PointFeatureClass(rset.GetConceptualName(), rsetName, className);

            // get the points
            string oidColumn = rset.GetFields()[0].CGFieldUID;
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string sqlCmd = string.Empty;
            
            sqlCmd = string.Format("SELECT {0}.{1}, {0}._x, {0}._y FROM {0} where _x is not null and _y is not null", rsetName, oidColumn);
            Dictionary<int, PointFeature> pointFeatures = new Dictionary<int, PointFeature>();
            using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
            {
                using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                {
                    while (sdr.Read())
                    {
                        // Every point starts inactive. Dictionary.Add throws ArgumentException if
                        // the same oid appears twice.
                        pointFeatures.Add((int)sdr.GetValue(oidColumn), new PointFeature((int)sdr.GetValue(oidColumn), false, (double)sdr.GetValue("_x"), (double)sdr.GetValue("_y")));
                    }
                }
            }
            // get those points that have event records
            bool getFeaturesWithEvents = true;
            
            // assets
            if (string.Compare(rsetName, "_cgWorkOrders", true) == 0)
                sqlCmd = string.Format("SELECT {0}.{1} FROM {0} WHERE ({0}._x IS NOT NULL) AND ({0}._y IS NOT NULL) AND ({0}._StopDateActual IS NULL)", rsetName, oidColumn);
            else if(DatabaseUtilities.DoesTableExist(rsetName + "_cgEvents"))
            {
                string sqlFrom = string.Format("FROM {0}_cgEvents INNER JOIN {0} ON {0}_cgEvents.{1} = {0}.{1} WHERE ({0}_cgEvents._Completed <> 1)", rsetName, oidColumn);
                // The join adds the same _x/_y filter as the first query, so each oid returned
                // here was already loaded into the dictionary and can be indexed directly.
                sqlCmd = string.Format("SELECT DISTINCT {0}.{1} {2} AND ({0}._x IS NOT NULL) AND ({0}._y IS NOT NULL)", rsetName, oidColumn, sqlFrom);
            }
            else
                getFeaturesWithEvents = false;

            if(getFeaturesWithEvents)
            {
                using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
                {
                    using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (sdr.Read())
                            pointFeatures[(int)sdr.GetValue(oidColumn)].IsActive = true;
                    }
                }
            }
            // add the features to the feature class
            foreach (KeyValuePair<int, PointFeature> pair in pointFeatures)
            {
                fc.AddFeature(pair.Value);
            }
            return fc;
        }

        /// <summary>
        /// Gets a linear feature class
        /// </summary>
        private LinearFeatureClass GetLinearFeatureClass(Recordset rset)
        {
            // Lines need a coordinates table in addition to the base table, which is checked just
            // above.
            string rsetName = rset.GetRsetName();
            string className = rset.GetType().Name.Replace("Recordset", "");

            // check to see if the table exists
            if (!DatabaseUtilities.DoesTableExist(rsetName))
                throw new MobileException("Table does not exist: " + rsetName);


             // create the feature class object
            LinearFeatureClass fc = new LinearFeatureClass(rset.GetConceptualName(), rset.GetRsetName(), className);

            // get the lines
            string coordinatesTable = GetCoordinatesTable(rset.GetRsetName());
            if (string.IsNullOrEmpty(coordinatesTable))
                throw new MobileException("Coordinates table not found for: " + rset.GetRsetName());
            string oidColumn = rset.GetFields()[0].CGFieldUID;
            string coordinatesTableName = rset.GetRsetName() + coordinatesTable;
            bool hasBreakFollows = DatabaseUtilities.DoesColumnExistInTable(coordinatesTableName, "_BreakFollows");
            string breakFollowsCol = string.Empty;
            if (hasBreakFollows)
                breakFollowsCol = ",_BreakFollows";

            Dictionary<int, LinearFeature> linearFeatures = new Dictionary<int, LinearFeature>();

            // Sorting by oid first makes all rows of one line adjacent, which CreateLinearFeature
            // needs in order to group them. Sorting by _orderedId second keeps each line's points
            // in drawing order.
            string sqlCmd = string.Format("Select {0}, _x, _y {2} from {1} where (_x is not Null and _y is not Null) order by {0}, _orderedId", oidColumn, coordinatesTableName, breakFollowsCol);
            CreateLinearFeature(sqlCmd, linearFeatures, oidColumn, hasBreakFollows, false);

            // get those lines that have event records
            if (DatabaseUtilities.DoesTableExist(rsetName + "_cgEvents"))
            {
                // Only oids with an event whose _Completed is not 1 pass the WHERE clause.
                // DISTINCT collapses the many coordinate rows of one line into a single oid. The
                // coordinate filter matches the load query, so each oid is present in
                // linearFeatures.
                sqlCmd = string.Format("SELECT DISTINCT {0}.{1} FROM {0} LEFT OUTER JOIN {2}_cgEvents ON {0}.{1} = {2}_cgEvents.{1} WHERE ({2}_cgEvents._Completed <> 1) AND ({0}._x IS NOT NULL) AND ({0}._y IS NOT NULL)", coordinatesTableName, oidColumn, rset.GetRsetName());
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
                {
                    using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (sdr.Read())
                            linearFeatures[(int)sdr.GetValue(oidColumn)].IsActive = true;
                    }
                }
            }
            // add the features to the feature class
            foreach (KeyValuePair<int, LinearFeature> pair in linearFeatures)
            {
                fc.AddFeature(pair.Value);
            }
            return fc;
        }

        /// <summary>
        /// Groups rows that are sorted by oid into one feature per oid. It relies on -1 never being
        /// a real oid. Any exception stops the loading and is passed on to the caller.
        /// </summary>
        private void CreateLinearFeature(string sqlStatement, Dictionary<int, LinearFeature> dicLines, string parentOidCol, bool hasBreakFollows, bool glow)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // Example: rows with oids 4, 4, 9. At the third row the oid changes, so feature 4 is
            // stored with two points and the list is cleared. Oid 9 then collects its point and is
            // stored after the loop.
            int currentOid = -1;
            List<LinearPoints> coordinates = new List<LinearPoints>();
            try
            {
                using (SqlCeCommand cmd = new SqlCeCommand(sqlStatement, conn))
                {
                    using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (sdr.Read())
                        {
                            if (currentOid != (int)sdr.GetValue(parentOidCol) && currentOid != -1)
                            {
                                dicLines.Add(currentOid, new LinearFeature(currentOid, glow, coordinates));
                                // Clearing is possible because the LinearFeature constructor
                                // copies the points into its own list.
                                coordinates.Clear();
                            }
                            // the isActive flag is only set after if there is detail
                            //activity
                            currentOid = (int)sdr.GetValue(parentOidCol);
                            bool breakFollows = false;
                            if (hasBreakFollows)
                                breakFollows = DatabaseUtilities.GetBool(sdr, "_BreakFollows");
                            coordinates.Add(new LinearPoints((double)sdr.GetValue("_x"), (double)sdr.GetValue("_y"), breakFollows));
                        }

                        // add the last set of points
                        if (coordinates.Count > 0)
                            dicLines.Add(currentOid, new LinearFeature(currentOid, glow, coordinates));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private PolygonFeatureClass GetPolygonFeatureClass(Recordset rset)
        {
            string rsetName = rset.GetRsetName();
            string className = rset.GetType().Name.Replace("Recordset", "");

            // check to see if the table exists
            if (!DatabaseUtilities.DoesTableExist(rsetName))
                throw new MobileException("Table does not exist: " + rsetName);


            // create the feature class object
            PolygonFeatureClass fc = new PolygonFeatureClass(rset.GetConceptualName(), rset.GetRsetName(), className);

            // get the polygons
            string coordinatesTable = GetCoordinatesTable(rset.GetRsetName());
            if (string.IsNullOrEmpty(coordinatesTable))
                throw new MobileException("Coordinates table not found for: " + rset.GetRsetName());
            string oidColumn = rset.GetFields()[0].CGFieldUID;
            string coordinatesTableName = rset.GetRsetName() + coordinatesTable;

            // Polygons read no break flag, and their points are grouped by oid in the same way as
            // lines.
            Dictionary<int, PolygonFeature> polyFeatures = new Dictionary<int, PolygonFeature>();

            string sqlCmd = string.Format("Select {0}, _x, _y from {1} where (_x is not Null and _y is not Null) order by {0}, _orderedId", oidColumn, coordinatesTableName);
            CreatePolygonFeature(sqlCmd, polyFeatures, oidColumn, false);

            // get those polygons that have event records
            if (DatabaseUtilities.DoesTableExist(rsetName + "_cgEvents"))
            {
                // This query reads only the events table, without a coordinate filter. It can
                // therefore return oids that have no loaded polygon, which the ContainsKey check
                // below skips.
                sqlCmd = string.Format("SELECT DISTINCT {1}_cgEvents.{0} FROM {1}_cgEvents WHERE ({1}_cgEvents._Completed <> 1)", oidColumn, rset.GetRsetName());
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                using (SqlCeCommand cmd = new SqlCeCommand(sqlCmd, conn))
                {
                    using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (sdr.Read())
                        {
                            if (polyFeatures.ContainsKey((int)sdr.GetValue(oidColumn)))
                                polyFeatures[(int)sdr.GetValue(oidColumn)].IsActive = true;
                        }
                    }
                }
            }
            // add the features to the feature class
            foreach (KeyValuePair<int, PolygonFeature> pair in polyFeatures)
            {
                fc.AddFeature(pair.Value);
            }
            return fc;
        }

        private void CreatePolygonFeature(string sqlStatement, Dictionary<int, PolygonFeature> dicPolygons, string parentOidCol, bool glow)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // Same grouping by consecutive oid as CreateLinearFeature. Rows must be sorted by oid,
            // or a repeated oid makes Dictionary.Add throw.
            int currentOid = -1;
            List<LinearPoints> coordinates = new List<LinearPoints>();
            try
            {
                using (SqlCeCommand cmd = new SqlCeCommand(sqlStatement, conn))
                {
                    using (SafeDataReader sdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (sdr.Read())
                        {
                            if (currentOid != (int)sdr.GetValue(parentOidCol) && currentOid != -1)
                            {
                                dicPolygons.Add(currentOid, new PolygonFeature(currentOid, glow, coordinates));
                                coordinates.Clear();
                            }
                            // the isActive flag is only set after if there is detail
                            //activity
                            currentOid = (int)sdr.GetValue(parentOidCol);
                            coordinates.Add(new LinearPoints((double)sdr.GetValue("_x"), (double)sdr.GetValue("_y"), false));
                        }

                        // add the last set of points
                        if (coordinates.Count > 0)
                            dicPolygons.Add(currentOid, new PolygonFeature(currentOid, glow, coordinates));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns only the suffix, not the full table name. _cgCoordinates is preferred when both
        /// tables exist. An empty string makes every caller throw MobileException.
        /// </summary>
        private string GetCoordinatesTable(string tableName)
        {
            if (DatabaseUtilities.DoesTableExist(tableName + "_cgCoordinates"))
                return "_cgCoordinates";
            if (DatabaseUtilities.DoesTableExist(tableName + "_cgPCoordinates"))
                return "_cgPCoordinates";
            return string.Empty;
        }

        public SpatialEngine() {}

    }
}
