// Stand-in for the Ookii.Dialogs library: VistaFolderBrowserDialog, handing on to the WinForms
// FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public class VistaFolderBrowserDialog : IDisposable
    {
        /// <summary>
        /// Always the classic tree dialog, unlike Ookii's Vista-style folder picker.
        /// </summary>
        private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

        public string SelectedPath
        {
            get { return _dialog.SelectedPath; }
            set { _dialog.SelectedPath = value; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return _dialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
    }
}
