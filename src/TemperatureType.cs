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
            // F is the base unit with factor 1.0 and is added first. The other temperature entries
            // carry only the factors given here.
            Unit unit = new Unit();

            //base unit is fahrenheit
            unit.Name = "F";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "C";
            unit.ConversionFactor = 33.8;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "K";
            unit.ConversionFactor = -457.87;
            this.units.Add(unit);
        }
    }
}
