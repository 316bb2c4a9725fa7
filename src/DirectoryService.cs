using System;
using System.IO;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Builds every application path from the folder that holds the executing assembly.
	/// </summary>
	public class DirectoryService
	{
        private static string BaseDir
        {
            get
            {
                // Taking \system\bin off the assembly folder gives the install root; for example
                // "\Program Files\App\system\bin" becomes "\Program Files\App".
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                path = DeletePartOfPath(path, Sep("\\system\\bin"));
                if (IsTestDir())
                {
                    // A CodeBase containing a "file:\" prefix marks a test run; the prefix is
                    // stripped so the result is a plain path.
                    path = DeletePartOfPath(path, "file:\\");
                }
                return path;
            }
        }

        /// <summary>
        /// Gives a folder with the platform's separator (new Bitmap(...) is not covered by MONO_IOMAP).
        /// </summary>
        private static string Sep(string folder)
        {
            return folder.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Case-insensitive match that removes only the first occurrence of the input string.
        /// </summary>
        private static string DeletePartOfPath(string source, string input)
        {
            string lowSrc = source.ToLower();
            int startPos = lowSrc.IndexOf(input.ToLower());
            if (startPos > -1)
            {
                return source.Remove(startPos, input.Length);                
            }
            return source;
        }

        private static bool IsTestDir()
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);            
            return path.IndexOf("file:\\") > -1;
        }

        public static string QuateRioDir
        {
            get
            {
                return BaseDir + Sep("\\");
            }
        }

        public static string DataDir
        {
            get
            {
                // In a test run, data and screen files are read directly from the base folder, not
                // from subfolders.
                if (IsTestDir())
                {
                    return BaseDir + Sep("\\");    
                }
                return BaseDir + Sep("\\data\\");    
            }
        }

        public static string FilterDir
        {
            get
            {
                return BaseDir + Sep("\\filters\\");
            }
        }

        public static string ScreensDir
        {
            get
            {
                if (IsTestDir())
                {
                    return BaseDir + Sep("\\"); ;
                }
                return BaseDir + Sep("\\screens\\");
            }
        }
        
        public static string HelpDir
        {
            get
            {
                return BaseDir + Sep("\\system\\docs\\content\\mobile\\");
            }
        }

        public static string ImagesDir
        {
            get
            {
                return BaseDir + Sep("\\system\\images\\");
            }
        }
        public static string MutcdDir
        {
            get
            {
                return BaseDir + Sep("\\system\\mutcd\\");
            }
        }
        
        public static string BinDir
        {
            get
            {
                return BaseDir + Sep("\\system\\bin\\");
            }
        }

        public static string PendingDir
        {
            get
            {
                return BaseDir + Sep("\\system\\bin\\Pending\\");
            }
        }

        public static string AttachmentsDir
        {
            get
            {
                // A configured AttachmentsPath is returned exactly as stored, so it needs its own
                // trailing backslash.
                string path = Settings.GetSetting("AttachmentsPath");
                if (string.IsNullOrEmpty(path))
                {
                    path = BaseDir + Sep("\\Attachments\\");
                }
                return path;
            }
        }

        public static string BaseMapDir
        {
            get
            {
                // Same rule as AttachmentsDir: a configured value replaces the default and is used
                // unchanged.
                string path = Settings.GetSetting("BaseMapPath");
                if (string.IsNullOrEmpty(path))
                {
                    path = BaseDir + Sep("\\Basemap\\");
                }
                return path;
            }
        }

        public static string TempBaseMapDir
        {
            get
            {
                string path = String.Empty;
                
                path = BaseDir + Sep("\\TempBasemap\\");
                
                return path;
            }
        }
	}
}
