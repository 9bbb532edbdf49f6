using ClosedXML.Excel;
using System;

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    /// Builds a new workbook with an "EDE" sheet from the InternalBacNet data and saves it to the
    /// path given at construction.
    /// </summary>
    public class ExportBacNetEDEFile
    {
        string _fileName = "";
        private InternalBacNet _mInternal;
        private string _projectName;
        private XLWorkbook _workBookClosed;
        private IXLWorksheet _worksheet;

        public XLWorkbook WorkBookClosed
        {
            get { return _workBookClosed; }

        }

        public IXLWorksheet Worksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        /// GenerateEDEFile Constructor: It creates an instance of the class to save the EDE files
        /// </summary>
        /// <param name="mInternal">InternalBacNet reference</param>
        /// <param name="fileName">Path file</param>
        /// <param name="projectName">Project name/description</param>
        public ExportBacNetEDEFile(InternalBacNet mInternal, string fileName, string projectName)
        {
            _mInternal = mInternal;
            _fileName = fileName;
            _projectName = projectName;
        }

        /// <summary>
        /// GenerateEDEFile.WriteProjectHeaders
        /// </summary>
        /// <returns>TRUE is OK, FALSE is not</returns>
        private bool WriteProjectHeaders()
        {
            try
            {
                // Each call starts a new workbook, replacing any kept from an earlier Generate.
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
        /// GenerateEDEFile.CreateDataPointTable
        /// </summary>
        /// <returns>TRUE is OK, FALSE is not</returns>
        private bool CreateDataPointTable()
        {
            try
            {
                // Worksheet is only set by WriteProjectHeaders, so this step must run after it.
                _mInternal.WriteEDETable(Worksheet);
                // Column widths are fitted after the table is written so that they cover its
                // contents.
                Worksheet.Columns().AdjustToContents();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GenerateEDEFile.AddEDEWorksheets
        /// </summary>
        /// <returns>TRUE is OK, FALSE is not</returns>
        private bool AddEDEWorksheets()
        {
            try
            {
                // Extra sheets go into the same workbook, after the data point table.
                _mInternal.AddEDEWorksheets(WorkBookClosed);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GenerateEDEFile.SaveEDEFile
        /// </summary>
        /// <returns>TRUE is OK, FALSE is not</returns>
        private bool SaveEDEFile()
        {
            try
            {
                // Nothing reaches disk until every earlier step has succeeded.
                WorkBookClosed.SaveAs(_fileName);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// GenerateEDEFile.Generate
        /// </summary>
        /// <param name="messageError">string to error message output</param>
        /// <returns>TRUE is OK, FALSE is not</returns>
        public bool Generate(out string messageError)
        {
            // The steps run in this order. Each one swallows its own exception and returns false,
            // so only the fixed message below reaches the caller, not the cause.
            try
            {
                if (!WriteProjectHeaders())
                {
                    throw new Exception("Error on write project headers");
                }

                if (!CreateDataPointTable())
                {
                    throw new Exception("Error on Create DataPoint Table");
                }

                if (!AddEDEWorksheets())
                {
                    throw new Exception("Error on add EDE Worksheets");
                }

                if (!SaveEDEFile())
                {
                    throw new Exception("Error on save EDE file");
                }
            }
            catch (Exception exp)
            {
                messageError = exp.Message;
                return false;
            }
            // messageError is always set: "OK" on success, a step message on failure.
            messageError = "OK";
            return true;
        }
    }
}
