/*
 * Defines fuel consumption units with km/l as the base. Each factor converts a value in its unit
 * to km/l by multiplication.
 */
namespace QuateRio.Mobile.Core
{
    public class FuelConsumptionType : UnitType
    {
        public FuelConsumptionType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit unit = new Unit();
            unit.Name = "km/l";
            unit.IsBase = true;
            unit.ConversionFactor = 1;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "km/gal";
            unit.ConversionFactor = 0.264172052358148;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "mpg";
            // For example, 20 mpg becomes 20 × 0.425143707430272 ≈ 8.50 km/l.
            unit.ConversionFactor = 0.425143707430272;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "m/l";
            unit.ConversionFactor = 1.609344;
            units.Add(unit);
        }
    }
}
