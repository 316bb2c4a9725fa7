namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This class represents the speed units
    /// </summary>
    public class SpeedUnits : UnitCategory
    {
        /// <summary>
        /// The private constructor forces callers through GetList, and each call builds a new list
        /// in the order added.
        /// </summary>
        private SpeedUnits() { }

        /// <summary>
        /// Gets the units in a list
        /// </summary>
        /// <returns></returns>
        public static SpeedUnits GetList()
        {
            // The units are added in this order, which is the order callers see.
            SpeedUnits categoryList = new SpeedUnits();

            categoryList.list.Add("ft/m");
            categoryList.list.Add("ft/s");
            categoryList.list.Add("kph");
            categoryList.list.Add("m/m");
            categoryList.list.Add("m/s");
            categoryList.list.Add("mph");

            return categoryList;
        }
    }
}
