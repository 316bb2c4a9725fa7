/*
 * GetList, the only way to build one here, returns a new list holding N, dyn, kip and lbf in that
 * order.
 */
namespace QuateRio.Mobile.Core
{
    public class ForceUnits : UnitCategory
    {
        private ForceUnits() { }

        public static ForceUnits GetList()
        {
            ForceUnits units = new ForceUnits();
            units.list.Add("N");
            units.list.Add("dyn");
            units.list.Add("kip");
            units.list.Add("lbf");
            return units;
        }
    }
}
