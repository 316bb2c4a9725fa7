namespace QuateRio.Mobile.Core
{
    using System;

    /// <summary>
    /// Formats, parses and adjusts quantities with units.
    /// </summary>
    public class QuantityEngine
    {
        /// <summary>
        /// Formats as string with quantity and unit.
        /// </summary>
        /// <param name="quantity">The quantity; no quantity leaves it out.</param>
        /// <param name="unit">The unit; no unit adds the default.</param>
        /// <param name="defaultUnit">The default unit.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(double? quantity, string unit, string defaultUnit)
        {
            // Initialize the return string.
            string sQuantity = "";

            // Append the quantity if it exists.
            if (quantity.HasValue)
            {
                // The number is formatted with the current culture's decimal separator.
                sQuantity = quantity.ToString();
            }
            
            // See if the unit is valid; if not use the default.
            if ((unit != null) && (unit.Length > 0))
            {
                // The separator is added even when there is no quantity, so (null, "m", "ft")
                // gives " m" with a leading space.
                sQuantity += " " + unit;
            }
            else
            {
                // With no quantity and a null default, the result is a single space.
                sQuantity += " " + defaultUnit;
            }
            
            return sQuantity;
        }

        /// <summary>
        /// Format the unit along with the quantity.
        /// </summary>
        /// <param name="quantity">The quantity value with no units.</param>
        /// <param name="unit">The unit for the quantity.</param>
        /// <returns></returns>
        public static string Format(double? quantity, string unit)
        {
            // Both quantity and unit are required; if either is missing the result is "".
            if (quantity.HasValue && (!string.IsNullOrEmpty(unit)))
            {
                return quantity.ToString() + " " + unit;
            }
            return "";
        }

        /// <summary>
        /// This method parse the string into quantity and unit.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="quantity">The quantity to return.</param>
        /// <param name="unit">The unit to return.</param>
        public static void Parse(string value, ref double? quantity, ref string unit)
        {
            // find the quantity and unit
            int index = value.IndexOf(" ");
            // Only the first space splits the text: "12.5 m" gives 12.5 and "m"; "12" with no
            // space gives null and "".
            if (index > -1)
            {
                if (index > 0)
                {
                    quantity = System.Convert.ToDouble(value.Substring(0, index));
                }
                else
                {
                    // A leading space, as in " m", gives no quantity but still reads the unit "m".
                    quantity = null;
                }
                // A trailing space, as in "12 ", gives 12 and an empty unit.
                if (index < (value.Length - 1))
                {
                    unit = value.Substring(index+1);
                }
                else
                {
                    unit = "";
                }
            }
            else
            {
                quantity = null;
                unit = "";
            }
        }

        /// <summary>
        /// Increases the currentQuantity by the quantityToAdd.
        /// </summary>
        /// <param name="quantityToAdd">The amount with units.</param>
        /// <param name="currentQuantity">The current amount with units.</param>
        /// <returns>The new amount.</returns>
        public static double? IncreaseAmount(string quantityToAdd, string currentQuantity)
        {
            double? amount = 0;
            string sUnit = string.Empty;
            // The unit comes from currentQuantity, and quantityToAdd is converted into that unit.
            Parse(currentQuantity, ref amount, ref sUnit);
            UnitTypeManager conv = new UnitTypeManager();
            double? dAmount = conv.ConvertUnit(quantityToAdd, sUnit);
            // If currentQuantity has no number, amount is null and the sum is null; e.g. "5" plus
            // anything gives null.
            return amount + dAmount;
        }

        /// <summary>
        /// Decreases the currentQuantity by the quantityToSubtract.
        /// </summary>
        /// <param name="quantityToSubtract">The amount with units.</param>
        /// <param name="currentQuantity">The current amount with units.</param>
        /// <returns>The new amount.</returns>
        public static double? DecreaseAmount(string quantityToSubtract, string currentQuantity)
        {
            double? amount = 0;
            string sUnit = string.Empty;
            Parse(currentQuantity, ref amount, ref sUnit);
            UnitTypeManager conv = new UnitTypeManager();
            double? dAmount =  conv.ConvertUnit(quantityToSubtract, sUnit);
            // This is null when either operand is null, just as in IncreaseAmount.
            return amount - dAmount;
        }
    } // end class
} // end namespace
