/*
 * Reads an EDE spreadsheet's "EDE" sheet with ClosedXML in two steps. ImportDeviceFromEDE finds
 * the device row and fills a default device with its instance and name. ExtractObjectsFromEDEFile
 * then collects the rows that belong to that device instance as EdeObject records. The second call
 * reads _bacnetDevice.RecipientInstance, so it needs a prior import; without one it returns false
 * with IMPORT_OBJECT.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;

namespace QuameTix.Protocols.BAC.External
{
    public class EdeFileParser
    {
        private BACnetDevice _bacnetDevice;
        private List<EdeObject> _edeBacObjects;

        public BACnetDevice BacnetDevice
        {
            get { return _bacnetDevice; }
        }
        public List<EdeObject> EdeBacObjects
        {
            get { return _edeBacObjects; }
        }

        public EdeFileParser()
        {
            _edeBacObjects = new List<EdeObject>();
        }

        /// <summary>
        /// Scans from row 9 for a row whose column 4 holds the number 8, and takes column 2 as the
        /// device instance and column 1 as the name; a later matching row overwrites an earlier
        /// one. Any exception, such as a missing file or sheet, returns false with IMPORT_DEVICE.
        /// </summary>
        public bool ImportDeviceFromEDE(string fileName, out EdeFileParserError err)
        {
            try
            {
                _bacnetDevice = JalvirixBACnet.CreateDefaultDevice();

                IXLWorksheet worksheet = new XLWorkbook(fileName).Worksheet("EDE");
                var range = worksheet.RangeUsed();
                int i;

                //Device is located in #9 row in EDE files. Both to EDE-E and EDE-D
                for (i = 9; i < range.RowCount(); i++)
                {
                    var rowNumber = (range.Cell(i, 4).Value).ToString();
                    if (Int32.TryParse(rowNumber, out int explorerType))                    
                    {
                        if (explorerType == 8)
                        {
                            _bacnetDevice.RecipientInstance = Convert.ToInt32(range.Row(i).Cell(2).Value);
                            _bacnetDevice.Name = (range.Row(i).Cell(1).Value).ToString();
                            _bacnetDevice.Index = 0;
                        }
                    }
                }
            }
            catch
            {
                err = EdeFileParserError.IMPORT_DEVICE;
                return false;
            }

            err = EdeFileParserError.OK;
            return true;
        }

        /// <summary>
        /// Rebuilds the list from rows whose column 2 equals the imported device instance and whose
        /// type is supported by the BACnet server. Column 3 gives the name and column 5 the
        /// instance, and every object gets the caller's deviceIndex.
        /// </summary>
        public bool ExtractObjectsFromEDEFile(string fileName, int deviceIndex, out EdeFileParserError err)
        {
            try
            {
                _edeBacObjects = new List<EdeObject>();

                IXLWorksheet worksheet = new XLWorkbook(fileName).Worksheet("EDE");
                var range = worksheet.RangeUsed();

                for (int i = 9; i <= range.RowCount(); i++)
                {
                    var rowNumber = (worksheet.Row(i).Cell(2).Value).ToString();

                    if (Int32.TryParse(rowNumber, out int deviceNum))
                    {
                        BacnetType type = GetTypeFromEDECell((worksheet.Row(i).Cell(4).Value).ToString());

                        if (deviceNum == _bacnetDevice.RecipientInstance && JalvirixBACnet.TypeSupportedBACnetServer(type))
                        {

                            EdeObject tmp = new EdeObject();

                            tmp.Name = (range.Row(i).Cell(3).Value).ToString();
                            tmp.Instance = Convert.ToInt32(worksheet.Row(i).Cell(5).Value);
                            tmp.Type = type;
                            tmp.DeviceIndex = deviceIndex;

                            _edeBacObjects.Add(tmp);
                        }
                    }                    
                }
            }
            catch
            {
                err = EdeFileParserError.IMPORT_OBJECT;
                return false;
            }

            err = EdeFileParserError.OK;
            return true;
        }

        /// <summary>
        /// Takes a plain number, or otherwise the part before the first slash; "3" and "3/x" both
        /// give type 3, and text with no leading number gives 0.
        /// </summary>
        private BacnetType GetTypeFromEDECell(string cellValue)
        {
            int _typeIndex = 0;

            if (Int32.TryParse(cellValue, out _typeIndex))
                return (BacnetType)_typeIndex;

            var typePart = cellValue.Split('/')[0];
            Int32.TryParse(typePart, out _typeIndex);

            return (BacnetType)_typeIndex;
        }
    }
}
