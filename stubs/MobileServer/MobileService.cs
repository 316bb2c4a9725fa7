// Sync server replacement: the web methods that src/SyncService.cs calls, with the signatures of the
// client proxy. This part: sign-on and busy state, modules and forms, settings, basemap and
// attachments. The data methods are in MobileService.Data.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using QuateRio.Mobile.MobileWebService;

namespace QuateRio.MobileServer
{
    internal sealed partial class MobileService
    {
        /// <summary>
        /// A syncing device that has made no call for this long no longer holds the server.
        /// </summary>
        private static readonly TimeSpan StaleAfter = TimeSpan.FromMinutes(10);

        private sealed class DeviceState
        {
            public string Action = "";
            public DateTime Seen;
            // Download lists per table, and the table of the last OID comparison.
            public Dictionary<string, Pending> Pending = new Dictionary<string, Pending>(StringComparer.OrdinalIgnoreCase);
            public string Table = "";
        }

        private readonly ServerDb db;
        private readonly string attachmentsDir;
        private readonly string basemapDir;
        private readonly string modulesDir;
        private readonly string formsDir;
        private readonly Dictionary<string, DeviceState> devices = new Dictionary<string, DeviceState>(StringComparer.OrdinalIgnoreCase);
        private string syncing;

        public MobileService(ServerDb db, string dataDir, string modulesDir, string formsDir)
        {
            this.db = db;
            attachmentsDir = Path.Combine(dataDir, "attachments");
            basemapDir = Path.Combine(dataDir, "basemap");
            this.modulesDir = modulesDir;
            this.formsDir = formsDir;
        }

        private DeviceState State(string device, string action = null)
        {
            DeviceState state;
            if (!devices.TryGetValue(device ?? "", out state))
            {
                state = new DeviceState();
                devices[device ?? ""] = state;
            }
            state.Seen = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(action))
            {
                state.Action = action;
            }
            return state;
        }

        private static string Stamp(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// -1 while another device syncs (returnServing/returnAction then name it and what it
        /// does); 1 for a device not yet set up (the client then calls SetDevice); 0 otherwise.
        /// </summary>
        public int StartSync(string device, string macAddress, ref string returnServing, ref string returnAction)
        {
            if (string.IsNullOrEmpty(device))
            {
                throw new ArgumentException("No device name was given.");
            }
            if (syncing != null && !string.Equals(syncing, device, StringComparison.OrdinalIgnoreCase)
                && DateTime.UtcNow - devices[syncing].Seen < StaleAfter)
            {
                returnServing = syncing;
                returnAction = devices[syncing].Action;
                return -1;
            }

            syncing = device;
            devices.Remove(device);
            State(device, "Starting sync");
            returnServing = device;
            returnAction = "";
            if (Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM Devices WHERE Device=@p0 AND Registered=1", device)) > 0)
            {
                return 0;
            }
            // Known from now on, so changes made by others are queued for it.
            db.Execute("INSERT OR IGNORE INTO Devices (Device, MacAddress, Registered) VALUES (@p0, @p1, 0)", device, macAddress);
            return 1;
        }

        public void SetDevice(string device, string macAddress)
        {
            State(device);
            db.Execute("INSERT OR IGNORE INTO Devices (Device) VALUES (@p0)", device);
            db.Execute("UPDATE Devices SET MacAddress=@p1, Registered=1 WHERE Device=@p0", device, macAddress);
        }

        public void SetCurrentAction(string device, string newAction)
        {
            State(device, newAction);
        }

        public void EndSync(string device)
        {
            DeviceState state = State(device, "");
            state.Pending.Clear();
            if (string.Equals(syncing, device, StringComparison.OrdinalIgnoreCase))
            {
                syncing = null;
            }
            db.Execute("UPDATE Devices SET LastSync=@p1 WHERE Device=@p0", device, Stamp(DateTime.UtcNow));
        }

        /// <summary>
        /// The pages whose modules are in the modules folder (Quaterio.Mobile.Page.Business.dll).
        /// </summary>
        private List<string> Pages()
        {
            List<string> pages = new List<string>();
            if (Directory.Exists(modulesDir))
            {
                foreach (string file in Directory.GetFiles(modulesDir))
                {
                    string name = Path.GetFileName(file);
                    if (name.Length > 29 && name.StartsWith("Quaterio.Mobile.", StringComparison.OrdinalIgnoreCase)
                        && name.EndsWith(".Business.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        pages.Add(name.Substring(16, name.Length - 29));
                    }
                }
            }
            pages.Sort(StringComparer.Ordinal);
            return pages;
        }

        /// <summary>
        /// The page of a recordset uid, as the client derives it: "$\cgX" and "$\X" give "X".
        /// </summary>
        private static string PageName(string recordset)
        {
            return (recordset ?? "").Replace("$\\cg", "").Replace("$\\", "");
        }

        private string ModuleFile(string recordset)
        {
            string page = PageName(recordset);
            if (Directory.Exists(modulesDir))
            {
                foreach (string file in Directory.GetFiles(modulesDir))
                {
                    if (string.Equals(Path.GetFileName(file), "Quaterio.Mobile." + page + ".Business.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// "$\Page:Page" for every module, comma separated.
        /// </summary>
        public string GetRSetListToDownLoad(string device)
        {
            State(device, "Checking for module updates");
            return string.Join(",", Pages().ConvertAll(p => "$\\" + p + ":" + p));
        }

        public string GetModuleVersion(string device, string recordset)
        {
            State(device);
            string file = ModuleFile(recordset);
            // Reads the version from the file without loading the assembly.
            return file == null ? null : AssemblyName.GetAssemblyName(file).Version.ToString();
        }

        public byte[] GetMobileModule(string device, string recordset, string coreDLLVersion)
        {
            State(device);
            string file = ModuleFile(recordset);
            return file == null ? null : File.ReadAllBytes(file);
        }

        /// <summary>
        /// The page's forms: every Class.xml of the forms folder whose class belongs to the page
        /// (starts with the page name, and with no longer page name; a top-level class of the
        /// module that starts with no page name, such as Markings, goes with it), merged into one
        /// MobileForm.
        /// </summary>
        public byte[] GetXMLFile(string device, string recordset)
        {
            State(device);
            string page = PageName(recordset);
            List<string> pages = Pages();
            pages.Add(page);
            List<string> files = new List<string>();
            if (page.Length > 0 && Directory.Exists(formsDir))
            {
                foreach (string file in Directory.GetFiles(formsDir, "*.xml"))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    string owner = "";
                    foreach (string p in pages)
                    {
                        if (name.StartsWith(p, StringComparison.Ordinal) && p.Length > owner.Length)
                        {
                            owner = p;
                        }
                    }
                    if (owner == page || owner.Length == 0)
                    {
                        files.Add(file);
                    }
                }
            }
            if (files.Count == 0)
            {
                return null;
            }

            // Each file's root content is copied as written (an empty container stays <X></X>).
            files.Sort(StringComparer.Ordinal);
            StringBuilder merged = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<MobileForm>");
            foreach (string file in files)
            {
                using (XmlReader reader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    reader.MoveToContent();
                    merged.Append(reader.ReadInnerXml());
                }
            }
            return new UTF8Encoding(false).GetBytes(merged.Append("</MobileForm>\r\n").ToString());
        }

        /// <summary>
        /// The autonumber settings of a top-level table ("$\Signs" is _Signs). The next number
        /// handed out is never below what the device has already reached.
        /// </summary>
        public void GetFieldSettings(string device, string recordset, string field, ref string prefix, ref string suffix, int prevAutoNumber,
            ref int nextAutoNumber, ref int autoNumberMethod, ref bool autoEvent, ref bool autoInspection, ref string attachmentDir)
        {
            State(device);
            string table = "_" + (recordset ?? "").Replace("$\\", "");
            Dictionary<string, object> s = FieldSettings(table);
            int next = Math.Max(Convert.ToInt32(s["NextNumber"]), nextAutoNumber);
            SaveNextNumber(table, next);
            prefix = Convert.ToString(s["Prefix"]);
            suffix = Convert.ToString(s["Suffix"]);
            nextAutoNumber = next;
            autoNumberMethod = Convert.ToInt32(s["AutoNumberMethod"]);
            autoEvent = Convert.ToInt32(s["AutoEvent"]) == 1;
            autoInspection = Convert.ToInt32(s["AutoInspection"]) == 1;
            attachmentDir = Convert.ToString(s["AttachmentDir"]);
        }

        /// <summary>
        /// The FieldSettings row of a table, made with defaults when missing.
        /// </summary>
        private Dictionary<string, object> FieldSettings(string table)
        {
            db.Execute("INSERT OR IGNORE INTO FieldSettings VALUES (@p0, '', '', 1, 0, 0, 0, '')", table);
            return db.Rows("SELECT * FROM FieldSettings WHERE TableName=@p0", table)[0];
        }

        private void SaveNextNumber(string table, int next)
        {
            db.Execute("UPDATE FieldSettings SET NextNumber=@p1 WHERE TableName=@p0", table, next);
        }

        public void GetCoordinateTransformSettings(string device, ref bool isLatLong, ref int datum, ref int grid, ref string zone, ref int units)
        {
            State(device);
            isLatLong = db.Setting("CoordTransIsLatLon") == "1";
            datum = Convert.ToInt32(db.Setting("CoordTransDatum"));
            grid = Convert.ToInt32(db.Setting("CoordTransGrid"));
            zone = db.Setting("CoordTransZone");
            units = Convert.ToInt32(db.Setting("CoordTransUnits"));
        }

        /// <summary>
        /// The basemap is the files of the data folder's basemap folder, the first by name being
        /// the main file. Status 0: the device has it; 1: there is none, the device clears its
        /// own; 2: download the files.
        /// </summary>
        public BaseMapInfo GetBasemapInfo(string device, string prevBaseMapFilename, long prevBaseMapFilesize, string prevBaseMapFileDateTime)
        {
            State(device, "Checking basemap");
            BaseMapInfo info = new BaseMapInfo { baseMapFilename = "", baseMapFileDateTime = "", filenames = new string[0] };
            List<string> files = new List<string>(Directory.Exists(basemapDir) ? Directory.GetFiles(basemapDir) : new string[0]);
            if (files.Count == 0)
            {
                info.status = string.IsNullOrEmpty(prevBaseMapFilename) ? 0 : 1;
                return info;
            }

            files.Sort(StringComparer.Ordinal);
            FileInfo main = new FileInfo(files[0]);
            info.baseMapFilename = main.Name;
            info.baseMapFilesize = main.Length;
            info.baseMapFileDateTime = Stamp(main.LastWriteTimeUtc);
            info.filenames = files.GetRange(1, files.Count - 1).ConvertAll(Path.GetFileName).ToArray();
            bool current = main.Name == prevBaseMapFilename && main.Length == prevBaseMapFilesize && info.baseMapFileDateTime == prevBaseMapFileDateTime;
            info.status = current ? 0 : 2;
            return info;
        }

        public byte[] DownloadFile(string device, string filename)
        {
            State(device);
            string path = FilePath(basemapDir, filename);
            return path != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// The file of a folder named by the last part of a device path ("\a\b.jpg" or "b.jpg"),
        /// or null when that is no plain file name.
        /// </summary>
        private static string FilePath(string dir, string devicePath)
        {
            string name = devicePath ?? "";
            name = name.Substring(Math.Max(name.LastIndexOf('\\'), name.LastIndexOf('/')) + 1);
            if (name.Length == 0 || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// The indexes of the attachments whose server file differs in date or size from what the
        /// device holds.
        /// </summary>
        public int[] CheckAttachments(string device, AttachmentInfo[] attachmentsToCheck)
        {
            State(device, "Checking attachments");
            List<int> changed = new List<int>();
            for (int i = 0; attachmentsToCheck != null && i < attachmentsToCheck.Length; i++)
            {
                string path = FilePath(attachmentsDir, attachmentsToCheck[i].filepath);
                if (path != null && File.Exists(path))
                {
                    FileInfo file = new FileInfo(path);
                    if (attachmentsToCheck[i].filesize != file.Length || attachmentsToCheck[i].filedateTime != Stamp(file.LastWriteTimeUtc))
                    {
                        changed.Add(i);
                    }
                }
            }
            return changed.ToArray();
        }

        public byte[] DownloadAttachment(string device, string attachmentPath, ref string dateOnServer, ref int sizeOnServer)
        {
            State(device);
            string path = FilePath(attachmentsDir, attachmentPath);
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            FileInfo file = new FileInfo(path);
            dateOnServer = Stamp(file.LastWriteTimeUtc);
            sizeOnServer = (int)file.Length;
            return File.ReadAllBytes(path);
        }

        public void UploadAttachment(string device, byte[] attachment, string attachmentPath)
        {
            State(device, "Uploading attachment");
            string path = FilePath(attachmentsDir, attachmentPath);
            if (path == null || attachment == null)
            {
                throw new ArgumentException("The attachment " + attachmentPath + " has no file name or no content.");
            }
            Directory.CreateDirectory(attachmentsDir);
            File.WriteAllBytes(path, attachment);
        }
    }
}
