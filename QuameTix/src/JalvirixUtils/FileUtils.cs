using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace QuameTix.JalvirixUtils
{
    /// <summary>
    /// File dialog wrappers. Each returns an empty string, or null for the multi-select version,
    /// when the user cancels.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Builds the filter from the enum and its format values. Note that this overload takes
        /// overwritePrompt before fileName, while the string overload takes them in the opposite
        /// order.
        /// </summary>
        public static string SaveFileDialog(string initialDirectory = "", EDialogFilter filter = EDialogFilter.AllFiles, string title = "Save file", bool overwritePrompt = true, string fileName = "", string[] formatValues = null)
        {
            string newFilter = GetFilter(filter,formatValues);
            return FileUtils.SaveFileDialog(initialDirectory, newFilter, title, fileName,overwritePrompt);
        }
        /// <summary>
        /// Shows a dialog to save a file
        /// </summary>
        /// <param name="initialDirectory"> Initial directory to show, if it is not set, the application directory will be the showed one</param>
        /// <param name="filter">Filter to be applied on the file dialog, ej: "All Files (*.*) (*.*) , PNG Files (*.png) (*.png)"] </param>
        /// <param name="title">Title to show on the top of the dialog</param>
        /// <param name="fileName">Suggestion for default file name</param>
        /// <returns></returns>
        public static string SaveFileDialog(string initialDirectory = "", string filter = "", string title = "Save file", string fileName = "", bool overwritePrompt = true)
        {
            string size = "";

            // An empty directory falls back to the process's current directory, which can change
            // after other dialogs run.
            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Directory.GetCurrentDirectory();
            }

            // An empty filter falls back to "All Files". The dialog throws on a filter without a
            // pipe-separated description and pattern.
            if (string.IsNullOrEmpty(filter))
            {
                filter = FileUtils.DialogFilter.AllFiles().Filter;
            }

            SaveFileDialog s = new SaveFileDialog()
            {
                Filter = filter,
                InitialDirectory = initialDirectory,
                Title = title,
                FileName = fileName,
                ValidateNames = true,
                OverwritePrompt = overwritePrompt
            };


            if (s.ShowDialog() == DialogResult.OK)
            {
                size = s.FileName;
            }
            // The dialog is disposed only on the normal path. An exception from ShowDialog skips
            // the Dispose call.
            s.Dispose();

            return size;
        }


        /// <summary>
        /// checkExists is false by default, so a path the user typed but that does not exist is
        /// still returned.
        /// </summary>
        public static string OpenFileDialog(string initialDirectory = "", EDialogFilter filter = EDialogFilter.AllFiles, string title = "Open file", bool checkExists = false, string fileName = "", string[] formatValues = null)
        {
            string newFilter = GetFilter(filter, formatValues);
            return FileUtils.OpenFileDialog(initialDirectory, newFilter, title,fileName,checkExists);
        }
        public static string[] OpenFilesDialog(string initialDirectory = "", EDialogFilter filter = EDialogFilter.AllFiles, string title = "Open files", bool checkExists = false, string[] formatValues = null)
        {
            string newFilter = GetFilter(filter, formatValues);
            return FileUtils.OpenFilesDialog(initialDirectory, newFilter, title, checkExists);
        }
        /// <summary>
        /// Shows a dialog to open a file
        /// </summary>
        /// <param name="initialDirectory"> Initial directory to show, if it is not set, the application directory will be the showed one</param>
        /// <param name="filter">Filter to be applied on the file dialog, ej: "All Files (*.*) (*.*) , PNG Files (*.png) (*.png)"] </param>
        /// <param name="title">Title to show on the top of the dialog</param>
        /// <param name="fileName">Suggestion for default file name</param>
        /// <returns>New directory and name, if the file does not exists or the user has closed the dialog it will return an empty string</returns>
        public static string OpenFileDialog(string initialDirectory = "",string filter = "", string title = "Open file", string fileName="",bool checkExists=false)
        {
            string size = "";

            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Directory.GetCurrentDirectory();
            }

            if (string.IsNullOrEmpty(filter))
            {
                filter = FileUtils.DialogFilter.AllFiles().Filter;
            }

            OpenFileDialog o = new OpenFileDialog()
            {
                Filter = filter,
                InitialDirectory = initialDirectory,
                Title = title,
                FileName = fileName,
                CheckFileExists = checkExists
            };

            if (o.ShowDialog() == DialogResult.OK)
            {
                size = o.FileName;
            }
            o.Dispose();

            return size;
        }
        /// <summary>
        /// Returns null, not an empty array, when the user cancels.
        /// </summary>
        public static string[] OpenFilesDialog(string initialDirectory = "", string filter = "", string title = "Open files", bool checkExists = false)
        {
            string[] files = null;

            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Directory.GetCurrentDirectory();
            }

            if (string.IsNullOrEmpty(filter))
            {
                filter = FileUtils.DialogFilter.AllFiles().Filter;
            }

            OpenFileDialog o = new OpenFileDialog()
            {
                Filter = filter,
                InitialDirectory = initialDirectory,
                Title = title,
                Multiselect = true,
                CheckFileExists = checkExists
            };

            if (o.ShowDialog() == DialogResult.OK)
            {
                files = o.FileNames;
            }
            o.Dispose();

            return files;
        }
        /// <summary>
        /// A new dictionary is built on every call. Filters take the form "description|pattern"
        /// pairs joined by "|". The ProjectFile entry holds a {0} placeholder that is filled with
        /// the project extension.
        /// </summary>
        public static Dictionary<EDialogFilter, string> FilterValues()
        {
            Dictionary<EDialogFilter, string> returValue = new Dictionary<EDialogFilter, string>
            {
                //PROJECT
                { EDialogFilter.ProjectFile, "Project Files (*.{0})|*.{0}" + "| All Files (*.*)|*.*" },
                { EDialogFilter.Excel, "Excel (*.xlsx)|*.xlsx" },
                { EDialogFilter.GSDML, "GSDML File (*.xml)|*.xml" },
                { EDialogFilter.UsbMapsProject, "USB MAPS Project (*.expmaps)|*.expmaps" },
                { EDialogFilter.ZipFile, "Zip File (*.zip)|*.zip" },
                { EDialogFilter.MbusMeterFile, "M-Bus Meter file (*.txt)|*.txt" + "| All Files (*.*)|*.*" },
                { EDialogFilter.BacMbmTemplate, "BACnet Modbus template (*.bacmbm)|*.bacmbm" },
                { EDialogFilter.MbsKnxTemplate, "Modbus KNX Template (*.knxmbm)|*.knxmbm" },
                { EDialogFilter.MeCtrlFile, "Mitsubishi Controller file (*.txt)|*.txt" + "| All Files (*.*)|*.*" },
                { EDialogFilter.XblFiles, "XBL Files (*.xbl)|*.xbl" },
                { EDialogFilter.BacEdeFile, "BACnet EDE file (*.xlsx)|*.xlsx" },
                { EDialogFilter.FWFile, "Firmware File |*.is6"+ "| License File|*.lic" },
                { EDialogFilter.BIN, "Firmware File (*.bin)|*.bin" },
                { EDialogFilter.EsfFile, "ESF(*.esf) | *.esf" },
                { EDialogFilter.KnxProjectFile, "KNXPROJ (*.knxproj)|*.knxproj" },
                { EDialogFilter.AllFiles, "All Files (*.*)|*.*" },
                { EDialogFilter.BacMbusTemplate, "M-BUS BACnet Template (*.bacmbus)|*.bacmbus" },
                { EDialogFilter.KnxMbusTemplate, "M-BUS KNX Template (*.knxmbus)|*.knxmbus" },
                { EDialogFilter.MbsMbusTemplate, "M-BUS MBS Template (*.mbsmbus)|*.mbsmbus" },
            };
            return returValue;
        }
        /// <summary>
        /// Always formats the filter. For ProjectFile, a null formatValues falls back to the
        /// instance defaults and then to the project extension.
        /// </summary>
        public static string GetFilter(FileUtils.EDialogFilter filter, string[] formatValues = null)
        {
            return FileUtils.DialogFilter.GetBy(filter).ConstructFilter(formatValues,true);
        }
        /// <summary>
        /// Describes a single file-dialog filter. Only ProjectFile uses a format string. Custom
        /// returns an empty string from ConstructFilter.
        /// </summary>
        public class DialogFilter
        {
            private string filterCustomObtained;
            private EDialogFilter _enumV;
            private string _filter;
            private bool _format;
            private int _lengthFormat;
            private string[] _formatValues;

            /// <summary>
            /// Occurs when a custom filter is called.
            /// </summary>
            /// <returns> e.result is the result of the filter</returns>
            public event EventHandler GetCustomFilter;
            /// <summary>
            /// Reassigning the ref argument only swaps the caller's local args object.
            /// GetCustomFilter is never raised here.
            /// </summary>
            private void OnGetCustomFilter(object sender, ref GetCustomFilterEventArgs e)
            {
                var args = new GetCustomFilterEventArgs(e.FormatValues, e.Filter);
                e = args;
            }
            public virtual GetCustomFilterEventArgs OnGettedCustomFilter(object sender, GetCustomFilterEventArgs e)
            {
                this.filterCustomObtained = e.Result;
                return e;
            }

            /// <summary>
            /// Gets a value indicating the enumerator value of the current DialogFilter instance
            /// </summary>
            public EDialogFilter EnumValue
            {
                get { return _enumV; }
            }

            /// <summary>
            /// Gets a value indicating the format values used for fulfill the filter information
            /// </summary>
            public string[] FormatValues
            {
                get { return _formatValues; }
            }

            /// <summary>
            /// Gets a value indicating the current filter
            /// </summary>
            public string Filter
            {
                get { return _filter; }
            }

            /// <summary>
            /// Gets a value indicating if the filter use format to return its value
            /// </summary>
            public bool UseFormat
            {
                get { return _format; }
            }

            /// <summary>
            /// Gets a vale indicating the length of format values required by the filter
            /// </summary>
            public int FormatValuesCount
            {
                get { return _lengthFormat; }
            }


            /// <summary>
            /// Get the filter constructed with the specified formatvalues
            /// </summary>
            /// <param name="formatValues">Values to format the filter</param>
            /// <param name="MustWaitInCustomFiler">this param is not used</param>
            /// <returns>Formated filter to use on the file dialog</returns>
            public string ConstructFilter(string[] formatValues = null, bool MustWaitInCustomFiler = false)
            {
                // Reset on every call, so a result from an earlier custom filter does not carry
                // over to this one.
                filterCustomObtained = null;
                string retorna = "";
                string[] auxFormat = formatValues;
                // Values passed as an argument take precedence over those stored on the instance.
                if (Equals(auxFormat, null) && !Equals(FormatValues, null))
                {
                    auxFormat = FormatValues;
                }
                switch (EnumValue)
                {
                    case EDialogFilter.ProjectFile:
                        if (Equals(auxFormat, null))
                        {
                            auxFormat = new string[] { JalvirixOem.ProjectExtension };
                        }
                        // Throws a FormatException if auxFormat is an empty array, since {0} then
                        // has nothing to bind to.
                        retorna = string.Format(Filter, auxFormat);
                        break;
                    case EDialogFilter.Excel:
                    case EDialogFilter.ZipFile:
                    case EDialogFilter.GSDML:
                    case EDialogFilter.UsbMapsProject:
                    case EDialogFilter.MbusMeterFile:
                    case EDialogFilter.BacMbmTemplate:
                    case EDialogFilter.MbsKnxTemplate:
                    case EDialogFilter.MeCtrlFile:
                    case EDialogFilter.XblFiles:
                    case EDialogFilter.BacEdeFile:
                    case EDialogFilter.FWFile:
                    case EDialogFilter.BIN:
                    case EDialogFilter.EsfFile:
                    case EDialogFilter.KnxProjectFile:
                    case EDialogFilter.BacMbusTemplate:
                    case EDialogFilter.KnxMbusTemplate:
                    case EDialogFilter.MbsMbusTemplate:
                    case EDialogFilter.AllFiles:
                        retorna = Filter;
                        break;
                    // No value is assigned to retorna here, so Custom yields "". This empty filter
                    // makes the dialog wrappers above fall back to "All Files" only if they are
                    // called directly with that string.
                    case EDialogFilter.Custom:
                        GetCustomFilterEventArgs e = new GetCustomFilterEventArgs(auxFormat, this);
                        OnGetCustomFilter(this, ref e);
                        break;
                    default:
                        break;
                }
                return retorna;
            }


            /// <summary>
            /// Returns a new DialogFilter instance for the specified filter.
            /// </summary>
            /// <param name="enumValue"> Filter to return</param>
            /// <param name="formatValues"> Values to format the filter</param>
            /// <returns></returns>
            public static DialogFilter GetBy(EDialogFilter enumValue, string[] formatValues = null)
            {
                // For Custom or an unknown value, this returns a bare instance whose Filter is
                // null and whose EnumValue is 0.
                DialogFilter returValue = new DialogFilter();
                switch (enumValue)
                {
                    case EDialogFilter.ProjectFile:
                        returValue = ProjectFile();
                        break;
                    case EDialogFilter.Excel:
                        returValue = ExcelFile();
                        break;
                    case EDialogFilter.GSDML:
                        returValue = GSDMLFile();
                        break;
                    case EDialogFilter.BacMbmTemplate:
                        returValue = BacMbmTemplateFile();
                        break;
                    case EDialogFilter.XblFiles:
                        returValue = XblFiles();
                        break;
                    case EDialogFilter.ZipFile:
                        returValue = ZipFile();
                        break;
                    case EDialogFilter.UsbMapsProject:
                        returValue = USBMapsProjectFile();
                        break;
                    case EDialogFilter.MeCtrlFile:
                        returValue = MitsubishiELectricsControllerFile();
                        break;
                    case EDialogFilter.MbusMeterFile:
                        returValue = MbusMeterFile();
                        break;
                    case EDialogFilter.MbsKnxTemplate:
                        returValue = MbsKnxTemplateFile();
                        break;
                    case EDialogFilter.BacEdeFile:
                        returValue = BacEdeFile();
                        break;
                    case EDialogFilter.FWFile:
                        returValue = FWFile();
                        break;
                    case EDialogFilter.BIN:
                        returValue = Create(EDialogFilter.BIN, FilterValues()[EDialogFilter.BIN]);
                        break;
                    case EDialogFilter.EsfFile:
                        returValue = EsfFile();
                        break;
                    case EDialogFilter.KnxProjectFile:
                        returValue = KnxProjectFile();
                        break;
                    case EDialogFilter.AllFiles:
                        returValue = AllFiles();
                        break;
                    case EDialogFilter.BacMbusTemplate:
                        returValue = BacMbusTemplateFile();
                        break;
                    case EDialogFilter.KnxMbusTemplate:
                        returValue = KnxMbusTemplateFile();
                        break;
                    case EDialogFilter.MbsMbusTemplate:
                        returValue = MbsMbusTemplateFile();
                        break;
                    default:
                        break;
                }
                // When format values are given, they replace the instance defaults; when null, the
                // defaults stay.
                if (!Equals(formatValues, null))
                {
                    returValue._formatValues = formatValues;
                }
                return returValue;
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <param name="enumValue">enumeration value of the filter to use</param>
            /// <param name="filter">filter to use, can be a format string if format = true</param>
            /// <param name="useFormat">define it filter is a format string</param>
            /// <param name="formatValuesCount">define the count of values used for format</param>
            /// <param name="formatValuesDefaults">define the default values used for format</param>
            /// <returns>new DialogFilter instance</returns>
            public static DialogFilter Create(EDialogFilter enumValue ,string filter, bool useFormat = false, int formatValuesCount = 0, string[] formatValuesDefaults=null)
            {
                return new DialogFilter { _enumV = enumValue, _filter = filter, _format = useFormat, _lengthFormat = formatValuesCount , _formatValues = formatValuesDefaults };
            }

            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with ProjectFile filter info</returns>
            public static DialogFilter ProjectFile()
            {
                // This is the only filter created with useFormat set, one format value, and a
                // default value of the project extension.
                return Create(EDialogFilter.ProjectFile, FilterValues()[EDialogFilter.ProjectFile], true, 1, new string[] {JalvirixOem.ProjectExtension });
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with ExcelFile filter info</returns>
            public static DialogFilter ExcelFile()
            {
                return Create(EDialogFilter.Excel, FilterValues()[EDialogFilter.Excel]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with GSDMLFile filter info</returns>
            public static DialogFilter GSDMLFile()
            {
                return Create(EDialogFilter.GSDML, FilterValues()[EDialogFilter.GSDML]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with USBMapsProjectFile filter info</returns>
            public static DialogFilter USBMapsProjectFile()
            {
                return Create(EDialogFilter.UsbMapsProject, FilterValues()[EDialogFilter.UsbMapsProject]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with ZipFile filter info</returns>
            public static DialogFilter ZipFile()
            {
                return Create(EDialogFilter.ZipFile, FilterValues()[EDialogFilter.ZipFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instanceBacMbmTemplateFile filter info</returns>
            public static DialogFilter BacMbmTemplateFile()
            {
                return Create(EDialogFilter.BacMbmTemplate, FilterValues()[EDialogFilter.BacMbmTemplate]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with BacEdeFile filter info</returns>
            public static DialogFilter BacEdeFile()
            {
                return Create(EDialogFilter.BacEdeFile, FilterValues()[EDialogFilter.BacEdeFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with EsfFile filter info</returns>
            public static DialogFilter EsfFile()
            {
                return Create(EDialogFilter.EsfFile, FilterValues()[EDialogFilter.EsfFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with MbusMeterFile filter info</returns>
            public static DialogFilter MbusMeterFile()
            {
                return Create(EDialogFilter.MbusMeterFile, FilterValues()[EDialogFilter.MbusMeterFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with MbsKnxTemplateFile filter info</returns>
            public static DialogFilter MbsKnxTemplateFile()
            {
                return Create(EDialogFilter.MbsKnxTemplate, FilterValues()[EDialogFilter.MbsKnxTemplate]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with MELECtrlFile filter info</returns>
            public static DialogFilter MitsubishiELectricsControllerFile()
            {
                return Create(EDialogFilter.MeCtrlFile, FilterValues()[EDialogFilter.MeCtrlFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with XblFiles filter info</returns>
            public static DialogFilter XblFiles()
            {
                return Create(EDialogFilter.XblFiles, FilterValues()[EDialogFilter.XblFiles]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with FWFile filter info</returns>
            public static DialogFilter FWFile()
            {
                return Create(EDialogFilter.FWFile, FilterValues()[EDialogFilter.FWFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with KnxProject filter info</returns>
            public static DialogFilter KnxProjectFile()
            {
                return Create(EDialogFilter.KnxProjectFile, FilterValues()[EDialogFilter.KnxProjectFile]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with AllFiles filter info</returns>
            public static DialogFilter AllFiles()
            {
                return Create(EDialogFilter.AllFiles, FilterValues()[EDialogFilter.AllFiles]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with BacMbusTemplateFile filter info</returns>
            public static DialogFilter BacMbusTemplateFile()
            {
                return Create(EDialogFilter.BacMbusTemplate, FilterValues()[EDialogFilter.BacMbusTemplate]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with KnxMbusTemplateFile filter info</returns>
            public static DialogFilter KnxMbusTemplateFile()
            {
                return Create(EDialogFilter.KnxMbusTemplate, FilterValues()[EDialogFilter.KnxMbusTemplate]);
            }
            /// <summary>
            /// Creates a new DialogFilter instance
            /// </summary>
            /// <returns>new DialogFilter instance with MbsMbusTemplateFile filter info</returns>
            public static DialogFilter MbsMbusTemplateFile()
            {
                return Create(EDialogFilter.MbsMbusTemplate, FilterValues()[EDialogFilter.MbsMbusTemplate]);
            }
            /// <summary>
            /// The source argument is ignored, and nothing is copied from it.
            /// </summary>
            public DialogFilter(DialogFilter dlgf)
            {
            }
            public DialogFilter()
            {
            }
            public delegate GetCustomFilterEventArgs GettingCustomFilterDelegate(object sender, GetCustomFilterEventArgs e);
        }
        public class GetCustomFilterEventArgs : EventArgs
        {
            public string Result { get; set; }

            public DialogFilter Filter { get; set; }

            public string[] FormatValues { get; set; }
            public GetCustomFilterEventArgs(string[] formatValues, DialogFilter filter)
            {
                FormatValues = formatValues;
                Filter = filter;
            }
            public GetCustomFilterEventArgs(string[] formatValues)
            {
                FormatValues = formatValues;
            }
            public GetCustomFilterEventArgs()
            { }
        }
        /// <summary>
        /// Enumerator with the filters values 
        /// </summary>
        public enum EDialogFilter : short
        {
            ProjectFile = 1,
            Excel,
            ZipFile,
            GSDML,
            UsbMapsProject,
            MbusMeterFile,
            BacMbmTemplate,
            MbsKnxTemplate,
            MeCtrlFile,
            XblFiles,
            BacEdeFile,
            FWFile,
            EsfFile,
            KnxProjectFile,
            BacMbusTemplate,
            KnxMbusTemplate,
            MbsMbusTemplate,
            /// <summary>
            /// A firmware image to upgrade the gateway from a local file.
            /// </summary>
            BIN,
            // The PROFINET export names the GSDML filter by its file type.
            XML = GSDML,
            Custom = 99,
            AllFiles = 100,
        }
    }
}
