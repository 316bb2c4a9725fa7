namespace QuateRio.Mobile.Core
{
    public class InductanceUnits : UnitCategory
    {
        /// <summary>
        /// Private so the only instance comes from GetList, already filled.
        /// </summary>
        private InductanceUnits() { }

        public static InductanceUnits GetList()
        {
            InductanceUnits units = new InductanceUnits();
            units.list.Add("H");
            units.list.Add("mH");
            return units;
        }
    }
}
