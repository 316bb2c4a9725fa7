namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This class represents the power units
    /// </summary>
    public class PowerUnits : UnitCategory
    {
        /// <summary>
        /// The private constructor forces callers through GetList, and each call builds a new list
        /// in the order added.
        /// </summary>
        private PowerUnits() { }

        /// <summary>
        /// Gets the units in a list
        /// </summary>
        /// <returns></returns>
        public static PowerUnits GetList()
        {
            // The units are added in this order, which is the order callers see.
            PowerUnits categoryList = new PowerUnits();

            categoryList.list.Add("Btu/hr");
            categoryList.list.Add("Btu/min");
            categoryList.list.Add("Btu/sec");
            categoryList.list.Add("ft-lb/min");
            categoryList.list.Add("ft-lb/sec");
            categoryList.list.Add("hp");
            categoryList.list.Add("W");
            categoryList.list.Add("whp");

            return categoryList;
        }
    }
}
