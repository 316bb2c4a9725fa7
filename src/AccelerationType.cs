// AccelerationType: written from its caller UnitTypeManager; the only factor in src/ is ft/s² = 0.3048 m/s².
namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One Unit per name of AccelerationUnits with its factor to the base unit m/s² from
    /// UnitManager.ConversionFactor.
    /// </summary>
    public class AccelerationType : UnitType
    {
        public AccelerationType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            foreach (string name in AccelerationUnits.GetList())
            {
                if (Contains(name))
                    continue;
                Unit unit = new Unit();
                unit.Name = name;
                unit.IsBase = (name == "m/s²");
                unit.ConversionFactor = UnitManager.ConversionFactor(name);
                units.Add(unit);
            }
        }
    }
}
