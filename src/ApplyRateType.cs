namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One Unit per name of ApplyRateUnits with its factor to the base unit l/m² from
    /// UnitManager.ConversionFactor.
    /// </summary>
    public class ApplyRateType : UnitType
    {
        public ApplyRateType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            foreach (string name in ApplyRateUnits.GetList())
            {
                Unit unit = new Unit();
                unit.Name = name;
                unit.IsBase = (name == "l/m²");
                unit.ConversionFactor = UnitManager.ConversionFactor(name);
                units.Add(unit);
            }
        }
    }
}
