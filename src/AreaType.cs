/*
 * Defines the area unit type by filling the inherited units list at construction, with m² as the
 * base. Every other unit's factor is its size in square metres.
 */
namespace QuateRio.Mobile.Core
{
    public class AreaType : UnitType
    {
        public AreaType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            // The base unit has factor 1. For any other unit, ConvertUnit multiplies a value by
            // its factor, plus Offset, to reach m².
            Unit baseunit = new Unit();
            baseunit.Name = "m²";
            baseunit.IsBase = true;
            baseunit.ConversionFactor = 1;
            units.Add(baseunit);

            Unit unit = new Unit();
            unit.Name = "acre";
            // For example, 2 acre becomes 2 × 4046.873 = 8093.746 m².
            unit.ConversionFactor = 4046.873;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "ha";
            unit.ConversionFactor = 10000;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "cm²";
            unit.ConversionFactor = 0.0001;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "ft²";
            unit.ConversionFactor = 0.09290304;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "in²";
            unit.ConversionFactor = 0.00064516;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "km²";
            // 1E6 is one million, so 3 km² becomes 3,000,000 m².
            unit.ConversionFactor = 1E6;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "mi²";
            unit.ConversionFactor = 2589988;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "mm²";
            unit.ConversionFactor = 0.000001;
            units.Add(unit);

            unit = new Unit();
            unit.Name = "yd²";
            unit.ConversionFactor = 0.83612736;
            units.Add(unit);
        }
    }
}
