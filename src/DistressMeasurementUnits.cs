/*
 * Builds a fixed list of 19 unit labels for distress measurements, covering lengths, areas,
 * percent and count. The constructor is private, so instances come only from GetList, and each
 * call returns a new object filled in the order below.
 */
namespace QuateRio.Mobile.Core
{
    public class DistressMeasurementUnits : UnitCategory
    {
        private DistressMeasurementUnits()
            : base()
        {
        }

        public static DistressMeasurementUnits GetList()
        {
            DistressMeasurementUnits distressUnits = new DistressMeasurementUnits();

            // list is inherited from UnitCategory; the labels are appended in this order, and
            // nothing sorts or deduplicates them.
            distressUnits.list.Add("cm");
            distressUnits.list.Add("cm²");
            distressUnits.list.Add("ft");
            distressUnits.list.Add("ft²");
            distressUnits.list.Add("ift");
            distressUnits.list.Add("imi");
            distressUnits.list.Add("in");
            distressUnits.list.Add("in²");
            distressUnits.list.Add("km");
            distressUnits.list.Add("km²");
            distressUnits.list.Add("m");
            distressUnits.list.Add("m²");
            distressUnits.list.Add("mi");
            distressUnits.list.Add("mi²");
            distressUnits.list.Add("mm");
            distressUnits.list.Add("mm²");
            distressUnits.list.Add("Nm");
            distressUnits.list.Add("%");
            distressUnits.list.Add("#");
            return distressUnits;
        }
    }   
}
