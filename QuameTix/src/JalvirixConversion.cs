/*
 * Builds, compares, stores and serializes chains of numeric conversions (filters and operations)
 * attached to protocol objects. Conversion values are copied, inverted and compared field by
 * field, and CreateConversionList flattens a signal's filter and operation ID lists into one chain
 * whose last element is flagged. It then either reuses a matching run in a shared
 * activeConversions list or appends the chain and returns its start index. The GetConversionObject
 * and ReplaceConversions overloads move ID lists between each protocol's object type and a common
 * ConversionObject. CreateStringFromConversions writes the grid text "DIRECTION[..]:INDEXES[..]",
 * which ConvertStringToConversion and ConvertStringToMapIndex parse back and the two Check methods
 * validate.
 */
using QuameTix.Enums;
using QuameTix.Protocols.ASCII;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.HS;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.LON;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MBUS;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.PRT;
using QuameTix.Protocols.SM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Holds no mutable state: the only fields are constants, and every method works on its
    /// arguments, returning new objects or writing to lists the caller passes in.
    /// </summary>
    public static class JalvirixConversion
    {
        /// <summary>
        /// Marker words written by GetStringConversion and stripped again by
        /// GetValuesFromConversionString. The validation regexes spell both words out literally, so
        /// changing a value here would make every newly written string fail validation.
        /// </summary>
        private const string DIRECTION = "DIRECTION";
        private const string INDEXES = "INDEXES";
        /// <summary>
        /// Conversion ID of a signal without a conversion (the objects load with it and the XBL
        /// leaves such signals out of the conversions node).
        /// </summary>
        public const int _CONVERSION_NOT_USED = 255;

        /// <summary>
        /// Returns a new Conversion that runs the given one in the opposite direction. It keeps
        /// Type and IsLastConversion and rearranges parameters by type. Index and Description are
        /// not copied, so the result has their defaults.
        /// </summary>
        public static Conversion SwitchConversion(Conversion conversion)
        {
            Conversion conv = new Conversion();
            conv.Type = conversion.Type;
            conv.IsLastConversion = conversion.IsLastConversion;
            switch (conversion.Type)
            {
                // A scale's two parameter pairs trade places: parameters (0, 3, 0, 100) become (0,
                // 100, 0, 3). Switching twice restores the original order.
                case ConversionType.SCALE:
                    conv.Param1 = conversion.Param3;
                    conv.Param2 = conversion.Param4;
                    conv.Param3 = conversion.Param1;
                    conv.Param4 = conversion.Param2;
                    break;

                case ConversionType.ARITH:
                    conv.Param1 = conversion.Param1;
                    conv.Param2 = conversion.Param2;
                    conv.Param3 = conversion.Param3;
                    // Param4 is forced to 1 whatever the source held; Param1 to Param3 pass
                    // through unchanged.
                    conv.Param4 = 1;
                    break;

                case ConversionType.LUT_REMAP:
                    conv.Param1 = conversion.Param1;
                    conv.Param3 = conversion.Param3;
                    conv.Param4 = conversion.Param4;
                    // The cast drops any fraction before bit 0x08 is OR-ed in: 3 becomes 11, and 9
                    // stays 9. Because the bit stays set, a second switch does not undo the first
                    // for this type.
                    conv.Param2 = (int)conversion.Param2 | 0x08;
                    break;

                // FILTER, LOGICAL and any other type are copied unchanged.
                default:
                    conv.Param1 = conversion.Param1;
                    conv.Param2 = conversion.Param2;
                    conv.Param3 = conversion.Param3;
                    conv.Param4 = conversion.Param4;
                    break;
            }
            return conv;
        }

        /// <summary>
        /// Equality over Type, the four parameters and the end-of-chain flag; Index and Description
        /// are ignored, so two conversions stored under different indexes still compare equal. The
        /// float parameters are compared exactly.
        /// </summary>
        public static bool CheckThisConversionEqual(Conversion activeConversion, Conversion objectConversion)
        {
            if (activeConversion.Type != objectConversion.Type)
                return false;

            if (activeConversion.Param1 != objectConversion.Param1)
                return false;

            if (activeConversion.Param2 != objectConversion.Param2)
                return false;

            if (activeConversion.Param3 != objectConversion.Param3)
                return false;

            if (activeConversion.Param4 != objectConversion.Param4)
                return false;

            if (activeConversion.IsLastConversion != objectConversion.IsLastConversion)
                return false;

            return true;
        }

        /// <summary>
        /// Same comparison, but the flag of activeConversion is checked against the
        /// isLastConversion argument instead of the second object's own flag. This lets a caller
        /// match an element as if it sat at a chosen position in a chain.
        /// </summary>
        public static bool CheckThisConversionEqual(Conversion activeConversion, Conversion objectConversion, bool isLastConversion)
        {
            if (activeConversion.Type != objectConversion.Type)
                return false;

            if (activeConversion.Param1 != objectConversion.Param1)
                return false;

            if (activeConversion.Param2 != objectConversion.Param2)
                return false;

            if (activeConversion.Param3 != objectConversion.Param3)
                return false;

            if (activeConversion.Param4 != objectConversion.Param4)
                return false;

            if (activeConversion.IsLastConversion != isLastConversion)
                return false;

            return true;
        }

        /// <summary>
        /// Copies a conversion for use in a chain, setting IsLastConversion from the argument
        /// instead of the source. When isInverted is false, all four parameters pass through. When
        /// it is true, the parameters are rearranged the same way as in SwitchConversion, except
        /// for LUT_REMAP as noted below. Index and Description are left at their defaults.
        /// </summary>
        public static Conversion CreateConversion(Conversion conversion, bool isInverted, bool isLastConversion)
        {
            Conversion conv = new Conversion();
            if (!isInverted)
            {
                conv.Type = conversion.Type;
                conv.Param1 = conversion.Param1;
                conv.Param2 = conversion.Param2;
                conv.Param3 = conversion.Param3;
                conv.Param4 = conversion.Param4;
                conv.IsLastConversion = isLastConversion;
            }
            else
            {
                conv.Type = conversion.Type;
                conv.IsLastConversion = isLastConversion;

                switch (conversion.Type)
                {
                    case ConversionType.SCALE:
                        conv.Param1 = conversion.Param3;
                        conv.Param2 = conversion.Param4;
                        conv.Param3 = conversion.Param1;
                        conv.Param4 = conversion.Param2;
                        break;

                    case ConversionType.ARITH:
                        conv.Param1 = conversion.Param1;
                        conv.Param2 = conversion.Param2;
                        conv.Param3 = conversion.Param3;
                        conv.Param4 = 1;
                        break;

                    case ConversionType.LUT_REMAP:
                        conv.Param1 = conversion.Param1;
                        conv.Param2 = (int)conversion.Param2 | 0x08;
                        conv.Param3 = conversion.Param3;
                        // Unlike SwitchConversion, Param4 is set to 1 here for LUT_REMAP instead
                        // of being copied from the source.
                        conv.Param4 = 1;
                        break;

                    default:
                        conv.Param1 = conversion.Param1;
                        conv.Param2 = conversion.Param2;
                        conv.Param3 = conversion.Param3;
                        conv.Param4 = conversion.Param4;
                        break;
                }
            }
            return conv;
        }

        /// <summary>
        /// Builds a stored conversion with the given Index. Omitted parameters default to 0, and
        /// IsLastConversion and Description keep the defaults of a new Conversion.
        /// </summary>
        public static Conversion CreateConversion(int id, ConversionType type, float param1, float param2 = 0, float param3 = 0, float param4 = 0)
        {
            Conversion conv = new Conversion();
            conv.Index = id;
            conv.Type = type;

            conv.Param1 = param1;
            conv.Param2 = param2;
            conv.Param3 = param3;
            conv.Param4 = param4;

            return conv;
        }

        /// <summary>
        /// Copies both arrays into new lists, so later changes to the arrays do not reach the
        /// table. elementsCount is stored as given and is not compared with the array lengths.
        /// </summary>
        public static RemapLut CreateRemapping(int id, int elementsCount, float defInput, float invDef, float[] inputVals, float[] outVals)
        {
            RemapLut conv = new RemapLut();
            conv.index = id;
            conv.numberOfElements = elementsCount;

            conv.defaultInput = defInput;
            conv.invDefault = invDef;
            conv.inputValues = new List<float>(inputVals);
            conv.outputValues = new List<float>(outVals);

            return conv;
        }

        /// <summary>
        /// Builds a table of consecutive values. With elementsCount 3, startInp 1 and startOutp 10,
        /// the inputs are 1, 2, 3 and the outputs are 10, 11, 12.
        /// </summary>
        public static RemapLut CreateRemapping(int id, int elementsCount, float defInput, float invDef, int startInp, int startOutp)
        {
            RemapLut conv = new RemapLut();
            conv.index = id;
            conv.numberOfElements = elementsCount;

            conv.defaultInput = defInput;
            conv.invDefault = invDef;
            // Enumerable.Range throws ArgumentOutOfRangeException for a negative elementsCount, so
            // this overload does not return on such input.
            conv.inputValues = Enumerable.Range(startInp, elementsCount).ToList().Select(i => (float)i).ToList();
            conv.outputValues = Enumerable.Range(startOutp, elementsCount).ToList().Select(i => (float)i).ToList();

            return conv;
        }

        /// <summary>
        /// Create a new conversion from the loaded filters and operations.
        /// </summary>
        /// <returns>Conversion index</returns>
        public static int CreateConversionList(List<ConversionId> filterIDs, List<ConversionId> operationIDs, List<Conversion> mFilters, List<Conversion> mOperations, List<Conversion> activeConversions)
        {
            // Chain order is fixed: non-inverted filters, then all operations, then inverted
            // filters. A list index missing from mFilters or mOperations throws from the list
            // indexer.
            List<Conversion> convs = new List<Conversion>();

            bool sameConv = false;

            int cindex = -1;

            //Add filter elements
            if (filterIDs.Count > 0)
            {
                // Filters are copied with their stored parameters unchanged; inversion only
                // decides whether a filter goes before or after the operations.
                foreach (var filterId in filterIDs)
                {
                    if (!filterId.IsInverted)
                        convs.Add(new Conversion(mFilters[filterId.ConversionIndex]));
                }
            }

            //Add operation elements
            foreach (var operationId in operationIDs)
            {
                // Operations, unlike filters, are inverted by CreateConversion when their ID says
                // so, and each enters the chain with its end flag cleared.
                convs.Add(CreateConversion(mOperations[operationId.ConversionIndex], operationId.IsInverted, false));
            }

            //Add inverted filter elements
            if (filterIDs.Count > 0)
            {
                foreach (var filterId in filterIDs)
                {
                    if (filterId.IsInverted)
                    {
                        convs.Add(new Conversion(mFilters[filterId.ConversionIndex]));
                    }
                }
            }

            // Only the final element carries IsLastConversion. Because the equality check compares
            // this flag, a match in activeConversions must end on an element that also closes a
            // chain.
            if (convs.Count > 0)
            {
                //Assign end flag
                Conversion conv = convs[convs.Count - 1];
                // The element is read, changed and stored back, so the list holds the changed flag
                // whether Conversion is a class or a struct.
                conv.IsLastConversion = true;
                convs[convs.Count - 1] = conv;


                // Searches for a contiguous run equal to the whole chain, starting at each
                // position i. The run can be a whole stored chain or the tail of a longer one,
                // since only the final flag has to line up. The first position that matches is
                // returned.
                for (int i = 0; i < activeConversions.Count; i++)
                {
                    if (CheckThisConversionEqual(activeConversions[i], convs[0]))
                    {

                        sameConv = true;

                        for (int j = 1; j < convs.Count; j++)
                        {

                            // The bounds test stops a run that would extend past the end of
                            // activeConversions; such a start position counts as no match.
                            if (activeConversions.Count > i + j && CheckThisConversionEqual(activeConversions[i + j], convs[j]))
                            {
                                sameConv = true;
                            }
                            else
                            {
                                sameConv = false;
                                break;
                            }
                        }
                    }
                    if (sameConv)
                    {
                        cindex = i;
                        break;
                    }
                }

                // No run matched, so the chain is appended and its start is the old count. For
                // example, with 4 stored entries a new 3-element chain occupies 4 to 6, and 4 is
                // returned.
                if (cindex == -1)
                {
                    cindex = activeConversions.Count;

                    for (int i = 0; i < convs.Count; i++)
                    {
                        // Fresh copies are stored, with the flag recomputed so that only the last
                        // appended element closes the chain.
                        activeConversions.Add(CreateConversion(convs[i], false, (convs.Count - 1) == i));
                    }
                }
            }
            else
            {
                // No filters and no operations give 255, the same value as _CONVERSION_NOT_USED,
                // and nothing is added to activeConversions.
                cindex = 255;
            }
            return cindex;
        }

        /// <summary>
        /// Parses "index,flag" pairs separated by semicolons: "3,0;7,1" gives index 3 not inverted
        /// and index 7 inverted. The empty string gives an empty list, while null reaches Split and
        /// throws NullReferenceException.
        /// </summary>
        public static List<ConversionId> ParseConversionIDs(string innerText)
        {
            List<ConversionId> ids = new List<ConversionId>();

            if (innerText == string.Empty || innerText == "") return ids;

            string[] conversions = innerText.Split(';');

            foreach (var conversion in conversions)
            {
                ConversionId convId = new ConversionId();

                // Each pair must have a comma and integers within the Int16 range. A trailing ';'
                // produces an empty item and Convert.ToInt16 throws FormatException; a missing
                // comma throws IndexOutOfRangeException.
                convId.ConversionIndex = Convert.ToInt16(conversion.Split(',')[0]);
                // Only a flag equal to 1 marks the conversion as inverted; 0, 2 or any other
                // number leaves it not inverted.
                convId.IsInverted = Convert.ToInt16(conversion.Split(',')[1]) == 1;

                ids.Add(convId);
            }
            return ids;
        }

        /// <summary>
        /// Linear search using the full equality, including the end flag. It gives the position of
        /// the first match, or -1 and false when nothing matches or the list is empty.
        /// </summary>
        internal static bool ConversionContained(Conversion conv, List<Conversion> conversionList, out int conversionIndex)
        {
            conversionIndex = -1;

            for (int i = 0; i < conversionList.Count; i++)
            {
                if (CheckThisConversionEqual(conv, conversionList[i]))
                {
                    conversionIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Label shown before an internal object's type text. NOT_DEFINED and any value not listed
        /// give an empty string.
        /// </summary>
        internal static string GetTypeDescriptor(Internal_Protocol _intProtocol)
        {
            switch (_intProtocol)
            {
                case Internal_Protocol.BACNET:
                    return "BACnet Object Type:";

                case Internal_Protocol.KNX:
                    return "KNX Object Type:";

                // KNX_HVAC shares the plain KNX label.
                case Internal_Protocol.KNX_HVAC:
                    return "KNX Object Type:";

                case Internal_Protocol.ASCII:
                    return "ASCII Object Type:";

                case Internal_Protocol.MBS:
                    return "MBS Object Type:";

                case Internal_Protocol.NOT_DEFINED:
                    return "";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Label shown before an external object's type text. Both Modbus variants (MBM and
        /// MBSROUTER) share one label, and NOT_DEFINED or unlisted values give an empty string.
        /// </summary>
        internal static string GetTypeDescriptor(External_Protocol _extProtocol)
        {
            switch (_extProtocol)
            {
                case External_Protocol.BACNET:
                    return "BACnet Object Type:";

                case External_Protocol.KNX:
                    return "KNX Object Type:";

                case External_Protocol.MBM:
                    return "Modbus register Type:";

                case External_Protocol.DALI:
                    return "DALI Object Type:";

                case External_Protocol.FUJITSU:
                    return "Fujitsu Object Type:";

                case External_Protocol.HISENSE:
                    return "Hisense Object Type:";

                case External_Protocol.HITACHI:
                    return "Hitachi Object Type:";

                case External_Protocol.MBUS:
                    return "M-BUS Object Type:";

                case External_Protocol.ME:
                    return "Mitsubishi Object Type:";

                case External_Protocol.PROFINET:
                    return "Profinet Object Type:";

                case External_Protocol.SM:
                    return "Samsung Object Type:";

                case External_Protocol.LON:
                    return "LON Object Type:";

                case External_Protocol.PA:
                    return "PA Object Type:";

                case External_Protocol.MBSROUTER:
                    return "Modbus register Type:";

                case External_Protocol.NOT_DEFINED:
                    return "";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps a type name to a number using exact, case-sensitive matching. For example, "SCALE"
        /// gives 1, while "scale" or any unknown text gives -1.
        /// </summary>
        internal static int GetTypeByString(string value)
        {
            switch (value)
            {
                case "FILTER":
                    return 0;

                case "SCALE":
                    return 1;

                case "ARITH":
                    return 2;

                case "LOGICAL":
                    return 3;

                case "LUT_REMAP":
                    return 4;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Builds the two grid columns for conversions: a read-only code column 100 wide and an
        /// editable text-button column 80 wide. Both start hidden and are sorted automatically.
        /// Names and tooltips come from the resources.
        /// </summary>
        internal static IEnumerable<DataGridViewColumn> GetColumnHeaders()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            // One cell template instance is shared by both columns.
            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
            {
                DataGridViewColumn column = new DataGridViewColumn();
                column.Name = Properties.Resources.column_conversionsCode;
                column.ReadOnly = true;
                column.Width = 100;
                column.SortMode = DataGridViewColumnSortMode.Automatic;
                column.Visible = false;
                column.CellTemplate = cellTemplate;
                column.ToolTipText = Properties.Resources.column_conversionCodeTooltip;
                columns.Add(column);
            }

            {
                DataGridViewTextButtonColumn column = new DataGridViewTextButtonColumn();

                column.Name = Properties.Resources.column_conversions;
                column.ReadOnly = false;
                column.Width = 80;
                column.SortMode = DataGridViewColumnSortMode.Automatic;
                column.Visible = false;
                column.CellTemplate = cellTemplate;
                column.ToolTipText = Properties.Resources.column_conversionTooltip;
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Each GetConversionObject overload copies the object's filter and operation ID lists into
        /// a common ConversionObject. It also adds a type text for display and a read/write mode
        /// derived from that protocol's own fields. For BACnet server objects, input objects read,
        /// output objects write, and all other objects are both.
        /// </summary>
        public static ConversionObject GetConversionObject(BACNetSrvObject obj)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = obj.FilterIDs;
            convObj.operationIDs = obj.OperationIDs;
            convObj.typeDescriptor = JalvirixBACnet.ParseBacTypeString(obj.TypeIndex);
            if (JalvirixBACnet.ObjectIsInput(obj))
                convObj.rwMode = ConvReadWrite.READ;
            else if (JalvirixBACnet.ObjectIsOutput(obj))
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(AsciiObject asciiOobj)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = asciiOobj.filterIDs;
            convObj.operationIDs = asciiOobj.operationIDs;
            // For ASCII the type text is the object's own read/write mode name, and READ, WRITE
            // and the rest map one to one.
            convObj.typeDescriptor = JalvirixAscii.GetRWStringFromIndex(asciiOobj.rwMode);

            if (asciiOobj.rwMode == AsciiReadWrite.READ)
                convObj.rwMode = ConvReadWrite.READ;
            else if (asciiOobj.rwMode == AsciiReadWrite.WRITE)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(MbsObject mbsObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = mbsObject.filterIDs;
            convObj.operationIDs = mbsObject.operationIDs;
            // Modbus slave objects show their data format. A TRIGGER access counts as WRITE, and
            // every access other than READ or TRIGGER counts as READWRITE.
            convObj.typeDescriptor = mbsObject.format.ToString();

            if (mbsObject.readWrite == MbsReadWrite.READ)
                convObj.rwMode = ConvReadWrite.READ;
            else if (mbsObject.readWrite == MbsReadWrite.TRIGGER)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(MbsRouterObject mbsObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = mbsObject.filterIDs;
            convObj.operationIDs = mbsObject.operationIDs;
            // Router objects have no type text and are always treated as READWRITE.
            convObj.typeDescriptor = "";
            convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(KnxComObject knxObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = knxObject.FilterIDs;
            convObj.operationIDs = knxObject.OperationIDs;
            // KNX objects show the description of their datapoint type value and are always
            // READWRITE.
            convObj.typeDescriptor = JalvirixKnx.GetDPTDescriptionFromValue(knxObject.Dpt.Value);
            convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(DaliObject daliObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = daliObject.filterIDs;
            convObj.operationIDs = daliObject.operationIDs;
            convObj.typeDescriptor = "";

            // For DALI, and likewise for the ME, SM, HS, PA and FJ overloads below, a status
            // object maps to WRITE and every other object maps to READ; none of them has type
            // text.
            if (daliObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(MbmObject mbmObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = mbmObject.filterIDs;
            convObj.operationIDs = mbmObject.operationIDs;
            convObj.typeDescriptor = mbmObject.format.ToString();
            convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(MeObject meObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = meObject.filterIDs;
            convObj.operationIDs = meObject.operationIDs;
            convObj.typeDescriptor = "";

            if (meObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(SMObject smObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = smObject.filterIDs;
            convObj.operationIDs = smObject.operationIDs;
            convObj.typeDescriptor = "";

            if (smObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(HsObject hsObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = hsObject.filterIDs;
            convObj.operationIDs = hsObject.operationIDs;
            convObj.typeDescriptor = "";

            if (hsObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(PAObject paObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = paObject.filterIDs;
            convObj.operationIDs = paObject.operationIDs;
            convObj.typeDescriptor = "";

            if (paObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(FJObject fjObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = fjObject.filterIDs;
            convObj.operationIDs = fjObject.operationIDs;
            convObj.typeDescriptor = "";

            if (fjObject.isStatus)
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READ;
            return convObj;
        }

        public static ConversionObject GetConversionObject(MbusObject mbusObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = mbusObject.FilterIDs;
            convObj.operationIDs = mbusObject.OperationIDs;
            // M-BUS objects always get the fixed text "Measure (analog)" and READ mode.
            convObj.typeDescriptor = "Measure (analog)";

            convObj.rwMode = ConvReadWrite.READ;

            return convObj;
        }

        public static ConversionObject GetConversionObject(BACNetClientObject bacObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = bacObject.filterIDs;
            convObj.operationIDs = bacObject.operationIDs;
            // BACnet client objects follow the same input/output rule as the server overload,
            // reading typeIndex instead of TypeIndex.
            convObj.typeDescriptor = JalvirixBACnet.ParseBacTypeString(bacObject.typeIndex);
            if (JalvirixBACnet.ObjectIsInput(bacObject))
                convObj.rwMode = ConvReadWrite.READ;
            else if (JalvirixBACnet.ObjectIsOutput(bacObject))
                convObj.rwMode = ConvReadWrite.WRITE;
            else
                convObj.rwMode = ConvReadWrite.READWRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(PrtObject prtObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = prtObject.filterIDs;
            convObj.operationIDs = prtObject.operationIDs;
            convObj.typeDescriptor = JalvirixAb.ConvertDataTypeToString(prtObject.dataType);
            // Only INPUT direction reads; any other direction counts as WRITE.
            if (prtObject.direction == PrtDirection.INPUT)
                convObj.rwMode = ConvReadWrite.READ;
            else
                convObj.rwMode = ConvReadWrite.WRITE;
            return convObj;
        }

        public static ConversionObject GetConversionObject(LonObject lonObject)
        {
            ConversionObject convObj = new ConversionObject();
            convObj.filterIDs = lonObject.filterIDs;
            convObj.operationIDs = lonObject.operationIDs;
            // For LON, the type text is the object's own read/write mode name, while the
            // conversion mode is always READWRITE.
            convObj.typeDescriptor = lonObject.rwMode.ToString();
            convObj.rwMode = ConvReadWrite.READWRITE;

            return convObj;
        }

        /// <summary>
        /// Each ReplaceConversions overload returns the object with its filter and operation ID
        /// lists taken from convObj. Most overloads first build a new object with the type's copy
        /// constructor, and the caller uses the returned value.
        /// </summary>
        internal static AsciiObject ReplaceConversions(AsciiObject obj, ConversionObject convObj)
        {
            AsciiObject newobj = new AsciiObject(obj);
            newobj.filterIDs = convObj.filterIDs;
            newobj.operationIDs = convObj.operationIDs;

            return newobj;
        }

        internal static BACNetSrvObject ReplaceConversions(BACNetSrvObject obj, ConversionObject convObj, int mapIndex)
        {
            BACNetSrvObject newObject = new BACNetSrvObject(obj);
            newObject.FilterIDs = convObj.filterIDs;
            newObject.OperationIDs = convObj.operationIDs;
            // The BACnet server overload also stores the map index that the caller parsed from the
            // conversion text.
            newObject.MapIndex = mapIndex;
            return newObject;
        }

        internal static MbsObject ReplaceConversions(MbsObject obj, ConversionObject convObj)
        {
            MbsObject newObject = new MbsObject(obj);

            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static MbsRouterObject ReplaceConversions(MbsRouterObject obj, ConversionObject convObj)
        {
            MbsRouterObject newObject = new MbsRouterObject(obj);

            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static KnxComObject ReplaceConversions(KnxComObject obj, ConversionObject convObj)
        {
            KnxComObject newObject = new KnxComObject(obj);
            newObject.FilterIDs = convObj.filterIDs;
            newObject.OperationIDs = convObj.operationIDs;
            return newObject;
        }

        internal static MbmObject ReplaceConversions(MbmObject obj, ConversionObject convObj)
        {
            MbmObject newObject = new MbmObject(obj);

            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static MbusObject ReplaceConversions(MbusObject obj, ConversionObject convObj)
        {
            MbusObject newObject = new MbusObject(obj);

            newObject.FilterIDs = convObj.filterIDs;
            newObject.OperationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static FJObject ReplaceConversions(FJObject obj, ConversionObject convObj)
        {
            // No copy constructor is called here: newObject is the argument itself. Whether the
            // caller's object also changes therefore depends on FJObject being a class or a
            // struct.
            FJObject newObject = obj;
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static MeObject ReplaceConversions(MeObject obj, ConversionObject convObj)
        {
            MeObject newObject = new MeObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static SMObject ReplaceConversions(SMObject obj, ConversionObject convObj)
        {
            SMObject newObject = new SMObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static DaliObject ReplaceConversions(DaliObject obj, ConversionObject convObj)
        {
            DaliObject newObject = new DaliObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static BACNetClientObject ReplaceConversions(BACNetClientObject obj, ConversionObject convObj)
        {
            BACNetClientObject newObject = new BACNetClientObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static HsObject ReplaceConversions(HsObject obj, ConversionObject convObj)
        {
            // As with FJObject, the argument is assigned directly instead of copied; the same
            // class-or-struct rule decides whether the caller's object changes.
            HsObject newObject = obj;
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static PAObject ReplaceConversions(PAObject obj, ConversionObject convObj)
        {
            PAObject newObject = new PAObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static PrtObject ReplaceConversions(PrtObject obj, ConversionObject convObj)
        {
            PrtObject newObject = new PrtObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        internal static LonObject ReplaceConversions(LonObject obj, ConversionObject convObj)
        {
            LonObject newObject = new LonObject(obj);
            newObject.filterIDs = convObj.filterIDs;
            newObject.operationIDs = convObj.operationIDs;

            return newObject;
        }

        /// <summary>
        /// Default FILTER entry named "Filter_&lt;id&gt;" with parameters 0, 3, 0 and 100, so id 5
        /// gives "Filter_5".
        /// </summary>
        internal static Conversion CreateDefaultFilter(int id)
        {
            Conversion conv = new Conversion();
            conv.Type = ConversionType.FILTER;
            conv.Index = id;
            conv.Description = "Filter_" + conv.Index;
            conv.Param1 = 0;
            conv.Param2 = 3;
            conv.Param3 = 0;
            conv.Param4 = 100;
            return conv;
        }

        /// <summary>
        /// Default SCALE entry named "Operation_&lt;id&gt;" with the same four parameters as the
        /// default filter.
        /// </summary>
        internal static Conversion CreateDefaultOperation(int id)
        {
            Conversion conv = new Conversion();
            conv.Type = ConversionType.SCALE;
            conv.Index = id;
            conv.Description = "Operation_" + conv.Index;
            conv.Param1 = 0;
            conv.Param2 = 3;
            conv.Param3 = 0;
            conv.Param4 = 100;
            return conv;
        }

        /// <summary>
        /// Create a conversion string for a filter or operation
        /// </summary>
        public static string CreateStringFromConversions(List<ConversionId> intFilters, List<ConversionId> intOperations, List<ConversionId> extFilters, List<ConversionId> extOperations, int mapIndex = -1)
        {
            // Each side is written as four slots. The internal side uses the order
            // filter;operation;operation;filter, and the external side writes the same four values
            // in reverse order. Absent slots show "-".
            string valueInt = "{0};{1};{2};{3}";
            string valueExt = "{0};{1};{2};{3}";
            string value = "";
            string filter1 = "-";
            string operation1 = "-";
            string operation2 = "-";
            string filter2 = "-";
            string strMapIndex = "";
            // A map index is written in front of the four slots with its own ';', which is how
            // readers tell five fields from four. The default -1 leaves it out.
            if (mapIndex != -1)
                strMapIndex = mapIndex.ToString() + ";";
            //Filters string for internal values and conversions
            GetFilters(ref filter1, ref filter2, intFilters);

            //Operations string for internal values and conversions
            GetOperations(ref operation1, ref operation2, intOperations);

            // Internal example: filter 4 and operation 1 give "4;1;-;-".
            valueInt = string.Format(valueInt, filter1, operation1, operation2, filter2);

            // The slot variables are reused, so they are reset before the external lists are read.
            filter1 = "-";
            operation1 = "-";
            operation2 = "-";
            filter2 = "-";
            //Filters string for external values and conversions
            GetFilters(ref filter1, ref filter2, extFilters);

            //Operations string for external values and conversions
            GetOperations(ref operation1, ref operation2, extOperations);

            // External slots are reversed, so an external filter that GetFilters put in filter1
            // lands in the last slot. ConvertStringToConversion reads the external side back in
            // the same mirrored order.
            valueExt = string.Format(valueExt, filter2, operation2, operation1, filter1);

            //Joint both strings
            if (valueInt == "-;-;-;-" && valueExt == "-;-;-;-" && strMapIndex == "")
            {
                value = "-";
            }
            else if (valueInt == "-;-;-;-")
            {
                value = GetStringConversion("<", strMapIndex, valueExt);
            }
            else if (valueExt == "-;-;-;-")
            {
                value = GetStringConversion(">", strMapIndex, valueInt);
            }
            else
            {
                // With both sides set, only the internal slots are written; the external lists
                // only decide that this branch is reached. The direction is ">/<" when at least
                // one internal operation is not inverted, and "</>" otherwise.
                if (intOperations.Count > 0 && intOperations.Where(x => x.IsInverted == false).ToList().Any())
                    value = GetStringConversion(">/<", strMapIndex, valueInt);
                else
                    value = GetStringConversion("</>", strMapIndex, valueInt);
            }
            return value;
        }

        /// <summary>
        /// Produces the stored cell text. Direction "&gt;", map "2;" and slots "4;1;-;-" give
        /// "DIRECTION[&gt;]:INDEXES[2;4;1;-;-]".
        /// </summary>
        private static string GetStringConversion(string directionValue, string mapIndex, string conversionValue)
        {
            return string.Format("{0}[{1}]:{2}[{3}{4}]", DIRECTION, directionValue, INDEXES, mapIndex, conversionValue);
        }

        /// <summary>
        /// Fills at most two operation slots in list order. Any operations after the second are not
        /// written, and an empty list leaves both slots at "-".
        /// </summary>
        private static void GetOperations(ref string operation1, ref string operation2, List<ConversionId> operations)
        {
            if (operations.Count > 0)
			{
                if (operations.Count > 1)
                {
                    operation1 = operations[0].ConversionIndex.ToString();
                    operation2 = operations[1].ConversionIndex.ToString();
                }
                else
                    operation1 = operations[0].ConversionIndex.ToString();
			}
        }

        /// <summary>
        /// With two or more filters, the first two fill the slots in list order and their inversion
        /// flags are ignored. With exactly one, the flag picks the slot: an inverted filter goes to
        /// filter2 and any other to filter1.
        /// </summary>
        private static void GetFilters(ref string filter1, ref string filter2, List<ConversionId> filters)
        {
            if (filters.Count > 0)
            {
                if (filters.Count > 1)
                {
                    filter1 = filters[0].ConversionIndex.ToString();
                    filter2 = filters[1].ConversionIndex.ToString();
                }
                else
                {
                    if (filters[0].IsInverted)
                        filter2 = filters[0].ConversionIndex.ToString();
                    else
                        filter1 = filters[0].ConversionIndex.ToString();
                }
            }
        }

        /// <summary>
        /// Updates the filter id list using a custom filter string from datatable
        /// </summary>
        public static List<ConversionId> ConvertStringToConversion(bool isInternal, bool isFilter, string valueRow)
        {
            // Reverses the slot layout written by CreateStringFromConversions for one side and one
            // kind (filters or operations). It returns an empty list when the direction does not
            // cover the requested side.
            List<ConversionId> conversion = new List<ConversionId>();

            int map = 0;

            try
            {
                string[] valueConversion = new string[5];

                // Null or empty text gives no conversions, and no error is logged.
                if (string.IsNullOrEmpty(valueRow)) return conversion;

                // The slots come from the text after the first ':' with markers and brackets
                // removed, so "DIRECTION[>]:INDEXES[4;1;-;-]" gives "4", "1", "-", "-". Text
                // without ':' throws here and the exception is logged.
                valueConversion = GetValuesFromConversionString(valueRow.Split(':')[1]).Split(';');

                // A fifth field is the map index, so every slot position is shifted by one.
                if (valueConversion.Count() > 4)
                    map++;

                // An unrecognised direction is read as INT_TO_EXT, so the internal side is still
                // parsed.
                DirectionType direction = GetDirectionByString(valueRow.Split(':')[0]);

                // The internal side is read for ">", ">/<" and "</>". Filters come from slots 0
                // and 3, and the second filter is marked inverted because isFilter is true.
                // Operations come from slots 1 and 2, and both are marked inverted only for "</>".
                if (isInternal && (direction == DirectionType.BIDIRECTIONAL || direction == DirectionType.BIDIRECTIONAL_INV || direction == DirectionType.INT_TO_EXT))
                {
                    if (isFilter)
                        conversion = GetIdConversion(valueConversion[0 + map], valueConversion[3 + map], true, false);
                    else
                        conversion = GetIdConversion(valueConversion[1 + map], valueConversion[2 + map], false, (DirectionType.BIDIRECTIONAL_INV == direction));
                }
                else if (!isInternal && (direction == DirectionType.BIDIRECTIONAL || direction == DirectionType.BIDIRECTIONAL_INV || direction == DirectionType.EXT_TO_INT))
                {
                    // The external side is read for "<", ">/<" and "</>", in mirrored order.
                    // Filters come from slots 3 then 0, and operations from slots 2 then 1. Both
                    // operations are marked inverted only for ">/<", the opposite of the internal
                    // rule.
                    if (isFilter)
                        conversion = GetIdConversion(valueConversion[3 + map], valueConversion[0 + map], true, false);
                    else
                        conversion = GetIdConversion(valueConversion[2 + map], valueConversion[1 + map], false, (DirectionType.BIDIRECTIONAL == direction));
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as too few slots, is logged and the list is returned as it
                // was before the failing call, which is still empty.
                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, valueRow), ex);
            }
            return conversion;
        }

        /// <summary>
        /// Returns the leading map index of a five-field cell, or -1 when the text is empty or has
        /// four fields. It also returns -1 when the first field is not an integer or parsing
        /// throws; both of those cases are logged.
        /// </summary>
        public static int ConvertStringToMapIndex(string valueRow)
        {
            try
            {
                int mapIndex;
                string[] valueConversion = new string[5];

                if (string.IsNullOrEmpty(valueRow)) return -1;

                valueConversion = GetValuesFromConversionString(valueRow.Split(':')[1]).Split(';');

                if (valueConversion.Count() < 5)
                    return -1;

                // "DIRECTION[>]:INDEXES[2;4;1;-;-]" yields 2. A map field of "-" fails TryParse
                // and is logged.
                if (!int.TryParse(valueConversion[0], out mapIndex))
                {
                    JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, valueRow), 0);
                    return -1;
                }
                return mapIndex;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, valueRow), ex);
                return -1;
            }
        }

        /// <summary>
        /// Strips the markers and brackets from "DIRECTION[...]" and maps the symbol that remains.
        /// Anything unrecognised, including an empty symbol, is treated as INT_TO_EXT.
        /// </summary>
        private static DirectionType GetDirectionByString(string value)
        {
            value = GetValuesFromConversionString(value);
            DirectionType direction;

            switch (value)
            {
                case ">":
                    direction = DirectionType.INT_TO_EXT;
                    break;

                case "<":
                    direction = DirectionType.EXT_TO_INT;
                    break;

                case ">/<":
                    direction = DirectionType.BIDIRECTIONAL;
                    break;

                case "</>":
                    direction = DirectionType.BIDIRECTIONAL_INV;
                    break;

                default:
                    direction = DirectionType.INT_TO_EXT;
                    break;
            }

            return direction;
        }

        /// <summary>
        /// Removes every occurrence of both marker words and of both bracket characters, wherever
        /// they appear in the text.
        /// </summary>
        private static string GetValuesFromConversionString(string value)
        {
            return value.Replace(INDEXES, "").Replace(DIRECTION, "").Replace("[", "").Replace("]", "");
        }

        /// <summary>
        /// Builds up to two IDs, skipping any slot equal to "-". The first ID carries isInverted,
        /// and the second carries isFilter OR isInverted, which is how a trailing filter comes back
        /// inverted.
        /// </summary>
        private static List<ConversionId> GetIdConversion(string value1, string value2, bool isFilter, bool isInverted)
        {
            List<ConversionId> conversion = new List<ConversionId>();
            short conversionValue;

            // A value that is not a valid Int16, for example "40000", is logged and skipped. The
            // other slot is still added, so the result can hold one ID instead of two.
            if (value1 != "-")
            {
                if (short.TryParse(value1, out conversionValue))
                    conversion.Add(new ConversionId() { ConversionIndex = conversionValue, IsInverted = isInverted });
                else
                    JalvirixLog.WriteError(string.Format(Properties.Resources.error_parseConversionId, value1), 0);
            }
            if (value2 != "-")
            {
                if (short.TryParse(value2, out conversionValue))
                    conversion.Add(new ConversionId() { ConversionIndex = conversionValue, IsInverted = isFilter | isInverted });
                else
                    JalvirixLog.WriteError(string.Format(Properties.Resources.error_parseConversionId, value2), 0);
            }

            return conversion;
        }

        /// <summary>
        /// Checks the syntax of a cell: null or empty is OK, while a bad shape or number gives
        /// ERROR_FORMAT. A five-field cell must also name a map index present in listMAPStates.
        /// Unexpected exceptions give ERROR.
        /// </summary>
        public static RowValidation CheckThisConversionValue(string value, List<BACnetMAPState> listMAPStates)
        {
            string[] valueConversion = new string[5];

            try
            {
                // Accepts exactly four slots, each digits or "-", optionally preceded by a numeric
                // map field, as in "DIRECTION[</>]:INDEXES[3;0;1;-;2]". The map field cannot be
                // "-". The regex is built anew on each call.
                Regex regex = new Regex(@"^DIRECTION\[(<|>|</>|>/<)\]:INDEXES\[([0-9]+;){0,1}([0-9]+|-)(;([0-9]+|-)){3}\]$");

                if (string.IsNullOrEmpty(value)) return RowValidation.OK;

                if (!regex.IsMatch(value))
                {
                    JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), 0);
                    return RowValidation.ERROR_FORMAT;
                }

                valueConversion = GetValuesFromConversionString(value.Split(':')[1]).Split(';');

                foreach (var item in valueConversion)
                {
                    int convId;
                    // The regex already limits fields to digits or "-", so this only fails on
                    // numbers beyond the Int32 range, such as "99999999999".
                    if (item != "-" && !int.TryParse(item, out convId))
                    {
                        JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, item), 0);
                        return RowValidation.ERROR_FORMAT;
                    }
                }

                // Only the leading field is looked up, and only when five fields are present.
                if (valueConversion.Count() > 4 && !CheckMapIndex(valueConversion[0], listMAPStates))
                    return RowValidation.ERROR_FORMAT;

                return RowValidation.OK;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), ex);
                return RowValidation.ERROR;
            }
        }

        /// <summary>
        /// Looks the map index up by its index field, not by position in the list. The caller has
        /// already checked that the value parses as an int.
        /// </summary>
        private static bool CheckMapIndex(string value, List<BACnetMAPState> listMAPStates)
        {
            int valueInt = int.Parse(value);
            return listMAPStates.Exists(x => x.index == valueInt);
        }

        /// <summary>
        /// Applies the same syntax checks as CheckThisConversionValue, then checks that each slot
        /// names a conversion of an allowed type in listConversions. A missing or wrong-typed
        /// conversion gives ERROR, not ERROR_FORMAT. The map field is not checked here.
        /// </summary>
        internal static RowValidation CheckConversionsTable(string value, List<Conversion> listConversions)
        {
            string[] conversions = new string[5];

            int map = 0;

            try
            {
                Regex regex = new Regex(@"^DIRECTION\[(<|>|</>|>/<)\]:INDEXES\[([0-9]+;){0,1}([0-9]+|-)(;([0-9]+|-)){3}\]$");

                if (string.IsNullOrEmpty(value)) return RowValidation.OK;

                if (!regex.IsMatch(value))
                {
                    JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), 0);
                    return RowValidation.ERROR_FORMAT;
                }

                conversions = GetValuesFromConversionString(value.Split(':')[1]).Split(';');

                foreach (var conversionItem in conversions)
                {
                    int convId;
                    if (conversionItem != "-" && !int.TryParse(conversionItem, out convId))
                    {
                        JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, conversionItem), 0);
                        return RowValidation.ERROR_FORMAT;
                    }
                }

                // A fifth field shifts the loop past the map index, so i - map is always the slot
                // position 0 to 3.
                if (conversions.Count() > 4)
                    map++;

                // Slots 1 and 2 must name an ARITH, SCALE, LOGICAL or LUT_REMAP conversion, and slots 0 and 3 must
                // name a FILTER. Each lookup is by Index, not by list position.
                for (int i = map; i < 4 + map; i++)
                {
                    // Empty "-" slots are skipped and need no matching conversion.
                    if (conversions[i] != "-")
                    {
                        if ((i - map == 1) || (i - map == 2))
                        {
                            if (listConversions.Exists(x => x.Index == int.Parse(conversions[i]) && (x.Type == ConversionType.ARITH || x.Type == ConversionType.SCALE || x.Type == ConversionType.LOGICAL || x.Type == ConversionType.LUT_REMAP)))
                                continue;
                            else
                            {
                                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), 0);
                                return RowValidation.ERROR;
                            }
                        }
                        else if ((i - map == 0) || (i - map == 3))
                        {
                            if (!listConversions.Exists(x => x.Index == int.Parse(conversions[i]) && x.Type == ConversionType.FILTER))
                            {
                                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), 0);
                                return RowValidation.ERROR;
                            }
                        }
                    }
                }
                return RowValidation.OK;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(string.Format(Properties.Resources.error_convertStringToConversion, value), ex);
                return RowValidation.ERROR;
            }
        }
    }
}
