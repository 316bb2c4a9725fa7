/*
 * Defines force units in relation to the newton, which is the only unit marked as base and the
 * only one with factor 1.0.
 */
namespace QuateRio.Mobile.Core
{
    public class ForceType : UnitType
    {
        public ForceType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit unit = new Unit();
            unit.Name = "N";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            // With the newton at 1.0, each factor is the unit's size in newtons: 1 kip =
            // 4448.22161526 N, which is 1000 × 4.448221615, the lbf factor.
            unit = new Unit();
            unit.Name = "dyn";
            unit.ConversionFactor = 0.00001;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "kip";
            unit.ConversionFactor = 4448.22161526;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "lbf";
            unit.ConversionFactor = 4.448221615;
            this.units.Add(unit);
        }
    }
}
