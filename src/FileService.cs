/*
 * Wraps the System.IO file and directory calls behind IFileService, so callers check, list and
 * delete files through that interface.
 */
using System.IO;

namespace QuateRio.Mobile.Core
{
    public class FileService:IFileService
    {
        public bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        public string[] GetFiles(string directory, string filter)
        {
            return Directory.GetFiles(directory, filter);
        }

        public void Delete(string filePath)
        {
            File.Delete(filePath);
        }
    }
}
