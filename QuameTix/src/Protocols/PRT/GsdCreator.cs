/*
 * Builds a GSDML device description as an XmlDocument and saves it to the path given to the
 * constructor. GenerateGSDFile adds the XML declaration and then one ISO15745Profile root, which
 * the private builders fill from the top down: ProfileHeader with its ISO15745Reference, then
 * ProfileBody with DeviceIdentity and DeviceFunction. Each builder receives the same XmlDocument
 * because a node can only be appended inside the document that created it. Every value written is
 * a literal in these builders.
 */
using QuameTix.Protocols.PRT.External;
using System.Xml;

namespace QuameTix.Protocols.PRT
{
    class GsdCreator
    {
        private ExternalPrt _externalPRT;
        private Internal_Protocol _intProtocol;
        private string _filePath;
        /// <summary>
        /// Each element is created in this namespace, the same one as the root, so the serializer
        /// writes no empty xmlns declaration on the children.
        /// </summary>
        private const string GsdmlNamespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";

        public GsdCreator(ExternalPrt prtProtocol, Internal_Protocol intProtocol, string filePath)
        {
            this._externalPRT = prtProtocol;
            this._intProtocol = intProtocol;
            this._filePath = filePath;
        }

        /// <summary>
        /// With no path set, returns false with MISSING_PARAMS and writes nothing. Otherwise it
        /// builds the whole tree in memory, saves it once, and reports NO_ERROR after the save call
        /// returns.
        /// </summary>
        public bool GenerateGSDFile(out GsdError error)
        {
            // Init
            if (_filePath == null)
            {
                error = GsdError.MISSING_PARAMS;
                return false;
            }

            // Create the file
            XmlDocument xmlFile = new XmlDocument();

            // Insert the xml declaration line MSXML will use
            XmlDeclaration xmlDecl = xmlFile.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            // The declaration is created with one encoding name and then overwritten, so the
            // declaration written to the file states UTF-8.
            xmlDecl.Encoding = "UTF-8";
            xmlFile.AppendChild(xmlDecl);

            // A document can hold only one element child, so the profile built here is the single
            // root and everything else hangs below it.
            xmlFile.AppendChild(CreateISO15745Profile(xmlFile));

            JalvirixXML.SaveXMLToFile(xmlFile, this._filePath, false);

            error = GsdError.NO_ERROR;
            return true;
        }

        ////////////////////////////
        // HEADER
        private XmlNode CreateISO15745Profile(XmlDocument xmlFile)
        {
            string schemaLocationValue = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";

            XmlElement nISOProfile = xmlFile.CreateElement("ISO15745Profile", schemaLocationValue);
            nISOProfile.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            // Pairs the GSDML namespace with the schema file's path relative to the saved
            // document, written with a backslash separator.
            nISOProfile.SetAttribute("xsi:schemaLocation", "http://www.profibus.com/GSDML/2003/11/DeviceProfile ..\\xsd\\GSDML-DeviceProfile-V2.32.xsd");
            nISOProfile.AppendChild(CreateProfileHeader(xmlFile));
            nISOProfile.AppendChild(CreateProfileBody(xmlFile));

            return nISOProfile;
        }

        /// <summary>
        /// The header children are appended in this order, and that is the order they are written
        /// to the file.
        /// </summary>
        private XmlNode CreateProfileHeader(XmlDocument xmlFile)
        {
            XmlElement nBlockHeader = xmlFile.CreateElement("ProfileHeader", GsdmlNamespace);
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileIdentification", "PROFINET Device Profile"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileRevision", "1.00"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileName", "Device Profile for PROFINET Devices"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileSource", "PROFIBUS Nutzerorganisation e. V. (PNO)"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileClassID", "Device"));
            nBlockHeader.AppendChild(CreateISO15745Reference(xmlFile));

            return nBlockHeader;
        }

        private XmlNode CreateISO15745Reference(XmlDocument xmlFile)
        {
            XmlElement nBlockHeader = xmlFile.CreateElement("ISO15745Reference", GsdmlNamespace);
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ISO15745Part", "4"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ISO15745Edition", "1"));
            nBlockHeader.AppendChild(CreateTextElement(xmlFile, "ProfileTechnology", "GSDML"));

            return nBlockHeader;
        }

        ///////////////////////////
        /// Profile Body
        private XmlNode CreateProfileBody(XmlDocument xmlFile)
        {
            XmlElement nProfileBody = xmlFile.CreateElement("ProfileBody", GsdmlNamespace);
            
            nProfileBody.AppendChild(CreateDeviceEntity(xmlFile));
            nProfileBody.AppendChild(CreateDeviceFunction(xmlFile));
            return nProfileBody;
        }

        private XmlNode CreateDeviceEntity(XmlDocument xmlFile)
        {
            XmlElement nBlockHeader = xmlFile.CreateElement("DeviceIdentity", GsdmlNamespace);
            // Stored as hexadecimal attribute strings exactly as written. Nothing converts them to
            // numbers.
            nBlockHeader.SetAttribute("VendorID", "0x010C");
            nBlockHeader.SetAttribute("DeviceID", "0x001D");

            XmlElement nInfo = xmlFile.CreateElement("InfoText", GsdmlNamespace);
            nInfo.SetAttribute("TextId", "T_ID_DEV_DESCRIPTION");
            nBlockHeader.AppendChild(nInfo);

            XmlElement nVendor = xmlFile.CreateElement("VendorName", GsdmlNamespace);
            nVendor.SetAttribute("Value", "TORRELIO Industrial Networks");
            nBlockHeader.AppendChild(nVendor);

            return nBlockHeader;
        }

        /// <summary>
        /// Holds only a Family element, whose two attributes are fixed strings.
        /// </summary>
        private XmlNode CreateDeviceFunction(XmlDocument xmlFile)
        {
            XmlElement nDeviceFunction = xmlFile.CreateElement("DeviceFunction", GsdmlNamespace);

            XmlElement nFamily = xmlFile.CreateElement("Family", GsdmlNamespace);
            nFamily.SetAttribute("MainFamily", "General");
            nFamily.SetAttribute("ProductFamily", "Anybus CompactCom 40 PIR");
            nDeviceFunction.AppendChild(nFamily);
            
            return nDeviceFunction;
        }

        /// <summary>
        /// Creating the element in the GSDML namespace keeps it in the root's default namespace.
        /// Setting InnerText stores the value as text, so markup characters in it are escaped on
        /// save.
        /// </summary>
        private XmlElement CreateTextElement(XmlDocument xmlFile, string name, string text)
        {
            XmlElement node = xmlFile.CreateElement(name, GsdmlNamespace);
            node.InnerText = text;
            return node;
        }
    }
}
