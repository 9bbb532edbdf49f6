/*
 * Reads a KNX project archive into a list of communication objects and a list of group addresses.
 * The archive is extracted to a temp folder named after the file, and any nested zip in it is a
 * password-protected part that is extracted with a password from a dialog or from the caller. The
 * project folder, whose name starts with "P-", holds the data XML. Each DeviceInstance there that
 * has connected objects yields communication objects, with flags and type taken from the catalog
 * XML in a folder whose name prefixes the object id and then overridden by the project's own
 * attributes. GroupAddress nodes yield addresses with the names of their enclosing ranges. Lookup
 * helpers then turn the group address ids stored on objects into names, "x/y/z" strings and DPT
 * texts. The file-name constructor runs extraction and location in one go, while the parameterless
 * one leaves each step to the caller.
 */
namespace QuameTix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Windows.Forms;
    using System.IO;
    using System.IO.Compression;
    using QuameTix.Protocols.KNX;
    using QuameTix.Protocols.KNX.External;

    /// <summary>
    /// Holds the paths found during extraction, so each later step depends on the earlier ones
    /// having set tempPath, projectPath and the XML file names.
    /// </summary>
    internal class KnxProjectParser
    {
        private string projFileName;
        /// <summary>
        /// System temp folder plus the archive's file name. Every extraction step writes here, and
        /// catalog folders are searched here by object id prefix.
        /// </summary>
        private string tempPath;
        /// <summary>
        /// Starts as "", which LoadKNXProject treats as "no project folder found".
        /// </summary>
        private string projectPath = "";
        /// <summary>
        /// The project data file, the first file whose name starts with "0" in the project folder.
        /// ExtractComObjectsFromProject loads it.
        /// </summary>
        private string projectXMLfileName;
        /// <summary>
        /// The Project.xml in the project folder. Only ExtractGALevel reads it, to learn the group
        /// address style.
        /// </summary>
        private string projectInfoXMLFile;

        /// <summary>
        /// Filled by ProcessThisObjectNode, one entry per connected communication object, in
        /// document order.
        /// </summary>
        public List<KnxProjComObject> _comObjects;
        /// <summary>
        /// Filled by ProcessThisGroupAddressNode, and searched by id in all the
        /// Extract*OfThisAddress helpers.
        /// </summary>
        public List<KnxProjGroupAddress> _addresses;

        /// <summary>
        /// DeviceInstance nodes collected by FindDeviceInstanceNodes before any object is
        /// processed, so the progress event can report a total.
        /// </summary>
        private List<XmlNode> deviceInstanceNodes;
        private List<XmlNode> groupAddressNodes;
        /// <summary>
        /// Cache of loaded catalog documents, created on first use, so each catalog file is parsed
        /// once even when many objects point into it.
        /// </summary>
        private List<XmlDocument> catalogsXML;

        /// <summary>
        /// Extracts the archive (asking for a password through a dialog when a nested zip is found)
        /// and locates the project files at once. Unlike the step-by-step path, no error codes are
        /// returned; failures surface as exceptions.
        /// </summary>
        public KnxProjectParser(string _filename)
        {
            deviceInstanceNodes = new List<XmlNode>();
            groupAddressNodes = new List<XmlNode>();
            _comObjects = new List<KnxProjComObject>();
            _addresses = new List<KnxProjGroupAddress>();

            projFileName = _filename;

            // Two archives with the same file name map to the same folder, so a later import
            // replaces the earlier one's files.
            tempPath = Path.GetTempPath() + Path.GetFileName(projFileName);
            UnCompressFile();

            // When several folders start with "P-", the last one returned by the directory listing
            // wins.
            foreach (string auxPath in Directory.GetDirectories(tempPath))
            {
                if (Path.GetFileName(auxPath).StartsWith("P-"))
                {
                    projectPath = auxPath;
                }
            }

            foreach (string fileName in Directory.GetFiles(projectPath))
            {
                // The last matching file in listing order is kept for each role.
                if (Path.GetFileName(fileName).StartsWith("0"))
                    projectXMLfileName = fileName;
                else if (Path.GetFileName(fileName) == "Project.xml")
                    projectInfoXMLFile = fileName;
            }
        }

        /// <summary>
        /// Extracts the outer archive, then handles every nested .zip by prompting for its password
        /// until extraction succeeds or the dialog is closed with anything other than OK.
        /// </summary>
        private void UnCompressFile()
        {
            ZipArchive archive = ZipFile.Open(projFileName, ZipArchiveMode.Read);
            // ExtractToDirectory fails on files that already exist, so a previous extraction under
            // the same name is removed first.
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }
            archive.ExtractToDirectory(tempPath);
            foreach (String fileName in Directory.GetFiles(tempPath))
            {
                // A nested zip inside the project archive is taken to be a protected part. Each
                // one opens its own password dialog.
                if (Path.GetFileName(fileName).EndsWith(".zip"))
                {
                    using (frmSetPwd pwdForm = new frmSetPwd())
                    {
                        Boolean credOK = false;
                        String pwd = "";
                        pwdForm.StartPosition = FormStartPosition.CenterScreen;
                        pwdForm.ShowDialog();
                        // The first dialog is shown before the loop. Each failed attempt reopens
                        // it, and the loop re-checks DialogResult, so Cancel ends the retries for
                        // that file.
                        while (pwdForm.DialogResult == System.Windows.Forms.DialogResult.OK && !credOK)
                        {
                            try
                            {
                                //Unzip av file.
                                pwd = pwdForm.pwd;
                                Ionic.Zip.ZipFile z = new Ionic.Zip.ZipFile(fileName);
                                z.Password = pwd;
                                // The ".zip" suffix (4 characters) is cut to get the target
                                // folder, e.g. "...\P-0123.zip" extracts into "...\P-0123", next
                                // to the other project folders.
                                String extractDir = fileName.Substring(0, fileName.Length - 4);
                                // The trailing separator makes the prefix test exact. For a root
                                // "C:\T\P-1\", an entry resolving to "C:\T\P-10\x" does not match,
                                // while "C:\T\P-1\x" does.
                                String extractRoot = Path.GetFullPath(extractDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                foreach (Ionic.Zip.ZipEntry entry in z.Entries)
                                {
                                    String entryPath = Path.GetFullPath(Path.Combine(extractRoot, entry.FileName));
                                    // An entry whose name climbs out of the folder, e.g. "..\x",
                                    // resolves outside extractRoot and is skipped rather than
                                    // written.
                                    if (!entryPath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                                    {
                                        continue;
                                    }
                                    entry.Extract(extractDir);
                                }
                                credOK = true;
                            }
                            catch (Exception ex)
                            {
                                // Any exception during extraction, including a wrong password, is
                                // logged and treated as a reason to ask again.
                                JalvirixLog.WriteError(ex);
                                //Invalid password
                                pwdForm.ShowDialog();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised once per device read by PopulateKNXObjects, with "done;total;0" as sender.
        /// </summary>
        public event EventHandler IncrementImportData;

        /// <summary>
        /// Set by InitializeKNXProject when the archive holds a project part packed in its own
        /// zip, which is password protected and needs UnCompressFile(pwd) before loading.
        /// </summary>
        internal bool NeedPassword { get; private set; }

        /// <summary>
        /// Communication objects read by PopulateKNXObjects.
        /// </summary>
        internal List<KnxProjComObject> comObjects { get { return _comObjects; } }

        /// <summary>
        /// Group addresses read by PopulateKNXObjects.
        /// </summary>
        internal List<KnxProjGroupAddress> GAddresses { get { return _addresses; } }

        /// <summary>
        /// Step by step import: InitializeKNXProject, UnCompressFile(pwd) when NeedPassword,
        /// LoadKNXProject, then ExtractGALevel and PopulateKNXObjects.
        /// </summary>
        public KnxProjectParser()
        {
            deviceInstanceNodes = new List<XmlNode>();
            groupAddressNodes = new List<XmlNode>();
            _comObjects = new List<KnxProjComObject>();
            _addresses = new List<KnxProjGroupAddress>();
        }

        /// <summary>
        /// Extracts the project archive into the temp folder named after it. A missing file gives
        /// FILE_NOT_FOUND, a file that is no zip archive INVALID, and a failed extraction
        /// UNCOMPRESS_FILE.
        /// </summary>
        internal bool InitializeKNXProject(string filename, out Knx_Project_Parser_Error error)
        {
            projFileName = filename;
            if (!File.Exists(projFileName))
            {
                error = Knx_Project_Parser_Error.FILE_NOT_FOUND;
                return false;
            }
            // Same naming as in the other constructor, so UnCompressFile(pwd) and LoadKNXProject
            // later find the files under this folder.
            tempPath = Path.GetTempPath() + Path.GetFileName(projFileName);
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(projFileName))
                {
                    // Files left from an earlier import of the same name are removed first,
                    // because ExtractToDirectory throws when a target file already exists.
                    if (Directory.Exists(tempPath))
                    {
                        Directory.Delete(tempPath, true);
                    }
                    archive.ExtractToDirectory(tempPath);
                }
            }
            catch (InvalidDataException ex)
            {
                JalvirixLog.WriteError(ex);
                error = Knx_Project_Parser_Error.INVALID;
                return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                error = Knx_Project_Parser_Error.UNCOMPRESS_FILE;
                return false;
            }

            // As in UnCompressFile(), a nested .zip is a password-protected project part.
            NeedPassword = Directory.GetFiles(tempPath, "*.zip").Length > 0;
            error = Knx_Project_Parser_Error.OK;
            return true;
        }

        /// <summary>
        /// Extracts the password-protected project parts with the given password, each into the
        /// folder named after its zip. A wrong or missing password gives false and
        /// UNCOMPRESS_FILE.
        /// </summary>
        internal bool UnCompressFile(string pwd, out Knx_Project_Parser_Error error)
        {
            try
            {
                // Only zips directly in tempPath are handled, the same set that
                // InitializeKNXProject counted for NeedPassword.
                foreach (String fileName in Directory.GetFiles(tempPath, "*.zip"))
                {
                    using (Ionic.Zip.ZipFile z = Ionic.Zip.ZipFile.Read(fileName))
                    {
                        z.Password = pwd;
                        String extractDir = fileName.Substring(0, fileName.Length - 4);
                        // Entries whose resolved path falls outside the extraction folder are
                        // skipped, as in UnCompressFile().
                        String extractRoot = Path.GetFullPath(extractDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        foreach (Ionic.Zip.ZipEntry entry in z.Entries)
                        {
                            String entryPath = Path.GetFullPath(Path.Combine(extractRoot, entry.FileName));
                            if (!entryPath.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            // Overwriting lets a second call, for example after a wrong password
                            // left some files written, run without failing on files that already
                            // exist.
                            entry.Extract(extractDir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                error = Knx_Project_Parser_Error.UNCOMPRESS_FILE;
                return false;
            }
            error = Knx_Project_Parser_Error.OK;
            return true;
        }

        /// <summary>
        /// Finds the extracted project folder ("P-...") and its data file ("0...") and
        /// Project.xml. False when there is no project folder or data file, for example when a
        /// protected part was not extracted.
        /// </summary>
        internal bool LoadKNXProject()
        {
            try
            {
                // Both results are reset so a failed load cannot keep paths from a previous
                // project.
                projectPath = "";
                projectXMLfileName = null;
                foreach (string auxPath in Directory.GetDirectories(tempPath))
                {
                    if (Path.GetFileName(auxPath).StartsWith("P-"))
                    {
                        projectPath = auxPath;
                    }
                }
                // No "P-" folder usually means the protected part was not extracted yet.
                if (projectPath == "")
                {
                    return false;
                }

                foreach (string fileName in Directory.GetFiles(projectPath))
                {
                    if (Path.GetFileName(fileName).StartsWith("0"))
                        projectXMLfileName = fileName;
                    else if (Path.GetFileName(fileName) == "Project.xml")
                        projectInfoXMLFile = fileName;
                }
                return projectXMLfileName != null;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the communication objects and group addresses of the loaded project into
        /// comObjects and GAddresses.
        /// </summary>
        internal void PopulateKNXObjects()
        {
            ExtractComObjectsFromProject();
        }

        /// <summary>
        /// Name of the group address with this id, or "" when the id is not among the addresses.
        /// </summary>
        internal string ExtractGANameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string addressId)
        {
            // The first address with a matching id is used. Ids come from the project's
            // GroupAddress Id attributes.
            int idx = gAddresses.FindIndex(x => x.id == addressId);
            return idx == -1 ? "" : gAddresses[idx].gaName;
        }

        /// <summary>
        /// Name of the range holding the group address with this id (middle group), or "".
        /// </summary>
        internal string ExtractGSNameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string addressId)
        {
            int idx = gAddresses.FindIndex(x => x.id == addressId);
            return idx == -1 ? "" : gAddresses[idx].gsName;
        }

        /// <summary>
        /// Name of the range above that (main group), or "".
        /// </summary>
        internal string ExtractGPNameOfThisAddress(List<KnxProjGroupAddress> gAddresses, string addressId)
        {
            int idx = gAddresses.FindIndex(x => x.id == addressId);
            return idx == -1 ? "" : gAddresses[idx].gpName;
        }

        /// <summary>
        /// The group address with this id written in the project's level, e.g. "1/2/3", or "".
        /// </summary>
        internal string ExtractGAValueOfThisAddress(List<KnxProjGroupAddress> gAddresses, string addressId, int addressLevel)
        {
            int idx = gAddresses.FindIndex(x => x.id == addressId);
            // The cast maps addresses stored as negative shorts back to 32768 and up.
            return idx == -1 ? "" : JalvirixKnx.ConvertKNXAddressToString((ushort)gAddresses[idx].address, addressLevel);
        }

        /// <summary>
        /// The group addresses with these ids, written in the project's level and separated by
        /// commas; ids not among the addresses are left out.
        /// </summary>
        internal string ExtractSendingAddresses(List<KnxProjGroupAddress> gAddresses, List<string> addressIds, int addressLevel)
        {
            // Example: ids ["a","b"] where only "a" is known give the one string for "a". An empty
            // list or no known id gives "".
            List<string> result = new List<string>();
            foreach (string addressId in addressIds)
            {
                string address = ExtractGAValueOfThisAddress(gAddresses, addressId, addressLevel);
                if (address != "")
                {
                    result.Add(address);
                }
            }
            return string.Join(",", result);
        }

        /// <summary>
        /// DPT text ("main.sub: description") of a project datapoint type such as "DPST-9-1" or
        /// "DPT-9" (main type, "9.x"). When the object's type has no description here, the sending
        /// group address's type is tried. A type with no description ends in ": ".
        /// </summary>
        internal string GetValueFromKNXProjDPTType(string dataType, string sendingName, List<KnxProjGroupAddress> gAddresses)
        {
            string result = ConvertKNXProjDPTType(dataType);
            // A result ending in ": " is treated as "no description found". Only then is the
            // sending group address's type tried, and it replaces the result only if it has a
            // description.
            if (result.EndsWith(": "))
            {
                string gaDataType = GetDataTypeOfThisAddress(gAddresses, sendingName);
                if (!string.IsNullOrEmpty(gaDataType))
                {
                    string gaResult = ConvertKNXProjDPTType(gaDataType);
                    if (!gaResult.EndsWith(": "))
                        result = gaResult;
                }
            }
            return result;
        }

        /// <summary>
        /// DPT text for an object with no datapoint type: the sending group address's type if it
        /// has one, else the main type for the object size ("1 Bit" 1.x, "2 Bit" 2.x, "4 Bit" 3.x,
        /// "1 Byte" 5.x, "2 Bytes" 9.x, "4 Bytes" 14.x). Null for any other size.
        /// </summary>
        internal string GetValueFromKNXProjObjSize(string objectSize, string sendingName, List<KnxProjGroupAddress> gAddresses)
        {
            // The group address type takes priority over the object size here, because this path
            // is for objects without their own datapoint type.
            string gaDataType = GetDataTypeOfThisAddress(gAddresses, sendingName);
            if (!string.IsNullOrEmpty(gaDataType))
            {
                return ConvertKNXProjDPTType(gaDataType);
            }

            string mainType;
            switch (objectSize)
            {
                case "1 Bit": mainType = "1.x"; break;
                case "2 Bit": mainType = "2.x"; break;
                case "4 Bit": mainType = "3.x"; break;
                case "1 Byte": mainType = "5.x"; break;
                case "2 Bytes": mainType = "9.x"; break;
                case "4 Bytes": mainType = "14.x"; break;
                default: return null;
            }
            return mainType + ": " + JalvirixKnx.GetDPTDescriptionFromValueString(mainType);
        }

        private string GetDataTypeOfThisAddress(List<KnxProjGroupAddress> gAddresses, string addressId)
        {
            int idx = gAddresses.FindIndex(x => x.id == addressId);
            return idx == -1 ? null : gAddresses[idx].dataType;
        }

        /// <summary>
        /// "DPST-9-1" gives "9.001: ...", "DPT-9" gives "9.x: ...". Of a list such as
        /// "DPST-1-1 DPST-1-2" the first is taken. Text in neither form gives ": ".
        /// </summary>
        private static string ConvertKNXProjDPTType(string dataType)
        {
            // Only the first space-separated token is used, so "DPST-1-1 DPST-1-2" is read as
            // "DPST-1-1".
            string first = dataType.Trim().Split(' ')[0];
            string[] parts = first.Split('-');
            string value = "";
            int main, sub;
            if (parts.Length == 3 && parts[0] == "DPST" && int.TryParse(parts[1], out main) && int.TryParse(parts[2], out sub))
            {
                // The subtype is padded to three digits, e.g. "DPST-5-10" becomes "5.010".
                value = main + "." + sub.ToString().PadLeft(3, '0');
            }
            else if (parts.Length == 2 && parts[0] == "DPT" && int.TryParse(parts[1], out main))
            {
                value = main + ".x";
            }
            return value + ": " + JalvirixKnx.GetDPTDescriptionFromValueString(value);
        }

        /// <summary>
        /// ExtractComObjectsFromProject
        /// </summary>
        /// <returns></returns>
        internal List<KnxProjComObject> ExtractComObjectsFromProject()
        {
            // Each call appends to _comObjects and _addresses. Nothing here clears them first.
            XmlDocument proj = new XmlDocument();
            proj.Load(projectXMLfileName);

            GetDeviceInstanceNodes(proj);

            int count = 0;
            foreach (XmlNode node in deviceInstanceNodes)
            {
                ProcessThisDeviceNode(node);
                // The sender is a "done;total;0" string, e.g. "3;10;0" after the third of ten
                // devices. The receiver has to parse it.
                IncrementImportData?.Invoke($"{++count};{deviceInstanceNodes.Count};{0}", new EventArgs());
            }

            // Group addresses are read after all devices, so the address list is complete only
            // when this method returns.
            GetGroupAddressNodes(proj);

            foreach (XmlNode node in groupAddressNodes)
            {
                ProcessThisGroupAddressNode(node);
            }

            return _comObjects;
        }

        /// <summary>
        /// The parent node supplies the middle range name and the grandparent the main range name.
        /// A grandparent without a Name, as with addresses placed directly under a top range, gives
        /// "".
        /// </summary>
        private void ProcessThisGroupAddressNode(XmlNode node)
        {
            KnxProjGroupAddress address;

            address = new KnxProjGroupAddress();
            // Read over the full 16-bit range of 0 to 65535; addresses from 32768 up are kept as
            // negative shorts.
            address.address = (short)Convert.ToUInt16(node.Attributes["Address"].Value);
            address.id = node.Attributes["Id"].Value;
            address.gaName = node.Attributes["Name"].Value;
            // The parent is assumed to carry a Name attribute. A missing one throws from here.
            address.gsName = node.ParentNode.Attributes["Name"].Value;
            if (node.ParentNode.ParentNode.Attributes["Name"] != null)
            {
                address.gpName = node.ParentNode.ParentNode.Attributes["Name"].Value;
            }
            else
            {
                address.gpName = "";
            }
            // DatapointType is optional on group addresses. Without it dataType stays null, which
            // GetDataTypeOfThisAddress passes on.
            if (node.Attributes["DatapointType"] != null)
            {
                address.dataType = node.Attributes["DatapointType"].Value;
            }
            _addresses.Add(address);
        }

        /// <summary>
        /// Only ComObjectInstanceRefs found anywhere under the device is used. GetSpecificNode
        /// returns the first match in depth-first order.
        /// </summary>
        private void ProcessThisDeviceNode(XmlNode deviceInstance)
        {
            XmlNode segment = GetSpecificNode(deviceInstance, "ComObjectInstanceRefs");
            if (segment != null)
            {
                foreach (XmlNode node in segment.ChildNodes)
                {
                    ProcessThisObjectNode(node);
                }
            }
        }

        /// <summary>
        /// Builds one KnxProjComObject for a project object reference that has connectors. Flags
        /// come from the catalog first, then any flag attribute on the project node overrides them.
        /// </summary>
        private void ProcessThisObjectNode(XmlNode comObjectProjectNode)
        {
            Boolean W = false;
            Boolean R = false;
            Boolean commEnabled = false;
            Boolean T = false;
            Boolean U = false;
            Boolean Ri = false;

            String description = "";

            String dataType = "";

            String objectSize = "";

            String sendingName = "";

            List<String> listeningName = new List<String>();

            String comObjName = comObjectProjectNode.Attributes["RefId"].Value;

            // The RefId is cut before "_R" to get the catalog ComObject Id. That id also selects
            // the catalog folder and file by prefix.
            String comObjectName = GetComObjectName(comObjName);

            //Project xml
            if (comObjectProjectNode.HasChildNodes)
            {
                // Only a reference whose first child is Connectors, meaning it is linked to group
                // addresses, produces an object. Any other reference is skipped silently.
                if (comObjectProjectNode.FirstChild.Name == "Connectors")
                {
                    string catalogPath = "";
                    // The catalog folder is the last folder in tempPath whose name is a prefix of
                    // the object id. A manufacturer folder such as "M-0083" matches ids starting
                    // "M-0083_...".
                    foreach (string auxPath in Directory.GetDirectories(tempPath))
                    {
                        if (comObjectName.StartsWith(Path.GetFileName(auxPath)))
                        {
                            catalogPath = auxPath;
                        }
                    }
                    XmlNode comObjectCatalogNode = GetComObjectCatalogXMLNode(catalogPath, comObjectName);

                    // The six flag attributes are read without null checks, so the catalog node
                    // must have all of them.
                    W = comObjectCatalogNode.Attributes["WriteFlag"].Value == "Enabled";
                    R = comObjectCatalogNode.Attributes["ReadFlag"].Value == "Enabled";
                    commEnabled = comObjectCatalogNode.Attributes["CommunicationFlag"].Value == "Enabled";
                    T = comObjectCatalogNode.Attributes["TransmitFlag"].Value == "Enabled";
                    U = comObjectCatalogNode.Attributes["UpdateFlag"].Value == "Enabled";
                    Ri = comObjectCatalogNode.Attributes["ReadOnInitFlag"].Value == "Enabled";
                    description = comObjectCatalogNode.Attributes["Name"].Value;
                    if (comObjectCatalogNode.Attributes["DatapointType"] != null)
                    {
                        dataType = comObjectCatalogNode.Attributes["DatapointType"].Value;
                    }
                    else
                        dataType = "";
                    if (comObjectCatalogNode.Attributes["ObjectSize"] != null)
                        objectSize = comObjectCatalogNode.Attributes["ObjectSize"].Value;

                    // UpdateFlagStatusFromProject keeps the catalog value when the project node
                    // has no such attribute.
                    W = UpdateFlagStatusFromProject(comObjectProjectNode, "WriteFlag", W);
                    R = UpdateFlagStatusFromProject(comObjectProjectNode, "ReadFlag", R);
                    commEnabled = UpdateFlagStatusFromProject(comObjectProjectNode, "CommunicationFlag", commEnabled);
                    T = UpdateFlagStatusFromProject(comObjectProjectNode, "TransmitFlag", T);
                    U = UpdateFlagStatusFromProject(comObjectProjectNode, "UpdateFlag", U);
                    Ri = UpdateFlagStatusFromProject(comObjectProjectNode, "ReadOnInitFlag", Ri);

                    // A datapoint type set in the project replaces the catalog's.
                    if (comObjectProjectNode.Attributes["DatapointType"] != null)
                        dataType = comObjectProjectNode.Attributes["DatapointType"].Value;

                    // sendingName holds the GroupAddressRefId of the first Send connector, an
                    // address id rather than a text, later resolved through the Extract* helpers.
                    sendingName = GetSpecificNode(comObjectProjectNode, "Send").Attributes["GroupAddressRefId"].Value;

                    // Every Receive connector is collected, in document order.
                    foreach (XmlNode childGA in GetSpecificNodeList(comObjectProjectNode, "Receive"))
                    {
                        listeningName.Add(childGA.Attributes["GroupAddressRefId"].Value);
                    }

                    KnxProjComObject smob = new KnxProjComObject();
                    smob.W = W;
                    smob.R = R;
                    smob.commEnabled = commEnabled;
                    smob.Ri = Ri;
                    smob.T = T;
                    smob.U = U;
                    smob.description = description;
                    smob.dataType = dataType;
                    smob.objectSize = objectSize;
                    smob.sendingName = sendingName;
                    smob.listeningName = listeningName;

                    _comObjects.Add(smob);
                }
            }

        }

        /// <summary>
        /// Depth-first search that returns the first descendant with this name. It checks a child
        /// itself before descending into it, and stops at the first hit.
        /// </summary>
        private XmlNode GetSpecificNode(XmlNode comObjectProjectNode, string nodeName)
        {
            XmlNode foundNode = null;
            foreach (XmlNode node in comObjectProjectNode.ChildNodes)
            {
                if (node.Name == nodeName)
                {
                    foundNode = node;
                    break;
                }
                else
                {
                    XmlNode auxNode = GetSpecificNode(node, nodeName);
                    if (auxNode != null)
                    {
                        foundNode = auxNode;
                        break;
                    }
                }
            }

            return foundNode;
        }

        /// <summary>
        /// Collects every descendant with this name, but does not look inside a node that matched.
        /// </summary>
        private List<XmlNode> GetSpecificNodeList(XmlNode comObjectProjectNode, string nodeName)
        {
            List<XmlNode> toReturn = new List<XmlNode>();
            foreach (XmlNode node in comObjectProjectNode.ChildNodes)
            {
                if (node.Name == nodeName)
                {
                    toReturn.Add(node);
                }
                else
                {
                    List<XmlNode> auxNode = GetSpecificNodeList(node, nodeName);
                    if (auxNode.Count > 0)
                    {
                        // Child results are appended after earlier siblings' matches, so the list
                        // keeps document order.
                        toReturn = toReturn.Concat(auxNode).ToList();
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns the flag unchanged when the attribute is absent. Otherwise the project value
        /// decides it.
        /// </summary>
        private Boolean UpdateFlagStatusFromProject(XmlNode comObjectProjectNode, string flagName, Boolean flag)
        {
            if (comObjectProjectNode.Attributes[flagName] != null)
            {
                if (comObjectProjectNode.Attributes[flagName].Value == "" || comObjectProjectNode.Attributes[flagName].Value == "Disabled")
                {
                    // An attribute that is present but empty, or "Disabled", counts as disabled.
                    // Any other value counts as enabled.
                    flag = false;
                }
                else
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// The catalog file is the last file in the folder whose name without extension is a prefix
        /// of the object id. Its ComObject with exactly that Id is returned, or null.
        /// </summary>
        private XmlNode GetComObjectCatalogXMLNode(string catalogPath, string comObjectName)
        {
            String pathToCatalog = "";
            foreach (String subFile in Directory.GetFiles(catalogPath))
            {
                String fileName = Path.GetFileNameWithoutExtension(subFile);
                if (comObjectName.StartsWith(fileName))
                {
                    pathToCatalog = subFile;
                }
            }

            XmlDocument cat = GetCatalogFromFilePath(pathToCatalog);

            return FindComObjectNode(cat.ChildNodes, comObjectName);
        }

        /// <summary>
        /// Returns a cached document when the file has been loaded before. Otherwise it loads the
        /// file and adds it to the cache.
        /// </summary>
        private XmlDocument GetCatalogFromFilePath(String catalogFilePath)
        {
            if (catalogsXML == null)
            {
                catalogsXML = new List<XmlDocument>();
            }
            else
            {
                foreach (XmlDocument auxCat in catalogsXML)
                {
                    // BaseURI is a file URI with forward slashes. After the replace it contains
                    // the Windows path, so a containment test is enough to match it.
                    if (auxCat.BaseURI.Replace('/', '\\').Contains(catalogFilePath))
                    {
                        return auxCat;
                    }
                }
            }
            XmlDocument cat = new XmlDocument();
            cat.Load(catalogFilePath);
            catalogsXML.Add(cat);
            return cat;
        }

        /// <summary>
        /// Unlike GetSpecificNode, a node is checked and then always searched into, so nested
        /// ComObject nodes are reachable. The first depth-first match wins.
        /// </summary>
        private XmlNode FindComObjectNode(XmlNodeList nodes, string comObjectName)
        {
            XmlNode foundNode = null;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "ComObject")
                {
                    if (node.Attributes["Id"].Value == comObjectName)
                    {
                        foundNode = node;
                        break;
                    }
                }

                XmlNode auxNode = FindComObjectNode(node.ChildNodes, comObjectName);
                if (auxNode != null)
                {
                    foundNode = auxNode;
                    break;
                }
            }

            return foundNode;
        }

        /// <summary>
        /// Takes everything before the first "_R", e.g. "M-0001_A-01_O-3_R-1" becomes
        /// "M-0001_A-01_O-3".
        /// </summary>
        private string GetComObjectName(string comObjectRef)
        {
            int index = comObjectRef.IndexOf("_R");
            return comObjectRef.Substring(0, index);
        }

        private void GetDeviceInstanceNodes(XmlDocument projectXML)
        {
            FindDeviceInstanceNodes(projectXML.ChildNodes);
        }

        private void GetGroupAddressNodes(XmlDocument projectXML)
        {
            FindGroupAddressNodes(projectXML.ChildNodes);
        }

        /// <summary>
        /// Recurses into every node, including DeviceInstance nodes themselves, so a DeviceInstance
        /// nested inside another is also collected.
        /// </summary>
        private void FindDeviceInstanceNodes(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "DeviceInstance")
                {
                    deviceInstanceNodes.Add(node);
                }

                FindDeviceInstanceNodes(node.ChildNodes);
            }
        }

        private void FindGroupAddressNodes(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                // The whole AdditionalGroupAddresses subtree is skipped. A GroupAddress node is
                // collected without being searched into.
                if (node.Name != "AdditionalGroupAddresses")
                {
                    if (node.Name == "GroupAddress")
                    {
                        groupAddressNodes.Add(node);
                    }
                    else
                    {
                        FindGroupAddressNodes(node.ChildNodes);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the project's GroupAddressStyle to a level count: "ThreeLevel" to 3, "TwoLevel" to
        /// 2, "Free" or any other value to 1. The result is the addressLevel passed to the address
        /// helpers.
        /// </summary>
        internal int ExtractGALevel()
        {
            try
            {
                XmlDocument proj = new XmlDocument();
                proj.Load(projectInfoXMLFile);
                // The attribute is read from the first child of the first child of the document's
                // second node. Any other layout throws and falls to the catch.
                switch (proj.ChildNodes[1].ChildNodes[0].ChildNodes[0].Attributes["GroupAddressStyle"].Value.ToString())
                {
                    case "ThreeLevel":
                        return 3;
                    case "TwoLevel":
                        return 2;
                    case "Free":
                        return 1;
                    default:
                        return 1;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // A read failure, including no Project.xml having been found, falls back to the
                // three-level style.
                return 3;
            }
        }
    }

    /// <summary>
    /// Communication object read from a KNX project.
    /// </summary>
    internal struct KnxProjComObject
    {
        public string description;
        /// <summary>
        /// Datapoint type text as in the project, e.g. "DPST-9-1", or "" when neither catalog nor
        /// project gives one.
        /// </summary>
        public string dataType;
        /// <summary>
        /// Catalog ObjectSize, e.g. "1 Bit" or "2 Bytes", used when dataType is empty.
        /// </summary>
        public string objectSize;
        /// <summary>
        /// The six flags hold the catalog value unless the project node overrides it.
        /// </summary>
        public bool U;
        public bool T;
        public bool Ri;
        public bool W;
        public bool R;
        public bool commEnabled;
        /// <summary>
        /// Id of the group address from the first Send connector.
        /// </summary>
        public string sendingName;
        /// <summary>
        /// Ids of the group addresses from all Receive connectors.
        /// </summary>
        public List<string> listeningName;
    }

    /// <summary>
    /// Group address read from a KNX project.
    /// </summary>
    internal struct KnxProjGroupAddress
    {
        /// <summary>
        /// Raw 16-bit address. Values from 32768 up are stored negative, e.g. 40000 is kept as
        /// -25536 and cast back to 40000 as ushort.
        /// </summary>
        public short address;
        /// <summary>
        /// Matched against sendingName and listeningName entries by the lookup helpers.
        /// </summary>
        public string id;
        public string gaName;
        public string gsName;
        public string gpName;
        public string dataType;
    }
}
