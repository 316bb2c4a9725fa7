namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Unit names only; the order added is the order callers see.
    /// </summary>
    public class FuelConsumptionUnits : UnitCategory
    {
        private FuelConsumptionUnits()
        {
        }

        public static FuelConsumptionUnits GetList()
        {
            FuelConsumptionUnits units = new FuelConsumptionUnits();

            units.list.Add("km/gal");
            units.list.Add("km/l");
            units.list.Add("m/l");
            units.list.Add("mpg");

            return units;
        }
    }
}
