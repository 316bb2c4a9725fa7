namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Unit names only, with no conversion factors; the order added is the order listed.
    /// </summary>
    public class LongLengthUnits : UnitCategory
    {
        private LongLengthUnits()
        {
        }

        public static LongLengthUnits GetList()
        {
            LongLengthUnits units = new LongLengthUnits();

            units.list.Add("km");
            units.list.Add("mi");

            return units;
        }
    }
}
