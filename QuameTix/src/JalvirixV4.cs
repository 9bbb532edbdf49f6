/*
 * Reads a folder-based project from INI files and translates its pair of text protocol names into
 * the Internal_Protocol and External_Protocol enums. LoadV4ProjectFromPath must run first: it
 * fills the V4Project from Project.ini and the protocol INI, derives the enums through
 * GetV6ProtocolsFromV4, then checks that both names are set. IsV6Supported and the
 * GetGWName/GetConfig readers work on that filled project, choosing an INI section by the
 * internal/external name pair and returning null for pairs they do not list.
 * GetAvailableProjectsRows is a fixed catalogue of nine link descriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QuameTix
{
    /// <summary>
	/// Includes all functions related with JalvirixBox V4(MAPS) support
	/// </summary>
	public static class JalvirixV4
	{
		/// <summary>
		/// Returns true only when every step completes and both protocol names are non-empty; any
		/// exception, for example from indexing the section list, is logged and becomes false. The
		/// project is passed by ref so the writes made here and in GetV6ProtocolsFromV4 reach the
		/// caller's variable.
		/// </summary>
		public static bool LoadV4ProjectFromPath(ref V4Project v4Proj, string folder)
		{
			try
			{
				v4Proj.projINIFile = new JalvirixIni(folder + "\\Project.ini");
				// The descriptive keys default to "-", while Prot below defaults to an empty
				// string so the integrity check can reject a project without it.
				v4Proj.projectName = v4Proj.projINIFile.IniReadValue("Project", "Desc", "-");
				v4Proj.modifiedDate = v4Proj.projINIFile.IniReadValue("Project", "Modified", "-");
				v4Proj.sentDate = v4Proj.projINIFile.IniReadValue("Project", "Sent", "-");
				v4Proj.linkBoxVersion = v4Proj.projINIFile.IniReadValue("Project", "ModifiedVersion", "-");				
				v4Proj.folderName = Path.GetFileName(folder);

				v4Proj.extV4Protocol = v4Proj.projINIFile.IniReadValue("Project", "Prot", "");
				// The protocol file is named after the external protocol: Prot=KNX opens
				// <folder>\KNX.ini, and the same name with .dat gives the signals file.
				string external_protocol_ini_file = folder + "\\" + v4Proj.extV4Protocol + ".ini";
				v4Proj.externalINIFile = new JalvirixIni(external_protocol_ini_file);
                // The protocol INI is expected to hold a section named after the external protocol
                // plus one for the internal protocol. Section 1 is tried first, and section 0 is
                // used when section 1 is the external one. With fewer than two sections the index
                // throws and the load fails through the catch.
                v4Proj.intV4Protocol = v4Proj.externalINIFile.GetSectionNames()[1];
                if (v4Proj.intV4Protocol == v4Proj.extV4Protocol)
                    v4Proj.intV4Protocol = v4Proj.externalINIFile.GetSectionNames()[0];
                
                v4Proj.signalsFile = folder + "\\" + v4Proj.extV4Protocol + ".dat";
                
                // Runs only after both names are known, because the mapping switches on the
                // internal name first and then on the external one.
                GetV6ProtocolsFromV4(ref v4Proj);
							
				if (!CheckV4ProjectIntegrity(v4Proj)) return false;

				return true;
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				return false;
			}
		}

		public static bool IsV6Supported(V4Project v4Proj)
		{
			// Both enums must be defined, except for an ASCII external with an EIB internal mapped
			// to KNX and no external enum. Example: internal MODBUS with external BACNET maps to
			// MBS and NOT_DEFINED, so the result is false.
			if ((v4Proj.intV6Protocol == Internal_Protocol.NOT_DEFINED || v4Proj.extV6Protocol == External_Protocol.NOT_DEFINED) &&
                !(v4Proj.extV4Protocol == "ASCII" && v4Proj.intV4Protocol == "EIB" && v4Proj.intV6Protocol == Internal_Protocol.KNX && v4Proj.extV6Protocol == External_Protocol.NOT_DEFINED)) // ASCII to KNX exception
                return false;

			return true;
		}

		private static bool CheckV4ProjectIntegrity(V4Project v4Proj)
		{
			if (v4Proj.intV4Protocol == "")
			{
				return false;
			}

			if (v4Proj.extV4Protocol == "")
			{
				return false;
			}

			return true;
		}

		private static void GetV6ProtocolsFromV4(ref V4Project v4Proj)
		{
			// String matching is ordinal and case-sensitive, so internal "MODBUS" and external
			// "Modbus" are different keys. Each recognised internal name sets intV6Protocol and
			// then picks extV6Protocol from the external name, falling back to NOT_DEFINED.
			switch (v4Proj.intV4Protocol)
			{
				case "BACNET":
					v4Proj.intV6Protocol = Internal_Protocol.BACNET;
					switch (v4Proj.extV4Protocol)
					{
						case "KNX":
							v4Proj.extV6Protocol = External_Protocol.KNX;
							break;
						// Modbus RTU and Modbus_TCP both collapse to MBM.
						case "Modbus":
							v4Proj.extV6Protocol = External_Protocol.MBM;
							break;
						case "Modbus_TCP":
							v4Proj.extV6Protocol = External_Protocol.MBM;
							break;
						case "MBus":
							v4Proj.extV6Protocol = External_Protocol.MBUS;
							break;
						// This pair swaps roles: the internal enum is overwritten with ASCII and
						// the external becomes BACNET.
						case "ASCI-INT":
							v4Proj.extV6Protocol = External_Protocol.BACNET;
							v4Proj.intV6Protocol = Internal_Protocol.ASCII;
							break;
						default:
							v4Proj.extV6Protocol = External_Protocol.NOT_DEFINED;
							break;
					}
					break;
				case "EIB":
					v4Proj.intV6Protocol = Internal_Protocol.KNX;
					switch (v4Proj.extV4Protocol)
					{
						case "Modbus":
							v4Proj.extV6Protocol = External_Protocol.MBM;
							break;
						case "Modbus_TCP":
							v4Proj.extV6Protocol = External_Protocol.MBM;
							break;
						case "ASCII":
							v4Proj.extV6Protocol = External_Protocol.KNX;
							break;
						default:
                            v4Proj.extV6Protocol = External_Protocol.NOT_DEFINED;
                            break;
					}
					break;
				case "MODBUS":
					v4Proj.intV6Protocol = Internal_Protocol.MBS;
					switch (v4Proj.extV4Protocol)
					{
						case "KNX":
							v4Proj.extV6Protocol = External_Protocol.KNX;
							break;

						default:
							v4Proj.extV6Protocol = External_Protocol.NOT_DEFINED;
							break;
					}
					break;				
				// An unknown internal name leaves extV6Protocol as it was; IsV6Supported still
				// returns false because intV6Protocol is NOT_DEFINED.
				default:
					v4Proj.intV6Protocol = Internal_Protocol.NOT_DEFINED;
					break;
			}
		}

		/// <summary>
		/// BACNET-internal pairs read DevName from the BACNET section, and EIB pairs get an empty
		/// string. Unlisted pairs, such as BACNET with MBus or any MODBUS-internal project, return
		/// null rather than a string.
		/// </summary>
		public static string GetGWName(V4Project v4Proj)
		{
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "KNX") return v4Proj.projINIFile.IniReadValue("BACNET", "DevName", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("BACNET", "DevName", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("BACNET", "DevName", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus") return "";
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus_TCP") return "";
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "ASCII") return "";
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "ASCI-INT") return v4Proj.projINIFile.IniReadValue("BACNET", "DevName", "");
			return null;
		}

		/// <summary>
		/// The IP, net mask and gateway readers share one table of seven pairs: BACNET-internal
		/// pairs read the BACNET section, EIB-internal pairs read the EIB section, the read default
		/// is an empty string, and any other pair returns null.
		/// </summary>
		public static string GetConfigIP(V4Project v4Proj)
		{
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "KNX") return v4Proj.projINIFile.IniReadValue("BACNET", "IP", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("BACNET", "IP", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("BACNET", "IP", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("EIB", "IP", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("EIB", "IP", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "ASCII") return v4Proj.projINIFile.IniReadValue("EIB", "IP", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "ASCI-INT") return v4Proj.projINIFile.IniReadValue("BACNET", "IP", "");
			return null;
		}

		public static string GetConfigNetMask(V4Project v4Proj)
		{
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "KNX") return v4Proj.projINIFile.IniReadValue("BACNET", "NetMask", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("BACNET", "NetMask", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("BACNET", "NetMask", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("EIB", "NetMask", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("EIB", "NetMask", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "ASCII") return v4Proj.projINIFile.IniReadValue("EIB", "NetMask", "");
            if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "ASCI-INT") return v4Proj.projINIFile.IniReadValue("BACNET", "NetMask", "");
            return null;
		}

		public static string GetConfigGateway(V4Project v4Proj)
		{
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "KNX") return v4Proj.projINIFile.IniReadValue("BACNET", "Gateway", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("BACNET", "Gateway", "");
			if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("BACNET", "Gateway", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus") return v4Proj.projINIFile.IniReadValue("EIB", "Gateway", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "Modbus_TCP") return v4Proj.projINIFile.IniReadValue("EIB", "Gateway", "");
			if (v4Proj.intV4Protocol == "EIB" && v4Proj.extV4Protocol == "ASCII") return v4Proj.projINIFile.IniReadValue("EIB", "Gateway", "");
            if (v4Proj.intV4Protocol == "BACNET" && v4Proj.extV4Protocol == "ASCI-INT") return v4Proj.projINIFile.IniReadValue("BACNET", "Gateway", "");
			return null;
		}

		/// <summary>
		/// Returns a List o string[] containing the information of each link in 4.0.2.0 version
		/// </summary>
		internal static List<string[]> GetAvailableProjectsRows()
		{
			// Nine fixed rows of four strings each: a link title, two protocol-side descriptions
			// and a device model name. A new list is built on every call.
			List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "KNX to BACnet IP", "BACnet IP Server", "KNX TP-1", "IBOX-BAC-KNX-100/A/B" });
            rows.Add(new string[] { "Modbus RTU to BACnet IP", "BACnet IP Server", "Modbus RTU Master", "IBOX-BAC-MBRTU-100/A/B" });
            rows.Add(new string[] { "Modbus TCP to BACnet IP", "BACnet IP Server", "Modbus TCP Master", "IBOX-BAC-MBTCP-100/A/B" });
            rows.Add(new string[] { "M-Bus meters to BACnet IP", "BACnet IP Server", "M-Bus", "IBOX-BAC-MBUS-100/A/B" });
            rows.Add(new string[] { "BACnet IP to ASCII", "ASCII Server", "BACnet IP Client", "IBOX-ASCII-BAC-A/B" });
            rows.Add(new string[] { "Modbus RTU to KNX", "KNX TP-1", "Modbus RTU Master", "IBOX-KNX-MBRTU-100/A/B" });
            rows.Add(new string[] { "Modbus TCP to KNX", "KNX TP-1", "Modbus RTU Master", "IBOX-KNX-MBTCP-100/A/B" });
            rows.Add(new string[] { "ASCII to KNX", "KNX TP-1", "ASCII", "IBOX-ASCII-KNX-100/A/B" });
            rows.Add(new string[] { "KNX to Modbus RTU/TCP", "Modbus Server", "KNX TP-1", "IBOX-MBS-KNX-100/A/B" });
			return rows;
		}
	}
}
