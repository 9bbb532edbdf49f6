/*
 * Builds a JalvirixProject from a V4Project by running a fixed chain of steps, and stops at the
 * first step that fails. InitializeProjectV4 first picks a concrete project subclass from the V4
 * internal and external protocol names. It then fills connection values, header fields, gateway
 * network settings, both protocols and the conversions on that same instance. The instance is held
 * in _mProject, which every later step reads through mProject, so the subclass must be chosen
 * before anything else runs. Each call replaces the previous project.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuameTix.Projects;

namespace QuameTix
{
    public class ProjectParserV4
    {
        private JalvirixProject _mProject;

        public ProjectParserV4()
        {

        }

        public JalvirixProject mProject
        {
            get { return _mProject; }
        }

        /// <summary>
        /// Runs the steps in order and maps the first failure to its Project_Error_V4 code. The
        /// external protocol parse returns V4 conversions, and these are applied only after
        /// CreateDefaultConversions has run. A failure in that last assignment reports the same
        /// PARSE_EXT_PROTOCOL code as the external parse does.
        /// </summary>
        public bool InitializeProjectV4(V4Project proj, out Project_Error_V4 error, bool initializeForm = true)
        {
            try
            {
                List<ConversionV4> conversions = null;

                if (!InitializeDefaultV4Project(proj.intV4Protocol, proj.extV4Protocol, initializeForm))
                {
                    error = Project_Error_V4.INI_DEFAULT_PROJECT;
                    return false;
                }
                if (!ParseConnectionValuesFromV4(proj.externalINIFile))
                {
                    error = Project_Error_V4.PARSE_CONN_VALUES;
                    return false;
                }
                if (!ParseHeaderValuesFromV4(proj.projINIFile, proj.externalINIFile))
                {
                    error = Project_Error_V4.PARSE_HEADER_VALUES;
                    return false;
                }
                if (!ParseIBOXValuesFromV4(proj))
                {
                    error = Project_Error_V4.PARSE_IBOX_VALUES;
                    return false;
                }
                if (!_mProject.ParseInternalProtocolFromV4(proj.externalINIFile, proj.signalsFile, proj.extV4Protocol))
                {
                    error = Project_Error_V4.PARSE_INT_PROTOCOL;
                    return false;
                }
                if (!_mProject.ParseExternalProtocolFromV4(proj.externalINIFile, proj.signalsFile, proj.extV4Protocol, out conversions))
                {
                    error = Project_Error_V4.PARSE_EXT_PROTOCOL;
                    return false;
                }
                if (!mProject.CreateDefaultConversions())
                {
                    error = Project_Error_V4.CREATE_CONVERSIONS;
                    return false;
                }
                if (!_mProject.CreateAndAssignV4Conversions(conversions))
                {
                    error = Project_Error_V4.PARSE_EXT_PROTOCOL;
                    return false;
                }

                error = Project_Error_V4.OK;
                return true;
            }
            catch
            {
                // Any exception from any step, including one caused by a null proj, is turned into
                // the generic ERROR code, so error is set on every path.
                error = Project_Error_V4.ERROR;
                return false;
            }
        }

        /// <summary>
        /// Maps the exact, case-sensitive protocol names to a project subclass. For example, "EIB"
        /// with "Modbus_TCP" builds the same JalvirixProjectKnxMbm with KNX and MBM as "EIB" with
        /// "Modbus". "BACNET" with "ASCI-INT" builds an ASCII-internal, BACNET-external project.
        /// "MODBUS" pairs only with "KNX". Any other pair returns false.
        /// </summary>
        public bool InitializeDefaultV4Project(string _internalName, string _externalName, bool initializeForm = true)
        {
            // The old project is cleared before the lookup, so a name pair that is not recognised
            // leaves _mProject null rather than keeping the previous project.
            if (_mProject != null)
            {
                _mProject = null;
            }

            switch (_internalName)
            {
                case "BACNET":
                    switch (_externalName)
                    {
                        case "KNX":
                            _mProject = new JalvirixProjectBacNetKnx(Internal_Protocol.BACNET, External_Protocol.KNX, initializeForm);
                            break;
                        case "Modbus":
                            _mProject = new JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, initializeForm);
                            break;
                        case "Modbus_TCP":
                            _mProject = new JalvirixProjectBacnetMbm(Internal_Protocol.BACNET, External_Protocol.MBM, initializeForm);
                            break;
                        case "MBus":
                            _mProject = new JalvirixProjectBacnetMbus(Internal_Protocol.BACNET, External_Protocol.MBUS, initializeForm);
                            break;
                        case "ASCI-INT":
                            _mProject = new JalvirixProjectAsciiBacnet(Internal_Protocol.ASCII, External_Protocol.BACNET, initializeForm);
                            break;
                        default:
                            return false;
                    }
                    break;
                case "EIB":
                    switch (_externalName)
                    {
                        case "Modbus":
                            _mProject = new JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, initializeForm);
                            break;
                        case "Modbus_TCP":
                            _mProject = new JalvirixProjectKnxMbm(Internal_Protocol.KNX, External_Protocol.MBM, initializeForm);
                            break;
                        case "ASCII":
                            _mProject = new JalvirixProjectAsciiKnx(initializeForm);
                            break;
                        default:
                            return false;
                    }
                    break;
                case "MODBUS":
                    if (_externalName != "KNX")
                    {
                        return false;
                    }
                    _mProject = new JalvirixProjectMBSKNX(Internal_Protocol.MBS, External_Protocol.KNX, initializeForm);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads nothing from externalFile. It writes a fixed port and fixed password values and
        /// always succeeds.
        /// </summary>
        private bool ParseConnectionValuesFromV4(JalvirixIni externalFile)
        {
            mProject.ConnectionPort = "23";
            mProject.ConnectionPwd = "admin";
            mProject.ConfigPwd = "admin";
            return true;
        }

        private bool ParseHeaderValuesFromV4(JalvirixIni projectFile, JalvirixIni externalFile)
        {
            mProject.HeaderVersion = new Version("0.0.0.0");
            mProject.HeaderCompVersion = new Version("0.0.0.0");
            mProject.CreationVersion = new Version("0.0.0.0");

            string modified = null;
            try
            {
                mProject.HeaderDescription = projectFile.IniReadValue("Project", "Desc", "New project") + " - Imported from LinkBox v4";
                modified = projectFile.IniReadValue("Project", "Modified", "");
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }

            // Replace would throw on null, so normalising happens only when a value was read.
            // Dashes, dots and colons all become '/', so a value written as yyyy-MM-dd HH:mm:ss or
            // yyyy.MM.dd HH.mm.ss fits the single format below.
            if (!string.IsNullOrEmpty(modified))
            {
                // Normalize all separators to '/'
                modified = modified.Replace('-', '/').Replace('.', '/').Replace(':', '/');
            }

            // The current time is kept when Modified is missing or does not match the normalised
            // format exactly.
            DateTime timestamp = DateTime.Now;
            DateTime parsed;
            if (!string.IsNullOrEmpty(modified) &&
                DateTime.TryParseExact(modified, "yyyy/MM/dd HH/mm/ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            {
                timestamp = parsed;
            }

            // ToString with no format uses the current culture, so the stored text depends on the
            // machine's locale settings.
            mProject.HeaderTimestamp = timestamp.ToString();
            mProject.HeaderEndianess = false;
            return true;
        }

        /// <summary>
        /// Copies the gateway name, IP, net mask and default gateway through the JalvirixV4
        /// helpers. DHCP is always turned off, and the method always returns true.
        /// </summary>
        private bool ParseIBOXValuesFromV4(V4Project v4Proj)
        {
            mProject.ConfigName = JalvirixV4.GetGWName(v4Proj);
            mProject.ConfigIP = JalvirixV4.GetConfigIP(v4Proj);
            mProject.ConfigNetMask = JalvirixV4.GetConfigNetMask(v4Proj);
            mProject.ConfigGateway = JalvirixV4.GetConfigGateway(v4Proj);
            mProject.ConfigDHCP = false;
            return true;
        }
    }
}
