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
        Internal_Protocol _intProtocol;
        String _filePath;

        public PRTFileCreator(ExternalPrt prtProtocol, Internal_Protocol intProtocol, String filePath)
        {
            _filePath = filePath;
            _externalPRT = prtProtocol;
            _intProtocol = intProtocol;
        }
        /// <summary>
        /// Shows a wait cursor and pumps messages around the slow steps so the form repaints; any
        /// exception is logged and returns ERROR_UNKNOWN.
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

                // Width fitting runs once after all rows are written so every column fits its
                // widest cell.
                worksheet.Columns().AdjustToContents();

                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                // The file is written only after header and table both succeed.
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


    }
}
