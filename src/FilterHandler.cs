using System;

namespace QuateRio.Mobile.Core
{
	public class FilterHandler
	{
		//filtering methods used in the unique values lists

		public static bool StartsWith(object obj1, object obj2)
		{
			if (obj2 == null)
			{
				//show everything if we don't have a starting point
				return true;
			}
			// A filter value that is not a string throws here, because this cast is outside the
			// try block.
			string val2 = (string)obj2;
			val2 = val2.ToLower();
			if (string.IsNullOrEmpty(val2))
			{
				//show everything if the user hit the key but then 
				//erased all the characters
				return true;
			}
			string val1;
			try
			{
				val1 = (string)obj1;
			}
			catch
			{
				//comparing to null, blank spaces, or other non-strings - show anyway
				return true;
			}
			if (val1 == null)
			{
				return true;
			}
			//try regardless of case
			val1 = val1.ToLower();
			if (val1.StartsWith(val2))
			{
				return true;
			}
			return false;
		}
	}
}
