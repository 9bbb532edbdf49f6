/*
 * Provides static BACnet helpers for the rest of the program. They convert object types between
 * enum values, short labels, full names and "n: XX" pick-list text, and pack or unpack object IDs
 * as a 10-bit type above a 22-bit instance. They also read a device and its objects from an EDE
 * workbook and map unit codes to names for grid combo boxes. Other helpers build
 * "ID=value;priority" signal-viewer lines, renumber state-table and conversion references across
 * object lists, compare state tables by content, and decode BDT byte blocks. The class holds only
 * two constants, so each method works on its arguments alone and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using System.Net;
using System.Numerics;

namespace QuameTix
{
    /// <summary>
    /// Has no fields apart from the two constants, so no call leaves state behind for a later one
    /// and the methods can be used from any form or in any order.
    /// </summary>
    internal static class JalvirixBACnet
    {
        /// <summary>
        /// Also used as a mask: ANDing an object ID with it keeps the low 22 bits, which hold the
        /// instance.
        /// </summary>
        public const int MAX_BACINSTANCE = 4194303; //2^22 - 1
        /// <summary>
        /// One below MAX_BACINSTANCE, so the scanner ranges built from it in
        /// InitDefaultExplorerConfig never reach the 22-bit maximum.
        /// </summary>
        public const int MAX_DEVINSTANCE = 4194302;

        #region "OBJECTS"

        /// <summary>
        /// Example: AO gives "1: AO". Types with no short name give only the number and ": ",
        /// because the null name concatenates as empty.
        /// </summary>
        public static string ParseBacTypeString(BACNetType type)
        {
            // The number comes from the enum's underlying value, not from the label, so the text
            // always reads back through ParseBacType, even for types that GetStringFromBacType
            // leaves unnamed.
            return ((int)type).ToString() + ": " + GetStringFromBacType(type);
        }

        /// <summary>
        /// Gives short labels for twelve types: the nine analog, binary and multistate types plus
        /// DEV, LOOP and ACCUM. NC, CAL, SCH, both trend logs and any other value fall to the
        /// default and give null, so callers that concatenate or display the result must allow for
        /// null.
        /// </summary>
        public static string GetStringFromBacType(BACNetType bactype)
        {
            switch (bactype)
            {
                case BACNetType.AI:
                    return "AI";
                case BACNetType.AO:
                    return "AO";
                case BACNetType.AV:
                    return "AV";
                case BACNetType.BI:
                    return "BI";
                case BACNetType.BO:
                    return "BO";
                case BACNetType.BV:
                    return "BV";
                case BACNetType.MI:
                    return "MI";
                case BACNetType.MO:
                    return "MO";
                case BACNetType.MV:
                    return "MV";
                // DEV gets a short label here even though both TypeSupported and
                // TypeIsSupportedOnObjects reject it, so having a label does not mean a type can
                // be imported or used on objects.
                case BACNetType.DEV:
                    return "DEV";
                // LOOP and ACCUM are labelled so that the "12: LOOP" and "23: ACCUM" entries
                // PopulateTypesComboBox adds with includeSpecial can also be produced from the
                // enum.
                case BACNetType.LOOP:
                    return "LOOP";
                case BACNetType.ACCUM:
                    return "ACCUM";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Covers seventeen types, more than GetStringFromBacType. It adds notification class,
        /// calendar, schedule and the two trend logs. Values without a case give null.
        /// </summary>
        public static string ParseFullBacTypeName(BACNetType index)
        {
            switch (index)
            {
                case BACNetType.AI:
                    return "Analog Input";
                case BACNetType.AO:
                    return "Analog Output";
                case BACNetType.AV:
                    return "Analog Value";
                case BACNetType.BI:
                    return "Binary Input";
                case BACNetType.BO:
                    return "Binary Output";
                case BACNetType.BV:
                    return "Binary Value";
                case BACNetType.MI:
                    return "Multistate Input";
                case BACNetType.MO:
                    return "Multistate Output";
                case BACNetType.MV:
                    return "Multistate Value";
                case BACNetType.DEV:
                    return "Device";
                // NC, CAL, SCH and the two trend logs have full names but no short label, so
                // ParseBacTypeString shows them as the number followed by ": " only.
                case BACNetType.NC:
                    return "Notification Class";
                case BACNetType.CAL:
                    return "Calendar";
                case BACNetType.SCH:
                    return "Schedule";
                case BACNetType.TL_S:
                    return "Single Trend Log";
                case BACNetType.TL_M:
                    return "Multiple Trend Log";
                case BACNetType.LOOP:
                    return "Loop";
                case BACNetType.ACCUM:
                    return "Accumulator";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns a short rather than a BACNetType, so callers cast the result. A number outside
        /// the short range, beyond 32767, makes Convert.ToInt16 throw OverflowException. Nothing is
        /// caught here.
        /// </summary>
        public static short ParseBacType(string v)
        {
            // Reads the number before ':', the inverse of ParseBacTypeString. Example: "13: MI"
            // gives 13. Text without a leading number throws FormatException.
            return Convert.ToInt16(v.Split(':')[0]);
        }

        /// <summary>
        /// Only the exact text "-" is special. An empty string reaches Convert.ToInt32 and throws
        /// FormatException, while a null string gives 0 there, since Convert treats null as zero.
        /// </summary>
        public static int ParseBacInstance(string v)
        {
            // "-" maps back to -1, mirroring GetInstanceString. Parsing goes through Int32, so
            // every instance up to 4194303 is read back.
            if (v == "-")
                return -1;
            else
                return Convert.ToInt32(v);
        }

        public static BACUnits GetUnitsFromTypeIndex(BACNetType typeIndex)
        {
            // Declared without new. Both branches below set both fields, which the compiler needs
            // before a struct local built this way can be returned.
            BACUnits tempUnits;

            // Analog types start with no_units (95). Every other type gets -1 with an empty
            // description, shown as "-".
            if (typeIndex == BACNetType.AO || typeIndex == BACNetType.AI || typeIndex == BACNetType.AV)
            {
                tempUnits.description = "no_units";
                // 95 is the code GetUnitsDescriptionFromIndex names no_units, so
                // GetUnitsFullString turns this default into "no_units (95)".
                tempUnits.index = 95;
            }
            else
            {
                // Index -1 is the marker GetUnitsFullString prints as "-". That ties binary,
                // multistate and the other non-analog types to the "-" entry in both unit pick
                // lists.
                tempUnits.index = -1;
                tempUnits.description = "";
            }

            return tempUnits;
        }

        /// <summary>
        /// Pairs with GetTypeIndexFromObjectID and GetDeviceInstanceFromObjectID, which split the
        /// same layout apart. Example of the range rule: instance 4194304 on type 0 adds exactly
        /// one type step, so the ID later decodes as type 1 with instance 0.
        /// </summary>
        public static int GetObjectID(BACNetType type, int bacInstance)
        {
            // Builds the type's binary digits followed by 22 zeros, which is type shifted left 22
            // bits, then adds the instance. Example: AO (1) gives "1" plus 22 zeros = 4194304, and
            // instance 5 gives 4194309. The instance must fit 0..4194303 or it spills into the
            // type bits. Types 512..1023 make a 32-digit string with the top bit set, which parses
            // to a negative int. Longer strings throw OverflowException.
            return (Convert.ToInt32(Convert.ToString((int)type, 2) + "0000000000000000000000", 2) + bacInstance);
        }

        /// <summary>
        /// Also works on negative IDs, which GetObjectID produces for types 512 and up. The mask
        /// drops the sign bit along with the rest of the type bits, so the instance comes out
        /// between 0 and 4194303.
        /// </summary>
        public static int GetDeviceInstanceFromObjectID(int objectID)
        {
            // Returns the low 22 bits of any object ID, not only a device's. Example: 4194309
            // gives 5.
            return ((objectID) & JalvirixBACnet.MAX_BACINSTANCE);
        }

        /// <summary>
        /// Reverses GetObjectID for types below 512. Example: an ID built as 14 * 4194304 + 7 =
        /// 58720263 gives type 14 here and instance 7 from GetDeviceInstanceFromObjectID.
        /// </summary>
        public static int GetTypeIndexFromObjectID(int objectID)
        {
            // int & uint is evaluated as long. The cast to int happens before the shift, so the
            // shift is arithmetic. Example: 4194309 & 0xFFC00000 = 4194304, and >> 22 gives 1
            // (AO). IDs whose type is 512 or more come back negative.
            return (int)((objectID) & 0xFFC00000) >> 22;
        }

        #endregion

        #region "DEVICES"

        /// <summary>
        /// Reads the sheet named "EDE" and takes the device from the row whose type column holds 8.
        /// Nothing is caught, so an exception raised while opening or reading the workbook reaches
        /// the caller.
        /// </summary>
        internal static BACnetDevice ImportDeviceFromEDE(string fileName)
        {
            // Starts from the default device, so the address, port and read settings keep their
            // defaults; only instance, name and index come from the file.
            BACnetDevice tempDevice = CreateDefaultDevice();

            // The workbook is opened again on each call. ExtractObjectsFromEDEFile opens the same
            // file separately, so importing a device and then its objects reads the file twice.
            var workBook = new XLWorkbook(fileName);
            IXLWorksheet workSheet = workBook.Worksheet("EDE");
            // The row count of this used range sets the last row the loop below looks at.
            IXLRange rangeWorksheet = workSheet.RangeUsed();

            // Data rows start at row 9. A row whose column 4 parses to 8 is read as the device:
            // column 2 gives the instance and column 1 the name. If several rows match, the last
            // one wins. Rows with non-numeric types are skipped.
            for (int i = 9; i < rangeWorksheet.RowCount(); i++)
            {
                int aux;

                // The type cell is parsed only as a plain integer here. A cell in the
                // "writable/readable" form such as "8/8" fails TryParse and is skipped, even
                // though GetTypeFromEDECell would accept that form.
                if (int.TryParse(rangeWorksheet.Cell(i, 4).Value.ToString(), out aux))
                {
                    if (aux == 8)
                    {
                        //INSTANCE
                        tempDevice.recipientInstance = Convert.ToInt32(rangeWorksheet.Row(i).Cell(2).Value);
                        //NAME
                        tempDevice.name = rangeWorksheet.Row(i).Cell(1).Value.ToString();
                        //INDEX
                        tempDevice.index = 0;
                    }
                }
            }
            // If no row has type 8, the device comes back exactly as CreateDefaultDevice built it:
            // index -1, name "Device -1" and instance 0. Only a matching row sets index to 0.
            return tempDevice;
        }

        /// <summary>
        /// Collects the objects whose column 2 matches deviceInstance. Rows of other devices in the
        /// same sheet are left out, and deviceIndex is stamped on every object returned.
        /// </summary>
        internal static List<EDEObject> ExtractObjectsFromEDEFile(string fileName, int count, int deviceInstance, int deviceIndex)
        {
            // Stays empty, and is returned empty, when no row matches the device or no matching
            // row has a supported type.
            List<EDEObject> _tempObjects = new List<EDEObject>();

            var workBook = new XLWorkbook(fileName);
            IXLWorksheet workSheet = workBook.Worksheet("EDE");
            IXLRange rangeWorksheet = workSheet.RangeUsed();

            // Starts at row 9, so the header rows above are never read, and runs up to and
            // including the last row of the used range.
            for (int i = 9; i <= rangeWorksheet.RowCount(); i++)
            {
                //CHECK IF DEVICE INSTANCE ARE THIS ONE
                int tryParse;
                // Only rows whose column 2 parses as an integer equal to deviceInstance are taken,
                // and only if their type is one of the nine plain types.
                if (int.TryParse(workSheet.Row(i).Cell(2).Value.ToString(), out tryParse))
                {
                    // GetTypeFromEDECell never throws. A bad type cell does not stop the import;
                    // it yields type 0, which TypeSupported accepts.
                    BACNetType type = GetTypeFromEDECell(workSheet.Row(i).Cell(4).Value.ToString());
                    // Both tests must pass. The device row, loop rows and accumulator rows fail
                    // TypeSupported and are not returned as objects even when their instance
                    // column matches.
                    if (tryParse == deviceInstance && TypeSupported(type))
                    {
                        //CREATE OBJECT
                        EDEObject newObject = new EDEObject();

                        // Column 3 holds the object name. It is taken as is, with no trimming and
                        // no check against the 32 or 64 character limits from
                        // GetStringLengthFromMode.
                        newObject.bacName = rangeWorksheet.Row(i).Cell(3).Value.ToString();
                        // The instance cell in column 5 is converted without a check, so a
                        // non-numeric cell throws out of the import.
                        newObject.instance = Convert.ToInt32(workSheet.Row(i).Cell(5).Value);
                        newObject.type = type;
                        // devIndex ties the object to the device's position chosen by the caller.
                        // It is not the device's BACnet instance, which was only used for
                        // matching.
                        newObject.devIndex = deviceIndex;
                        _tempObjects.Add(newObject);
                    }
                }
            }
            return _tempObjects;
        }

        /// <summary>
        /// Accepts a plain number or the "writable/readable" form, where the part before '/' is
        /// used. Example: "2/0" gives AV. Text that parses in neither form leaves bacType at 0, so
        /// it becomes AI.
        /// </summary>
        private static BACNetType GetTypeFromEDECell(string cellValue)
        {
            // TryParse sets bacType to 0 whenever it fails, so a failed parse in either branch
            // casts 0, whatever the starting value.
            int bacType = 0;

            //Normal integer
            if (int.TryParse(cellValue, out bacType))
            {
                // Any integer is cast, including values no enum member has. Rows with such values
                // are dropped later by TypeSupported.
                return (BACNetType)bacType;
            }
            //Writable object number/readable object number
            else 
            {
                // Split on text without '/' returns the whole text, which already failed above, so
                // this branch only succeeds for the slash form. Example: "3/3" gives 3. The
                // TryParse result is ignored, and a failure leaves 0.
                int.TryParse(cellValue.Split('/')[0], out bacType);
                return (BACNetType)bacType;
            }
        }

        /// <summary>
        /// Import allows only AI/AO/AV, BI/BO/BV and MI/MO/MV. LOOP and ACCUM are left out here,
        /// though TypeIsSupportedOnObjects accepts them.
        /// </summary>
        private static bool TypeSupported(BACNetType bacType)
        {
            switch (bacType)
            {
                case BACNetType.AI:
                    return true;
                case BACNetType.AO:
                    return true;
                case BACNetType.AV:
                    return true;
                case BACNetType.BI:
                    return true;
                case BACNetType.BO:
                    return true;
                case BACNetType.BV:
                    return true;
                case BACNetType.MI:
                    return true;
                case BACNetType.MO:
                    return true;
                case BACNetType.MV:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both server and client objects have matching overloads for each type group. Keep the
        /// pairs in step when adding types.
        /// </summary>
        public static bool ObjectIsMultistate(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.MI
                || bacObject.typeIndex == BACNetType.MO
                || bacObject.typeIndex == BACNetType.MV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region IMPORT FROM EXCEL

        /// <summary>
        /// Used by ImportDeviceFromEDE as the base record. With an explicit index, e.g. 2, the name
        /// becomes "Device 2" and index 2.
        /// </summary>
        internal static BACnetDevice CreateDefaultDevice(int index = -1)
        {
            // Starts from default(), so any field not set below keeps its type's default. With no
            // index given, the name becomes "Device -1".
            BACnetDevice tempDevice = default(BACnetDevice);

            //Name and index
            tempDevice.index = index;
            tempDevice.name = "Device " + index.ToString();

            //All of them
            tempDevice.enabled = true;
            tempDevice.recipientType = BACRecipientType.DEVICE;
            tempDevice.recipientAddressIP = "192.168.100.10";
            // 47808 is the standard BACnet/IP UDP port.
            tempDevice.recipientAddressPort = 47808;
            tempDevice.recipientAddressMSTP = 0x00;
            tempDevice.recipientInstance = 0;
            // The other-address field gets a one-byte array holding 0xFF instead of staying null,
            // so code reading it always finds one byte.
            tempDevice.recipientOtherAddress = new byte[] { 0xFF };
            tempDevice.readType = BACDeviceReadType.POLLING;
            // The COV lifetime is set even though the read type is polling.
            tempDevice.lifeTimeCOV = 30;
            // Keep-alive, inter-frame time, write priority and network number all start at 0.
            tempDevice.keepAliveCOV = 0;
            tempDevice.timeInterFrame = 0;
            tempDevice.recipientInstance = 0;
            tempDevice.writePriority = 0;
            tempDevice.recipientNetworkNumber = 0;

            return tempDevice;
        }

        /// <summary>
        /// Matches on the index field alone, so when several entries share an index, FindIndex
        /// reports the first. stateIndex is a list position that can index _multistateTexts
        /// directly.
        /// </summary>
        internal static bool BACnetStateContained(int lutIndex, List<BinaryStatesConfigObject> _multistateTexts, out int stateIndex)
        {
            // Returns the list position of the entry whose index equals lutIndex, or -1 when there
            // is none. The overloads differ only by list element type.
            stateIndex = _multistateTexts.FindIndex(x => x.index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }

        /// <summary>
        /// Same lookup over multistate tables. The first entry whose index equals lutIndex wins,
        /// and its list position is written to stateIndex.
        /// </summary>
        internal static bool BACnetStateContained(int lutIndex, List<MultiStatesConfigObject> _binaryStates, out int stateIndex)
        {
            stateIndex = _binaryStates.FindIndex(x => x.index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }

        /// <summary>
        /// Same lookup over MAP states. As in the overloads above, the result is a position in
        /// _mapStates, or -1 with false.
        /// </summary>
        internal static bool BACnetMAPContained(int lutIndex, List<BACnetMAPState> _mapStates, out int stateIndex)
        {
            stateIndex = _mapStates.FindIndex(x => x.index == lutIndex);
            if (stateIndex != -1) return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Unlike TypeSupported, LOOP and ACCUM count as supported. Device, calendar, schedule,
        /// notification class and trend logs do not.
        /// </summary>
        internal static bool TypeIsSupportedOnObjects(BACNetType typeIndex)
        {
            switch (typeIndex)
            {
                case BACNetType.AI:
                    return true;
                case BACNetType.AO:
                    return true;
                case BACNetType.AV:
                    return true;
                case BACNetType.BI:
                    return true;
                case BACNetType.BO:
                    return true;
                case BACNetType.BV:
                    return true;
                case BACNetType.CAL:
                    return false;
                case BACNetType.DEV:
                    return false;
                case BACNetType.LOOP:
                    return true;
                case BACNetType.ACCUM:
                    return true;
                case BACNetType.MI:
                    return true;
                case BACNetType.MO:
                    return true;
                case BACNetType.NC:
                    return false;
                case BACNetType.SCH:
                    return false;
                case BACNetType.MV:
                    return true;
                case BACNetType.TL_S:
                    return false;
                case BACNetType.TL_M:
                    return false;
                // Any value not named above, including an int cast to the enum with no member,
                // counts as unsupported.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Client-object twin of the server overload. It tests typeIndex against the same three
        /// multistate types.
        /// </summary>
        public static bool ObjectIsMultistate(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.MI
                || bacObject.typeIndex == BACNetType.MO
                || bacObject.typeIndex == BACNetType.MV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// UpdateStateIndexObject uses this to decide which objects a binary state-table
        /// renumbering applies to.
        /// </summary>
        public static bool ObjectIsBinary(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.BI
                || bacObject.typeIndex == BACNetType.BO
                || bacObject.typeIndex == BACNetType.BV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Client-object twin. The client overload of CreateSignalViewerLineNoPrefix uses it to
        /// route 0/1 values.
        /// </summary>
        public static bool ObjectIsBinary(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.BI
                || bacObject.typeIndex == BACNetType.BO
                || bacObject.typeIndex == BACNetType.BV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The server overload of CreateSignalViewerLineNoPrefix uses this to decide that the typed
        /// value is parsed as a float.
        /// </summary>
        public static bool ObjectIsAnalog(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AI
                || bacObject.typeIndex == BACNetType.AO
                || bacObject.typeIndex == BACNetType.AV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Client-object twin of the analog test, with the same three types.
        /// </summary>
        public static bool ObjectIsAnalog(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AI
                || bacObject.typeIndex == BACNetType.AO
                || bacObject.typeIndex == BACNetType.AV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Input, output and value each take one type from the analog, binary and multistate
        /// groups. Each of the nine plain types is therefore in exactly one of ObjectIsInput,
        /// ObjectIsOutput and ObjectIsValue.
        /// </summary>
        public static bool ObjectIsInput(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AI
                || bacObject.typeIndex == BACNetType.BI
                || bacObject.typeIndex == BACNetType.MI)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Client-object twin; LOOP and ACCUM are not counted as inputs here either.
        /// </summary>
        public static bool ObjectIsInput(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AI
                || bacObject.typeIndex == BACNetType.BI
                || bacObject.typeIndex == BACNetType.MI)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same three types as TypeIsOutput, but tested on a whole server object.
        /// </summary>
        public static bool ObjectIsOutput(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AO
                || bacObject.typeIndex == BACNetType.BO
                || bacObject.typeIndex == BACNetType.MO)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Client-object twin of the output test.
        /// </summary>
        public static bool ObjectIsOutput(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AO
                || bacObject.typeIndex == BACNetType.BO
                || bacObject.typeIndex == BACNetType.MO)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same set as TypeIsValue, which GetV4ReadWriteMode uses to mark types as read-write.
        /// </summary>
        public static bool ObjectIsValue(BACNetSrvObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AV
                || bacObject.typeIndex == BACNetType.BV
                || bacObject.typeIndex == BACNetType.MV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Client-object twin of the value test.
        /// </summary>
        public static bool ObjectIsValue(BACNetClientObject bacObject)
        {
            if (bacObject.typeIndex == BACNetType.AV
                || bacObject.typeIndex == BACNetType.BV
                || bacObject.typeIndex == BACNetType.MV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps numeric unit codes to their snake_case names. The same codes appear in both unit
        /// pick lists, so a code added there also needs a case here, or it reads back as no_units.
        /// </summary>
        public static string GetUnitsDescriptionFromIndex(int index)
        {
            // Every case, and the default, assigns and then breaks, so this starting empty string
            // is never returned.
            string tempString = "";

            switch (index)
            {
                // -1 is the "no units chosen" marker used across this class, and it is the only
                // code that gives "-".
                case -1:
                    tempString = "-"; break;
                // 95 is also the starting unit for analog types in GetUnitsFromTypeIndex.
                case 95:
                    tempString = "no_units"; break;
                // Cases follow unit groups rather than numeric order, so look up a code by number
                // before adding it. A duplicate case label would not compile.
                case 0:
                    tempString = "square_meters"; break;
                case 116:
                    tempString = "square_centimeters"; break;
                case 1:
                    tempString = "square_feet"; break;
                case 115:
                    tempString = "square_inches"; break;
                // The ten currency codes run 105 to 114 in order, currency1 through currency10.
                case 105:
                    tempString = "currency1"; break;
                case 106:
                    tempString = "currency2"; break;
                case 107:
                    tempString = "currency3"; break;
                case 108:
                    tempString = "currency4"; break;
                case 109:
                    tempString = "currency5"; break;
                case 110:
                    tempString = "currency6"; break;
                case 111:
                    tempString = "currency7"; break;
                case 112:
                    tempString = "currency8"; break;
                case 113:
                    tempString = "currency9"; break;
                case 114:
                    tempString = "currency10"; break;
                case 2:
                    tempString = "milliamperes"; break;
                case 3:
                    tempString = "amperes"; break;
                case 167:
                    tempString = "amperes_per_meter"; break;
                case 168:
                    tempString = "amperes_per_square_meter"; break;
                case 169:
                    tempString = "ampere_square_meters"; break;
                case 199:
                    tempString = "decibels"; break;
                case 200:
                    tempString = "decibels_millivolt"; break;
                case 201:
                    tempString = "decibels_volt"; break;
                case 170:
                    tempString = "farads"; break;
                case 171:
                    tempString = "henrys"; break;
                case 4:
                    tempString = "ohms"; break;
                case 172:
                    tempString = "ohm_meters"; break;
                case 145:
                    tempString = "milliohms"; break;
                case 122:
                    tempString = "kilohms"; break;
                case 123:
                    tempString = "megohms"; break;
                case 190:
                    tempString = "microsiemens"; break;
                case 202:
                    tempString = "millisiemens"; break;
                case 173:
                    tempString = "siemens"; break;
                case 174:
                    tempString = "siemens_per_meter"; break;
                case 175:
                    tempString = "teslas"; break;
                case 5:
                    tempString = "volts"; break;
                case 124:
                    tempString = "millivolts"; break;
                case 6:
                    tempString = "kilovolts"; break;
                case 7:
                    tempString = "megavolts"; break;
                case 8:
                    tempString = "volt_amperes"; break;
                case 9:
                    tempString = "kilovolt_amperes"; break;
                case 10:
                    tempString = "megavolt_amperes"; break;
                case 11:
                    tempString = "volt_amperes_reactive"; break;
                case 12:
                    tempString = "kilovolt_amperes_reactive"; break;
                case 13:
                    tempString = "megavolt_amperes_reactive"; break;
                case 176:
                    tempString = "volts_per_degree_Kelvin"; break;
                case 177:
                    tempString = "volts_per_meter"; break;
                case 14:
                    tempString = "degrees_phase"; break;
                case 15:
                    tempString = "power_factor"; break;
                case 178:
                    tempString = "webers"; break;
                case 16:
                    tempString = "joules"; break;
                case 17:
                    tempString = "kilojoules"; break;
                case 125:
                    tempString = "kilojoules_per_kilogram"; break;
                case 126:
                    tempString = "megajoules"; break;
                case 18:
                    tempString = "watt_hours"; break;
                case 19:
                    tempString = "kilowatt_hours"; break;
                case 146:
                    tempString = "megawatt_hours"; break;
                case 203:
                    tempString = "watt_hours_reactive"; break;
                case 204:
                    tempString = "kilowatt_hours_reactive"; break;
                case 205:
                    tempString = "megawatt_hours_reactive"; break;
                case 20:
                    tempString = "btus"; break;
                case 147:
                    tempString = "kilo_btus"; break;
                case 148:
                    tempString = "mega_btus"; break;
                case 21:
                    tempString = "therms"; break;
                case 22:
                    tempString = "ton_hours"; break;
                case 23:
                    tempString = "joules_per_kilogram_dry_air"; break;
                case 149:
                    tempString = "kilojoules_per_kilogram_dry_air"; break;
                case 150:
                    tempString = "megajoules_per_kilogram_dry_air"; break;
                case 24:
                    tempString = "btus_per_pound_dry_air"; break;
                case 117:
                    tempString = "btus_per_pound"; break;
                case 127:
                    tempString = "joules_per_degree_Kelvin"; break;
                case 151:
                    tempString = "kilojoules_per_degree_Kelvin"; break;
                case 152:
                    tempString = "megajoules_per_degree_Kelvin"; break;
                case 128:
                    tempString = "joules_per_kilogram_degree_Kelvin"; break;
                case 153:
                    tempString = "newton"; break;
                case 25:
                    tempString = "cycles_per_hour"; break;
                case 26:
                    tempString = "cycles_per_minute"; break;
                case 27:
                    tempString = "hertz"; break;
                case 129:
                    tempString = "kilohertz"; break;
                case 130:
                    tempString = "megahertz"; break;
                case 131:
                    tempString = "per_hour"; break;
                case 28:
                    tempString = "grams_of_water_per_kilogram_dry_air"; break;
                case 29:
                    tempString = "percent_relative_humidity"; break;
                case 194:
                    tempString = "micrometers"; break;
                case 30:
                    tempString = "millimeters"; break;
                case 118:
                    tempString = "centimeters"; break;
                case 193:
                    tempString = "kilometers"; break;
                case 31:
                    tempString = "meters"; break;
                case 32:
                    tempString = "inches"; break;
                case 33:
                    tempString = "feet"; break;
                case 179:
                    tempString = "candelas"; break;
                case 180:
                    tempString = "candelas_per_square_meter"; break;
                case 34:
                    tempString = "watts_per_square_foot"; break;
                case 35:
                    tempString = "watts_per_square_meter"; break;
                case 36:
                    tempString = "lumens"; break;
                case 37:
                    tempString = "luxes"; break;
                case 38:
                    tempString = "foot_candles"; break;
                case 196:
                    tempString = "milligrams"; break;
                case 195:
                    tempString = "grams"; break;
                case 39:
                    tempString = "kilograms"; break;
                case 40:
                    tempString = "pounds_mass"; break;
                case 41:
                    tempString = "tons"; break;
                case 154:
                    tempString = "grams_per_second"; break;
                case 155:
                    tempString = "grams_per_minute"; break;
                case 42:
                    tempString = "kilograms_per_second"; break;
                case 43:
                    tempString = "kilograms_per_minute"; break;
                case 44:
                    tempString = "kilograms_per_hour"; break;
                case 119:
                    tempString = "pounds_mass_per_second"; break;
                case 45:
                    tempString = "pounds_mass_per_minute"; break;
                case 46:
                    tempString = "pounds_mass_per_hour"; break;
                case 156:
                    tempString = "tons_per_hour"; break;
                case 132:
                    tempString = "milliwatts"; break;
                case 47:
                    tempString = "watts"; break;
                case 48:
                    tempString = "kilowatts"; break;
                case 49:
                    tempString = "megawatts"; break;
                case 50:
                    tempString = "btus_per_hour"; break;
                case 157:
                    tempString = "kilo_btus_per_hour"; break;
                case 51:
                    tempString = "horsepower"; break;
                case 52:
                    tempString = "tons_refrigeration"; break;
                case 53:
                    tempString = "pascals"; break;
                case 133:
                    tempString = "hectopascals"; break;
                case 54:
                    tempString = "kilopascals"; break;
                case 134:
                    tempString = "millibars"; break;
                case 55:
                    tempString = "bars"; break;
                case 56:
                    tempString = "pounds_force_per_square_inch"; break;
                case 206:
                    tempString = "millimeters_of_water"; break;
                case 57:
                    tempString = "centimeters_of_water"; break;
                case 58:
                    tempString = "inches_of_water"; break;
                case 59:
                    tempString = "millimeters_of_mercury"; break;
                case 60:
                    tempString = "centimeters_of_mercury"; break;
                case 61:
                    tempString = "inches_of_mercury"; break;
                case 62:
                    tempString = "degrees_Celsius"; break;
                case 63:
                    tempString = "degrees_Kelvin"; break;
                case 181:
                    tempString = "degrees_Kelvin_per_hour"; break;
                case 182:
                    tempString = "degrees_Kelvin_per_minute"; break;
                case 64:
                    tempString = "degrees_Fahrenheit"; break;
                case 65:
                    tempString = "degree_days_Celsius"; break;
                case 66:
                    tempString = "degree_days_Fahrenheit"; break;
                case 120:
                    tempString = "delta_degrees_Fahrenheit"; break;
                case 121:
                    tempString = "delta_degrees_Kelvin"; break;
                case 67:
                    tempString = "years"; break;
                case 68:
                    tempString = "months"; break;
                case 69:
                    tempString = "weeks"; break;
                case 70:
                    tempString = "days"; break;
                case 71:
                    tempString = "hours"; break;
                case 72:
                    tempString = "minutes"; break;
                case 73:
                    tempString = "seconds"; break;
                case 158:
                    tempString = "hundredths_seconds"; break;
                case 159:
                    tempString = "milliseconds"; break;
                case 160:
                    tempString = "newton_meters"; break;
                case 161:
                    tempString = "millimeters_per_second"; break;
                case 162:
                    tempString = "millimeters_per_minute"; break;
                case 74:
                    tempString = "meters_per_second"; break;
                case 163:
                    tempString = "meters_per_minute"; break;
                case 164:
                    tempString = "meters_per_hour"; break;
                case 75:
                    tempString = "kilometers_per_hour"; break;
                case 76:
                    tempString = "feet_per_second"; break;
                case 77:
                    tempString = "feet_per_minute"; break;
                case 78:
                    tempString = "miles_per_hour"; break;
                case 79:
                    tempString = "cubic_feet"; break;
                case 80:
                    tempString = "cubic_meters"; break;
                case 81:
                    tempString = "imperial_gallons"; break;
                case 197:
                    tempString = "milliliters"; break;
                case 82:
                    tempString = "liters"; break;
                case 83:
                    tempString = "us_gallons"; break;
                case 142:
                    tempString = "cubic_feet_per_second"; break;
                case 84:
                    tempString = "cubic_feet_per_minute"; break;
                case 191:
                    tempString = "cubic_feet_per_hour"; break;
                case 85:
                    tempString = "cubic_meters_per_second"; break;
                case 165:
                    tempString = "cubic_meters_per_minute"; break;
                case 135:
                    tempString = "cubic_meters_per_hour"; break;
                case 86:
                    tempString = "imperial_gallons_per_minute"; break;
                case 198:
                    tempString = "milliliters_per_second"; break;
                case 87:
                    tempString = "liters_per_second"; break;
                case 88:
                    tempString = "liters_per_minute"; break;
                case 136:
                    tempString = "liters_per_hour"; break;
                case 89:
                    tempString = "us_gallons_per_minute"; break;
                case 192:
                    tempString = "us_gallons_per_hour"; break;
                case 90:
                    tempString = "degrees_angular"; break;
                case 91:
                    tempString = "degrees_Celsius_per_hour"; break;
                case 92:
                    tempString = "degrees_Celsius_per_minute"; break;
                case 93:
                    tempString = "degrees_Fahrenheit_per_hour"; break;
                case 94:
                    tempString = "degrees_Fahrenheit_per_minute"; break;
                case 183:
                    tempString = "joule_seconds"; break;
                case 186:
                    tempString = "kilograms_per_cubic_meter"; break;
                case 137:
                    tempString = "kilowatt_hours_per_square_meter"; break;
                case 138:
                    tempString = "kilowatt_hours_per_square_foot"; break;
                case 139:
                    tempString = "megajoules_per_square_meter"; break;
                case 140:
                    tempString = "megajoules_per_square_foot"; break;
                case 187:
                    tempString = "newton_seconds"; break;
                case 188:
                    tempString = "newtons_per_meter"; break;
                case 96:
                    tempString = "parts_per_million"; break;
                case 97:
                    tempString = "parts_per_billion"; break;
                case 98:
                    tempString = "percent"; break;
                case 143:
                    tempString = "percent_obscuration_per_foot"; break;
                case 144:
                    tempString = "percent_obscuration_per_meter"; break;
                case 99:
                    tempString = "percent_per_second"; break;
                case 100:
                    tempString = "per_minute"; break;
                case 101:
                    tempString = "per_second"; break;
                case 102:
                    tempString = "psi_per_degree_Fahrenheit"; break;
                case 103:
                    tempString = "radians"; break;
                case 184:
                    tempString = "radians_per_second"; break;
                case 104:
                    tempString = "revolutions_per_minute"; break;
                case 185:
                    tempString = "square_meters_per_Newton"; break;
                case 189:
                    tempString = "watts_per_meter_per_degree_Kelvin"; break;
                case 141:
                    tempString = "watts_per_square_meter_degree_kelvin"; break;
                case 207:
                    tempString = "per_mille"; break;
                case 208:
                    tempString = "grams_per_gram"; break;
                case 209:
                    tempString = "kilograms_per_kilogram"; break;
                case 210:
                    tempString = "grams_per_kilogram"; break;
                case 211:
                    tempString = "milligrams_per_gram"; break;
                case 212:
                    tempString = "milligrams_per_kilogram"; break;
                case 213:
                    tempString = "grams_per_milliliter"; break;
                case 214:
                    tempString = "grams_per_liter"; break;
                case 215:
                    tempString = "milligrams_per_liter"; break;
                case 216:
                    tempString = "micrograms_per_liter"; break;
                case 217:
                    tempString = "grams_per_cubic_meter"; break;
                case 218:
                    tempString = "milligrams_per_cubic_meter"; break;
                case 219:
                    tempString = "micrograms_per_cubic_meter"; break;
                case 220:
                    tempString = "nanograms_per_cubic_meter"; break;
                case 221:
                    tempString = "grams_per_cubic_centimeter"; break;
                case 222:
                    tempString = "becquerels"; break;
                case 223:
                    tempString = "kilobecquerels"; break;
                case 224:
                    tempString = "megabecquerels"; break;
                case 225:
                    tempString = "gray"; break;
                case 226:
                    tempString = "milligray"; break;
                case 227:
                    tempString = "microgray"; break;
                case 228:
                    tempString = "sieverts"; break;
                case 229:
                    tempString = "millisieverts"; break;
                case 230:
                    tempString = "microsieverts"; break;
                case 231:
                    tempString = "microsieverts_per_hour"; break;
                case 232:
                    tempString = "decibels_a"; break;
                case 233:
                    tempString = "nephelometric_turbidity_unit"; break;
                case 234:
                    tempString = "pH"; break;
                case 235:
                    tempString = "grams_per_square_meter"; break;
                case 236:
                    tempString = "minutes_per_degree_kelvin"; break;
                default:
                    // Unknown codes fall back to "no_units", while -1 gives "-". GetUnitsFromIndex
                    // therefore keeps an unknown index but labels it no_units.
                    tempString = "no_units"; break;
            }

            return tempString;
        }

        #region EXPLORER & VIEWER

        /// <summary>
        /// Only these three compatibility IDs lack the 64-character name option; every other
        /// project allows it.
        /// </summary>
        internal static bool MaxLength64Available(JalvirixProject jalvirixProject)
        {
            // Decides only on the project's CompatibilityID; no other project setting takes part.
            switch (jalvirixProject.CompatibilityID)
            {
                case CompID.IBOX_BAC_KNX:
                    return false;
                case CompID.IBOX_BAC_DALI:
                    return false;
                case CompID.UTY_VBGX:
                    return false;
                default:
                    // Any compatibility ID not listed above, including ones added later to CompID,
                    // gets the 64-character option.
                    return true;
            }
        }

        /// <summary>
        /// Only IP and MSTP have labels. Any other value, including an int cast to the enum, shows
        /// "Unknown".
        /// </summary>
        internal static string GetExplorerModeString(BACnetExplorerMode mode)
        {
            switch (mode)
            {
                case BACnetExplorerMode.IP:
                    return "IP";
                case BACnetExplorerMode.MSTP:
                    return "MSTP";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// -1 shows as "-", which matches the first pick-list entry. Other values use the "name
        /// (index)" form that GetIndexUnitsFromFull parses back.
        /// </summary>
        public static string GetUnitsFullString(BACUnits units)
        {
            // Only the index is checked. Example: index 62 with description degrees_Celsius gives
            // "degrees_Celsius (62)". A struct from GetUnitsFromFullString("-"), whose description
            // is "empty", still prints "-".
            if (units.index == -1)
                return "-";
            else
                return (units.description + " (" + units.index.ToString() + ")");
        }

        /// <summary>
        /// Entries must keep the "name (index)" form read back by GetIndexUnitsFromFull and
        /// GetUnitsFromFullString. "-" stands for index -1.
        /// </summary>
        public static DataGridViewComboBoxCell PopulateUnitsComboBox(DataGridViewComboBoxCell cellCombo)
        {
            //Units values
            cellCombo.Items.Add("-");
            // Items.Add appends to whatever the cell already holds, so this is meant for an empty
            // cell. Entries appear in the order added unless sorting is turned on for the cell.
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
            // Without a space before '(', GetUnitsFromFullString still reads this entry. '(' is at
            // position 11 in the 16-character text, so the substring from 12 with length 16 - 11 -
            // 2 = 3 is "118".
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
            // no_units appears in its alphabetical place here, while the grouped list puts it
            // first.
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
            // Returns the same cell it was given, now filled, so callers can assign or chain the
            // result.
            return cellCombo;
        }

        /// <summary>
        /// Example: BV gives READWRITE, MO gives WRITE and BI gives READ. No type is in both the
        /// value and the output set, so the order of the tests does not change any result.
        /// </summary>
        internal static V4ReadWriteMode GetV4ReadWriteMode(BACNetType type)
        {
            // Value types are read-write and outputs write-only. Everything else, including LOOP
            // and ACCUM, is read-only.
            if (TypeIsValue(type))
            {
                return V4ReadWriteMode.READWRITE;
            }
            else if (TypeIsOutput(type))
            {
                return V4ReadWriteMode.WRITE;
            }
            else
            {
                return V4ReadWriteMode.READ;
            }
        }

        /// <summary>
        /// Turns the name-size setting into a character limit. Example: CHAR_32 gives 32 and
        /// CHAR_64 gives 64.
        /// </summary>
        internal static int GetStringLengthFromMode(BACnetNameSizeMode mode)
        {
            switch (mode)
            {
                case BACnetNameSizeMode.CHAR_32:
                    return 32;
                case BACnetNameSizeMode.CHAR_64:
                    return 64;
                default:
                    // Unknown modes give -1, which callers must treat as "no length".
                    return -1;
            }
        }

        /// <summary>
        /// Binds an array of anonymous objects through a BindingSource instead of adding text
        /// items. Unlike PopulateUnitsComboBox, the cell's value is then the integer code, not the
        /// display text.
        /// </summary>
        public static GroupedComboBoxCell PopulateGroupedUnitsComboBox(GroupedComboBoxCell cellGroup)
        {
            // The Group, Value and Display property names are bound by name below, so renaming one
            // breaks the binding. Value -1 with "-" stands for no units.
            var dataset = new[]
               {
                    new {Group="", Value=95, Display="no_units (95)", Type=""},
                    new {Group="", Value=-1, Display="-", Type=""},
                    new {Group="Currency", Value=105, Display="currency1 (105)", Type=""},
                    new {Group="Currency", Value=106, Display="currency2 (106)", Type=""},
                    new {Group="Currency", Value=107, Display="currency3 (107)", Type=""},
                    new {Group="Currency", Value=108, Display="currency4 (108)", Type=""},
                    new {Group="Currency", Value=109, Display="currency5 (109)", Type=""},
                    new {Group="Currency", Value=110, Display="currency6 (110)", Type=""},
                    new {Group="Currency", Value=111, Display="currency7 (111)", Type=""},
                    new {Group="Currency", Value=112, Display="currency8 (112)", Type=""},
                    new {Group="Currency", Value=113, Display="currency9 (113)", Type=""},
                    new {Group="Currency", Value=114, Display="currency10 (114)", Type=""},
                    new {Group="Electrical", Value=2, Display="milliamperes (2)", Type=""},
                    new {Group="Electrical", Value=3, Display="amperes (3)", Type=""},
                    new {Group="Electrical", Value=167, Display="amperes_per_meter (167)", Type=""},
                    new {Group="Electrical", Value=168, Display="amperes_per_square_meter (168)", Type=""},
                    new {Group="Electrical", Value=169, Display="ampere_square_meters (169)", Type=""},
                    new {Group="Electrical", Value=199, Display="decibels (199)", Type=""},
                    new {Group="Electrical", Value=200, Display="decibels_millivolt (200)", Type=""},
                    new {Group="Electrical", Value=201, Display="decibels_volt (201)", Type=""},
                    new {Group="Electrical", Value=170, Display="farads (170)", Type=""},
                    new {Group="Electrical", Value=171, Display="henrys (171)", Type=""},
                    new {Group="Electrical", Value=4, Display="ohms (4)", Type=""},
                    new {Group="Electrical", Value=172, Display="ohm_meters (172)", Type=""},
                    new {Group="Electrical", Value=145, Display="milliohms (145)", Type=""},
                    new {Group="Electrical", Value=122, Display="kilohms (122)", Type=""},
                    new {Group="Electrical", Value=123, Display="megohms (123)", Type=""},
                    new {Group="Electrical", Value=190, Display="microsiemens (190)", Type=""},
                    new {Group="Electrical", Value=202, Display="millisiemens (202)", Type=""},
                    new {Group="Electrical", Value=173, Display="siemens (173)", Type=""},
                    new {Group="Electrical", Value=174, Display="siemens_per_meter (174)", Type=""},
                    new {Group="Electrical", Value=175, Display="teslas (175)", Type=""},
                    new {Group="Electrical", Value=5, Display="volts (5)", Type=""},
                    new {Group="Electrical", Value=124, Display="millivolts (124)", Type=""},
                    new {Group="Electrical", Value=6, Display="kilovolts (6)", Type=""},
                    new {Group="Electrical", Value=7, Display="megavolts (7)", Type=""},
                    new {Group="Electrical", Value=8, Display="volt_amperes (8)", Type=""},
                    new {Group="Electrical", Value=9, Display="kilovolt_amperes (9)", Type=""},
                    new {Group="Electrical", Value=10, Display="megavolt_amperes (10)", Type=""},
                    new {Group="Electrical", Value=11, Display="volt_amperes_reactive (11)", Type=""},
                    new {Group="Electrical", Value=12, Display="kilovolt_amperes_reactive (12)", Type=""},
                    new {Group="Electrical", Value=13, Display="megavolt_amperes_reactive (13)", Type=""},
                    new {Group="Electrical", Value=176, Display="volts_per_degree_Kelvin (176)", Type=""},
                    new {Group="Electrical", Value=177, Display="volts_per_meter (177)", Type=""},
                    new {Group="Electrical", Value=14, Display="degrees_phase (14)", Type=""},
                    new {Group="Electrical", Value=15, Display="power_factor (15)", Type=""},
                    new {Group="Electrical", Value=178, Display="webers (178)", Type=""},
                    new {Group="Energy", Value=16, Display="joules (16)", Type=""},
                    new {Group="Energy", Value=17, Display="kilojoules (17)", Type=""},
                    new {Group="Energy", Value=125, Display="kilojoules_per_kilogram (125)", Type=""},
                    new {Group="Energy", Value=126, Display="megajoules (126)", Type=""},
                    new {Group="Energy", Value=18, Display="watt_hours (18)", Type=""},
                    new {Group="Energy", Value=19, Display="kilowatt_hours (19)", Type=""},
                    new {Group="Energy", Value=146, Display="megawatt_hours (146)", Type=""},
                    new {Group="Energy", Value=203, Display="watt_hours_reactive (203)", Type=""},
                    new {Group="Energy", Value=204, Display="kilowatt_hours_reactive (204)", Type=""},
                    new {Group="Energy", Value=205, Display="megawatt_hours_reactive (205)", Type=""},
                    new {Group="Energy", Value=20, Display="btus (20)", Type=""},
                    new {Group="Energy", Value=147, Display="kilo_btus (147)", Type=""},
                    new {Group="Energy", Value=148, Display="mega_btus (148)", Type=""},
                    new {Group="Energy", Value=21, Display="therms (21)", Type=""},
                    new {Group="Energy", Value=22, Display="ton_hours (22)", Type=""},
                    new {Group="Enthalpy", Value=23, Display="joules_per_kilogram_dry_air (23)", Type=""},
                    new {Group="Enthalpy", Value=149, Display="kilojoules_per_kilogram_dry_air (149)", Type=""},
                    new {Group="Enthalpy", Value=150, Display="megajoules_per_kilogram_dry_air (150)", Type=""},
                    new {Group="Enthalpy", Value=24, Display="btus_per_pound_dry_air (24)", Type=""},
                    new {Group="Enthalpy", Value=117, Display="btus_per_pound (117)", Type=""},
                    new {Group="Entropy", Value=127, Display="joules_per_degree_Kelvin (127)", Type=""},
                    new {Group="Entropy", Value=151, Display="kilojoules_per_degree_Kelvin (151)", Type=""},
                    new {Group="Entropy", Value=152, Display="megajoules_per_degree_Kelvin (152)", Type=""},
                    new {Group="Force", Value=153, Display="newton (153)", Type=""},
                    new {Group="Frequency", Value=25, Display="cycles_per_hour (25)", Type=""},
                    new {Group="Frequency", Value=26, Display="cycles_per_minute (26)", Type=""},
                    new {Group="Frequency", Value=27, Display="hertz (27)", Type=""},
                    new {Group="Frequency", Value=129, Display="kilohertz (129)", Type=""},
                    new {Group="Frequency", Value=130, Display="megahertz (130)", Type=""},
                    new {Group="Frequency", Value=131, Display="per_hour (131)", Type=""},
                    new {Group="Humidity", Value=28, Display="grams_of_water_per_kilogram_dry_air (28)", Type=""},
                    new {Group="Humidity", Value=29, Display="percent_relative_humidity (29)", Type=""},
                    new {Group="Length", Value=194, Display="micrometers (194)", Type=""},
                    new {Group="Length", Value=30, Display="millimeters (30)", Type=""},
                    new {Group="Length", Value=118, Display="centimeters (118)", Type=""},
                    new {Group="Length", Value=193, Display="kilometers (193)", Type=""},
                    new {Group="Length", Value=31, Display="meters (31)", Type=""},
                    new {Group="Length", Value=32, Display="inches (32)", Type=""},
                    new {Group="Length", Value=33, Display="feet (33)", Type=""},
                    new {Group="Light", Value=179, Display="candelas (179)", Type=""},
                    new {Group="Light", Value=180, Display="candelas_per_square_meter (180)", Type=""},
                    new {Group="Light", Value=34, Display="watts_per_square_foot (34)", Type=""},
                    new {Group="Light", Value=35, Display="watts_per_square_meter (35)", Type=""},
                    new {Group="Light", Value=36, Display="lumens (36)", Type=""},
                    new {Group="Light", Value=37, Display="luxes (37)", Type=""},
                    new {Group="Light", Value=38, Display="foot_candles (38)", Type=""},
                    new {Group="Mass", Value=196, Display="milligrams (196)", Type=""},
                    new {Group="Mass", Value=195, Display="grams (195)", Type=""},
                    new {Group="Mass", Value=39, Display="kilograms (39)", Type=""},
                    new {Group="Mass", Value=40, Display="pounds_mass (40)", Type=""},
                    new {Group="Mass", Value=41, Display="tons (41)", Type=""},
                    new {Group="Flow", Value=154, Display="grams_per_second (154)", Type=""},
                    new {Group="Flow", Value=155, Display="grams_per_minute (155)", Type=""},
                    new {Group="Flow", Value=42, Display="kilograms_per_second (42)", Type=""},
                    new {Group="Flow", Value=43, Display="kilograms_per_minute (43)", Type=""},
                    new {Group="Flow", Value=44, Display="kilograms_per_hour (44)", Type=""},
                    new {Group="Flow", Value=119, Display="pounds_mass_per_second (119)", Type=""},
                    new {Group="Flow", Value=45, Display="pounds_mass_per_minute (45)", Type=""},
                    new {Group="Flow", Value=46, Display="pounds_mass_per_hour (46)", Type=""},
                    new {Group="Flow", Value=156, Display="tons_per_hour (156)", Type=""},
                    new {Group="Power", Value=132, Display="milliwatts (132)", Type=""},
                    new {Group="Power", Value=47, Display="watts (47)", Type=""},
                    new {Group="Power", Value=48, Display="kilowatts (48)", Type=""},
                    new {Group="Power", Value=49, Display="megawatts (49)", Type=""},
                    new {Group="Power", Value=50, Display="btus_per_hour (50)", Type=""},
                    new {Group="Power", Value=157, Display="kilo_btus_per_hour (157)", Type=""},
                    new {Group="Power", Value=51, Display="horsepower (51)", Type=""},
                    new {Group="Power", Value=52, Display="tons_refrigeration (52)", Type=""},
                    new {Group="Pressure", Value=53, Display="pascals (53)", Type=""},
                    new {Group="Pressure", Value=133, Display="hectopascals (133)", Type=""},
                    new {Group="Pressure", Value=54, Display="kilopascals (54)", Type=""},
                    new {Group="Pressure", Value=134, Display="millibars (134)", Type=""},
                    new {Group="Pressure", Value=55, Display="bars (55)", Type=""},
                    new {Group="Pressure", Value=56, Display="pounds_force_per_square_inch (56)", Type=""},
                    new {Group="Pressure", Value=206, Display="millimeters_of_water (206)", Type=""},
                    new {Group="Pressure", Value=57, Display="centimeters_of_water (57)", Type=""},
                    new {Group="Pressure", Value=58, Display="inches_of_water (58)", Type=""},
                    new {Group="Pressure", Value=59, Display="millimeters_of_mercury (59)", Type=""},
                    new {Group="Pressure", Value=60, Display="centimeters_of_mercury (60)", Type=""},
                    new {Group="Pressure", Value=61, Display="inches_of_mercury (61)", Type=""},
                    new {Group="Temperature", Value=62, Display="degrees_Celsius (62)", Type=""},
                    new {Group="Temperature", Value=63, Display="degrees_Kelvin (63)", Type=""},
                    new {Group="Temperature", Value=181, Display="degrees_Kelvin_per_hour (181)", Type=""},
                    new {Group="Temperature", Value=182, Display="degrees_Kelvin_per_minute (182)", Type=""},
                    new {Group="Temperature", Value=64, Display="degrees_Fahrenheit (64)", Type=""},
                    new {Group="Temperature", Value=65, Display="degree_days_Celsius (65)", Type=""},
                    new {Group="Temperature", Value=66, Display="degree_days_Fahrenheit (66)", Type=""},
                    new {Group="Temperature", Value=120, Display="delta_degrees_Fahrenheit (120)", Type=""},
                    new {Group="Temperature", Value=121, Display="delta_degrees_Kelvin (121)", Type=""},
                    new {Group="Time", Value=67, Display="years (67)", Type=""},
                    new {Group="Time", Value=68, Display="months (68)", Type=""},
                    new {Group="Time", Value=69, Display="weeks (69)", Type=""},
                    new {Group="Time", Value=70, Display="days (70)", Type=""},
                    new {Group="Time", Value=71, Display="hours (71)", Type=""},
                    new {Group="Time", Value=72, Display="minutes (72)", Type=""},
                    new {Group="Time", Value=73, Display="seconds (73)", Type=""},
                    new {Group="Time", Value=158, Display="hundredths_seconds (158)", Type=""},
                    new {Group="Time", Value=159, Display="milliseconds (159)", Type=""},
                    new {Group="Torque", Value=160, Display="newton_meters (160)", Type=""},
                    new {Group="Velocity", Value=161, Display="millimeters_per_second (161)", Type=""},
                    new {Group="Velocity", Value=162, Display="millimeters_per_minute (162)", Type=""},
                    new {Group="Velocity", Value=74, Display="meters_per_second (74)", Type=""},
                    new {Group="Velocity", Value=163, Display="meters_per_minute (163)", Type=""},
                    new {Group="Velocity", Value=164, Display="meters_per_hour (164)", Type=""},
                    new {Group="Velocity", Value=75, Display="kilometers_per_hour (75)", Type=""},
                    new {Group="Velocity", Value=76, Display="feet_per_second (76)", Type=""},
                    new {Group="Velocity", Value=77, Display="feet_per_minute (77)", Type=""},
                    new {Group="Velocity", Value=78, Display="miles_per_hour (78)", Type=""},
                    new {Group="Volume", Value=79, Display="cubic_feet (79)", Type=""},
                    new {Group="Volume", Value=80, Display="cubic_meters (80)", Type=""},
                    new {Group="Volume", Value=81, Display="imperial_gallons (81)", Type=""},
                    new {Group="Volume", Value=197, Display="milliliters (197)", Type=""},
                    new {Group="Volume", Value=82, Display="liters (82)", Type=""},
                    new {Group="Volume", Value=83, Display="us_gallons (83)", Type=""},
                    new {Group="Flow", Value=142, Display="cubic_feet_per_second (142)", Type=""},
                    new {Group="Flow", Value=84, Display="cubic_feet_per_minute (84)", Type=""},
                    new {Group="Flow", Value=191, Display="cubic_feet_per_hour (191)", Type=""},
                    new {Group="Flow", Value=85, Display="cubic_meters_per_second (85)", Type=""},
                    new {Group="Flow", Value=165, Display="cubic_meters_per_minute (165)", Type=""},
                    new {Group="Flow", Value=135, Display="cubic_meters_per_hour (135)", Type=""},
                    new {Group="Flow", Value=86, Display="imperial_gallons_per_minute (86)", Type=""},
                    new {Group="Flow", Value=198, Display="milliliters_per_second (198)", Type=""},
                    new {Group="Flow", Value=87, Display="liters_per_second (87)", Type=""},
                    new {Group="Flow", Value=88, Display="liters_per_minute (88)", Type=""},
                    new {Group="Flow", Value=136, Display="liters_per_hour (136)", Type=""},
                    new {Group="Flow", Value=89, Display="us_gallons_per_minute (89)", Type=""},
                    new {Group="Flow", Value=192, Display="us_gallons_per_hour (192)", Type=""},
                    new {Group="Others", Value=90, Display="degrees_angular (90)", Type=""},
                    new {Group="Others", Value=91, Display="degrees_Celsius_per_hour (91)", Type=""},
                    new {Group="Others", Value=92, Display="degrees_Celsius_per_minute (92)", Type=""},
                    new {Group="Others", Value=93, Display="degrees_Fahrenheit_per_hour (93)", Type=""},
                    new {Group="Others", Value=94, Display="degrees_Fahrenheit_per_minute (94)", Type=""},
                    new {Group="Others", Value=183, Display="joule_seconds (183)", Type=""},
                    new {Group="Others", Value=186, Display="kilograms_per_cubic_meter (186)", Type=""},
                    new {Group="Others", Value=137, Display="kilowatt_hours_per_square_meter (137)", Type=""},
                    new {Group="Others", Value=138, Display="kilowatt_hours_per_square_foot (138)", Type=""},
                    new {Group="Others", Value=139, Display="megajoules_per_square_meter (139)", Type=""},
                    new {Group="Others", Value=140, Display="megajoules_per_square_foot (140)", Type=""},
                    new {Group="Others", Value=187, Display="newton_seconds (187)", Type=""},
                    new {Group="Others", Value=188, Display="newtons_per_meter (188)", Type=""},
                    new {Group="Others", Value=96, Display="parts_per_million (96)", Type=""},
                    new {Group="Others", Value=97, Display="parts_per_billion (97)", Type=""},
                    new {Group="Others", Value=98, Display="percent (98)", Type=""},
                    new {Group="Others", Value=143, Display="percent_obscuration_per_foot (143)", Type=""},
                    new {Group="Others", Value=144, Display="percent_obscuration_per_meter (144)", Type=""},
                    new {Group="Others", Value=99, Display="percent_per_second (99)", Type=""},
                    new {Group="Others", Value=100, Display="per_minute (100)", Type=""},
                    new {Group="Others", Value=101, Display="per_second (101)", Type=""},
                    new {Group="Others", Value=102, Display="psi_per_degree_Fahrenheit (102)", Type=""},
                    new {Group="Others", Value=103, Display="radians (103)", Type=""},
                    new {Group="Others", Value=184, Display="radians_per_second (184)", Type=""},
                    new {Group="Others", Value=104, Display="revolutions_per_minute (104)", Type=""},
                    new {Group="Others", Value=185, Display="square_meters_per_Newton (185)", Type=""},
                    new {Group="Others", Value=189, Display="watts_per_meter_per_degree_Kelvin (189)", Type=""},
                    new {Group="Others", Value=141, Display="watts_per_square_meter_degree_kelvin (141)", Type=""},
                    new {Group="Others", Value=207, Display="per_mille (207)", Type=""},
                    new {Group="Others", Value=208, Display="grams_per_gram (208)", Type=""},
                    new {Group="Others", Value=209, Display="kilograms_per_kilogram (209)", Type=""},
                    new {Group="Others", Value=210, Display="grams_per_kilogram (210)", Type=""},
                    new {Group="Others", Value=211, Display="milligrams_per_gram (211)", Type=""},
                    new {Group="Others", Value=212, Display="milligrams_per_kilogram (212)", Type=""},
                    new {Group="Others", Value=213, Display="grams_per_milliliter (213)", Type=""},
                    new {Group="Others", Value=214, Display="grams_per_liter (214)", Type=""},
                    new {Group="Others", Value=215, Display="milligrams_per_liter (215)", Type=""},
                    new {Group="Others", Value=216, Display="micrograms_per_liter (216)", Type=""},
                    new {Group="Others", Value=217, Display="grams_per_cubic_meter (217)", Type=""},
                    new {Group="Others", Value=218, Display="milligrams_per_cubic_meter (218)", Type=""},
                    new {Group="Others", Value=219, Display="micrograms_per_cubic_meter (219)", Type=""},
                    new {Group="Others", Value=220, Display="nanograms_per_cubic_meter (220)", Type=""},
                    new {Group="Others", Value=221, Display="grams_per_cubic_centimeter (221)", Type=""},
                    new {Group="Others", Value=222, Display="becquerels (222)", Type=""},
                    new {Group="Others", Value=223, Display="kilobecquerels (223)", Type=""},
                    new {Group="Others", Value=224, Display="megabecquerels (224)", Type=""},
                    new {Group="Others", Value=225, Display="gray (225)", Type=""},
                    new {Group="Others", Value=226, Display="milligray (226)", Type=""},
                    new {Group="Others", Value=227, Display="microgray (227)", Type=""},
                    new {Group="Others", Value=228, Display="sieverts (228)", Type=""},
                    new {Group="Others", Value=229, Display="millisieverts (229)", Type=""},
                    new {Group="Others", Value=230, Display="microsieverts (230)", Type=""},
                    new {Group="Others", Value=231, Display="microsieverts_per_hour (231)", Type=""},
                    new {Group="Others", Value=232, Display="decibels_a (232)", Type=""},
                    new {Group="Others", Value=233, Display="nephelometric_turbidity_unit (233)", Type=""},
                    new {Group="Others", Value=234, Display="pH (234)", Type=""},
                    new {Group="Others", Value=235, Display="grams_per_square_meter (235)", Type=""},
                    new {Group="Others", Value=236, Display="minutes_per_degree_kelvin (236)", Type=""},
                };

            // With ValueMember set to Value, choosing "volts (5)" stores 5 in the cell.
            // DisplayMember shows the text, and GroupMember names the property that holds each
            // entry's group label.
            cellGroup.ValueMember = "Value";
            cellGroup.DisplayMember = "Display";
            cellGroup.GroupMember = "Group";
            // The member names are set before the data source is attached.
            cellGroup.DataSource = new BindingSource(dataset, string.Empty);
            

            return cellGroup;
        }

        public static DataGridViewComboBoxCell PopulateTypesComboBox(DataGridViewComboBoxCell cellCombo, bool includeSpecial = false, bool includeValues = true)
        {
            // The number before ':' is the enum value that ParseBacType reads back. includeValues
            // hides the value types, and includeSpecial adds LOOP and ACCUM.
            cellCombo.Items.Add("0: AI");
            cellCombo.Items.Add("1: AO");
            // With the defaults the list holds nine types. includeValues false drops AV, BV and
            // MV, leaving six, and includeSpecial adds two more.
            if (includeValues) cellCombo.Items.Add("2: AV");
            cellCombo.Items.Add("3: BI");
            cellCombo.Items.Add("4: BO");
            if (includeValues) cellCombo.Items.Add("5: BV");
            cellCombo.Items.Add("13: MI");
            cellCombo.Items.Add("14: MO");
            if (includeValues) cellCombo.Items.Add("19: MV");
            // LOOP and ACCUM are added last, so with both flags set the list ends "19: MV", "12:
            // LOOP", "23: ACCUM" and is not in numeric order.
            if (includeSpecial)
            {
                cellCombo.Items.Add("12: LOOP");
                cellCombo.Items.Add("23: ACCUM");
            }
            return cellCombo;
        }

        /// <summary>
        /// Builds one "ID=value;priority" line for a server object from the text the user typed. An
        /// empty string means no line was built, either after a message for an out-of-range value
        /// or silently after an exception.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(BACNetSrvObject bacObject, string valueString, string priority)
        {
            try
            {
                string tempString = "";
                // tryFloat and tryInt start at 0, but every branch that reads them first
                // overwrites them.
                float tryFloat = 0;
                int tryInt = 0;
                // The key is the object ID in uppercase hex, left-padded to 8 digits. Example:
                // 4194309 gives "00400005". A finished line looks like "00400005=21.5;8".
                string hexa = bacObject.objectID.ToString("X");
                //fill it with 0s
                hexa = hexa.PadLeft(8, '0');

                // "null" in any letter case sends a NULL at the given priority, whatever the
                // object type. Only this overload has the NULL branch.
                if (valueString.ToUpper() == "NULL")
                {
                    // priority is appended unchanged; its text is not checked here in any branch.
                    tempString = hexa + "=" + "NULL" + ";" + priority;
                }
                else if (JalvirixBACnet.ObjectIsAnalog(bacObject))
                {
                    // TryParse is used here so that bad analog text shows a message instead of
                    // falling into the catch.
                    if (!float.TryParse(valueString, out tryFloat))
                    {
                        // Application.OpenForms[0] needs at least one open form. Otherwise the
                        // catch returns "".
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidAnalog, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        // float.TryParse uses the current culture. The comma is swapped for a dot
                        // so the line always carries a dot decimal. Example: "21,5" in a comma
                        // culture gives "21.5".
                        tempString = hexa + "=" + tryFloat.ToString().Replace(",", ".") + ";" + priority;
                    }
                }
                else if (JalvirixBACnet.ObjectIsBinary(bacObject))
                {
                    // A non-integer text throws here. The catch below then returns "" without
                    // showing any message.
                    tryInt = Convert.ToInt32(valueString);
                    // Example: "1" gives "…=1;priority", "2" shows the binary message and returns
                    // "", and "abc" throws and returns "" with no message.
                    if (tryInt != 1 && tryInt != 0)
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidBinary, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        tempString = hexa + "=" + tryInt.ToString() + ";" + priority;
                    }
                }
                else if (JalvirixBACnet.ObjectIsMultistate(bacObject))
                {
                    tryInt = Convert.ToInt32(valueString);
                    // Multistate values must be 1..65535; 0 is rejected.
                    if (tryInt < 1 || tryInt >65535)
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidMultistate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        // Example: objectID 0x03400003 with value "4" and priority "16" gives
                        // "03400003=4;16".
                        tempString = hexa + "=" + tryInt.ToString() + ";" + priority;
                    }
                }
                // Types outside the analog, binary and multistate groups fall through and return
                // "".
                return tempString;
            }
            catch
            {
                // Every exception becomes "", the same result as a rejected value, so a caller
                // cannot tell a parse failure from a refused value.
                return "";
            }
        }

        /// <summary>
        /// Differs from the server overload in two ways: the key comes from idx, and LOOP and ACCUM
        /// objects use the integer range 1 to 65535.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(BACNetClientObject bacObject, int idx, string valueString, string priority)
        {
            try
            {
                string tempString = "";
                float tryFloat = 0;
                int tryInt = 0;
                // Keyed on the idx argument, not on the object's own ID.
                string hexa = idx.ToString("X");
                //fill it with 0s
                hexa = hexa.PadLeft(8, '0');

                // Example: idx 10 gives the key "0000000A", whatever the object's own ID is.
                if (JalvirixBACnet.ObjectIsAnalog(bacObject))
                {
                    if (!float.TryParse(valueString, out tryFloat))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidAnalog, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        // A float keeps about seven significant digits, so long inputs lose
                        // precision before they are written into the line.
                        tempString = hexa + "=" + tryFloat.ToString().Replace(",", ".") + ";" + priority;
                    }
                }
                else if (JalvirixBACnet.ObjectIsBinary(bacObject))
                {
                    // Convert.ToInt32 on text such as "1.0" throws, which ends in the catch with
                    // "".
                    tryInt = Convert.ToInt32(valueString);
                    if (tryInt != 1 && tryInt != 0)
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidBinary, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        tempString = hexa + "=" + tryInt.ToString() + ";" + priority;
                    }
                }
                else if (JalvirixBACnet.ObjectIsMultistate(bacObject) || bacObject.typeIndex == BACNetType.LOOP || bacObject.typeIndex == BACNetType.ACCUM)
                {
                    // LOOP and ACCUM values pass through this integer check too, so a fractional
                    // value throws and gives "" instead of being written.
                    tryInt = Convert.ToInt32(valueString);
                    if (tryInt < 1 || tryInt > 65535)
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_bac_invalidMultistate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return "";
                    }
                    else
                    {
                        tempString = hexa + "=" + tryInt.ToString() + ";" + priority;
                    }
                }
                // A client object of any other type leaves tempString empty, so "" comes back
                // without a message.
                return tempString;
            }
            catch
            {
                return "";
            }
        }
        #endregion

        //Shared Methods of explorer and wizard
        internal static string GetInstanceString(int bacInstance)
        {
            // -1 is shown as "-", which ParseBacInstance turns back into -1.
            if (bacInstance == -1)
                return "-";
            else
                return bacInstance.ToString();
        }

        /// <summary>
        /// GetV4ReadWriteMode uses this to mark types as write-only when they are not value types.
        /// </summary>
        internal static bool TypeIsOutput(BACNetType type)
        {
            switch (type)
            {
                case BACNetType.AO:
                    return true;
                case BACNetType.BO:
                    return true;
                case BACNetType.MO:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlike ObjectIsInput, ACCUM and LOOP count as inputs here.
        /// </summary>
        internal static bool TypeIsInput(BACNetType type)
        {
            switch (type)
            {
                case BACNetType.AI:
                    return true;
                case BACNetType.BI:
                    return true;
                case BACNetType.MI:
                    return true;
                case BACNetType.ACCUM:
                    return true;
                case BACNetType.LOOP:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// GetV4ReadWriteMode checks this first, giving READWRITE for these three types.
        /// </summary>
        internal static bool TypeIsValue(BACNetType type)
        {
            switch (type)
            {
                case BACNetType.AV:
                    return true;
                case BACNetType.BV:
                    return true;
                case BACNetType.MV:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same three types as ObjectIsBinary, but tested on a bare type value.
        /// </summary>
        internal static bool TypeIsBinary(BACNetType type)
        {
            if (type == BACNetType.BI || type == BACNetType.BO || type == BACNetType.BV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same three types as ObjectIsAnalog, but tested on a bare type value.
        /// </summary>
        internal static bool TypeIsAnalog(BACNetType type)
        {
            if (type == BACNetType.AI || type == BACNetType.AO || type == BACNetType.AV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same three types as ObjectIsMultistate, but tested on a bare type value.
        /// </summary>
        internal static bool TypeIsMultistate(BACNetType type)
        {
            if (type == BACNetType.MI || type == BACNetType.MO || type == BACNetType.MV)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads back the "name (index)" text from GetUnitsFullString or the pick lists.
        /// GetUnitsFromFullString parses the same text but also rebuilds the description.
        /// </summary>
        internal static int GetIndexUnitsFromFull(string formattedValue)
        {
            try
            {
                // Catching "" here matters, since Substring(0, -1) would throw on it. Null skips
                // both tests, throws at Length and is caught, so it also yields -1.
                if (formattedValue == "-" || formattedValue == "")
                    return -1;
                else
                {
                    // Drops the trailing ')' and parses what follows '('. Example: "amperes (3)"
                    // gives "amperes (3", then "3", then 3. Pick-list entries without a space,
                    // such as "centimeters(118)", parse the same way. Without any '(', the whole
                    // string minus its last character is parsed. Any exception yields -1, the same
                    // as "-".
                    string tempString = formattedValue.Substring(0, formattedValue.Length - 1);
                    // IndexOf gives -1 when there is no '(', and the +1 turns that into 0, so
                    // start is always a valid position in tempString.
                    int start = tempString.IndexOf('(') + 1;
                    return Convert.ToInt32(tempString.Substring(start));
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Renumbers references to a conversion entry across server objects: filterIDs when
        /// isFilter is true, operationIDs otherwise. Example: oldIndex 3 and newIndex 5 set every
        /// id 3 to 5 in each object not yet in changedObjects. newIndex must fit in a short, since
        /// id is stored as Int16.
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<BACNetSrvObject> tempBacObjects, List<int> changedObjects, bool isFilter)
        {
            for (int i = 0; i < tempBacObjects.Count; i++)
            {
                // changedObjects makes sure an object is remapped at most once across calls that
                // share the list. This way a chain of renumberings (a to b, then b to c) does not
                // move the same object twice.
                if (!changedObjects.Contains(tempBacObjects[i].configID))
                {
                    // isFilter is fixed for the whole call, so one call touches only one of the
                    // two ID lists.
                    if (isFilter)
                    {
                        for (int j = 0; j < tempBacObjects[i].filterIDs.Count; j++)
                        {
                            if (tempBacObjects[i].filterIDs[j].id == oldIndex)
                            {
                                // The element is copied, changed and stored back. Changing the
                                // copy alone would not reach the list when the element is a value
                                // type.
                                ConversionID temp = tempBacObjects[i].filterIDs[j];
                                temp.id = (Int16)newIndex;
                                tempBacObjects[i].filterIDs[j] = temp;
                                // The changedObjects check guards only the outer loop, so an
                                // object with several matching entries has all of them renamed in
                                // this pass, and its configID is added once per match.
                                changedObjects.Add(tempBacObjects[i].configID);
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < tempBacObjects[i].operationIDs.Count; j++)
                        {
                            if (tempBacObjects[i].operationIDs[j].id == oldIndex)
                            {
                                ConversionID temp = tempBacObjects[i].operationIDs[j];
                                temp.id = (Int16)newIndex;
                                tempBacObjects[i].operationIDs[j] = temp;
                                changedObjects.Add(tempBacObjects[i].configID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves references from one state table index to another: lutIndex of binary objects when
        /// isBinary is true, otherwise lutIndex of multistate objects, or their mapIndex when isMAP
        /// is also true. isMAP is not read when isBinary is true, and analog objects are never
        /// changed.
        /// </summary>
        internal static void UpdateStateIndexObject(int oldIndex, int newIndex, List<BACNetSrvObject> tempBacObjects, List<int> changedObjects, bool isBinary, bool isMAP = false)
        {
            for (int i = 0; i < tempBacObjects.Count; i++)
            {
                if (isBinary && JalvirixBACnet.ObjectIsBinary(tempBacObjects[i]))
                {
                    if (!changedObjects.Contains(tempBacObjects[i].configID))
                    {
                        if (tempBacObjects[i].lutIndex == oldIndex && JalvirixBACnet.ObjectIsBinary(tempBacObjects[i]))
                        {
                            // List elements are copied out, so the object must be written back
                            // after lutIndex changes.
                            BACNetSrvObject temp = tempBacObjects[i];
                            // Example: with oldIndex 2 and newIndex 0, a BV with lutIndex 2
                            // becomes 0. A BV already at 0, or any object already in
                            // changedObjects, stays as it is.
                            temp.lutIndex = newIndex;
                            tempBacObjects[i] = temp;
                            // Recording the ID lets a caller run a swap as two calls sharing one
                            // list, e.g. 1 to 2 then 2 to 1, without moving the first call's
                            // objects back.
                            changedObjects.Add(tempBacObjects[i].configID);
                        }
                    }
                }
                else if (!isBinary)
                {
                    // Binary and analog objects are passed over on a multistate call.
                    if (JalvirixBACnet.ObjectIsMultistate(tempBacObjects[i]))
                    {
                        if (!changedObjects.Contains(tempBacObjects[i].configID))
                        {
                            if (!isMAP)
                            {
                                if (tempBacObjects[i].lutIndex == oldIndex && JalvirixBACnet.ObjectIsMultistate(tempBacObjects[i]))
                                {
                                    BACNetSrvObject temp = tempBacObjects[i];
                                    temp.lutIndex = newIndex;
                                    tempBacObjects[i] = temp;
                                    changedObjects.Add(tempBacObjects[i].configID);
                                }
                            }
                            else
                            {
                                // In MAP mode the multistate object's mapIndex is remapped instead
                                // of its lutIndex.
                                if (tempBacObjects[i].mapIndex == oldIndex && JalvirixBACnet.ObjectIsMultistate(tempBacObjects[i]))
                                {
                                    BACNetSrvObject temp = tempBacObjects[i];
                                    temp.mapIndex = newIndex;
                                    tempBacObjects[i] = temp;
                                    changedObjects.Add(tempBacObjects[i].configID);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// elemCount is stored as given, separately from the number of texts. A null vals makes the
        /// List constructor throw ArgumentNullException.
        /// </summary>
        internal static MultiStatesConfigObject CreateMxStateText(int id, int elemCount, string[] vals, string name = "")
        {
            MultiStatesConfigObject temp = new MultiStatesConfigObject();
            temp.index = id;
            temp.numberOfElements = elemCount;
            // The values are copied into a new list, so later changes to the caller's array do not
            // reach the object.
            temp.texts = new List<string>(vals);
            temp.name = name;
            return temp;
        }

        /// <summary>
        /// id is the field BACnetStateContained matches on, while LUTContained compares only the
        /// two texts.
        /// </summary>
        internal static BinaryStatesConfigObject CreateBxStateText(int id, string inactiveText, string activeText, string name = "")
        {
            BinaryStatesConfigObject temp = new BinaryStatesConfigObject();
            temp.index = id;
            temp.inactiveText = inactiveText;
            temp.activeText = activeText;
            temp.name = name;
            return temp;
        }

        /// <summary>
        /// Example: 62 gives index 62 with degrees_Celsius, and -1 gives index -1 with "-".
        /// </summary>
        internal static BACUnits GetUnitsFromIndex(int unitsIndex)
        {
            BACUnits temp = new BACUnits();
            temp.index = unitsIndex;
            temp.description = GetUnitsDescriptionFromIndex(unitsIndex);
            return temp;
        }

        internal static BACUnits GetUnitsFromFullString(string v)
        {
            BACUnits tempUnits;
            try
            {
                if (v == "-")
                {
                    // "-" gives the description "empty" here, while GetUnitsFromTypeIndex uses ""
                    // and GetUnitsDescriptionFromIndex(-1) gives "-".
                    tempUnits.description = "empty";
                    tempUnits.index = -1;
                }
                else if (v.Contains("(")) //complexType
                {
                    // Example: for "feet(33)", fPars is 4, so the substring starts at 5 with
                    // length 8 - 4 - 2 = 2, giving "33".
                    int fPars = v.IndexOf("(");
                    // Takes the text between '(' and the last character. Example: "volts (5)"
                    // gives "5". The description is rebuilt from the index, not taken from the
                    // text.
                    tempUnits.index = Convert.ToInt32(v.Substring(fPars + 1, v.Length - fPars - 2));
                    tempUnits.description = JalvirixBACnet.GetUnitsDescriptionFromIndex(tempUnits.index);
                }
                else //simpleType
                {
                    // A bare number such as "62" is taken as the index directly.
                    tempUnits.index = Convert.ToInt32(v);
                    tempUnits.description = JalvirixBACnet.GetUnitsDescriptionFromIndex(tempUnits.index);
                }

                return tempUnits;
            }
            catch (Exception e)
            {
                // Parse failures do not throw to the caller. They are logged and return index -1
                // with the description "unknown".
                JalvirixLog.WriteError("Unable to parse BACnetUnits: " + e.StackTrace, LogType.FILE);
                // Example: "abc" and "volts (x)" both fail Convert.ToInt32 and give index -1 with
                // "unknown". A null v throws at Contains and lands here too.
                tempUnits.index = -1;
                tempUnits.description = "unknown";
                return tempUnits;
            }
        }

        /// <summary>
        /// Searches in order and stops at the first match. foundIndex is that position, or -1 when
        /// nothing matches.
        /// </summary>
        internal static bool IsDeviceContained(List<BACnetScannedDevice> devicesArray, BACnetScannedDevice newDevice, out int foundIndex)
        {
            for (int i = 0; i < devicesArray.Count; i++)
            {
                // A scanned device counts as already known only when instance, network number,
                // vendor and MAC address all match. The same instance seen on another network or
                // MAC is a new entry.
                if (devicesArray[i].devInstance == newDevice.devInstance
                    && devicesArray[i].netNumber == newDevice.netNumber
                    && devicesArray[i].vendor == newDevice.vendor
                    && devicesArray[i].macAddress == newDevice.macAddress)
                {
                    foundIndex = i;
                    return true;
                }
            }
            foundIndex = -1;
            return false;
        }

        /// <summary>
        /// Compares tables by content through CheckThisLUTEqual, so tables with a different index
        /// or name but the same texts match. BACnetStateContained, by contrast, matches on index.
        /// </summary>
        internal static bool LUTContained(BinaryStatesConfigObject binaryState, List<BinaryStatesConfigObject> lutList, out int stateIndexFound)
        {
            // The found position is an index into lutList, not the table's own index field. It is
            // -1 when there is no match.
            stateIndexFound = -1;
            // Returns at the first equal table, so when the list holds duplicates the lowest
            // position is reported.
            for (int i = 0; i < lutList.Count; i++)
            {
                if (CheckThisLUTEqual(binaryState, lutList[i]))
                {
                    stateIndexFound = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// MAP-state version of the content search. The first table with equal count, default state
        /// and values is reported.
        /// </summary>
        internal static bool LUTContained(BACnetMAPState mapState, List<BACnetMAPState> lutList, out int stateIndexFound)
        {
            stateIndexFound = -1;
            for (int i = 0; i < lutList.Count; i++)
            {
                if (CheckThisLUTEqual(mapState, lutList[i]))
                {
                    stateIndexFound = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Multistate version of the content search. The first table with the same count and texts
        /// is reported.
        /// </summary>
        internal static bool LUTContained(MultiStatesConfigObject multiState, List<MultiStatesConfigObject> lutList, out int stateIndexFound)
        {
            stateIndexFound = -1;
            for (int i = 0; i < lutList.Count; i++)
            {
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
            // Only the two texts decide equality; index and name are ignored.
            if (binaryState.activeText != binaryStatesConfigObject.activeText)
                return false;
            if (binaryState.inactiveText != binaryStatesConfigObject.inactiveText)
                return false;

            return true;
        }

        private static bool CheckThisLUTEqual(MultiStatesConfigObject multiState, MultiStatesConfigObject multiStateConfigObject)
        {
            // The counts are compared first. Both texts lists must then hold at least
            // numberOfElements entries, or indexing throws. Index and name are not compared, so
            // identical texts under another name count as equal.
            if (multiState.numberOfElements != multiStateConfigObject.numberOfElements)
                return false;
            // Only the first numberOfElements texts are compared; entries beyond that count are
            // ignored.
            for (int i = 0; i < multiState.numberOfElements; i++)
            {
                if (multiState.texts[i] != multiStateConfigObject.texts[i])
                    return false;
            }
            return true;
        }

        private static bool CheckThisLUTEqual(BACnetMAPState mapState, BACnetMAPState mapStateConfigObject)
        {
            if (mapState.numberOfElements != mapStateConfigObject.numberOfElements)
                return false;
            // The default state and the values up to numberOfElements must match. Index is
            // ignored.
            if (mapState.defaultState != mapStateConfigObject.defaultState)
                return false;
            // As with multistate tables, values beyond numberOfElements are not compared.
            for (int i = 0; i < mapState.numberOfElements; i++)
            {
                if (mapState.values[i] != mapStateConfigObject.values[i])
                    return false;
            }
            return true;
        }

        #region "BDTs"
        /// <summary>
        /// Reads 10-byte entries: 4 bytes IP, 2 bytes port (big-endian), 4 bytes mask. It stops at
        /// the first entry whose IP bytes are all zero. That terminator must lie within the array,
        /// or BlockCopy throws past the end. The list is then padded with disabled defaults up to 8
        /// entries; a longer list is not cut.
        /// </summary>
        public static List<BDTObject> ExtractBDTInfoFromXBL(byte[] bdtContent)
        {

            List<BDTObject> tempList = new List<BDTObject>();

            // condition becomes true only at the entry whose IP bytes are all zero; the loop has
            // no other exit.
            bool condition = false;
            // Advances by 10 per entry: 4 for the IP, 2 for the port and 4 for the mask.
            int startByte = 0;

            while (!condition)
            {
                BDTObject tempBDT = new BDTObject();

                //get four bytes for IP
                byte[] tempIP = new byte[4];
                // A null array makes BlockCopy throw ArgumentNullException; nothing here catches
                // it.
                System.Buffer.BlockCopy(bdtContent, startByte, tempIP, 0, 4);

                //if 0, not created yet
                if (BitConverter.ToInt32(tempIP, 0) == 0)
                {
                    condition = true;
                    // continue returns to the while test, which now fails. The terminating entry
                    // is not added, and startByte is not advanced past it.
                    continue;
                }

                // IPAddress takes the four bytes in stored order, so the first byte becomes the
                // first number of the dotted text.
                tempBDT.ipAddress = new IPAddress(tempIP).ToString();

                startByte += 4;

                //get port
                byte[] tempPort = new byte[2];
                System.Buffer.BlockCopy(bdtContent, startByte, tempPort, 0, 2);
                // The port is stored high byte first, while BitConverter reads in host order
                // (little-endian here). Example: bytes 0xBA 0xC0 become 47808.
                Array.Reverse(tempPort);
                tempBDT.port = BitConverter.ToUInt16(tempPort, 0);

                startByte += 2;

                //get mask
                byte[] tempMask = new byte[4];
                System.Buffer.BlockCopy(bdtContent, startByte, tempMask, 0, 4);
                // The mask is read in the same byte order as the IP and shown in dotted form.
                tempBDT.mask = new IPAddress(tempMask).ToString();

                startByte += 4;

                tempBDT.description = "";
                // Entries read from the data are enabled, while the padded defaults added below
                // are not.
                tempBDT.isEnabled = true;

                // Only the first entry read is marked fixed; padded defaults never are.
                if (tempList.Count == 0)
                {
                    tempBDT.fixedBDT = true;
                }

                tempList.Add(tempBDT);
            }

            //Add default BDT
            while (tempList.Count < 8)
                CreateDefaultBDT(tempList);

            // Example: data with three entries before the zero IP gives three enabled entries, the
            // first marked fixed, plus five disabled defaults. Data that starts with a zero IP
            // gives eight defaults, none of them fixed.
            return tempList;
        }

        /// <summary>
        /// Appends one disabled entry with an all-ones mask and port 47808 to the given list,
        /// instead of returning a new object.
        /// </summary>
        private static void CreateDefaultBDT(List<BDTObject> bdtObjectList)
        {
            BDTObject defaultEntry = new BDTObject();
            defaultEntry.ipAddress = "0.0.0.0";
            defaultEntry.isEnabled = false;
            defaultEntry.mask = "255.255.255.255";
            defaultEntry.description = "";
            defaultEntry.port = 47808;
            bdtObjectList.Add(defaultEntry);
        }
        #endregion

        /// <summary>
        /// Scans default to MS/TP. Instances are scanned from 0 to MAX_DEVINSTANCE in steps of
        /// 65536, which is 64 steps over the range. Slave scans cover MAC 128..254 and are off by
        /// default.
        /// </summary>
        internal static BACNetExplorerConfig InitDefaultExplorerConfig()
        {
            BACNetExplorerConfig explorerConfig = new BACNetExplorerConfig();

            explorerConfig.mode = BACnetExplorerMode.MSTP;
            explorerConfig.ipStartInstance = 0;
            explorerConfig.ipEndInstance = MAX_DEVINSTANCE;
            explorerConfig.ipStep = 65536;
            explorerConfig.ipTout = 200;
            // A single iteration count serves both IP and MS/TP scans.
            explorerConfig.iterations = 3;
            explorerConfig.ipScanMSTPSlaves = false;
            // Only the IP side has a network number setting, and it starts at 1.
            explorerConfig.ipMSTPnetNumber = 1;
            explorerConfig.ipSlavesStartMAC = 128;
            explorerConfig.ipSlavesEndMAC = 254;
            explorerConfig.ipSlavesTout = 200;
            explorerConfig.mstpStartInstance = 0;
            explorerConfig.mstpEndInstance = MAX_DEVINSTANCE;
            explorerConfig.mstpStep = 65536;
            explorerConfig.mstpTout = 200;
            explorerConfig.mstpEnableSlaves = false;
            explorerConfig.mstpSlavesStartMAC = 128;
            explorerConfig.mstpSlavesEndMAC = 254;
            // 300 is the only MS/TP setting that differs from its IP counterpart, whose slave
            // timeout is 200. The instance ranges, steps, instance timeouts and MAC ranges are the
            // same for both.
            explorerConfig.mstpSlavesTout = 300;

            return explorerConfig;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Example: "1-COV" gives COV, but "1-cov" or "COV"
        /// gives POLLING.
        /// </summary>
        internal static BACDeviceReadType ParseReadTypeV4(string readType)
        {
            switch (readType)
            {
                // Anything unrecognised falls back to polling.
                case "0-Polling":
                    return BACDeviceReadType.POLLING;
                case "1-COV":
                    return BACDeviceReadType.COV;
                case "2-COVunconf":
                    return BACDeviceReadType.CONV_UNCONF;
                default:
                    return BACDeviceReadType.POLLING;
            }
        }

        /// <summary>
        /// Number and name must match together. "1-Analog Output" gives AO, while "1" or "Analog
        /// Output" alone gives BI.
        /// </summary>
        internal static BACNetType ParseBacTypeFromV4(string typeString)
        {
            switch (typeString)
            {
                case "0-Analog Input":
                    return BACNetType.AI;
                case "1-Analog Output":
                    return BACNetType.AO;
                case "2-Analog Value":
                    return BACNetType.AV;
                case "3-Binary Input":
                    return BACNetType.BI;
                case "4-Binary Output":
                    return BACNetType.BO;
                case "5-Binary Value":
                    return BACNetType.BV;
                case "13-Multistate Input":
                    return BACNetType.MI;
                case "14-Multistate Output":
                    return BACNetType.MO;
                case "19-Multistate Value":
                    return BACNetType.MV;
                case "12-Loop":
                    return BACNetType.LOOP;
                case "8-Device":
                    return BACNetType.DEV;
                // The communication-error marker and any unlisted text, ACCUM included, become BI.
                case "999-Communication error":
                    return BACNetType.BI;
                default:
                    return BACNetType.BI;
            }
        }

        /// <summary>
        /// TryParse sets temp to 0 when it fails, so the explicit -1 return is what maps bad text,
        /// including "-", to -1.
        /// </summary>
        internal static int ParseBACInstanceFromV4(string instanceString)
        {
            int temp = -1;
            // Non-numeric text gives -1, the same value used for "no instance".
            if (int.TryParse(instanceString, out temp))
                return temp;
            else
                return -1;
        }

        /// <summary>
        /// Accepts every form GetUnitsFromFullString does: "-", "volts (5)" or a bare "5". A
        /// failure is logged there and comes back here as -1.
        /// </summary>
        internal static int ParseBACUnitsFromV4(string v)
        {
            return GetUnitsFromFullString(v).index;
        }

        internal static int GetNextBACInstance(int bacInstance, BACNetType type, List<BACNetSrvObject> _bacObjects)
        {
            // -1 asks for automatic numbering: one above the highest instance already used by the
            // same type, or 0 when that type has none. Other types are ignored, so each type
            // counts separately. The result is not checked against MAX_BACINSTANCE.
            if (bacInstance == -1)
            {
                int highestIndex = -1;
                foreach (BACNetSrvObject o in _bacObjects)
                {
                    if (o.typeIndex == type)
                        if (o.bacInstance > highestIndex)
                            highestIndex = o.bacInstance;
                }
                // Example: AIs at instances 0, 4 and 2 give 5. Gaps such as 1 and 3 are not
                // reused.
                return (highestIndex + 1);
            }
            else
                return bacInstance;
        }

    }
}
