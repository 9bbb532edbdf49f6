/*
 * Base for DataGridView drop-down columns that records, once at construction, whether
 * BufferedPainter over ComboBoxState reports buffered painting as supported, exposing the answer
 * internally.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using EvteLin.Forms.Controls.BufferedPainting;

namespace EvteLin.Forms.Controls
{
  /// <summary>
  /// Base drop down DataGridView column
  /// </summary>
  [ToolboxBitmap(typeof(DataGridViewComboBoxColumn), "DataGridViewComboBoxColumn.bmp")]
  public abstract class DropDownColumnBase : DataGridViewColumn
  {
    internal bool BufferedPaintingSupported { get; private set; }

    protected DropDownColumnBase()
    {
      BufferedPaintingSupported = BufferedPainter<ComboBoxState>.IsSupported();
    }
  }
}
