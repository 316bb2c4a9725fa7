/*
 * Defines angle units with degrees as the base (factor 1). Each other factor is the number of
 * degrees in one of that unit, so 1 grad is 0.9 deg.
 */
namespace QuateRio.Mobile.Core
{
    public class AngleType : UnitType
    {
        
        public AngleType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit unit = new Unit();
            unit.Name = @"deg";
            unit.IsBase = true;
            unit.ConversionFactor = 1;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"grad";
            unit.ConversionFactor = 0.9;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"rad";
            // 57.295779513 is 180/π, the number of degrees in one radian.
            unit.ConversionFactor = 57.295779513;
            units.Add(unit);
        }
    }
}
