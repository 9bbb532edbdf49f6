namespace QuameTix
{
    using MetroFramework.Forms;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Xml;

    /// <summary>
    /// Class to handle OEM specific branding
    /// </summary>
    public sealed class JalvirixOEM
    {
        /// <summary>
        /// Gets the corporative color.
        /// </summary>
        /// <value>
        /// The corporative color.
        /// </value>
        public static Color CorporativeColor
        {
            get
            {
                // The three corporative colours differ only in green and blue, by steps of 20:
                // pressed (94,104), normal (114,124), dark (134,144). Keep that spacing when
                // rebranding so the button states stay visually related.
                return Color.FromArgb(0, 114, 124);
            }
        }

        /// <summary>
        /// Gets the corporative color.
        /// </summary>
        /// <value>
        /// The corporative color.
        /// </value>
        public static Color CorporativeColorDark
        {
            get
            {
                return Color.FromArgb(0, 134, 144);
            }
        }

        /// <summary>
        /// Gets the corporative color pressed.
        /// </summary>
        /// <value>
        /// The corporative color pressed.
        /// </value>
        public static Color CorporativeColorPressed
        {
            get
            {
                return Color.FromArgb(0, 94, 104);
            }
        }

        /// <summary>
        /// Color used for menu buttons when connected
        /// </summary>
        /// <value>
        /// JALVIRIX corporative color
        /// </value>
        public static Color CorporativeColorConnected
        {
            // This is an alias, so changing CorporativeColor also changes the colour of connected
            // menu buttons.
            get { return CorporativeColor; }
        }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        /// <value>
        /// The name of the application.
        /// </value>
        public static string ApplicationName
        {
            get
            {
                return "JalvirixBox MAPS";
            }
        }

        /// <summary>
        /// Gets the extension for the project files
        /// </summary>
        /// <value>
        /// The extension.
        /// </value>
        public static string ProjectExtension
        {
            get
            {
                return "ibmaps";
            }
        }

        /// <summary>
        /// Gets the languages supported
        /// </summary>
        /// <value>
        /// The languages supported.
        /// </value>
        public static string LanguagesSupported
        {
            get
            {
                // This is a semicolon-separated list of language indexes. The inline comment maps
                // 0 to EN and 1 to ES.
                return "0;1";//EN;ES
            }
        }

        /// <summary>
        /// Gets the recent files code.
        /// </summary>
        /// <value>
        /// The recent files code.
        /// </value>
        public static string RecentFilesCode
        {
            get
            {
                return "QuameTix";
            }
        }

        /// <summary>
        /// Gets the name of the manufacturer generic.
        /// </summary>
        /// <value>
        /// The name of the manufacturer generic.
        /// </value>
        public static string ManufacturerName
        {
            get
            {
                return "Jalvirix Software";
            }
        }

        /// <summary>
        /// Gets the name of the manufacturer.
        /// </summary>
        /// <param name="OEMCode">The OEM code.</param>
        /// <returns></returns>
        public static string GetManufacturerName(int OEMCode)
        {
            // Any code without a case here returns "-". The OEMCode enum and this switch must be
            // extended together, or the new OEM shows a dash as its manufacturer name.
            switch (OEMCode)
            {
                case (int)QuameTix.OEMCode.JALVIRIX:
                    return "Jalvirix Software SLU";

                case (int)QuameTix.OEMCode.PELVITIA:
                    return "Pelvitia General Limited";

                case (int)QuameTix.OEMCode.TORRELIO:
                    return "TORRELIO Industrial Networks";

                case (int)QuameTix.OEMCode.DALLETRO:
                    return "Dalletro";

                default:
                    return "-";
            }
        }

        /// <summary>
        /// Gets the logo image file.
        /// </summary>
        /// <value>
        /// The get logo.
        /// </value>
        public static Bitmap GetLogo
        {
            get
            {
                return Properties.Resources.Logo_JalvirixBox_MAPS_RGB;
            }
        }

        /// <summary>
        /// Gets the logo size.
        /// </summary>
        /// <value>
        /// The get logo size.
        /// </value>
        public static Size GetLogoSize
        {
            get
            {
                // The logo is shown at a fixed 175 x 50 size. A replacement logo image should keep
                // this aspect ratio or it will be distorted.
                return new Size(175,50);
            }
        }

        /// <summary>
        /// Used to indicate which OEM is this for translations specific to each OEM
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public static OEMCode Code
        {
            get
            {
                // The value is compared against the project file's OEM list in
                // CheckProjectCompatibilityOEM, so changing it changes which projects open.
                return OEMCode.JALVIRIX;
            }
        }

        /// <summary>
        /// Gets the connection status tick image.
        /// </summary>
        /// <value>
        /// The connection status tick image.
        /// </value>
        public static Bitmap ConnectedTick
        {
            get
            {
                return Properties.Resources.tick;
            }
        }

        /// <summary>
        /// Gets the icon image for the application
        /// </summary>
        public static Icon Icon
        {
            get
            {
                return Properties.Resources.JalvirixBox_MAPS;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [news available].
        /// </summary>
        /// <value>
        /// <c>true</c> if [news available]; otherwise, <c>false</c>.
        /// </value>
        public static bool NewsAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the RSS news feed URL.
        /// </summary>
        /// <value>
        /// The RSS news feed URL.
        /// </value>
        public static string RSSFeed
        {
            get
            {
                return "https://www.jalvirixbox.example/en/news.rss";
            }
        }

        /// <summary>
        /// Gets the news URL.
        /// </summary>
        /// <value>
        /// The news URL.
        /// </value>
        public static string NewsURL
        {
            get
            {
                return "http://www.jalvirixbox.example/";
            }
        }

        /// <summary>
        /// Gets whether the import is available.
        /// </summary>
        /// <value>
        /// <c>true</c> if [import available]; otherwise, <c>false</c>.
        /// </value>
        public static bool ImportAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the analytics are enabled
        /// </summary>
        /// <value>
        ///   <c>true</c> if [analytics enabled]; otherwise, <c>false</c>.
        /// </value>
        public static bool AnalyticsEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether the update is available.
        /// </summary>
        /// <value>
        /// <c>true</c> if [update available]; otherwise, <c>false</c>.
        /// </value>
        public static bool UpdateAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the URL to check available updates.
        /// </summary>
        /// <value>
        /// The URL update.
        /// </value>
        public static string UpdateURL
        {
            get
            {
                return "https://www.jalvirixbox.example/v1/ibmaps-software-last-version/";
            }
        }

        /// <summary>
        /// Gets the applications supported by this software
        /// </summary>
        /// <value>
        /// The list of supported applications
        /// </value>
        public static List<CompID> SupportedAppName
        {
            get
            {
                // A new list is built on every read, so callers may modify the result without
                // affecting later reads.
                return new List<CompID>() { CompID.IBOX_BAC_KNX,    // IBOX_BAC_KNX
                                            CompID.IBOX_BAC_MBM,    // IBOX_BAC_MBM
                                            CompID.IBOX_BAC_MBUS,   // IBOX_BAC_MBUS
                                            CompID.SM_ACN_BAC,      // SM_ACN_BAC
                                            CompID.IBOX_BAC_DALI,   // IBOX_BAC_DALI
                                            CompID.IBOX_KNX_MBM,    // IBOX_KNX_MBM
                                            CompID.SM_ACN_KNX,      // SM_ACN_KNX
                                            CompID.IBOX_KNX_MBUS,   // IBOX_KNX_MBUS
                                            CompID.ME_AC_KNX,       // ME_AC_KNX
                                            CompID.IBOX_MBS_KNX,    // IBOX_MBS_KNX
                                            CompID.ME_AC_MBS,       // ME_AC_MBS
                                            CompID.IBOX_MBS_MBUS,   // IBOX_MBS_MBUS
                                            CompID.IBOX_MBS_DALI,   // IBOX_MBS_DALI
                                            CompID.SM_ACN_MBS,      // SM_ACN_MBS
                                            CompID.IBOX_MBS_BAC,    // IBOX_MBS_BAC
                                            CompID.IBOX_KNX_BAC,    // IBOX_KNX_BAC
                                            CompID.IBOX_KNX_DALI,   // IBOX_KNX_DALI
                                            CompID.IBOX_MBTCP_MBUS, // IBOX_MBTCP_MBUS
                                            CompID.HS_AC_BAC,       // HS_AC_BAC
                                            CompID.HS_AC_KNX,       // HS_AC_KNX
                                            CompID.HS_AC_MBS,       // HS_AC_MBS
                                            CompID.HI_AC_BAC,       // HI_AC_BAC
                                            CompID.HI_AC_KNX,       // HI_AC_KNX
                                            CompID.HI_AC_MBS,       // HI_AC_MBS
                                            CompID.IBOX_ASCII_BAC,  // IBOX_ASCII_BAC
                                            CompID.IBOX_BAC_PRT
                                          };
            }
        }

        /// <summary>
        /// Gets the "about" form for the software
        /// </summary>
        public static MetroForm About
        {
            get
            {
                // Each read creates a new form instance. The caller owns it and must dispose it.
                return new frmAbout_IBOX();
            }
        }

        /// <summary>
        /// Gets the forced template or null if needed.
        /// </summary>
        /// <value>
        /// The forced template.
        /// </value>
        public static String ForcedTemplate
        {
            get
            {
                // Null means no template is forced.
                return null;
            }
        }


        /// <summary>
        /// Gets the diagnostic log image.
        /// </summary>
        /// <value>
        /// The diagnostic log image.
        /// </value>
        public static Bitmap DiagnosticLogImage
        {
            get
            {
                return Properties.Resources.diag_log;
            }
        }

        /// <summary>
        /// Gets the diagnostic signals refresh image.
        /// </summary>
        /// <value>
        /// The diagnostic signals refresh image.
        /// </value>
        public static Bitmap DiagnosticSignalsrefresh
        {
            get
            {
                return Properties.Resources.enabled_refresh_;
            }
        }

        /// <summary>
        /// Gets the diagnostic image admin image.
        /// </summary>
        /// <value>
        /// The diagnostic admin image.
        /// </value>
        public static Bitmap DiagnosticAdminImage
        {
            get
            {
                return Properties.Resources.diag_admin;
            }
        }

        /// <summary>
        /// Gets the diagnostic support image.
        /// </summary>
        /// <value>
        /// The diagnostic support image.
        /// </value>
        public static Bitmap DiagnosticSupportImage
        {
            get
            {
                return Properties.Resources.diag_support;
            }
        }

        /// <summary>
        /// Gets the diagnostic hardware image.
        /// </summary>
        /// <value>
        /// The diagnostic hardware image.
        /// </value>
        public static Bitmap DiagnosticHWImage
        {
            get
            {
                return Properties.Resources.diag_hardware;
            }
        }

        /// <summary>
        /// Gets the diagnostic CMD Image
        /// </summary>
        /// <value>
        /// The diagnostic CMD image.
        /// </value>
        public static Bitmap DiagnosticCMDImage
        {
            get
            {
                return Properties.Resources.diag_cmd;
            }
        }

        /// <summary>
        /// Gets the diagnostic panels image.
        /// </summary>
        /// <value>
        /// The diagnostic panels image.
        /// </value>
        public static Bitmap DiagnosticPanelsImage
        {
            get
            {
                return Properties.Resources.diag_preset;
            }
        }

        /// <summary>
        /// Gets the diagnostic panels image1.
        /// </summary>
        /// <value>
        /// The diagnostic panels image1.
        /// </value>
        public static Bitmap DiagnosticPanelsImage1
        {
            get
            {
                return Properties.Resources.diag_preset_p1;
            }
        }


        /// <summary>
        /// Gets the diagnostic panels image2.
        /// </summary>
        /// <value>
        /// The diagnostic panels image2.
        /// </value>
        public static Bitmap DiagnosticPanelsImage2
        {
            get
            {
                return Properties.Resources.diag_preset_p2;
            }
        }


        /// <summary>
        /// Gets the diagnostic panels image3.
        /// </summary>
        /// <value>
        /// The diagnostic panels image3.
        /// </value>
        public static Bitmap DiagnosticPanelsImage3
        {
            get
            {
                return Properties.Resources.diag_preset_p3;
            }
        }


        /// <summary>
        /// Gets the diagnostic panels image4.
        /// </summary>
        /// <value>
        /// The diagnostic panels image4.
        /// </value>
        public static Bitmap DiagnosticPanelsImage4
        {
            get
            {
                return Properties.Resources.diag_preset_p4;
            }
        }


        /// <summary>
        /// Gets the diagnostic panels image5.
        /// </summary>
        /// <value>
        /// The diagnostic panels image5.
        /// </value>
        public static Bitmap DiagnosticPanelsImage5
        {
            get
            {
                return Properties.Resources.diag_preset_p5;
            }
        }

        /// <summary>
        /// Gets the check language image.
        /// </summary>
        /// <value>
        /// The check language image.
        /// </value>
        public static Bitmap CheckLanguageImage
        {
            get
            {
                return Properties.Resources.check_JALVIRIX;
            }
        }

        /// <summary>
        /// Gets the select file caption.
        /// </summary>
        /// <value>
        /// The select file caption.
        /// </value>
        public static string SelectFileString
        {
            get
            {
                return Properties.Resources.caption_selectFile_IB;
            }
        }

        /// <summary>
        /// Checks the project compatibility oem.
        /// </summary>
        /// <param name="oemCode">The oem code.</param>
        /// <returns></returns>
        public static Boolean CheckProjectCompatibilityOEM(XmlAttribute oemCode)
        {
            // A project file that carries no OEM attribute is accepted by every OEM, so a missing
            // attribute returns true rather than false.
            if (oemCode == null)
                return true;
            try
            {
                // The attribute holds a comma-separated list of numeric OEM codes, for example
                // "0,2". The project is compatible if any entry equals this build's Code.
                String[] OEMs = oemCode.Value.Split(',');
                foreach (String s in OEMs)
                {
                    // Convert.ToInt32 throws on any entry that isn't an integer. The catch below
                    // then logs the error, and the method returns false even if a later entry
                    // would have matched.
                    if (Convert.ToInt32(s) == (int)Code)
                        return true;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CheckProjectCompatibilityOEM: " + ex.Message,0);
            }
            // Reached when no listed code matches or parsing failed. Both cases count as
            // incompatible.
            return false;
        }

        /// <summary>
        /// Checks if the DALI Binary inputs are enabled.
        /// </summary>
        public static Boolean DALIBinaryInputsEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether it's possible to connect to a box with USB
        /// </summary>
        public static Boolean USBAvailable
        {
            get
            {
                return true;
            }
        }
    }
}
