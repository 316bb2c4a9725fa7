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
            // size of their degree in F and, as Offset, the F value of their zero.
            Unit unit = new Unit();

            //base unit is fahrenheit
            unit.Name = "F";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "C";
            unit.ConversionFactor = 1.8;
            unit.Offset = 32;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "K";
            unit.ConversionFactor = 1.8;
            unit.Offset = -459.67;
            this.units.Add(unit);
        }
    }
}
