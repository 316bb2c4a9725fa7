namespace QuateRio.Mobile.Core
{
	public class AngularVelocityUnits : UnitCategory
	{
		private AngularVelocityUnits()
		{ }

		/// <summary>
		/// Each call builds a new instance whose only unit is rpm.
		/// </summary>
		public static AngularVelocityUnits GetList()
		{
			AngularVelocityUnits value = new AngularVelocityUnits();
			value.list.Add("rpm");
			return value;
		}

	}
}
