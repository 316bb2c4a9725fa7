using System;

namespace QuateRio.Mobile.Core
{
	public class FilterHandler
	{
		//filtering methods used in the unique values lists

		public static bool StartsWith(object item, object filter)
		{
			if (filter == null)
			{
				//show everything if we don't have a starting point
				return true;
			}
			// A filter value that is not a string throws here, because this cast is outside the
			// try block.
			string filterText = (string)filter;
			filterText = filterText.ToLower();
			if (string.IsNullOrEmpty(filterText))
			{
				//show everything if the user hit the key but then 
				//erased all the characters
				return true;
			}
			string itemText;
			try
			{
				itemText = (string)item;
			}
			catch
			{
				//comparing to null, blank spaces, or other non-strings - show anyway
				return true;
			}
			if (itemText == null)
			{
				return true;
			}
			//try regardless of case
			itemText = itemText.ToLower();
			if (itemText.StartsWith(filterText))
			{
				return true;
			}
			return false;
		}
	}
}
