using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Holds every convertible unit type. Order matters, because lookups take the first type that
    /// contains a unit.
    /// </summary>
    public class UnitTypeManager
    {
        public List<UnitType> unitTypes = new List<UnitType>();

        public UnitTypeManager()
        {
            FillUnitTypesList();
        }

        public void FillUnitTypesList()
        {
            unitTypes.Add(new AccelerationType());
            unitTypes.Add(new AngleType());
            unitTypes.Add(new ApplyRateType());
            unitTypes.Add(new AreaType());
            unitTypes.Add(new EnergyType());
            unitTypes.Add(new FlowType());
            unitTypes.Add(new ForceType());
            unitTypes.Add(new FuelConsumptionType());
            unitTypes.Add(new InductanceType());
            unitTypes.Add(new LengthType());
            unitTypes.Add(new MassType());
            unitTypes.Add(new MoneyRateType());
            unitTypes.Add(new PowerType());
            unitTypes.Add(new PressureType());
            unitTypes.Add(new ResistanceType());
            unitTypes.Add(new SpeedType());
            unitTypes.Add(new StrengthType());
            unitTypes.Add(new TemperatureType());
            unitTypes.Add(new TimeType());
            unitTypes.Add(new VolumeType());
        }

        #region ConvertUnit
        /// <summary>
        /// Returns the value of the quantity converted to the new unit.
        /// Throws if the quantity has no value or either unit is null or empty.
        /// If the units are the same or of different types, returns the parsed value unchanged.
        /// </summary>
        public double? ConvertUnit(string convertFromQuantity, string convertToUnit)
        {
            // For example, "2 hr" to "min": 2 × 3600 = 7200 sec, then 7200 / 60 = 120 min.
            double? value = 0.0;
            string convertFromUnit = string.Empty;

            // Parse the first string into a value and its unit.
            QuantityEngine.Parse(convertFromQuantity, ref value, ref convertFromUnit);

            // value is null, something's wrong
            if (value == null || string.IsNullOrEmpty(convertFromUnit) || string.IsNullOrEmpty(convertToUnit))
                throw new MobileException("Invalid Quantity");

            // Check to see if we're wasting our breath trying to convert the same units.
            if (convertToUnit.CompareTo(convertFromUnit) == 0)
                return value;

            // Not the same, but are they within the same unit type?
            if (!SameUnitType(convertFromUnit, convertToUnit))
                return value;

            // Find the unit objects for each unit.
            Unit fromUnit = GetUnit(convertFromUnit);
            if (fromUnit == null)
                throw new MobileException("Could not find unit");
            Unit toUnit = GetUnit(convertToUnit);
            if (toUnit == null)
                throw new MobileException("Could not find unit");

            // Start by converting to base unit, if required.
            if (!fromUnit.IsBase)
                value = value * fromUnit.ConversionFactor + fromUnit.Offset;

            // Now convert to new unit.
            value = (value - toUnit.Offset) / toUnit.ConversionFactor;

            return value;
        }

        /// <summary>
        /// The type that contains the target unit decides. If a name appeared in two types, only
        /// the first would be checked.
        /// </summary>
        private bool SameUnitType(string convertFromUnit, string convertToUnit)
        {
            foreach (UnitType type in unitTypes)
            {
                if (type.Contains(convertToUnit))
                    return type.Contains(convertFromUnit);
            }

            return false;
        }

        /// <summary>
        /// Returns null when no type knows the unit, and ConvertUnit turns that into an exception.
        /// </summary>
        private Unit GetUnit(string unit)
        {
            foreach (UnitType type in unitTypes)
            {
                if (type.Contains(unit))
                    return type.Find(unit);
            }
            return null;
        }
        #endregion 
    }
}
