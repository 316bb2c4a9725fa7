/*
 * Builds the fixed list of money-per-quantity unit names, each a dollar sign over a count, length,
 * area, volume, mass or container unit. The private constructor makes GetList the only way to
 * create one, and every call returns a new, separately filled instance.
 */
namespace QuateRio.Mobile.Core
{
    public class MaterialRatesUnits : UnitCategory
    {
        private MaterialRatesUnits()
        {
        }

        public static MaterialRatesUnits GetList()
        {
            MaterialRatesUnits U = new MaterialRatesUnits();
            // The names are plain strings with no conversion factors, unlike the UnitType classes.
            U.list.Add("$/#");
            U.list.Add("$/ac");
            U.list.Add("$/btl");
            U.list.Add("$/box");
            U.list.Add("$/case");
            U.list.Add("$/cm");
            U.list.Add("$/cm²");
            U.list.Add("$/drum");
            U.list.Add("$/ea");
            U.list.Add("$/ft");
            U.list.Add("$/ft²");
            U.list.Add("$/ft³");
            U.list.Add("$/gal");
            U.list.Add("$/in");
            U.list.Add("$/in²");
            U.list.Add("$/kg");
            U.list.Add("$/km");
            U.list.Add("$/km²");
            U.list.Add("$/lb");
            U.list.Add("$/m");
            U.list.Add("$/m²");
            U.list.Add("$/m³");
            U.list.Add("$/mi");
            U.list.Add("$/pkg");
            U.list.Add("$/ton");
            U.list.Add("$/tonne");
            U.list.Add("$/unit");
            U.list.Add("$/yd");
            U.list.Add("$/yd²");
            U.list.Add("$/yd³");
            return U;
        }
    }
}
