/*
 * Temperature units: GetList is the only way to build one, and it enumerates "F", "C" and "K" in
 * that order.
 */
namespace QuateRio.Mobile.Core
{
    public class TemperatureUnits : UnitCategory
    {
        private TemperatureUnits() { }

        public static TemperatureUnits GetList()
        {
            TemperatureUnits units = new TemperatureUnits();
            units.list.Add("F");
            units.list.Add("C");
            units.list.Add("K");
            return units;
        }
    }
}
