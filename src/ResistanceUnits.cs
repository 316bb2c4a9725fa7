namespace QuateRio.Mobile.Core
{
    public class ResistanceUnits : UnitCategory
    {
        /// <summary>
        /// Private so the only instance comes from GetList, already filled.
        /// </summary>
        private ResistanceUnits() { }

        public static ResistanceUnits GetList()
        {
            ResistanceUnits units = new ResistanceUnits();
            units.list.Add("Ohm");
            units.list.Add("mOhm");
            return units;
        }
    }
}
