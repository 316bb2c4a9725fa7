/*
 * Defines inductance units: the henry as the base with factor 1.0, and the millihenry at factor
 * 0.001, one thousandth of the base.
 */
namespace QuateRio.Mobile.Core
{
    public class InductanceType : UnitType
    {
        public InductanceType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit unit = new Unit();
            unit.Name = "H";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "mH";
            unit.ConversionFactor = 0.001;
            this.units.Add(unit);

        }
    }
}
