/*
 * Helpers for the PRT object grid and for cyclic data layout. The combo fillers and the string
 * converters map directions and types to "number: text" labels and back, and each conversion
 * relies on exact string matches. CreateSignalViewerLineNoPrefix checks a typed value and formats
 * it as a "register=value;" line. CalculateOffsets assigns byte and bit offsets to enabled cyclic
 * objects, first for inputs and then for outputs. It replaces list entries with fresh PrtObject
 * copies instead of changing them in place, so each filtered sublist has to be written back into
 * the caller's list by configID.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using QuameTix.Protocols.PRT.External;

namespace QuameTix.Protocols.PRT
{
    internal static class JalvirixPrt
    {
        /// <summary>
        /// Each entry uses the "number: text" form that GetIndexFromString splits at the colon. For
        /// example, "18: Floating point/real number" yields 18.
        /// </summary>
        public static DataGridViewComboBoxCell AddPRTTypesToCombo(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add("5: Unsigned 16 bit integer");
            cellCombo.Items.Add("18: Floating point/real number");
            cellCombo.Items.Add("65: 1 bit boolean");

            return cellCombo;
        }

        /// <summary>
        /// Builds the entries with ConvertDirectionToString, so a value picked from this combo
        /// always parses back through GetIndexFromDirectionString.
        /// </summary>
        public static DataGridViewComboBoxCell AddPRTDirectionToCombo(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add(ConvertDirectionToString(PrtDirection.INPUT));
            cellCombo.Items.Add(ConvertDirectionToString(PrtDirection.OUTPUT));            

            return cellCombo;
        }

        /// <summary>
        /// Convert a PRT direction to a string
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static string ConvertDirectionToString(PrtDirection direction)
        {
            switch(direction)
            {
                case PrtDirection.INPUT:
                    return "0: Input";
                case PrtDirection.OUTPUT:
                    return "1: Output";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Inverse of ConvertDirectionToString. Only the exact strings "0: Input" and "1: Output"
        /// match. Any other text, including "-", gives null.
        /// </summary>
        internal static PrtDirection? GetIndexFromDirectionString(string value)
        {
            switch (value)
            {
                case "0: Input":
                    return PrtDirection.INPUT;
                case "1: Output":
                    return PrtDirection.OUTPUT;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Inputs are read-only. Outputs are "RW" when cyclic and "W" otherwise. Any other
        /// direction gives "-".
        /// </summary>
        internal static object GetDirectionString(PrtDirection direction, bool isCyclic)
        {
            switch (direction)
            {
                case PrtDirection.INPUT:
                    return "R";
                case PrtDirection.OUTPUT:
                    if (isCyclic)
                        return "RW";
                    else
                        return "W";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Create a Signal viewer line without prefix
        /// </summary>
        /// <param name="prtObject"></param>
        /// <param name="valueString"></param>
        /// <returns></returns>
        public static string CreateSignalViewerLineNoPrefix(PrtObject prtObject, int rowIndex, string valueString)
        {
            try
            {
                // The row index becomes an 8-digit uppercase hex register ID. For example, 26
                // becomes "0000001A", and a float value "12.5" then yields "0000001A=12.5;". Any
                // exception, for example a null prtObject, is caught and yields an empty string.
                var regID = rowIndex.ToString("X").PadLeft(8, '0');

                return GetProfinetValueLine(regID, prtObject.dataType, valueString);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Create the value line for SimulJalvirixBox/Profinet
        /// </summary>
        /// <param name="regID"></param>
        /// <param name="dataType"></param>
        /// <param name="valueString"></param>
        /// <returns></returns>
        private static string GetProfinetValueLine(string regID, AbDataType dataType, string valueString)
        {
            // Stays empty for data types not handled below. A value that fails parsing shows a
            // message box owned by the first open form and also returns an empty string, so
            // callers treat "" as "no line".
            string toReturn = "";

            switch (dataType)
            {
                case AbDataType.ABP_FLOAT:
                    float floatValue = 0;
                    if (!float.TryParse(valueString, out floatValue))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    toReturn = regID + "=" + floatValue.ToString() + ";";
                    break;
                case AbDataType.ABP_UINT16:
                    ushort intValue = 0;
                    // Accepts 0 through 65535 only. For example, "70000" or "-1" is rejected.
                    if (!ushort.TryParse(valueString, out intValue))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    toReturn = regID + "=" + intValue.ToString() + ";";
                    break;
                case AbDataType.ABP_BIT1:
                    int binaryValue = 0;
                    // Only the integers 0 and 1 are accepted. "2" is rejected by the range check
                    // even though it parses.
                    if (!int.TryParse(valueString, out binaryValue) || (binaryValue < 0 || binaryValue > 1))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    toReturn = regID + "=" + binaryValue.ToString() + ";";
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Replaces conversion index oldIndex with newIndex in either the filter or the operation
        /// list of each object. An object whose configID is already in changedObjects is skipped,
        /// so when one changedObjects list is shared across several calls, each object is remapped
        /// at most once. This prevents a value moved by one call from being moved again by a later
        /// call in a chain of index swaps. Every matching entry in one object is updated, and the
        /// configID is appended once per match.
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<PrtObject> tempPRTObjects, List<int> changedObjects, bool isFilter)
        {
            for (int i = 0; i < tempPRTObjects.Count; i++)
            {
                if (changedObjects.Contains(tempPRTObjects[i].configID))
                    continue;

                if (isFilter)
                {
                    for (int j = 0; j < tempPRTObjects[i].filterIDs.Count; j++)
                    {
                        if (tempPRTObjects[i].filterIDs[j].ConversionIndex == oldIndex)
                        {
                            // Each element is read into a local, changed, and stored back into its
                            // slot, so the list ends up holding the updated entry.
                            ConversionId temp = tempPRTObjects[i].filterIDs[j];
                            temp.ConversionIndex = (short)newIndex;
                            tempPRTObjects[i].filterIDs[j] = temp;
                            changedObjects.Add(tempPRTObjects[i].configID);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < tempPRTObjects[i].operationIDs.Count; j++)
                    {
                        if (tempPRTObjects[i].operationIDs[j].ConversionIndex == oldIndex)
                        {
                            ConversionId temp = tempPRTObjects[i].operationIDs[j];
                            temp.ConversionIndex = (short)newIndex;
                            tempPRTObjects[i].operationIDs[j] = temp;
                            changedObjects.Add(tempPRTObjects[i].configID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// "-" maps to -1. Otherwise the text before the first colon is parsed, so "5: Unsigned 16
        /// bit integer" gives 5 and "12" gives 12. Null, non-numeric or out-of-range text throws
        /// inside the try, is logged, and also yields -1.
        /// </summary>
        internal static short GetIndexFromString(string s)
        {
            try
            {
                if (s == "-")
                    return -1;
                else
                {
                    string[] split = s.Split(':');
                    return Convert.ToInt16(split[0]);
                }
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + e.Message, 0);
                return -1;
            }
        }

        /// <summary>
        /// Inverse of GetIndexFromString for the "no value" case: -1 becomes "-", and any other
        /// number becomes its decimal text.
        /// </summary>
        internal static string GetStringFromValue(int integerValue)
        {
            if (integerValue == -1)
                return "-";
            else
                return integerValue.ToString();
        }

        /// <summary>
        /// Clears all offsets, then lays out enabled cyclic inputs and outputs separately, each
        /// starting at byte 0, and returns each blob's size in bytes. Objects that are disabled,
        /// acyclic or of another direction keep -1 offsets. If an exception occurs, it is logged
        /// and the sizes keep whatever they had reached, starting from 0.
        /// </summary>
        public static void CalculateOffsets(List<PrtObject> prtObjectsList, PrtOffsetMode sortMode, out int inputBlob, out int outputBlob)
        {
            inputBlob = 0;
            outputBlob = 0;

            try
            {
                // Runs first because it replaces every element with a copy holding -1 offsets, so
                // no offset from an earlier layout survives.
                RestoreOffsets(prtObjectsList);

                int foundIndex = -1;

                var inputs = prtObjectsList.FindAll(x => x.isCyclic == true && x.isEnabled == true && x.direction == PrtDirection.INPUT);

                UpdateInputOffsets(inputs, sortMode, out inputBlob);

                // Update whole List
                for (int i = 0; i < inputs.Count; i++)
                {
                    // The layout methods put new copies into the filtered list, so the caller's
                    // list still holds the old objects until each one is written back here.
                    // FindIndex matches on configID and takes the first hit, so configIDs are
                    // expected to be unique.
                    if ((foundIndex = prtObjectsList.FindIndex(x => x.configID == inputs[i].configID)) != -1)
                    {
                        prtObjectsList[foundIndex] = inputs[i];
                    }
                }

                foundIndex = -1;

                var outputs = prtObjectsList.Where(x => x.isCyclic == true && x.isEnabled == true && x.direction == PrtDirection.OUTPUT).ToList();

                UpdateOutputOffsets(outputs, sortMode, out outputBlob);

                // Update whole List
                for (int i = 0; i < outputs.Count; i++)
                {
                    if ((foundIndex = prtObjectsList.FindIndex(x => x.configID == outputs[i].configID)) != -1)
                    {
                        prtObjectsList[foundIndex] = outputs[i];
                    }
                }                
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CalculateOffsets: ", ex);
            }
        }

        /// <summary>
        /// Works on copies rather than on the existing objects, so any other reference to an old
        /// object keeps its old offsets.
        /// </summary>
        private static void RestoreOffsets(List<PrtObject> prtObjectsList)
        {
            for (int i = 0; i < prtObjectsList.Count; i++)
            {
                PrtObject temp = new PrtObject(prtObjectsList[i]);
                temp.outputByteOffset = -1;
                temp.outputBitOffset = -1;
                temp.inputByteOffset = -1;
                temp.inputBitOffset = -1;
                prtObjectsList[i] = temp;
            }
        }
       
        /// <summary>
        /// Walks the list in order and packs values after one another. A float takes 4 bytes. A
        /// UINT16 takes 2 bytes, or 4 under 32-bit alignment. Consecutive bits share a byte.
        /// Example with ALIGNMENT_16 and the sequence bit, bit, UINT16, float: the bits get byte 0
        /// at bits 0 and 1, the UINT16 moves past the partly used byte to offset 2, the float lands
        /// at 4, and the blob size is 8. Types not handled keep -1 offsets.
        /// </summary>
        private static void UpdateInputOffsets(List<PrtObject> prtObjectsList, PrtOffsetMode sortMode, out int blobSize)
        {
            int byteCounter = 0;
            int bitCounter = 0;
            blobSize = 0;

            bool isByte = false;

            for (int i = 0; i < prtObjectsList.Count; i++)
            {
                PrtObject temp;

                AbDataType pType = prtObjectsList[i].dataType;
                switch (pType)
                {
                    case AbDataType.ABP_FLOAT:
                        // If the last was a bit or is not aligned
                        if (isByte || !ValidAlignment(byteCounter, sortMode))
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);

                        temp = new PrtObject(prtObjectsList[i]);
                        temp.inputByteOffset = byteCounter;
                        temp.inputBitOffset = -1;
                        prtObjectsList[i] = temp;

                        byteCounter += 4;
                        isByte = false;
                        bitCounter = 0;
                        break;
                    case AbDataType.ABP_UINT16:
                        // If the last was a bit or is not aligned
                        if (isByte || !ValidAlignment(byteCounter, sortMode))
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);

                        temp = new PrtObject(prtObjectsList[i]);
                        temp.inputByteOffset = byteCounter;
                        temp.inputBitOffset = -1;
                        prtObjectsList[i] = temp;

                        // Under 32-bit alignment a UINT16 takes a full 4-byte slot, so the next
                        // value stays aligned without padding.
                        if (sortMode == PrtOffsetMode.ALIGNMENT_32)
                            byteCounter += 4;
                        else
                            byteCounter += 2;

                        isByte = false;
                        bitCounter = 0;
                        break;
                    case AbDataType.ABP_BIT1:
                        temp = new PrtObject(prtObjectsList[i]);

                        // If the last was a bit continue
                        if (isByte)
                        {
                            temp.inputBitOffset = bitCounter;
                        }
                        else
                        {
                            bitCounter = 0;
                            temp.inputBitOffset = bitCounter;                            
                        }

                        temp.inputByteOffset = byteCounter;

                        prtObjectsList[i] = temp;

                        bitCounter++;
                        // After the eighth bit the byte is full, so the counter moves to the next
                        // byte and isByte is cleared. A following word then needs no extra step
                        // unless it is misaligned. With nine bits in a row, the ninth bit lands at
                        // byte 1, bit 0.
                        if (bitCounter > 7)
                        {
                            isByte = false;
                            byteCounter++;
                            bitCounter = 0;
                        }
                        else
                            isByte = true;
                        break;
                }
            }

            // A partly filled bit byte at the end still occupies a whole byte. For example, three
            // trailing bits at byte 6 give a size of 7, while exactly eight bits end with the
            // counter already at 1 and the size is 1.
            blobSize = isByte ? byteCounter + 1 : byteCounter;
        }

        /// <summary>
        /// NOT_ALIGNMENT accepts any offset. An unknown mode returns false, which sends callers to
        /// IncrementByteCounterWithAlignment, and that method leaves the counter unchanged for such
        /// a mode.
        /// </summary>
        private static bool ValidAlignment(int byteCounter, PrtOffsetMode alignment)
        {
            switch (alignment)
            {
                case PrtOffsetMode.NOT_ALIGNMENT:
                        return true;
                case PrtOffsetMode.ALIGNMENT_16:
                    return (byteCounter % 2 == 0);
                case PrtOffsetMode.ALIGNMENT_32:
                    return (byteCounter % 4 == 0);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Always advances at least one byte, even from an already aligned offset, because it is
        /// also used to step past a byte partly filled with bits. For example, under ALIGNMENT_32
        /// an offset of 0 becomes 4 and 5 becomes 8. Under ALIGNMENT_16 an offset of 3 becomes 4.
        /// For an unknown mode the value is returned unchanged, so the loops cannot run forever.
        /// </summary>
        private static int IncrementByteCounterWithAlignment(int byteCounter, PrtOffsetMode alignMode)
        {
            switch (alignMode)
            {
                case PrtOffsetMode.NOT_ALIGNMENT:
                    byteCounter++;
                    break;
                case PrtOffsetMode.ALIGNMENT_16:
                    byteCounter++;
                    // increment byteCounter until will be aligned
                    while (!ValidAlignment(byteCounter, alignMode)) { byteCounter++; }
                    break;
                case PrtOffsetMode.ALIGNMENT_32:
                    byteCounter++;
                    // increment byteCounter until will be aligned
                    while (!ValidAlignment(byteCounter, alignMode)) { byteCounter++; }
                    break;
            }

            return byteCounter;
        }

        /// <summary>
        /// Same packing rules as UpdateInputOffsets, but the offsets are written to the output
        /// fields. After each object is handled, its input offsets are set to -1.
        /// </summary>
        private static void UpdateOutputOffsets(List<PrtObject> prtObjectsList, PrtOffsetMode sortMode, out int blobSize)
        {
            int byteCounter = 0;
            int bitCounter = 0;
            blobSize = 0;

            bool isByte = false;

            for (int i = 0; i < prtObjectsList.Count; i++)
            {
                PrtObject temp;

                AbDataType pType = prtObjectsList[i].dataType;
                switch (pType)
                {
                    case AbDataType.ABP_FLOAT:
                        // If the last was a bit or is not aligned
                        if (isByte || !ValidAlignment(byteCounter, sortMode))
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);

                        temp = new PrtObject(prtObjectsList[i]);
                        temp.outputByteOffset = byteCounter;
                        temp.outputBitOffset = -1;
                        prtObjectsList[i] = temp;

                        byteCounter += 4;
                        isByte = false;
                        bitCounter = 0;
                        break;
                    case AbDataType.ABP_UINT16:
                        // If the last was a bit or is not aligned
                        if (isByte || !ValidAlignment(byteCounter, sortMode))
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);

                        temp = new PrtObject(prtObjectsList[i]);
                        temp.outputByteOffset = byteCounter;
                        temp.outputBitOffset = -1;
                        prtObjectsList[i] = temp;

                        if (sortMode == PrtOffsetMode.ALIGNMENT_32)
                            byteCounter += 4;
                        else
                            byteCounter += 2;

                        isByte = false;
                        bitCounter = 0;
                        break;
                    case AbDataType.ABP_BIT1:
                        temp = new PrtObject(prtObjectsList[i]);

                        // If the last was a bit continue
                        if (isByte)
                        {
                            temp.outputBitOffset = bitCounter;
                        }
                        else
                        {
                            bitCounter = 0;
                            temp.outputBitOffset = bitCounter;
                        }

                        temp.outputByteOffset = byteCounter;

                        prtObjectsList[i] = temp;

                        
                        bitCounter++;
                        if (bitCounter > 7)
                        {
                            isByte = false;
                            byteCounter++;
                            bitCounter = 0;
                        }
                        else
                            isByte = true;
                        break;
                }

                // Runs for every object, including types the switch does not handle, so each
                // output object leaves with input offsets of -1.
                temp = new PrtObject(prtObjectsList[i]);

                temp.inputByteOffset = -1;
                temp.inputBitOffset = -1;

                prtObjectsList[i] = temp;
            }

            blobSize = isByte ? byteCounter + 1 : byteCounter;
        }
    }
}
