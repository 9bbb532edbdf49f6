using ClosedXML.Excel;
using QuameTix.Projects;
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// All OEMs will have this static methods and properties. This stores all the characteristics and methods needed to implement
    /// Jalvirix software to specific OEM.
    /// </summary>
    public static class JalvirixOem
    {
        /// <summary>
        /// Color of the line of interface that links product and software
        /// </summary>
        public static Color CorporativeColor
        {
            // Base colour (0, 114, 124). Dark adds 20 to green and blue, giving (0, 134, 144).
            // Pressed subtracts 20, giving (0, 94, 104).
            get { return Color.FromArgb(0, 114, 124); }
        }

        /// <summary>
        /// Color of the background of the configuration panel
        /// </summary>
        public static Color CorporativeColorDark
        {
            get { return Color.FromArgb(0, 134, 144); }
        }

        public static Color CorporativeColorPressed
        {
            get { return Color.FromArgb(0, 94, 104); }
        }

        public static Color CorporativeColorConnected
        {
            // Reuses the base colour, so changing CorporativeColor also changes the
            // connected-state colour.
            get { return CorporativeColor; }
        }

        /// <summary>
        /// Name of the application
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                return "JalvirixBox MAPS";
            }
        }

        /// <summary>
        /// Project extension name
        /// </summary>
        public static string ProjectExtension
        {
            get { return "ibmaps"; }
        }

        /// <summary>
        /// Languages supported with a ';' separator
        /// </summary>
        public static string LanguagesSupported
        {
            get
            { 

                // Read as a ';'-separated list, here the codes 0 and 1, so a code must never
                // contain ';'.
                return "0;1";
            }
        }

        /// <summary>
        /// Section and key that we use to write in the config file
        /// the most recent files that has been opened
        /// </summary>
        public static string RecentFilesCode
        {
            // Spaces are removed, so "JalvirixBox MAPS" gives "QuameTix". Renaming the
            // application changes this key, and recent files stored under the old key are no
            // longer found.
            get { return ApplicationName.Replace(" ", ""); }
        }

        /// <summary>
        /// Manufacturer Name
        /// </summary>
        public static string ManufacturerName
        {
            get { return "Jalvirix Software"; }
        }

        /// <summary>
        /// Only codes 0 to 4 have a name. Any other value, negative ones included, returns "-".
        /// </summary>
        public static string GetManufacturerName(int OemCode)
        {
            switch (OemCode)
            {
                default:
                    return "-";
                case 0:
                    return "Jalvirix Software SLU";
                case 1:
                    return "Pelvitia General Limited";
                case 2:
                    return "TORRELIO Industrial Networks";
                case 3:
                    return "Dalletro";
                case 4:
                    return "Braretix Controls Inc.";
            }
        }

        public static Bitmap GetLogo
        {
            get { return Resources.Logo_JalvirixBox_MAPS_RGB; }
        }

        public static Size GetLogoSize
        {
            get { return new Size(175, 50); }
        }

        /// <summary>
        /// CheckProjectCompatibilityOEM compares project files against this code.
        /// </summary>
        public static OemCode Code
        {
            get { return OemCode.JALVIRIX; }
        }

        public static Bitmap ConnectedTick
        {
            get { return Resources.tick; }
        }

        /// <summary>
        /// Icon of the tool
        /// </summary>
        public static Icon Icon
        {
            get { return Resources.JalvirixBox_MAPS; }
        }

        public static bool NewsAvailable
        {
            get { return true; }
        }

        public static bool ExtraProtocoAvailable
        {
            get
            {
                return true;
            }
        }

        public static bool CheckUpdatesAvailable
        {
            get { return true; }
        }

        public static string RSSFeed
        {
            get { return JalvirixServer.ServiceAddress + "en/news.rss"; }
        }

        public static string NewsURL
        {
            get { return JalvirixServer.ServiceAddress; }
        }

        public static bool ImportAvailable
        {
            get { return true; }
        }

        public static bool AnalyticsEnabled
        {
            get { return true; }
        }

        #region Update and Web Version

        public static bool UpdateAvailable
        {
            get { return true; }
        }

        public static bool CheckForUpdateAvailable
        {
            // Both update switches follow UpdateAvailable, so turning that one off disables both.
            get { return UpdateAvailable; }
        }

        public static bool AutoUpdateFirmwareAvailable
        {
            get { return UpdateAvailable; }
        }

        public static string UpdateURL
        {
            get { return JalvirixServer.ServiceAddress + "v1/ibmaps-software-last-version/"; }
        }
        #endregion

        #region DEMO VERSIONS

        /// <summary>
        /// Function that returns if the application depending in the compID is compatible or not
        /// </summary>
        /// <param name="compID">Component id of the device</param>
        /// <returns>True if it is compatible</returns>
        public static bool SupportedAppName(CompId compID)
        {
            // These two ids are rejected before the licence check. They stay unsupported whatever
            // ProjectInRelease returns.
            List<CompId> notSupported = new List<CompId>();
            notSupported.Add(CompId.UTY_VBGX);
            notSupported.Add(CompId.IBOX_MBTCP_DALI_i);

            if (notSupported.Contains(compID))
            {
                return false;
            }

            #region Check Code License
            bool isSupported = JalvirixLicense.ProjectInRelease(compID);
            #endregion

            return isSupported;
        }
        #endregion
        /// <summary>
        /// Get the about form
        /// </summary>
        public static MetroFramework.Forms.MetroForm About
        {
            // Every read creates a new form, so the caller owns it and must dispose it.
            get { return new frmAbout_IBOX(); }
        }

        public static string ForcedTemplate
        {
            // null means no template is forced.
            get { return null; }
        }

        public static Bitmap DiagnosticLogImage
        {
            get { return Resources.diag_log; }
        }

        public static Bitmap DiagnosticSignalsrefresh
        {
            get { return Resources.enabled_refresh_; }
        }

        public static Bitmap DiagnosticAdminImage
        {
            get { return Resources.diag_admin; }
        }

        public static Bitmap DiagnosticSupportImage
        {
            get { return Resources.diag_support; }
        }

        public static Bitmap DiagnosticHWImage
        {
            get { return Resources.diag_hardware; }
        }

        public static Bitmap DiagnosticCMDImage
        {
            get { return Resources.diag_cmd; }
        }

        public static Bitmap DiagnosticPanelsImage
        {
            get { return Resources.diag_preset; }
        }

        internal static bool CheckOrderCode(string orderCode)
        {
            // Accepts an ending of two letters "OO" or two zeros "00". orderCode must not be null.
            return orderCode.EndsWith("OO") || orderCode.EndsWith("00");
        }

        public static Bitmap DiagnosticPanelsImage1
        {
            get { return Resources.diag_preset_p1; }
        }

        public static Bitmap DiagnosticPanelsImage2
        {
            get { return Resources.diag_preset_p2; }
        }

        public static Bitmap DiagnosticPanelsImage3
        {
            get { return Resources.diag_preset_p3; }
        }

        public static Bitmap DiagnosticPanelsImage4
        {
            get { return Resources.diag_preset_p4; }
        }

        public static Bitmap DiagnosticPanelsImage5
        {
            get { return Resources.diag_preset_p5; }
        }
        
        public static Bitmap CheckLanguageImage
        {
            get { return Resources.check_JALVIRIX; }
        }

        public static string SelectFileString
        {
            get { return Resources.caption_selectFile_IB; }
        }

        /// <summary>
        /// A missing attribute means the project fits every OEM.
        /// </summary>
        public static bool CheckProjectCompatibilityOEM(XmlAttribute OemCode)
        {
            if (OemCode == null)
            {
                return true;
            }
            // The value is a comma-separated list of OEM codes. For example, "0,4" matches when
            // Code is 0 or 4. Convert.ToInt32 tolerates spaces around a number.
            string[] oemCodeList = OemCode.Value.Split(',');
            try
            {
                foreach (string strCode in oemCodeList)
                {
                    if (Convert.ToInt32(strCode) == (int)Code)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CheckProjectCompatibilityOEM: " + e.Message);
                return false;
            }
        }

        public static string CheckMessageException
        {
            get
            {
                return Resources.message_UnhandledException;
            }
        }

        public static bool DALIBinaryInputsEnabled
        {
            get
            {
                // To enable binary inputs in the DALI module, set this function to true
                return false;
            }
        }

        public static bool USBAvailable
        {
            get
            {
                return true;
            }
        }
    }
}
