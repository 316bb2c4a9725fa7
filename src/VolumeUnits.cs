/*
 * Supplies the volume unit labels, from barrels to cubic yards, through GetList. The constructor
 * is private, and each call returns a new list in the order below.
 */
namespace QuateRio.Mobile.Core
{
    public class VolumeUnits : UnitCategory
    {
        
        private VolumeUnits()
        {

        }

        public static VolumeUnits GetList()
        {
            VolumeUnits units = new VolumeUnits();

            units.list.Add(@"bbl");
            units.list.Add(@"cm³");
            units.list.Add(@"fl oz");
            units.list.Add(@"ft³");
            units.list.Add(@"gal");
            units.list.Add(@"in³");
            units.list.Add(@"l");
            units.list.Add(@"m³");
            units.list.Add(@"pint");
            units.list.Add(@"qt");
            units.list.Add(@"yd³");

            return units;
        }
    }
}
