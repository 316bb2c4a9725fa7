/*
 * Defines resistance units with Ohm as the base. The mOhm factor of 0.001 means 500 mOhm converts
 * to 0.5 Ohm.
 */
namespace QuateRio.Mobile.Core
{
    public class ResistanceType : UnitType
    {
        public ResistanceType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit baseunit = new Unit();
            baseunit.Name = "Ohm";
            baseunit.IsBase = true;
            baseunit.ConversionFactor = 1;
            units.Add(baseunit);

            Unit unit = new Unit();
            unit.Name = "mOhm";
            unit.ConversionFactor = 0.001;
            units.Add(unit);
        }
    }
}
