/*
 * Lists five energy unit names in a fixed order; the private constructor leaves the static GetList
 * as the way to get an instance.
 */
namespace QuateRio.Mobile.Core
{
    public class EnergyUnits : UnitCategory
    {
        private EnergyUnits() { }

        public static EnergyUnits GetList()
        {
            EnergyUnits units = new EnergyUnits();
            units.list.Add("Nm");
            units.list.Add("Btu");
            units.list.Add("cal");
            units.list.Add("J");
            units.list.Add("kWh");
            return units;
        }
    }
}
