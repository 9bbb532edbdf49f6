// Stand-in for the FileDlgExtenders library's Win32Types: the view modes a file dialog's folder
// list can open in. The program names it as Win32Types.FolderViewMode.
namespace Win32Types
{
    public enum FolderViewMode
    {
        List
    }
}
