namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One Unit per name of MoneyRateUnits with its factor to the base unit $/day from
    /// UnitManager.ConversionFactor.
    /// </summary>
    public class MoneyRateType : UnitType
    {
        public MoneyRateType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            foreach (string name in MoneyRateUnits.GetList())
            {
                Unit unit = new Unit();
                unit.Name = name;
                unit.IsBase = (name == "$/day");
                unit.ConversionFactor = UnitManager.ConversionFactor(name);
                units.Add(unit);
            }
        }
    }
}
