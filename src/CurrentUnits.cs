/*
 * Builds a unit category whose list holds the single entry "ac".
 */
namespace QuateRio.Mobile.Core
{
	public class CurrentUnits : UnitCategory
	{
		private CurrentUnits() {}

		public static CurrentUnits GetList()
		{
			CurrentUnits list = new CurrentUnits();
			list.list.Add("ac");
			return list;
		}
	}
}
