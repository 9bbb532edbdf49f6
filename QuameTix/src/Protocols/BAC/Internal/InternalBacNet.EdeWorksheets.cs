/*
 * Writes this device's BACnet data into spreadsheet rows and adds three lookup sheets: state
 * texts, unit texts and object types. Object rows refer to those sheets by number. It also loads
 * the protocol settings from XML, builds grid rows for the BDT entries and checks single cell
 * values by column. FillBACnetData and SetStateTextWorksheet each rebuild the same ordered list of
 * state-text configurations from _bacObjects, so the reference numbers in column 14 of the object
 * sheet match the numbers in column A of State-Texts. The unit and type sheets use the same
 * filters as columns 15 and 4, so every code written there has a matching lookup row. The export
 * methods read devName, devInstance and the object collections, so those must be loaded first, for
 * example by ParseProtocolXML.
 */
using ClosedXML.Excel;
using DotNetBacNetProperties = QuameTix.Protocols.BAC;
using Ookii.Dialogs;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Fills the object sheet with the device row at row 9, then one row per entry of
        /// _bacObjects, _NCList, _calendars, _schedules and _trendLogs, in that order. It then
        /// draws thin borders over columns A to P of all written rows. Only _bacObjects rows get
        /// state-text, unit, relinquish-default and COV-increment values; the other collections get
        /// identity columns and shading only.
        /// </summary>
        private void FillBACnetData(IXLWorksheet worksheet)
        {
            // initialRow goes 0, then 1 after the device row, then 10 after the += 9 below, so the
            // first object lands on row 10, directly under the fixed device row 9.
            int initialRow = 0;
            SetDeviceRow(worksheet);
            initialRow++;

            //Set the stateTexts in parallel
            List<int> actualStatesConfiguration = new List<int>();
            // Collects each distinct state-text configuration in first-seen order: multistate
            // objects add their LutIndex, and binary objects add LutIndex + 100. For example,
            // MV(lut 2), BV(lut 0), MI(lut 2) gives [2, 100]. SetStateTextWorksheet builds the
            // identical list, so positions here are the reference numbers written there.
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                // The +100 offset keeps binary and multistate table numbers apart in one list;
                // SetStateTextWorksheet reads values below 100 as multistate tables and subtracts
                // 100 from the rest to index _binaryStateValues.
                if (_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]) && !actualStatesConfiguration.Contains(_bacObjects[i].LutIndex))
                {
                    actualStatesConfiguration.Add(_bacObjects[i].LutIndex);
                }
                else if (_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsBinary(_bacObjects[i]) && !actualStatesConfiguration.Contains(_bacObjects[i].LutIndex + 100))
                {
                    actualStatesConfiguration.Add(_bacObjects[i].LutIndex + 100);
                }
            }

            // Moves from 1 to 10, the row just below the device row written by SetDeviceRow.
            initialRow += 9;
            for (int i = 0; i < _bacObjects.Count; i++ )
            {
                // Columns 1 and 3 both receive the object name, column 2 the device instance,
                // column 4 the numeric type code (looked up in Object-Types) and column 5 the
                // object's own instance.
                worksheet.Cell(initialRow, 1).Value = _bacObjects[i].Name;
                worksheet.Cell(initialRow, 2).Value = devInstance.ToString();
                worksheet.Cell(initialRow, 3).Value = _bacObjects[i].Name;
                worksheet.Cell(initialRow, 4).Value = ((int)_bacObjects[i].TypeIndex).ToString();
                worksheet.Cell(initialRow, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(initialRow, 5).Value = _bacObjects[i].BacInstance.ToString();
                // Input objects get "N" in the relinquish-default column and all other objects
                // "Y"; every object row gets "Y" for COV increment, whereas the device row gets
                // "N" for both.
                if(JalvirixBACnet.ObjectIsInput(_bacObjects[i]))
                {
                    worksheet.Cell(initialRow, _COL_RELDEFAULT).Value = "N";
                } else {
                    worksheet.Cell(initialRow, _COL_RELDEFAULT).Value = "Y";
                }
                worksheet.Cell(initialRow, _COL_COVINCREMENT).Value = "Y";
                // Writes the object's position in actualStatesConfiguration as its state-text
                // reference. Every multistate object with a LutIndex other than -1 was added to
                // the list by the first loop, so it is always found. With [2, 100] from the
                // example, an MV with lut 2 gets "0" and a BV with lut 0 gets "1".
                if (_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
                {
                    int index = actualStatesConfiguration.FindIndex(delegate (int x)
                    {
                        return x == _bacObjects[i].LutIndex;
                    });
                    worksheet.Cell(initialRow, 14).Value = index.ToString();
                } else if(_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsBinary(_bacObjects[i])) {
                    int index = actualStatesConfiguration.FindIndex(delegate (int x)
                    {
                        return x == _bacObjects[i].LutIndex + 100;
                    });
                    worksheet.Cell(initialRow, 14).Value = index.ToString();
                }
                // Column 14 is shaded for every row, even when it is left empty because the object
                // has no state-text table.
                worksheet.Cell(initialRow, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                // Unit codes -1 and 95 leave column 15 empty; SetUnitsWorksheet skips the same two
                // codes, so every code written here has a row in Unit-Texts.
                if (_bacObjects[i].BacUnits.index != -1 && _bacObjects[i].BacUnits.index != 95)
                {
                    worksheet.Cell(initialRow, 15).Value = _bacObjects[i].BacUnits.index.ToString();
                }
                worksheet.Cell(initialRow, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                initialRow++;
            }
            // Notification classes, calendars, schedules and trend logs follow the _bacObjects
            // rows in this order, each row filling only the identity columns plus the shading of
            // columns 14 and 15.
            for (int i = 0; i < _NCList.Count; i++)
            {
                worksheet.Cell(initialRow, 1).Value = _NCList[i].name;
                worksheet.Cell(initialRow, 2).Value = devInstance.ToString();
                worksheet.Cell(initialRow, 3).Value = _NCList[i].name;
                worksheet.Cell(initialRow, 4).Value = ((int)_NCList[i].typeIndex).ToString();
                worksheet.Cell(initialRow, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(initialRow, 5).Value = _NCList[i].bacInstance.ToString();
                worksheet.Cell(initialRow, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(initialRow, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                initialRow++;
            }
            for (int i = 0; i < _calendars.Count; i++)
            {
                worksheet.Cell(initialRow, 1).Value = _calendars[i].Name;
                worksheet.Cell(initialRow, 2).Value = devInstance.ToString();
                worksheet.Cell(initialRow, 3).Value = _calendars[i].Name;
                worksheet.Cell(initialRow, 4).Value = ((int)_calendars[i].TypeIndex).ToString();
                worksheet.Cell(initialRow, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(initialRow, 5).Value = _calendars[i].BacInstance.ToString();
                worksheet.Cell(initialRow, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(initialRow, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                initialRow++;
            }
            for (int i = 0; i < _schedules.Count; i++)
            {
                worksheet.Cell(initialRow, 1).Value = _schedules[i].Name;
                worksheet.Cell(initialRow, 2).Value = devInstance.ToString();
                worksheet.Cell(initialRow, 3).Value = _schedules[i].Name;
                worksheet.Cell(initialRow, 4).Value = ((int)_schedules[i].TypeIndex).ToString();
                worksheet.Cell(initialRow, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(initialRow, 5).Value = _schedules[i].BacInstance.ToString();
                worksheet.Cell(initialRow, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(initialRow, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                initialRow++;
            }
            for (int i = 0; i < _trendLogs.Count; i++)
            {
                worksheet.Cell(initialRow, 1).Value = _trendLogs[i].Name;
                worksheet.Cell(initialRow, 2).Value = devInstance.ToString();
                worksheet.Cell(initialRow, 3).Value = _trendLogs[i].Name;
                worksheet.Cell(initialRow, 4).Value = ((int)_trendLogs[i].TypeIndex).ToString();
                worksheet.Cell(initialRow, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(initialRow, 5).Value = _trendLogs[i].BacInstance.ToString();
                worksheet.Cell(initialRow, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(initialRow, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                initialRow++;
            }
            // initialRow is one past the last written row. For example, three objects and nothing
            // else fill rows 10 to 12, leaving initialRow at 13 and giving borders over A9:P12;
            // with no objects at all the range is just A9:P9.
            int lastRow = initialRow - 1;

            worksheet.Range("A9:P" + lastRow.ToString()).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A9:P" + lastRow.ToString()).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
        }

        /// <summary>
        /// Writes the device's own row at the fixed row 9, which FillBACnetData's row counting
        /// assumes. The name goes into columns 1, 3 and 6, and the instance into both columns 2 and
        /// 5.
        /// </summary>
        private void SetDeviceRow(IXLWorksheet worksheet)
        {
            worksheet.Cell(9, 1).Value = devName;
            worksheet.Cell(9, 2).Value = devInstance.ToString();
            worksheet.Cell(9, 3).Value = devName;
            // The type code is stored as a number here, while object rows store it as text via
            // ToString.
            worksheet.Cell(9, 4).Value = (int)DotNetBacNetProperties.BacnetType.DEV;
            worksheet.Cell(9, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell(9, 5).Value = devInstance.ToString();
            worksheet.Cell(9, 6).Value = devName;
            worksheet.Cell(9, _COL_RELDEFAULT).Value = "N";
            worksheet.Cell(9, _COL_COVINCREMENT).Value = "N";
            worksheet.Cell(9, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell(9, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }

        /// <summary>
        /// Appends the three lookup sheets the object rows refer to. Each sheet is filled before
        /// AdjustToContents is called, so column widths are measured on the written text.
        /// </summary>
        internal void AddEDEWorksheets(XLWorkbook workBookClosed)
        {
            IXLWorksheet workSheet = workBookClosed.Worksheets.Add("State-Texts");
            this.SetStateTextWorksheet(workSheet);
            workSheet.Columns().AdjustToContents();

            workSheet = workBookClosed.Worksheets.Add("Unit-Texts");
            this.SetUnitsWorksheet(workSheet);
            workSheet.Columns().AdjustToContents();

            workSheet = workBookClosed.Worksheets.Add("Object-Types");
            this.SetObjectTypesWorksheet(workSheet);
            workSheet.Columns().AdjustToContents();
        }

        /// <summary>
        /// Writes the State-Texts sheet: a header row 2, then one row per state-text configuration
        /// from row 3. Column A holds the reference number used in column 14 of the object sheet,
        /// and the texts start in column B.
        /// </summary>
        private void SetStateTextWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1, 1).Value = "#State Text Reference";
            // The table is never narrower than two text columns, which the fixed headers in B and
            // C provide for binary inactive/active texts.
            int maxTextCount = 2;
            List<int> realStatesConfiguration = new List<int>();

            for (int i = 0; i < _bacObjects.Count; i++)
            {
                if (_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]) && !realStatesConfiguration.Contains(_bacObjects[i].LutIndex))
                {
                    realStatesConfiguration.Add(_bacObjects[i].LutIndex);
                }
                else if (_bacObjects[i].LutIndex != -1 && JalvirixBACnet.ObjectIsBinary(_bacObjects[i]) && !realStatesConfiguration.Contains(_bacObjects[i].LutIndex + 100))
                {
                    realStatesConfiguration.Add(_bacObjects[i].LutIndex + 100);
                }
            }

            // Finds the largest ElementsCount among referenced multistate tables. The Count guard
            // skips any index that lies beyond _multiStateValues.
            foreach (int index in realStatesConfiguration)
            {
                if(_multiStateValues.Count > index)
                {
                    if (_multiStateValues[index].ElementsCount > maxTextCount)
                    {
                        maxTextCount = _multiStateValues[index].ElementsCount;
                    }
                }
            }
            worksheet.Cell(2, 1).Value = "#Reference Number";
            worksheet.Cell(2, 2).Value = "Text 1 or Inactive-Text";
            worksheet.Cell(2, 3).Value = "Text 2 or Active-Text";
            worksheet.Range("A2:C2").Style.Font.Bold = true;
            worksheet.Range("A2:C2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            // Adds headers only beyond column C. With maxTextCount 5, c runs 4, 5 and 6, labelled
            // "Text 3" to "Text 5", so texts 1 to 5 occupy columns B to F; with the minimum of 2
            // the loop adds nothing.
            for (int c = 4; c < maxTextCount + 2; c++)
            {
                worksheet.Cell(2, c).Value = "Text " + (c - 1).ToString();
                worksheet.Cell(2, c).Style.Font.Bold = true;
                worksheet.Cell(2, c).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, c).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, c).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            }

            // Row i + 3 holds configuration i, and its column A value i is the same index
            // FillBACnetData writes into column 14.
            for (int i = 0; i < realStatesConfiguration.Count; i++)
            {
                worksheet.Cell(i + 3, 1).Value = i.ToString();
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                // Values below 100 index _multiStateValues directly and write every text from
                // column B on. Others are binary tables at value - 100, writing the inactive text
                // in B and the active text in C.
                if (realStatesConfiguration[i] < 100)
                {
                    for (int j = 0; j < _multiStateValues[realStatesConfiguration[i]].TextsList.Count; j++)
                    {
                        worksheet.Cell(i + 3, j + 2).Value = _multiStateValues[realStatesConfiguration[i]].TextsList[j];
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    }
                } else {
                    worksheet.Cell(i + 3, 2).Value = _binaryStateValues[realStatesConfiguration[i] - 100].InactiveText;
                    worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Value = _binaryStateValues[realStatesConfiguration[i] - 100].ActiveText;
                    worksheet.Cell(i + 3, 3).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                }
            }
        }


        /// <summary>
        /// Builds one unattached grid row per entry of _BDTTable, with cells in this order: enabled
        /// check box, IP, port as text, mask, description. The caller is left to add the rows to a
        /// grid.
        /// </summary>
        internal List<DataGridViewRow> CreateBDTRows()
        {
            List<DataGridViewRow> rowsToAdd = new List<DataGridViewRow>();
            foreach (BacBDTObject obj in _BDTTable)
            {
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewCheckBoxCell check = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell text = new DataGridViewTextBoxCell();
                check.Value = obj.Enabled;
                row.Cells.Add(check);
                // For fixed entries the check box, IP and port cells are read-only, while mask and
                // description stay editable.
                if(obj.FixedBDT)
                {
                    check.ReadOnly = true;
                }
                text.Value = obj.Ip;
                row.Cells.Add(text);
                if (obj.FixedBDT)
                {
                    text.ReadOnly = true;
                }
                // Each column gets its own new cell instance; the variable is reused only as a
                // handle.
                text = new DataGridViewTextBoxCell();
                text.Value = obj.Port.ToString();
                row.Cells.Add(text);
                if (obj.FixedBDT)
                {
                    text.ReadOnly = true;
                }
                text = new DataGridViewTextBoxCell();
                text.Value = obj.Mask;
                row.Cells.Add(text);
                text = new DataGridViewTextBoxCell();
                text.Value = obj.Description;
                row.Cells.Add(text);
                rowsToAdd.Add(row);
            }
            return rowsToAdd;
        }

        /// <summary>
        /// Writes the Unit-Texts sheet: one row per distinct unit code used by _bacObjects, with
        /// the code in column A and its description from JalvirixBACnet in column B.
        /// </summary>
        private void SetUnitsWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1,1).Value = "#Encoding of BACnet Engineering Units";
            worksheet.Cell(2,1).Value = "#Code";
            worksheet.Cell(2,2).Value = "Unit Text";
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
            List<int> listUnits = new List<int>();
            foreach (BACNetSrvObject obj in _bacObjects)
            {
                // Uses the same exclusion of -1 and 95 as column 15 of the object sheet, and
                // Exists keeps each code once.
                if(obj.BacUnits.index != -1 && obj.BacUnits.index != 95 && !listUnits.Exists(delegate(int x)
                {
                    return x == obj.BacUnits.index;
                }
                ))
                {
                    listUnits.Add(obj.BacUnits.index);
                }
            }
            // Sorts codes ascending, so codes collected as 62, 4, 62, 19 are written as 4, 19 and
            // 62 on rows 3 to 5.
            listUnits = listUnits.OrderBy(delegate(int x)
            {
                return x;
            }).ToList();

            for (int i = 0; i < listUnits.Count; i++)
            {
                worksheet.Cell(i + 3, 1).Value = listUnits[i];
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetUnitsDescriptionFromIndex(listUnits[i]);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }

        /// <summary>
        /// Writes the Object-Types sheet: the distinct type codes of the device and of all five
        /// object collections, sorted ascending, with a readable name for each. This covers every
        /// code written in column 4 of the object sheet, including the device row.
        /// </summary>
        private void SetObjectTypesWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1, 1).Value = "#Encoding of BACnet Object Types";
            worksheet.Cell(2, 1).Value = "#Code";
            worksheet.Cell(2, 2).Value = "Object Type";
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.Gold);
            List<int> listTypes = new List<int>();
            //Device is always necessary
            listTypes.Add((int)DotNetBacNetProperties.BacnetType.DEV);
            // Each collection adds only codes not yet present, so a type used by many objects
            // appears once.
            foreach(BACNetSrvObject obj in _bacObjects)
            {
                if (!listTypes.Contains((int)obj.TypeIndex))
                {
                    listTypes.Add((int)obj.TypeIndex);
                }
            }
            foreach (NotificationClassObject obj in _NCList)
            {
                if (!listTypes.Contains((int)obj.typeIndex))
                {
                    listTypes.Add((int)obj.typeIndex);
                }
            }
            foreach (BACCalendar obj in _calendars)
            {
                if (!listTypes.Contains((int)obj.TypeIndex))
                {
                    listTypes.Add((int)obj.TypeIndex);
                }
            }
            foreach (BacSchedule obj in _schedules)
            {
                if (!listTypes.Contains((int)obj.TypeIndex))
                {
                    listTypes.Add((int)obj.TypeIndex);
                }
            }
            foreach (BacTrendLog obj in _trendLogs)
            {
                if (!listTypes.Contains((int)obj.TypeIndex))
                {
                    listTypes.Add((int)obj.TypeIndex);
                }
            }
            // Ascending order, so the device code added first does not necessarily stay on row 3.
            listTypes = listTypes.OrderBy(delegate(int x)
            {
                return x;
            }).ToList();

            for (int i = 0; i < listTypes.Count; i++)
            {
                worksheet.Cell(i + 3, 1).Value = listTypes[i];
                // The stored int is cast back to BacnetType to look up its display name.
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetStringFromBacType((DotNetBacNetProperties.BacnetType)listTypes[i]);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }

        /// <summary>
        /// Loads the protocol settings from a protocol XML node. Plain SelectSingleNode reads are
        /// required elements: a missing one yields null and the InnerText access throws. Values
        /// that Convert cannot parse or that overflow the target type also throw. BACnameLength,
        /// InstanceMode and IncludeBACDescription go through GetInnerTextWithDefault and fall back
        /// to the shown defaults.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            devName = node.SelectSingleNode("DevName").InnerText;
            media = Convert.ToBoolean(node.SelectSingleNode("Media").InnerText);
            autoBacName = Convert.ToBoolean(node.SelectSingleNode("AutoBacName").InnerText);
            maxBacNameLength = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BACnameLength", IntegrationConstants.defaultMaxBACnetNameLength.ToString()));
            password = node.SelectSingleNode("Password").InnerText;
            devInstance = Convert.ToInt32(node.SelectSingleNode("DevInstance").InnerText);
            instanceMode = (BACInstanceMode) Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "InstanceMode", "0"));
            IncludeBACDescription = Convert.ToBoolean(JalvirixXML.GetInnerTextWithDefault(node, "IncludeBACDescription", "False"));

            // BDTTables is read from inside the BACnetIP element, not from the protocol node
            // itself.
            XmlNode child = node.SelectSingleNode("BACnetIP");
            udpPort = Convert.ToUInt16(child.SelectSingleNode("UDPPort").InnerText);
            foreignDevice = Convert.ToBoolean(child.SelectSingleNode("ForeignDevice").InnerText);
            bbmdIP = child.SelectSingleNode("BBMDIP").InnerText;
            // RegistrationTTL, MaxMasters, MaxInfoFrames and Baudrate are parsed as Int16, so text
            // above 32767 throws an OverflowException.
            registrationTTL = Convert.ToInt16(child.SelectSingleNode("RegistrationTTL").InnerText);
            isBBMD = Convert.ToBoolean(child.SelectSingleNode("BBMD").InnerText);
            child = child.SelectSingleNode("BDTTables");
            ParseBDTTables(child);

            child = node.SelectSingleNode("BACnetMSTP");
            maxMasters = Convert.ToInt16(child.SelectSingleNode("MaxMasters").InnerText);
            maxInfoFrames = Convert.ToInt16(child.SelectSingleNode("MaxInfoFrames").InnerText);
            macAddress = Convert.ToInt32(child.SelectSingleNode("MACAddress").InnerText);
            baudRate = Convert.ToInt16(child.SelectSingleNode("Baudrate").InnerText);

            // The multistate, binary, MAP, notification-class, calendar, scheduler and trend-log
            // sections are each handed to their own parse method before the BACnetObject nodes are
            // parsed.
            child = node.SelectSingleNode("MultiStateTextTables");
            ParseMultiStateTables(child);

            child = node.SelectSingleNode("BinaryStateTextTables");
            ParseBinaryStateTables(child);

            child = node.SelectSingleNode("MAPConfiguration");
            ParseMAPStateTables(child);

            child = node.SelectSingleNode("NotificationClasses");
            ParseNotificationClasses(child);

            child = node.SelectSingleNode("BACnetCalendars");
            ParseBACCalendars(child);

            child = node.SelectSingleNode("BACnetSchedulers");
            ParseBACSchedulers(child);

            child = node.SelectSingleNode("BACnetTrendLogs");
            ParseBACTrendLogs(child);

            // The relative path selects only direct BACnetObject children of node; with none, the
            // list is empty.
            XmlNodeList objectNodes = node.SelectNodes("BACnetObject");
            ParseBACObjects(objectNodes);
        }

        /// <summary>
        /// Checks one cell value by column index and returns true with RowValidation.OK, or false
        /// with an error kind and sometimes a message. errorMessage starts empty, and several
        /// failure paths leave it empty. When supplied, args[0] carries the row's BacnetType, which
        /// the state-text, relinquish-default and COV checks use.
        /// </summary>
        public override bool CheckAllowedValue(int colIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "";
            uint obtainedValue;
            float floatValue;
            DotNetBacNetProperties.BacnetType? type;
            // A null or empty args means the type is unknown, which skips every type-dependent
            // rule below.
            if(args != null && args.Count > 0)
            {
                type = ((DotNetBacNetProperties.BacnetType?)args[0]);
            } else {
                type = null;
            }
            switch(colIndex)
            { 
                // Column 1 accepts a bool or a string that TypeUtils.CheckBoolean reads as one.
                case 1:
                    {
                        bool boolValue;
                        List<Type> types = new List<Type>() { typeof(string), typeof(bool) };
                        if (!TypeUtils.CheckBoolean(value, out boolValue, types))
                        {
                            errorMessage = "Invalid value for Enabled/Disabled";
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    }
                    break;
                // An over-long name is only a warning with options, not a format error; the length
                // is counted in bytes against maxBacNameLength.
                case 3:
                    if(!TypeUtils.CheckByteLength((string)value, maxBacNameLength))
                    {
                        errorMessage = String.Format(Properties.Resources.message_BACnetNameExceeds64char, IntegrationConstants.defaultMaxBACnetNameLength);
                        error = RowValidation.WARNING_WITH_OPTIONS;
                        return false;
                    }
                    break;
                // When args is given, the parsed type is appended to it. If the list was empty,
                // that type becomes args[0], which later calls with the same list read as the
                // row's type.
                case 4:
                    if(args != null)
                    {
                        if(!JalvirixBACnet.ValidTypeFromString((string)value, out type))
                        {
                            errorMessage = "Invalid BACType";
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        args.Add(type);
                    }
                    break;
                // Instance numbers must lie from 0 to 4194302.
                case 5:
                    if(!TypeUtils.CheckUInt32((string)value, out obtainedValue, 0, 4194302)) //MAX 22bit instance
                    {
                        errorMessage = QuameTix.Protocols.BAC.External.Resources.col_error_BACInstance;
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                // A units string is rejected only when the lookup's description comes back as
                // "unknown".
                case 6:
                    if(JalvirixBACnet.GetUnitsFromFullString(value.ToString()).description == "unknown")
                    {
                        errorMessage = "Invalid BACnet Units";
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                case 7:
                    TypeUtils.CheckUIntAndDash((string)value, out obtainedValue, 0, 65535);
                    break;
                case 8:
                    // "-" is accepted as the default. Any other string must resolve to a
                    // state-text index, or the check fails with ERROR_COMPATIBILITY.
                    short stateIndex = GetIndexFromString((string)value);
                    if(stateIndex == -1 && (string)value == "-") //been default
                    {
                        error = RowValidation.OK;
                        return true;
                    }
                    if(stateIndex != -1)
                    {
                        // Known types refine the rule: analog types take no state text, binary and
                        // multistate indices must fall inside _binaryStateValues or
                        // _multiStateValues, and any other type is rejected. With an unknown type,
                        // any resolved index passes.
                        if(args != null && type != null)
                        {
                            switch(type.Value)
                            {
                                case DotNetBacNetProperties.BacnetType.AI:
                                case DotNetBacNetProperties.BacnetType.AO:
                                case DotNetBacNetProperties.BacnetType.AV:
                                    error = RowValidation.ERROR_FORMAT;
                                    return false;
                                case DotNetBacNetProperties.BacnetType.BI:
                                case DotNetBacNetProperties.BacnetType.BO:
                                case DotNetBacNetProperties.BacnetType.BV:
                                    if (stateIndex >= _binaryStateValues.Count)
                                    {
                                        error = RowValidation.ERROR_COMPATIBILITY;
                                        return false;
                                    }
                                    break;
                                case DotNetBacNetProperties.BacnetType.MI:
                                case DotNetBacNetProperties.BacnetType.MO:
                                case DotNetBacNetProperties.BacnetType.MV:
                                    if(stateIndex >= _multiStateValues.Count)
                                    {
                                        error = RowValidation.ERROR_COMPATIBILITY;
                                        return false;
                                    }
                                    break;
                                default:
                                    error = RowValidation.ERROR_COMPATIBILITY;
                                    return false;
                            }
                        }
                    } else {
                        error = RowValidation.ERROR_COMPATIBILITY;
                        return false;
                    }
                    break;
                // Column 9 takes an unsigned number from 0 to 65535 or "-".
                case 9:
                    if (!TypeUtils.CheckUIntAndDash((string)value, out obtainedValue, 0, 65535))
                    {
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                // Because switch case labels must be distinct constants, _COL_RELDEFAULT and
                // _COL_COVINCREMENT differ from every literal column handled here. The value must
                // be a float from 0 to 65535 or "-".
                case _COL_RELDEFAULT:
                    if(!TypeUtils.CheckFloatAndDash((string)value, out floatValue, 0, 65535))
                    {
                        errorMessage = "Invalid Relinquish Default value";
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    if (type != null)
                    {
                        // Output types must carry a number and all other types must carry "-": an
                        // AO with "-" fails, and so does an AI with "12".
                        if (JalvirixBACnet.TypeIsOutput((DotNetBacNetProperties.BacnetType)type) && ((string)value).Equals("-"))
                        {
                            errorMessage = "Invalid Relinquish Default value";
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                        if (!JalvirixBACnet.TypeIsOutput((DotNetBacNetProperties.BacnetType)type) && !((string)value).Equals("-"))
                        {
                            errorMessage = "Invalid Relinquish Default value";
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    }
                    break;
                // Analog types need a number and other known types need "-". After that, analog
                // values are limited to 0 to 65535, and non-analog or unknown types fall back to
                // the float-or-dash check.
                case _COL_COVINCREMENT:
                    if(!TypeUtils.CheckFloatAndDash((string)value, out floatValue, 0, 65535))
                    {
                        errorMessage = "Invalid COV value";
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    if (type != null)
                    {
                        if (JalvirixBACnet.TypeIsAnalog((DotNetBacNetProperties.BacnetType)type))
                        {
                            if (!TypeUtils.CheckFloat((string)value, out floatValue, 0, float.MaxValue))
                            {
                                errorMessage = "Invalid COV value";
                                error = RowValidation.ERROR_FORMAT;
                                return false;
                            }
                        } else {
                            if(((string)value != "-"))
                            {
                                errorMessage = "Invalid COV value";
                                error = RowValidation.ERROR_FORMAT;
                                return false;
                            }
                        }
                    }
                    // The first analog check allows up to float.MaxValue, so this range check sets
                    // the real limit: an AV with "70000" passes above but fails here.
                    if (type != null && JalvirixBACnet.TypeIsAnalog((DotNetBacNetProperties.BacnetType)type))
                    {
                        if (!TypeUtils.CheckFloat((string)value, out floatValue, 0, 65535))
                        {
                            errorMessage = "Invalid COV value";
                            error = RowValidation.ERROR_FORMAT;
                            return false;
                        }
                    } else if (!TypeUtils.CheckFloatAndDash((string)value, out floatValue, 0, 65535))
                    {
                        errorMessage = "Invalid COV value";
                        error = RowValidation.ERROR_FORMAT;
                        return false;
                    }
                    break;
                // Columns 0 and 2 are accepted without any check.
                case 0:
                case 2:
                    break;
                default:
                    //Values that shouldn't be received
                    error = RowValidation.ERROR_FORMAT;
                    return false;
            }
            // Reached by every column whose checks passed, including column 7, whose check result
            // is not used.
            error = RowValidation.OK;
            return true;
        }
    }
}
