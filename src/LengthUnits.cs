namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This class represents the length units
    /// </summary>
    public class LengthUnits : UnitCategory
    {
        /// <summary>
        /// The private constructor forces callers through GetList, and each call builds a new list
        /// in the order added.
        /// </summary>
        private LengthUnits() { }

        /// <summary>
        /// Gets the units in a list
        /// </summary>
        /// <returns></returns>
        public static LengthUnits GetList()
        {
            // The units are added in this order, which is the order callers see.
            LengthUnits categoryList = new LengthUnits();

            categoryList.list.Add("chain");
            categoryList.list.Add("cm");
            categoryList.list.Add("ft");
            categoryList.list.Add("in");
            categoryList.list.Add("km");
            categoryList.list.Add("m");
            categoryList.list.Add("mi");
            categoryList.list.Add("mm");
            categoryList.list.Add("yd");

            return categoryList;
        }
    }
}
