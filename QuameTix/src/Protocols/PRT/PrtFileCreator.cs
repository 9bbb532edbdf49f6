/*
 * Writes a single-sheet PROFINET summary workbook: a header block in rows 1 to 4, then a table
 * from row 6 with one row per enabled object. GenerateReport fills the sheet through
 * WriteReportHeader and then WriteRportTable, sizes all columns once both are done, and saves to
 * the path given to the constructor. Around the slower steps it sets the wait cursor and processes
 * pending window messages. Any exception is logged and reported as ERROR_UNKNOWN.
 */
using System;
using ClosedXML;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.Protocols.PRT;
using QuameTix;
using QuameTix.Protocols.PRT.External;


namespace QuameTix.Protocols.PRT
{
    partial class PRTFileCreator
    {
        ExternalPrt _externalPRT;
        /// <summary>
        /// Only its ToString() text is used, in the report header.
        /// </summary>
        Internal_Protocol _intProtocol;
        String _filePath;

        public PRTFileCreator(ExternalPrt prtProtocol, Internal_Protocol intProtocol, String filePath)
        {
            _filePath = filePath;
            _externalPRT = prtProtocol;
            _intProtocol = intProtocol;
        }
        /// <summary>
        /// Every return path sets err; a false from either writer maps to ERROR_INVALIDFILE.
        /// </summary>
        public bool GenerateReport(out PrtFileCreator_Error err)
        {
            try
            {
                XLWorkbook workbook = new XLWorkbook();

                IXLWorksheet worksheet = workbook.Worksheets.Add("PROFINET Report");

                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                if (!WriteReportHeader(worksheet))
                {
                    err = PrtFileCreator_Error.ERROR_INVALIDFILE;
                    return false;
                }
                if (!WriteRportTable(worksheet))
                {
                    err = PrtFileCreator_Error.ERROR_INVALIDFILE;
                    return false;
                }

                // Sizing runs after all cells are written, so the widths account for the header
                // block and every data row.
                worksheet.Columns().AdjustToContents();

                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                workbook.SaveAs(_filePath);

                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                err = PrtFileCreator_Error.OK;
                return true;


            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                err = PrtFileCreator_Error.ERROR_UNKNOWN;
                return false;
            }
        }

        /// <summary>
        /// Title, date, internal protocol and the count of enabled signals in rows 1 to 4.
        /// </summary>
        private bool WriteReportHeader(IXLWorksheet worksheet)
        {
            worksheet.Cell(1, 1).Value = "PROFINET Report";
            worksheet.Cell(1, 1).Style.Font.Bold = true;
            worksheet.Cell(2, 1).Value = "Date";
            worksheet.Cell(2, 2).Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            worksheet.Cell(3, 1).Value = "Internal protocol";
            worksheet.Cell(3, 2).Value = _intProtocol.ToString();
            worksheet.Cell(4, 1).Value = "Signals";
            worksheet.Cell(4, 2).Value = _externalPRT._enabledPRTObjects.Count;
            return true;
        }

        /// <summary>
        /// Column names in row 6, then one row per enabled signal: 1-based index, name, access,
        /// size, and the input and output [byte].[bit] offsets (the bit only for 1-bit signals).
        /// </summary>
        private bool WriteRportTable(IXLWorksheet worksheet)
        {
            string[] columns = { "Index", "Name", "Access", "Element Size (bytes)", "Input [Byte].[Bit]", "Output [Byte].[Bit]" };
            for (int c = 0; c < columns.Length; c++)
            {
                worksheet.Cell(6, c + 1).Value = columns[c];
                worksheet.Cell(6, c + 1).Style.Font.Bold = true;
            }

            for (int i = 0; i < _externalPRT._enabledPRTObjects.Count; i++)
            {
                PrtObject obj = _externalPRT._enabledPRTObjects[i];
                // For a 1-bit signal with input byte 2, bit 1 and output byte 0, bit 7, columns 5
                // and 6 read "2.1" and "0.7". Other signals show only their byte offsets.
                string bitIn = obj.dataType == AbDataType.ABP_BIT1 ? "." + obj.inputBitOffset : "";
                string bitOut = obj.dataType == AbDataType.ABP_BIT1 ? "." + obj.outputBitOffset : "";
                // Object 0 goes to row 7 with index 1, leaving row 5 blank between the header
                // block and the column names.
                worksheet.Cell(i + 7, 1).Value = i + 1;
                // Names come from each object's own name field rather than from a separate list.
                worksheet.Cell(i + 7, 2).Value = obj.name;
                worksheet.Cell(i + 7, 3).Value = JalvirixPrt.GetDirectionString(obj.direction, obj.isCyclic);
                worksheet.Cell(i + 7, 4).Value = "'" + JalvirixAb.GetBytesLengthStringFromType(obj.dataType);
                worksheet.Cell(i + 7, 5).Value = "'" + obj.inputByteOffset + bitIn;
                worksheet.Cell(i + 7, 6).Value = "'" + obj.outputByteOffset + bitOut;
            }
            return true;
        }


    }
}
