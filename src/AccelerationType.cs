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
                Unit unit = new Unit();
                unit.Name = name;
                unit.IsBase = (name == "m/s²");
                unit.ConversionFactor = UnitManager.ConversionFactor(name);
                units.Add(unit);
            }
        }
    }
}
