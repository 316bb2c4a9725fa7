namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Fixed, display-ordered list of volume unit names; instances come only from GetList.
    /// </summary>
    public class VolumeUnits : UnitCategory
    {
        
        private VolumeUnits()
        {

        }

        public static VolumeUnits GetList()
        {
            VolumeUnits curItem = new VolumeUnits();

            // Names are plain strings with no conversion factors attached here.
            curItem.list.Add(@"bbl");
            curItem.list.Add(@"cm³");
            curItem.list.Add(@"fl oz");
            curItem.list.Add(@"ft³");
            curItem.list.Add(@"gal");
            curItem.list.Add(@"in³");
            curItem.list.Add(@"l");
            curItem.list.Add(@"m³");
            curItem.list.Add(@"pint");
            curItem.list.Add(@"qt");
            curItem.list.Add(@"yd³");

            return curItem;
        }
    }
}
