using System;
using System.Collections;
using System.Text;
using System.Data.SqlServerCe;
using System.Data.Common;
using Csla.Data;
using System.Xml;
using System.IO;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Holds the errors collected during one sync and persists them to syncresults.xml in the data
    /// directory so a later screen can reload them.
    /// </summary>
    public class SyncResults
    {
        private ArrayList syncErrors = new ArrayList();

        public SyncResults()
        {
        }

        public void Add(SyncError newError)
        {
            syncErrors.Add(newError);
        }

        /// <summary>
        /// True as soon as at least one error has been added; an empty list means the sync had no
        /// recorded errors.
        /// </summary>
        public bool ErrorsOccurred()
        {
            if (syncErrors.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change these results too.
        /// </summary>
        public System.Collections.ArrayList GetList()
        {
            return syncErrors;
        }

        /// <summary>
        /// Rewrites the whole file from the current list each time; an empty list still writes an
        /// empty SyncResults root element.
        /// </summary>
        public void Save()
        {
            try
            {
                string filename = DirectoryService.DataDir + "syncresults.xml";
                XmlTextWriter xmlWriter = new XmlTextWriter(filename, Encoding.UTF8);

                xmlWriter.WriteStartElement("SyncResults");

                foreach(object obj in syncErrors)
                {
                    SyncError err = (SyncError)obj;

                    xmlWriter.WriteStartElement("Entry");
                    xmlWriter.WriteAttributeString("RsetName", err.RsetName);
                    xmlWriter.WriteAttributeString("ClassName", err.ClassName);
                    xmlWriter.WriteAttributeString("ConceptualName", err.ConceptualName);
                    xmlWriter.WriteAttributeString("Oid", err.Oid.ToString());
                    xmlWriter.WriteAttributeString("Message", err.Message);
                    xmlWriter.WriteAttributeString("Summary", err.Summary);
                    xmlWriter.WriteAttributeString("Level", err.Level.ToString());
                    xmlWriter.WriteAttributeString("Type", err.Type.ToString());
                    xmlWriter.WriteAttributeString("ErrorId", err.ErrorId.ToString()); 
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
                xmlWriter.Close();
            }
            catch (Exception e)
            {
                // Any failure, including a missing data directory or a null attribute value,
                // surfaces as a MobileException carrying the full inner exception text.
                throw new MobileException("Problem saving sync results. " + e.ToString());
            }
        }
        /// <summary>
        /// Clears the current list first, so a missing file leaves the results empty rather than
        /// keeping older entries.
        /// </summary>
        public void Load()
        {
            try
            {
                syncErrors.Clear();

                string filename = DirectoryService.DataDir + "syncresults.xml";
                if (!File.Exists(filename))
                {
                    return;
                }
                
                XmlTextReader xmlReader = new XmlTextReader(filename);
                // No resolver, so the reader does not fetch external entities or DTDs referenced
                // by the file.
                xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name == "Entry")
                        {
                            string rsetName = xmlReader.GetAttribute("RsetName");
                            string className = xmlReader.GetAttribute("ClassName");
                            string conceptualName = xmlReader.GetAttribute("ConceptualName");

                            string oidString = xmlReader.GetAttribute("Oid");
                           
                            string message = xmlReader.GetAttribute("Message");
                            string summary = xmlReader.GetAttribute("Summary");
                            string errorLevel = xmlReader.GetAttribute("Level");
                            string errorType = xmlReader.GetAttribute("Type");
                            string errorId = xmlReader.GetAttribute("ErrorId");
                            
                            // Oid, Level, Type and ErrorId must parse as Int32; a non-numeric
                            // value fails the whole load, although entries read before it stay in
                            // the list.
                            Add(new SyncError(rsetName, className, conceptualName
                                , Convert.ToInt32(oidString), message, summary, Convert.ToInt32(errorLevel)
                                , Convert.ToInt32(errorType), Convert.ToInt32(errorId)));
                        }
                    }
                }
                xmlReader.Close();
            }
            catch (Exception e)
            {
                throw new MobileException("Problem loading sync results. " + e.ToString());
            }
        }
    }
}
