/*
 * Registers flow-rate units with m³/s as the base unit; each other unit's factor is the number of
 * m³/s in one of that unit.
 */
namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This structure defines the FlowType and the 
    /// unit conversions related to it.
    /// </summary>
    public class FlowType : UnitType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FlowType()
        {
            FillUnitList();
        }

        /// <summary>
        /// Method to add the units to the list
        /// </summary>
        private void FillUnitList()
        {
            // The same variable is reused, and each unit gets a fresh Unit object before it is
            // added.
            Unit unit = new Unit();

            //base unit is m^3/s
            unit.Name = "m³/s";
            // Only this entry is marked as base; every other factor is stated relative to it.
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "ft³/m";
            unit.ConversionFactor = 0.000471947443;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "ft³/s";
            unit.ConversionFactor = 0.02831684658;
            this.units.Add(unit);

            unit = new Unit();
            // Here m is minutes: 1 m³ per minute is 1/60 m³/s, or 0.0166666666666667.
            unit.Name = "m³/m";
            unit.ConversionFactor = 0.0166666666666667;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "yd³/m";
            unit.ConversionFactor = 0.012742580961;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "yd³/s";
            unit.ConversionFactor = 0.76455485766;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "gal/m";
            unit.ConversionFactor = 0.000063090196400;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "gal/s";
            unit.ConversionFactor = 0.003785411784;
            this.units.Add(unit);

            unit = new Unit();
            // The gallon factor is 0.003785411784 m³, as in gal/s. Spread over 86400 seconds a
            // day, that gives 0.0000000438126363889.
            unit.Name = "gal/d";
            unit.ConversionFactor = 0.0000000438126363889;
            this.units.Add(unit);
        }
    }
}
