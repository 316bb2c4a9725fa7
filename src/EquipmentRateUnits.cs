/*
 * Builds the fixed list of equipment rate unit labels: cost per day, hour, kilometre, mile and
 * year. The constructor is private, so GetList is the only way to get an instance.
 */
namespace QuateRio.Mobile.Core
{
    public class EquipmentRateUnits : UnitCategory
    {
        
        private EquipmentRateUnits()
        {

        }

        public static EquipmentRateUnits GetList()
        {
            EquipmentRateUnits units = new EquipmentRateUnits();

            units.list.Add(@"$/day");
            units.list.Add(@"$/hr");
            units.list.Add(@"$/km");
            units.list.Add(@"$/mi");
            units.list.Add(@"$/yr");

            return units;
        }
    }
}
