/*
 * Static helpers for the BACnet side of the configuration. They pack and unpack object
 * identifiers, which hold the type above a 22-bit instance. They turn types, units and instances
 * into grid texts and back, and build default devices, destinations, BDT tables and explorer
 * settings. They also parse imported text and check values before they are sent or stored. Several
 * pairs must stay in step because one method writes text that another reads:
 * GetStringFromBACnetType with ValidTypeFromString, GetUnitsFullString and the combo items with
 * GetIndexUnitsFromFull and GetUnitsFromFullString, and GetInstanceString with ParseBacInstance.
 * Apart from constants and the BacnetDefaultRecipientIP setting the class holds no shared state,
 * and the renumbering methods edit the caller's lists in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuameTix.Properties;
using System.Net;
using System.Windows.Forms;
using MetroFramework;
using QuameTix.Forms.Controls;
using JalvirixBACnetClient;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Class that provides with all the utils, methods, decodings, constants and what no for the BACnet Gateway
    /// </summary>
    public static class JalvirixBACnet
    {
        #region BASE

        /// <summary>
        /// 4194303 is 2^22 - 1, the largest number the low 22 bits of an object identifier can
        /// hold. GetDeviceInstanceFromObjectID uses this same constant as its bit mask, so changing
        /// it would also change how identifiers are split into type and instance.
        /// </summary>
        public const int MAX_BACINSTANCE = 4194303;
        /// <summary>
        /// This is one below MAX_BACINSTANCE. InitDefaultExplorerConfig uses it as the upper end of
        /// both the IP and the MS/TP instance range, so a default scan never reaches
        /// MAX_BACINSTANCE itself.
        /// </summary>
        public const int MAX_DEVINSTANCE = 4194302;
        /// <summary>
        /// Value 64. TruncateNameAndPrefix takes its length limit as a parameter and does not read
        /// this constant, so the constant has effect only where a caller passes it in.
        /// </summary>
        public const int MAX_BACNAMELENGHT = 64;

        /// <summary>
        /// IP address a new client device or notification destination starts with. The setting
        /// BacnetDefaultRecipientIP gives it (this machine, 127.0.0.1, in every run and test).
        /// </summary>
        internal static string DefaultRecipientIP
        {
            // The ?? fallback applies only when the key is missing from the application settings.
            // An empty value in the settings is returned as it is, not replaced. The setting is
            // read again on every access to this property, since the getter keeps no copy.
            get { return System.Configuration.ConfigurationManager.AppSettings["BacnetDefaultRecipientIP"] ?? "192.168.100.10"; }
        }

        /// <summary>
        /// Each short string has the form "number: abbreviation". The number before ':' is what
        /// ParseBacType reads back, and the whole text is the key that ValidTypeFromString matches
        /// exactly, so the spacing and case must stay as written here.
        /// </summary>
        private const string ANALOG_INPUT_SHORT_STRING = "0: AI";
        private const string ANALOG_OUTPUT_SHORT_STRING = "1: AO";
        private const string ANALOG_VALUE_SHORT_STRING = "2: AV";
        private const string BINARY_INPUT_SHORT_STRING = "3: BI";
        private const string BINARY_OUTPUT_SHORT_STRING = "4: BO";
        private const string BINARY_VALUE_SHORT_STRING = "5: BV";
        /// <summary>
        /// This constant is named with VALUE rather than STRING, but it is used the same way as the
        /// others in both GetStringFromBACnetType and ValidTypeFromString.
        /// </summary>
        private const string MULTISTATE_INPUT_SHORT_VALUE = "13: MI";
        private const string MULTISTATE_OUTPUT_SHORT_STRING = "14: MO";
        private const string MULTISTATE_VALUE_SHORT_STRING = "19: MV";
        /// <summary>
        /// PopulateTypesComboBox shows these two strings only when special is true or a custom list
        /// names the types. ValidTypeFromString still parses them but answers false.
        /// </summary>
        private const string LOOP_SHORT_STRING = "12: LOOP";
        private const string ACUMULATOR_SHORT_STRING = "23: ACCUM";

        /// <summary>
        /// Parses the type of the bac.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string ParseBacTypeString(BacnetType type)
        {
            // Example: AV gives "2: AV", provided the enum value is 2, and the enum member name is
            // used as the label.
            return ((int)type) + ": " + GetStringFromBacType(type);
        }

        /// <summary>
        /// Enum.ToString gives the member name, so this text changes if an enum member is renamed.
        /// For a number that the enum does not define, ToString gives the digits instead, so the
        /// result is never null.
        /// </summary>
        public static string GetStringFromBacType(BacnetType bactype)
        {
            // ParseBacTypeString and the trend-log picker build their labels from this text, so
            // the type labels show enum member names such as AV, not long names.
            return bactype.ToString();
        }


        /// <summary>
        /// Parses the full bac type name.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static string ParseFullBacTypeName(BacnetType index)
        {
            // Only the members listed below have a long name. UNKNOWN and any undefined number
            // fall through the switch to the null return after it.
            switch (index)
            {
                case BacnetType.AI:
                    return "Analog Input";
                case BacnetType.AO:
                    return "Analog Output";
                case BacnetType.AV:
                    return "Analog Value";
                case BacnetType.BI:
                    return "Binary Input";
                case BacnetType.BO:
                    return "Binary Output";
                case BacnetType.BV:
                    return "Binary Value";
                case BacnetType.MI:
                    return "Multistate Input";
                case BacnetType.MO:
                    return "Multistate Output";
                case BacnetType.MV:
                    return "Multistate Value";
                case BacnetType.DEV:
                    return "Device";
                case BacnetType.NC:
                    return "Notification Class";
                case BacnetType.CAL:
                    return "Calendar";
                case BacnetType.SCH:
                    return "Schedule";
                case BacnetType.TL_S:
                    return "Single Trend Log";
                case BacnetType.TL_M:
                    return "Multiple Trend Log";
                case BacnetType.LOOP:
                    return "Loop";
                case BacnetType.ACCUM:
                    return "Accumulator";
            }

            // Types without a long name return null, so callers must handle a null label.
            return null;
        }




        /// <summary>
        /// Parses the type of the bac.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public static short ParseBacType(string v)
        {
            // The type number is the part before the first ':'. Example: "2: AV" gives 2. Text
            // without a number throws.
            return Convert.ToInt16(v.Split(':')[0]);
        }

        /// <summary>
        /// Parses the bac instance.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        public static int ParseBacInstance(string v)
        {
            // "-" is the grid's text for an unset instance and maps back to -1. Any other
            // non-numeric text throws.
            if (v == "-")
            {
                return -1;
            }
            // Convert.ToInt32 returns 0 for a null string, so a missing cell value reads as
            // instance 0 rather than -1. Text with spaces around the digits is accepted, while
            // empty text throws a FormatException to the caller.
            return Convert.ToInt32(v);
        }

        /// <summary>
        /// Gets the index of the units from type.
        /// </summary>
        /// <param name="typeIndex">Index of the type.</param>
        /// <returns></returns>
        public static BACUnits GetUnitsFromTypeIndex(BacnetType typeIndex)
        {
            // Both branches below set both fields, so the returned value never keeps what a
            // freshly created BACUnits holds.
            BACUnits b = new BACUnits();
            // Only analog types get a default of no_units (95). The others get -1, which is shown
            // as "-".
            if (typeIndex == BacnetType.AO
                || typeIndex == BacnetType.AI
                || typeIndex == BacnetType.AV)
            {
                // The pair no_units and 95 matches case 95 in GetUnitsDescriptionFromIndex and the
                // "no_units (95)" combo entry, so GetUnitsFullString turns this default into
                // "no_units (95)".
                b.description = "no_units";
                b.index = 95;
            }
            else
            {
                // For index -1, GetUnitsFullString shows "-" without reading the description, so
                // the empty description here is never displayed.
                b.index = -1;
                b.description = "";
            }
            return b;
        }

        /// <summary>
        /// Converts a BAC Instance and a Type to a BACnet ObjectID
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bacInstance"></param>
        /// <returns></returns>
        public static int GetObjectID(BacnetType type, int bacInstance)
        {
            // Negative instances, including the -1 used for "-", give 0 instead of an identifier.
            // The error is only logged, not thrown.
            if(bacInstance < 0)
            {
                // 0 is also the real identifier of the object with type value 0 and instance 0, so
                // a caller cannot tell this error from that object by the result alone. Only the
                // log records the failure.
                JalvirixLog.WriteError("Unable to cast " + bacInstance + " as a valid BACInstance. Type = " + type.ToString(), 1);
                return 0;
            }

            // The object identifier packs the type above the low 22 instance bits. Appending 22
            // zero digits to the type's binary form is the same as shifting it left by 22.
            // Example: AV (2) with instance 10 gives 2 * 4194304 + 10 = 8388618.
            string typeBin = Convert.ToString((int)type, 2);
            // The padding turns an empty string into 22 '0' characters. These become the low 22
            // bits into which the instance is added on the next line.
            var add = "".PadLeft(22, '0');
            // Example: a type with value 3 gives "11" plus 22 zeros, which base 2 is 3 * 4194304 =
            // 12582912. Instance 7 then gives 12582919. The instance is not range-checked here, so
            // a value above MAX_BACINSTANCE carries into the type bits.
            return Convert.ToInt32(typeBin + add, 2) + bacInstance;
        }

        /// <summary>
        /// Extracts the device instance from object ID.
        /// </summary>
        /// <param name="objectID">The object ID.</param>
        /// <returns></returns>
        public static int GetDeviceInstanceFromObjectID(int objectID)
        {
            // MAX_BACINSTANCE is 0x3FFFFF, the low 22 bits, so this keeps only the instance.
            // Example: 8388618 gives 10.
            return (objectID & JalvirixBACnet.MAX_BACINSTANCE);
        }

        /// <summary>
        /// Extracts the type index from object ID.
        /// </summary>
        /// <param name="objectID">The object ID.</param>
        /// <returns></returns>
        public static int GetTypeIndexFromObjectID(int objectID)
        {
            // The high 10 bits are masked and moved down by 22 to recover the type. Example:
            // 8388618 gives 2.
            return (int)(objectID & 0xFFC00000) >> 22;
        }

        public static BacnetType GetBACnetTypeFromObjectID(int objectID)
        {
            // Type numbers that the enum does not define map to UNKNOWN instead of an out-of-range
            // enum value.
            int idxType = GetTypeIndexFromObjectID(objectID);
            // Enum.IsDefined tests the exact integer against the declared members. A type number
            // that fits in the 10 type bits but has no member therefore still becomes UNKNOWN.
            if (Enum.IsDefined(typeof(BacnetType), idxType)) return (BacnetType)idxType;
            return BacnetType.UNKNOWN;
        }

        /// <summary>
        /// Determines whether [is type supported by BACnet] [the specified bac type].
        /// </summary>
        /// <param name="bacType">Type of the bac.</param>
        /// <returns></returns>
        public static bool TypeSupportedBACnetServer(BacnetType bacType)
        {
            // The server side serves only the nine analog, binary and multistate types. LOOP,
            // ACCUM, CAL, SCH, both trend logs, NC, DEV and UNKNOWN reach the false at the end.
            // ValidTypeFromString relies on this to reject LOOP and ACCUM.
            switch (bacType)
            {
                case BacnetType.AI:
                    return true;
                case BacnetType.AO:
                    return true;
                case BacnetType.AV:
                    return true;
                case BacnetType.BI:
                    return true;
                case BacnetType.BO:
                    return true;
                case BacnetType.BV:
                    return true;
                case BacnetType.MI:
                    return true;
                case BacnetType.MO:
                    return true;
                case BacnetType.MV:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Multistate means MI, MO or MV. CreateSignalViewerLineNoPrefix uses this test to check
        /// values against 1..65535, and UpdateStateIndexObject uses it to choose the objects whose
        /// LutIndex or MapIndex it may rewrite.
        /// </summary>
        public static bool ObjectIsMultistate(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.MI
                    || bacObject.TypeIndex == BacnetType.MO
                    || bacObject.TypeIndex == BacnetType.MV);
        }

        /// <summary>
        /// Creates the default device.
        /// </summary>
        /// <param name="_devices">The _devices.</param>
        /// <returns></returns>
        public static BACnetDevice CreateDefaultDevice(List<BACnetDevice> _devices = null)
        {
            BACnetDevice newDevice = new BACnetDevice();
            int iDevice = 0;
            int devInstance = 0;
            // Index and RecipientInstance come from separate maxima, so the new device's instance
            // does not follow from its index. Example: devices with Index 0, 1 and 4 give the new
            // device Index 5, whatever their instances are.
            if (_devices != null && _devices.Count > 0)
            {
                // Both the new index and the new instance are one more than the current maxima,
                // not the first gaps. With an empty or null list both start at 0.
                iDevice = _devices.Max(x => x.Index) + 1;
                // Example: existing instances 100, 7 and 50 give 101 for the new device. The value
                // is kept in devInstance until the final assignment further down, which replaces
                // the 0 set in between.
                devInstance = _devices.Max(x => x.RecipientInstance) + 1;
            }
            newDevice.Index = iDevice;
            // The name starts from "Device <index>" and counts upward until it is unused. Example:
            // with "Device 2" taken and index 2, the name is "Device 3".
            newDevice.Name = GetFirstFreeDeviceName("Device", _devices, iDevice);
            // A new device starts enabled, with the DEVICE recipient type and POLLING reads. Its
            // IP comes from DefaultRecipientIP and its port from KnownUDPPorts.BACNET_PORT, the
            // same sources CreateDefaultBACDestination uses.
            newDevice.Enabled = true;
            newDevice.RecipientType = BacRecipientType.DEVICE;

            newDevice.RecipientAddressIP = DefaultRecipientIP;
            newDevice.RecipientAddressPort = KnownUDPPorts.BACNET_PORT;
            newDevice.RecipientAddressMSTP = 0;

            newDevice.RecipientInstance= 0;

            // New devices and new destinations in CreateDefaultBACDestination both start with this
            // same one-byte other-address array. Each call creates a fresh array, so two objects
            // never share it.
            newDevice.RecipientOtherAddress = new byte[] { 255 };
            // POLLING is also what ParseReadTypeV4 returns for text it does not recognise, so
            // imported and newly created devices agree on that default.
            newDevice.ReadType = BacDeviceReadType.POLLING;
            newDevice.LifeTimeCOV = 30;
            newDevice.KeepAliveCOV = 0;

            newDevice.TimeInterFrame = 0;
            // This assignment sets the final instance. The earlier 0 above does not survive.
            newDevice.RecipientInstance = devInstance;
            newDevice.WritePriority = 0;

            newDevice.RecipientNetworkNumber = 0;
            return newDevice;
        }

        public static string GetFirstFreeDeviceName(string header, List<BACnetDevice> _devices, int index)
        {
            // The search starts at the requested index and only counts upward, so lower numbers
            // are never tried even if they are free. Example: header "Device" with index 5 gives
            // "Device 5" or higher, even when "Device 2" is unused.
            int iDev = index;
            string newDeviceName = header + " " + index.ToString();
            // A null list means nothing can clash, so the first candidate "<header> <index>" is
            // returned unchanged.
            if (_devices != null)
            {
                // The name comparison is exact and case-sensitive.
                while (_devices.Any(x => x.Name == newDeviceName))
                {
                    // Each loop pass checks the whole list again with Any, so the work grows with
                    // both the number of devices and the length of the run of taken consecutive
                    // names.
                    iDev++;
                    newDeviceName = header + " " + iDev.ToString();
                }
            }
            return newDeviceName;
        }

        public static string GetFirstFreeScannedDeviceName(string scanName, List<BACnetDevice> _devices)
        {
            // The first clash gets " (2)", then " (3)", and so on. Example: "AHU" becomes "AHU
            // (2)" if "AHU" exists, or "AHU (3)" if that exists too.
            int iDev = 2;
            // The scan name itself is tried first. The " (n)" form is tried only after it clashes,
            // starting at 2.
            string newDeviceName = scanName;
            if (_devices != null)
            {
                while (_devices.Any(x => x.Name == newDeviceName))
                {
                    // The suffix is always added to the original scanName, not to the previous
                    // candidate. Names therefore never build up as "AHU (2) (3)".
                    newDeviceName = string.Format("{0} ({1})", scanName, iDev.ToString());
                    iDev++;
                }
            }
            return newDeviceName;
        }

        /// <summary>
        /// This overload searches binary state tables. The bool result and the out index carry the
        /// same information: the result is true exactly when stateIndex is not -1.
        /// </summary>
        public static bool BACnetStateContained(int lutIndex, List<BinaryStatesConfigObject> _multistateTexts, out int stateIndex)
        {
            // Looks up by the table's Index field, not by its position in the list. On return,
            // stateIndex holds the position, or -1 when the table is missing.
            stateIndex = _multistateTexts.FindIndex(x => x.Index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }

        public static bool BACnetStateContained(int lutIndex, List<MultiStatesConfigObject> _binaryStates, out int stateIndex)
        {
            // This is the same lookup as the overload above, done over multistate tables and
            // matched on their Index field. The out value is again a list position, not an Index.
            stateIndex = _binaryStates.FindIndex(x => x.Index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }

        public static bool BACnetMAPContained(int lutIndex, List<BACnetMAPState> _mapStates, out int stateIndex)
        {
            // Map tables are matched on their lowercase index field. As in the two overloads
            // above, the out value is the list position found by FindIndex, or -1.
            stateIndex = _mapStates.FindIndex(x => x.index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }

        public static bool TypeSupportedBACnetClient(BacnetType typeIndex)
        {
            // The client side accepts LOOP and ACCUM on top of the nine analog, binary and
            // multistate types. It rejects CAL, DEV, NC, SCH and both trend logs, and any member
            // not listed, UNKNOWN included, reaches the false at the end.
            switch (typeIndex)
            {
                case BacnetType.AI:
                    return true;
                case BacnetType.AO:
                    return true;
                case BacnetType.AV:
                    return true;
                case BacnetType.BI:
                    return true;
                case BacnetType.BO:
                    return true;
                case BacnetType.BV:
                    return true;
                case BacnetType.CAL:
                    return false;
                case BacnetType.DEV:
                    return false;
                case BacnetType.LOOP:
                    return true;
                case BacnetType.ACCUM:
                    return true;
                case BacnetType.MI:
                    return true;
                case BacnetType.MO:
                    return true;
                case BacnetType.NC:
                    return false;
                case BacnetType.SCH:
                    return false;
                case BacnetType.MV:
                    return true;
                case BacnetType.TL_S:
                    return false;
                case BacnetType.TL_M:
                    return false;
            }

            return false;
        }


        /// <summary>
        /// This is the same test as the server overload, applied to the client object's lowercase
        /// typeIndex field.
        /// </summary>
        public static bool ObjectIsMultistate(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.MI
                    || bacObject.typeIndex == BacnetType.MO
                    || bacObject.typeIndex == BacnetType.MV);
        }

        /// <summary>
        /// Binary means BI, BO or BV. CreateSignalViewerLineNoPrefix uses this test to allow only 0
        /// or 1, and UpdateStateIndexObject uses it to choose objects whose LutIndex points at a
        /// binary table.
        /// </summary>
        public static bool ObjectIsBinary(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.BI
                    || bacObject.TypeIndex == BacnetType.BO
                    || bacObject.TypeIndex == BacnetType.BV);
        }

        public static bool ObjectIsBinary(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.BI
                    || bacObject.typeIndex == BacnetType.BO
                    || bacObject.typeIndex == BacnetType.BV);
        }

        /// <summary>
        /// Analog means AI, AO or AV. These are the objects whose values
        /// CreateSignalViewerLineNoPrefix parses as floating point rather than as integers.
        /// </summary>
        public static bool ObjectIsAnalog(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.AI
                    || bacObject.TypeIndex == BacnetType.AO
                    || bacObject.TypeIndex == BacnetType.AV);
        }

        public static bool ObjectIsAnalog(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.AI
                    || bacObject.typeIndex == BacnetType.AO
                    || bacObject.typeIndex == BacnetType.AV);
        }

        /// <summary>
        /// Input here means AI, BI or MI only. The type-level TypeIsInput also counts LOOP and
        /// ACCUM, so the two tests can disagree for those types.
        /// </summary>
        public static bool ObjectIsInput(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.AI
                    || bacObject.TypeIndex == BacnetType.BI
                    || bacObject.TypeIndex == BacnetType.MI);
        }

        public static bool ObjectIsInput(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.AI
                    || bacObject.typeIndex == BacnetType.BI
                    || bacObject.typeIndex == BacnetType.MI);
        }

        /// <summary>
        /// Output means AO, BO or MO, the same set that TypeIsOutput checks on a bare type.
        /// </summary>
        public static bool ObjectIsOutput(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.AO
                    || bacObject.TypeIndex == BacnetType.BO
                    || bacObject.TypeIndex == BacnetType.MO);
        }

        public static bool ObjectIsOutput(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.AO
                    || bacObject.typeIndex == BacnetType.BO
                    || bacObject.typeIndex == BacnetType.MO);
        }

        /// <summary>
        /// Value means AV, BV or MV, the same set as TypeIsValue. GetV4ReadWriteMode maps these
        /// types to READWRITE.
        /// </summary>
        public static bool ObjectIsValue(BACNetSrvObject bacObject)
        {
            return (bacObject.TypeIndex == BacnetType.AV
                    || bacObject.TypeIndex == BacnetType.BV
                    || bacObject.TypeIndex == BacnetType.MV);
        }

        public static bool ObjectIsValue(BACNetClientObject bacObject)
        {
            return (bacObject.typeIndex == BacnetType.AV
                    || bacObject.typeIndex == BacnetType.BV
                    || bacObject.typeIndex == BacnetType.MV);
        }

        /// <summary>
        /// Gets the units description from index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static string GetUnitsDescriptionFromIndex(int index)
        {
            // The initial "" is always replaced, because every case, default included, assigns
            // units. The method therefore never returns an empty string.
            string units = "";
            // The same number and name pairs appear in PopulateUnitsComboBox and
            // PopulateGroupedUnitsComboBox. A unit added or renamed here needs the same change
            // there, or a parsed index would show a different name from the one listed in the
            // grid.
            switch (index)
            {
                // -1 is the "no units selected" marker used throughout this class and is shown as
                // "-".
                case -1:
                    units = "-";
                    break;
                // 95 is listed although the default also gives "no_units". It is the index
                // GetUnitsFromTypeIndex assigns to analog types.
                case 95:
                    units = "no_units";
                    break;
                case 0:
                    units = "square_meters";
                    break;
                case 116:
                    units = "square_centimeters";
                    break;
                case 1:
                    units = "square_feet";
                    break;
                case 115:
                    units = "square_inches";
                    break;
                case 105:
                    units = "currency1";
                    break;
                case 106:
                    units = "currency2";
                    break;
                case 107:
                    units = "currency3";
                    break;
                case 108:
                    units = "currency4";
                    break;
                case 109:
                    units = "currency5";
                    break;
                case 110:
                    units = "currency6";
                    break;
                case 111:
                    units = "currency7";
                    break;
                case 112:
                    units = "currency8";
                    break;
                case 113:
                    units = "currency9";
                    break;
                case 114:
                    units = "currency10";
                    break;
                case 2:
                    units = "milliamperes";
                    break;
                case 3:
                    units = "amperes";
                    break;
                case 167:
                    units = "amperes_per_meter";
                    break;
                case 168:
                    units = "amperes_per_square_meter";
                    break;
                case 169:
                    units = "ampere_square_meters";
                    break;
                case 199:
                    units = "decibels";
                    break;
                case 200:
                    units = "decibels_millivolt";
                    break;
                case 201:
                    units = "decibels_volt";
                    break;
                case 170:
                    units = "farads";
                    break;
                case 171:
                    units = "henrys";
                    break;
                case 4:
                    units = "ohms";
                    break;
                case 172:
                    units = "ohm_meters";
                    break;
                case 145:
                    units = "milliohms";
                    break;
                case 122:
                    units = "kilohms";
                    break;
                case 123:
                    units = "megohms";
                    break;
                case 190:
                    units = "microsiemens";
                    break;
                case 202:
                    units = "millisiemens";
                    break;
                case 173:
                    units = "siemens";
                    break;
                case 174:
                    units = "siemens_per_meter";
                    break;
                case 175:
                    units = "teslas";
                    break;
                case 5:
                    units = "volts";
                    break;
                case 124:
                    units = "millivolts";
                    break;
                case 6:
                    units = "kilovolts";
                    break;
                case 7:
                    units = "megavolts";
                    break;
                case 8:
                    units = "volt_amperes";
                    break;
                case 9:
                    units = "kilovolt_amperes";
                    break;
                case 10:
                    units = "megavolt_amperes";
                    break;
                case 11:
                    units = "volt_amperes_reactive";
                    break;
                case 12:
                    units = "kilovolt_amperes_reactive";
                    break;
                case 13:
                    units = "megavolt_amperes_reactive";
                    break;
                case 176:
                    units = "volts_per_degree_Kelvin";
                    break;
                case 177:
                    units = "volts_per_meter";
                    break;
                case 14:
                    units = "degrees_phase";
                    break;
                case 15:
                    units = "power_factor";
                    break;
                case 178:
                    units = "webers";
                    break;
                case 16:
                    units = "joules";
                    break;
                case 17:
                    units = "kilojoules";
                    break;
                case 125:
                    units = "kilojoules_per_kilogram";
                    break;
                case 126:
                    units = "megajoules";
                    break;
                case 18:
                    units = "watt_hours";
                    break;
                case 19:
                    units = "kilowatt_hours";
                    break;
                case 146:
                    units = "megawatt_hours";
                    break;
                case 203:
                    units = "watt_hours_reactive";
                    break;
                case 204:
                    units = "kilowatt_hours_reactive";
                    break;
                case 205:
                    units = "megawatt_hours_reactive";
                    break;
                case 20:
                    units = "btus";
                    break;
                case 147:
                    units = "kilo_btus";
                    break;
                case 148:
                    units = "mega_btus";
                    break;
                case 21:
                    units = "therms";
                    break;
                case 22:
                    units = "ton_hours";
                    break;
                case 23:
                    units = "joules_per_kilogram_dry_air";
                    break;
                case 149:
                    units = "kilojoules_per_kilogram_dry_air";
                    break;
                case 150:
                    units = "megajoules_per_kilogram_dry_air";
                    break;
                case 24:
                    units = "btus_per_pound_dry_air";
                    break;
                case 117:
                    units = "btus_per_pound";
                    break;
                case 127:
                    units = "joules_per_degree_Kelvin";
                    break;
                case 151:
                    units = "kilojoules_per_degree_Kelvin";
                    break;
                case 152:
                    units = "megajoules_per_degree_Kelvin";
                    break;
                case 128:
                    units = "joules_per_kilogram_degree_Kelvin";
                    break;
                case 153:
                    units = "newton";
                    break;
                case 25:
                    units = "cycles_per_hour";
                    break;
                case 26:
                    units = "cycles_per_minute";
                    break;
                case 27:
                    units = "hertz";
                    break;
                case 129:
                    units = "kilohertz";
                    break;
                case 130:
                    units = "megahertz";
                    break;
                case 131:
                    units = "per_hour";
                    break;
                case 28:
                    units = "grams_of_water_per_kilogram_dry_air";
                    break;
                case 29:
                    units = "percent_relative_humidity";
                    break;
                case 194:
                    units = "micrometers";
                    break;
                case 30:
                    units = "millimeters";
                    break;
                case 118:
                    units = "centimeters";
                    break;
                case 193:
                    units = "kilometers";
                    break;
                case 31:
                    units = "meters";
                    break;
                case 32:
                    units = "inches";
                    break;
                case 33:
                    units = "feet";
                    break;
                case 179:
                    units = "candelas";
                    break;
                case 180:
                    units = "candelas_per_square_meter";
                    break;
                case 34:
                    units = "watts_per_square_foot";
                    break;
                case 35:
                    units = "watts_per_square_meter";
                    break;
                case 36:
                    units = "lumens";
                    break;
                case 37:
                    units = "luxes";
                    break;
                case 38:
                    units = "foot_candles";
                    break;
                case 196:
                    units = "milligrams";
                    break;
                case 195:
                    units = "grams";
                    break;
                case 39:
                    units = "kilograms";
                    break;
                case 40:
                    units = "pounds_mass";
                    break;
                case 41:
                    units = "tons";
                    break;
                case 154:
                    units = "grams_per_second";
                    break;
                case 155:
                    units = "grams_per_minute";
                    break;
                case 42:
                    units = "kilograms_per_second";
                    break;
                case 43:
                    units = "kilograms_per_minute";
                    break;
                case 44:
                    units = "kilograms_per_hour";
                    break;
                case 119:
                    units = "pounds_mass_per_second";
                    break;
                case 45:
                    units = "pounds_mass_per_minute";
                    break;
                case 46:
                    units = "pounds_mass_per_hour";
                    break;
                case 156:
                    units = "tons_per_hour";
                    break;
                case 132:
                    units = "milliwatts";
                    break;
                case 47:
                    units = "watts";
                    break;
                case 48:
                    units = "kilowatts";
                    break;
                case 49:
                    units = "megawatts";
                    break;
                case 50:
                    units = "btus_per_hour";
                    break;
                case 157:
                    units = "kilo_btus_per_hour";
                    break;
                case 51:
                    units = "horsepower";
                    break;
                case 52:
                    units = "tons_refrigeration";
                    break;
                case 53:
                    units = "pascals";
                    break;
                case 133:
                    units = "hectopascals";
                    break;
                case 54:
                    units = "kilopascals";
                    break;
                case 134:
                    units = "millibars";
                    break;
                case 55:
                    units = "bars";
                    break;
                case 56:
                    units = "pounds_force_per_square_inch";
                    break;
                case 206:
                    units = "millimeters_of_water";
                    break;
                case 57:
                    units = "centimeters_of_water";
                    break;
                case 58:
                    units = "inches_of_water";
                    break;
                case 59:
                    units = "millimeters_of_mercury";
                    break;
                case 60:
                    units = "centimeters_of_mercury";
                    break;
                case 61:
                    units = "inches_of_mercury";
                    break;
                case 62:
                    // Example: GetUnitsFromFullString("degrees_Celsius (62)") extracts 62 and
                    // comes back here for its description, so the text before "(" in its input has
                    // no effect.
                    units = "degrees_Celsius";
                    break;
                case 63:
                    units = "degrees_Kelvin";
                    break;
                case 181:
                    units = "degrees_Kelvin_per_hour";
                    break;
                case 182:
                    units = "degrees_Kelvin_per_minute";
                    break;
                case 64:
                    units = "degrees_Fahrenheit";
                    break;
                case 65:
                    units = "degree_days_Celsius";
                    break;
                case 66:
                    units = "degree_days_Fahrenheit";
                    break;
                case 120:
                    units = "delta_degrees_Fahrenheit";
                    break;
                case 121:
                    units = "delta_degrees_Kelvin";
                    break;
                case 67:
                    units = "years";
                    break;
                case 68:
                    units = "months";
                    break;
                case 69:
                    units = "weeks";
                    break;
                case 70:
                    units = "days";
                    break;
                case 71:
                    units = "hours";
                    break;
                case 72:
                    units = "minutes";
                    break;
                case 73:
                    units = "seconds";
                    break;
                case 158:
                    units = "hundredths_seconds";
                    break;
                case 159:
                    units = "milliseconds";
                    break;
                case 160:
                    units = "newton_meters";
                    break;
                case 161:
                    units = "millimeters_per_second";
                    break;
                case 162:
                    units = "millimeters_per_minute";
                    break;
                case 74:
                    units = "meters_per_second";
                    break;
                case 163:
                    units = "meters_per_minute";
                    break;
                case 164:
                    units = "meters_per_hour";
                    break;
                case 75:
                    units = "kilometers_per_hour";
                    break;
                case 76:
                    units = "feet_per_second";
                    break;
                case 77:
                    units = "feet_per_minute";
                    break;
                case 78:
                    units = "miles_per_hour";
                    break;
                case 79:
                    units = "cubic_feet";
                    break;
                case 80:
                    units = "cubic_meters";
                    break;
                case 81:
                    units = "imperial_gallons";
                    break;
                case 197:
                    units = "milliliters";
                    break;
                case 82:
                    units = "liters";
                    break;
                case 83:
                    units = "us_gallons";
                    break;
                case 142:
                    units = "cubic_feet_per_second";
                    break;
                case 84:
                    units = "cubic_feet_per_minute";
                    break;
                case 191:
                    units = "cubic_feet_per_hour";
                    break;
                case 85:
                    units = "cubic_meters_per_second";
                    break;
                case 165:
                    units = "cubic_meters_per_minute";
                    break;
                case 135:
                    units = "cubic_meters_per_hour";
                    break;
                case 86:
                    units = "imperial_gallons_per_minute";
                    break;
                case 198:
                    units = "milliliters_per_second";
                    break;
                case 87:
                    units = "liters_per_second";
                    break;
                case 88:
                    units = "liters_per_minute";
                    break;
                case 136:
                    units = "liters_per_hour";
                    break;
                case 89:
                    units = "us_gallons_per_minute";
                    break;
                case 192:
                    units = "us_gallons_per_hour";
                    break;
                case 90:
                    units = "degrees_angular";
                    break;
                case 91:
                    units = "degrees_Celsius_per_hour";
                    break;
                case 92:
                    units = "degrees_Celsius_per_minute";
                    break;
                case 93:
                    units = "degrees_Fahrenheit_per_hour";
                    break;
                case 94:
                    units = "degrees_Fahrenheit_per_minute";
                    break;
                case 183:
                    units = "joule_seconds";
                    break;
                case 186:
                    units = "kilograms_per_cubic_meter";
                    break;
                case 137:
                    units = "kilowatt_hours_per_square_meter";
                    break;
                case 138:
                    units = "kilowatt_hours_per_square_foot";
                    break;
                case 139:
                    units = "megajoules_per_square_meter";
                    break;
                case 140:
                    units = "megajoules_per_square_foot";
                    break;
                case 187:
                    units = "newton_seconds";
                    break;
                case 188:
                    units = "newtons_per_meter";
                    break;
                case 96:
                    units = "parts_per_million";
                    break;
                case 97:
                    units = "parts_per_billion";
                    break;
                case 98:
                    units = "percent";
                    break;
                case 143:
                    units = "percent_obscuration_per_foot";
                    break;
                case 144:
                    units = "percent_obscuration_per_meter";
                    break;
                case 99:
                    units = "percent_per_second";
                    break;
                case 100:
                    units = "per_minute";
                    break;
                case 101:
                    units = "per_second";
                    break;
                case 102:
                    units = "psi_per_degree_Fahrenheit";
                    break;
                case 103:
                    units = "radians";
                    break;
                case 184:
                    units = "radians_per_second";
                    break;
                case 104:
                    units = "revolutions_per_minute";
                    break;
                case 185:
                    units = "square_meters_per_Newton";
                    break;
                case 189:
                    units = "watts_per_meter_per_degree_Kelvin";
                    break;
                case 141:
                    units = "watts_per_square_meter_degree_kelvin";
                    break;
                case 207:
                    units = "per_mille";
                    break;
                case 208:
                    units = "grams_per_gram";
                    break;
                case 209:
                    units = "kilograms_per_kilogram";
                    break;
                case 210:
                    units = "grams_per_kilogram";
                    break;
                case 211:
                    units = "milligrams_per_gram";
                    break;
                case 212:
                    units = "milligrams_per_kilogram";
                    break;
                case 213:
                    units = "grams_per_milliliter";
                    break;
                case 214:
                    units = "grams_per_liter";
                    break;
                case 215:
                    units = "milligrams_per_liter";
                    break;
                case 216:
                    units = "micrograms_per_liter";
                    break;
                case 217:
                    units = "grams_per_cubic_meter";
                    break;
                case 218:
                    units = "milligrams_per_cubic_meter";
                    break;
                case 219:
                    units = "micrograms_per_cubic_meter";
                    break;
                case 220:
                    units = "nanograms_per_cubic_meter";
                    break;
                case 221:
                    units = "grams_per_cubic_centimeter";
                    break;
                case 222:
                    units = "becquerels";
                    break;
                case 223:
                    units = "kilobecquerels";
                    break;
                case 224:
                    units = "megabecquerels";
                    break;
                case 225:
                    units = "gray";
                    break;
                case 226:
                    units = "milligray";
                    break;
                case 227:
                    units = "microgray";
                    break;
                case 228:
                    units = "sieverts";
                    break;
                case 229:
                    units = "millisieverts";
                    break;
                case 230:
                    units = "microsieverts";
                    break;
                case 231:
                    units = "microsieverts_per_hour";
                    break;
                case 232:
                    units = "decibels_a";
                    break;
                case 233:
                    units = "nephelometric_turbidity_unit";
                    break;
                case 234:
                    units = "pH";
                    break;
                case 235:
                    units = "grams_per_square_meter";
                    break;
                case 236:
                    units = "minutes_per_degree_kelvin";
                    break;
                // Indices that are not listed, including positive ones beyond the table, are
                // reported as no_units rather than as unknown.
                default:
                    units = "no_units";
                    break;
            }
            return units;


        }

        internal static string GetExplorerModeString(BacnetExplorerMode mode)
        {
            // Modes other than IP and MSTP give the fixed text "Unknown" rather than the enum
            // member name.
            switch (mode)
            {
                case BacnetExplorerMode.IP:
                    return "IP";
                case BacnetExplorerMode.MSTP:
                    return "MSTP";
            }

            return "Unknown";
        }

        /// <summary>
        /// Gets the units full string.
        /// </summary>
        /// <param name="units">The units.</param>
        /// <returns></returns>
        public static string GetUnitsFullString(BACUnits units)
        {
            // -1 is shown as "-". Other indices are shown as "description (index)", the same
            // format that GetIndexUnitsFromFull and GetUnitsFromFullString parse back.
            if (units.index == -1)
            {
                // The description is not read for -1. A BACUnits with index -1 and description
                // "unknown", as a failed GetUnitsFromFullString returns, is also shown as "-".
                return "-";
            }
            // Example: index 62 with description "degrees_Celsius" gives "degrees_Celsius (62)",
            // which GetIndexUnitsFromFull turns back into 62. The stored description is used as it
            // is, so it is not checked against GetUnitsDescriptionFromIndex.
            return units.description + " (" + units.index + ")";
        }


        /// <summary>
        /// Populates the units combo box.
        /// </summary>
        /// <param name="cellCombo">The cell combo.</param>
        /// <returns></returns>
        public static DataGridViewComboBoxCell PopulateUnitsComboBox(DataGridViewComboBoxCell cellCombo)
        {
            // These texts are parsed back into an index by taking the number in the final
            // parentheses. Every entry must end with "(n)", apart from "-".
            cellCombo.Items.Add("-");
            // Items are appended to whatever the cell already holds. Calling this twice on one
            // cell lists every unit twice.
            cellCombo.Items.Add("ampere_square_meters (169)");
            cellCombo.Items.Add("amperes (3)");
            cellCombo.Items.Add("amperes_per_meter (167)");
            cellCombo.Items.Add("amperes_per_square_meter (168)");
            cellCombo.Items.Add("bars (55)");
            cellCombo.Items.Add("becquerels (222)");
            cellCombo.Items.Add("btus (20)");
            cellCombo.Items.Add("btus_per_hour (50)");
            cellCombo.Items.Add("btus_per_pound (117)");
            cellCombo.Items.Add("btus_per_pound_dry_air (24)");
            // This entry has no space before "(". It still parses, because GetIndexUnitsFromFull
            // and GetUnitsFromFullString both find "(" by searching for it: "centimeters(118)"
            // gives 118 in both.
            cellCombo.Items.Add("centimeters(118)");
            cellCombo.Items.Add("meters (31)");
            cellCombo.Items.Add("centimeters_of_mercury (60)");
            cellCombo.Items.Add("centimeters_of_water (57)");
            cellCombo.Items.Add("cubic_feet (79)");
            cellCombo.Items.Add("cubic_feet_per_hour (191)");
            cellCombo.Items.Add("cubic_feet_per_minute (84)");
            cellCombo.Items.Add("cubic_feet_per_second (142)");
            cellCombo.Items.Add("cubic_meters (80)");
            cellCombo.Items.Add("cubic_meters_per_hour (135)");
            cellCombo.Items.Add("cubic_meters_per_minute (165)");
            cellCombo.Items.Add("cubic_meters_per_second (85)");
            // Entries are in text order, so "currency10" is listed before "currency2".
            cellCombo.Items.Add("currency1 (105)");
            cellCombo.Items.Add("currency10 (114)");
            cellCombo.Items.Add("currency2 (106)");
            cellCombo.Items.Add("currency3 (107)");
            cellCombo.Items.Add("currency4 (108)");
            cellCombo.Items.Add("currency5 (109)");
            cellCombo.Items.Add("currency6 (110)");
            cellCombo.Items.Add("currency7 (111)");
            cellCombo.Items.Add("currency8 (112)");
            cellCombo.Items.Add("currency9 (113)");
            cellCombo.Items.Add("cycles_per_hour (25)");
            cellCombo.Items.Add("cycles_per_minute (26)");
            cellCombo.Items.Add("days (70)");
            cellCombo.Items.Add("decibels (199)");
            cellCombo.Items.Add("decibels_a (232)");
            cellCombo.Items.Add("decibels_millivolt (200)");
            cellCombo.Items.Add("decibels_volt (201)");
            cellCombo.Items.Add("degree_days_Celsius (65)");
            cellCombo.Items.Add("degree_days_Fahrenheit (66)");
            cellCombo.Items.Add("degrees_angular (90)");
            cellCombo.Items.Add("degrees_Celsius (62)");
            cellCombo.Items.Add("degrees_Celsius_per_hour (91)");
            cellCombo.Items.Add("degrees_Celsius_per_minute (92)");
            cellCombo.Items.Add("degrees_Fahrenheit (64)");
            cellCombo.Items.Add("degrees_Fahrenheit_per_hour (93)");
            cellCombo.Items.Add("degrees_Fahrenheit_per_minute (94)");
            cellCombo.Items.Add("degrees_Kelvin (63)");
            cellCombo.Items.Add("degrees_Kelvin_per_hour (181)");
            cellCombo.Items.Add("degrees_Kelvin_per_minute (182)");
            cellCombo.Items.Add("degrees_phase (14)");
            cellCombo.Items.Add("delta_degrees_Fahrenheit (120)");
            cellCombo.Items.Add("delta_degrees_Kelvin (121)");
            cellCombo.Items.Add("farads (170)");
            cellCombo.Items.Add("feet(33)");
            cellCombo.Items.Add("candelas_per_square_meter (180)");
            cellCombo.Items.Add("feet_per_minute (77)");
            cellCombo.Items.Add("feet_per_second (76)");
            cellCombo.Items.Add("grams_of_water_per_kilogram_dry_air(28)");
            cellCombo.Items.Add("micrometers (194)");
            cellCombo.Items.Add("grams_per_cubic_centimeter (221)");
            cellCombo.Items.Add("grams_per_cubic_meter (217)");
            cellCombo.Items.Add("grams_per_gram (208)");
            cellCombo.Items.Add("grams_per_kilogram (210)");
            cellCombo.Items.Add("grams_per_liter (214)");
            cellCombo.Items.Add("grams_per_milliliter (213)");
            cellCombo.Items.Add("grams_per_square_meter (235)");
            cellCombo.Items.Add("gray (225)");
            cellCombo.Items.Add("hectopascals (133)");
            cellCombo.Items.Add("henrys (171)");
            cellCombo.Items.Add("hertz (27)");
            cellCombo.Items.Add("horsepower (51)");
            cellCombo.Items.Add("hours (71)");
            cellCombo.Items.Add("hundredths_seconds (158)");
            cellCombo.Items.Add("imperial_gallons (81)");
            cellCombo.Items.Add("imperial_gallons_per_minute (86)");
            cellCombo.Items.Add("inches_of_mercury (61)");
            cellCombo.Items.Add("inches_of_water (58)");
            cellCombo.Items.Add("joule_seconds (183)");
            cellCombo.Items.Add("joules (16)");
            cellCombo.Items.Add("joules_per_degree_Kelvin (127)");
            cellCombo.Items.Add("joules_per_kilogram_degree_Kelvin (128)");
            cellCombo.Items.Add("joules_per_kilogram_dry_air (23)");
            cellCombo.Items.Add("kilo_btus (147)");
            cellCombo.Items.Add("kilo_btus_per_hour (157)");
            cellCombo.Items.Add("kilobecquerels (223)");
            cellCombo.Items.Add("kilograms_per_cubic_meter (186)");
            cellCombo.Items.Add("kilograms_per_hour (44)");
            cellCombo.Items.Add("kilograms_per_kilogram (209)");
            cellCombo.Items.Add("kilograms_per_minute (43)");
            cellCombo.Items.Add("kilograms_per_second (42)");
            cellCombo.Items.Add("kilohertz (129)");
            cellCombo.Items.Add("kilohms (122)");
            cellCombo.Items.Add("kilojoules (17)");
            cellCombo.Items.Add("kilojoules_per_degree_Kelvin (151)");
            cellCombo.Items.Add("kilojoules_per_kilogram (125)");
            cellCombo.Items.Add("kilojoules_per_kilogram_dry_air (149)");
            cellCombo.Items.Add("kilometers_per_hour (75)");
            cellCombo.Items.Add("kilopascals (54)");
            cellCombo.Items.Add("kilovolt_amperes (9)");
            cellCombo.Items.Add("kilovolt_amperes_reactive (12)");
            cellCombo.Items.Add("kilovolts (6)");
            cellCombo.Items.Add("kilowatt_hours (19)");
            cellCombo.Items.Add("kilowatt_hours_per_square_foot (138)");
            cellCombo.Items.Add("kilowatt_hours_per_square_meter (137)");
            cellCombo.Items.Add("kilowatt_hours_reactive (204)");
            cellCombo.Items.Add("kilowatts (48)");
            cellCombo.Items.Add("liters (82)");
            cellCombo.Items.Add("liters_per_hour (136)");
            cellCombo.Items.Add("liters_per_minute (88)");
            cellCombo.Items.Add("liters_per_second (87)");
            cellCombo.Items.Add("mega_btus (148)");
            cellCombo.Items.Add("megabecquerels (224)");
            cellCombo.Items.Add("megahertz (130)");
            cellCombo.Items.Add("megajoules (126)");
            cellCombo.Items.Add("megajoules_per_degree_Kelvin (152)");
            cellCombo.Items.Add("megajoules_per_kilogram_dry_air (150)");
            cellCombo.Items.Add("megajoules_per_square_foot (140)");
            cellCombo.Items.Add("megajoules_per_square_meter (139)");
            cellCombo.Items.Add("megavolt_amperes (10)");
            cellCombo.Items.Add("megavolt_amperes_reactive (13)");
            cellCombo.Items.Add("megavolts (7)");
            cellCombo.Items.Add("megawatt_hours (146)");
            cellCombo.Items.Add("megawatt_hours_reactive (205)");
            cellCombo.Items.Add("megawatts (49)");
            cellCombo.Items.Add("megohms (123)");
            cellCombo.Items.Add("meters_per_hour (164)");
            cellCombo.Items.Add("meters_per_minute (163)");
            cellCombo.Items.Add("meters_per_second (74)");
            cellCombo.Items.Add("micrograms_per_cubic_meter (219)");
            cellCombo.Items.Add("micrograms_per_liter (216)");
            cellCombo.Items.Add("microgray (227)");
            cellCombo.Items.Add("microsiemens (190)");
            cellCombo.Items.Add("microsieverts (230)");
            cellCombo.Items.Add("microsieverts_per_hour (231)");
            cellCombo.Items.Add("miles_per_hour (78)");
            cellCombo.Items.Add("milliamperes (2)");
            cellCombo.Items.Add("millibars (134)");
            cellCombo.Items.Add("milligrams(196)");
            cellCombo.Items.Add("kilograms (39)");
            cellCombo.Items.Add("milligrams_per_cubic_meter (218)");
            cellCombo.Items.Add("milligrams_per_gram (211)");
            cellCombo.Items.Add("milligrams_per_kilogram (212)");
            cellCombo.Items.Add("milligrams_per_liter (215)");
            cellCombo.Items.Add("milligray (226)");
            cellCombo.Items.Add("milliliters (197)");
            cellCombo.Items.Add("milliliters_per_second (198)");
            cellCombo.Items.Add("millimeters_of_mercury (59)");
            cellCombo.Items.Add("millimeters_of_water (206)");
            cellCombo.Items.Add("millimeters_per_minute (162)");
            cellCombo.Items.Add("millimeters_per_second (161)");
            cellCombo.Items.Add("milliohms (145)");
            cellCombo.Items.Add("milliseconds (159)");
            cellCombo.Items.Add("millisiemens (202)");
            cellCombo.Items.Add("millisieverts (229)");
            cellCombo.Items.Add("millivolts (124)");
            cellCombo.Items.Add("milliwatts (132)");
            cellCombo.Items.Add("minutes (72)");
            cellCombo.Items.Add("minutes_per_degree_kelvin (236)");
            cellCombo.Items.Add("months (68)");
            cellCombo.Items.Add("nanograms_per_cubic_meter (220)");
            cellCombo.Items.Add("nephelometric_turbidity_unit (233)");
            cellCombo.Items.Add("newton (153)");
            cellCombo.Items.Add("newton_meters (160)");
            cellCombo.Items.Add("newton_seconds (187)");
            cellCombo.Items.Add("newtons_per_meter (188)");
            // This is the text that analog objects show by default, because GetUnitsFromTypeIndex
            // gives them index 95 and GetUnitsFullString formats that as "no_units (95)".
            cellCombo.Items.Add("no_units (95)");
            cellCombo.Items.Add("ohm_meters (172)");
            cellCombo.Items.Add("ohms (4)");
            cellCombo.Items.Add("parts_per_billion (97)");
            cellCombo.Items.Add("parts_per_million (96)");
            cellCombo.Items.Add("pascals (53)");
            cellCombo.Items.Add("per_mille (207)");
            cellCombo.Items.Add("per_minute (100)");
            cellCombo.Items.Add("per_second (101)");
            cellCombo.Items.Add("percent (98)");
            cellCombo.Items.Add("percent_obscuration_per_foot (143)");
            cellCombo.Items.Add("percent_obscuration_per_meter (144)");
            cellCombo.Items.Add("percent_per_second (99)");
            cellCombo.Items.Add("pH (234)");
            cellCombo.Items.Add("pounds_force_per_square_inch (56)");
            cellCombo.Items.Add("pounds_mass_per_hour (46)");
            cellCombo.Items.Add("pounds_mass_per_minute (45)");
            cellCombo.Items.Add("pounds_mass_per_second (119)");
            cellCombo.Items.Add("power_factor (15)");
            cellCombo.Items.Add("psi_per_degree_Fahrenheit (102)");
            cellCombo.Items.Add("radians (103)");
            cellCombo.Items.Add("radians_per_second (184)");
            cellCombo.Items.Add("revolutions_per_minute (104)");
            cellCombo.Items.Add("seconds (73)");
            cellCombo.Items.Add("siemens (173)");
            cellCombo.Items.Add("siemens_per_meter (174)");
            cellCombo.Items.Add("sieverts (228)");
            cellCombo.Items.Add("square_centimeters (116)");
            cellCombo.Items.Add("square_feet (1)");
            cellCombo.Items.Add("square_inches (115)");
            cellCombo.Items.Add("square_meters (0)");
            cellCombo.Items.Add("square_meters_per_Newton (185)");
            cellCombo.Items.Add("teslas (175)");
            cellCombo.Items.Add("therms (21)");
            cellCombo.Items.Add("ton_hours (22)");
            cellCombo.Items.Add("tons (41)");
            cellCombo.Items.Add("grams_per_minute (155)");
            cellCombo.Items.Add("tons_per_hour (156)");
            cellCombo.Items.Add("tons_refrigeration (52)");
            cellCombo.Items.Add("us_gallons (83)");
            cellCombo.Items.Add("us_gallons_per_hour (192)");
            cellCombo.Items.Add("us_gallons_per_minute (89)");
            cellCombo.Items.Add("volt_amperes (8)");
            cellCombo.Items.Add("volt_amperes_reactive (11)");
            cellCombo.Items.Add("volts (5)");
            cellCombo.Items.Add("volts_per_degree_Kelvin (176)");
            cellCombo.Items.Add("volts_per_meter (177)");
            cellCombo.Items.Add("watt_hours (18)");
            cellCombo.Items.Add("watt_hours_reactive (203)");
            cellCombo.Items.Add("watts (47)");
            cellCombo.Items.Add("watts_per_meter_per_degree_Kelvin (189)");
            cellCombo.Items.Add("watts_per_square_meter (35)");
            cellCombo.Items.Add("luxes (37)");
            cellCombo.Items.Add("watts_per_square_meter_degree_kelvin (141)");
            cellCombo.Items.Add("webers (178)");
            cellCombo.Items.Add("weeks (69)");
            cellCombo.Items.Add("years (67)");

            // The same cell instance that was passed in is returned, so callers may either use the
            // result or ignore it.
            return cellCombo;
        }


        internal static BACnetDestination CreateDefaultBACDestination(List<BACnetDestination> destArray)
        {
            BACnetDestination newDest = new BACnetDestination();
            // The name number is the current count of destinations. After a deletion this number
            // can repeat an existing name.
            newDest.Name = "BACDestination_" + destArray.Count;
            // Only the time of day matters. ParseExact puts it on today's date.
            newDest.FromTime = DateTime.ParseExact("00:00:00", "HH:mm:ss", CultureInfo.InvariantCulture);
            // Only the clock time of FromTime and ToTime is meaningful. Both are parsed with the
            // invariant culture and the exact "HH:mm:ss" pattern, so the current culture cannot
            // change them.
            newDest.ToTime = DateTime.ParseExact("23:59:59", "HH:mm:ss", CultureInfo.InvariantCulture);
            // 254 is binary 11111110, with every bit set except the lowest. The value is stored as
            // it is, and the meaning of each bit is left to the code that reads it.
            newDest.ValidDays = 254;
            // A new destination starts with Transitions 0 and unconfirmed notifications. Its
            // recipient type, IP, other address, port and network number are the same as those of
            // a new device from CreateDefaultDevice.
            newDest.Transitions = 0;
            newDest.IssueConfirmedNotifications = false;
            newDest.RecipientType = BacRecipientType.DEVICE;
            newDest.RecipientInstance = 0;
            newDest.RecipientAddressMSTP = 0;
            newDest.RecipientAddressIP = DefaultRecipientIP;
            newDest.RecipientOtherAddress = new byte[] { 255 };
            newDest.RecipientAddressPort = KnownUDPPorts.BACNET_PORT;
            newDest.RecipientNetworkNumber = 0;
            newDest.RecipientID = 0;
            newDest.ProcessID = 0;
            return newDest;
        }

        public static V4ReadWriteMode GetV4ReadWriteMode(BacnetType type)
        {
            // Value objects are checked first and are read-write. Outputs are write-only. Every
            // other type, including LOOP and ACCUM, is read-only.
            if (TypeIsValue(type)) return V4ReadWriteMode.READWRITE;
            // The value check runs first, and the value, output and input sets do not overlap.
            // Example: BO gives WRITE, BV gives READWRITE, and BI, LOOP and UNKNOWN give READ.
            if (TypeIsOutput(type)) return V4ReadWriteMode.WRITE;
            return V4ReadWriteMode.READ;
        }

        public static GroupedComboBoxCell PopulateGroupedUnitsComboBox(GroupedComboBoxCell cellGroup)
        {
            // These member names must equal the anonymous type's property names Value, Display and
            // Group below, because the cell binds to the properties by name.
            cellGroup.ValueMember = "Value";
            cellGroup.DisplayMember = "Display";
            cellGroup.GroupMember = "Group";

            // Each entry binds an integer Value, which is the units index stored on the object, to
            // a "name (index)" Display text. The Value -1 stands for "-", no units selected.
            cellGroup.DataSource = new BindingSource(new[]
            {
                new {Group = "", Value = 95 ,Display = "no_units (95)" , Order = ""},
                new {Group = "", Value = -1 ,Display = "-" , Order = ""},

                //Area
                new {Group = "Area", Value = 0 ,Display = "square_meters (0)" , Order = ""},
                new {Group = "Area", Value = 116 ,Display = "square_centimeters (116)" , Order = ""},
                new {Group = "Area", Value = 1 ,Display = "square_feet (1)" , Order = ""},
                new {Group = "Area", Value = 115 ,Display = "square_inches (115)" , Order = ""},

                //Currency
                new {Group = "Currency", Value = 105 ,Display = "currency1 (105)" , Order = ""},
                new {Group = "Currency", Value = 106 ,Display = "currency2 (106)" , Order = ""},
                new {Group = "Currency", Value = 107 ,Display = "currency3 (107)" , Order = ""},
                new {Group = "Currency", Value = 108 ,Display = "currency4 (108)" , Order = ""},
                new {Group = "Currency", Value = 109 ,Display = "currency5 (109)" , Order = ""},
                new {Group = "Currency", Value = 110 ,Display = "currency6 (110)" , Order = ""},
                new {Group = "Currency", Value = 111 ,Display = "currency7 (111)" , Order = ""},
                new {Group = "Currency", Value = 112 ,Display = "currency8 (112)" , Order = ""},
                new {Group = "Currency", Value = 113 ,Display = "currency9 (113)" , Order = ""},
                new {Group = "Currency", Value = 114 ,Display = "currency10 (114)" , Order = ""},

                //Electrical
                new {Group = "Electrical", Value = 2 ,Display = "milliamperes (2)" , Order = ""},
                new {Group = "Electrical", Value = 3 ,Display = "amperes (3)" , Order = ""},
                new {Group = "Electrical", Value = 167 ,Display = "amperes_per_meter (167)" , Order = ""},
                new {Group = "Electrical", Value = 168 ,Display = "amperes_per_square_meter (168)" , Order = ""},
                new {Group = "Electrical", Value = 169 ,Display = "ampere_square_meters (169)" , Order = ""},
                new {Group = "Electrical", Value = 199 ,Display = "decibels (199)" , Order = ""},
                new {Group = "Electrical", Value = 200 ,Display = "decibels_millivolt (200)" , Order = ""},
                new {Group = "Electrical", Value = 201 ,Display = "decibels_volt (201)" , Order = ""},
                new {Group = "Electrical", Value = 170 ,Display = "farads (170)" , Order = ""},
                new {Group = "Electrical", Value = 171 ,Display = "henrys (171)" , Order = ""},
                new {Group = "Electrical", Value = 4 ,Display = "ohms (4)" , Order = ""},
                new {Group = "Electrical", Value = 172 ,Display = "ohm_meters (172)" , Order = ""},
                new {Group = "Electrical", Value = 145 ,Display = "milliohms (145)" , Order = ""},
                new {Group = "Electrical", Value = 122 ,Display = "kilohms (122)" , Order = ""},
                new {Group = "Electrical", Value = 123 ,Display = "megohms (123)" , Order = ""},
                new {Group = "Electrical", Value = 190 ,Display = "microsiemens (190)" , Order = ""},
                new {Group = "Electrical", Value = 202 ,Display = "millisiemens (202)" , Order = ""},
                new {Group = "Electrical", Value = 173 ,Display = "siemens (173)" , Order = ""},
                new {Group = "Electrical", Value = 174 ,Display = "siemens_per_meter (174)" , Order = ""},
                new {Group = "Electrical", Value = 175 ,Display = "teslas (175)" , Order = ""},
                new {Group = "Electrical", Value = 5 ,Display = "volts (5)" , Order = ""},
                new {Group = "Electrical", Value = 124 ,Display = "millivolts (124)" , Order = ""},
                new {Group = "Electrical", Value = 6 ,Display = "kilovolts (6)" , Order = ""},
                new {Group = "Electrical", Value = 7 ,Display = "megavolts (7)" , Order = ""},
                new {Group = "Electrical", Value = 8 ,Display = "volt_amperes (8)" , Order = ""},
                new {Group = "Electrical", Value = 9 ,Display = "kilovolt_amperes (9)" , Order = ""},
                new {Group = "Electrical", Value = 10 ,Display = "megavolt_amperes (10)" , Order = ""},
                new {Group = "Electrical", Value = 11 ,Display = "volt_amperes_reactive (11)" , Order = ""},
                new {Group = "Electrical", Value = 12 ,Display = "kilovolt_amperes_reactive (12)" , Order = ""},
                new {Group = "Electrical", Value = 13 ,Display = "megavolt_amperes_reactive (13)" , Order = ""},
                new {Group = "Electrical", Value = 176 ,Display = "volts_per_degree_Kelvin (176)" , Order = ""},
                new {Group = "Electrical", Value = 177 ,Display = "volts_per_meter (177)" , Order = ""},
                new {Group = "Electrical", Value = 14 ,Display = "degrees_phase (14)" , Order = ""},
                new {Group = "Electrical", Value = 15 ,Display = "power_factor (15)" , Order = ""},
                new {Group = "Electrical", Value = 178 ,Display = "webers (178)" , Order = ""},

                //Energy
                new {Group = "Energy", Value = 16 ,Display = "joules (16)" , Order = ""},
                new {Group = "Energy", Value = 17 ,Display = "kilojoules (17)" , Order = ""},
                new {Group = "Energy", Value = 125 ,Display = "kilojoules_per_kilogram (125)" , Order = ""},
                new {Group = "Energy", Value = 126 ,Display = "megajoules (126)" , Order = ""},
                new {Group = "Energy", Value = 18 ,Display = "watt_hours (18)" , Order = ""},
                new {Group = "Energy", Value = 19 ,Display = "kilowatt_hours (19)" , Order = ""},
                new {Group = "Energy", Value = 146 ,Display = "megawatt_hours (146)" , Order = ""},
                new {Group = "Energy", Value = 203 ,Display = "watt_hours_reactive (203)" , Order = ""},
                new {Group = "Energy", Value = 204 ,Display = "kilowatt_hours_reactive (204)" , Order = ""},
                new {Group = "Energy", Value = 205 ,Display = "megawatt_hours_reactive (205)" , Order = ""},
                new {Group = "Energy", Value = 20 ,Display = "btus (20)" , Order = ""},
                new {Group = "Energy", Value = 147 ,Display = "kilo_btus (147)" , Order = ""},
                new {Group = "Energy", Value = 148 ,Display = "mega_btus (148)" , Order = ""},
                new {Group = "Energy", Value = 21 ,Display = "therms (21)" , Order = ""},
                new {Group = "Energy", Value = 22 ,Display = "ton_hours (22)" , Order = ""},

                //Enthalpy
                new {Group = "Enthalpy", Value = 23 ,Display = "joules_per_kilogram_dry_air (23)" , Order = ""},
                new {Group = "Enthalpy", Value = 149 ,Display = "kilojoules_per_kilogram_dry_air (149)" , Order = ""},
                new {Group = "Enthalpy", Value = 150 ,Display = "megajoules_per_kilogram_dry_air (150)" , Order = ""},
                new {Group = "Enthalpy", Value = 24 ,Display = "btus_per_pound_dry_air (24)" , Order = ""},
                new {Group = "Enthalpy", Value = 117 ,Display = "btus_per_pound (117)" , Order = ""},

                //Entropy
                new {Group = "Entropy", Value = 127 ,Display = "joules_per_degree_Kelvin (127)" , Order = ""},
                new {Group = "Entropy", Value = 151 ,Display = "kilojoules_per_degree_Kelvin (151)" , Order = ""},
                new {Group = "Entropy", Value = 152 ,Display = "megajoules_per_degree_Kelvin (152)" , Order = ""},

                //Force
                new {Group = "Force", Value = 153 ,Display = "newton (153)" , Order = ""},

                //Frequency
                new {Group = "Frequency", Value = 25 ,Display = "cycles_per_hour (25)" , Order = ""},
                new {Group = "Frequency", Value = 26 ,Display = "cycles_per_minute (26)" , Order = ""},
                new {Group = "Frequency", Value = 27 ,Display = "hertz (27)" , Order = ""},
                new {Group = "Frequency", Value = 129 ,Display = "kilohertz (129)" , Order = ""},
                new {Group = "Frequency", Value = 130 ,Display = "megahertz (130)" , Order = ""},
                new {Group = "Frequency", Value = 131 ,Display = "per_hour (131)" , Order = ""},

                //Humidity
                new {Group = "Humidity", Value = 28 ,Display = "grams_of_water_per_kilogram_dry_air (28)" , Order = ""},
                new {Group = "Humidity", Value = 29 ,Display = "percent_relative_humidity (29)" , Order = ""},

                //Length
                new {Group = "Length", Value = 194 ,Display = "micrometers (194)" , Order = ""},
                new {Group = "Length", Value = 30 ,Display = "millimeters (30)" , Order = ""},
                new {Group = "Length", Value = 118 ,Display = "centimeters (118)" , Order = ""},
                new {Group = "Length", Value = 193 ,Display = "kilometers (193)" , Order = ""},
                new {Group = "Length", Value = 31 ,Display = "meters (31)" , Order = ""},
                new {Group = "Length", Value = 32 ,Display = "inches (32)" , Order = ""},
                new {Group = "Length", Value = 33 ,Display = "feet (33)" , Order = ""},

                //Light
                new {Group = "Light", Value = 179 ,Display = "candelas (179)" , Order = ""},
                new {Group = "Light", Value = 180 ,Display = "candelas_per_square_meter (180)" , Order = ""},
                new {Group = "Light", Value = 34 ,Display = "watts_per_square_foot (34)" , Order = ""},
                new {Group = "Light", Value = 35 ,Display = "watts_per_square_meter (35)" , Order = ""},
                new {Group = "Light", Value = 36 ,Display = "lumens (36)" , Order = ""},
                new {Group = "Light", Value = 37 ,Display = "luxes (37)" , Order = ""},
                new {Group = "Light", Value = 38 ,Display = "foot_candles (38)" , Order = ""},

                //Mass
                new {Group = "Mass", Value = 196 ,Display = "milligrams (196)" , Order = ""},
                new {Group = "Mass", Value = 195 ,Display = "grams (195)" , Order = ""},
                new {Group = "Mass", Value = 39 ,Display = "kilograms (39)" , Order = ""},
                new {Group = "Mass", Value = 40 ,Display = "pounds_mass (40)" , Order = ""},
                new {Group = "Mass", Value = 41 ,Display = "tons (41)" , Order = ""},

                //Flow
                new {Group = "Flow", Value = 154 ,Display = "grams_per_second (154)" , Order = ""},
                new {Group = "Flow", Value = 155 ,Display = "grams_per_minute (155)" , Order = ""},
                new {Group = "Flow", Value = 42 ,Display = "kilograms_per_second (42)" , Order = ""},
                new {Group = "Flow", Value = 43 ,Display = "kilograms_per_minute (43)" , Order = ""},
                new {Group = "Flow", Value = 44 ,Display = "kilograms_per_hour (44)" , Order = ""},
                new {Group = "Flow", Value = 119 ,Display = "pounds_mass_per_second (119)" , Order = ""},
                new {Group = "Flow", Value = 45 ,Display = "pounds_mass_per_minute (45)" , Order = ""},
                new {Group = "Flow", Value = 46 ,Display = "pounds_mass_per_hour (46)" , Order = ""},
                new {Group = "Flow", Value = 156 ,Display = "tons_per_hour (156)" , Order = ""},

                //Power
                new {Group = "Power", Value = 132 ,Display = "milliwatts (132)" , Order = ""},
                new {Group = "Power", Value = 47 ,Display = "watts (47)" , Order = ""},
                new {Group = "Power", Value = 48 ,Display = "kilowatts (48)" , Order = ""},
                new {Group = "Power", Value = 49 ,Display = "megawatts (49)" , Order = ""},
                new {Group = "Power", Value = 50 ,Display = "btus_per_hour (50)" , Order = ""},
                new {Group = "Power", Value = 157 ,Display = "kilo_btus_per_hour (157)" , Order = ""},
                new {Group = "Power", Value = 51 ,Display = "horsepower (51)" , Order = ""},
                new {Group = "Power", Value = 52 ,Display = "tons_refrigeration (52)" , Order = ""},

                //Pressure
                new {Group = "Pressure", Value = 53 ,Display = "pascals (53)" , Order = ""},
                new {Group = "Pressure", Value = 133 ,Display = "hectopascals (133)" , Order = ""},
                new {Group = "Pressure", Value = 54 ,Display = "kilopascals (54)" , Order = ""},
                new {Group = "Pressure", Value = 134 ,Display = "millibars (134)" , Order = ""},
                new {Group = "Pressure", Value = 55 ,Display = "bars (55)" , Order = ""},
                new {Group = "Pressure", Value = 56 ,Display = "pounds_force_per_square_inch (56)" , Order = ""},
                new {Group = "Pressure", Value = 206 ,Display = "millimeters_of_water (206)" , Order = ""},
                new {Group = "Pressure", Value = 57 ,Display = "centimeters_of_water (57)" , Order = ""},
                new {Group = "Pressure", Value = 58 ,Display = "inches_of_water (58)" , Order = ""},
                new {Group = "Pressure", Value = 59 ,Display = "millimeters_of_mercury (59)" , Order = ""},
                new {Group = "Pressure", Value = 60 ,Display = "centimeters_of_mercury (60)" , Order = ""},
                new {Group = "Pressure", Value = 61 ,Display = "inches_of_mercury (61)" , Order = ""},

                //Temperature
                new {Group = "Temperature", Value = 62 ,Display = "degrees_Celsius (62)" , Order = ""},
                new {Group = "Temperature", Value = 63 ,Display = "degrees_Kelvin (63)" , Order = ""},
                new {Group = "Temperature", Value = 181 ,Display = "degrees_Kelvin_per_hour (181)" , Order = ""},
                new {Group = "Temperature", Value = 182 ,Display = "degrees_Kelvin_per_minute (182)" , Order = ""},
                new {Group = "Temperature", Value = 64 ,Display = "degrees_Fahrenheit (64)" , Order = ""},
                new {Group = "Temperature", Value = 65 ,Display = "degree_days_Celsius (65)" , Order = ""},
                new {Group = "Temperature", Value = 66 ,Display = "degree_days_Fahrenheit (66)" , Order = ""},
                new {Group = "Temperature", Value = 120 ,Display = "delta_degrees_Fahrenheit (120)" , Order = ""},
                new {Group = "Temperature", Value = 121 ,Display = "delta_degrees_Kelvin (121)" , Order = ""},

                //Time
                new {Group = "Time", Value = 67 ,Display = "years (67)" , Order = ""},
                new {Group = "Time", Value = 68 ,Display = "months (68)" , Order = ""},
                new {Group = "Time", Value = 69 ,Display = "weeks (69)" , Order = ""},
                new {Group = "Time", Value = 70 ,Display = "days (70)" , Order = ""},
                new {Group = "Time", Value = 71 ,Display = "hours (71)" , Order = ""},
                new {Group = "Time", Value = 72 ,Display = "minutes (72)" , Order = ""},
                new {Group = "Time", Value = 73 ,Display = "seconds (73)" , Order = ""},
                new {Group = "Time", Value = 158 ,Display = "hundredths_seconds (158)" , Order = ""},
                new {Group = "Time", Value = 159 ,Display = "milliseconds (159)" , Order = ""},

                //Torque
                new {Group = "Torque", Value = 160 ,Display = "newton_meters (160)" , Order = ""},

                //Velocity
                new {Group = "Velocity", Value = 161 ,Display = "millimeters_per_second (161)" , Order = ""},
                new {Group = "Velocity", Value = 162 ,Display = "millimeters_per_minute (162)" , Order = ""},
                new {Group = "Velocity", Value = 74 ,Display = "meters_per_second (74)" , Order = ""},
                new {Group = "Velocity", Value = 163 ,Display = "meters_per_minute (163)" , Order = ""},
                new {Group = "Velocity", Value = 164 ,Display = "meters_per_hour (164)" , Order = ""},
                new {Group = "Velocity", Value = 75 ,Display = "kilometers_per_hour (75)" , Order = ""},
                new {Group = "Velocity", Value = 76 ,Display = "feet_per_second (76)" , Order = ""},
                new {Group = "Velocity", Value = 77 ,Display = "feet_per_minute (77)" , Order = ""},
                new {Group = "Velocity", Value = 78 ,Display = "miles_per_hour (78)" , Order = ""},

                //Volume
                new {Group = "Volume", Value = 79 ,Display = "cubic_feet (79)" , Order = ""},
                new {Group = "Volume", Value = 80 ,Display = "cubic_meters (80)" , Order = ""},
                new {Group = "Volume", Value = 81 ,Display = "imperial_gallons (81)" , Order = ""},
                new {Group = "Volume", Value = 197 ,Display = "milliliters (197)" , Order = ""},
                new {Group = "Volume", Value = 82 ,Display = "liters (82)" , Order = ""},
                new {Group = "Volume", Value = 83 ,Display = "us_gallons (83)" , Order = ""},

                //Flow
                new {Group = "Flow", Value = 142 ,Display = "cubic_feet_per_second (142)" , Order = ""},
                new {Group = "Flow", Value = 84 ,Display = "cubic_feet_per_minute (84)" , Order = ""},
                new {Group = "Flow", Value = 191 ,Display = "cubic_feet_per_hour (191)" , Order = ""},
                new {Group = "Flow", Value = 85 ,Display = "cubic_meters_per_second (85)" , Order = ""},
                new {Group = "Flow", Value = 165 ,Display = "cubic_meters_per_minute (165)" , Order = ""},
                new {Group = "Flow", Value = 135 ,Display = "cubic_meters_per_hour (135)" , Order = ""},
                new {Group = "Flow", Value = 86 ,Display = "imperial_gallons_per_minute (86)" , Order = ""},
                new {Group = "Flow", Value = 198 ,Display = "milliliters_per_second (198)" , Order = ""},
                new {Group = "Flow", Value = 87 ,Display = "liters_per_second (87)" , Order = ""},
                new {Group = "Flow", Value = 88 ,Display = "liters_per_minute (88)" , Order = ""},
                new {Group = "Flow", Value = 136 ,Display = "liters_per_hour (136)" , Order = ""},
                new {Group = "Flow", Value = 89 ,Display = "us_gallons_per_minute (89)" , Order = ""},
                new {Group = "Flow", Value = 192 ,Display = "us_gallons_per_hour (192)" , Order = ""},

                //Others
                new {Group = "Others", Value = 90 ,Display = "degrees_angular (90)" , Order = ""},
                new {Group = "Others", Value = 91 ,Display = "degrees_Celsius_per_hour (91)" , Order = ""},
                new {Group = "Others", Value = 92 ,Display = "degrees_Celsius_per_minute (92)" , Order = ""},
                new {Group = "Others", Value = 93 ,Display = "degrees_Fahrenheit_per_hour (93)" , Order = ""},
                new {Group = "Others", Value = 94 ,Display = "degrees_Fahrenheit_per_minute (94)" , Order = ""},
                new {Group = "Others", Value = 183 ,Display = "joule_seconds (183)" , Order = ""},
                new {Group = "Others", Value = 186 ,Display = "kilograms_per_cubic_meter (186)" , Order = ""},
                new {Group = "Others", Value = 137 ,Display = "kilowatt_hours_per_square_meter (137)" , Order = ""},
                new {Group = "Others", Value = 138 ,Display = "kilowatt_hours_per_square_foot (138)" , Order = ""},
                new {Group = "Others", Value = 139 ,Display = "megajoules_per_square_meter (139)" , Order = ""},
                new {Group = "Others", Value = 140 ,Display = "megajoules_per_square_foot (140)" , Order = ""},
                new {Group = "Others", Value = 187 ,Display = "newton_seconds (187)" , Order = ""},
                new {Group = "Others", Value = 188 ,Display = "newtons_per_meter (188)" , Order = ""},
                new {Group = "Others", Value = 96 ,Display = "parts_per_million (96)" , Order = ""},
                new {Group = "Others", Value = 97 ,Display = "parts_per_billion (97)" , Order = ""},
                new {Group = "Others", Value = 98 ,Display = "percent (98)" , Order = ""},
                new {Group = "Others", Value = 143 ,Display = "percent_obscuration_per_foot (143)" , Order = ""},
                new {Group = "Others", Value = 144 ,Display = "percent_obscuration_per_meter (144)" , Order = ""},
                new {Group = "Others", Value = 99 ,Display = "percent_per_second (99)" , Order = ""},
                new {Group = "Others", Value = 100 ,Display = "per_minute (100)" , Order = ""},
                new {Group = "Others", Value = 101 ,Display = "per_second (101)" , Order = ""},
                new {Group = "Others", Value = 102 ,Display = "psi_per_degree_Fahrenheit (102)" , Order = ""},
                new {Group = "Others", Value = 103 ,Display = "radians (103)" , Order = ""},
                new {Group = "Others", Value = 184 ,Display = "radians_per_second (184)" , Order = ""},
                new {Group = "Others", Value = 104 ,Display = "revolutions_per_minute (104)" , Order = ""},
                new {Group = "Others", Value = 185 ,Display = "square_meters_per_Newton (185)" , Order = ""},
                new {Group = "Others", Value = 189 ,Display = "watts_per_meter_per_degree_Kelvin (189)" , Order = ""},
                new {Group = "Others", Value = 141 ,Display = "watts_per_square_meter_degree_kelvin (141)" , Order = ""},
                new {Group = "Others", Value = 207 ,Display = "per_mille (207)" , Order = ""},
                new {Group = "Others", Value = 208 ,Display = "grams_per_gram (208)" , Order = ""},
                new {Group = "Others", Value = 209 ,Display = "kilograms_per_kilogram (209)" , Order = ""},
                new {Group = "Others", Value = 210 ,Display = "grams_per_kilogram (210)" , Order = ""},
                new {Group = "Others", Value = 211 ,Display = "milligrams_per_gram (211)" , Order = ""},
                new {Group = "Others", Value = 212 ,Display = "milligrams_per_kilogram (212)" , Order = ""},
                new {Group = "Others", Value = 213 ,Display = "grams_per_milliliter (213)" , Order = ""},
                new {Group = "Others", Value = 214 ,Display = "grams_per_liter (214)" , Order = ""},
                new {Group = "Others", Value = 215 ,Display = "milligrams_per_liter (215)" , Order = ""},
                new {Group = "Others", Value = 216 ,Display = "micrograms_per_liter (216)" , Order = ""},
                new {Group = "Others", Value = 217 ,Display = "grams_per_cubic_meter (217)" , Order = ""},
                new {Group = "Others", Value = 218 ,Display = "milligrams_per_cubic_meter (218)" , Order = ""},
                new {Group = "Others", Value = 219 ,Display = "micrograms_per_cubic_meter (219)" , Order = ""},
                new {Group = "Others", Value = 220 ,Display = "nanograms_per_cubic_meter (220)" , Order = ""},
                new {Group = "Others", Value = 221 ,Display = "grams_per_cubic_centimeter (221)" , Order = ""},
                new {Group = "Others", Value = 222 ,Display = "becquerels (222)" , Order = ""},
                new {Group = "Others", Value = 223 ,Display = "kilobecquerels (223)" , Order = ""},
                new {Group = "Others", Value = 224 ,Display = "megabecquerels (224)" , Order = ""},
                new {Group = "Others", Value = 225 ,Display = "gray (225)" , Order = ""},
                new {Group = "Others", Value = 226 ,Display = "milligray (226)" , Order = ""},
                new {Group = "Others", Value = 227 ,Display = "microgray (227)" , Order = ""},
                new {Group = "Others", Value = 228 ,Display = "sieverts (228)" , Order = ""},
                new {Group = "Others", Value = 229 ,Display = "millisieverts (229)" , Order = ""},
                new {Group = "Others", Value = 230 ,Display = "microsieverts (230)" , Order = ""},
                new {Group = "Others", Value = 231 ,Display = "microsieverts_per_hour (231)" , Order = ""},
                new {Group = "Others", Value = 232 ,Display = "decibels_a (232)" , Order = ""},
                new {Group = "Others", Value = 233 ,Display = "nephelometric_turbidity_unit (233)" , Order = ""},
                new {Group = "Others", Value = 234 ,Display = "pH (234)" , Order = ""},
                new {Group = "Others", Value = 235 ,Display = "grams_per_square_meter (235)" , Order = ""},
                new {Group = "Others", Value = 236 ,Display = "minutes_per_degree_kelvin (236)" , Order = ""},
            }, string.Empty);

            // string.Empty as the data member binds the BindingSource to the array itself. Each
            // Display text has the same "name (index)" form as GetUnitsFullString, and each Value
            // is the integer index.
            return cellGroup;
        }

        /// <summary>
        /// Populates the types combo box.
        /// </summary>
        /// <param name="cellCombo">The cell combo.</param>
        /// <param name="special"></param>
        /// <param name="customTypesList"></param>
        /// <returns></returns>
        public static DataGridViewComboBoxCell PopulateTypesComboBox(DataGridViewComboBoxCell cellCombo, bool special = false, List<BacnetType> customTypesList = null)
        {
            // A non-null custom list, even an empty one, replaces the defaults entirely. An empty
            // list adds no items to the cell.
            if(customTypesList == null)
            {
                // Without a custom list, the nine analog, binary and multistate types are offered.
                // LOOP and ACCUM are added only when special is true.
                customTypesList = GetDefaultTypesList(special);
            }

            foreach (var item in customTypesList)
            {
                // Each type becomes its "number: abbreviation" short string, which
                // ValidTypeFromString parses back. A type that has no short string adds an empty
                // item.
                cellCombo.Items.Add(GetStringFromBACnetType(item));
            }
            return cellCombo;
        }

        private static List<BacnetType> GetDefaultTypesList(bool special)
        {
            // The order in which types are added here is the order in which the combo lists them,
            // starting with AI.
            List<BacnetType> res = new List<BacnetType>();
            res.Add(BacnetType.AI);
            res.Add(BacnetType.AO);
            res.Add(BacnetType.AV);
            res.Add(BacnetType.BI);
            res.Add(BacnetType.BO);
            res.Add(BacnetType.BV);
            res.Add(BacnetType.MI);
            res.Add(BacnetType.MO);
            res.Add(BacnetType.MV);
            if (special)
            {
                // LOOP and ACCUM are added after the nine server-supported types, so they always
                // come last in the list.
                res.Add(BacnetType.LOOP);
                res.Add(BacnetType.ACCUM);
            }

            return res;
        }


        /// <summary>
        /// Created the X value couple to use within the UDP Signalviewer
        /// </summary>
        /// <param name="bacObject"></param>
        /// <param name="valueString"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(BACNetSrvObject bacObject, string valueString, string priority)
        {
            // The try covers the whole method. A conversion error, a null valueString or a missing
            // open form all end in "" rather than an exception.
            try
            {
                // xValue stays "" for types that none of the branches handle, such as LOOP or
                // ACCUM server objects. For those types "" is returned without a message.
                String xValue = "";
                float result = 0;
                int resultInt = 0;
                // The object ID is written as 8 hex digits, zero-padded. Example: 8388618 becomes
                // "0080000A", and the line reads "0080000A=<value>;<priority>".
                string objID = bacObject.ObjectID.ToString("X");
                objID = objID.PadLeft(8, '0');
                // The text NULL, in any letter case, is passed through for every type without
                // range checks. This relinquishes the value at the given priority.
                if (valueString.ToUpper() == "NULL")
                {
                    // Example: ID "0080000A" with "null" and priority "8" gives "0080000A=NULL;8".
                    // Neither the priority nor the type is checked on this path.
                    xValue = objID + "=NULL;" + priority;
                }
                else
                {
                    if (ObjectIsAnalog(bacObject))
                    {
                        // Each rejected value shows a message box owned by the first open form and
                        // returns "". Callers treat "" as "do not send".
                        if (!Single.TryParse(valueString, out result))
                        {
                            // Application.OpenForms[0] is the first form in the open-forms
                            // collection. With no form open, indexing it throws, and the catch
                            // below returns "" without showing anything.
                            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_bac_invalidAnalog, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return "";
                        }
                        // float.ToString follows the current culture, so a decimal comma is turned
                        // into a point before sending.
                        xValue = objID + "=" + result.ToString().Replace(",", ".") + ";" + priority;
                    }
                    else if (ObjectIsBinary(bacObject))
                    {
                        // Non-numeric text throws here. The catch below turns that into an empty
                        // result without showing a message.
                        resultInt = Convert.ToInt32(valueString);
                        // Example: "1" is accepted, while "2" shows the binary message and returns
                        // "". "1.0" throws in Convert.ToInt32 and returns "" from the catch
                        // without a message.
                        if (resultInt != 0 && resultInt != 1)
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_invalidBinary, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return "";
                        }
                        // Only the integer form is written back, so input "01" is sent as "1".
                        xValue = objID + "=" + resultInt.ToString() + ";" + priority;
                    }
                    else if (ObjectIsMultistate(bacObject))
                    {
                        // Convert.ToInt32 accepts a sign and surrounding spaces, so "-3" parses
                        // and is then rejected by the range check below with the multistate
                        // message.
                        resultInt = Convert.ToInt32(valueString);
                        // Multistate values are checked against 1..65535; 0 is rejected.
                        if (resultInt < 1 || resultInt > 65535)
                        {
                            MetroMessageBox.Show(Application.OpenForms[0], Resources.message_bac_invalidMultistate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return "";
                        }
                        // Example: an object whose ObjectID is 0x04C00005 with value "3" and
                        // priority "16" gives "04C00005=3;16".
                        xValue = objID + "=" + resultInt.ToString() + ";" + priority;
                    }
                }

                return xValue;
            }
            catch
            {
                // The exception is swallowed without logging, so the caller sees the same "" as
                // for a value that was rejected with a message.
                return "";
            }
        }

        /// <summary>
        /// Used in the UDP VALUE comand when a existing object within config is to be populated with a determined value. <br/>
        /// PLEASE keep in mind that when adding BACnet Objects on an application, the priority MUST BE "0-16" since it is how V3 handles working directly with BAC protocol.
        /// </summary>
        /// <param name="bacObject"></param>
        /// <param name="valueString"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(BACNetClientObject bacObject, int idx, string valueString, string priority)
        {
            try
            {
                String xValue = "";
                float result = 0;
                int resultInt = 0;
                // This overload builds the ID from idx rather than from the object, and has no
                // NULL branch.
                string objID = idx.ToString("X");
                // Example: idx 10 gives "0000000A". The object's own ObjectID is not read in this
                // overload.
                objID = objID.PadLeft(8, '0');

                // Without a NULL branch, the text "NULL" for an analog object fails TryParse and
                // shows the analog message. For binary or multistate objects it throws and returns
                // "" silently.
                if (ObjectIsAnalog(bacObject))
                {
                    if (!Single.TryParse(valueString, out result))
                    {
                        MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_bac_invalidAnalog, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    xValue = objID + "=" + result.ToString().Replace(",", ".") + ";" + priority;
                }
                else if (ObjectIsBinary(bacObject))
                {
                    resultInt = Convert.ToInt32(valueString);
                    if (resultInt != 0 && resultInt != 1)
                    {
                        MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_bac_invalidBinary, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    xValue = objID + "=" + resultInt.ToString() + ";" + priority;
                }
                else if (ObjectIsMultistate(bacObject) || bacObject.typeIndex == BacnetType.LOOP || bacObject.typeIndex == BacnetType.ACCUM)
                {
                    // LOOP and ACCUM values go through the multistate rules here. A value of 0 or
                    // above 65535 is rejected for them too, and fractional text such as "2.5"
                    // throws into the catch.
                    resultInt = Convert.ToInt32(valueString);
                    if (resultInt < 1 || resultInt > 65535)
                    {

                        MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Resources.message_bac_invalidMultistate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    xValue = objID + "=" + resultInt.ToString() + ";" + priority;
                }
                // Types outside the handled groups return "" without a message.
                return xValue;
            }
            catch
            {
                return "";
            }
        }

        public static string GetInstanceString(int bacInstance)
        {
            // This is the inverse of ParseBacInstance: -1 is shown as "-".
            if (bacInstance == -1)
            {
                return "-";
            }
            // Other negative values are written as plain digits, for example -2 gives "-2".
            // ParseBacInstance reads such text back unchanged, so only -1 takes part in the "-"
            // round trip.
            return bacInstance.ToString();
        }

        internal static bool TypeIsOutput(BacnetType type)
        {
            switch (type)
            {
                case BacnetType.AO:
                case BacnetType.BO:
                case BacnetType.MO:
                    return true;
            }
            return false;
        }

        internal static bool TypeIsInput(BacnetType type)
        {
            switch (type)
            {
                // The ACCUM and LOOP labels below share this return, so all five types give true.
                case BacnetType.AI:
                case BacnetType.BI:
                case BacnetType.MI:
                // LOOP and ACCUM count as inputs here, although the object-level ObjectIsInput
                // does not include them.
                case BacnetType.ACCUM:
                case BacnetType.LOOP:
                    return true;
            }
            return false;
        }

        internal static bool TypeIsValue(BacnetType type)
        {
            switch (type)
            {
                case BacnetType.AV:
                case BacnetType.BV:
                case BacnetType.MV:
                    return true;
            }
            return false;
        }

        internal static bool TypeIsBinary(BacnetType type)
        {
            return (type == BacnetType.BI || type == BacnetType.BO || type == BacnetType.BV);
        }

        internal static bool TypeIsBinary(BacnetType? type)
        {
            // Under the lifted comparison a null argument equals none of the three members, so
            // this nullable overload returns false for null. TypeIsMultistate(BacnetType?) behaves
            // the same way.
            return (type == BacnetType.BI || type == BacnetType.BO || type == BacnetType.BV);
        }

        internal static bool TypeIsAnalog(BacnetType type)
        {
            // Analog has only this non-nullable overload. A BacnetType? value must be unwrapped
            // before it is passed in.
            return (type == BacnetType.AI || type == BacnetType.AO || type == BacnetType.AV);
        }

        internal static bool TypeIsMultistate(BacnetType type)
        {
            return (type == BacnetType.MI || type == BacnetType.MO || type == BacnetType.MV);
        }

        internal static bool TypeIsMultistate(BacnetType? type)
        {
            // Example: null gives false, MV gives true, and BV gives false.
            return (type == BacnetType.MI || type == BacnetType.MO || type == BacnetType.MV);
        }

        /// <summary>
        /// Gets the index of the units from full string.
        /// </summary>
        /// <param name="formattedValue">The formatted value.</param>
        /// <returns></returns>
        public static int GetIndexUnitsFromFull(string formattedValue)
        {
            try
            {
                // Only "-" is handled before parsing. Empty text makes Substring throw, and the
                // catch gives the same -1.
                if (formattedValue == "-")
                {
                    return -1;
                }
                // The last character, expected to be ")", is dropped and the number after "(" is
                // parsed. Example: "amperes (3)" gives "amperes (3", then "3", then 3. Any parse
                // failure returns -1, the same as "-".
                string value = formattedValue.Substring(0, formattedValue.Length - 1);
                // IndexOf gives -1 when there is no "(", and the + 1 turns that into 0, so the
                // whole trimmed text is then parsed as the number.
                int index = value.IndexOf('(') + 1;
                // Example: "centimeters(118)" is trimmed to "centimeters(118", the "(" is found at
                // 11, and "118" is parsed as 118.
                return Convert.ToInt32(value.Substring(index));
            }
            catch
            {
                return -1;
            }
        }



        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<BACNetSrvObject> tempBacObjects, List<int> changedObjects, bool isFilter)
        {
            // Every object is visited once per call. Because objects are recognised in
            // changedObjects by ConfigID, ConfigIDs must be unique within tempBacObjects, or
            // remapping one object would block another.
            for (int i = 0; i < tempBacObjects.Count; i++)
            {
                // changedObjects records every object already remapped in this batch. When several
                // renumberings run in sequence, such as 1→2 then 2→1, an object moved by the first
                // call is not moved back by the second. Callers must share one list across the
                // whole batch.
                if (!changedObjects.Contains(tempBacObjects[i].ConfigID))
                {
                    // isFilter chooses which list is rewritten: FilterIDs when true, OperationIDs
                    // when false. The other list of each object is left untouched in this call.
                    if (isFilter)
                    {
                        for (int c = 0; c < tempBacObjects[i].FilterIDs.Count; c++)
                        {
                            if (tempBacObjects[i].FilterIDs[c].ConversionIndex == oldIndex)
                            {
                                ConversionId item = tempBacObjects[i].FilterIDs[c];
                                // The new index is narrowed to short. Values outside the short
                                // range wrap.
                                item.ConversionIndex = (short)newIndex;
                                // The modified element is written back into the list by position
                                // so the list holds the new ConversionIndex.
                                tempBacObjects[i].FilterIDs[c] = item;
                                // The inner loop goes on after a match, so every matching entry of
                                // this object is rewritten. An object with several matches adds
                                // its ConfigID several times, and the extra copies do not change
                                // later Contains checks.
                                changedObjects.Add(tempBacObjects[i].ConfigID);
                            }
                        }
                    }
                    else
                    {
                        for (int c = 0; c < tempBacObjects[i].OperationIDs.Count; c++)
                        {
                            if (tempBacObjects[i].OperationIDs[c].ConversionIndex == oldIndex)
                            {
                                ConversionId item = tempBacObjects[i].OperationIDs[c];
                                // Operation entries are narrowed to short in the same way and
                                // written back by position, exactly as for filters.
                                item.ConversionIndex = (short)newIndex;
                                tempBacObjects[i].OperationIDs[c] = item;
                                changedObjects.Add(tempBacObjects[i].ConfigID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binary objects are matched on LutIndex. Multistate objects are matched on LutIndex, or
        /// on MapIndex when isMAP is true. Analog objects are never touched. The same
        /// changedObjects rule as above prevents double remapping.
        /// </summary>
        internal static void UpdateStateIndexObject(int oldIndex, int newIndex, List<BACNetSrvObject> tempBacObjects, List<int> changedObjects, bool isBinary, bool isMAP = false)
        {
            bool binaryState = true;
            for (int i = 0; i < tempBacObjects.Count; i++)
            {
                if (isBinary)
                {
                    // Example: with isBinary true, oldIndex 2 and newIndex 5, every binary object
                    // with LutIndex 2 that is not yet in changedObjects gets LutIndex 5. Analog
                    // and multistate objects are skipped.
                    if (isBinary == binaryState && ObjectIsBinary(tempBacObjects[i]) && !changedObjects.Contains(tempBacObjects[i].ConfigID))
                    {
                        if (tempBacObjects[i].LutIndex == oldIndex && ObjectIsBinary(tempBacObjects[i]))
                        {
                            // A new object is built through the copy constructor and replaces the
                            // old one in the list, rather than the existing instance being edited.
                            BACNetSrvObject aux = new BACNetSrvObject(tempBacObjects[i]);
                            aux.LutIndex = newIndex;
                            // The list slot now holds the copy. Any other reference to the old
                            // object keeps the old LutIndex, and only the list sees the change.
                            tempBacObjects[i] = aux;
                            changedObjects.Add(tempBacObjects[i].ConfigID);
                        }
                    }
                }
                else
                {
                    if(ObjectIsMultistate(tempBacObjects[i]) && !changedObjects.Contains(tempBacObjects[i].ConfigID))
                    {
                        // isMAP chooses MapIndex instead of LutIndex. One call rewrites only one
                        // of the two fields of a multistate object.
                        if (!isMAP)
                        {


                            if (tempBacObjects[i].LutIndex == oldIndex && ObjectIsMultistate(tempBacObjects[i]))
                            {
                                BACNetSrvObject aux = new BACNetSrvObject(tempBacObjects[i]);
                                aux.LutIndex = newIndex;
                                tempBacObjects[i] = aux;
                                changedObjects.Add(tempBacObjects[i].ConfigID);
                            }
                        }
                        else
                        {
                            // Map indexes use the same copy-and-replace pattern and the same
                            // changedObjects rule as the lookup-table branch above.
                            if (tempBacObjects[i].MapIndex == oldIndex && ObjectIsMultistate(tempBacObjects[i]))
                            {
                                BACNetSrvObject aux = new BACNetSrvObject(tempBacObjects[i]);
                                aux.MapIndex = newIndex;
                                tempBacObjects[i] = aux;
                                changedObjects.Add(tempBacObjects[i].ConfigID);
                            }
                        }
                    }
                }
            }

        }



        internal static MultiStatesConfigObject CreateMxStateText(int id, int elemCount, string[] vals, string name = "")
        {
            MultiStatesConfigObject res = new MultiStatesConfigObject();
            res.Index = id;
            // ElementsCount is stored as given and is not compared with vals.Length.
            // CheckThisLUTEqual later reads ElementsCount entries from TextsList.
            res.ElementsCount = elemCount;
            // The texts are copied into a new list, so later changes to vals do not affect the
            // table.
            res.TextsList = new List<string>(vals);
            res.Name = name;
            return res;
        }

        internal static BinaryStatesConfigObject CreateBxStateText(int id, string inactiveText, string activeText, string name = "")
        {
            BinaryStatesConfigObject res = new BinaryStatesConfigObject();
            res.Index = id;
            res.InactiveText = inactiveText;
            res.ActiveText = activeText;
            res.Name = name;
            return res;
        }

        public static BACUnits GetUnitsFromIndex(int unitsIndex)
        {

            // Example: 62 gives index 62 with "degrees_Celsius". An unlisted index such as 500
            // keeps 500 but gets the description "no_units" from the default case.
            return new BACUnits() { index = unitsIndex, description = GetUnitsDescriptionFromIndex(unitsIndex) };
        }

        public static BACUnits GetUnitsFromFullString(string v)
        {
            BACUnits bacUnits = new BACUnits();
            try
            {
                // A null v is not caught here. Both comparisons are false for null, v.Contains
                // then throws, and the catch returns index -1 with "unknown".
                if (v == "-" || v == "")
                {
                    bacUnits.description = "-";
                    bacUnits.index = -1;
                }
                else if (v.Contains("("))
                {
                    int nIdx = v.IndexOf("(");
                    // The text between "(" and the final character is taken. Example: "volts (5)"
                    // has "(" at 6 and length 9, so Substring(7, 1) is "5".
                    bacUnits.index = Convert.ToInt32(v.Substring(nIdx + 1, v.Length - nIdx - 2));
                    // The description is rebuilt from the number, so the text before "(" in the
                    // input is ignored.
                    bacUnits.description = JalvirixBACnet.GetUnitsDescriptionFromIndex(bacUnits.index);
                }
                else
                {
                    // A bare number with no parentheses is also accepted as a units index.
                    bacUnits.index = Convert.ToInt32(v);
                    // Example: "62" gives index 62 and "degrees_Celsius". "abc" throws in
                    // Convert.ToInt32 and ends in the catch.
                    bacUnits.description = JalvirixBACnet.GetUnitsDescriptionFromIndex(bacUnits.index);
                }

                return bacUnits;
            }
            catch (Exception ex)
            {
                // On failure the index is -1, as for "-", but the description is "unknown", so the
                // two cases can still be told apart.
                JalvirixLog.WriteError("Unable to parse BACnetUnits: " + ex.StackTrace, 0);
                bacUnits.index = -1;
                bacUnits.description = "unknown";
                return bacUnits;
            }
        }

        internal static bool IsDeviceContained(List<BACnetScannedDevice> devicesArray, BACnetScannedDevice newDevice)
        {
            // The scan is linear, and the first device that matches on all four fields returns
            // true.
            for (int i = 0; i < devicesArray.Count; i++)
            {
                // A scanned device counts as already present only if instance, network number,
                // vendor and MAC all match. A device seen on another network with the same
                // instance is added again.
                if (devicesArray[i].DevInstance == newDevice.DevInstance &&
                    devicesArray[i].NetNumber == newDevice.NetNumber &&
                    devicesArray[i].Vendor == newDevice.Vendor &&
                    devicesArray[i].MacAddress == newDevice.MacAddress)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the position in lutList of the first table with equal contents, or -1. This is a
        /// list position, not the table's Index.
        /// </summary>
        internal static bool LUTContained(BinaryStatesConfigObject binaryState, List<BinaryStatesConfigObject> lutList, out int stateIndexFound)
        {
            // The out value is set to -1 first, so it is defined after a miss or for an empty
            // list.
            stateIndexFound = -1;
            for (int i = 0; i < lutList.Count; i++)
            {
                // The first equal table wins. With duplicate tables in lutList, the lowest
                // position is returned.
                if (CheckThisLUTEqual(binaryState, lutList[i]))
                {
                    stateIndexFound = i;
                    return true;
                }
            }
            return false;
        }

        internal static bool LUTContained(BACnetMAPState mapState, List<BACnetMAPState> lutList, out int stateIndexFound)
        {
            stateIndexFound = -1;
            for (int i = 0; i < lutList.Count; i++)
            {
                // Map tables use the map equality below, which also compares defaultState.
                if (CheckThisLUTEqual(mapState, lutList[i]))
                {
                    stateIndexFound = i;
                    return true;
                }
            }
            return false;
        }

        internal static bool LUTContained(MultiStatesConfigObject multiState, List<MultiStatesConfigObject> lutList, out int stateIndexFound)
        {
            stateIndexFound = -1;
            for (int i = 0; i < lutList.Count; i++)
            {
                // Multistate equality compares ElementsCount first, then only that many texts.
                if (CheckThisLUTEqual(multiState, lutList[i]))
                {
                    stateIndexFound = i;
                    return true;
                }
            }
            return false;
        }




        private static bool CheckThisLUTEqual(BinaryStatesConfigObject binaryState, BinaryStatesConfigObject binaryStatesConfigObject)
        {
            // Binary tables count as equal when both texts match. Index and Name are ignored.
            if (binaryState.ActiveText != binaryStatesConfigObject.ActiveText)
            {
                return false;
            }
            if (binaryState.InactiveText != binaryStatesConfigObject.InactiveText)
            {
                return false;
            }

            return true;
        }

        private static bool CheckThisLUTEqual(MultiStatesConfigObject multiState, MultiStatesConfigObject multiStateConfigObject)
        {
            // A count mismatch returns before any text is read, so the lists are indexed only when
            // both counts agree.
            if (multiState.ElementsCount != multiStateConfigObject.ElementsCount)
            {
                return false;
            }

            // Only the first ElementsCount texts are compared. Both TextsList instances must hold
            // at least that many entries. Index and Name are not part of equality, so two tables
            // with different names but the same texts count as equal.
            for (int i = 0; i < multiState.ElementsCount; i++)
            {
                // String != compares ordinally and case-sensitively. "On" and "ON" therefore count
                // as different texts, and the tables are not equal.
                if (multiState.TextsList[i] != multiStateConfigObject.TextsList[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static bool CheckThisLUTEqual(BACnetMAPState mapState, BACnetMAPState mapStateConfigObject)
        {
            // Map tables must agree on element count, default state, and every value. The values
            // arrays must hold at least numberOfElements entries.
            if(mapState.numberOfElements != mapStateConfigObject.numberOfElements)
            {
                return false;
            }
            // The default state must also match. The binary and multistate comparisons have no
            // such field to check.
            if(mapState.defaultState != mapStateConfigObject.defaultState)
            {
                return false;
            }

            for (int i = 0; i < mapState.numberOfElements; i++)
            {
                // Each of the first numberOfElements values must be equal. Entries beyond that
                // count are ignored.
                if (mapState.values[i] != mapStateConfigObject.values[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static List<BacBDTObject> ExtractBDTInfoFromXBL(byte[] bdtContent)
        {
            // Entries are appended in table order, so list position matches the position in
            // bdtContent.
            List<BacBDTObject> bdtList = new List<BacBDTObject>();
            bool bEndFlag = false;
            int nIndex = 0;

            while (!bEndFlag)
            {
                // IP
                byte[] bIP = new byte[4];
                // The table is read as consecutive 10-byte entries: 4 bytes IP, 2 bytes port, 4
                // bytes mask. An entry whose IP bytes read as integer 0 ends the loop, so the
                // input must hold such a terminator or run out with an exception from BlockCopy.
                Buffer.BlockCopy(bdtContent, nIndex, bIP, 0, 4);
                // All four bytes must be zero for the integer to be 0, so this test does not
                // depend on byte order.
                if (BitConverter.ToInt32(bIP, 0) == 0)
                {
                    bEndFlag = true;
                }
                else
                {
                    BacBDTObject bdtData = new BacBDTObject();
                    // IPAddress takes the four bytes in their stored order as the first to the
                    // last part of the dotted text.
                    bdtData.Ip = new IPAddress(bIP).ToString();
                    // The offset moves 4 + 2 + 4 = 10 bytes per entry. The terminator's four bytes
                    // are read but not skipped, since the loop ends there.
                    nIndex += 4;
                    // Port
                    byte[] bPort = new byte[2];
                    Buffer.BlockCopy(bdtContent, nIndex, bPort, 0, 2);
                    // The port is stored most significant byte first. BitConverter reads in host
                    // order, which is little-endian on Windows, so the bytes are reversed first.
                    // For example, bytes 0xBA 0xC0 become 47808.
                    Array.Reverse(bPort);
                    bdtData.Port = BitConverter.ToUInt16(bPort, 0);
                    nIndex += 2;
                    // Mask
                    byte[] bMask = new byte[4];
                    Buffer.BlockCopy(bdtContent, nIndex, bMask, 0, 4);
                    // The mask uses the same four-byte layout and byte order as the IP.
                    bdtData.Mask = new IPAddress(bMask).ToString();
                    nIndex += 4;
                    // Entries read from the table are enabled and get an empty description. Only
                    // the padding rows from CreateDefaultBDT are disabled.
                    bdtData.Description = "";
                    bdtData.Enabled = true;
                    // Only the first entry read from the table is marked FixedBDT. Padding entries
                    // never are.
                    if (bdtList.Count == 0)
                    {
                        bdtData.FixedBDT = true;
                    }
                    bdtList.Add(bdtData);
                }
            }


            // The list is always padded to at least 32 entries with disabled placeholders, so the
            // grid shows a fixed number of rows. An input with more than 32 entries is returned
            // unchanged in length.
            while (bdtList.Count < 32)
            {
                // Example: a table with 3 entries returns those 3 entries followed by 29
                // placeholders, for 32 in all.
                CreateDefaultBDT(bdtList);
            }


            return bdtList;
        }

        private static void CreateDefaultBDT(List<BacBDTObject> bdtObjectList)
        {
            BacBDTObject bdt = new BacBDTObject();
            // Placeholder rows are disabled, so they are kept only to fill the table.
            bdt.Ip = "0.0.0.0";
            bdt.Enabled = false;
            bdt.Mask = "255.255.255.255";
            bdt.Description = "";
            bdt.Port = KnownUDPPorts.BACNET_PORT;
            bdtObjectList.Add(bdt);
        }

        internal static BACNetExplorerConfig InitDefaultExplorerConfig()
        {
            BACNetExplorerConfig explorerCfg = new BACNetExplorerConfig();
            // MSTP is the default mode. The IP and MS/TP field sets are both filled whatever the
            // mode.
            explorerCfg.mode = BacnetExplorerMode.MSTP;
            explorerCfg.IpStartInstance = 0;
            explorerCfg.IpEndInstance = JalvirixBACnet.MAX_DEVINSTANCE;
            // The scan steps through the instance range from 0 to MAX_DEVINSTANCE in blocks of
            // 65536 instances.
            explorerCfg.IpStep = 65536;
            explorerCfg.IpTout = 200;
            explorerCfg.Iterations = 3;
            explorerCfg.IpScanMSTPSlaves = false;
            explorerCfg.IpMSTPnetNumber = 1;
            // Slave MAC ranges run from 128 to 254 inclusive in both modes, and slave scanning
            // starts switched off in both.
            explorerCfg.IpSlavesStartMAC = 128;
            explorerCfg.IpSlavesEndMAC = 254;
            explorerCfg.IpSlavesTout = 200;
            explorerCfg.MstpStartInstance = 0;
            explorerCfg.MstpEndInstance = JalvirixBACnet.MAX_DEVINSTANCE;
            // With a step of 65536, 64 steps span 0 to 4194303, which covers MAX_DEVINSTANCE.
            explorerCfg.MstpStep = 65536;
            explorerCfg.MstpTout = 200;
            explorerCfg.MstpEnableSlaves = false;
            explorerCfg.MstpSlavesStartMAC = 128;
            explorerCfg.MstpSlavesEndMAC = 254;
            explorerCfg.MstpSlavesTout = 300;

            return explorerCfg;
        }
        /// <summary>
        /// Parses the device read type read from the Xml
        /// </summary>
        /// <param name="readType"></param>
        /// <returns></returns>
        internal static BacDeviceReadType ParseReadTypeV4(string readType)
        {
            // Text that is not recognised falls back to polling.
            switch (readType)
            {
                // Matching is exact and case-sensitive. "1-cov" or a null string therefore falls
                // to the default, POLLING.
                case "0-Polling":
                    return BacDeviceReadType.POLLING;
                case "1-COV":
                    return BacDeviceReadType.COV;
                case "2-COVunconf":
                    return BacDeviceReadType.CONV_UNCONF;
                default:
                    return BacDeviceReadType.POLLING;
            }

        }

        internal static BacnetType ParseBacTypeFromV4(string typeString)
        {
            // Each key must match the imported text exactly. Text that is not recognised,
            // including the communication-error entry, maps to BI.
            switch (typeString)
            {
                // Types not listed, ACCUM among them, reach the default and import as BI. Example:
                // "23-Accumulator" gives BI.
                case "0-Analog Input":
                    return BacnetType.AI;
                case "1-Analog Output":
                    return BacnetType.AO;
                case "2-Analog Value":
                    return BacnetType.AV;
                case "3-Binary Input":
                    return BacnetType.BI;
                case "4-Binary Output":
                    return BacnetType.BO;
                case "5-Binary Value":
                    return BacnetType.BV;
                case "13-Multistate Input":
                    return BacnetType.MI;
                case "14-Multistate Output":
                    return BacnetType.MO;
                case "19-Multistate Value":
                    return BacnetType.MV;
                case "12-Loop":
                    return BacnetType.LOOP;
                case "8-Device":
                    return BacnetType.DEV;
                case "999-Communication error":
                    return BacnetType.BI;
                default:
                    return BacnetType.BI;
            }
        }

        internal static bool ValidTypeFromString(string v, out BacnetType? type)
        {
            // These short strings must stay identical to the ones GetStringFromBACnetType
            // produces, because the grid round-trips through them.
            switch (v)
            {
                case ANALOG_INPUT_SHORT_STRING:
                    type = BacnetType.AI;
                    break;
                case ANALOG_OUTPUT_SHORT_STRING:
                    type = BacnetType.AO;
                    break;
                case ANALOG_VALUE_SHORT_STRING:
                    type = BacnetType.AV;
                    break;
                case BINARY_INPUT_SHORT_STRING:
                    type = BacnetType.BI;
                    break;
                case BINARY_OUTPUT_SHORT_STRING:
                    type = BacnetType.BO;
                    break;
                case BINARY_VALUE_SHORT_STRING:
                    type = BacnetType.BV;
                    break;
                case MULTISTATE_INPUT_SHORT_VALUE:
                    type = BacnetType.MI;
                    break;
                case MULTISTATE_OUTPUT_SHORT_STRING:
                    type = BacnetType.MO;
                    break;
                case MULTISTATE_VALUE_SHORT_STRING:
                    type = BacnetType.MV;
                    break;
                case LOOP_SHORT_STRING:
                    type = BacnetType.LOOP;
                    break;
                case ACUMULATOR_SHORT_STRING:
                    type = BacnetType.ACCUM;
                    break;
                // Unrecognised text, such as "2:AV" without the space, sets type to null and
                // returns false without reaching TypeSupportedBACnetServer.
                default:
                    type = null;
                    return false;

            }
            // LOOP and ACCUM are still assigned to type, but the result is false because the
            // server does not support them. Callers get the parsed type together with a negative
            // answer.
            return TypeSupportedBACnetServer(type.Value);
        }

        internal static string GetStringFromBACnetType(BacnetType type)
        {
            // This is the inverse of ValidTypeFromString. ParseBacType can read the number before
            // ':' from every string returned here, so AV gives "2: AV" and then 2.
            switch (type)
            {
                case BacnetType.AI:
                    return ANALOG_INPUT_SHORT_STRING;
                case BacnetType.AO:
                    return ANALOG_OUTPUT_SHORT_STRING;
                case BacnetType.AV:
                    return ANALOG_VALUE_SHORT_STRING;
                case BacnetType.BI:
                    return BINARY_INPUT_SHORT_STRING;
                case BacnetType.BO:
                    return BINARY_OUTPUT_SHORT_STRING;
                case BacnetType.BV:
                    return BINARY_VALUE_SHORT_STRING;
                case BacnetType.MI:
                    return MULTISTATE_INPUT_SHORT_VALUE;
                case BacnetType.MO:
                    return MULTISTATE_OUTPUT_SHORT_STRING;
                case BacnetType.MV:
                    return MULTISTATE_VALUE_SHORT_STRING;
                case BacnetType.LOOP:
                    return LOOP_SHORT_STRING;
                case BacnetType.ACCUM:
                    return ACUMULATOR_SHORT_STRING;
                // With the "" result, ParseBacType would throw on Convert.ToInt16 and
                // ValidTypeFromString would return false.
                default:
                    // Types without a short string give "", which the grid would show as an empty
                    // item.
                    return "";
            }
        }

        internal static int ParseBACInstanceFromV4(string instanceString)
        {
            // TryParse sets res to 0 on failure, so the explicit -1 return is what keeps the "-"
            // marker for bad text. Example: "abc" and "" give -1, while "17" gives 17.
            int res = -1;
            if (int.TryParse(instanceString, out res))
            {
                return res;
            }
            return -1;
        }

        internal static int ParseBACUnitsFromV4(string v, int def = -1)
        {
            // Example: "volts (5)" gives 5, "-" gives -1, and "xyz" also gives -1 from
            // GetUnitsFromFullString's own catch, not def.
            try
            {
                // GetUnitsFromFullString catches its own errors and returns index -1. This catch
                // only guards exceptions from outside it, and then returns def.
                return JalvirixBACnet.GetUnitsFromFullString(v).index;
            }
            catch (Exception)
            {
                return def;
            }
        }

        internal static int GetNextBACInstance(int bacInstance, BacnetType type, List<BACNetSrvObject> _bacObjects)
        {
            // -1 means "pick automatically": one more than the highest instance already used by
            // objects of the same type, or 0 if there are none. Any other value is returned as
            // given, even if it is taken.
            if (bacInstance == -1)
            {
                // Starting at -1 makes the first instance of a type 0. Example: AV objects at 0, 1
                // and 5 give 6, and the free 2 is not reused.
                int maxInstance = -1;
                foreach (var srvObj in _bacObjects)
                {
                    // Only objects of the same type count, so an AI and an AV may both hold
                    // instance 4.
                    if (srvObj.TypeIndex == type)
                    {
                        if (srvObj.BacInstance > maxInstance)
                        {
                            maxInstance = srvObj.BacInstance;
                        }
                    }
                }
                return maxInstance + 1;
            }
            else
            {
                return bacInstance;
            }
        }

        public static int GetNextBACInstance(int bacInstance, List<BACCalendar> _bacCalendars)
        {
            // firstCheck stays true only when a pass finds no match. Then no recursion follows and
            // the candidate is returned.
            bool firstCheck = true;
            // Each hit in one pass bumps the candidate by one. Because the list is unordered, a
            // bumped value can still collide with an entry already passed, so the scan repeats
            // until a pass finds no match. Example: with instances {4, 3} and a start of 3, the
            // first pass gives 4, the second gives 5, and the third pass confirms 5.
            foreach (var calendar in _bacCalendars) //Lets check if the bacInstance is unique
            {
                if (calendar.BacInstance == bacInstance)
                {
                    // Example: with instances listed as 0, 1, 2 and a start of 0, a single pass
                    // steps through 1 and 2 to 3, because each bump is compared against the later
                    // entries.
                    bacInstance += 1;
                    firstCheck = false;
                }
            }
            if (!firstCheck)
            {
                // The recursion depth grows with the length of the run of consecutive taken
                // instances.
                bacInstance = GetNextBACInstance(bacInstance, _bacCalendars); //Note that it recursively checks the instance will be unique
            }

            return bacInstance;
        }

        public static int GetNextBACInstance(int bacInstance, List<NotificationClassObject> _bacNC)
        {
            // This is the same scan-and-recurse pattern over notification classes' lowercase
            // bacInstance field. Example: classes at 0, 1, 2 and a start of 0 give 3 after one
            // confirming pass.
            bool firstCheck = true;
            foreach (var calendar in _bacNC) //Lets check if the bacInstance is unique
            {
                if (calendar.bacInstance == bacInstance)
                {
                    bacInstance += 1;
                    firstCheck = false;
                }
            }
            if (!firstCheck)
            {
                bacInstance = GetNextBACInstance(bacInstance, _bacNC); //Note that it recursively checks the instance will be unique
            }

            return bacInstance;
        }

        public static int GetNextBACInstance(int bacInstance, List<BacTrendLog> _bacTrendLogs)
        {
            // Trend logs follow the same pattern. Example: a trend log at 5 and a start of 5 give
            // 6, which a second pass confirms.
            bool firstCheck = true;
            foreach (var calendar in _bacTrendLogs) //Lets check if the bacInstance is unique
            {
                if (calendar.BacInstance == bacInstance)
                {
                    bacInstance += 1;
                    firstCheck = false;
                }
            }
            if (!firstCheck)
            {
                bacInstance = GetNextBACInstance(bacInstance, _bacTrendLogs); //Note that it recursively checks the instance will be unique
            }

            return bacInstance;
        }

        public static int GetNextBACInstance(int bacInstance, List<BacSchedule> _bacSchedules)
        {
            // Schedules follow the same pattern. A start value that no schedule uses is returned
            // unchanged after a single pass.
            bool firstCheck = true;
            foreach (var schedule in _bacSchedules) //Lets check if the bacInstance is unique
            {
                if (schedule.BacInstance == bacInstance)
                {
                    bacInstance += 1;
                    firstCheck = false;
                }
            }
            if (!firstCheck)
            {
                bacInstance = GetNextBACInstance(bacInstance, _bacSchedules); //Note that it recursively checks the instance will be unique
            }

            return bacInstance;
        }

        internal static string TruncateNameAndPrefix(int maxBacNameLength, BACNetSrvObject obj)
        {
            // Example: a limit of 64 and the 4-character prefix "AHU_" pass a limit of 60 for the
            // name. The prefix itself is not part of the returned string.
            int pfLen = obj.Prefix.Length;
            // The name is truncated so that the prefix and the name together fit within
            // maxBacNameLength.
            return QuameTix.JalvirixUtils.TypeUtils.GetStringWithTruncate(obj.Name, maxBacNameLength - pfLen);
        }

        internal static bool ParseAlarmValuesFromString(string text, out List<int> values)
        {
            values = new List<int>();

            try
            {
                // This check runs before Replace, so null text never reaches Split.
                if (string.IsNullOrEmpty(text)) return true;

                // Commas and semicolons are both accepted as separators. Empty or null text is
                // valid and gives an empty list.
                text = text.Replace(",", ";");
                // Example: "3,7;9" becomes "3;7;9" and gives [3, 7, 9], while "3;0" returns false
                // at the zero. Values parsed before a failure stay in the out list.
                foreach (string strValue in text.Split(';'))
                {
                    // Zero is rejected explicitly. Negative or non-numeric parts, and empty parts
                    // such as from "1;;2", throw and make the whole result false.
                    var _value = System.Convert.ToUInt32(strValue);
                    // Convert.ToUInt32 allows spaces around each part, so "3, 7" parses the same
                    // as "3,7".
                    if (_value > 0)
                    {
                        values.Add((int)_value);
                    }
                    else
                    {
                        return false;
                    }
                }

                // More than 100 values is rejected only after all of them have been parsed.
                if (values.Count > 100)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex) { JalvirixLog.WriteError(ex); return false; }
        }

        /// <summary>
        /// UDP B/BMD
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="rowSelected"></param>
        /// <param name="selectingRow"></param>
        /// <param name="value"></param>
        /// <param name="cellsEmptyInRow"></param>
        /// <param name="cancel"></param>
        /// <param name="messageError"></param>
        public static void ValidateCellsBBMD(int columnIndex, bool rowSelected, bool selectingRow, string value, bool cellsEmptyInRow, out bool cancel, out string messageError)
        {
            // Both outputs are set first, so an accepted value returns cancel false with an empty
            // message on every path.
            cancel = false;
            messageError = "";

            // Columns 1 to 3 may not be left empty on a selected row. Columns 1 and 3 are checked
            // as IP addresses and column 2 as a port.
            if ((columnIndex == 1 || columnIndex == 3 || columnIndex == 2) && rowSelected && value == "")
            {
                messageError = Resources.message_emptyCell;
                cancel = true;
                return;
            }

            // Example: column 1 with "abc" gives message_ipNOK. Column 2 with "70000" gives
            // message_portNOKMax, and with "-1" it fails UInt32.TryParse and gives
            // message_portNOK.
            switch (columnIndex)
            {
                case 0:
                    // Column 0 cancels only while a row is being selected and the row is not
                    // empty.
                    if (selectingRow && !cellsEmptyInRow)
                    {
                        messageError = Resources.message_emptyCellsInRow;
                        cancel = true;
                        return;
                    }
                    break;
                case 1:
                case 3:
                    IPAddress ipParsed;
                    // IPAddress.TryParse accepts more than dotted four-part text, including IPv6
                    // text, so those values also pass this column.
                    if (value != "" && !IPAddress.TryParse(value, out ipParsed))
                    {
                        messageError = Resources.message_ipNOK;
                        cancel = true;
                        return;
                    }
                    break;
                case 2:
                    // An empty value skips the parse and leaves portValue at 0. Empty text on a
                    // row that is not selected therefore passes.
                    uint portValue = 0;

                    // If parsing fails, portValue stays 0, so the range check below does not
                    // overwrite the parse error. Values up to 65535 pass, including 0.
                    if (value != "" && !UInt32.TryParse(value, out portValue))
                    {
                        messageError = Resources.message_portNOK;
                        cancel = true;
                    }
                    if (portValue > 65535)
                    {
                        messageError = Resources.message_portNOKMax;
                        cancel = true;
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Gets the date entry from string.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <returns></returns>
        public static BacnetDateEntry GetDateEntryFromString(string xmlNode)
        {
            BacnetDateEntry result = new BacnetDateEntry();
            // The expected format is day/month/year, with an optional fourth part for the weekday.
            // Without it, the weekday is set to unspecified. Fewer than three parts, or a
            // non-numeric part, throws.
            var sDate = xmlNode.Split('/');
            // Example: "1/2/3" gives day 1, month 2, year 3 and an unspecified weekday, while
            // "1/2/3/4" sets weekday 4. Each number is stored as written.
            result.Day = System.Convert.ToInt32(sDate[0]);
            result.Month = System.Convert.ToInt32(sDate[1]);
            result.Year = System.Convert.ToInt32(sDate[2]);
            if (sDate.Length > 3)
            {
                result.WeekDay = System.Convert.ToInt32(sDate[3]);
            }
            else
            {
                // The unspecified value comes from the client library's day-of-week enum and is
                // stored as its integer.
                result.WeekDay = (int)JalvirixBACnetClient.bacDayOfWeek.UNSPECIFIED;
            }
            return result;
        }

        public static int[] ParsePriorityFromString(string innerText)
        {
            try
            {
                // Exactly the first three ';'-separated parts are read. Extra parts are ignored.
                // Missing or invalid parts log an error and return an empty array, so callers must
                // check the length.
                int[] priorityArray = new int[3];
                // The text is split three times, once per element. Example: "8;10;16" gives [8,
                // 10, 16], while "8;10" throws at index 2 and returns an empty array.
                priorityArray[0] = System.Convert.ToInt32(innerText.Split(';')[0]);
                priorityArray[1] = System.Convert.ToInt32(innerText.Split(';')[1]);
                priorityArray[2] = System.Convert.ToInt32(innerText.Split(';')[2]);
                return priorityArray;
            }
            catch (Exception ex) { JalvirixLog.WriteError(ex); return new int[0]; }
        }

        public static int ParseAckRequiredFromString(string innerText)
        {
            // Convert.ToInt32 returns 0 for a null string and throws on empty or non-numeric text.
            // There is no catch here, so callers get the exception.
            return System.Convert.ToInt32(innerText);
        }

        public static int ParseValidDaysFromString(string innerText)
        {
            // This parses the same way as ParseAckRequiredFromString: null gives 0, and bad text
            // throws to the caller.
            return System.Convert.ToInt32(innerText);
        }
        #endregion BASE

    }
}
