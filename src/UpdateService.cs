using System;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Detects whether the pending folder holds a business DLL set that differs by file name from
    /// the one in bin.
    /// </summary>
    public class UpdateService : IUpdateService
    {
        private readonly string pendingDirectory = string.Empty;
        private readonly string binDirectory = string.Empty;

        public IFileService fileService = new FileService();

        public UpdateService(string pendingDirectory, string binDirectory)
        {
            this.pendingDirectory = pendingDirectory;
            this.binDirectory = binDirectory;
        }

        /// <summary>
        /// True if any pending DLL is missing from bin or any bin DLL is missing from pending; an
        /// empty pending folder always returns false, whatever bin holds.
        /// </summary>
        public bool AreThereChanges()
        {
            string[] pendingFiles = GetAllBusinessFileNamesFromPendingDir();
            if (pendingFiles != null && pendingFiles.Length > 0)
            {
                foreach (string file in pendingFiles)
                {
                    if (!fileService.Exists(SwapSourceDirectories(file, binDirectory)))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

            string[] binFiles = GetAllBusinessFileNamesFromBinDir();
            if (binFiles != null)
            {
                foreach (string file in binFiles)
                {
                    if (!fileService.Exists(SwapSourceDirectories(file, pendingDirectory)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        private string[] GetAllBusinessFileNamesFromPendingDir()
        {
            return fileService.GetFiles(pendingDirectory, "*.Business.dll");
        }

        public string[] GetAllBusinessFileNamesFromBinDir()
        {
            return fileService.GetFiles(binDirectory, "*.Business.dll");
        }

        /// <summary>
        /// Keeps only the file name and puts it under dir, which must end in a separator; for
        /// example "\a\b\X.Business.Dll" with dir "\bin\" gives "\bin\X.Business.Dll".
        /// </summary>
        private static string SwapSourceDirectories(string s, string dir)
        {
            int index = s.LastIndexOfAny(new char[] { '\\', '/' });
            if (index < 0)
            {
                return s;
            }
            return dir + s.Substring(index + 1);
        }

        public void CleanPendingDir()
        {
            string[] sFiles = GetAllBusinessFileNamesFromPendingDir();
            foreach (string sName in sFiles)
            {
                fileService.Delete(sName);
            }
        }
    }
}
