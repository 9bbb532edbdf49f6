/*
 * Exports the enabled PROFINET objects of an ExternalPrt to an Excel workbook with three sheets:
 * input cyclic data, output cyclic data and acyclic data. GenerateReport creates a fresh workbook
 * and has each Generate…Report helper add and fill its sheet. It saves the workbook only after all
 * three helpers return true. Each sheet gets a styled header row from a Write…Columns method and
 * data rows from a Write…Data method, with every second data row shaded. Object names come from a
 * separate list that must stay index-aligned with _enabledPRTObjects.
 */
using System;
using System.Collections.Generic;
using ClosedXML;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix;
using QuameTix.Protocols.PRT.External;

namespace QuameTix.Protocols.PRT
{
    class ProfinetReport
    {
        /// <summary>
        /// Only its _enabledPRTObjects collection is read, and it is read again on every call, so
        /// changes made between calls show up in the next report.
        /// </summary>
        ExternalPrt _externalPRT;
        String _filePath;
        /// <summary>
        /// Replaced by a new workbook on each GenerateReport call, so sheets from an earlier call
        /// never carry over; the Generate…Report helpers need it set first.
        /// </summary>
        private XLWorkbook _excelBook;
        /// <summary>
        /// Entry i names enabled object i. The list needs at least as many entries as there are
        /// enabled objects; otherwise indexing throws inside the try and the call ends with
        /// ERROR_UNKNOWN.
        /// </summary>
        List<String> _objectNames;
        readonly XLColor _colHeaderColor = XLColor.FromArgb(JalvirixOem.CorporativeColor.ToArgb());


        public ProfinetReport(ExternalPrt protocol, List<string> objectNames)
        {
            _externalPRT = protocol;
            _objectNames = objectNames;
        }


        /// <summary>
        /// Every return path sets error. A null path gives ERROR_INVALID_FILE before any workbook
        /// is built, and any exception, including one from SaveAs, is logged and mapped to
        /// ERROR_UNKNOWN.
        /// </summary>
        public bool GenerateReport(string filePath, out PrtReport_Error error)
        {
            _filePath = filePath;

            try
            {
                if (_filePath == null)
                {
                    error = PrtReport_Error.ERROR_INVALID_FILE;
                    return false;
                }
                _excelBook = new XLWorkbook();

                // The call order fixes the sheet order in the saved file: input, output, then
                // acyclic.
                if (!GenerateInputCyclicReport())
                {
                    error = PrtReport_Error.ERROR_GENERATE_XLS;
                    return false;
                }
                if (!GenerateOutputCyclicReport())
                {
                    error = PrtReport_Error.ERROR_GENERATE_XLS;
                    return false;
                }
                if (!GenerateAcyclicReport())
                {
                    error = PrtReport_Error.ERROR_GENERATE_XLS;
                    return false;
                }
                // Nothing is written to disk until all three sheets are built; an early false
                // return leaves the workbook unsaved.
                _excelBook.SaveAs(_filePath);

            }

            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                error = PrtReport_Error.ERROR_UNKNOWN;
                return false;

            }
            error = PrtReport_Error.NO_ERROR;
            return true;
        }


        /// <summary>
        /// Every enabled object gets a row here, cyclic or not, so this sheet lists the whole set
        /// and the Access column tells the objects apart.
        /// </summary>
        private bool GenerateAcyclicReport()
        {
            IXLWorksheet excelSheet = _excelBook.Worksheets.Add("Acyclic data");

            excelSheet.Name = "Acyclic data";

            WriteAcyclicColumns(ref excelSheet);
            WriteAcyclicData(ref excelSheet);

            return true;
        }
        /// <summary>
        /// Each header cell gets a width of 50, but once a data row exists, AdjustToContents in
        /// WriteAcyclicData refits the column, so 50 remains only when no objects are enabled.
        /// </summary>
        private void WriteAcyclicColumns(ref IXLWorksheet excelSheet)
        {
            excelSheet.Cell(1, 1).Value = "Name";
            excelSheet.Cell(1, 1).Style.Font.Bold = true;
            excelSheet.Cell(1, 1).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 1).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 1).Style.Fill.BackgroundColor = _colHeaderColor;

            excelSheet.Cell(1, 2).Value = "Element Size (bytes)";
            excelSheet.Cell(1, 2).Style.Font.Bold = true;
            excelSheet.Cell(1, 2).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 2).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 2).Style.Fill.BackgroundColor = _colHeaderColor;

            excelSheet.Cell(1, 3).Value = "PROFINET Index";
            excelSheet.Cell(1, 3).Style.Font.Bold = true;
            excelSheet.Cell(1, 3).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 3).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 3).Style.Fill.BackgroundColor = _colHeaderColor;

            excelSheet.Cell(1, 4).Value = "Access";
            excelSheet.Cell(1, 4).Style.Font.Bold = true;
            excelSheet.Cell(1, 4).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 4).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 4).Style.Fill.BackgroundColor = _colHeaderColor;
        }

        /// <summary>
        /// Row i + 2 holds enabled object i, which leaves row 1 for the headers.
        /// </summary>
        private void WriteAcyclicData(ref IXLWorksheet excelSheet)
        {
            for (int i = 0; i < _externalPRT._enabledPRTObjects.Count; i++)
            {
                excelSheet.Cell(i + 2, 1).Value = _objectNames[i];
                excelSheet.Cell(i + 2, 1).WorksheetColumn().AdjustToContents();

                excelSheet.Cell(i + 2, 2).Value = JalvirixAb.GetBytesLengthStringFromType(_externalPRT._enabledPRTObjects[i].dataType);
                excelSheet.Cell(i + 2, 2).WorksheetColumn().AdjustToContents();

                // The index is the 1-based position in the full enabled list: the third enabled
                // object gets 3 even if the first two are cyclic.
                excelSheet.Cell(i + 2, 3).Value = i + 1;
                excelSheet.Cell(i + 2, 3).WorksheetColumn().AdjustToContents();

                // The access text depends on both direction and the cyclic flag, because this
                // sheet mixes cyclic and acyclic objects.
                excelSheet.Cell(i + 2, 4).Value = JalvirixPrt.GetDirectionString(_externalPRT._enabledPRTObjects[i].direction, _externalPRT._enabledPRTObjects[i].isCyclic);
                excelSheet.Cell(i + 2, 4).WorksheetColumn().AdjustToContents();

                // Odd i shades sheet rows 3, 5, 7 and so on, so stripes alternate starting below
                // the first data row.
                if (i % 2 != 0)
                {
                    excelSheet.Range(i + 2, 1, i + 2, 4).Style.Fill.BackgroundColor = XLColor.FromArgb(0xccdefc);
                }
            }
        }

        /// <summary>
        /// Shares its column layout with the output sheet and differs only in the direction passed
        /// to WriteCyclicData.
        /// </summary>
        private bool GenerateInputCyclicReport()
        {
            IXLWorksheet excelSheet = _excelBook.Worksheets.Add("Input Cyclic data");

            excelSheet.Name = "Input Cyclic data";

            WriteCyclicColumns(ref excelSheet);
            WriteCyclicData(ref excelSheet, PrtDirection.INPUT);

            return true;
        }

        private bool GenerateOutputCyclicReport()
        {
            IXLWorksheet excelSheet = _excelBook.Worksheets.Add("Output Cyclic data");

            excelSheet.Name = "Output Cyclic data";

            WriteCyclicColumns(ref excelSheet);
            WriteCyclicData(ref excelSheet, PrtDirection.OUTPUT);

            return true;
        }

        private void WriteCyclicColumns(ref IXLWorksheet excelSheet)
        {
            excelSheet.Cell(1, 1).Value = "Transaction Name";
            excelSheet.Cell(1, 1).Style.Font.Bold = true;
            excelSheet.Cell(1, 1).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 1).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 1).Style.Fill.BackgroundColor = _colHeaderColor;

            excelSheet.Cell(1, 2).Value = "Element Size (bytes)";
            excelSheet.Cell(1, 2).Style.Font.Bold = true;
            excelSheet.Cell(1, 2).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 2).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 2).Style.Fill.BackgroundColor = _colHeaderColor;

            excelSheet.Cell(1, 3).Value = "Absolute Range [Byte].[Bit]";
            excelSheet.Cell(1, 3).Style.Font.Bold = true;
            excelSheet.Cell(1, 3).WorksheetColumn().Width = 50;
            excelSheet.Cell(1, 3).Style.Font.FontColor = XLColor.White;
            excelSheet.Cell(1, 3).Style.Fill.BackgroundColor = _colHeaderColor;
        }

        /// <summary>
        /// First collects the matching cyclic objects and their names into two aligned lists, then
        /// writes them densely from row 2. Rows follow the filtered position: with enabled objects
        /// [A input, B output, C input], the input sheet puts A in row 2 and C in row 3.
        /// </summary>
        private void WriteCyclicData(ref IXLWorksheet excelSheet, PrtDirection direction)
        {
            List<PrtObject> objectsConsidered = new List<PrtObject>();
            List<String> objectNamesConsidered = new List<String>();

            for (int i = 0; i < _externalPRT._enabledPRTObjects.Count; i++)
            {
                if (_externalPRT._enabledPRTObjects[i].isCyclic && (_externalPRT._enabledPRTObjects[i].direction == direction))
                {
                    objectsConsidered.Add(_externalPRT._enabledPRTObjects[i]);
                    objectNamesConsidered.Add(_objectNames[i]);
                }
            }

            for (int i = 0; i < objectsConsidered.Count; i++)
            {
                excelSheet.Cell(i + 2, 1).Value = objectNamesConsidered[i];
                excelSheet.Cell(i + 2, 1).WorksheetColumn().AdjustToContents();

                // The leading apostrophe is Excel's text marker, so the size string is kept as
                // text.
                excelSheet.Cell(i + 2, 2).Value = "'" + JalvirixAb.GetBytesLengthStringFromType(objectsConsidered[i].dataType);
                excelSheet.Cell(i + 2, 2).WorksheetColumn().AdjustToContents();

                // Stays empty for any direction other than INPUT or OUTPUT; the callers only pass
                // those two.
                String absoluteRange = "";

                switch (direction)
                {
                    case PrtDirection.INPUT:
                        absoluteRange = objectsConsidered[i].inputByteOffset.ToString();
                        // Only 1-bit objects get a bit suffix: an input bit at byte 4, bit 3 reads
                        // "4.3", while a UINT16 at byte 6 reads just "6".
                        if (objectsConsidered[i].dataType == AbDataType.ABP_BIT1)
                        {
                            absoluteRange += "." + objectsConsidered[i].inputBitOffset;
                        }
                        break;
                    case PrtDirection.OUTPUT:
                        absoluteRange = objectsConsidered[i].outputByteOffset.ToString();
                        if (objectsConsidered[i].dataType == AbDataType.ABP_BIT1)
                        {
                            absoluteRange += "." + objectsConsidered[i].outputBitOffset;
                        }
                        break;
                }

                // The text marker keeps a value like "4.3" from being stored as a decimal number.
                excelSheet.Cell(i + 2, 3).Value = "'" + absoluteRange;
                excelSheet.Cell(i + 2, 3).WorksheetColumn().AdjustToContents();

                if (i % 2 != 0)
                {
                    excelSheet.Range(i + 2, 1, i + 2, 3).Style.Fill.BackgroundColor = XLColor.FromArgb(0xccdefc);
                }
            }
        }
    }
}
