/*
 * Lists the two acceleration unit names, one of them the base m/s²; GetList is the only way to
 * build an instance.
 */
namespace QuateRio.Mobile.Core
{
    public class AccelerationUnits : UnitCategory
    {
        private AccelerationUnits() { }

        public static AccelerationUnits GetList()
        {
            AccelerationUnits units = new AccelerationUnits();
            units.list.Add("ft/s²");
            units.list.Add("m/s²");
            return units;
        }
    }
}
