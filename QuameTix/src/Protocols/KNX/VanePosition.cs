/*
 * Holds one vane position setting, a DptVanePosition value plus three flags, and moves it to and
 * from XML. The XmlNode constructor reads the DPTIndex, AutoEnabled, BitControl and BitStatus
 * attributes, and ToXML writes those same names, so the two must change together to keep a round
 * trip working.
 */
using System;
using System.Xml;

namespace QuameTix.Protocols.KNX
{
    public class VanePosition
    {
        public DptVanePosition DptValue { get; set; }

        public Boolean AutoEnabled { get; set; }

        public Boolean BitControlEnabled { get; set; }

        public Boolean BitStatusEnabled { get; set; }

        /// <summary>
        /// Copies all four properties; a null baseObject throws NullReferenceException.
        /// </summary>
        public VanePosition(VanePosition baseObject)
        {
            DptValue = baseObject.DptValue;
            BitStatusEnabled = baseObject.BitStatusEnabled;
            BitControlEnabled = baseObject.BitControlEnabled;
            AutoEnabled = baseObject.AutoEnabled;
        }

        public VanePosition()
        {
        }

        public VanePosition(XmlNode fanSpeedNode)
        {
            // DPTIndex holds the enum's integer value, so the read number is cast straight to
            // DptVanePosition.
            DptValue = (DptVanePosition)JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "DPTIndex", 0);
            AutoEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "AutoEnabled", false);
            BitControlEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "BitControl", false);
            BitStatusEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "BitStatus", false);
        }

        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement nodeData = xDoc.CreateElement("VanePosition");
            // The enum is written as its integer so the XmlNode constructor can cast it back; the
            // flags are written as Boolean.ToString text, "True" or "False".
            nodeData.SetAttribute("DPTIndex", Convert.ToString((int)DptValue));
            nodeData.SetAttribute("AutoEnabled", AutoEnabled.ToString());
            nodeData.SetAttribute("BitControl", BitControlEnabled.ToString());
            nodeData.SetAttribute("BitStatus", BitStatusEnabled.ToString());
            return nodeData;
        }
    }
}
