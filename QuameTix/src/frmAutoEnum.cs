using QuameTix.Common;

namespace QuameTix
{
    /// <summary>
    /// Auto enum form of the signals table: the start value and the increment of the numbering,
    /// asked by the same dialog as the ASCII strings.
    /// </summary>
    public class frmAutoEnum : frmAutoEnumASCII
    {
        private readonly AutoEnumStruct _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="frmAutoEnum"/> class with the settings of
        /// the column to number.
        /// </summary>
        public frmAutoEnum(AutoEnumStruct autoEnumStruct)
        {
            _settings = autoEnumStruct;
            this.Name = "frmAutoEnum";
            this.Text = "Auto Enumeration";
        }

        /// <summary>
        /// The settings the dialog was opened with, with the start and the increment it gave back
        /// (both -1 when it was cancelled).
        /// </summary>
        public AutoEnumStruct AutoEnumResult
        {
            get
            {
                return new AutoEnumStruct(_settings) { StartIndex = Increment.StartIndex, Increment = Increment.Increment };
            }
        }
    }
}
