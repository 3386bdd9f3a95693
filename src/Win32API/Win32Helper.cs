/*
 * Declares kernel32 and user32 calls for short path names, the system menu, posted messages, popup
 * menus and menu item state, with MenuFlags giving the menu bit values. PopSystemMenu joins two of
 * them to show a window's system menu where the cursor is.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Microsoft.MSRA.MS2.LLK.Win32API
{
    class Win32Helper
    {
        /// <summary>
        /// Several names share a value, such as MF_CHANGE and MF_HILITE at 0x80 or MF_APPEND and
        /// MF_OWNERDRAW at 0x100, so the call receiving them decides the meaning; combine flags
        /// with bitwise OR.
        /// </summary>
        public enum MenuFlags
        {
            MF_INSERT = 0x00000000,
            MF_CHANGE = 0x00000080,
            MF_APPEND = 0x00000100,
            MF_DELETE = 0x00000200,
            MF_REMOVE = 0x00001000,

            MF_BYCOMMAND = 0x00000000,
            MF_BYPOSITION = 0x00000400,

            MF_SEPARATOR = 0x00000800,

            MF_ENABLED = 0x00000000,
            MF_GRAYED = 0x00000001,
            MF_DISABLED = 0x00000002,

            MF_UNCHECKED = 0x00000000,
            MF_CHECKED = 0x00000008,
            MF_USECHECKBITMAPS = 0x00000200,

            MF_STRING = 0x00000000,
            MF_BITMAP = 0x00000004,
            MF_OWNERDRAW = 0x00000100,

            MF_POPUP = 0x00000010,
            MF_MENUBARBREAK = 0x00000020,
            MF_MENUBREAK = 0x00000040,

            MF_UNHILITE = 0x00000000,
            MF_HILITE = 0x00000080,
        }

        /// <summary>
        /// Writes the short form of path into shortPath, whose capacity in characters
        /// shortPathLength gives.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
          [MarshalAs(UnmanagedType.LPTStr)]
          string path,
          [MarshalAs(UnmanagedType.LPTStr)]
          StringBuilder shortPath,
          int shortPathLength);

        [DllImport("user32")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("User32")]
        public static extern int TrackPopupMenuEx(IntPtr hMenu, uint uFlags, int x, int y, IntPtr hWnd, IntPtr aPointerNotUsed);

        [DllImport("User32")]
        public static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, MenuFlags uEnable);

        public static void PopSystemMenu(IntPtr hHandle)
        {
            // bRevert false returns the window's current system menu rather than resetting it.
            IntPtr hSysMenu = GetSystemMenu(hHandle, false);
            Point pPoint = Cursor.Position;
            TrackPopupMenuEx(hSysMenu, 0, pPoint.X, pPoint.Y, hHandle, IntPtr.Zero);
        }

    }
}
