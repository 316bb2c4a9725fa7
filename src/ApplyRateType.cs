// ApplyRateType: written from its caller UnitTypeManager; names from ApplyRateUnits (a duplicate is added once).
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
                if (Contains(name))
                    continue;
                Unit unit = new Unit();
                unit.Name = name;
                unit.IsBase = (name == "l/m²");
                unit.ConversionFactor = UnitManager.ConversionFactor(name);
                // Several keys of the factor table are spelled with "2" instead of "²".
                if (unit.ConversionFactor == 1.0)
                    unit.ConversionFactor = UnitManager.ConversionFactor(name.Replace("²", "2"));
                units.Add(unit);
            }
        }
    }
}
