using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Helpers to read and write the XML of project files and templates.
    /// <para>
    /// A value written with SetAttributeWithDefault is left out when it equals its default, and the
    /// Get...WithDefault readers give the default back for a missing attribute or child element.
    /// Numbers are written in the invariant culture.
    /// </para>
    /// </summary>
    public static class JalvirixXML
    {
        #region Values

        /// <summary>
        /// The attribute's value, or defaultValue when the node or the attribute is missing.
        /// </summary>
        public static string GetAttributeWithDefault(XmlNode node, string attributeName, string defaultValue)
        {
            XmlAttribute attribute = node?.Attributes?[attributeName];
            return attribute == null ? defaultValue : attribute.Value;
        }

        public static bool GetAttributeWithDefault(XmlNode node, string attributeName, bool defaultValue)
        {
            return Convert.ToBoolean(GetAttributeWithDefault(node, attributeName, defaultValue.ToString()));
        }

        public static int GetAttributeWithDefault(XmlNode node, string attributeName, int defaultValue)
        {
            return Convert.ToInt32(GetAttributeWithDefault(node, attributeName, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the attribute, or leaves it out when value equals defaultValue.
        /// </summary>
        public static void SetAttributeWithDefault(XmlElement node, string attributeName, string value, string defaultValue)
        {
            if (value == defaultValue)
                node.RemoveAttribute(attributeName);
            else
                node.SetAttribute(attributeName, value);
        }

        /// <summary>
        /// The inner text of the child element childName, or defaultValue when the node or the
        /// child is missing.
        /// </summary>
        public static string GetInnerTextWithDefault(XmlNode node, string childName, string defaultValue)
        {
            XmlNode child = node?.SelectSingleNode(childName);
            return child == null ? defaultValue : child.InnerText;
        }

        public static bool GetInnerTextWithDefault(XmlNode node, string childName, bool defaultValue)
        {
            return Convert.ToBoolean(GetInnerTextWithDefault(node, childName, defaultValue.ToString()));
        }

        /// <summary>
        /// Adds to parent a child element childName holding text, and returns parent.
        /// </summary>
        public static XmlElement CreateInnerTextElement(XmlElement parent, string childName, string text, XmlDocument xDoc)
        {
            XmlElement child = xDoc.CreateElement(childName);
            child.InnerText = text;
            parent.AppendChild(child);
            return parent;
        }

        /// <summary>
        /// A new element name holding text, not yet added to the document.
        /// </summary>
        public static XmlElement SetNodeInnerText(XmlDocument xDoc, string name, string text)
        {
            XmlElement node = xDoc.CreateElement(name);
            node.InnerText = text;
            return node;
        }

        private static string FloatText(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Files

        /// <summary>
        /// Writes the document to path, as plain XML or, for templates, encrypted with
        /// TemplateCryptoMatic (the form the template readers decrypt). The folder is created when
        /// missing. Returns false, after logging, when the file cannot be written.
        /// </summary>
        public static bool SaveXMLToFile(XmlDocument doc, string path, bool encrypt)
        {
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);

                if (encrypt)
                    File.WriteAllBytes(path, TemplateCryptoMatic.encryptTemplate(doc.OuterXml));
                else
                    doc.Save(path);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to save XML file " + path, e);
                return false;
            }
            return true;
        }

        #endregion

        #region Columns

        /// <summary>
        /// Element nodeName holding one Column element per column: name, shown in the signals
        /// table, shown in diagnostics, and width.
        /// </summary>
        public static XmlElement GetColsXMLNode(List<XmlColumn> columns, string nodeName, XmlDocument xDoc)
        {
            XmlElement node = xDoc.CreateElement(nodeName);
            foreach (XmlColumn column in columns)
            {
                XmlElement columnNode = xDoc.CreateElement("Column");
                columnNode.SetAttribute("Name", column.colName);
                columnNode.SetAttribute("Signals", column.signalsEnabled.ToString());
                columnNode.SetAttribute("Diagnostic", column.diagnosticEnabled.ToString());
                columnNode.SetAttribute("Width", column.Width.ToString(CultureInfo.InvariantCulture));
                node.AppendChild(columnNode);
            }
            return node;
        }

        /// <summary>
        /// The columns written by GetColsXMLNode.
        /// </summary>
        public static List<XmlColumn> ParseXMLColumns(XmlNode node)
        {
            List<XmlColumn> columns = new List<XmlColumn>();
            foreach (XmlNode columnNode in node.SelectNodes("Column"))
            {
                columns.Add(new XmlColumn()
                {
                    colName = GetAttributeWithDefault(columnNode, "Name", ""),
                    signalsEnabled = GetAttributeWithDefault(columnNode, "Signals", true),
                    diagnosticEnabled = GetAttributeWithDefault(columnNode, "Diagnostic", false),
                    Width = GetAttributeWithDefault(columnNode, "Width", 100),
                });
            }
            return columns;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// The project's filters and operations as a Conversions element.
        /// </summary>
        public static XmlElement GetConversionsNode(XmlDocument xDoc, Projects.JalvirixProject project)
        {
            return GetConversionsNode(xDoc, project.mFilters, project.mOperations);
        }

        /// <summary>
        /// Conversions element with a Filters and an Operations list, one Conversion element each.
        /// </summary>
        public static XmlElement GetConversionsNode(XmlDocument xDoc, List<Conversion> filters, List<Conversion> operations)
        {
            XmlElement node = xDoc.CreateElement("Conversions");
            node.AppendChild(GetConversionListNode(xDoc, "Filters", filters));
            node.AppendChild(GetConversionListNode(xDoc, "Operations", operations));
            return node;
        }

        private static XmlElement GetConversionListNode(XmlDocument xDoc, string name, List<Conversion> conversions)
        {
            XmlElement node = xDoc.CreateElement(name);
            if (conversions == null)
                return node;
            foreach (Conversion conversion in conversions)
            {
                XmlElement conversionNode = xDoc.CreateElement("Conversion");
                conversionNode.SetAttribute("Index", conversion.Index.ToString(CultureInfo.InvariantCulture));
                conversionNode.SetAttribute("Description", conversion.Description ?? "");
                conversionNode.SetAttribute("Type", ((int)conversion.Type).ToString(CultureInfo.InvariantCulture));
                conversionNode.SetAttribute("Param1", FloatText(conversion.Param1));
                conversionNode.SetAttribute("Param2", FloatText(conversion.Param2));
                conversionNode.SetAttribute("Param3", FloatText(conversion.Param3));
                conversionNode.SetAttribute("Param4", FloatText(conversion.Param4));
                conversionNode.SetAttribute("IsLast", conversion.IsLastConversion.ToString());
                node.AppendChild(conversionNode);
            }
            return node;
        }

        /// <summary>
        /// Reads the lists written by GetConversionsNode. A missing node gives two empty lists.
        /// Returns false, after logging, when a conversion cannot be read.
        /// </summary>
        public static bool ParseConversionsFromXML(XmlNode node, out List<Conversion> operations, out List<Conversion> filters)
        {
            operations = new List<Conversion>();
            filters = new List<Conversion>();
            if (node == null)
                return true;
            try
            {
                filters = ParseConversionList(node.SelectSingleNode("Filters"));
                operations = ParseConversionList(node.SelectSingleNode("Operations"));
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to parse the conversions", e);
                return false;
            }
            return true;
        }

        private static List<Conversion> ParseConversionList(XmlNode node)
        {
            List<Conversion> conversions = new List<Conversion>();
            if (node == null)
                return conversions;
            foreach (XmlNode conversionNode in node.SelectNodes("Conversion"))
            {
                conversions.Add(new Conversion()
                {
                    Index = GetAttributeWithDefault(conversionNode, "Index", conversions.Count),
                    Description = GetAttributeWithDefault(conversionNode, "Description", ""),
                    Type = (Enums.ConversionType)GetAttributeWithDefault(conversionNode, "Type", 0),
                    Param1 = ParseFloat(GetAttributeWithDefault(conversionNode, "Param1", "0")),
                    Param2 = ParseFloat(GetAttributeWithDefault(conversionNode, "Param2", "0")),
                    Param3 = ParseFloat(GetAttributeWithDefault(conversionNode, "Param3", "0")),
                    Param4 = ParseFloat(GetAttributeWithDefault(conversionNode, "Param4", "0")),
                    IsLastConversion = GetAttributeWithDefault(conversionNode, "IsLast", false),
                });
            }
            return conversions;
        }

        #endregion

        #region Remapping

        /// <summary>
        /// The project's remapping tables as a RemapLUTs element: one RemapLUT element each, with
        /// its defaults and one Pair element per input/output value.
        /// </summary>
        public static XmlElement GetRemappingsNode(XmlDocument xDoc, Projects.JalvirixProject project)
        {
            XmlElement node = xDoc.CreateElement("RemapLUTs");
            if (project.mRemappings == null)
                return node;
            foreach (RemapLut remap in project.mRemappings)
            {
                XmlElement remapNode = xDoc.CreateElement("RemapLUT");
                remapNode.SetAttribute("Index", remap.index.ToString(CultureInfo.InvariantCulture));
                remapNode.SetAttribute("DefaultInput", FloatText(remap.defaultInput));
                remapNode.SetAttribute("InvDefault", FloatText(remap.invDefault));
                for (int i = 0; i < remap.numberOfElements; i++)
                {
                    XmlElement pairNode = xDoc.CreateElement("Pair");
                    pairNode.SetAttribute("Input", FloatText(remap.inputValues[i]));
                    pairNode.SetAttribute("Output", FloatText(remap.outputValues[i]));
                    remapNode.AppendChild(pairNode);
                }
                node.AppendChild(remapNode);
            }
            return node;
        }

        /// <summary>
        /// Adds to remappings the tables written by GetRemappingsNode. A missing node adds none.
        /// Returns false, after logging, when a table cannot be read.
        /// </summary>
        public static bool ParseRemappingFromXML(XmlNode node, List<RemapLut> remappings)
        {
            if (node == null)
                return true;
            try
            {
                foreach (XmlNode remapNode in node.SelectNodes("RemapLUT"))
                {
                    RemapLut remap = new RemapLut();
                    remap.index = GetAttributeWithDefault(remapNode, "Index", remappings.Count);
                    remap.defaultInput = ParseFloat(GetAttributeWithDefault(remapNode, "DefaultInput", "0"));
                    remap.invDefault = ParseFloat(GetAttributeWithDefault(remapNode, "InvDefault", "0"));
                    remap.inputValues = new List<float>();
                    remap.outputValues = new List<float>();
                    foreach (XmlNode pairNode in remapNode.SelectNodes("Pair"))
                    {
                        remap.inputValues.Add(ParseFloat(GetAttributeWithDefault(pairNode, "Input", "0")));
                        remap.outputValues.Add(ParseFloat(GetAttributeWithDefault(pairNode, "Output", "0")));
                    }
                    remap.numberOfElements = remap.inputValues.Count;
                    remappings.Add(remap);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to parse the remapping tables", e);
                return false;
            }
            return true;
        }

        #endregion

        #region USB

        /// <summary>
        /// The USB host settings from the USBConfig element written with the project. A missing
        /// element gives the default settings.
        /// </summary>
        public static UsbConfig ParseUSBConfigFromXML(XmlNode node)
        {
            UsbConfig usbConfig = new UsbConfig();
            if (node == null)
                return usbConfig;
            usbConfig.getLogEnabled = GetAttributeWithDefault(node, "GetLogs", false);
            usbConfig.getProjEnabled = GetAttributeWithDefault(node, "GetProject", false);
            usbConfig.saveProjEnabled = GetAttributeWithDefault(node, "SaveProject", false);
            usbConfig.saveFirmEnabled = GetAttributeWithDefault(node, "SaveFirm", false);
            usbConfig.sponsEnabled = GetAttributeWithDefault(node, "SponsEnabled", false);
            usbConfig.commsEnabled = GetAttributeWithDefault(node, "CommsEnabled", false);
            usbConfig.debugLevel = (short)GetAttributeWithDefault(node, "DebugLevel", 0);
            usbConfig.verboseLevel = (short)GetAttributeWithDefault(node, "VerboseLevel", 0);
            return usbConfig;
        }

        #endregion
    }
}
