/*
 * Builds a fixed list of 33 unit labels for material quantities, covering containers, counts,
 * lengths, areas, volumes and weights. The private constructor means instances come only from
 * GetList, which fills a new object each time. Labels are stored verbatim and appended in the
 * order written here.
 */
namespace QuateRio.Mobile.Core
{
    public class MaterialUnits : UnitCategory
    {
        private MaterialUnits()
            : base()
        {
        }

        /// <summary>
        /// Returns a new, separate object on every call, so a caller that changes its list does not
        /// affect lists that other callers received.
        /// </summary>
        public static MaterialUnits GetList()
        {
            MaterialUnits materialUnits = new MaterialUnits();

            materialUnits.list.Add("acre");
            materialUnits.list.Add("btl");
            materialUnits.list.Add("box");
            materialUnits.list.Add("case");
            materialUnits.list.Add("cm");
            materialUnits.list.Add("cm²");
            materialUnits.list.Add("drum");
            materialUnits.list.Add("ea");
            // This label contains a space; the code does not trim or reformat it.
            materialUnits.list.Add("fl oz");
            materialUnits.list.Add("ft");
            materialUnits.list.Add("ft²");
            materialUnits.list.Add("ft³");
            materialUnits.list.Add("gal");
            materialUnits.list.Add("in");
            materialUnits.list.Add("in²");
            materialUnits.list.Add("kg");
            materialUnits.list.Add("km");
            materialUnits.list.Add("km²");
            materialUnits.list.Add("l");
            materialUnits.list.Add("lb");
            materialUnits.list.Add("m");
            materialUnits.list.Add("m²");
            materialUnits.list.Add("m³");
            materialUnits.list.Add("oz");
            materialUnits.list.Add("pint");
            materialUnits.list.Add("pkg");
            materialUnits.list.Add("qt");
            materialUnits.list.Add("ton");
            materialUnits.list.Add("tonne");
            materialUnits.list.Add("unit");
            materialUnits.list.Add("yd");
            materialUnits.list.Add("yd²");
            materialUnits.list.Add("yd³");
            return materialUnits;
        }
    }
}
