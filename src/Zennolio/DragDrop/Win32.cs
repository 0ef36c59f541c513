/*
 * Exposes the user32 GetCursorPos call, which fills a POINT with the cursor's screen coordinates.
 */
using System.Windows;
using System.Windows.Threading;

namespace DragDrop
{
    public static class Win32
    {
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// The call returns false when it fails.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        public static extern bool GetCursorPos(ref POINT point);
    }
}
