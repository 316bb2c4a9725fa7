namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// A named measurement unit and its factor relative to its category's base unit.
    /// </summary>
    public class Unit
    {
        private string name = string.Empty;
        /// <summary>
        /// Defaults to 1, the factor of a base unit; null is allowed for units with no known
        /// factor.
        /// </summary>
        private double? conversionFactor = 1;
        private bool isBase = false;
        /// <summary>
        /// The base unit's value at this unit's zero, added after the factor on the way to the
        /// base unit and taken off before it on the way back; 0 for units that share the base
        /// unit's zero.
        /// </summary>
        private double offset = 0;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public double? ConversionFactor
        {
            get
            {
                return this.conversionFactor;
            }
            set
            {
                this.conversionFactor = value;
            }
        }

        public bool IsBase
        {
            get
            {
                return this.isBase;
            }
            set
            {
                this.isBase = value;
            }
        }

        public double Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }
    }
}
