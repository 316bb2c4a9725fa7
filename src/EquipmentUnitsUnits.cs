/*
 * An equipment unit category whose GetList adds no names, so callers enumerating it get none.
 */
namespace QuateRio.Mobile.Core
{
    public class EquipmentUnitsUnits : UnitCategory
    {
        private EquipmentUnitsUnits() { }

        public static EquipmentUnitsUnits GetList()
        {
            EquipmentUnitsUnits units = new EquipmentUnitsUnits();
            return units;
        }
    }
}
