// Stand-in for the drop-down controls library's buffered painting part: BufferedPainter<TState>
// (of it only the check whether buffered painting can be used) and VisualStateTriggerTypes.
// It lives in the program because the rest of that part (VisualStateTrigger and the transition
// and event args types) is in QuameTix/src/EvteLin.
using System;
using System.Windows.Forms.VisualStyles;

namespace EvteLin.Forms.Controls.BufferedPainting
{
    /// <summary>Kinds of trigger that change a control's painted state.</summary>
    public enum VisualStateTriggerTypes
    {
    }

    /// <summary>Paints a control's visual states through an off-screen buffer.</summary>
    public class BufferedPainter<TState>
    {
        /// <summary>
        /// Buffered painting needs the Windows theme API of Windows Vista (NT 6) or later with
        /// visual styles on.
        /// </summary>
        public static bool IsSupported()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                   && Environment.OSVersion.Version.Major >= 6
                   && VisualStyleRenderer.IsSupported;
        }
    }
}
