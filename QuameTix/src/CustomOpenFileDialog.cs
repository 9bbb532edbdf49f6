using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// File dialog of the program, set through the FileDlg* properties and shown with
    /// ShowDialog(owner); it hands on to the WinForms OpenFileDialog kept in MSDialog, where the
    /// chosen file is read from. FileDlgDefaultViewMode is kept as given: the WinForms dialog has
    /// no setting for the folder view.
    /// </summary>
    public class CustomOpenFileDialog
    {
        public string FileDlgFilter { get; set; }

        public string FileDlgCaption { get; set; }

        public string FileDlgInitialDirectory { get; set; }

        public Win32Types.FolderViewMode FileDlgDefaultViewMode { get; set; }

        public OpenFileDialog MSDialog { get; } = new OpenFileDialog();

        public virtual DialogResult ShowDialog(IWin32Window owner)
        {
            MSDialog.Filter = FileDlgFilter;
            MSDialog.Title = FileDlgCaption;
            MSDialog.InitialDirectory = FileDlgInitialDirectory;
            return MSDialog.ShowDialog(owner);
        }
    }
}
