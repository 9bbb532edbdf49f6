/*
 * Keeps two parallel lists in step with a signals grid: the KNX-side objects in
 * mInternal._knxObjects and the ME-side objects in mExternal._meObjects, where position i in one
 * list pairs with position i in the other. Grid callbacks read from the pair to build, colour,
 * move and delete rows, and write rows back into the pair. Check routines validate the pair before
 * use. The message builders and parser turn rows into "0KX:" and "1ME:" text lines and back into
 * an id and a value. Handlers attached to the embedded internal and external settings forms change
 * controller, group or mode settings and then rebuild the object pair and refresh the grid.
 */
using ClosedXML.Excel;
using MetroFramework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    partial class JalvirixProjectKNXME : JalvirixProject
    {
        #region PopulateFunctions
        /// <summary>
        /// Appends the conversion button cell for object i. Its label is "Enabled" when the KNX or
        /// the ME object at i has any filter or operation id, otherwise "-". The cell is read-only
        /// for virtual objects.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell buttonCellExtra = new DataGridViewTextButtonCell();
            // The click handler does not trust the i captured when the row was built. It takes the
            // 1-based number in the first cell of the grid's selected row and works on that index
            // instead, so the dialog still edits the right pair after rows were moved or deleted.
            buttonCellExtra.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                //Do things when cell is clicked
                var selectedCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                // The first cell holds a 1-based object number, so subtracting 1 gives the list
                // index. For example, a row showing 4 edits index 3.
                int index = Convert.ToInt32(selectedCell.OwningRow.Cells[0].Value) - 1;
                i = index;
       
                ConversionObject internalCO = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                ConversionObject externalCO = JalvirixConversion.GetConversionObject(mExternal._meObjects[i]);

                using (frmSelectConversion conversionForm = new frmSelectConversion(mFilters, mOperations, internalCO, externalCO, INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.ME))
                {
                    conversionForm.ShowDialog();
                    if (conversionForm.saveResults)
                    {
                        // Conversions are replaced on both sides only when the dialog reports
                        // saveResults, so cancelling leaves the objects and the label untouched.
                        mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], conversionForm.InternalObject);
                        mExternal._meObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._meObjects[i], conversionForm.ExternalObject);

                        // The label follows the same rule as the initial value below: either side
                        // having a filter or an operation makes it "Enabled".
                        if (conversionForm.InternalObject.filterIDs.Count !=0 || conversionForm.InternalObject.operationIDs.Count != 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (conversionForm.ExternalObject.filterIDs.Count != 0 || conversionForm.ExternalObject.operationIDs.Count != 0)
                        {
                            e.Text = "Enabled";
                        }
                        else
                        {
                            e.Text = "-";
                        }

                        this.UpdateNeedSave(string.Empty, e);
                    }
                    
                }
                // The event is marked handled whether the dialog was saved or cancelled.
                e.Handled = true;
            };

            if (mInternal._knxObjects[i].filterIDs.Count !=0 || mInternal._knxObjects[i].operationIDs.Count != 0)
            {
                buttonCellExtra.Value = "Enabled";
            }
            else if(mExternal._meObjects[i].filterIDs.Count != 0 || mExternal._meObjects[i].operationIDs.Count != 0)
            {
                buttonCellExtra.Value = "Enabled";
            }
            else
            {
                buttonCellExtra.Value = "-";
            }
            
            row.Cells.Add(buttonCellExtra);
            if (mInternal._knxObjects[i].isVirtual)
            {
                buttonCellExtra.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits an edited grid row into its KNX part (the first columnsInternal cells) and its ME
        /// part (the next columnsExternal cells), and hands each part to its side's SaveThisRow
        /// with the same object index.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow dgvr = new DataGridViewRow();
            // The OBJECT_INDEX cell is 1-based, hence the subtraction.
            int i = Convert.ToInt32(oldDataRow.Cells[(int)eDataGridViewCellType.OBJECT_INDEX].Value) - 1;
            
            for (int j = 0; j < columnsInternal; j++)
            {
                // Each cell is cloned, given the source value and placed in a fresh detached row,
                // so the part passed to SaveThisRow starts at column 0.
                DataGridViewCell dgvc = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                dgvc.Value = oldDataRow.Cells[j].Value;
                dgvr.Cells.Add(dgvc); // Add() method to fill the row
            }
            mInternal.SaveThisRow(dgvr, i);
            dgvr = new DataGridViewRow();
            for (int j = columnsInternal; j < columnsInternal + columnsExternal; j++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                dgvc.Value = oldDataRow.Cells[j].Value;
                dgvr.Cells.Add(dgvc); // Add() method to fill the row
            }
            mExternal.SaveThisRow(dgvr, i);
        }

        #endregion

        #region DataGridViewManagement

        /// <summary>
        /// Removes the pair at index from both lists so they stay aligned. It then renumbers
        /// configID and externalID to each object's new position. For example, deleting index 1
        /// from four pairs leaves ids 0, 1, 2. Callers that delete several objects by configID
        /// depend on this renumbering.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._meObjects.RemoveAt(index);
            
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KNXComObject xblObj = mInternal._knxObjects[i];
                xblObj.configID = (short)i;
                xblObj.externalID = (short)i;
                mInternal._knxObjects[i] = xblObj;
            }
            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MEObject meObj = mExternal._meObjects[i];
                meObj.configID = (short)i;
                meObj.externalID = (short)i;
                mExternal._meObjects[i] = meObj;
            }
        }

        /// <summary>
        /// Rows can never be removed individually from the grid through this check.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        /// <summary>
        /// Virtual status is read from the KNX side only.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].isVirtual)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An ME object counts as a control object whenever its isStatus flag is false.
        /// </summary>
        internal bool IsControl(int index)
        {
            if(mExternal._meObjects[index].isStatus == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Precedence is general row first, then virtual row, then a group-based colour, so a
        /// general virtual row gets the general colour.
        /// </summary>
        public override Color GetRowBackColor(int objectIndex)
        {
            // Return the Back Cell Color depending if the object belongs to general folder, virtual object, it's disabled object fo from the designed groups
            if(IsGeneralRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_GENERAL;
            }
            else if(IsVirtualRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_VIRTUAL;
            }
            return GetColorTemplate(mExternal._meObjects[objectIndex].groupID, IsControl(objectIndex));
        }

        /// <summary>
        /// The result depends only on whether groupID is even or odd. For example, group 3 is odd
        /// and gives GetBaseColor(5, true), group 4 gives GetBaseColor(5, false), so neighbouring
        /// groups alternate.
        /// </summary>
        private System.Drawing.Color GetColorTemplate(int groupID, bool dark)
        {
            int colorIndex = 5;
            if (groupID % 2 == 0)
            {
                return JalvirixColors.GetBaseColor(colorIndex, false);
            }
            else
            {
                return JalvirixColors.GetBaseColor(colorIndex, true);
            }
        }

        /// <summary>
        /// Rows whose ME object belongs to a device that IsEnabledDevice rejects are drawn in the
        /// disabled colour. All other rows are black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            // Return the Foreground Cell Color depending if the object belongs to a disabled group or reader or writer
            if (mExternal.IsEnabledDevice(mExternal._meObjects[objectIndex]) == false)
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Swaps the pair at index with its neighbour below (moveDown) or above in both lists, and
        /// shifts each configID by one in the direction it moved. The caller must not move the last
        /// row down or the first row up, because index + 1 or index - 1 would then fall outside the
        /// list and throw.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            KNXComObject firstObject = mInternal._knxObjects[index];
            MEObject firstMEObject = mExternal._meObjects[index];
            KNXComObject secondObject;
            MEObject secondMEObject;

            if (moveDown)
            {
                secondObject = mInternal._knxObjects[index + 1];
                // The configIDs are adjusted before the swap so that, when configID equals the
                // list position, it still does afterwards. For example, moving index 2 down gives
                // the moved object configID 3 and its neighbour 2.
                firstObject.configID = (short)(firstObject.configID + 1);
                secondObject.configID = (short)(secondObject.configID - 1);
                secondMEObject = mExternal._meObjects[index + 1];
                firstMEObject.configID = (short)(firstMEObject.configID + 1);
                secondMEObject.configID = (short)(secondMEObject.configID - 1);

                mInternal._knxObjects[index] = secondObject;
                mInternal._knxObjects[index + 1] = firstObject;
                mExternal._meObjects[index] = secondMEObject;
                mExternal._meObjects[index + 1] = firstMEObject;
            }
            else
            {
                secondObject = mInternal._knxObjects[index - 1];
                firstObject.configID = (short)(firstObject.configID - 1);
                secondObject.configID = (short)(secondObject.configID + 1);
                secondMEObject = mExternal._meObjects[index - 1];
                firstMEObject.configID = (short)(firstMEObject.configID - 1);
                secondMEObject.configID = (short)(secondMEObject.configID + 1);

                mInternal._knxObjects[index] = secondObject;
                mInternal._knxObjects[index - 1] = firstObject;
                mExternal._meObjects[index] = secondMEObject;
                mExternal._meObjects[index - 1] = firstMEObject;
            }
        }

        #endregion DataGridViewManagement

        #region CheckProject

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure message: KNX parameters,
        /// the number of enabled ME controllers, the license object limit, and then the individual
        /// objects. The result "0" means success.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            string err;
            if (!(CheckKNXParams()))
            {
                return ("Error checking KNX parameters");
            }
            if (!(CheckMEParams()))
            {
                return ("Max Groups number reached!");
            }
            err = CheckLicense();
            if (err == ERROR_MAXOBJECTS)
            {
                return (QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString());
            }
            err = CheckObjects(ref firstError);
            // Success is decided by firstError still being -1 after CheckObjects, not by the
            // string it returned. The value the caller passes in and whatever CheckProjectObjects
            // writes into it therefore decide the outcome.
            if (firstError == -1)
            {
                return ("0");
            }
            return (err);
        }

        /// <summary>
        /// Always passes.
        /// </summary>
        private bool CheckKNXParams()
        {
            return true;
        }

        #endregion CheckProject

        #region OtherFunctions

        /// <summary>
        /// Drops filter and operation references whose id points past the end of mFilters or
        /// mOperations, on both sides. For example, with three filters, ids 0 to 2 stay and id 3 is
        /// removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int index = 0; index < mInternal._knxObjects.Count; index ++)
            {
                var obj = mInternal._knxObjects[index];
                // The loop runs backwards so that RemoveAt does not shift entries that have not
                // been checked yet.
                for (int i = obj.filterIDs.Count; i > 0; i--)
                {
                    if (obj.filterIDs[i - 1].id > (mFilters.Count - 1))
                    {
                        obj.filterIDs.RemoveAt(i - 1);
                    }
                }
                for (int i = obj.operationIDs.Count; i > 0; i--)
                {
                    if (obj.operationIDs[i - 1].id > (mOperations.Count - 1))
                    {
                        obj.operationIDs.RemoveAt(i - 1);
                    }
                }
                // The element is read, changed and written back, so the edited id lists end up
                // stored in the list entry.
                mInternal._knxObjects[index] = obj;
            }

            for (int index = 0; index < mExternal._meObjects.Count; index++)
            {
                var obj = mExternal._meObjects[index];
                for (int i = obj.filterIDs.Count; i > 0; i--)
                {
                    if (obj.filterIDs[i - 1].id > (mFilters.Count - 1))
                    {
                        obj.filterIDs.RemoveAt(i - 1);
                    }
                }
                for (int i = obj.operationIDs.Count; i > 0; i--)
                {
                    if (obj.operationIDs[i - 1].id > (mOperations.Count - 1))
                    {
                        obj.operationIDs.RemoveAt(i - 1);
                    }
                }
                mExternal._meObjects[index] = obj;
            }
        }

        /// <summary>
        /// Embeds the KNX settings form as a child control (TopLevel off, docked to fill,
        /// scrollable). Its change events are routed to the handlers in the EventManagement region.
        /// </summary>
        public override System.Windows.Forms.Form LoadInternalForm()
        {
            frmInternalKNX_HVAC formIntKNX = (frmInternalKNX_HVAC)GetInternalForm();
            formIntKNX.UpdateInfo += UpdateInfoInternal;
            formIntKNX.TopLevel = false;
            formIntKNX.AutoScroll = true;
            formIntKNX.Dock = DockStyle.Fill;
            formIntKNX.UpdateOpMode += UpdateOpMode;
            formIntKNX.UpdateFanSpeed += UpdateFanSpeed;
            formIntKNX.UpdateVanePos += UpdateVanePos;
            formIntKNX.UpdateTempSensor += UpdateTempSensor;
            formIntKNX.SetVanesPosition(true);
            return formIntKNX;
        }

        /// <summary>
        /// Embeds the ME settings form in the same way and connects its group and controller
        /// events. ModifyGroupUpdate goes to ModifyGroupType, which rebuilds signals, while
        /// ModifyGroup and ModifyControllerNoUpdate only store settings.
        /// </summary>
        public override System.Windows.Forms.Form LoadExternalForm()
        {
            frmExternalME formExtMe = (frmExternalME)GetExternalForm();
            formExtMe.UpdateInfo += UpdateInfoExternal;
            formExtMe.ModifyGroup += ModifyGroup;
            formExtMe.ModifyControllerNoUpdate += ModifyControllerNoUpdate;
            formExtMe.EnableGroup += EnableGroup;
            formExtMe.ModifyGroupUpdate += ModifyGroupType;
            formExtMe.ModifyController += ModifyController;
            formExtMe.StopUpdate += StopUpdate;
            formExtMe.SetURCVisible(false);
            formExtMe.TopLevel = false;
            formExtMe.AutoScroll = true;
            formExtMe.Dock = DockStyle.Fill;
            
            return formExtMe;
        }

        /// <summary>
        /// Counts controllers in _g50List that have at least one enabled group. The project fails
        /// when that count exceeds maxControllers. For example, three controllers with groups
        /// enabled in two of them count as 2, which fails if maxControllers is 1.
        /// </summary>
        private bool CheckMEParams()
        {
            int numberControllerEnable = 0;

            foreach (var g50 in mExternal._g50List)
            {
                foreach (var group in g50.groups)
                {
                    if (group.enabled == true)
                    {
                        numberControllerEnable++;
                        // The break stops at the first enabled group, so each controller adds at
                        // most one to the count.
                        break;
                    }
                }
            }
            if (numberControllerEnable > mExternal.maxControllers)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only objects with commEnabled set and returns the first message other than "0".
        /// It returns "0" when every enabled object passes or when none are enabled.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<KNXComObject> enabledCommObjects = mInternal._knxObjects.Where(x => x.commEnabled == true).ToList();
            for (int i = 0; i < enabledCommObjects.Count; i++)
            {
                string aux = mInternal.CheckProjectObjects(enabledCommObjects[i], ref firstError);
                if (aux != "0")
                {
                    return aux;
                }
            }
            return ("0");
        }

        private string CheckLicense()
        {
            return ("OK");
        }

        #endregion RestFunctions

        #region ProtocolSpecificFunctions

        /// <summary>
        /// Parses one received line into an object id and a float value. Up to two trailing CR or
        /// LF characters are stripped first. A line starting with "0" is a KNX reply; any other
        /// line is treated as ME. Any parse failure is logged and reported as id = -1 and value =
        /// -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                    //Delete close and open tag in case we receive a very big string for example temperature
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }


                // The KNX form is "prefix:IIIIAAAA=value;..." with two 4-digit hex fields. The
                // first field is a 1-based index into the enabled KNX objects, the same field
                // CreateAskValueLine writes, and the second is parsed but not used. For example,
                // "0KX:0003ABCD=21.5" gives index 2 and the value 21.5.
                if (line.StartsWith("0")) //It is a KNX Message
                {
                    string[] values = line.Split('=');
                    string cad = values[0].Split(':')[1];
                    // Fewer than 8 hex characters after the colon make Substring throw, which ends
                    // in the catch and returns -1 / -1.
                    int ga = Int32.Parse(cad.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                    //Ignore physical address 
                    int.Parse(cad.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);

                    
                    //0 indexed
                    ga--;

                    id = mInternal._enabledKnxObjects[ga].configID;
                    

                    // An empty value or "f" is reported as 255.
                    if(values[1].Split(';')[0] == "f" || values[1].Split(';')[0] == "")
                    {
                        value = 255f;
                        
                    }
                    else
                    {
                        
                        string aux = values[1].Split(';')[0];
                        if (aux == "inf")
                        {
                            // An "inf" value returns with id already set but value left as the
                            // caller passed it.
                            return;
                        }
                        value = float.Parse(aux, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                   
                }
                else // It is an ME message
                {
                    string[] values = line.Split('=');

                    //Plain reference
                    id = mExternal.ParseMEExternalID(values, true);

                    // On the ME side the whole right-hand part is compared with "f", while the
                    // numeric case parses only the text before the first ';'.
                    if (values[1] == "f")
                    {
                        value = 255f;
                        return;
                    }
                    else
                    {
                        value = float.Parse(values[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        return;
                    }

                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds a write line for a cell. The KNX reader group-address column produces a "0KX:"
        /// line; every other column produces a "1ME:" line for the sorted form of the ME object. An
        /// empty string means nothing should be sent, either because the builder returned empty or
        /// because an exception was logged.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            //Create the message to send to the device

            string line;

            try
            {
                if (columnIndex == (int)eDataGridViewCellType.KNX_READER_GROUP_ADDRESS)
                {
                    // The builder is called twice, once to test for an empty result and once to
                    // build the line, so it must return the same text for the same input.
                    if(JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value) == "")
                    {
                        return "";
                    }
                    line = "0KX:" + JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value);
                }
                else // ME
                {
                    MEObject sortedObject = mExternal.GetSortedObject(mExternal._meObjects[id]);
                    if (JalvirixME.CreateSignalViewerLineNoPrefix(sortedObject, value) == "")
                    {
                        return ("");
                    }
                    line = "1ME:" + JalvirixME.CreateSignalViewerLineNoPrefix(sortedObject, value);

                }
                return (line);
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return ("");
            }
            
        }

        /// <summary>
        /// Builds a read request for one side. For KNX it is "0KX:" plus 4 uppercase hex digits of
        /// xblRealIndex + 1 plus 4 of the sending group address, then "?". For example,
        /// xblRealIndex 10 and address 0x0901 give "0KX:000B0901?". PadLeft only pads, so values
        /// above 0xFFFF produce longer fields.
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string askString;
                if (columnIndex == (int)eDataGridViewCellType.KNX_READER_GROUP_ADDRESS)
                {
                    string indexHex = (xblRealIndex + 1).ToString("X");
                    indexHex = indexHex.PadLeft(4, '0');
                    KNXComObject readerObject = mInternal._knxObjects[objectIndex];
                    string gaHex = readerObject.sendingAddress.address.ToString("X");
                    gaHex = gaHex.PadLeft(4, '0');
                    //The C# enum has always the 0 on the string
                    askString = "0KX:" + indexHex + gaHex + "?";
                }
                else
                {
                    try
                    {
                        // The ME request uses the external id of the sorted object as 8 hex
                        // digits. If that construction throws, the fixed fallback line below is
                        // returned instead of an empty one.
                        string meIDHex = JalvirixME.ConstructMEExternalID(mExternal.GetSortedObject(mExternal._meObjects[objectIndex])).ToString("X");
                        meIDHex = meIDHex.PadLeft(8, '0');
                        askString = "1ME:" + meIDHex + "?";
                    }
                    catch(Exception e)
                    {
                        JalvirixLog.WriteError(e);
                        askString = "SM:FFFFFFFF?;";
                    }
                }
                return askString;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return ("");
            }
        }

        /// <summary>
        /// Builds both read requests for object id at once: index 0 is the KNX request and index 1
        /// is the ME request. Any exception yields two empty strings, so callers can treat empty as
        /// "send nothing".
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] askStrings = new string[2];
                string indexHex, gaHex, meIDHex;
                

                indexHex = (xblRealIndex + 1).ToString("X");
                indexHex = indexHex.PadLeft(4, '0');
                KNXComObject readerObject = mInternal._knxObjects[id];
                gaHex = readerObject.sendingAddress.address.ToString("X");
                gaHex = gaHex.PadLeft(4, '0');
                //The C# enum has always the 0 on the string
                askStrings[0] = "0KX:" + indexHex + gaHex + "?";

                MEObject sortedObject = mExternal.GetSortedObject(mExternal._meObjects[id]);
                // ME objects whose isStatus is false get an empty request, so only status objects
                // are asked for a value.
                if(sortedObject.isStatus == false)
                {
                    askStrings[1] = "";
                }
                else
                {
                    meIDHex = JalvirixME.ConstructMEExternalID(sortedObject).ToString("X");
                    meIDHex = meIDHex.PadLeft(8, '0');
                    askStrings[1] = "1ME:" + meIDHex + "?";
                }
                

                return askStrings;
            }
            catch (Exception e)
            {
                string[] askStrings = new string[2] { "", ""};
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return (askStrings);
                
            }
        }

        #endregion ProtocolSpecificFunctions

        /// <summary>
        /// Loads objects from an imported grid, either appending to the current pair (addSignals)
        /// or replacing it. Each row feeds the KNX extractor from column 0 and the ME extractor
        /// from column mInternal.columnsCount, with the current count as the new object's index.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Copies of both lists are kept so a failure part way through can undo every row added
            // so far.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            mExternal._meObjectsForRestore = mExternal._meObjects.ToList();
            int failedRow = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        failedRow = i;
                        bool isVirtual = false;
                        // In append mode virtual rows are detected by a "-" in cell 12. Replace
                        // mode checks the ME group column instead.
                        if (dgv_excel.Rows[i].Cells[12].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }
                        KNXComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;
                        MEObject meObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._meObjects.Add(meObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._knxObjects.Clear();
                    mExternal._meObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        failedRow = i;
                        bool isVirtual = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_GROUP].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }
                        KNXComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;
                        MEObject meObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._meObjects.Add(meObj);
                        mExternal.objectsCount++;
                    }
                }

                // The counts are reset from the list sizes so they match even if an extractor
                // changed them.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
                this.UpdateSignalsGridView(string.Empty, new EventArgs());
                mInternal._knxObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                if (failedRow == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // failedRow is the zero-based index of the last row started. It stays -1 only
                    // if the failure came before the loop.
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + failedRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Restore the objects as they were before populating
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                // ToList creates new lists here, so clearing the snapshot lists afterwards does
                // not empty the restored objects.
                mExternal._meObjects = mExternal._meObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates an imported row by passing its KNX part and then its ME part to each side's
        /// checker, and returns the more severe result, taking a larger RowValidation value as more
        /// severe. The ME part is skipped once the KNX part is ERROR.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            
            RowValidation rowValidationResult = RowValidation.OK;
            DataGridViewRow dgvr = new DataGridViewRow();

            for (int j = 0; j < columnsInternal; j++)
            {
                DataGridViewCell dgvc = (DataGridViewCell)row.Cells[j].Clone();
                dgvc.Value = row.Cells[j].Value;
                dgvr.Cells.Add(dgvc); // Add() method to fill the row
                // The cells are made editable after copying, so the row checkers receive writable
                // detached cells regardless of the source grid's settings.
                dgvc.ReadOnly = false;
            }
            rowValidationResult = mInternal.CheckThisExcelRow( dgvr, out errorMessage);
            if (rowValidationResult != RowValidation.ERROR)
            {
                dgvr = new DataGridViewRow();
                for (int j = columnsInternal; j < (columnsExternal + columnsInternal); j++)
                {
                    DataGridViewCell dgvc = (DataGridViewCell)row.Cells[j].Clone();
                    dgvc.Value = row.Cells[j].Value;
                    dgvr.Cells.Add(dgvc); // Add() method to fill the row
                    dgvc.ReadOnly = false;
                }
                // When the ME check runs, its message replaces errorMessage even if the KNX result
                // is the one returned.
                RowValidation rowValidationResultME = mExternal.CheckThisExcelRow(dgvr, out errorMessage);
                if (rowValidationResultME > rowValidationResult)
                {
                    return rowValidationResultME;
                }
            }

            return rowValidationResult;
        }

        #region EventManagement

        /// <summary>
        /// Stores the KNX physical address or the extended-address flag from the control that
        /// raised the event, identified by its Name. The project is marked as needing a save only
        /// when the stored value actually changed.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            bool mustUpdate = false;

            switch(c.Name)
            {
                case "tb_physicalAddress":
                    int physicalAddress =JalvirixKNX.ConvertStringToPhysicalKNXAddress(c.Text);
                    if (mInternal.physicalAddress != physicalAddress)
                    {
                        mustUpdate = true;
                    }
                    mInternal.physicalAddress = physicalAddress;
                    break;
                case "cb_useExtAddresses":
                    
                    CheckBox aux = (CheckBox)c;
                    if(mInternal.useExtendedAddresses != aux.Checked)
                    {
                        mustUpdate = true;
                    }
                    mInternal.useExtendedAddresses = aux.Checked;
                    break;
            }

            if(mustUpdate == true)
            {
                this.UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Stores polling period, answer timeout or controller timeout from the NumericUpDown with
        /// the matching name. The (int) cast drops any fractional part, while the comparison uses
        /// the full decimal.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            bool mustUpdate = false;

            switch (c.Name)
            {
                case "nb_pollPeriod":
                    {
                        NumericUpDown aux = (NumericUpDown)c;
                        if((decimal)mExternal.pollPeriod != aux.Value)
                        {
                            mustUpdate = true;
                        }
                        mExternal.pollPeriod = (int)aux.Value;
                        break;
                    }
                case "nb_ansTout":
                    {
                        NumericUpDown aux = (NumericUpDown)c;
                        if ((decimal)mExternal.ansTimeout != aux.Value)
                        {
                            mustUpdate = true;
                        }
                        mExternal.ansTimeout = (int)aux.Value;
                        break;
                    }
                case "nb_conTout":
                    {
                        NumericUpDown aux = (NumericUpDown)c;
                        if ((decimal)mExternal.controllerTimeout != aux.Value)
                        {
                            mustUpdate = true;
                        }
                        mExternal.controllerTimeout = (int)aux.Value;
                        break;
                    }
            }

            if (mustUpdate == true)
            {
                this.UpdateNeedSave(sender, e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// Args carries the controller index, the zero-based group index and a saveConfig flag, and
        /// sender is the updated controller. Enabling adds controller and group signals; disabling
        /// removes them. The grid is refreshed and marked for saving only when saveConfig is set.
        /// </summary>
        private void EnableGroup(object sender, EventArgs e)
        {
            // 1) Update desired group to enable or disable
            // 2) Create signals for the new G50, group and controller if needed

            MyEventArgs arguments = (MyEventArgs)e;
            int selectedController = (int)arguments.Args[0];
            int selectedGroup = (int)arguments.Args[1];
            bool saveConfig = (bool)arguments.Args[2];

            MEController newController = (MEController)sender;

            if (newController.groups[selectedGroup].enabled == true)
            {
                // Enable
                mExternal._g50List[selectedController] = newController; 
                int idController;
                // The first controller's signals start at id 0. Any other controller's signals are
                // placed after all existing ME objects.
                if (selectedController == 0)
                {
                    idController = 0;
                }
                else
                {
                    idController = mExternal._meObjects.Count;
                }
                this.CreateControllerSignals(newController, idController);
                // Group numbers on the objects are 1-based, hence selectedGroup + 1, matching the
                // groupID filter in ModifyGroupType.
                this.CreateGroupSignals(newController, selectedController, selectedGroup + 1);

                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
            }
            else
            {
                // Disable
                this.DeleteGroupSignals(newController, selectedGroup + 1);
                this.DeleteControllerSignals(newController);
            }

            if (saveConfig)
            {
                this.UpdateNeedSave(string.Empty, e);
                this.UpdateSignalsGridView(string.Empty, e);
            }
        }

        /// <summary>
        /// Returns one past the highest configID among ME objects of the controller whose groupID
        /// is below selectedGroup. For example, if those objects reach configID 7, it returns 8.
        /// First throws when there are no such objects.
        /// </summary>
        private int CalculteIdToInsert(int selectedController, int selectedGroup)
        {
            return mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID < selectedGroup).ToList().OrderByDescending(x=>x.configID).First().configID + 1;
        }

        /// <summary>
        /// Stores the edited group only; the signals are left as they are and the project is marked
        /// for saving.
        /// </summary>
        private void ModifyGroup(object sender, EventArgs e)
        {
            MyEventArgs arguments = (MyEventArgs)e;
            MEGroup group = (MEGroup)sender;
            int selectedController = (int)arguments.Args[0];
            int selectedGroup = (int)arguments.Args[1];

            mExternal._g50List[selectedController].groups[selectedGroup] = group;

            this.UpdateNeedSave(string.Empty, e);

        }

        /// <summary>
        /// Stores the edited controller without regenerating signals.
        /// </summary>
        private void ModifyControllerNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs arguments = (MyEventArgs)e;
            MEController g50 = (MEController)sender;
            int selectedController = (int)arguments.Args[0];

            mExternal._g50List[selectedController] = g50;

            this.UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Stores the group and, when it is enabled, rebuilds its signals. A disabled group returns
        /// straight away, without marking the project for saving or refreshing.
        /// </summary>
        private void ModifyGroupType(object sender, EventArgs e)
        {
            MyEventArgs arguments = (MyEventArgs)e;
            MEGroup group = (MEGroup)sender;
            int selectedController = (int)arguments.Args[0];
            int selectedGroup = (int)arguments.Args[1];

            mExternal._g50List[selectedController].groups[selectedGroup] = group;

            if (mExternal._g50List[selectedController].groups[selectedGroup].enabled == false)
            {
                return;
            }

            // Deletion runs in descending configID order because DeleteObject renumbers every
            // later object. For configIDs 5, 6, 7, deleting 5 first would turn 6 into 5, and the
            // next deletion would remove the wrong object.
            List<MEObject> mytList = mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID == (selectedGroup + 1)).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (MEObject obj in mytList)
            {
                this.DeleteObject(obj.configID);
            }
            this.CreateGroupSignals(mExternal._g50List[selectedController], selectedController, selectedGroup + 1);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            this.UpdateSignalsGridView(string.Empty, e);
            this.UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Stores the controller and, when at least one of its groups is enabled, deletes all its
        /// ME objects (highest configID first, for the same renumbering reason as ModifyGroupType).
        /// It then recreates the controller signals and the signals of each enabled group. With no
        /// enabled group it returns without refreshing the grid.
        /// </summary>
        private void ModifyController(object sender, EventArgs e)
        {
            MyEventArgs arguments = (MyEventArgs)e;
            MEController g50 = (MEController)sender;
            int selectedController = (int)arguments.Args[0];

            mExternal._g50List[selectedController] = g50;
            bool atLeastOneGroupEnabled = false;
            int idController;
            foreach (MEGroup group in g50.groups)
            {
                if (group.enabled == true)
                {
                    atLeastOneGroupEnabled = true;
                }
            }
            if(atLeastOneGroupEnabled == false)
            {
                return;
            }
            List<MEObject> mytList = mExternal._meObjects.Where(x => x.g50ID == selectedController).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (MEObject obj in mytList)
            {
                this.DeleteObject(obj.configID);
            }
            if (selectedController == 0)
            {
                idController = 0;
            }
            else
            {
                idController = mExternal._meObjects.Count;
            }
            this.CreateControllerSignals(g50, idController);
            for (int groupIndex = 0; groupIndex < mExternal._g50List[selectedController].groups.Count; groupIndex ++)
            {
                if (mExternal._g50List[selectedController].groups[groupIndex].enabled)
                {
                    this.CreateGroupSignals(mExternal._g50List[selectedController], selectedController, groupIndex + 1);
                }
            }

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            this.UpdateSignalsGridView(string.Empty, e);
            this.UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Applies a new operating-mode setting. Both lists are copied before
        /// InitializeControllersConfig rebuilds the objects, so RestoreUserConfig can carry the
        /// user's earlier settings over to the new objects. Taking the copies after the rebuild
        /// would lose them.
        /// </summary>
        private void UpdateOpMode(object sender, EventArgs e)
        {
            mInternal.operatingModeConfig = (OperatingMode)sender;
            List<KNXComObject> oldKNXObject = mInternal._knxObjects.ToList();
            List<MEObject> oldMEObject = mExternal._meObjects.ToList();
            this.InitializeControllersConfig();
            this.RestoreUserConfig(oldKNXObject, oldMEObject);
        }

        /// <summary>
        /// Same rebuild-and-restore sequence as UpdateOpMode, for the fan-speed setting.
        /// </summary>
        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            mInternal.fanSpeedConfig = (FanSpeed)sender;
            List<KNXComObject> oldKNXObject = mInternal._knxObjects.ToList(); ;
            List<MEObject> oldMEObject = mExternal._meObjects.ToList(); ;
            this.InitializeControllersConfig();
            this.RestoreUserConfig(oldKNXObject, oldMEObject);
        }

        /// <summary>
        /// Same rebuild-and-restore sequence as UpdateOpMode, for the vane-position setting.
        /// </summary>
        private void UpdateVanePos(object sender, EventArgs e)
        {
            mInternal.vanePositionConfig = (VanePosition)sender;
            List<KNXComObject> oldKNXObject = mInternal._knxObjects.ToList(); ;
            List<MEObject> oldMEObject = mExternal._meObjects.ToList(); ;
            this.InitializeControllersConfig();
            this.RestoreUserConfig(oldKNXObject, oldMEObject);
        }

        /// <summary>
        /// Same rebuild-and-restore sequence as UpdateOpMode, for the temperature-sensor setting.
        /// </summary>
        private void UpdateTempSensor(object sender, EventArgs e)
        {
            mInternal.tempSensorConfig = (KNXTempSensor)sender;
            List<KNXComObject> oldKNXObject = mInternal._knxObjects.ToList(); ;
            List<MEObject> oldMEObject = mExternal._meObjects.ToList(); ;
            this.InitializeControllersConfig();
            this.RestoreUserConfig(oldKNXObject, oldMEObject);
        }

        #endregion
    }
}
