using System;
using System.Collections.Generic;
using ClosedXML;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.Protocols.PRT.External;

namespace QuameTix.Protocols.PRT
{
    class ProfinetTagGenerator
    {
        ExternalPrt _externalPRT;
        String _filePath;
        XLWorkbook _excelBook;
        /// <summary>
        /// Set in GenerateFile before GenerateTAGColumns and GenerateTAGData run. Both write
        /// through it, so neither can run before GenerateFile has set it.
        /// </summary>
        IXLWorksheet _worksheet;
        /// <summary>
        /// Index-aligned with _externalPRT._enabledPRTObjects: entry i names enabled object i.
        /// </summary>
        List<String> _objectNames;
        readonly XLColor _colHeaderColor = XLColor.FromArgb(JalvirixOem.CorporativeColor.ToArgb());


        public ProfinetTagGenerator(ExternalPrt protocol, List<string> objectNames)
        {
            _externalPRT = protocol;
            _objectNames = objectNames;
        }

        /// <summary>
        /// A null path returns ERROR_INVALID_FILE before any workbook exists. Otherwise a new
        /// workbook replaces any earlier one, so each call writes a complete file from scratch.
        /// </summary>
        public bool GenerateFile(string filePath, out PrtTagGeneratorError error)
        {
            _filePath = filePath;

            try
            {
                if (_filePath == null)
                {
                    error = PrtTagGeneratorError.ERROR_INVALID_FILE;
                    return false;
                }
                _excelBook = new XLWorkbook();
                _worksheet = _excelBook.Worksheets.Add("PLC Tags");

                _worksheet.Name = "PLC Tags";

                if (!GenerateTAGColumns())
                {
                    error = PrtTagGeneratorError.ERROR_GENERATE_XLS;
                    return false;
                }
                if (!GenerateTAGData())
                {
                    error = PrtTagGeneratorError.ERROR_GENERATE_XLS;
                    return false;
                }
                _excelBook.SaveAs(_filePath);

            }

            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                error = PrtTagGeneratorError.ERROR_UNKNOWN;
                return false;

            }
            error = PrtTagGeneratorError.NO_ERROR;
            return true;

        }

        private bool GenerateTAGColumns()
        {
            _worksheet.Cell(1, 1).Value = "Name";
            _worksheet.Cell(1, 2).Value = "Path";
            _worksheet.Cell(1, 3).Value = "Data Type";
            _worksheet.Cell(1, 4).Value = "Logical Address";
            _worksheet.Cell(1, 5).Value = "Comment";
            _worksheet.Cell(1, 6).Value = "Hmi Visible";
            _worksheet.Cell(1, 7).Value = "Hmi Accessible";
            _worksheet.Cell(1, 8).Value = "Hmi Writeable";
            _worksheet.Cell(1, 9).Value = "Typeobject ID";
            _worksheet.Cell(1, 10).Value = "Version ID";

            return true;
        }

        /// <summary>
        /// counter is the next free sheet row and carries across both passes, so outputs continue
        /// where inputs stop. For example, three inputs take rows 2 to 4 and two outputs then take
        /// rows 5 and 6. Acyclic objects get no row.
        /// </summary>
        private bool GenerateTAGData()
        {
            List<PrtObject> objectsConsidered = new List<PrtObject>();
            List<String> objectNamesConsidered = new List<String>();

            int counter = 2;

            for (int i = 0; i < _externalPRT._enabledPRTObjects.Count; i++)
            {
                if (_externalPRT._enabledPRTObjects[i].isCyclic && (_externalPRT._enabledPRTObjects[i].direction == PrtDirection.INPUT))
                {
                    objectsConsidered.Add(_externalPRT._enabledPRTObjects[i]);
                    objectNamesConsidered.Add(_objectNames[i]);
                }
            }
            for (int i = 0; i < objectsConsidered.Count; i++)
            {
                CreateObjectRow(objectsConsidered[i], objectNamesConsidered[i], counter);
                counter++;
            }

            // The lists are emptied and reused so the output pass does not repeat the input
            // objects.
            objectsConsidered.Clear();
            objectNamesConsidered.Clear();

            for (int i = 0; i < _externalPRT._enabledPRTObjects.Count; i++)
            {
                if (_externalPRT._enabledPRTObjects[i].isCyclic && (_externalPRT._enabledPRTObjects[i].direction == PrtDirection.OUTPUT))
                {
                    objectsConsidered.Add(_externalPRT._enabledPRTObjects[i]);
                    objectNamesConsidered.Add(_objectNames[i]);
                }
            }
            for (int i = 0; i < objectsConsidered.Count; i++)
            {
                CreateObjectRow(objectsConsidered[i], objectNamesConsidered[i], counter);
                counter++;
            }


            return true;
        }

        /// <summary>
        /// Columns 5, 9 and 10 are written empty. The three HMI flags are always the text "true",
        /// with the apostrophe keeping it as text rather than a boolean.
        /// </summary>
        private void CreateObjectRow(PrtObject obj, string name, int rowCounter)
        {
            _worksheet.Cell(rowCounter, 1).Value = "Tag_" + name;
            _worksheet.Cell(rowCounter, 1).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 2).Value = "IBOX-BAC-PRT";
            _worksheet.Cell(rowCounter, 2).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 3).Value = GetDatatypeDescriptionString(obj.dataType);
            _worksheet.Cell(rowCounter, 3).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 4).Value = GetLogicalAddressString(obj);
            _worksheet.Cell(rowCounter, 4).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 5).Value = "";
            _worksheet.Cell(rowCounter, 5).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 6).Value = "'true";
            _worksheet.Cell(rowCounter, 6).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 7).Value = "'true";
            _worksheet.Cell(rowCounter, 7).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 8).Value = "'true";
            _worksheet.Cell(rowCounter, 8).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 9).Value = "";
            _worksheet.Cell(rowCounter, 9).WorksheetColumn().AdjustToContents();

            _worksheet.Cell(rowCounter, 10).Value = "";
            _worksheet.Cell(rowCounter, 10).WorksheetColumn().AdjustToContents();
        }

        private object GetLogicalAddressString(PrtObject obj)
        {
            String address = "%";
            int byteAddress;
            int bitAddress;

            switch (obj.direction)
            {
                case PrtDirection.INPUT:
                    byteAddress = obj.inputByteOffset;
                    bitAddress = obj.inputBitOffset;
                    address += "I";
                    break;
                case PrtDirection.OUTPUT:
                // Any direction that is not INPUT is addressed as an output.
                default:
                    byteAddress = obj.outputByteOffset;
                    bitAddress = obj.outputBitOffset;
                    address += "Q";
                    break;
            }

            switch (obj.dataType)
            {
                case AbDataType.ABP_UINT16:
                    address += "W" + byteAddress;
                    break;
                case AbDataType.ABP_FLOAT:
                    address += "D" + byteAddress;
                    break;
                case AbDataType.ABP_BIT1:
                    address += byteAddress + "." + bitAddress;
                    break;
            }
            return address;
        }

        /// <summary>
        /// Maps the three data types that GetLogicalAddressString also handles to PLC type names;
        /// any other type gets an empty string.
        /// </summary>
        private string GetDatatypeDescriptionString(AbDataType dataType)
        {
            switch (dataType)
            {
                case AbDataType.ABP_UINT16:
                    return "Int";
                case AbDataType.ABP_FLOAT:
                    return "Real";
                case AbDataType.ABP_BIT1:
                    return "Bool";
                default:
                    return "";
            }

        }
    }
}
