/*
 * Reads an EDE workbook through ClosedXML, looking only at the worksheet named "EDE" from row 9
 * onward. ImportDeviceFromEDE must run first, because it fills in the device whose instance number
 * ExtractObjectsFromEDEFile then matches against column 2 to pick that device's objects. Each
 * public method returns false with an error code instead of throwing. GetTypeFromEDECell turns the
 * text of the type column into a BACNetType.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using static QuameTix.Protocols.BAC.External.BACnetDevice;

namespace QuameTix.Protocols.BAC.External
{
    public class EDEFileParser
    {
        private BACnetDevice _bacnetDevice;
        private List<EDEObject> _bacObjects;

        public BACnetDevice BacnetDevice
        {
            get { return _bacnetDevice; }
        }

        public List<EDEObject> BacObjects
        {
            get { return _bacObjects; }
           
        }

        public EDEFileParser()
        {
        }

        /// <summary>
        /// Import Device
        /// </summary>
        public bool ImportDeviceFromEDE(string fileName, out EDE_FILE_PARSER_ERROR err)
        {
            try
            {
                // Starts from a default device, so if no DEVICE row is found the default values
                // stay in place; when several DEVICE rows exist, the last one wins.
                _bacnetDevice = JalvirixBACnet.CreateDefaultDevice(null);

                var workBookClosed = new XLWorkbook(fileName);
                var worksheet = workBookClosed.Worksheet("EDE");
                var range = worksheet.RangeUsed();

                for (var i = 9; i < range.RowCount(); i++) //Start on row 9 
                {
                    int deviceType = 0;
                    if (int.TryParse(range.Cell(i, 4).Value.ToString(), out deviceType))
                    {
                        // Column 4 holds the object type; a DEVICE row supplies the device name
                        // from column 1 and its instance number from column 2.
                        if (deviceType == (int) BACNetType.DEVICE)
                        {
                            //Found a device
                            _bacnetDevice.recipientInstance = System.Convert.ToInt32(range.Row(i).Cell(2).Value);
                            _bacnetDevice.name = range.Row(i).Cell(1).Value.ToString();
                            _bacnetDevice.index = 0;
                        }
                    }
                    
                }
            }
            catch
            {
                // Any exception, such as a missing file, a missing "EDE" sheet or a non-numeric
                // instance cell, ends the import here.
                err = EDE_FILE_PARSER_ERROR.IMPORT_DEVICE;
                return false;
            }
            
            err = EDE_FILE_PARSER_ERROR.OK;
            return true;
        }
        /// <summary>
        /// Extract Objects
        /// </summary>
        public bool ExtractObjectsFromEDEFile(string fileName, int deviceIndex, out EDE_FILE_PARSER_ERROR err)
        {
            try
            {
                // Each call replaces the previous list; if a later row throws, BacObjects keeps
                // the objects added before the failure.
                _bacObjects = new List<EDEObject>();

                var workBookClosed = new XLWorkbook(fileName);
                var worksheet = workBookClosed.Worksheet("EDE");
                var range = worksheet.RangeUsed();

                for (var i = 9; i <= range.RowCount(); i++) //Start on row 9
                {
                    int deviceInstance = 0;
                    if (int.TryParse(worksheet.Row(i).Cell(2).Value.ToString(), out deviceInstance))
                    {
                        var objType = GetTypeFromEDECell(worksheet.Row(i).Cell(4).Value.ToString());
                        // Without a prior ImportDeviceFromEDE call, _bacnetDevice is null, so this
                        // line throws and the method returns IMPORT_OBJECT.
                        if (deviceInstance==_bacnetDevice.recipientInstance && JalvirixBACnet.TypeSupportedBACnetServer(objType))
                        {
                            EDEObject bacObject = new EDEObject();
                            bacObject.bacName = (range.Row(i).Cell(3).Value.ToString());
                            bacObject.instance = System.Convert.ToInt32(worksheet.Row(i).Cell(5).Value);
                            bacObject.type = objType;
                            bacObject.devIndex = deviceIndex;
                            _bacObjects.Add(bacObject);
                        }
                    }
                }
            }
            catch
            {
                err = EDE_FILE_PARSER_ERROR.IMPORT_OBJECT;
                return false;
            }
            err = EDE_FILE_PARSER_ERROR.OK;
            return true;
        }

        /// <summary>
        /// Get BACNET type from EDE file cell
        /// </summary>
        private BACNetType GetTypeFromEDECell(string cellValue)
        {
            int type = 0;
            // Accepts a plain number or the part before the first slash, so "3/x" gives type 3;
            // when both parses fail, TryParse has left type at 0, and type 0 is returned.
            if (int.TryParse(cellValue, out type))
            {
                return (BACNetType) type;
            }
            if (int.TryParse(cellValue.Split('/')[0], out type))
            {
                return (BACNetType) type;
            }
           
            return (BACNetType) type;
        }


    }
}
