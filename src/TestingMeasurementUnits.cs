/*
 * Builds a fixed list of five testing measurement unit names as plain strings; the private
 * constructor makes GetList the only way to create one.
 */
namespace QuateRio.Mobile.Core
{
    public class TestingMeasurementUnits : UnitCategory
    {
        private TestingMeasurementUnits()
        {
        }

        public static TestingMeasurementUnits GetList()
        {
            TestingMeasurementUnits U = new TestingMeasurementUnits();
            U.list.Add("mg/l");
            U.list.Add("NBU");
            U.list.Add("parts/mil");
            U.list.Add("ph");
            U.list.Add("ton");
            return U;
        }
    }
}
