// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: a line layer (pavement markings, whose vertices are in
// _Markings_cgCoordinates) and a polygon layer (zones, vertices in _Zones_cgPCoordinates) for the
// map (SpatialEngine, ProductsService.GetSpatialRecordsets), with what the map tip, the group list
// and the edit screen read of them. They sync in packets of their own (SignsModule), without a
// Home link.
using System.Collections.Generic;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    public class MarkingsRecordset : SampleRecordset
    {
        public MarkingsRecordset()
            : base("_Markings", "Markings", RecordsetType.EditableTable,
                new FieldDefinition("MarkingsOid", "Integer"),
                Field("ID", "String", "text", "Marking ID"),
                Field("Description", "String", "text", "Description"))
        {
        }

        public override bool IsTopLevel()
        {
            return true;
        }

        public override List<Recordset> GetChildRsets()
        {
            return new List<Recordset> { new MarkingsCoordinatesRecordset() };
        }
    }

    /// <summary>
    /// The vertices of a marking's line, in _OrderedId order; a break ends a part.
    /// </summary>
    public class MarkingsCoordinatesRecordset : SampleRecordset
    {
        public MarkingsCoordinatesRecordset()
            : base("_Markings_cgCoordinates", "Marking Coordinates", RecordsetType.EditableTable,
                new FieldDefinition("cgCoordinatesOid", "Integer"),
                new FieldDefinition("MarkingsOid", "Integer", "", "", "_Markings", "_MarkingsOid"),
                new FieldDefinition("OrderedId", "Integer"),
                new FieldDefinition("x", "Double"),
                new FieldDefinition("y", "Double"),
                new FieldDefinition("BreakFollows", "Integer"))
        {
        }
    }

    public class ZonesRecordset : SampleRecordset
    {
        public ZonesRecordset()
            : base("_Zones", "Zones", RecordsetType.EditableTable,
                new FieldDefinition("ZonesOid", "Integer"),
                Field("ID", "String", "text", "Zone ID"),
                Field("Description", "String", "text", "Description"))
        {
        }

        public override bool IsTopLevel()
        {
            return true;
        }

        public override List<Recordset> GetChildRsets()
        {
            return new List<Recordset> { new ZonesPCoordinatesRecordset() };
        }
    }

    /// <summary>
    /// The vertices of a zone's ring, in _OrderedId order (the ring closes itself).
    /// </summary>
    public class ZonesPCoordinatesRecordset : SampleRecordset
    {
        public ZonesPCoordinatesRecordset()
            : base("_Zones_cgPCoordinates", "Zone Coordinates", RecordsetType.EditableTable,
                new FieldDefinition("cgPCoordinatesOid", "Integer"),
                new FieldDefinition("ZonesOid", "Integer", "", "", "_Zones", "_ZonesOid"),
                new FieldDefinition("OrderedId", "Integer"),
                new FieldDefinition("x", "Double"),
                new FieldDefinition("y", "Double"))
        {
        }
    }

    /// <summary>
    /// A line or polygon record: its ID and description (the geometry is its coordinate rows).
    /// </summary>
    public abstract class SpatialRecord : SampleBusiness
    {
        protected SpatialRecord(Recordset rset)
            : base(rset)
        {
        }

        public string ID { get { return Text("_ID"); } set { Set("_ID", value); } }
        public string Description { get { return Text("_Description"); } set { Set("_Description", value); } }
    }

    public class Markings : SpatialRecord
    {
        private Markings()
            : base(new MarkingsRecordset())
        {
        }

        public static Markings GetMarkings(int oid)
        {
            return Fetch(new Markings(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new MarkingsRecordset(), oid);
        }
    }

    public class Zones : SpatialRecord
    {
        private Zones()
            : base(new ZonesRecordset())
        {
        }

        public static Zones GetZones(int oid)
        {
            return Fetch(new Zones(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new ZonesRecordset(), oid);
        }
    }

    public class SpatialInfo : SampleInfo
    {
        public string ID { get { return Text("_ID"); } }
        public string Description { get { return Text("_Description"); } }
    }

    /// <summary>
    /// Markings chosen by a where clause over _Markings columns, as the map tip and group list build it.
    /// </summary>
    public class MarkingsInfoList : SampleInfoList<MarkingsInfoList, SpatialInfo>
    {
        public static MarkingsInfoList GetList(string where)
        {
            return Load(new MarkingsRecordset(), where);
        }

        public static List<string> GetColumnBindings()
        {
            return new List<string> { "ID", "Description" };
        }
    }

    public class ZonesInfoList : SampleInfoList<ZonesInfoList, SpatialInfo>
    {
        public static ZonesInfoList GetList(string where)
        {
            return Load(new ZonesRecordset(), where);
        }

        public static List<string> GetColumnBindings()
        {
            return new List<string> { "ID", "Description" };
        }
    }
}
