/*
 * Defines time units with seconds as the base. Each factor is the unit's length in seconds, and
 * ConvertUnit multiplies by it to reach the base.
 */
namespace QuateRio.Mobile.Core
{
    public class TimeType : UnitType
    {
        public TimeType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit baseunit = new Unit();
            baseunit.Name = "sec";
            baseunit.IsBase = true;
            baseunit.ConversionFactor = 1;
            units.Add(baseunit);

            Unit unit = new Unit();
            unit.Name = "day";
            unit.ConversionFactor = 86400;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "hr";
            unit.ConversionFactor = 3600;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "min";
            unit.ConversionFactor = 60;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "mo";
            // A month is 2629800 s, one twelfth of the 31557600 s year, so 2 mo converts to
            // 5259600 sec.
            unit.ConversionFactor = 2629800;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "wk";
            unit.ConversionFactor = 604800;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "yr";
            // 31557600 s is 365.25 days of 86400 s each.
            unit.ConversionFactor = 31557600;
            units.Add(unit);
        }
    }
}
