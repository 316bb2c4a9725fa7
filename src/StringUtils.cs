/*
 * Gathers independent static helpers: detecting a one-character deletion, parsing numbers
 * leniently, locating image files under DirectoryService.MutcdDir, turning business-object
 * namespaces into short ids, building attachment paths, and shortening text to fit a pixel width.
 * Only GetRSetConceptualNameFromNamespace calls another helper here, and it, UpdateMUTCDPath and
 * BuildDeviceAttachmentPath depend on shared services or directories.
 */
using System;
using System.IO;
using System.Drawing;

namespace QuateRio.Mobile.Core
{
	public static class StringUtils
	{
		/// <summary>
		/// Returns true only when newValue is oldValue minus its last character, so "abc" to "ab"
		/// is true, "abc" to "ac" is false, and "a" to "" is false because empty input returns
		/// false at once.
		/// </summary>
		public static bool TestForBackspace(string newValue, string oldValue) 
		{
			if(string.IsNullOrEmpty(newValue) || string.IsNullOrEmpty(oldValue)) 
			{
				return false;
			}

			int newLength = newValue.Length;
			int oldLength = oldValue.Length;

			if(newLength == oldLength - 1)
			{
				string modValue = oldValue.Substring(0, oldLength - 1);
				if(newValue.CompareTo(modValue) == 0)
				{
					return true;
				}
			}
			return false;

		}

		public static Double? ConvertDoubleDefault(string defaultValue)
		{
			if (defaultValue.Length == 0)
			{
				return null;
			}
			else
			{
				try
				{
					return Convert.ToDouble(defaultValue);
				}
				catch (Exception) { return null; }


			}

		}

		/// <summary>
		/// Like ConvertDoubleDefault, but "12.5" or values outside the Int32 range give null.
		/// </summary>
		public static int? ConvertIntegerDefault(string defaultValue)
		{
			if (defaultValue.Length == 0)
			{
				return null;
			}
			else
			{
				try
				{
					return Convert.ToInt32(defaultValue);
				}
				catch (Exception) { return null; }
			}
		}

		public static string UpdateMUTCDPath(string attachment)
		{
			if (string.IsNullOrEmpty(attachment))
			{
				return null;
			}

			// The whole name is lowercased, so the file is looked up by its lowercase name;
			// "R1-1.WMF" becomes "r1-1.bmp" under MutcdDir and, if that is missing, "r1-1.jpg".
			attachment = attachment.ToLower();

			// first lets make sure we have the extension correct
			attachment = attachment.Replace(".wmf", ".bmp");
            if (File.Exists(DirectoryService.MutcdDir + attachment))
			{
                return DirectoryService.MutcdDir + attachment;
			}

			// Only a .bmp name gets a second try as .jpg; any other missing file returns null.
			if (attachment.EndsWith(".bmp"))
			{
				attachment = attachment.Replace(".bmp", ".jpg");
				if (!File.Exists(DirectoryService.MutcdDir + attachment))
				{
					return null;
				}
                return DirectoryService.MutcdDir + attachment;
			}
			return null;
		}


		/// <summary>
		/// Strips "QuateRio.Mobile." and ".Business" when present, e.g.
		/// "QuateRio.Mobile.Signs.Business" becomes "Signs". The length checks stop either strip
		/// from leaving an empty string.
		/// </summary>
		public static string GetRSetUIDFromNamespace(string nameSpace)
		{
			string namespacePrefix = "QuateRio.Mobile.";
			string namespaceSuffix = ".Business";

			string uid = nameSpace;
			if (uid.StartsWith(namespacePrefix) && uid.Length > namespacePrefix.Length)
			{
				uid = uid.Substring(namespacePrefix.Length);
			}

			// Runs on the result of the prefix strip, so an input with just one of the two parts
			// loses only that part.
			if (uid.EndsWith(namespaceSuffix) && uid.Length > namespaceSuffix.Length)
			{
				uid = uid.Substring(0, uid.Length - namespaceSuffix.Length);
			}

			return uid;

		}

		/// <summary>
		/// An empty namespace gives an empty string; otherwise the reflection service creates
		/// "&lt;uid&gt;Recordset", so "QuateRio.Mobile.Signs.Business" creates "SignsRecordset",
		/// and that object's conceptual name is returned.
		/// </summary>
		public static string GetRSetConceptualNameFromNamespace(string nameSpace)
		{
			if (nameSpace.Length == 0)
			{
				return string.Empty;
			}

			string uid = GetRSetUIDFromNamespace(nameSpace);

			IReflectionService reflectionService = MobileApp.GetServiceMgr().GetService<IReflectionService>();
			Recordset rset = (Recordset)reflectionService.CreateInstance(uid + "Recordset");

			return rset.GetConceptualName();
		}

		public static string GetFileNameFromPath(string path)
		{
			try
			{
				// Drops a leading "<...>" token up to the first '>', so "<root>\pics\a.jpg" gives
				// "a.jpg"; with no '>', IndexOf returns -1 and Substring(0) keeps the whole
				// string. Any failure is rethrown as MobileException.
				if (path.StartsWith("<"))
				{
					path = path.Substring(path.IndexOf(">") + 1);
				}
				return Path.GetFileName(path);
			}
			catch (Exception ex)
			{
				throw new MobileException("Unable to resolve variable path. " + ex.ToString());
			}
		}

		/// <summary>
		/// Joins the parts with a single backslash and checks nothing; a null argument becomes an
		/// empty segment in the concatenation.
		/// </summary>
		public static string BuildDeviceAttachmentPath(string fileName, string page)
		{
			return DirectoryService.AttachmentsDir + page + @"\" + fileName;
		}

		public static string GetClassNameFromBusinessObjectInstance(object value)
		{
			string theNamespace = value.GetType().Namespace;
			string prefix = "QuateRio.Mobile.";
			string suffix = ".Business";
			// Needs both the prefix and the suffix, so "QuateRio.Mobile.Signs.Business" gives
			// "Signs"; unlike GetRSetUIDFromNamespace, any other namespace throws instead of
			// coming back unchanged.
			if (theNamespace.StartsWith(prefix) && theNamespace.EndsWith(suffix))
			{
				return theNamespace.Substring(prefix.Length, theNamespace.Length - prefix.Length - suffix.Length);
			}
			else
			{
				throw new MobileException("Invalid use of Reflection.  Input must be a mobile business object.");
			}
		}

		public static string ClipText(string text, int clipWidth, Graphics graphics, Font textFont)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			// verify parameters

			if (clipWidth <= 0)
			{
				throw new System.ArgumentException("The clipping width must be greater than zero.");
			}

			if (graphics == null)
			{
				throw new System.ArgumentNullException("Graphics must be null.");
			}

			// end verification

			if (graphics.MeasureString(text, textFont).Width < clipWidth)
			{
				return text;
			}

			// Tries prefixes from the full length down to one character, each with "...", and
			// returns the first that is narrower than clipWidth; this costs one MeasureString per
			// character removed.
			for (int i = text.Length; i > 0; i--) 
			{
				// build the clip text
				string clipText = text.Substring(0, i);
				clipText += "...";
				// test the width
				if (graphics.MeasureString(clipText, textFont).Width < clipWidth) 
				{
					return clipText;
				}
			}

			// Reached when even one character plus "..." is too wide; that form is returned
			// anyway.
			return text.Substring(0,1) + "...";
		}


	}
}
