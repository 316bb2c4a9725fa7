/*
 * Provides strength unit abbreviations; the private constructor forces callers through GetList,
 * which fills a new instance on each call.
 */
namespace QuateRio.Mobile.Core
{
	public class StrengthUnits : UnitCategory
	{
		private StrengthUnits() {}

        public static StrengthUnits GetList()
        {
            StrengthUnits uc = new StrengthUnits();

			uc.list.Add("cbr");
			uc.list.Add("egti");
			uc.list.Add("msr");
			uc.list.Add("psft");
			uc.list.Add("psi");
			uc.list.Add("r");
			uc.list.Add("tsr");

            return uc;
        }
	}
}
