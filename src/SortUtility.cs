/*
 * Reverses a list in place and returns the same instance, or null for null.
 */
using System.Collections;

namespace QuateRio.Mobile.Core
{
	public static class SortUtility
	{
		public static IList ReverseSort(IList list)
		{
		  if (list == null)
				return null;

			if ((list.Count == 0) || 
				  (list.Count == 1))
				return list;

			int maxIndex = list.Count;
			// With five items half is 2: slots 0 and 4, then 1 and 3, are swapped, and the middle
			// stays.
			int half = maxIndex/2;
		  for (int index = 0; index < half; index++)
			{
				object temp = list[index];
				object valueToMove = list[maxIndex-index-1];
				list[index] = valueToMove;
				list[maxIndex-index-1] = temp;
			}

			return list;
		}
	}
}
