/*
 * Builds a unit category holding the hour, minute and second abbreviations; the private
 * constructor leaves GetList as the only way to create one.
 */
namespace QuateRio.Mobile.Core
{
    public class ShortTimeUnits : UnitCategory
    {
        public static ShortTimeUnits GetList()
        {
            ShortTimeUnits result = new ShortTimeUnits();

            result.list.Add("hr");
            result.list.Add("min");
            result.list.Add("sec");

            return result;
        }

        private ShortTimeUnits()
        {
        }
    }
}
