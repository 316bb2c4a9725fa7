namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This class represents the length units
    /// </summary>
    public class ShortLengthUnits : UnitCategory
    {
        /// <summary>
        /// The private constructor forces callers through GetList, and each call builds a new list
        /// in the order added.
        /// </summary>
        private ShortLengthUnits() { }

        /// <summary>
        /// Gets the units in a list
        /// </summary>
        /// <returns></returns>
        public static ShortLengthUnits GetList()
        {
            // The units are added in this order, which is the order callers see.
            ShortLengthUnits categoryList = new ShortLengthUnits();

            categoryList.list.Add("cm");
            categoryList.list.Add("in");
            categoryList.list.Add("ft");
            categoryList.list.Add("m");
            categoryList.list.Add("mm");
            categoryList.list.Add("yd");

            return categoryList;
        }
    }
}
