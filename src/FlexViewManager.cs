/*
 * Loads the flex control definitions from every XML file in the screens directory into one static
 * list shared by all instances, and finds tab controls in it by name. Constructing a
 * FlexViewManager calls Reset, which rebuilds the list. The list stays null until at least one
 * file has loaded.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
	public class FlexViewManager
	{
		private static List<FlexControl> flexCtrls;

		public FlexViewManager()
		{
			Reset();
		}

		public static List<FlexControl> GetControls(string tabCtrl)
		{
			if (FlexViewManager.flexCtrls == null)
				return null;

			List<FlexControl> vCtrls = new List<FlexControl>();

			foreach (FlexControl fc in FlexViewManager.flexCtrls)
			{
				if (fc.ControlType.CompareTo("TabControl") == 0)
				{
					string name = fc.GetAttribute("Name");
					if (name != null && name.CompareTo(tabCtrl) == 0)
					{
						vCtrls.Add(fc);
						// A match returns a one-element list with the first tab control of that
						// name; no match returns null, not an empty list.
						return vCtrls;
					}
				}
			}

			return null;
		}

		public static void Reset()
		{
			if (flexCtrls != null)
				flexCtrls.Clear();

			FlexViewFileParser parser = new FlexViewFileParser();

			if (!Directory.Exists(DirectoryService.ScreensDir))
				Directory.CreateDirectory(DirectoryService.ScreensDir);

			string[] files = Directory.GetFiles(DirectoryService.ScreensDir, "*.xml");

			foreach( string file in files )
			{
				// The first parsed list becomes the shared list, and later files append to it.
				if (flexCtrls == null)
					flexCtrls = parser.LoadFile(file);
				else
					flexCtrls.AddRange(parser.LoadFile(file));
			}
		}
	}
}
