using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// File dialog for device templates: a CustomOpenFileDialog whose Extension (without the dot)
    /// is added to a file name typed without one.
    /// </summary>
    public class CustomOpenTemplateFile : CustomOpenFileDialog
    {
        public string Extension { get; set; }

        public override DialogResult ShowDialog(IWin32Window owner)
        {
            MSDialog.DefaultExt = Extension;
            MSDialog.AddExtension = true;
            return base.ShowDialog(owner);
        }
    }
}
