namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Names use the ² character, so any code that matches these units must use the same character,
    /// not "2".
    /// </summary>
    public class AreaUnits : UnitCategory
    {
        private AreaUnits()
        {
        }

        public static AreaUnits GetList()
        {
            AreaUnits units = new AreaUnits();

            units.list.Add("acre");
            units.list.Add("cm²");
            units.list.Add("ft²");
            units.list.Add("ha");
            units.list.Add("in²");
            units.list.Add("km²");
            units.list.Add("m²");
            units.list.Add("mi²");
            units.list.Add("mm²");
            units.list.Add("yd²");

            return units;
        }
    }
}
