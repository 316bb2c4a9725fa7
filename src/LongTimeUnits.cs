/*
 * Provides long time unit abbreviations; the private constructor forces callers through GetList,
 * which fills a new instance on each call.
 */
namespace QuateRio.Mobile.Core
{
    public class LongTimeUnits : UnitCategory
    {
        private LongTimeUnits() {}

        public static LongTimeUnits GetList()
        {
            LongTimeUnits uc = new LongTimeUnits();

            uc.list.Add("day");
            uc.list.Add("mo");
            uc.list.Add("wk");
            uc.list.Add("yr");

            return uc;
        }
    }
}
