namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This structure defines the TemperatureType and the 
    /// unit conversions related to it.
    /// </summary>
    public class TemperatureType : UnitType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TemperatureType()
        {
            // The units are filled in the constructor, so every instance holds the full list.
            FillUnitList();
        }

        /// <summary>
        /// Method to add the units to the list
        /// </summary>
        private void FillUnitList()
        {
            // F is the base unit with factor 1.0 and is added first. The other entries carry the
            // size of their degree in F; Offset gives where their zero lies.
            Unit unit = new Unit();

            //base unit is fahrenheit
            unit.Name = "F";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "C";
            unit.ConversionFactor = 1.8;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "K";
            unit.ConversionFactor = 1.8;
            this.units.Add(unit);
        }

        /// <summary>
        /// The F value of the unit's zero (32 for C, -459.67 for K), added after the factor on the
        /// way to F and taken off before it on the way back; 0 for every other unit.
        /// </summary>
        public static double Offset(string name)
        {
            return name == "C" ? 32 : (name == "K" ? -459.67 : 0);
        }
    }
}
