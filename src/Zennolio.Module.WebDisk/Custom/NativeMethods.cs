/*
 * Declares P/Invoke signatures for user32 and gdi32. CreateRoundRectRgn builds a rounded region
 * that SetWindowRgn clips a window to. GetWindowLong, SetWindowLongA and
 * SetLayeredWindowAttributes read and change window styles and layered-window transparency.
 */
using System;
using System.Runtime.InteropServices;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// The user32 and gdi32 calls that shape the preview window.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

        /// <summary>
        /// Coordinates are in pixels; cx and cy are the width and height of the ellipse that rounds
        /// each corner.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLongA(int hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, int crKey, byte bAlpha, int dwFlags);
    }
}
