/*
 * Exports the signals shown in a DataGridView, plus project data, to an Excel workbook through
 * ClosedXML. Generate makes a new workbook and runs a fixed sequence of private steps. Each step
 * writes to the "Signals" sheet held in _worksheet or adds its own sheets. The steps are the file
 * header block, the column headers, the grid rows, the project-specific sheets and the optional
 * "Conversions" sheet, and the workbook is then saved to _fileName. Helpers report failure as
 * false or as a thrown exception, and Generate turns either into an ExcelExportError code.
 */
using ClosedXML.Excel;
using QuameTix.Common_classes.Enums;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix
{
    public class JalvirixExcel
    {
        /// <summary>
        /// _workBookClosed and _worksheet are created anew by each Generate call, so the helper
        /// methods can only run after Generate has set them.
        /// </summary>
        XLWorkbook _workBookClosed;
        IXLWorksheet _worksheet;
        string _fileName;
        DataGridView _signals;
        JalvirixProject _project;

        public JalvirixExcel(string fileName, DataGridView signals, JalvirixProject project)
        {
            this._fileName = fileName;
            this._signals = signals;
            _project = project;
        }

        /// <summary>
        /// A failing step does not stop the sequence, so later steps still run and the file may be
        /// saved even when the method returns false. Each failure overwrites error, so the last
        /// failing step decides the code: if the headers and then the conversions fail, error ends
        /// as CONVERSIONS. Any exception that escapes a step gives UNKNOWN.
        /// </summary>
        public bool Generate(out Errors.ExcelExportError error)
        {
            try
            {
                error = Errors.ExcelExportError.NO_ERROR;
                _workBookClosed = new XLWorkbook();

                _worksheet = _workBookClosed.Worksheets.Add("Signals");
                _worksheet.Name = "Signals";

                if (!WriteFileHeaders())
                    error = Errors.ExcelExportError.HEADERS;

                if (!WriteColumnHeaders())
                    error = Errors.ExcelExportError.HEADERS;

                if (!CreateExcelSheet())
                    error = Errors.ExcelExportError.SIGNALS;

                if (!AddSpecificWorksheets())
                    error = Errors.ExcelExportError.SPECIFIC;

                if (!CreateExcelConversions())
                    error = Errors.ExcelExportError.CONVERSIONS;

                // Only the Signals sheet is sized here, after all of its rows are written; the
                // Conversions sheet sizes its own columns.
                _worksheet.Columns().AdjustToContents();

                if (!SaveExcelFile())
                    error = Errors.ExcelExportError.SAVETOFILE;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                error = Errors.ExcelExportError.UNKNOWN;
                return false;
            }

            if (error != Errors.ExcelExportError.NO_ERROR) return false;
            return true;
        }

        /// <summary>
        /// Fills rows 1–6 of columns A and B. There is no try here and it always returns true, so
        /// any exception goes to Generate's catch and yields UNKNOWN rather than HEADERS.
        /// </summary>
        bool WriteFileHeaders()
        {
            _worksheet.Cell(1, 1).Value = "JalvirixBox MAPS Excel signals file";

            _worksheet.Cell(2, 1).Value = "PROJECT_NAME";
            _worksheet.Cell(2, 2).Value = _project.ProjectName;
            _worksheet.Cell(3, 1).Value = "JalvirixBox MAPS Version";
            _worksheet.Cell(3, 2).Value = Application.ProductVersion;
            _worksheet.Cell(4, 1).Value = "Internal Protocol";
            _worksheet.Cell(4, 2).Value = ProtocolUtils.GetProtocolName(_project._internalProtocol);
            _worksheet.Cell(5, 1).Value = "External Protocol";
            _worksheet.Cell(5, 2).Value = ProtocolUtils.GetProtocolName(_project._externalProtocol);
            _worksheet.Cell(6, 1).Value = "Timestamp";
            _worksheet.Cell(6, 2).Value = DateTime.Now.ToShortDateString();

            _worksheet.Range("A2:A6").Style.Font.Bold = true;
            _worksheet.Range("A2:B6").Style.Fill.BackgroundColor = XLColor.LightGray;
            _worksheet.Range("A2:B6").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);

            return true;
        }

        bool WriteColumnHeaders()
        {
            try
            {
                // Row 7 sits right under the header block. ClosedXML columns are 1-based, so grid
                // column 0 goes to column A.
                const int startRow = 7;

                for (int column = 0; column < _signals.Columns.Count; column++)
                {
                    _worksheet.Cell(startRow, column + 1).Value = _signals.Columns[column].HeaderText;
                    _worksheet.Cell(startRow, column + 1).Style.Fill.BackgroundColor = XLColor.LightCoral;
                    _worksheet.Cell(startRow, column + 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;

        }

        bool CreateExcelSheet()
        {
            // Row 8 follows the column header row, so grid row r lands on sheet row 8 + r.
            const int startRow = 8;
            try
            {
                for (int row = 0; row < _signals.Rows.Count; row++)
                {
                    for (int col = 0; col < _signals.Columns.Count; col++)
                    {
                        DataGridViewCell cell = _signals.Rows[row].Cells[col];
                        var currentCell = _worksheet.Cell(startRow + row, col + 1);
                        currentCell.SetDataType(XLDataType.Text);
                        // The value is written as text with an apostrophe prepended. A null cell
                        // value becomes an empty string through Convert.ToString, which leaves
                        // only the apostrophe.
                        currentCell.Value = string.Format("'{0}", Convert.ToString(cell.Value));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        bool AddSpecificWorksheets()
        {
            try
            {
                // The project adds its own sheets to the same workbook; any exception it throws
                // becomes SPECIFIC.
                _project.AddSpecificExcelWorksheets(_workBookClosed);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        bool SaveExcelFile()
        {
            try
            {
                // Any exception from SaveAs is turned into false, which Generate reports as
                // SAVETOFILE.
                _workBookClosed.SaveAs(_fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        bool CreateExcelConversions()
        {
            try
            {
                // The Conversions sheet is only added when the project enables conversions. Unlike
                // the other steps, this one logs the exception before returning false.
                if(_project.ConversionsEnabled())
                    CreateExcelWorksheet(_workBookClosed, _project.mFilters, _project.mOperations);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;    
        }

        /// <summary>
        /// Create an Excel WorkSheet filling it with data from two conversion lists
        /// </summary>
        /// <param name="_workBookClosed">XLWorkbook to create new Worksheet</param>
        /// <param name="mFilters">Filters conversion List</param>
        /// <param name="mOperations">Operations conversion List</param>
        /// <returns>Generated worksheet</returns>
        IXLWorksheet CreateExcelWorksheet(XLWorkbook _workBookClosed, List<Conversion> mFilters, List<Conversion> mOperations)
        {
            IXLWorksheet myWorksheet;

            myWorksheet =_workBookClosed.Worksheets.Add("Conversions");

            // Row 1 holds the headers; col is a 0-based index that is shifted by +1 for each cell.
            int row = 1;
            int col = 0;

            string[] cols = new string[]
            {
                "Idx","Description","Type","Param 1","Param 2","Param 3","Param 4"
            };

            foreach (string columnName in cols)
            {
                myWorksheet.Cell(row, col + 1).Value = columnName;
                myWorksheet.Cell(row, col + 1).Style.Font.Bold = true;
                myWorksheet.Cell(row, col + 1).Style.Fill.BackgroundColor = XLColor.LightCoral;
                myWorksheet.Cell(row, col + 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                col++;
            }
            row++;

            ExtractDataFromConversionList(myWorksheet, mFilters, row, 0);
            // Operations start right after the filters. With 3 filters, the filters fill rows 2–4
            // and the operations begin at row 5. Both lists pass firstId 0, so the Idx column
            // restarts at 0 for the operations.
            ExtractDataFromConversionList(myWorksheet, mOperations, mFilters.Count + row, 0);

            myWorksheet.Columns().AdjustToContents();
            return myWorksheet;
        }


        /// <summary>
        /// rowStart is the sheet row of the first entry, and Idx is firstId plus the entry's
        /// position in the list. Each entry fills columns 1–7 in the order of the header array.
        /// </summary>
        void ExtractDataFromConversionList(IXLWorksheet worksheet, List<Conversion> conversionList, int rowStart, int firstId)
        {
            for (int rowNum = 0; rowNum < conversionList.Count; rowNum++)
            {
                PutDataToXCell(worksheet, firstId + rowNum, rowStart + rowNum, 1);
                PutDataToXCell(worksheet, conversionList[rowNum].Description, rowStart + rowNum, 2);
                PutDataToXCell(worksheet, conversionList[rowNum].Type, rowStart + rowNum, 3);
                PutDataToXCell(worksheet, conversionList[rowNum].Param1, rowStart + rowNum, 4);
                PutDataToXCell(worksheet, conversionList[rowNum].Param2, rowStart + rowNum, 5);
                PutDataToXCell(worksheet, conversionList[rowNum].Param3, rowStart + rowNum, 6);
                PutDataToXCell(worksheet, conversionList[rowNum].Param4, rowStart + rowNum, 7);
            }
        }

        void PutDataToXCell(IXLWorksheet worksheet, object value, int posRow, int posCol)
        {
            var currentCell = worksheet.Cell(posRow, posCol);
            currentCell.SetDataType(XLDataType.Text);
            // As on the Signals sheet, the value is stored as text with an apostrophe prepended; a
            // null value gives just the apostrophe.
            currentCell.Value = string.Format("'{0}", value);
        }
    }
}
