using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Reads a screen layout XML file into a tree of FlexControl objects.
    /// </summary>
    public class FlexViewFileParser
    {
        XmlTextReader xmlReader;

        /// <summary>
        /// A missing file returns an empty list, not an error; the reader is closed even when
        /// parsing throws.
        /// </summary>
        public List<FlexControl> LoadFile(string viewFilename)
        {            
            try
            {
                List<FlexControl> screenControls = new List<FlexControl>();
                if (File.Exists(viewFilename) == false)
                {
                    return screenControls;
                }

                xmlReader = new XmlTextReader(viewFilename);
                // No resolver, so external entities in layout files are not fetched.
                xmlReader.XmlResolver = null;
                ReadControls(screenControls, "");
                return screenControls ;
            }
            finally
            {
                if (null != xmlReader)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Recursive: container types collect child elements until their own end tag; the top-level
        /// call has no end tag, so it runs to end of file.
        /// </summary>
        private void ReadControls(List<FlexControl> controls, string endTag)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement
                    && endTag.Length > 0
                    && xmlReader.Name.CompareTo(endTag) == 0)
                {
                    return;
                }

                if (xmlReader.NodeType == XmlNodeType.Element &&
                    xmlReader.Name.CompareTo("MobileForm") != 0)
                {
                    FlexControl ctrl = new FlexControl(xmlReader.Name);
                    // A self-closing container has no children and no end tag to wait for. This is
                    // read before the attributes: on an attribute, IsEmptyElement is false.
                    bool isEmptyElement = xmlReader.IsEmptyElement;
                    // Attributes must be read before recursing, because moving the reader into the
                    // children loses the element's attributes.
                    AddAttributes(ctrl);
                    if (!isEmptyElement && (ctrl.ControlType.CompareTo("TabControl") == 0
                        || ctrl.ControlType.CompareTo("TabItem") == 0
                        || ctrl.ControlType.CompareTo("GridControl") == 0
                        || ctrl.ControlType.CompareTo("GridSettings") == 0
                        ))
                    {
                        ReadControls(ctrl.Controls, ctrl.ControlType);
                    }
                    controls.Add(ctrl);
                }
            }
        }

        private void AddAttributes(FlexControl ctrl)
        {
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    ctrl.AddAttribute(xmlReader.Name, xmlReader.Value);
                }
            }
        }
    }
}
