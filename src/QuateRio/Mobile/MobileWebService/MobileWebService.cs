/*
 * Defines two data classes mapped to XML types in a single namespace for web service
 * serialization. One describes a base map file by name, size and date-time, together with a list
 * of file names and a status code. The other describes an attachment by object id, path, date-time
 * and size. Each public property only reads or writes its own private field with no checks, and
 * its lowercase name is what XmlSerializer uses by default as the element name.
 */
namespace QuateRio.Mobile.MobileWebService {
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these simple accessors, and
    /// DesignerCategory "code" opens the class in code view rather than a designer.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.quaterio.com/")]
    public class BaseMapInfo {
        
        private string baseMapFilenameField;
        
        /// <summary>
        /// long, so base map sizes beyond the int range fit here.
        /// </summary>
        private long baseMapFilesizeField;
        
        /// <summary>
        /// Kept as a string; no date parsing or format checking happens in this class.
        /// </summary>
        private string baseMapFileDateTimeField;
        
        /// <summary>
        /// Stays null if the XML has no such element, so readers should expect null as well as an
        /// empty array.
        /// </summary>
        private string[] filenamesField;
        
        /// <summary>
        /// A plain integer; this class gives its values no meaning.
        /// </summary>
        private int statusField;
        
        public string baseMapFilename {
            get {
                return this.baseMapFilenameField;
            }
            set {
                this.baseMapFilenameField = value;
            }
        }
        
        public long baseMapFilesize {
            get {
                return this.baseMapFilesizeField;
            }
            set {
                this.baseMapFilesizeField = value;
            }
        }
        
        public string baseMapFileDateTime {
            get {
                return this.baseMapFileDateTimeField;
            }
            set {
                this.baseMapFileDateTimeField = value;
            }
        }
        
        public string[] filenames {
            get {
                return this.filenamesField;
            }
            set {
                this.filenamesField = value;
            }
        }
        
        public int status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.quaterio.com/")]
    public class AttachmentInfo {
        
        /// <summary>
        /// An integer key; nothing here checks that it is positive or unique.
        /// </summary>
        private int oidField;
        
        private string filepathField;
        
        private string filedateTimeField;
        
        /// <summary>
        /// int, unlike baseMapFilesize, so an attachment size above 2,147,483,647 bytes cannot be
        /// held.
        /// </summary>
        private int filesizeField;
        
        public int oid {
            get {
                return this.oidField;
            }
            set {
                this.oidField = value;
            }
        }
        
        public string filepath {
            get {
                return this.filepathField;
            }
            set {
                this.filepathField = value;
            }
        }
        
        public string filedateTime {
            get {
                return this.filedateTimeField;
            }
            set {
                this.filedateTimeField = value;
            }
        }
        
        public int filesize {
            get {
                return this.filesizeField;
            }
            set {
                this.filesizeField = value;
            }
        }
    }
}
