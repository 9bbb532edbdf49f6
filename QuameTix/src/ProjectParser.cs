/*
 * Reads an XML project file, creates the project object that matches the file's pair of internal
 * and external protocol names, and fills that object section by section. InitializeProject is the
 * entry point and runs the helpers in a fixed order: load the document, read and normalize the
 * protocol names, build the project, check OEM compatibility and release, load the column lists,
 * then parse Connection, Header, IBOX, InternalProtocol, ExternalProtocol, ExtraProtocol and
 * HvacAddresses. Every section parser writes into the shared _project field, so a project must
 * exist before any of them runs. Each step returns a bool, and the first false ends the run with a
 * Project_Error. The column lists are kept in fields and exposed through properties once loading
 * is done.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Windows;
using MessageBox = System.Windows.Forms.MessageBox;
using QuameTix.Properties;
using static System.Linq.Enumerable;
using System.Xml.Schema;

namespace QuameTix
{
    /// <summary>
    /// Class to parse project
    /// </summary>
    /// <remarks>This class contains all the methods to parse and load an xml project file to MAPS.</remarks>
    public class ProjectParser
    {
        #region Storage Variables

        #region Project Variables
        /// <summary>
        /// Starts as null. InitializeProject assigns it from InitializeDefaultproject, and every
        /// Parse* helper and section loader writes into it. It is set back to null when the release
        /// check fails. If a later section fails, it stays assigned with only some sections filled
        /// in.
        /// </summary>
        private QuameTix.Projects.JalvirixProject _project;
        /// <summary>
        /// In this class these two names are written only through the InternalName and ExternalName
        /// setters. InitializeProject keeps the protocol names it reads in local variables and
        /// never stores them in these fields.
        /// </summary>
        private string _internalName;
        private string _externalName;
        /// <summary>
        /// Each of the three column lists is null until a column loader runs. The synchronous
        /// loader first replaces all three with new empty lists, so a file without a Columns node
        /// gives empty lists rather than null.
        /// </summary>
        private List<XmlColumn> _internalCols;
        private List<XmlColumn> _externalCols;
        private List<XmlColumn> _extraCols;
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Returns the project to set the values.
        /// </summary>
        public QuameTix.Projects.JalvirixProject Project
        {
            // Returns null before InitializeProject has assigned a project, and also after the
            // release check has discarded one.
            get { return _project; }
        }

        /// <summary>
        /// GET internal protocol name
        /// </summary>
        public string InternalName
        {
            get
            {
                // Returns whatever value was last set through the setter. InitializeProject does
                // not write this field.
                return _internalName;
            }

            set
            {
                // Stores the value exactly as given, with no normalization. The name mapping in
                // InitializeProject_getProtocols does not apply here.
                _internalName = value;
            }
        }
        /// <summary>
        /// GET external protocol name
        /// </summary>
        public string ExternalName
        {
            get
            {
                // Returns whatever value was last set through the setter. InitializeProject does
                // not write this field.
                return _externalName;
            }

            set
            {
                // Stores the value exactly as given. Spellings such as "ModBus Master" are not
                // mapped to "Modbus Master" on this path.
                _externalName = value;
            }
        }
        /// <summary>
        /// GET Import internal columns from project file
        /// </summary>
        public List<XmlColumn> InternalColumns
        {
            get
            {
                // Is null if no column loader has run yet. After the asynchronous loader starts,
                // it can still hold the previous list until the worker finishes.
                return _internalCols;
            }
        }
        /// <summary>
        /// GET Import external columns from project file
        /// </summary>
        public List<XmlColumn> ExternalColumns
        {
            get
            {
                // Holds the list parsed from the second child of the Columns node, or an empty
                // list when that node is absent.
                return _externalCols;
            }
        }
        /// <summary>
        /// GET Import extra columns from project file
        /// </summary>
        public List<XmlColumn> ExtraColumns
        {
            get
            {
                // Holds the list parsed from the third child of the Columns node, or an empty list
                // when the Columns node is absent.
                return _extraCols;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        public ProjectParser()
        {
            
        }
        #endregion

        #region Methods
        #region InitializeProject

        /// <summary>
        /// Loads the file into a new XmlDocument, handed back through the out parameter, and
        /// selects the top-level "Project" nodes. It returns null when loading or selection throws.
        /// If the root element has another name, it returns a non-null but empty list;
        /// InitializeProject then reads empty protocol names, gets no project and reports
        /// INVALID_PROJECT.
        /// </summary>
        private XmlNodeList initializeProject_LoadProject(string filename, out XmlDocument projectFile)
        {
            // Stays null on every failure path, and that null is the only failure signal the
            // caller checks.
            XmlNodeList nl = null;

            projectFile = new XmlDocument();
            // With no resolver, the document's references to external DTDs or entities are not
            // fetched while it loads.
            projectFile.XmlResolver = null;

            // Each stage below runs only if the stage before it set this flag. The flag is reset
            // before each stage, so one exception is enough to make the method return null.
            bool resValue = false;

            //--- Try load as a xml project

            try
            {
                // Any exception here is swallowed, including file-not-found and malformed XML, and
                // resValue stays false.
                projectFile.Load(filename);
                resValue = true;
            }
            catch { }

            if (resValue)
            {
                // Reset so that the second load has to succeed on its own before node selection is
                // attempted.
                resValue = false;
                try
                {
                    // Loads the same file a second time into the same document, replacing the
                    // content from the first load. This is reached only when the first load
                    // succeeded.
                    projectFile.Load(filename);

                    resValue = true;
                }
                catch { }
            }

            if (resValue)
            {
                resValue = false;
                try
                {
                    // The path is relative to the document node, so it matches only a root element
                    // named exactly "Project". XPath names are case-sensitive, so "project" gives
                    // an empty list.
                    nl = projectFile.SelectNodes("Project");
                    resValue = true;
                }
                catch { }
            }

            if (!resValue)
            {
                // The out document is still returned to the caller here, possibly partly loaded.
                return null;
            }

            return nl;
        }

        /// <summary>
        /// Reads the InternalProtocol and ExternalProtocol attributes from the first Project node.
        /// It maps a few legacy spellings onto the exact labels that GetProject switches on. A
        /// missing node or attribute gives an empty string, which no switch case matches.
        /// </summary>
        private string[] InitializeProject_getProtocols(XmlNodeList nl)
        {
            //---Get protocols

            string intName = "";
            string extName = "";

            // Each null check guards the next access. For example, an element with no attributes
            // at all makes this false, and both names stay "".
            if ((nl != null) && (nl.Count > 0) && (nl[0] != null) && (nl[0].Attributes != null))
            {
                XmlAttribute intProt = nl[0].Attributes["InternalProtocol"];
                XmlAttribute extProt = nl[0].Attributes["ExternalProtocol"];
                if (intProt != null)
                {
                    intName = intProt.Value;
                }

                if (extProt != null)
                {
                    extName = extProt.Value;
                }
            }

            // The switch in GetProject compares strings exactly and case-sensitively. Without this
            // mapping, "ModBus Master" would match no case and the project would be rejected as
            // invalid.
            if (extName == "ModBus Master")
            {
                extName = "Modbus Master";
            }
            else if (extName == "MBUS")
            {
                // "MBUS" becomes "M-Bus", the label used in both GetProject and the mapping list.
                extName = "M-Bus";
            }

            // Only the internal Modbus spelling is mapped. Other internal names pass through
            // unchanged.
            if (intName == "ModBus Slave")
            {
                intName = "Modbus Slave";
            }

            // The caller reads index 0 as the internal name and index 1 as the external name.
            return new string[] { intName, extName };
        }

        /// <summary>
        /// Returns false, with OEM_REJECT, only when an OEMCode attribute is present and
        /// JalvirixOem rejects it. A missing attribute or an empty node list counts as compatible,
        /// and the result is OK.
        /// </summary>
        private bool InitializeProject_getOEMCompatibility(XmlNodeList nl, out Project_Error error)
        {
            //---Get OEM Compatibility
            XmlAttribute oemCodeProject = null;

            if ((nl != null) && (nl.Count > 0) && (nl[0] != null) && (nl[0].Attributes != null))
            {
                oemCodeProject = nl[0].Attributes["OEMCode"];
            }

            // Short-circuit evaluation means the compatibility check is never called with a null
            // attribute.
            if (oemCodeProject != null && !JalvirixOem.CheckProjectCompatibilityOEM((XmlAttribute)oemCodeProject))
            {
                error = Project_Error.OEM_REJECT;
                return false;
            }

            error = Project_Error.OK;
            return true;
        }

        /// <summary>
        /// DoWork handler for the asynchronous column loader. It runs on a worker thread, builds
        /// the three lists in locals and returns them through e.Result, so the fields are not
        /// touched from the worker thread.
        /// </summary>
        private void InitializeProject_parseVisibleColumns(object sender, DoWorkEventArgs e)
        {
            XmlNodeList nl = (XmlNodeList)e.Argument;
            // These empty defaults are what gets returned when the Project or Columns node is
            // absent.
            List<XmlColumn> internalCols = new List<XmlColumn>();
            List<XmlColumn> externalCols = new List<XmlColumn>();
            List<XmlColumn> extraCols = new List<XmlColumn>();

            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("Columns");
            }

            if (tmpNL != null && tmpNL.Count > 0 && tmpNL[0].ChildNodes.Count >= 2)
            {
                // The children of Columns are read by position: the first is internal, the second
                // external and the third extra. Reordering them in the file swaps which list each
                // set of columns lands in.
                internalCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[0]);
                externalCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[1]);
                extraCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[2]);
            }

            // The order of this array is a contract with the completion handler, which casts index
            // 0, 1 and 2 back to the internal, external and extra lists.
            e.Result = new object[] { internalCols, externalCols, extraCols };
        }

        /// <summary>
        /// BackgroundWorker raises this event through the synchronization context captured when
        /// RunWorkerAsync was called. When the worker is started from a UI thread, the fields are
        /// therefore assigned on that thread.
        /// </summary>
        private void initializeProject_loadxmmlnodes_protocols_done(object sender, RunWorkerCompletedEventArgs e)
        {
            // If DoWork threw, e.Error is set and reading e.Result would throw. Checking Error
            // first avoids that and leaves the three fields unchanged.
            if (e.Error == null && e.Result != null)
            {
                var results = (object[])e.Result;

                _internalCols = (List<XmlColumn>)results[0];
                _externalCols = (List<XmlColumn>)results[1];
                _extraCols = (List<XmlColumn>)results[2];
            }
        }

        /// <summary>
        /// Returns as soon as the worker starts. The column fields are assigned later, so code that
        /// reads the column properties right after this call can still see the previous lists.
        /// </summary>
        private void initializeProject_loadxmmlnodes_protocolsAsync(XmlNodeList nl)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(initializeProject_loadxmmlnodes_protocols_done);
            // Both handlers are attached before the start call so that the completion event cannot
            // be missed.
            worker.DoWork += InitializeProject_parseVisibleColumns;
            //Start the worker
            worker.RunWorkerAsync(nl);
        }

        /// <summary>
        /// Synchronous version of the column loading, used by InitializeProject. Unlike the
        /// asynchronous path, it resets all three fields first and assigns them directly.
        /// </summary>
        private void initializeProject_loadxmmlnodes_protocols(XmlNodeList nl)
        {
            //---Load nodes
            _internalCols = new List<XmlColumn>();
            // Resetting before parsing means a second project loaded without a Columns node does
            // not keep the columns of the first.
            _externalCols = new List<XmlColumn>();

            _extraCols = new List<XmlColumn>();
            // Stays null when there is no Project node, and in that case the lists stay empty.
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("Columns");
            }

            // The lists are replaced only when a Columns node exists. In that case all three come
            // from ParseXMLColumns, by child position as in the background handler.
            if (tmpNL != null && tmpNL.Count > 0 && tmpNL[0].ChildNodes.Count >= 2)
            {
                _internalCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[0]);
                _externalCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[1]);
                _extraCols = JalvirixXML.ParseXMLColumns(tmpNL[0].ChildNodes[2]);
            }
        }

        /// <summary>
        /// The Connection section is required. The method returns false when the node is missing or
        /// when parsing throws, for example when the Port, Pwd, Device or isUSB attribute is absent
        /// or isUSB is not "true" or "false".
        /// </summary>
        private bool initializeProject_loadxmmlnodes_connection(XmlNodeList nl)
        {
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("Connection");
            }
            // Becomes true only after the parse completes without throwing.
            bool res = false;
            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;
                try
                {
                    // Writes into _project, so this needs the project created earlier in
                    // InitializeProject.
                    ParseConnectionValuesFromXML(tmpNL[0]);
                    res = true;
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    // The exception is logged with the generic invalid-project message. The caller
                    // turns false into INVALID_PROJECT.
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }

            return res;
        }

        /// <summary>
        /// Parses the required Header section and reports why it failed. A missing node leaves
        /// error at INVALID_PROJECT. A project version newer than the software passes VERSION up
        /// unchanged.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_header(XmlNodeList nl, out Project_Error error)
        {
            XmlNodeList tmpNL = null;
            // Preset so that every path that returns false has an error value. This includes a
            // missing Header node, where the parse is never called.
            error = Project_Error.INVALID_PROJECT;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("Header");
            }
            bool res = false;
            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;

                try
                {
                    // If the parse throws before it assigns err, error keeps the INVALID_PROJECT
                    // set above, because the out parameter refers to the same variable.
                    res = ParseHeaderValuesFromXML(tmpNL[0], out error);
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }

                // A successful parse always ends with OK here, whatever the parser set.
                if (res)
                {
                    error = Project_Error.OK;
                }
                else if (error == Project_Error.OK)
                {
                    error = Project_Error.INVALID_PROJECT;
                }
            }

            return res;
        }

        /// <summary>
        /// The IBOX section is required. The method returns false when the node is missing or any
        /// attribute read or conversion in ParseIBOXValuesFromXML throws, and the error is logged.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_ibox(XmlNodeList nl)
        {
            //---Load nodes

            bool res = false;
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("IBOX");
            }

            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;

                try
                {
                    // Sets the device configuration, extra-protocol type, conversions, filters,
                    // remappings and USB settings on _project.
                    ParseIBOXValuesFromXML(tmpNL[0]);
                    res = true;
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }

            return res;
        }

        /// <summary>
        /// The InternalProtocol section is required. Parsing is handed to the project subclass
        /// chosen in GetProject, so the format this node must follow depends on the protocol pair.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_intprotocol(XmlNodeList nl)
        {
            //---Internal protocol
            bool res = false;
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("InternalProtocol");
            }

            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;

                try
                {
                    // Any exception from the subclass parser is caught below and becomes false.
                    _project.ParseInternalProtocol(tmpNL[0]);
                    res = true;
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }

            return res;
        }

        /// <summary>
        /// The ExternalProtocol section is required and is parsed by the project subclass. A
        /// missing node gives false.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_extprotocol(XmlNodeList nl)
        {
            //---External protocol
            bool res = false;
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("ExternalProtocol");
            }

            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;
                try
                {
                    // Called after the internal protocol section. InitializeProject stops before
                    // this if the internal section failed.
                    _project.ParseExternalProtocol(tmpNL[0]);
                    res = true;
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }

            return res;
        }

        /// <summary>
        /// Unlike the sections above, ExtraProtocol is optional. res starts true, so a missing node
        /// passes, and only an exception from the parser makes the method return false.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_extraprotocol(XmlNodeList nl)
        {
            //---Extra protocol
            bool res = true;
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("ExtraProtocol");
            }

            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;

                try
                {
                    // The section is parsed even if the IBOX attribute set ExtraProtocol to NONE.
                    // This method does not check that value.
                    _project.ParseExtraProtocol(tmpNL[0]);
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    res = false;
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }

            return res;
        }

        /// <summary>
        /// HvacAddresses is optional. When present, it is parsed by the project and fails only on
        /// an exception. When absent, a new StoredHvacAddresses is assigned so that AddressesStorer
        /// is not left unset.
        /// </summary>
        private bool initializeProject_loadxmmlnodes_userAddressesHvac(XmlNodeList nl)
        {
            //---HVAC addresses
            bool res = true;
            XmlNodeList tmpNL = null;
            if (nl != null && nl.Count > 0)
            {
                tmpNL = nl[0].SelectNodes("HvacAddresses");
            }

            if (tmpNL != null && tmpNL.Count > 0)
            {
                Exception ex = null;

                try
                {
                    _project.ParseHvacAddresses(tmpNL[0]);
                }
                catch (Exception e)
                {
                    ex = e;
                }

                if (ex != null)
                {
                    res = false;
                    JalvirixLog.WriteError(Resources.message_errorInvalidProject, ex);
                }
            }
            else
            {
                // This runs only when the node is missing, not when parsing failed. After a parse
                // failure, AddressesStorer keeps whatever the parser left in it.
                _project.AddressesStorer = new StoredHvacAddresses();
            }
            return res;
        }

        /// <summary>
        /// Initializes the Project class and set the atributes.
        /// </summary>
        public bool InitializeProject(string filename, out Project_Error error, bool initializeForm = true)
        {
            // Steps run in order and stop at the first failure, each setting error. The order
            // matters: the project must be created from the protocol names before OEM, attribute
            // and section parsing can write into it.
            string intName = "";
            string extName = "";
            // This instance is replaced by the document returned through the out parameter of the
            // load call.
            XmlDocument projectFile = new XmlDocument();
            ProjectParser projectParser = new ProjectParser();

            XmlNodeList nl = null;

            //---Load project file
            nl = initializeProject_LoadProject(filename, out projectFile);

            // A null list means the file could not be loaded as XML or the selection threw.
            if (nl != null)
            {
                //---Get protocols
                string[] protocols = InitializeProject_getProtocols(nl);
                // Normalized names, for example "ModBus Master" becomes "Modbus Master", so they
                // can match the switch labels in GetProject.
                intName = protocols[0];
                extName = protocols[1];

                //---Initialize default project
                _project = InitializeDefaultproject(intName, extName, initializeForm);
                // Null means the name pair matched no switch case, or a project constructor threw
                // and the error was logged in InitializeDefaultproject.
                if (_project == null)
                {
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }


                //---Get OEM Compatibility
                if (!InitializeProject_getOEMCompatibility(nl, out error))
                {
                    // Repeats the value the helper already set, so the error is OEM_REJECT
                    // whatever the helper returned.
                    error = Project_Error.OEM_REJECT;
                    return false;
                }


                //---Project Attributes
                _project.ProjectName = nl[0].Attributes["ProjectName"].Value;
                // These three attributes are read without null checks or a try block. A missing
                // ProjectName, ProjectDescription or DeviceOrderCode throws NullReferenceException
                // out of InitializeProject instead of returning false.
                _project.ProjectDescription = nl[0].Attributes["ProjectDescription"].Value;
                _project.OrderCode = nl[0].Attributes["DeviceOrderCode"].Value;

                //---XP Compatibility
                if (!JalvirixLicense.ProjectInRelease(_project.CompatibilityID))
                {
                    // The project is discarded so that the Project property returns null rather
                    // than a half-filled project that is not in the release.
                    _project = null;
                    error = Project_Error.NOT_RELEASE;
                    return false;
                }

                //---Load nodes
                initializeProject_loadxmmlnodes_protocols(nl);

                //---Load nodes
                if (!initializeProject_loadxmmlnodes_connection(nl))
                {
                    // A missing or invalid Connection node stops loading before the header is
                    // read.
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }

                //---Header
                if (!initializeProject_loadxmmlnodes_header(nl, out error))
                {
                    // error was already set by the header loader, either INVALID_PROJECT or
                    // VERSION, and is passed through unchanged.
                    return false;
                }

                //---IBOX
                if (!initializeProject_loadxmmlnodes_ibox(nl))
                {
                    // Same handling as the Connection step: a missing node or a parse error gives
                    // INVALID_PROJECT.
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }

                //---Internal protocol
                if (!initializeProject_loadxmmlnodes_intprotocol(nl))
                {
                    // The internal and external protocol sections are parsed by the subclass
                    // chosen from the two protocol names.
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }

                //---External protocol
                if (!initializeProject_loadxmmlnodes_extprotocol(nl))
                {
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }

                //---Extra protocol
                if (!initializeProject_loadxmmlnodes_extraprotocol(nl))
                {
                    // Fails only when the optional ExtraProtocol section exists and its parsing
                    // threw.
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }
                // This is the last section. Passing it means every step succeeded and OK is
                // returned below.
                if (!initializeProject_loadxmmlnodes_userAddressesHvac(nl))
                {
                    error = Project_Error.INVALID_PROJECT;
                    return false;
                }
            }
            else
            {
                // Reached when the file could not be loaded or selected as XML.
                error = Project_Error.INVALID_PROJECT;
                return false;
            }

            // The Project property now returns the fully loaded project.
            error = Project_Error.OK;
            return true;
        }

        /// <summary>
        /// Chooses the project subclass with a nested switch: first on the internal name, then on
        /// the external name. Matching is exact and case-sensitive, and an unmatched pair returns
        /// null. For example, ("Modbus Slave", "Modbus Router") gives JalvirixProjectMBSRouter
        /// built with MBS and MBSROUTER.
        /// </summary>
        private QuameTix.Projects.JalvirixProject GetProject(string intName, string extName, bool initializeForm = true)
        {
            QuameTix.Projects.JalvirixProject project = null;
            switch (intName)
            {
                case "BACnet Server":
                    switch (extName)
                    {
                        // The enum values passed to each constructor are fixed per case, so the
                        // file's names alone decide the Internal_Protocol and External_Protocol
                        // values.
                        case "KNX":
                            project = new QuameTix.Projects.JalvirixProjectBacNetKnx(Internal_Protocol.BACNET, External_Protocol.KNX, initializeForm);
                            break;
                        case "Modbus Master":
                            project = new QuameTix.Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, initializeForm);
                            break;
                        case "M-Bus":
                            project = new QuameTix.Projects.JalvirixProjectBacnetMbus(Internal_Protocol.BACNET, External_Protocol.MBUS, initializeForm);
                            break;
                        case "Fujitsu VRF":
                            project = new QuameTix.Projects.JalvirixProjectBacnetFj(Internal_Protocol.BACNET, External_Protocol.FUJITSU, initializeForm);
                            break;
                        case "Samsung NASA":
                            project = new QuameTix.Projects.JalvirixProjectBacnetSm(Internal_Protocol.BACNET, External_Protocol.SM, initializeForm);
                            break;
                        case "DALI":
                            project = new QuameTix.Projects.JalvirixProjectBacnetDali(Internal_Protocol.BACNET, External_Protocol.DALI, initializeForm);
                            break;
                        case "Hisense":
                            project = new QuameTix.Projects.JalvirixProjectBacnetHs(Internal_Protocol.BACNET, External_Protocol.HISENSE, initializeForm);
                            break;
                        // Two external names share one project class here and differ only in the
                        // External_Protocol value passed.
                        case "Hitachi":
                            project = new QuameTix.Projects.JalvirixProjectBacnetHs(Internal_Protocol.BACNET, External_Protocol.HITACHI, initializeForm);
                            break;
                        case "PROFINET":
                            project = new QuameTix.Projects.JalvirixProjectBacnetPrt(Internal_Protocol.BACNET, External_Protocol.PROFINET, initializeForm);
                            break;
                        case "LON":
                            project = new QuameTix.Projects.JalvirixProjectBacnetLon(Internal_Protocol.BACNET, External_Protocol.LON, initializeForm);
                            break;
                        case "Panasonic":
                            project = new QuameTix.Projects.JalvirixProjectBACnetPA(Internal_Protocol.BACNET, External_Protocol.PA, initializeForm);
                            break;
                        // A BACnet Server combined with a BACnet Router external name gives the
                        // router project with BACNETROUTER and DUMMY, the same as the top-level
                        // "BACnet Router" case.
                        case "BACnet Router":
                            project = new QuameTix.Projects.JalvirixProjectBacNetRouter(Internal_Protocol.BACNETROUTER, External_Protocol.DUMMY, initializeForm);
                            break;
                    }
                    break;
                case "KNX":
                    switch (extName)
                    {
                        case "Modbus Master":
                            project = new QuameTix.Projects.JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, initializeForm);
                            break;
                        case "Mitsubishi Electric":
                            // Several cases in the KNX branch use the KNX_HVAC internal value
                            // instead of KNX. Which one applies depends on the external name.
                            project = new QuameTix.Projects.JalvirixProjectKnxMe(Internal_Protocol.KNX_HVAC, External_Protocol.ME, initializeForm);
                            break;
                        case "Samsung NASA":
                            project = new QuameTix.Projects.JalvirixProjectKnxSm(Internal_Protocol.KNX_HVAC, External_Protocol.SM, initializeForm);
                            break;
                        case "Hisense":
                            project = new QuameTix.Projects.JalvirixProjectKnxHs(Internal_Protocol.KNX_HVAC, External_Protocol.HISENSE, initializeForm);
                            break;
                        case "Hitachi":
                            project = new QuameTix.Projects.JalvirixProjectKnxHs(Internal_Protocol.KNX_HVAC, External_Protocol.HITACHI, initializeForm);
                            break;
                        case "BACnet Client":
                            project = new QuameTix.Projects.JalvirixProjectKnxBacnet(Internal_Protocol.KNX, External_Protocol.BACNET, initializeForm);
                            break;
                        case "M-Bus":
                            project = new QuameTix.Projects.JalvirixProjectKnxMbus(Internal_Protocol.KNX, External_Protocol.MBUS, initializeForm);
                            break;
                        case "DALI":
                            project = new QuameTix.Projects.JalvirixProjectKnxDali(Internal_Protocol.KNX, External_Protocol.DALI, initializeForm);
                            break;
                        case "Fujitsu VRF":
                            project = new QuameTix.Projects.JalvirixProjectKnxFj(Internal_Protocol.KNX_HVAC, External_Protocol.FUJITSU, initializeForm);
                            break;
                        case "Panasonic":
                            project = new QuameTix.Projects.JalvirixProjectKnxPA(Internal_Protocol.KNX_HVAC, External_Protocol.PA, initializeForm);
                            break;

                    }
                    break;
                case "Modbus Slave":
                    switch (extName)
                    {
                        case "KNX":
                            project = new QuameTix.Projects.JalvirixProjectMBSKNX(Internal_Protocol.MBS, External_Protocol.KNX, initializeForm);
                            break;
                        case "Mitsubishi Electric":
                            project = new QuameTix.Projects.JalvirixProjectMbsMe(Internal_Protocol.MBS, External_Protocol.ME, initializeForm);
                            break;
                        case "M-Bus":
                            project = new QuameTix.Projects.JalvirixProjectMbsMbus(Internal_Protocol.MBS, External_Protocol.MBUS, initializeForm);
                            break;
                        case "DALI":
                            project = new QuameTix.Projects.JalvirixProjectMbsDali(Internal_Protocol.MBS, External_Protocol.DALI, initializeForm);
                            break;
                        case "Samsung NASA":
                            project = new QuameTix.Projects.JalvirixProjectMbsSm(Internal_Protocol.MBS, External_Protocol.SM, initializeForm);
                            break;
                        case "Hisense":
                            project = new QuameTix.Projects.JalvirixProjectMbsHs(Internal_Protocol.MBS, External_Protocol.HISENSE, initializeForm);
                            break;
                        case "Hitachi":
                            project = new QuameTix.Projects.JalvirixProjectMbsHs(Internal_Protocol.MBS, External_Protocol.HITACHI, initializeForm);
                            break;
                        case "BACnet Client":
                            project = new QuameTix.Projects.JalvirixProjectMbsBacnet(Internal_Protocol.MBS, External_Protocol.BACNET, initializeForm);
                            break;
                        // The Modbus Router pair is handled by this switch only. The mapping list
                        // used by the generic lookup has no entry for it.
                        case "Modbus Router":
                            project = new QuameTix.Projects.JalvirixProjectMBSRouter(Internal_Protocol.MBS, External_Protocol.MBSROUTER, initializeForm);
                            break;
                        case "Panasonic":
                            project = new QuameTix.Projects.JalvirixProjectMBSPA(Internal_Protocol.MBS, External_Protocol.PA, initializeForm);
                            break;
                        case "Fujitsu VRF":
                            project = new QuameTix.Projects.JalvirixProjectMbsFj(Internal_Protocol.MBS, External_Protocol.FUJITSU, initializeForm);
                            break;
                    }
                    break;
                case "ASCII":
                    switch (extName)
                    {
                        case "BACnet Client":
                            project = new QuameTix.Projects.JalvirixProjectAsciiBacnet(Internal_Protocol.ASCII, External_Protocol.BACNET, initializeForm);
                            break;
                        case "KNX":
                            // This constructor takes no protocol values, unlike the ASCII to
                            // BACnet Client case.
                            project = new QuameTix.Projects.JalvirixProjectAsciiKnx(initializeForm);
                            break;
                    }
                    break;
                // When the internal name is "BACnet Router", the external name is never checked.
                // Any value, including "", gives the router project.
                case "BACnet Router":
                    project = new QuameTix.Projects.JalvirixProjectBacNetRouter(Internal_Protocol.BACNETROUTER, External_Protocol.DUMMY, initializeForm);
                    break;
            }

            // Null when neither switch level matched.
            return project;
        }
        /// <summary>
        /// Generic lookup over projectsAndProtocolsMapping that matches the internal name in Item2
        /// and the external name in Item4. Every call builds all mapped projects first. No match
        /// makes FirstOrDefault return null, and reading Item1 then throws NullReferenceException.
        /// A matched project that is not a T throws InvalidCastException.
        /// </summary>
        private T GetProject<T>(string intName, string extName, bool initializeForm = true) where T : QuameTix.Projects.JalvirixProject
        {
            // The pair is only a holder for the two names. Key is compared with the internal name
            // and Value with the external name.
            KeyValuePair<string, string> searchedItemKeys = new KeyValuePair<string, string>(intName, extName);
            return (T)projectsAndProtocolsMapping(initializeForm).FirstOrDefault(
                /*test if the internal and external protocol names are equal with the corresponding passed parameters*/
                o => { return o.Item2 == searchedItemKeys.Key && o.Item4 == searchedItemKeys.Value; }).Item1;
        }

        /// <summary>
        /// Return the mapping array between JalvirixProject implementations and the corresponding name for the internal/external protocols 
        /// </summary>
        /// <returns>the array of corrspondences</returns>
        private System.Collections.Generic.List<System.Tuple<Projects.JalvirixProject, string, Internal_Protocol, string, External_Protocol>> projectsAndProtocolsMapping(bool initializeForm = true)
        {
            // Each tuple holds the project instance, the internal name string, the
            // Internal_Protocol value, the external name string and the External_Protocol value.
            // Every project in the list is constructed on each call with the given initializeForm,
            // so one lookup runs every constructor. When two entries match the same name pair,
            // FirstOrDefault returns the earlier one.
            List<Tuple<Projects.JalvirixProject, string, Internal_Protocol, string, External_Protocol>> correspondences =
                new List<Tuple<Projects.JalvirixProject, string, Internal_Protocol, string, External_Protocol>>()
                {
                    /*0 - BACnet */
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacNetKnx(Internal_Protocol.BACNET, External_Protocol.KNX ,initializeForm),/*item 1*/
                            "BACnet Server",                                                                                        /*item 2*/
                            Internal_Protocol.BACNET,                                                                               /*item 3*/
                            "KNX",                                                                                                  /*item 4*/
                            External_Protocol.KNX                                                                                   /*item 5*/
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Modbus Master",
                            External_Protocol.MBM
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetMbus(Internal_Protocol.BACNET, External_Protocol.MBUS ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "M-Bus",
                            External_Protocol.MBUS
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetFj(Internal_Protocol.BACNET, External_Protocol.FUJITSU ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Fujitsu VRF",
                            External_Protocol.FUJITSU
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetSm(Internal_Protocol.BACNET, External_Protocol.SM ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Samsung NASA",
                            External_Protocol.SM
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetDali(Internal_Protocol.BACNET, External_Protocol.DALI ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "DALI",
                            External_Protocol.DALI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetHs(Internal_Protocol.BACNET,External_Protocol.HISENSE ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Hisense",
                            External_Protocol.HISENSE
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetHs(Internal_Protocol.BACNET,External_Protocol.HITACHI ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Hitachi",
                            External_Protocol.HITACHI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetPrt(Internal_Protocol.BACNET, External_Protocol.PROFINET ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "PROFINET",
                            External_Protocol.PROFINET
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacnetLon(Internal_Protocol.BACNET, External_Protocol.LON ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "LON",
                            External_Protocol.LON
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBACnetPA(Internal_Protocol.BACNET, External_Protocol.PA ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNET,
                            "Panasonic",
                            External_Protocol.PA
                            ),
                    /*1 - KNX*/
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX,
                            "Modbus Master",
                            External_Protocol.MBM
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxMe(Internal_Protocol.KNX_HVAC, External_Protocol.ME ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX_HVAC,
                            "Mitsubishi Electric",
                            External_Protocol.ME
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxSm(Internal_Protocol.KNX_HVAC, External_Protocol.SM ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX_HVAC,
                            "Samsung NASA",
                            External_Protocol.SM
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxHs(Internal_Protocol.KNX_HVAC, External_Protocol.HISENSE ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX_HVAC,
                            "Hisense",
                            External_Protocol.HISENSE
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxHs(Internal_Protocol.KNX_HVAC, External_Protocol.HITACHI ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX_HVAC,
                            "Hitachi",
                            External_Protocol.HITACHI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxBacnet(Internal_Protocol.KNX, External_Protocol.BACNET ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX,
                            "BACnet Client",
                            External_Protocol.BACNET
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxMbus(Internal_Protocol.KNX, External_Protocol.MBUS ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX,
                            "M-Bus",
                            External_Protocol.MBUS
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxDali(Internal_Protocol.KNX, External_Protocol.DALI ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX,
                            "DALI",
                            External_Protocol.DALI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxFj(Internal_Protocol.KNX_HVAC, External_Protocol.FUJITSU ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX_HVAC,
                            "Fujitsu VRF",
                            External_Protocol.FUJITSU
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectKnxPA(Internal_Protocol.KNX_HVAC, External_Protocol.PA ,initializeForm),
                            "KNX",
                            Internal_Protocol.KNX,
                            "Panasonic",
                            External_Protocol.PA
                            ),
                    /*2 - MBS*/
                      new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMBSKNX(Internal_Protocol.MBS, External_Protocol.KNX ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "KNX",
                            External_Protocol.KNX
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsMe(Internal_Protocol.MBS, External_Protocol.ME ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Mitsubishi Electric",
                            External_Protocol.ME
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsMbus(Internal_Protocol.MBS, External_Protocol.MBUS ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "M-Bus",
                            External_Protocol.MBUS
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsDali(Internal_Protocol.MBS, External_Protocol.DALI ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "DALI",
                            External_Protocol.DALI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsSm(Internal_Protocol.MBS, External_Protocol.SM ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Samsung NASA",
                            External_Protocol.SM
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsHs(Internal_Protocol.MBS, External_Protocol.HISENSE ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Hisense",
                            External_Protocol.HISENSE
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsHs(Internal_Protocol.MBS, External_Protocol.HITACHI ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Hitachi",
                            External_Protocol.HITACHI
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsBacnet(Internal_Protocol.MBS, External_Protocol.BACNET ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "BACnet Client",
                            External_Protocol.BACNET
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMBSPA(Internal_Protocol.MBS, External_Protocol.PA ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Panasonic",
                            External_Protocol.PA
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectMbsFj(Internal_Protocol.MBS, External_Protocol.FUJITSU ,initializeForm),
                            "Modbus Slave",
                            Internal_Protocol.MBS,
                            "Fujitsu VRF",
                            External_Protocol.FUJITSU
                            ),
                    /*3 - ASCII*/
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectAsciiBacnet(Internal_Protocol.ASCII, External_Protocol.BACNET ,initializeForm),
                            "ASCII",
                            Internal_Protocol.ASCII,
                            "BACnet Client",
                            External_Protocol.BACNET
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectAsciiKnx(initializeForm),
                            "ASCII",
                            Internal_Protocol.ASCII,
                            "KNX",
                            External_Protocol.KNX
                            ),
                    /*4 - BACnet Router*/
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacNetRouter(Internal_Protocol.BACNETROUTER, External_Protocol.DUMMY ,initializeForm),
                            "BACnet Router",
                            Internal_Protocol.BACNETROUTER,
                            "Dummy",
                            External_Protocol.DUMMY
                            ),
                    new Tuple<JalvirixProject, string, Internal_Protocol, string, External_Protocol>(
                            new Projects.JalvirixProjectBacNetRouter(Internal_Protocol.BACNETROUTER, External_Protocol.DUMMY ,initializeForm),
                            "BACnet Server",
                            Internal_Protocol.BACNETROUTER,
                            "BACnet Router",
                            External_Protocol.DUMMY
                            )
                };

            // A new list is returned on every call, so callers never share project instances with
            // one another.
            return correspondences;
        }

        /// <summary>
        /// The parameters are named like the fields _internalName and _externalName, and inside
        /// this method they hide those fields, so the fields are neither read nor written. Any
        /// exception from the chosen constructor is logged and turned into null, which
        /// InitializeProject reports as INVALID_PROJECT.
        /// </summary>
        public QuameTix.Projects.JalvirixProject InitializeDefaultproject(string _internalName, string _externalName, bool initializeForm = true)
        {
            QuameTix.Projects.JalvirixProject project = null;
            try
            {
                // Uses the switch-based GetProject, not the generic mapping lookup, so only the
                // chosen subclass is constructed.
                project = GetProject(_internalName, _externalName, initializeForm);
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                // Makes the result null even if the exception happened after an assignment.
                project = null;
            }

            // The caller gets either a fully constructed project or null, never an exception.
            return project;
        }


        /// <summary>
        /// Parse the IBOX configuration values from XML
        /// </summary>
        /// <param name="xmlNode">XmlNode containing the data to parse</param>
        private void ParseIBOXValuesFromXML(XmlNode xmlNode)
        {
            //---Config
            _project.ConfigName = xmlNode.Attributes["Name"].Value;
            // Name, IP, NetMask, Gateway, DHCP and Pwd are required. A missing one makes the
            // indexer return null, and .Value throws NullReferenceException, which the IBOX loader
            // catches and logs.
            _project.ConfigIP = xmlNode.Attributes["IP"].Value;
            _project.ConfigNetMask = xmlNode.Attributes["NetMask"].Value;
            _project.ConfigGateway = xmlNode.Attributes["Gateway"].Value;
            // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case and
            // surrounding spaces. Any other text, such as "1", throws FormatException.
            _project.ConfigDHCP = Convert.ToBoolean(xmlNode.Attributes["DHCP"].Value);
            _project.ConfigPwd = xmlNode.Attributes["Pwd"].Value;
            //--- Extra protocol
            if (xmlNode.Attributes["ExtraProtocol"] != null)
            {
                // The integer is cast to Extra_Protocol without a range check, so an unknown
                // number becomes an unnamed enum value. Non-numeric text throws FormatException.
                _project.ExtraProtocol = (Extra_Protocol)Convert.ToInt32(xmlNode.Attributes["ExtraProtocol"].Value);
            }
            else
            {
                // A file with no ExtraProtocol attribute is treated as having no extra protocol.
                _project.ExtraProtocol = Extra_Protocol.NONE;
            }

            //Load conversions and filters
            JalvirixXML.ParseConversionsFromXML(xmlNode.SelectSingleNode("Conversions"), out _project.mOperations, out _project.mFilters);

            //Load remapping
            JalvirixXML.ParseRemappingFromXML(xmlNode.SelectSingleNode("RemapLUTs"), _project.mRemappings);

            //Load USBConfig
            _project.usbConfig = JalvirixXML.ParseUSBConfigFromXML(xmlNode.SelectSingleNode("USBConfig"));
        }

        /// <summary>
        /// Parse the project header values from XML
        /// </summary>
        /// <param name="xmlNode">XmlNode containing the data to parse</param>
        private bool ParseHeaderValuesFromXML(XmlNode xmlNode, out Project_Error err)
        {
            // A Header node with no attributes fails with INVALID_PROJECT before any field of the
            // project is changed.
            if (xmlNode.Attributes == null || xmlNode.Attributes.Count <= 0)
            {
                err = Project_Error.INVALID_PROJECT;
                return false;
            }
            // The attributes from Description to LicenseMode are read without null checks, so a
            // missing one throws. The header loader catches that and reports INVALID_PROJECT.
            _project.HeaderDescription = xmlNode.Attributes["Description"].Value;

            // Version needs two to four numeric parts. "1.2" is accepted; "1" or "1.x" throws
            // ArgumentException or FormatException, which the header loader catches.
            _project.HeaderVersion = new Version(xmlNode.Attributes["Version"].Value.ToString());
            _project.HeaderCompVersion = new Version(xmlNode.Attributes["CompatibilityVersion"].Value.ToString());
            _project.CreationVersion = new Version(JalvirixXML.GetAttributeWithDefault(xmlNode, "CreationVersion", "0.0.0.0"));
            if (_project.CreationVersion == new Version("0.0.0.0"))
            {
                _project.CreationVersion = new Version(QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion());
            }

            // The value "-1" means no timestamp and is shown as "-". Any other text is stored as
            // it is.
            if (xmlNode.Attributes["TimeStamp"].Value != "-1")
            {
                _project.HeaderTimestamp = xmlNode.Attributes["TimeStamp"].Value;
            }
            else
            {
                _project.HeaderTimestamp = "-";
            }

            // Uses the same True/False text rule as the IBOX DHCP attribute.
            _project.HeaderEndianess = Convert.ToBoolean(xmlNode.Attributes["Endianess"].Value);
            // Convert.ToInt32 throws FormatException on non-integer text and OverflowException on
            // values outside the Int32 range.
            _project.HeaderLicenseMode = Convert.ToInt32(xmlNode.Attributes["LicenseMode"].Value);

            // An optional attribute. When it is missing, the compatibility ID becomes the string
            // "0".
            if (xmlNode.Attributes["CompatibilityID"] != null)
            {
                _project.HeaderCompatibilityID = xmlNode.Attributes["CompatibilityID"].Value.ToString();
            }
            else
            {
                _project.HeaderCompatibilityID = "0";
            }


            // The running software version is read once and compared with the project's header
            // version.
            string version = QuameTix.JalvirixUtils.VersioningUtils.GetSWVersion();
            if (_project.HeaderVersion == new Version("0.0.0.0"))
            {
                err = Project_Error.OK;
            }
            else
            {
                Version v = new Version(version);
                // Version compares Major, Minor, Build and Revision in turn, and a missing part
                // counts as -1. Header 2.1.0 against software 2.0.5 gives greater, so the project
                // is rejected. Header 2.1.0 against software 2.1 is also greater, because Build 0
                // > -1.
                if (_project.HeaderVersion > v)
                {
                    // Logs the failed check with both version strings before returning VERSION.
                    JalvirixLog.WriteAction(ActionKind.Fail,
                    ActionType.Project, new string[] {
                        "Checking projectVersion",
                        $"Project version: {_project.HeaderVersion.ToString()}",
                        $"MAPS version: {version}"
                    }, Environment.NewLine);
                    err = Project_Error.VERSION;
                    // Fields assigned above keep their values even though the header is rejected.
                    return false;
                }
                else
                {
                    err = Project_Error.OK;
                }
            }

            return true;
        }

        /// <summary>
        /// Parse the connection values from XML
        /// </summary>
        /// <param name="xmlNode">XmlNode containing the data to parse</param>
        /// <param name="project">JalvirixProject to set the data. This project will be used by maps when serching for communication.</param>
        private void ParseConnectionValuesFromXML(XmlNode xmlNode, QuameTix.Projects.JalvirixProject project)
        {
            // Same attribute rules as the overload below, but writes into the given project
            // instead of _project. A missing attribute throws NullReferenceException, and a
            // non-boolean isUSB throws FormatException.
            project.ConnectionPort = xmlNode.Attributes["Port"].Value;
            project.ConnectionPwd = xmlNode.Attributes["Pwd"].Value;
            project.ConnectionDevice = xmlNode.Attributes["Device"].Value;
            project.ConnectionUSB = Convert.ToBoolean(xmlNode.Attributes["isUSB"].Value);
        }

        /// <summary>
        /// Parse the connection values from XML to the project.
        /// </summary>
        /// <param name="xmlNode">XmlNode containing the data to parse</param>
        private void ParseConnectionValuesFromXML(XmlNode xmlNode)
        {
            // Used by the Connection loader. Port, Pwd, Device and isUSB are all required, and an
            // exception here makes the loader return false.
            _project.ConnectionPort = xmlNode.Attributes["Port"].Value;
            _project.ConnectionPwd = xmlNode.Attributes["Pwd"].Value;
            _project.ConnectionDevice = xmlNode.Attributes["Device"].Value;
            // isUSB must read "True" or "False", ignoring case. Other text throws FormatException.
            _project.ConnectionUSB = Convert.ToBoolean(xmlNode.Attributes["isUSB"].Value);
        }



        #endregion

        #endregion
    }
}
