/*
 * Unit category for angular velocity; GetList returns a list holding only "rpm".
 */
namespace QuateRio.Mobile.Core
{
	public class AngularVelocityUnits : UnitCategory
	{
		private AngularVelocityUnits()
		{ }

		public static AngularVelocityUnits GetList()
		{
			AngularVelocityUnits units = new AngularVelocityUnits();
			units.list.Add("rpm");
			return units;
		}

	}
}
