/*
 * Every public entry point turns an application name string into a CompId with
 * GetCompIdFromAppName, except USBHostAvailable and HideConnectionUSB, which take a CompId
 * directly. Each question is then answered by a switch on that id: device compatibility with an
 * optional licence match, which project class supplies the licence comment, the template name, and
 * USB host availability. All members are static and share no state, so calls can happen in any
 * order. Supporting a new application name means a constant, a case in GetCompIdFromAppName, and a
 * case in each other switch that should treat it differently from the defaults.
 */
using QuameTix.Projects;
using QuameTix.Properties;

namespace QuameTix
{
    /// <summary>
    /// Turns device application names into CompId values and decides, per id, compatibility,
    /// licence comment, template name and USB host support.
    /// </summary>
    public class JalvirixLicense
    {
        #region Strings AppName

        /// <summary>
        /// A name must match exactly the application name it is compared with. The switch in
        /// GetCompIdFromAppName is ordinal and case-sensitive.
        /// </summary>
        public const string S_IBOX_BAC_KNX = "IBOX-BAC-KNX";
        public const string S_IBOX_BAC_MBM = "IBOX-BAC-MBM";
        public const string S_UTY_VBGX = "UTY-VBGX";
        public const string S_IBOX_KNX_MBM = "IBOX-KNX-MBM";
        public const string S_IBOX_BAC_MBUS = "IBOX-BAC-MBUS";
        public const string S_ME_AC_KNX = "ME-AC-KNX";
        public const string S_IBOX_MBS_KNX = "IBOX-MBS-KNX";
        public const string S_ME_AC_MBS = "ME-AC-MBS";
        public const string S_IBOX_MBS_MBUS = "IBOX-MBS-MBUS";
        public const string S_IBOX_MQTT_MBM = "IBOX-MQTT-MBM";
        public const string S_IBOX_MBS_DALI = "IBOX-MBS-DALI";
        public const string S_SM_ACN_BAC = "SM-ACN-BAC";
        public const string S_SM_ACN_MBS = "SM-ACN-MBS";
        public const string S_SM_ACN_KNX = "SM-ACN-KNX";
        public const string S_HS_AC_BAC = "HS-AC-BAC";
        public const string S_IBOX_KNX_BAC = "IBOX-KNX-BAC";
        public const string S_HS_AC_KNX = "HS-AC-KNX";
        public const string S_IBOX_KNX_MBUS = "IBOX-KNX-MBUS";
        public const string S_IBOX_MBS_BAC = "IBOX-MBS-BAC";
        public const string S_IBOX_BAC_DALI = "IBOX-BAC-DALI";
        /// <summary>
        /// The lowercase "i" in the suffix is part of the key. For example, "IBOX-MBTCP-DALI-I"
        /// resolves to NOT_DEF rather than IBOX_MBTCP_DALI_i.
        /// </summary>
        public const string S_IBOX_MBTCP_DALI_i = "IBOX-MBTCP-DALI-i";
        public const string S_IBOX_ASCII_BAC = "IBOX-ASCII-BAC";
        public const string S_IBOX_BAC_PRT = "IBOX-BAC-PRT";
        public const string S_IBOX_KNX_DALI = "IBOX-KNX-DALI";
        public const string S_IBOX_MBTCP_MBUS = "IBOX-MBTCP-MBUS";
        public const string S_IBOX_BAC_RTR = "IBOX-BAC-RTR";
        public const string S_HS_AC_MBS = "HS-AC-MBS";
        public const string S_FJ_AC_KNX = "FJ-AC-KNX";
        public const string S_FJ_AC_MBS = "FJ-AC-MBS";
        public const string S_IBOX_BAC_LON = "IBOX-BAC-LON";
        public const string S_HI_AC_BAC = "HI-AC-BAC";
        public const string S_HI_AC_KNX = "HI-AC-KNX";
        public const string S_HI_AC_MBS = "HI-AC-MBS";
        public const string S_IBOX_BACIP_MBM = "IBOX-BACIP-MBM";
        public const string S_PA_AC_BAC = "PA-AC-BAC";
        public const string S_IBOX_ASCII_KNX = "IBOX-ASCII-KNX";
        /// <summary>
        /// The constant name differs from its text. It maps to IBOX_BACIP_DALI.
        /// </summary>
        public const string S_BACNETIP_DALI = "IBOX-BACIP-DALI";
        /// <summary>
        /// This differs from S_IBOX_MBTCP_DALI_i only by the missing "-i" suffix, and the two names
        /// resolve to different ids.
        /// </summary>
        public const string S_IBOX_MBTCP_DALI = "IBOX-MBTCP-DALI";
        public const string S_IBOX_BACIP_MBUS = "IBOX-BACIP-MBUS";
        public const string S_IBOX_MBS_ROUTER = "IBOX-MBS-ROUTER";
        public const string S_PA_AC_MBS = "PA-AC-MBS";
        public const string S_PA_AC_KNX = "PA-AC-KNX";
        /// <summary>
        /// The "-d" suffix maps to IBOX_BAC_KNX_D.
        /// </summary>
        public const string S_IBOX_BAC_KNX_DELTA = "IBOX-BAC-KNX-d";
        public const string S_SCY_1DALI = "SCY-1DALI";
        public const string S_SCY_2DALI = "SCY-2DALI";

        #endregion

        /// <summary>
        /// Compatible when both sides give the same CompId. Otherwise only the listed device ids
        /// accept one other application. For example, an IBOX_BAC_MBM device accepts
        /// "IBOX-BACIP-MBM".
        /// </summary>
        internal static bool CheckDeviceAppname(CompId id, string appName, int devLicense = -1, int projLicense = -1)
        {
            bool isCompatible = false;
            // The name is resolved once and reused by both the equality test and the one-way
            // pairing switch below.
            CompId codeFromApp = GetCompIdFromAppName(appName);
            // An unknown application name gives NOT_DEF, which equals only an id of NOT_DEF.
            if (id == codeFromApp)
            {
                isCompatible = true;
            }
            else
            {
                // The pairing is one-way. An IBOX_BACIP_MBM id with "IBOX-BAC-MBM" reaches default
                // and returns false.
                switch(id)
                {
                    case CompId.IBOX_BAC_MBM:
                        // For example, id IBOX_BAC_MBM with appName "IBOX-BACIP-MBM" resolves
                        // codeFromApp to IBOX_BACIP_MBM, so isCompatible becomes true.
                        isCompatible = codeFromApp == CompId.IBOX_BACIP_MBM;
                        break;
                    case CompId.IBOX_MBS_MBUS:
                        isCompatible = codeFromApp == CompId.IBOX_MBTCP_MBUS;
                        break;
                    case CompId.IBOX_MBS_DALI:
                        isCompatible = codeFromApp == CompId.IBOX_MBTCP_DALI;
                        break;
                    case CompId.IBOX_BAC_DALI:
                        isCompatible = codeFromApp == CompId.IBOX_BACIP_DALI;
                        break;
                    case CompId.IBOX_BAC_MBUS:
                        isCompatible = codeFromApp == CompId.IBOX_BACIP_MBUS;
                        break;
                    case CompId.IBOX_BAC_KNX:
                        isCompatible = codeFromApp == CompId.IBOX_BAC_KNX_D;
                        break;
                    default:
                        // This returns at once, so an id with no pairing skips the licence
                        // comparison. The result would be false either way.
                        return false;
                }
            }
            // Licences are compared only when projLicense is given, and -1 means no check. A
            // licence mismatch fails even when the CompIds are equal.
            if(projLicense != -1)
            {
                // devLicense is not checked for -1. Leaving devLicense at its default while
                // passing projLicense 16 compares -1 with 16 and fails. Equal CompIds with
                // devLicense 8 and projLicense 16 also fail.
                if (devLicense != projLicense)
                {
                    return false;
                }
            }
            // This point is reached only when projLicense is -1 or both licences match, so the
            // CompId result decides.
            return isCompatible;
        }
        
        /// <summary>
        /// Every id counts as released, so only the exclusion list in JalvirixOem.SupportedAppName
        /// narrows support.
        /// </summary>
        public static bool ProjectInRelease(CompId id)
        {
            return true;
        }

        public static bool ProjectInRelease(string appName)
        {
            // Because the CompId overload ignores its argument, an unknown name that resolves to
            // NOT_DEF still counts as released here.
            return ProjectInRelease(GetCompIdFromAppName(appName));
        }

        /// <summary>
        /// Names not listed, and null, reach default and give NOT_DEF.
        /// </summary>
        public static CompId GetCompIdFromAppName(string appName)
        {
            // The language rejects two case labels with the same constant text, so each
            // application name resolves to exactly one id.
            switch (appName)
            {
                case S_IBOX_BAC_KNX:
                    return CompId.IBOX_BAC_KNX;
                case S_IBOX_BAC_MBM:
                    return CompId.IBOX_BAC_MBM;
                case S_UTY_VBGX:
                    return CompId.UTY_VBGX;
                case S_IBOX_KNX_MBM:
                    return CompId.IBOX_KNX_MBM;
                case S_IBOX_BAC_MBUS:
                    return CompId.IBOX_BAC_MBUS;
                case S_ME_AC_KNX:
                    return CompId.ME_AC_KNX;
                case S_IBOX_MBS_KNX:
                    return CompId.IBOX_MBS_KNX;
                case S_ME_AC_MBS:
                    return CompId.ME_AC_MBS;
                case S_IBOX_MBS_MBUS:
                    return CompId.IBOX_MBS_MBUS;
                case S_IBOX_MQTT_MBM:
                    return CompId.IBOX_MQTT_MBM;
                case S_IBOX_MBS_DALI:
                    return CompId.IBOX_MBS_DALI;
                case S_SM_ACN_BAC:
                    return CompId.SM_ACN_BAC;
                case S_SM_ACN_MBS:
                    return CompId.SM_ACN_MBS;
                case S_SM_ACN_KNX:
                    return CompId.SM_ACN_KNX;
                case S_HS_AC_BAC:
                    return CompId.HS_AC_BAC;
                case S_IBOX_KNX_BAC:
                    return CompId.IBOX_KNX_BAC;
                case S_HS_AC_KNX:
                    return CompId.HS_AC_KNX;
                case S_IBOX_KNX_MBUS:
                    return CompId.IBOX_KNX_MBUS;
                case S_IBOX_MBS_BAC:
                    return CompId.IBOX_MBS_BAC;
                case S_IBOX_BAC_DALI:
                    return CompId.IBOX_BAC_DALI;
                case S_IBOX_MBTCP_DALI_i:
                    return CompId.IBOX_MBTCP_DALI_i;
                case S_IBOX_ASCII_BAC:
                    return CompId.IBOX_ASCII_BAC;
                case S_IBOX_BAC_PRT:
                    return CompId.IBOX_BAC_PRT;
                case S_IBOX_KNX_DALI:
                    return CompId.IBOX_KNX_DALI;
                case S_IBOX_MBTCP_MBUS:
                    return CompId.IBOX_MBTCP_MBUS;
                case S_IBOX_BAC_RTR:
                    return CompId.IBOX_BAC_RTR;
                case S_HS_AC_MBS:
                    return CompId.HS_AC_MBS;
                case S_FJ_AC_KNX:
                    return CompId.FJ_AC_KNX;
                case S_FJ_AC_MBS:
                    return CompId.FJ_AC_MBS;
                case S_IBOX_BAC_LON:
                    return CompId.IBOX_BAC_LON;
                case S_HI_AC_BAC:
                    return CompId.HI_AC_BAC;
                case S_HI_AC_KNX:
                    return CompId.HI_AC_KNX;
                case S_HI_AC_MBS:
                    return CompId.HI_AC_MBS;
                case S_IBOX_BACIP_MBM:
                    return CompId.IBOX_BACIP_MBM;
                case S_IBOX_BACIP_MBUS:
                    return CompId.IBOX_BACIP_MBUS;
                case S_PA_AC_BAC:
                    return CompId.PA_AC_BAC;
                case S_IBOX_ASCII_KNX:
                    return CompId.IBOX_ASCII_KNX;
                case S_BACNETIP_DALI:
                    return CompId.IBOX_BACIP_DALI;
                case S_IBOX_MBTCP_DALI:
                    return CompId.IBOX_MBTCP_DALI;
                case S_IBOX_MBS_ROUTER:
                    return CompId.IBOX_MBS_ROUTER;
                case S_PA_AC_MBS:
                    return CompId.PA_AC_MBS;
                case S_PA_AC_KNX:
                    return CompId.PA_AC_KNX;
                case S_IBOX_BAC_KNX_DELTA:
                    return CompId.IBOX_BAC_KNX_D;
                case S_SCY_1DALI:
                    return CompId.SCY_1DALI;
                case S_SCY_2DALI:
                    return CompId.SCY_2DALI;
                // Default also catches the empty string and any name with extra spaces or other
                // letter case, so " IBOX-BAC-KNX" gives NOT_DEF.
                default:
                    return CompId.NOT_DEF;
            }
        }


        #region GetLicenseComment
        /// <summary>
        /// Some ids share another project type's comment. IBOX_MBTCP_DALI_i uses the MBS-DALI one,
        /// IBOX_MBTCP_MBUS the MBS-MBUS one, and both SCY ids the BACnet-DALI one. Ids without a
        /// case, such as UTY_VBGX or IBOX_BACIP_MBM, return "-".
        /// </summary>
        public static string GetLicenseComment(string appLicense, string appName)
        {
            // The name is resolved first, and appLicense is handed on unchanged to the project
            // class chosen for that id.
            switch (GetCompIdFromAppName(appName))
            {
                case CompId.IBOX_BAC_KNX:
                    return JalvirixProjectBacNetKnx.GetLicenseComment(appLicense);
                case CompId.IBOX_BAC_MBM:
                    return JalvirixProjectBacnetMbm.GetLicenseComment(appLicense);
                case CompId.IBOX_KNX_MBM:
                    return JalvirixProjectKnxMbm.GetLicenseComment(appLicense);
                case CompId.IBOX_BAC_MBUS:
                    return JalvirixProjectBacnetMbus.GetLicenseComment(appLicense);
                case CompId.ME_AC_KNX:
                    return JalvirixProjectKnxMe.GetLicenseComment(appLicense);
                case CompId.IBOX_MBS_KNX:
                    return JalvirixProjectMBSKNX.GetLicenseComment(appLicense);
                case CompId.ME_AC_MBS:
                    return JalvirixProjectMbsMe.GetLicenseComment(appLicense);
                case CompId.IBOX_MBS_MBUS:
                    return JalvirixProjectMbsMbus.GetLicenseComment(appLicense);
                case CompId.IBOX_MBS_DALI:
                    return JalvirixProjectMbsDali.GetLicenseComment(appLicense);
                case CompId.SM_ACN_BAC:
                    return JalvirixProjectBacnetSm.GetLicenseComment(appLicense);
                case CompId.SM_ACN_MBS:
                    return JalvirixProjectMbsSm.GetLicenseComment(appLicense);
                case CompId.SM_ACN_KNX:
                    return JalvirixProjectKnxSm.GetLicenseComment(appLicense);
                case CompId.HS_AC_BAC:
                    return JalvirixProjectBacnetHs.GetLicenseComment(appLicense);
                case CompId.IBOX_KNX_BAC:
                    return JalvirixProjectKnxBacnet.GetLicenseComment(appLicense);
                case CompId.HS_AC_KNX:
                    return JalvirixProjectKnxHs.GetLicenseComment(appLicense);
                case CompId.IBOX_KNX_MBUS:
                    return JalvirixProjectKnxMbus.GetLicenseComment(appLicense);
                case CompId.IBOX_MBS_BAC:
                    return JalvirixProjectMbsBacnet.GetLicenseComment(appLicense);
                case CompId.IBOX_BAC_DALI:
                    return JalvirixProjectBacnetDali.GetLicenseComment(appLicense);
                case CompId.IBOX_MBTCP_DALI_i:
                    return JalvirixProjectMbsDali.GetLicenseComment(appLicense);
                case CompId.IBOX_ASCII_BAC:
                    return JalvirixProjectAsciiBacnet.GetLicenseComment(appLicense);
                case CompId.IBOX_BAC_PRT:
                    return JalvirixProjectBacnetPrt.GetLicenseComment(appLicense);
                case CompId.IBOX_KNX_DALI:
                    return JalvirixProjectKnxDali.GetLicenseComment(appLicense);
                case CompId.IBOX_MBTCP_MBUS:
                    return JalvirixProjectMbsMbus.GetLicenseComment(appLicense);
                case CompId.HS_AC_MBS:
                    return JalvirixProjectMbsHs.GetLicenseComment(appLicense);
                case CompId.PA_AC_BAC:
                    return JalvirixProjectBACnetPA.GetLicenseComment(appLicense);
                case CompId.PA_AC_MBS:
                    return JalvirixProjectMBSPA.GetLicenseComment(appLicense);
                case CompId.PA_AC_KNX:
                    return JalvirixProjectKnxPA.GetLicenseComment(appLicense);
                case CompId.FJ_AC_MBS:
                    return JalvirixProjectMbsFj.GetLicenseComment(appLicense);
                case CompId.SCY_1DALI:
                    return JalvirixProjectBacnetDali.GetLicenseComment(appLicense);
                case CompId.SCY_2DALI:
                    return JalvirixProjectBacnetDali.GetLicenseComment(appLicense);
                // Default also covers NOT_DEF, so an unknown or null appName gives "-" whatever
                // the licence. IBOX_BAC_KNX_D, the IBOX_BACIP ids and IBOX_MBTCP_DALI land here
                // too, unlike the serial ids they pair with in CheckDeviceAppname.
                default:
                    return "-";
            }
        }
        #endregion

        /// <summary>
        /// USB host support is on by default, and only the listed ids turn it off. SCY_2DALI is not
        /// listed, so it keeps USB while SCY_1DALI does not.
        /// </summary>
        internal static bool USBHostAvailable(CompId compatibilityID)
        {
            // Starting at true means any id without a case, NOT_DEF included, reports USB host
            // support.
            bool isUSBAvailable = true;

            switch(compatibilityID)
            {
                // The cases only clear the flag, so their order does not matter. IBOX_BACIP_MBM
                // gives false while its paired IBOX_BAC_MBM gives true, so a pair that
                // CheckDeviceAppname accepts can differ here.
                case CompId.UTY_VBGX:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_MBTCP_DALI_i:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_MBTCP_MBUS:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_BAC_RTR:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_BACIP_DALI:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_BACIP_MBM:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_BACIP_MBUS:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_MBTCP_DALI:
                    isUSBAvailable = false;
                    break;
                case CompId.IBOX_MBS_ROUTER:
                    isUSBAvailable = false;
                    break;
                case CompId.SCY_1DALI:
                    isUSBAvailable = false;
                    break;
            }

            return isUSBAvailable;
        }

        /// <summary>
        /// Narrower than USBHostAvailable. Only these two ids return true here, and the other ids
        /// without USB host return false.
        /// </summary>
        public static bool HideConnectionUSB(CompId compatibilityID)
        {
            // Both ids below also return false from USBHostAvailable, so a hidden USB connection
            // always goes with no USB host. The reverse does not hold.
            bool isHidden = false;
            switch(compatibilityID)
            {
                case CompId.IBOX_MBTCP_DALI_i:
                    isHidden = true;
                    break;
                case CompId.SCY_1DALI:
                    isHidden = true;
                    break;
            }
            return isHidden;
        }

        internal static string GetTemplateAppname(string appName, string appLicense)
        {
            CompId appNameId = GetCompIdFromAppName(appName);
            // Both branches of the test below assign text, so this starting value is never
            // returned.
            string text = "";
            // IP variants are folded onto their serial counterpart so both share one template
            // name. For example, "IBOX-BACIP-DALI" becomes IBOX_BAC_DALI.
            switch(appNameId)
            {
                // Only the id is changed. appLicense stays as given and is reattached below for
                // the DALI ids. For example, "IBOX-MBTCP-DALI" with licence "64" becomes
                // IBOX_MBS_DALI and gives "IBOX_MBS_DALI (64)".
                case CompId.IBOX_BACIP_MBM:
                    appNameId = CompId.IBOX_BAC_MBM;
                    break;
                case CompId.IBOX_BACIP_DALI:
                    appNameId = CompId.IBOX_BAC_DALI;
                    break;
                case CompId.IBOX_BACIP_MBUS:
                    appNameId = CompId.IBOX_BAC_MBUS;
                    break;
                case CompId.IBOX_MBTCP_DALI:
                    appNameId = CompId.IBOX_MBS_DALI;
                    break;
                case CompId.IBOX_MBTCP_MBUS:
                    appNameId = CompId.IBOX_MBS_MBUS;
                    break;
                // These two cases leave the id unchanged, exactly as any id without a case is
                // left.
                case CompId.PA_AC_BAC:
                case CompId.IBOX_ASCII_KNX:
                    break;
            }

            // For DALI and PA ids the licence joins the name. IBOX_BAC_DALI with licence "16"
            // gives "IBOX_BAC_DALI (16)". Other ids give the bare enum member name, with
            // underscores instead of the hyphens of the application name, and an unknown name
            // gives "NOT_DEF".
            if(appNameId == CompId.IBOX_MBS_DALI
                || appNameId == CompId.IBOX_BAC_DALI
                || appNameId == CompId.IBOX_KNX_DALI
                
                || appNameId == CompId.PA_AC_BAC
                || appNameId == CompId.PA_AC_KNX
                || appNameId == CompId.PA_AC_MBS)
            {
                // appLicense is inserted as given, and a null licence formats as empty, giving
                // "IBOX_BAC_DALI ()". IBOX_MBTCP_DALI_i and both SCY ids are not in the test, so
                // they get no licence suffix.
                text = string.Format("{0} ({1})", appNameId.ToString(), appLicense);
            }
            else
            {
                // The enum member name is used, not the application text. For example,
                // "IBOX-BAC-KNX-d" gives "IBOX_BAC_KNX_D".
                text = appNameId.ToString();
            }

            return text;
        }

    }
    

    
}
