/*
 * Builds and restores the diagnostic dock layout, saves the open project as XML and maintains the
 * recent-projects list for the main form. The diagnostic windows are recreated and wired to this
 * form's handlers before the dock panel is filled from a layout file. A per-project layout is
 * written under the user's application data folder after each successful project save, and
 * LoadCustomLayout reads it back using the same path pattern. Save and Save As settle
 * saveProjectPath and saveFileName first. SaveConfiguration then copies the UI fields into
 * mProject, assembles a Project element and hands it to SaveProjectToFile. That method writes the
 * project file, then the dock layout, then the recent list, and stops if the project or
 * recent-list write fails. The remaining handlers send signal read requests, store the visible
 * column lists, validate the focused control and switch between the welcome view and the main
 * view.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using SelroTor;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using System.Diagnostics;
using MetroFramework.Forms;
using MetroFramework;

namespace QuameTix
{
    
    public partial class frmMain : MetroForm
    {

        #region __ Diagnostic panel behavior _

        /// <summary>
        /// This method load the default diagnostic layout
        /// </summary>
        private bool LoadDefaultLayout()
        {
            // Any exception while rebuilding the windows or loading the layout is logged and
            // turned into a false return, so callers only learn that the default layout was not
            // applied.
            try
            {
                //Re-inherit and show the child forms
                //Diagnostic Console
                if (_frmDiagnosticConsole != null)
                {
                    // Old instances are released before new ones replace them. The console is
                    // closed, the other diagnostic windows are disposed, and a null field, as on
                    // the first call, is skipped.
                    _frmDiagnosticConsole.Close();
                }
                if(_frmDiagnosticExternal != null)
                {
                    _frmDiagnosticExternal.Dispose();
                }
                if (_frmDiagnosticInternal != null)
                {
                    _frmDiagnosticInternal.Dispose();
                }
                if (_frmDiagnosticSignals != null)
                {
                    _frmDiagnosticSignals.Dispose();
                }
                if (_frmDiagnosticBox != null)
                {
                    _frmDiagnosticBox.Dispose();
                }
                // Each window gets its event subscriptions here. Requests raised inside the
                // windows therefore reach this form's handlers, such as ConsoleCommandRequest or
                // UpdateSingleValueRequest.
                _frmDiagnosticConsole = new frmDiagnosticConsole(mLog);
                _frmDiagnosticConsole.SendInfoCallback += ConsoleCommandRequest;
                _frmDiagnosticConsole.AutoScroll = true;
                _frmDiagnosticConsole.TopLevel = true;
                _frmDiagnosticConsole.ShadowType = MetroFormShadowType.None;

                //Diagnostic Internal protocol
                _frmDiagnosticInternal = new frmDiagnosticInternal(mLog);              
                _frmDiagnosticInternal.AutoScroll = true;
                _frmDiagnosticInternal.TopLevel = false;
                // The caption is taken from mProject, so it follows the protocol of the loaded
                // project.
                _frmDiagnosticInternal.Text = mProject.GetDiagnosticInternalName() + " Viewer";
                _frmDiagnosticInternal.ShadowType = MetroFormShadowType.None;
                _frmDiagnosticInternal.SendCommandRequestWithPrefix += InternalCommandRequestWithPrefix;

                //Diagnostic External protocol
                _frmDiagnosticExternal = new frmDiagnosticExternal(mLog);
                _frmDiagnosticExternal.AutoScroll = true;
                _frmDiagnosticExternal.TopLevel = false;
                _frmDiagnosticExternal.Text = mProject.GetDiagnosticExternalName() + " Viewer";
                _frmDiagnosticExternal.ShadowType = MetroFormShadowType.None;
                _frmDiagnosticExternal.SendCommandRequestWithPrefix += ExternalCommandRequestWithPrefix;

                //Diagnostic Signals
                _frmDiagnosticSignals = new frmDiagnosticSignals();
                // The signals window raises four events: value edits, refresh of all values,
                // refresh of one cell, and changes to which columns are visible. Each is routed to
                // the matching handler of this form.
                _frmDiagnosticSignals.SendUpdateValue += ModifyValueRequest;
                _frmDiagnosticSignals.SendAskingValues += UpdateAllValuesRequest;
                _frmDiagnosticSignals.SendSingleAskingValue += UpdateSingleValueRequest;
                _frmDiagnosticSignals.UpdateVisibleDiagCols += UpdateVisibleDiagCols;
                _frmDiagnosticSignals.AutoScroll = true;
                _frmDiagnosticSignals.TopLevel = false;
                _frmDiagnosticSignals.ShadowType = MetroFormShadowType.None;

                //Diagnostic Box
                _frmDiagnosticBox = new frmDiagnosticBox();
                _frmDiagnosticBox.EnableConsoleLogs += EnableConsoleLogs;
                _frmDiagnosticBox.DisableConsoleLogs += DisableConsoleLogs;
                _frmDiagnosticBox.EnableDisableAdminMode += AdminModeRequest;
                _frmDiagnosticBox.EnableSupportMode += SupportModeRequest;
                _frmDiagnosticBox.SendCommandRequest += ConsoleCommandRequest;
                _frmDiagnosticBox.SetDiagnosticLayout += SetDiagnosticLayout;
                _frmDiagnosticBox.SendCommandRequestWithPrefix += ConsoleCommandRequestWithPrefix;
                _frmDiagnosticBox.PerformHardwareTest += PerformHardwareTest;
                _frmDiagnosticBox.TopLevel = false;
                _frmDiagnosticBox.Text = "ToolBox";
                _frmDiagnosticBox.ShadowType = MetroFormShadowType.None;

                //Stablish the panel skin
                VS2012LightTheme vS2012LightTheme = new VS2012LightTheme();
                // The theme is assigned before LoadFromXml, so docked content is laid out with the
                // light theme already active.
                p_diagnostic.Theme = vS2012LightTheme;


                //Adding to the panel
                DeserializeDockContent m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
                // GetContentFromPersistString is the callback the dock panel uses to map each
                // persisted entry in the XML to one of the window instances created above.
                m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);                
                
                // The default layout is read from layouts\layout.xml beside the entry assembly.
                // For example, with the executable in C:\App, the file is
                // C:\App\layouts\layout.xml.
                p_diagnostic.LoadFromXml(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\layouts\\layout.xml", m_deserializeDockContent);
                return true;
            }catch(Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }
        
        /// <summary>
        /// This method loads the xml dock configuration file for current project
        /// </summary>
        /// <param name="m_deserializeDockContent">Dock objet creator definition</param>
        /// <param name="saveFileName">File for the current project</param>
        private bool LoadCustomLayout(DeserializeDockContent m_deserializeDockContent, string saveFileName)
        {
            try
            {
                // The path pattern matches SaveDiagnosticPanelConfiguration. With saveFileName
                // "plant.prj", the file is DockConfig.plant.prj.xml inside the application folder
                // under the roaming application data directory.
                string docFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + JalvirixOem.ApplicationName + "\\DockConfig." + saveFileName + ".xml";
                // A saved layout is ignored while IsNewProject is set. Both a missing file and a
                // new project return false, meaning no custom layout was applied.
                if (File.Exists(docFile) && !IsNewProject)
                {
                    p_diagnostic.LoadFromXml(docFile, m_deserializeDockContent);
                    return true;
                }
                else
                {
                    return false;
                }
            }catch (Exception ex)
            {
                // Failures are logged with message and stack trace and reported as false instead
                // of thrown.
                JalvirixLog.WriteError("Unable to LoadCustomLayout: Message: " + ex.Message + "Stack Trace: " + ex.StackTrace, 0);
                return false;
            }
        }

        #endregion
        #region __ Context specific events __
        /// <summary>
        /// Event Handler. Request to update a signal value when the user modifies it thought jalvirix maps
        /// </summary>
        private void UpdateSingleValueRequest(object sender, EventArgs e)
        {
            // The sender is expected to be the edited grid cell; any other sender type makes this
            // cast throw.
            DataGridViewCell cell = (DataGridViewCell)sender;
            if (_mComm.Connected)
            {
                // Column 0 holds a one-based signal number, and subtracting one gives the index
                // mProject works with. For example, a row showing 5 asks for signal 4.
                int signalID = Convert.ToInt32(_frmDiagnosticSignals.dgv_signals.Rows[cell.RowIndex].Cells[0].Value) - 1;
                string consoleCommand = mProject.CreateAskValueLine(cell.ColumnIndex, signalID);

                // A null command means mProject produced nothing for that column and signal, so
                // nothing is echoed or sent.
                if (consoleCommand != null)
                {
                    // The first character selects the viewer that echoes the outgoing line: "0"
                    // goes to the internal viewer and "1" to the external one. Any other prefix is
                    // sent without an echo.
                    if (consoleCommand.StartsWith("0"))
                    {
                        _frmDiagnosticInternal.WriteInformation("< " + consoleCommand, true);
                    } else if (consoleCommand.StartsWith("1"))
                    {
                        _frmDiagnosticExternal.WriteInformation("< " + consoleCommand, true);
                    }
                    // The command is sent only while _mComm reports a connection, which was
                    // checked before building it.
                    _mComm.SendString(consoleCommand, false);
                }
            }
        }
        /// <summary>
        /// Event Handler. Request to update the common xml informaction for internal and external files
        /// </summary>
        private void UpdateVisibleDiagCols(object sender, EventArgs e)
        {
            // The event arguments carry four positional values: the internal, external and extra
            // column lists at indexes 0 to 2, and a flag at index 3. The casts throw if that
            // layout differs.
            MyEventArgs args = (MyEventArgs)e;
            this.internalColumns = (List<XmlColumn>)args.Args[0];
            this.externalColumns = (List<XmlColumn>)args.Args[1];
            this.extraColumns = (List<XmlColumn>)args.Args[2];
            // The lists are always stored. The project is marked as needing a save only when the
            // flag is true.
            if ((bool)args.Args[3])
            {
                UpdateNeedSave(null, e);
            }
        }
        #endregion
        #region __ Save/Open file behaviors __
        /// <summary>
        /// Saving process
        /// </summary>
        private void ts_save_Click(object sender, EventArgs e)
        {
            // Without a path from an earlier save, the user is asked for one. Cancelling the
            // dialog returns before anything is written or the dirty state changes.
            if (saveProjectPath == null)
            {
                string fileSaved = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT,
                    FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text, true);
                if (!string.IsNullOrEmpty(fileSaved))
                {
                    saveProjectPath = fileSaved;
                    JalvirixPaths._PATH_SAVEPROJECT = Path.GetDirectoryName(saveProjectPath);
                }
                else
                {
                    return;
                }
                JalvirixPaths._PATH_SAVEPROJECT = Path.GetDirectoryName(fileSaved);
            }
            // saveFileName keeps the extension. It is written into the ProjectName attribute and
            // names the per-project dock layout file.
            saveFileName = Path.GetFileName(saveProjectPath);

            SaveConfiguration();
            // Only the selected tab's dirty flag is cleared after saving.
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);
        }
        /// <summary>
        /// Save a copy of the actual project on a specific folder
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save As always shows the dialog. When the project was saved before, the dialog is
            // prefilled with the current name without its extension.
            if (saveProjectPath != null)
            {
                saveFileName = Path.GetFileNameWithoutExtension(saveProjectPath);
            }
            string fileToSave = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT,
                FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", saveFileName, true);
            
            if (!string.IsNullOrEmpty(fileToSave))
            {
                JalvirixPaths._PATH_SAVEPROJECT = Path.GetDirectoryName(fileToSave);
                saveProjectPath = fileToSave;
            }
            else
            {
                return;
            }
            // After a confirmed choice the new path becomes the current one, so later plain saves
            // go to it.
            saveFileName = Path.GetFileName(saveProjectPath);

            SaveConfiguration();
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);
        }
        #endregion

        #region __ Save XML configurations __
        /// <summary>
        /// Opens the folder that holds the current project with the shell. Nothing happens when the
        /// project has never been saved, and a failure to launch is only logged.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (saveProjectPath != null)
            {
                try
                {
                    Process.Start(Path.GetDirectoryName(saveProjectPath));
                }catch(Exception exp)
                {
                    JalvirixLog.WriteError(exp);
                }
            }
        }
        /// <summary>
        /// Iniciates the process to save final xml table
        /// </summary>
        private void SaveConfiguration()
        {
            // Initialization of xml document object
            XmlDocument xDoc = new XmlDocument();

            // Xml Declaration. Parameters: 1. version number 2. encoding form 3. Things
            XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
            // The declaration is created with one encoding and then overridden, so the written
            // declaration names UTF-8.
            xDec.Encoding = "UTF-8";

            // Add declaration to document
            xDoc.AppendChild(xDec);

            // Create node to Project and save as command node vMap
            XmlElement proj = xDoc.CreateElement("Project");
            proj.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            proj.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            proj.SetAttribute("CreatedBy", "QuameTix");
            // OEMCode starts as the numeric code of JalvirixOem and is replaced below by the
            // project's own comma-separated list when that list is not empty.
            proj.SetAttribute("OEMCode", ((int)JalvirixOem.Code).ToString());
            proj.SetAttribute("ProjectName", saveFileName);
            proj.SetAttribute("ProjectDescription", tb_projectDescription.Text);
            proj.SetAttribute("DeviceOrderCode", tb_compatibleDevice.Text);
            proj.SetAttribute("ToolVersion", "5.0.1217.9763");
            proj.SetAttribute("InternalProtocol", mProject.GetInternalTabName());
            proj.SetAttribute("ExternalProtocol", mProject.GetExternalTabName());
            StringBuilder tmpStr = new StringBuilder();
            // Builds the list without a trailing separator. For example, codes 3, 7 and 9 give
            // "3,7,9", and one code 3 gives "3".
            for (int i = 0; i < mProject.OemCodes.Count; i++)
            {                
                if (i == mProject.OemCodes.Count - 1)
                {
                    tmpStr.Append(mProject.OemCodes[i].ToString());
                }
                else
                {
                    tmpStr.Append(mProject.OemCodes[i].ToString() + ",");
                }
            }
            if (tmpStr.Length > 0)
            {
                proj.SetAttribute("OEMCode", tmpStr.ToString());
            }
            // SaveColumnsConfiguration runs before the column counts are read.
            SaveColumnsConfiguration();
            int internalColumnsCount = internalColumns.Count;
            int externalColumnsCount = externalColumns.Count;
            // The Columns element is written only when both internal and external lists have
            // entries. The extra list is then included even if it is empty, and omitted together
            // with the others otherwise.
            if (internalColumnsCount > 0 && externalColumnsCount > 0)
            {
                XmlElement cols = xDoc.CreateElement("Columns");
                cols.AppendChild(JalvirixXML.GetColsXMLNode(internalColumns, "InternalColumns", xDoc));
                cols.AppendChild(JalvirixXML.GetColsXMLNode(externalColumns, "ExternalColumns", xDoc));
                cols.AppendChild(JalvirixXML.GetColsXMLNode(extraColumns, "ExtraColumns", xDoc));
                proj.AppendChild(cols);
            }
            //STORE IN XML THE CONNECTION CONFIG    
            XmlElement conn = xDoc.CreateElement("Connection");
            conn.SetAttribute("Pwd", tb_connectionPwd.Text);
            conn.SetAttribute("isUSB", rb_connectionUSB.Checked.ToString());
            string auxValue;
            int auxPort;
            // The device text is split into host and port, with 23 passed as the default port. If
            // parsing fails, an empty device and port 23 are stored.
            if (!TypeUtils.ConvertStringToIPPort(tb_connectionDevice.Text, out auxValue, out auxPort, 23))
            {
                auxValue = "";
                auxPort = 23;
            }
            conn.SetAttribute("Device", auxValue);
            conn.SetAttribute("Port", auxPort.ToString());
            proj.AppendChild(conn);
            //STORE IN XML THE HEADER DATA
            mProject.HeaderDescription = tb_projectDescription.Text;
            // Both version boxes must hold text that Version can parse, such as "1.2.3". Otherwise
            // the constructor throws, and nothing in SaveConfiguration catches it, so the save
            // stops before any file is written.
            mProject.HeaderVersion = new Version(tb_configVersion.Text);
            mProject.HeaderCompVersion = new Version(tb_configCompatibility.Text);
            mProject.HeaderTimestamp = tb_configTimeStamp.Text;
            mProject.HeaderEndianess = cb_configEndianness.Checked;
            mProject.HeaderLicenseMode = cb_configLicense.SelectedIndex;
            XmlElement head = xDoc.CreateElement("Header");
            head.SetAttribute("Description", tb_projectDescription.Text);
            string auxAppVer = VersioningUtils.GetSWVersion();
            // The version box is overwritten with the running software version, so the Header
            // Version attribute records that version. mProject.HeaderVersion keeps the value read
            // from the box just before.
            tb_configVersion.Text = auxAppVer;
            head.SetAttribute("Version", tb_configVersion.Text);
            head.SetAttribute("CompatibilityVersion", tb_configCompatibility.Text);
            head.SetAttribute("CreationVersion", mProject.CreationVersion.ToString());
            // A timestamp box showing "-" is stored as "-1". Any other text is stored unchanged.
            if (tb_configTimeStamp.Text == "-")
            {
                head.SetAttribute("TimeStamp", "-1");
            }
            else
            {
                head.SetAttribute("TimeStamp", tb_configTimeStamp.Text);
            }
            head.SetAttribute("Endianess", cb_configEndianness.Checked.ToString());
            head.SetAttribute("LicenseMode", cb_configLicense.SelectedIndex.ToString());
            head.SetAttribute("CompatibilityID", tb_compatibilityID.Text);
            proj.AppendChild(head);
            //STORE IN XML THE IBOX CONFIG
            mProject.ConfigName = tb_configName.Text;
            mProject.ConfigIP = tb_configIP.Text;
            mProject.ConfigNetMask = tb_configNetMask.Text;
            mProject.ConfigGateway = tb_configGateway.Text;
            mProject.ConfigDHCP = cb_configDHCP.Checked;
            mProject.ConfigPwd = tb_configPwd.Text;
            XmlElement iboxNode = xDoc.CreateElement("IBOX");
            iboxNode.SetAttribute("Name", tb_configName.Text);
            iboxNode.SetAttribute("IP", tb_configIP.Text);
            iboxNode.SetAttribute("NetMask", tb_configNetMask.Text );
            iboxNode.SetAttribute("Gateway", tb_configGateway.Text);
            iboxNode.SetAttribute("DHCP", cb_configDHCP.Checked.ToString() );           
            iboxNode.SetAttribute("Pwd", tb_configPwd.Text );
            iboxNode.SetAttribute("ExtraProtocol", ((int)mProject.ExtraProtocol).ToString() );           
            // GetUSBConfigNode may create a default UsbConfig on mProject, so saving can change
            // the project object when none existed yet.
            iboxNode.AppendChild(GetUSBConfigNode(ref iboxNode, xDoc));
            iboxNode.AppendChild(JalvirixXML.GetConversionsNode(xDoc, mProject));
            iboxNode.AppendChild(JalvirixXML.GetRemappingsNode(xDoc, mProject));
            proj.AppendChild(iboxNode);
            //STORE IN XML THE INTERNAL CONFIG
            XmlElement internalNode = xDoc.CreateElement("InternalProtocol");
            // The protocol type attribute is set before mProject fills the element with the
            // internal protocol's settings.
            internalNode.SetAttribute("ProtocolType", mProject.GetInternalTabName());
            XmlElement node = mProject.GetInternalXMLNode(ref internalNode, xDoc);
            proj.AppendChild(node);
            //STORE IN XML THE EXTERNAL CONFIG
            XmlElement externalNode = xDoc.CreateElement("ExternalProtocol");
            externalNode.SetAttribute("ProtocolType", mProject.GetExternalTabName());
            node = mProject.GetExternalXMLNode(ref externalNode, xDoc);
            proj.AppendChild(externalNode);
            //STORE IN XML THE EXTRA CONFIG
            if (mProject.ExtraEnabled())
            {
                XmlElement extraNode = xDoc.CreateElement("ExtraProtocol");
                extraNode.SetAttribute("ProtocolType", mProject.GetExtraTabName());
                node = mProject.GetExtraXMLNode(ref extraNode, xDoc);
                proj.AppendChild(extraNode);
            }


            // Stored addresses are serialized only when the storer exists and is enabled.
            if (mProject.AddressesStorer != null && mProject.AddressesStorer.IsEnabled)
            {
                proj.AppendChild(mProject.AddressesStorer.ToXML(xDoc));

            }

            // The Project root is attached after all its children are built, following the
            // declaration added earlier.
            xDoc.AppendChild(proj);
            SaveProjectToFile(xDoc);
        }
        private void SaveProjectToFile(XmlDocument xDoc)
        {
            // Order matters here. If the project file cannot be written, the user is told and the
            // dock layout and recent list are left unchanged.
            if (!JalvirixXML.SaveXMLToFile(xDoc, saveProjectPath, false))
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Access denied to file " + saveProjectPath + ".Please, select a different file location", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The dock layout is saved under saveFileName, the same key LoadCustomLayout uses to
            // find it again.
            SaveDiagnosticPanelConfiguration(saveFileName);
            if (!SaveRecentProjectList())
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Access denied to recent projects file. Unable to save the list", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                // After the recent list is written it is reloaded, and the recent-projects panel
                // is shown when the reload succeeds.
                if (LoadRecentProjectList())
                {
                    if (!p_moduleRecent.Visible)
                    {
                        p_moduleRecent.Visible = true;
                    }
                }                
            }
        }
        /// <summary>
        /// Loads specific USB configuration into USBConfig node from XML
        /// We need to load it from XML to be sure of the values to be stored  
        /// </summary>
        private XmlElement GetUSBConfigNode(ref XmlElement iboxNode, XmlDocument xDoc)
        {
            // Writes each USB option of mProject.usbConfig as a string attribute. A missing config
            // is replaced with a new default UsbConfig first, so the element always has every
            // attribute.
            XmlElement eData = xDoc.CreateElement("USBConfig");
            if(mProject.usbConfig == null)
            {
                mProject.usbConfig = new UsbConfig();
            }
            eData.SetAttribute("GetLogs", mProject.usbConfig.getLogEnabled.ToString());
            eData.SetAttribute("GetProject", mProject.usbConfig.getProjEnabled.ToString());
            eData.SetAttribute("SaveProject", mProject.usbConfig.saveProjEnabled.ToString());
            eData.SetAttribute("SaveFirm", mProject.usbConfig.saveFirmEnabled.ToString());
            eData.SetAttribute("SponsEnabled", mProject.usbConfig.sponsEnabled.ToString());
            eData.SetAttribute("CommsEnabled", mProject.usbConfig.commsEnabled.ToString());
            eData.SetAttribute("DebugLevel", mProject.usbConfig.debugLevel.ToString());
            eData.SetAttribute("VerboseLevel", mProject.usbConfig.verboseLevel.ToString());
            return eData;
        }
        /// <summary>
        ///  Save most recent used projects
        /// </summary>
        private bool SaveRecentProjectList()
        {
            // The file path is built from the application data folder, the application name and
            // RecentFilesCode. SaveRecentProjectsInXML builds the same path to write the file.
            string recentFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, JalvirixOem.RecentFilesCode + ".recent.xml");
            List<RecentProject> recentList = new List<RecentProject>();
            if (File.Exists(recentFile))
            {
                XmlDocument recents = new XmlDocument();
                recents.Load(recentFile);               
                // Previous entries are kept only if their project file still exists and their path
                // differs from the current save path. This drops vanished files and avoids listing
                // the current project twice.
                foreach (XmlNode node in recents.SelectSingleNode("RecentList").SelectNodes("RecentFile"))
                {
                    RecentProject newProj = new RecentProject();
                    newProj.Name = node.Attributes["ProjectName"].Value;
                    newProj.Path = node.Attributes["ProjectPath"].Value;

                    if(File.Exists(newProj.Path))
                    {
                        // The date starts as now, so an entry whose ModificationDate is missing or
                        // does not match the format is logged and sorted as if just modified.
                        newProj.Date = DateTime.Now;
                        try
                        {
                            // The pattern matches the one SaveRecentProjectsInXML writes, so dates
                            // read back as stored.
                            DateTime newDate = DateTime.ParseExact(node.Attributes["ModificationDate"].Value.ToString(), 
                                "dd/MM/yyyy HH:mm:ss",
                                System.Globalization.CultureInfo.InvariantCulture);
                            newProj.Date = newDate; 
                        }
                        catch (Exception e)
                        {
                            JalvirixLog.WriteError(e);
                        }
                        if (newProj.Path != saveProjectPath)
                        {
                            recentList.Add(newProj);
                        }
                    }
                }                
                RecentProject newProjSave = new RecentProject();
                newProjSave.Name = saveFileName;
                newProjSave.Path = saveProjectPath;
                newProjSave.Date = DateTime.Now;
                // The current project is added with the present time, and sorting newest first
                // normally puts it at the top.
                recentList.Add(newProjSave);
                recentList = recentList.OrderByDescending(x => x.Date).ToList();
            }
            else
            {
                // With no recent file yet, the list holds only the project just saved.
                RecentProject newProj = new RecentProject();
                newProj.Name = saveFileName;
                newProj.Path = saveProjectPath;
                newProj.Date = DateTime.Now;
                recentList.Add(newProj);
            }
            if (!this.SaveRecentProjectsInXML(recentList))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Save recent project list in XML
        /// </summary>
        private bool SaveRecentProjectsInXML(List<RecentProject> allProjs)
        {
            try
            {
                XmlDocument fileDoc = new XmlDocument();
                XmlDeclaration xmlFileDec = fileDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
                xmlFileDec.Encoding = "UTF-8";
                fileDoc.AppendChild(xmlFileDec);
                XmlElement mainFileNode = fileDoc.CreateElement("RecentList");
                for (int i = 0; i < allProjs.Count; i++)
                {
                    XmlElement recentFileNode = fileDoc.CreateElement("RecentFile");
                    recentFileNode.SetAttribute("ProjectName", allProjs[i].Name);
                    recentFileNode.SetAttribute("ProjectPath", allProjs[i].Path);
                    // Dates are written with a fixed day/month/year pattern, matching what
                    // SaveRecentProjectList parses back.
                    recentFileNode.SetAttribute("ModificationDate", allProjs[i].Date.ToString("dd/MM/yyyy HH:mm:ss"));
                    mainFileNode.AppendChild(recentFileNode);
                }
                fileDoc.AppendChild(mainFileNode);
                string recentFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName, JalvirixOem.RecentFilesCode + ".recent.xml");
                // A failed write returns false, and any exception is logged and also returns
                // false. The caller then shows an access-denied message.
                if (!JalvirixXML.SaveXMLToFile(fileDoc, recentFile, false))
                {

                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to save recent project in XML. Error: ", ex);
                return false;
            }

        }
        /// <summary>
        /// Method to save diagnostic panel configuration
        /// </summary>
        /// <param name="projectName">Name of the current project</param>
        private void SaveDiagnosticPanelConfiguration(string projectName)
        {
            try
            {
                // Errors are logged and shown to the user but not rethrown, so the project save
                // continues to the recent list even when the layout cannot be stored.
                this.p_diagnostic.SaveAsXml(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + JalvirixOem.ApplicationName + "\\DockConfig." + projectName + ".xml");
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                MetroMessageBox.Show(TopLevelControl, QuameTix.Properties.Resources.message_errorDockPanel, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion





        #region __ Controls validation __

        /// <summary>
        /// Perform validations process for an specific control (combobox and textbox at the moment)
        /// </summary>
        /// <param name="control">Control to validate</param>
        /// <returns>False when the validation was cancelled</returns>
        private bool ValidateSingleControl(Control control)
        {
            //Getting and running validationg event
            // OnValidating is the one both frameworks have; NotifyValidating exists only in .NET.
            var validating = new System.ComponentModel.CancelEventArgs();
            // The validating step runs on the control first. A handler that sets Cancel stops the
            // process before the validated step and returns false.
            onValidating.Invoke(control, new object[] { validating });
            if (validating.Cancel)
                return false;

            onValidated.Invoke(control, new object[] { EventArgs.Empty });
            return true;
        }
        #endregion

        /// <summary>
        /// Control event handler. Control to enable or disable main view meaning modify
        /// </summary>
        private void lINKBOXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control activeControl;
            // If the active control is itself a form, its own focused control is the one to check.
            Form activeForm = ActiveControl as Form;
            if (activeForm != null)
            {
                activeControl = activeForm.ActiveControl;
            }
            else
            {
                activeControl = ActiveControl;
            }
            // The focused control's parent is validated. A cancelled validation aborts the view
            // switch so the user stays on the invalid input.
            if (activeControl != null && !ValidateSingleControl(activeControl.Parent))
            {
                return;
            }
            // When the main tab is showing, it is hidden together with the logo and menu, the
            // welcome panels and back button are shown, and the method returns.
            if (ct_mainControlTab.Visible)
            {
                //Modifying visibility to disable link mode
                ct_mainControlTab.Visible = false;
                pb_logoJalvirix.Visible = false;
                p_welcomePanel.Visible = true;
                p_welcomePanel2.Visible = true;
                b_back.Visible = true;
                l_started.Visible = false;
                ms_generalMenu.Visible = false;
                return;
            }
            if (saveProjectPath != "")
            {
                //Modifying visibility to enable link mode
                ct_mainControlTab.Visible = true;
                // The logo is shown only when the form is wider than 1000 pixels. For example, a
                // width of 1000 leaves it hidden.
                if (this.Width > 1000)
                {
                    pb_logoJalvirix.Visible = true;
                }
                p_welcomePanel.Visible = false;
                p_welcomePanel2.Visible = false;
                l_connected.Visible = true;
                l_timeClock.Visible = true;
                b_subConnect.Visible = true;
                ts_save.Enabled = true;
                p_connected.Visible = true;
            }
        }
        /// <summary>
        /// Event handler. Request to modify control tab that need to save
        /// </summary>
        private void ControlTextChanged(object sender, EventArgs e)
        {
            // Any text change in a wired control marks the currently selected tab as needing a
            // save.
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
        }
    }
}
