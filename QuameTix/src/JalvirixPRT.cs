/*
 * Provides static helpers for a grid editor of PRT signal objects. Combo-box entries use an
 * "index: label" form, with "-" for undefined, and GetIndexFromString and GetStringFromValue
 * convert between that text and numeric indices. A signal-viewer line is built from a row index
 * and a typed value. UpdateConversionIdxObjects renumbers the conversion ids that objects
 * reference. CalculateOffsets clears every object's offsets, then lays out cyclic, enabled inputs
 * and outputs in list order, each direction starting at byte 0. Throughout, list elements are read
 * into a local, changed and stored back by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    static class JalvirixPRT
    {
        private const int MAX_USHORT = 65535;

        /// <summary>
        /// The leading number of each entry is what GetIndexFromString returns; for example, "18:
        /// Floating point/real number" gives 18.
        /// </summary>
        public static DataGridViewComboBoxCell AddPRTTypesToCombo(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add("5: Unsigned 16 bit integer");
            cellCombo.Items.Add("18: Floating point/real number");
            cellCombo.Items.Add("65: 1 bit boolean");
            return cellCombo;
        }

        public static DataGridViewComboBoxCell AddPRTDirectionToCombo(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add(ConvertDirectionToString(PRTDirection.INPUT));
            cellCombo.Items.Add(ConvertDirectionToString(PRTDirection.OUTPUT));
            return cellCombo;
        }

        /// <summary>
        /// The text round-trips through GetIndexFromString: "0: Input" gives 0, and "-" gives -1.
        /// </summary>
        public static string ConvertDirectionToString(PRTDirection direction)
        {
            switch (direction)
            {
                case PRTDirection.INPUT:
                    return "0: Input";
                case PRTDirection.OUTPUT:
                    return "1: Output";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// NOT_DEFINED and any unlisted mode both map to "-", which GetIndexFromString turns back
        /// into -1.
        /// </summary>
        internal static string ConvertCyclicModeToString(PRTCyclingMode cyclicMode)
        {
            switch (cyclicMode)
            {
                case PRTCyclingMode.CYCLIC:
                    return "0: Cyclic";
                case PRTCyclingMode.ACYCLIC:
                    return "1: Acyclic";
                case PRTCyclingMode.NOT_DEFINED:
                    return "-";
                default:
                    return "-";
            }
        }

        public static DataGridViewComboBoxCell AddAllPRTCyclicModeToCombo(DataGridViewComboBoxCell cellCombo)
        {
            cellCombo.Items.Add(ConvertCyclicModeToString(PRTCyclingMode.CYCLIC));
            cellCombo.Items.Add(ConvertCyclicModeToString(PRTCyclingMode.ACYCLIC));
            cellCombo.Items.Add(ConvertCyclicModeToString(PRTCyclingMode.NOT_DEFINED));
            return cellCombo;
        }

        /// <summary>
        /// The row index becomes eight uppercase hex digits. For example, row 26 with a float value
        /// of 3.5 gives "0000001A=3.5;". An exception, such as a null object, yields an empty
        /// string.
        /// </summary>
        public static string CreateSignalViewerLineNoPrefix(PRTObject prtObject, int rowIndex, string valueString)
        {
            try
            {
                return GetProfinetValueLine(rowIndex.ToString("X").PadLeft(8, '0'), prtObject.dataType, valueString);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns "" after showing a message when the text does not parse for the data type. It
        /// also returns "" without a message for any type other than float, uint16 or bit.
        /// </summary>
        private static string GetProfinetValueLine(string regID, ABDataType dataType, string valueString)
        {
            string ret = "";

            switch (dataType)
            {
                case ABDataType.ABP_FLOAT:
                    float valF;
                    // Parsing and formatting both use the current culture, so the decimal
                    // separator in the output follows the machine's settings.
                    if (!float.TryParse(valueString, out valF))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    ret = regID + "=" + valF + ";";
                    break;

                case ABDataType.ABP_UINT16:
                    ushort valUI16;
                    // Negative values and values above 65535 fail to parse and are rejected here.
                    if (!ushort.TryParse(valueString, out valUI16))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    ret = regID + "=" + valUI16 + ";";
                    break;

                case ABDataType.ABP_BIT1:
                    int valInt;
                    // Only 0 and 1 are accepted; for example, "2" is rejected.
                    if ((!Int32.TryParse(valueString, out valInt)) || (valInt < 0) || (valInt > 1))
                    {
                        MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Invalid value for this dataType", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return "";
                    }
                    ret = regID + "=" + valInt + ";";
                    break;

                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Replaces references to oldIndex with newIndex in either filterIDs or operationIDs,
        /// chosen by isFilter. Objects whose configID is already in changedObjects are skipped, so
        /// a caller doing several renumberings in a row does not move the same object twice. For
        /// example, an object with filter ids [2,5] becomes [3,5] for 2→3, and a later 3→2 call
        /// leaves it alone. Its configID is added once per matching entry, so duplicates can
        /// appear.
        /// </summary>
        internal static void UpdateConversionIdxObjects(int oldIndex, int newIndex, List<PRTObject> tempPRTObjects, List<int> changedObjects, bool isFilter)
        {
            for (int i = 0; i < tempPRTObjects.Count; i++)
            {
                if (!changedObjects.Contains(tempPRTObjects[i].configID))
                {
                    if (isFilter)
                    {
                        for (int j = 0; j < tempPRTObjects[i].filterIDs.Count; j++)
                        {
                            if (tempPRTObjects[i].filterIDs[j].id == oldIndex)
                            {
                                ConversionID conv = tempPRTObjects[i].filterIDs[j];
                                // The id field is a short, so newIndex is cast down to 16 bits.
                                conv.id = (short)newIndex;
                                tempPRTObjects[i].filterIDs[j] = conv;
                                changedObjects.Add(tempPRTObjects[i].configID);
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < tempPRTObjects[i].operationIDs.Count; j++)
                        {
                            if (tempPRTObjects[i].operationIDs[j].id == oldIndex)
                            {
                                ConversionID conv = tempPRTObjects[i].operationIDs[j];
                                conv.id = (short)newIndex;
                                tempPRTObjects[i].operationIDs[j] = conv;
                                changedObjects.Add(tempPRTObjects[i].configID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the integer before the first ':'. "-", a null string or unparsable text all give
        /// -1; the last two are also logged.
        /// </summary>
        internal static short GetIndexFromString(string s)
        {
            try
            {
                if (s == "-")
                {
                    return -1;
                }
                else
                    return Convert.ToInt16(s.Split(':')[0]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + ex.Message, 0);
                return -1;
            }
        }

        /// <summary>
        /// Reverses the -1 sentinel back to "-" so it matches the combo-box entries.
        /// </summary>
        internal static string GetStringFromValue(int integerValue)
        {
            if (integerValue == -1)
            {
                return "-";
            }
            else
            {
                return integerValue.ToString();
            }
        }

        /// <summary>
        /// Every object's offsets are reset to -1 first. Objects that are not cyclic, not enabled,
        /// or of another direction therefore end with no offsets. Any exception is logged and
        /// swallowed, which can leave the list only partly updated.
        /// </summary>
        public static void CalculateOffsets(List<PRTObject> prtObjectsList, PRTOffsetMode sortMode)
        {
            try
            {
                int tmpIndex = -1;

                RestoreOffsets(prtObjectsList);

                // The filtered list holds the elements that UpdateInputOffsets rewrites, so its
                // results only reach prtObjectsList through the write-back loop below.
                List<PRTObject> inputs = prtObjectsList.FindAll(x => (x.isCyclic && x.isEnabled && x.direction == PRTDirection.INPUT));//Get all the input,enabled objects.

                UpdateInputOffsets(inputs, sortMode);

                //Update all objects in the list
                for (int i = 0; i < inputs.Count; i++)
                {
                    // Matches by configID and takes the first match, so duplicate configIDs would
                    // send results to the wrong element.
                    if ((tmpIndex = prtObjectsList.FindIndex(x => x.configID == inputs[i].configID)) != -1)
                    {
                        prtObjectsList[tmpIndex] = inputs[i];
                    }

                }

                tmpIndex = -1;

                // Built the same way as the inputs; the output layout restarts at byte 0 and is
                // independent of the input layout.
                List<PRTObject> outputs = prtObjectsList.Where(x => (x.isCyclic && x.isEnabled && x.direction == PRTDirection.OUTPUT)).ToList();//Get the output,enabled objects

                UpdateOutputOffsets(outputs, sortMode);
                //Update all objects in the list
                for (int i = 0; i < outputs.Count; i++)
                {
                    if ((tmpIndex = prtObjectsList.FindIndex(x => x.configID == outputs[i].configID)) != -1)
                    {
                        prtObjectsList[tmpIndex] = outputs[i];
                    }
                }

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CalculateOffsets: ", ex);
            }
        }

        private static void RestoreOffsets(List<PRTObject> prtObjectsList)
        {
            for (int i = 0; i < prtObjectsList.Count; ++i)
            {
                PRTObject changed = prtObjectsList[i];
                changed.outputByteOffset = -1;
                changed.outputBitOffset = -1;
                changed.inputByteOffset = -1;
                changed.inputBitOffset = -1;
                prtObjectsList[i] = changed;
            }
        }

        /// <summary>
        /// Assigns byte offsets, plus bit offsets for single bits, in list order. Example with
        /// ALIGNMENT_16 and the sequence bit, bit, uint16, float: the bits go to byte 0 at bits 0
        /// and 1. The uint16 closes the partly used byte and is moved to byte 2, and the counter
        /// becomes 4. The float is aligned and goes at byte 4. With ALIGNMENT_32 the uint16 goes to
        /// byte 4 and the float to byte 8.
        /// </summary>
        private static void UpdateInputOffsets(List<PRTObject> prtObjectsList, PRTOffsetMode sortMode)
        {
            int byteCounter = 0;
            int bitCounter = 0;
            bool inTheMiddleOfBitSet = false;

            for (int i = 0; i < prtObjectsList.Count; i++)
            {
                switch (prtObjectsList[i].dataType)
                {
                    case ABDataType.ABP_FLOAT:
                        // A partly filled bit byte is always closed by moving at least one byte;
                        // otherwise the counter moves only when it is misaligned.
                        if (inTheMiddleOfBitSet || (!ValidAlignment(byteCounter, sortMode))) //If we are in the middle of the signal bits, we need to increment the byte counter.
                        {
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);
                        }

                        PRTObject pobj = prtObjectsList[i];
                        pobj.inputByteOffset = byteCounter;
                        pobj.inputBitOffset = -1;
                        prtObjectsList[i] = pobj;

                        byteCounter += 4; //Increment the byte counter by 4.
                        inTheMiddleOfBitSet = false;
                        bitCounter = 0; //Reset bit counter.
                        break;


                    // Consecutive bits pack eight per byte. For example, nine bits in a row take
                    // byte 0 bits 0-7, then byte 1 bit 0.
                    case ABDataType.ABP_BIT1:
                        PRTObject pobjBit = prtObjectsList[i];
                        if (inTheMiddleOfBitSet)
                        {
                            pobjBit.inputBitOffset = bitCounter;
                        }
                        else
                        {
                            bitCounter = 0;
                            pobjBit.inputBitOffset = bitCounter;
                        }
                        
                        pobjBit.inputByteOffset = byteCounter;
                        prtObjectsList[i] = pobjBit;
                        bitCounter++;

                        // After a full byte, the counter has already advanced and the flag is
                        // cleared, so the next word-sized item does not skip a further byte.
                        if (bitCounter > 7)
                        {
                            inTheMiddleOfBitSet = false;
                            byteCounter++;
                            bitCounter = 0;
                        }
                        else
                        {
                            inTheMiddleOfBitSet = true;
                        }

                        break;

                    case ABDataType.ABP_UINT16:
                        if (inTheMiddleOfBitSet || (!ValidAlignment(byteCounter, sortMode))) //If we are in the middle of the signal bits, we need to increment the byte counter.
                        {
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);
                        }

                        PRTObject pobjUint16 = prtObjectsList[i];
                        pobjUint16.inputByteOffset = byteCounter;
                        pobjUint16.inputBitOffset = -1;
                        prtObjectsList[i] = pobjUint16;

                        // Under 32-bit alignment a uint16 takes 4 bytes, which keeps the following
                        // item on a 4-byte boundary.
                        if (sortMode == PRTOffsetMode.ALIGNMENT_32)
                        {
                            byteCounter += 4; //Increment the byte counter by 4.
                        }
                        else
                            byteCounter += 2; //Increment the byte counter by 2.

                        inTheMiddleOfBitSet = false;
                        bitCounter = 0; //Reset bit counter.

                        break;
                    // Other data types receive no offset and do not advance the counter.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// NOT_ALIGNMENT accepts any counter, and an unknown mode accepts none.
        /// </summary>
        private static bool ValidAlignment(int byteCounter, PRTOffsetMode alignment)
        {
            switch (alignment)
            {
                case PRTOffsetMode.NOT_ALIGNMENT:
                    return true;
                case PRTOffsetMode.ALIGNMENT_16:
                    if (byteCounter % 2 == 0)
                    {
                        return true;
                    }
                    break;
                case PRTOffsetMode.ALIGNMENT_32:
                    if (byteCounter % 4 == 0)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Moves at least one byte, then up to the next multiple of 2 or 4. For example,
        /// ALIGNMENT_32 turns 5 into 8, and turns 4 (a half-used bit byte) into 8. An unknown mode
        /// returns the counter unchanged.
        /// </summary>
        private static int IncrementByteCounterWithAlignment(int byteCounter, PRTOffsetMode alignMode)
        {
            switch (alignMode)
            {
                case PRTOffsetMode.NOT_ALIGNMENT:
                    byteCounter++;
                    break;
                case PRTOffsetMode.ALIGNMENT_16:
                    byteCounter++;
                    while(!ValidAlignment(byteCounter, alignMode))
                    {
                        byteCounter++;
                    }
                    break;
                case PRTOffsetMode.ALIGNMENT_32:
                    byteCounter++;
                    while (!ValidAlignment(byteCounter, alignMode))
                    {
                        byteCounter++;
                    }
                    break;
                default:
                    break;
            }

            return byteCounter;
        }

        /// <summary>
        /// Uses the same layout rules as UpdateInputOffsets but writes the output offset fields.
        /// </summary>
        private static void UpdateOutputOffsets(List<PRTObject> prtObjectsList, PRTOffsetMode sortMode)
        {
            int byteCounter = 0;
            int bitCounter = 0;
            bool inTheMiddleOfBitSet = false;

            for (int i = 0; i < prtObjectsList.Count; i++)
            {
                switch (prtObjectsList[i].dataType)
                {
                    case ABDataType.ABP_FLOAT:
                        if (inTheMiddleOfBitSet || (!ValidAlignment(byteCounter, sortMode))) //If we are in the middle of the signal bits, we need to increment the byte counter.
                        {
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);
                        }

                        PRTObject pobj = prtObjectsList[i];
                        pobj.outputByteOffset = byteCounter;
                        pobj.outputBitOffset = -1;
                        prtObjectsList[i] = pobj;

                        byteCounter += 4; //Increment the byte counter by 4.
                        inTheMiddleOfBitSet = false;
                        bitCounter = 0; //Reset bit counter.
                        break;

                    case ABDataType.ABP_BIT1:
                        PRTObject pobjBit = prtObjectsList[i];
                        if (inTheMiddleOfBitSet)
                        {
                            pobjBit.outputBitOffset = bitCounter;
                        }
                        else
                        {
                            bitCounter = 0;
                            pobjBit.outputBitOffset = bitCounter;
                        }

                        pobjBit.outputByteOffset = byteCounter;
                        prtObjectsList[i] = pobjBit;
                        bitCounter++;

                        if (bitCounter > 7)
                        {
                            inTheMiddleOfBitSet = false;
                            byteCounter++;
                            bitCounter = 0;
                        }
                        else
                        {
                            inTheMiddleOfBitSet = true;
                        }

                        break;

                    case ABDataType.ABP_UINT16:
                        if (inTheMiddleOfBitSet || (!ValidAlignment(byteCounter, sortMode))) //If we are in the middle of the signal bits, we need to increment the byte counter.
                        {
                            byteCounter = IncrementByteCounterWithAlignment(byteCounter, sortMode);
                        }

                        PRTObject pobjUint16 = prtObjectsList[i];
                        pobjUint16.outputByteOffset = byteCounter;
                        pobjUint16.outputBitOffset = -1;
                        prtObjectsList[i] = pobjUint16;

                        if (sortMode == PRTOffsetMode.ALIGNMENT_32)
                        {
                            byteCounter += 4; //Increment the byte counter by 4.
                        }
                        else
                            byteCounter += 2; //Increment the byte counter by 2.

                        inTheMiddleOfBitSet = false;
                        bitCounter = 0; //Reset bit counter.
                        break;
                    default:
                        break;
                }

                // Runs for every element, whatever its data type, and keeps input offsets at -1 on
                // output-direction objects before they are written back.
                PRTObject override_obj = prtObjectsList[i];
                override_obj.inputByteOffset = -1;
                override_obj.inputBitOffset = -1;
                prtObjectsList[i] = override_obj;

            }
        }
    }
}
