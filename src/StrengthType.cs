namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This structure defines the StrengthType and the 
    /// unit conversions related to it.
    /// </summary>
    public class StrengthType : UnitType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StrengthType()
        {
            // The units are filled in the constructor, so every instance holds the full list.
            FillUnitList();
        }

        /// <summary>
        /// Method to add the units to the list
        /// </summary>
        private void FillUnitList()
        {
            // r is the base unit with factor 1.0. Unit names are kept exactly as written here.
            Unit unit = new Unit();

            //base unit is R
            unit.Name = "r";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "cbr";
            unit.ConversionFactor = 262.000777140384;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "egti";
            // egti and k share the same factor of 1000.0.
            unit.ConversionFactor = 1000.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "k";
            unit.ConversionFactor = 1000.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "tsr";
            unit.ConversionFactor = 6894.757293168;
            this.units.Add(unit);
        }
    }
}
