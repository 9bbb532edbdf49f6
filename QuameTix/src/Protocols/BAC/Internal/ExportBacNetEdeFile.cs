/*
 * Builds a BACnet EDE spreadsheet with ClosedXML and saves it to the given file name. Generate
 * runs four private steps in a fixed order: create the workbook and "EDE" sheet and write the
 * header, write the data-point table, add further worksheets, then save. Each step catches its own
 * exceptions and returns false. Generate stops at the first failure and reports that step's
 * message. The workbook and worksheet fields are set only by the first step, so the later steps
 * depend on running after it.
 */
using System;
using ClosedXML.Excel;

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    ///     Class to Export BACnet values to EDE file
    /// </summary>
    public class ExportBacNetEdeFile
    {
        /// <summary>
        /// Path handed unchanged to XLWorkbook.SaveAs in the final step.
        /// </summary>
        private readonly string _fileName;
        private readonly InternalBacNet _mInternal;
        private readonly string _projectName;
        /// <summary>
        /// Null until WriteProjectHeaders runs; each call to Generate replaces it with a new
        /// workbook.
        /// </summary>
        private ClosedXML.Excel.XLWorkbook _workBookClosed;
        private ClosedXML.Excel.IXLWorksheet _worksheet;

        /// <summary>
        ///     Work Book
        /// </summary>
        public XLWorkbook WorkBookClosed
        {
            // Returns null if read before Generate has run.
            get { return _workBookClosed; }
        }

        /// <summary>
        ///     Worksheet
        /// </summary>
        public IXLWorksheet Worksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        ///     Create a EDE file
        /// </summary>
        /// <param name="mInternal"></param>
        /// <param name="fileName"></param>
        /// <param name="projectName"></param>
        public ExportBacNetEdeFile(InternalBacNet mInternal, string fileName, string projectName)
        {
            _mInternal = mInternal;
            _fileName = fileName;
            _projectName = projectName;
        }

        /// <summary>
        /// Always starts a new workbook, so a repeated Generate never appends to earlier output; if
        /// anything here throws, the fields may be only partly set.
        /// </summary>
        private bool WriteProjectHeaders()
        {
            try
            {
                _workBookClosed = new XLWorkbook();
                _worksheet = _workBookClosed.Worksheets.Add("EDE");
                _worksheet.Name = "EDE";
                _mInternal.WriteEDEHeader(_worksheet, _projectName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the Worksheet property, so it needs WriteProjectHeaders to have succeeded first;
        /// AdjustToContents runs after the table so column widths fit the written cells.
        /// </summary>
        private bool CreateDataPointTable()
        {
            try
            {
                _mInternal.WriteEDETable(Worksheet);
                Worksheet.Columns().AdjustToContents();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the whole workbook rather than the EDE sheet, so the InternalBacNet object can
        /// add sheets of its own.
        /// </summary>
        private bool AddEDEWorksheets()
        {
            try
            {
                _mInternal.AddEDEWorksheets(WorkBookClosed);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A failing save, such as a locked or invalid path, returns false; the exception detail is
        /// discarded.
        /// </summary>
        private bool SaveEDEFile()
        {
            try
            {
                WorkBookClosed.SaveAs(_fileName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Generate BACNet EDE file
        /// </summary>
        /// <param name="messageError"></param>
        /// <returns></returns>
        public bool Generate(out string messageError)
        {
            // The helpers catch their own exceptions, so their failures surface as the fixed texts
            // below; only the outer catch passes on an exception message.
            try
            {
                if (!WriteProjectHeaders())
                {
                    messageError = "Error on write project headers";
                    return false;
                }

                if (!CreateDataPointTable())
                {
                    messageError = "Error on Create DataPoint Table";
                    return false;
                }

                if (!AddEDEWorksheets())
                {
                    messageError = "Error on add EDE Worksheets";
                    return false;
                }

                if (!SaveEDEFile())
                {
                    messageError = "Error on save EDE file";
                    return false;
                }
            }
            catch (Exception ex)
            {
                messageError = ex.Message;
                return false;
            }

            // Every path assigns messageError, as an out parameter requires; callers get "OK"
            // together with true.
            messageError = "OK";
            return true;
        }
    }
}
