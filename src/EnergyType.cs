namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This structure defines the EnergyType and the 
    /// unit conversions related to it.
    /// </summary>
    public class EnergyType : UnitType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EnergyType()
        {
            // The units are filled in the constructor, so every instance holds the full list.
            FillUnitList();
        }

        /// <summary>
        /// Method to add the units to the list
        /// </summary>
        private void FillUnitList()
        {
            // Nm is the base unit. J is also given factor 1.0, so both convert identically.
            Unit unit = new Unit();

            //base unit is J
            unit.Name = "Nm";
            unit.IsBase = true;
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "Btu";
            unit.ConversionFactor = 1055.05585262;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "cal";
            unit.ConversionFactor = 4.1868;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "J";
            unit.ConversionFactor = 1.0;
            this.units.Add(unit);

            unit = new Unit();
            unit.Name = "kWh";
            // 1 kWh = 3,600,000 J, so 2 kWh converts to 7,200,000.
            unit.ConversionFactor = 3600000.0;
            this.units.Add(unit);
        }
    }
}
