// EquipmentUnitsUnits: written from its caller UnitManager.GetUnitList; nothing in src/ names its units, so the list is empty.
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
