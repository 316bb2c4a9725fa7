/*
 * Builds a one-entry unit list holding only the dollar sign; GetList is the only way to create
 * one.
 */
namespace QuateRio.Mobile.Core
{
    public class MoneyUnits : UnitCategory
    {
        private MoneyUnits()
        {
        }

        public static MoneyUnits GetList()
        {
            MoneyUnits U = new MoneyUnits();
            U.list.Add("$");
            return U;
        }
    }
}
