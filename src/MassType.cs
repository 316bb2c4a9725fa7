/*
 * Defines mass units with kilograms as the base (factor 1). Each other factor is the number of
 * kilograms in one of that unit, for example gram 0.001 and tonne 1000, and the units are added in
 * a fixed order when the type is constructed.
 */
namespace QuateRio.Mobile.Core
{
    public class MassType : UnitType
    {
       
        public MassType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            Unit unit = new Unit();
            unit.Name = @"kg";
            unit.IsBase = true;
            unit.ConversionFactor = 1;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"gram";
            unit.ConversionFactor = 0.001;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"tonne";
            unit.ConversionFactor = 1000;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"oz";
            unit.ConversionFactor = 0.0283495231;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"lb";
            unit.ConversionFactor = 0.45359237;
            units.Add(unit);

            // ton is the 2000 lb short ton and lton the 2240 lb long ton: 2000 × 0.45359237 =
            // 907.18474 kg and 2240 × 0.45359237 = 1016.0469088 kg.
            unit = new Unit();
            unit.Name = @"ton";
            unit.ConversionFactor = 907.18474;
            units.Add(unit);

            unit = new Unit();
            unit.Name = @"lton";
            unit.ConversionFactor = 1016.0469088;
            units.Add(unit);
        }
    }
}
