/*
 * Builds a fixed list of three angle unit names; the private constructor makes GetList the only
 * way to get one.
 */
namespace QuateRio.Mobile.Core
{
    public class AngleUnits : UnitCategory
    {
        private AngleUnits()
        {
        }

        public static AngleUnits GetList()
        {
            AngleUnits U = new AngleUnits();
            U.list.Add("deg");
            U.list.Add("grad");
            U.list.Add("rad");
            return U;
        }
    }
}
