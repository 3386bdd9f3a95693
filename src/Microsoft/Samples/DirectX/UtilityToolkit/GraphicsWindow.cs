/*
 * A Windows Forms window that gives each message to the Framework and then, in most cases, to the
 * base form, after handling parts of the system menu itself. WM_INITMENU greys the system menu
 * items at positions 1 and 4, and WM_COMMAND values matching system commands minimize, close or
 * restore the form, while size, move and maximize do nothing here. Message 787 pops up the system
 * menu at the cursor.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;

using Microsoft.MSRA.MS2.LLK.UI;
using Microsoft.MSRA.MS2.LLK.Win32API;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public class GraphicsWindow : System.Windows.Forms.Form
    {
        const int WM_COMMAND = 0x0111;
        const int WM_SYSCOMMAND = 0x0112;
        const int WM_INITMENU = 0x0116;
        const int SC_SIZE = 0xF000;
        const int SC_MOVE = 0xF010;
        const int SC_MINIMIZE = 0xF020;
        const int SC_MAXIMIZE = 0xF030;
        const int SC_CLOSE = 0xF060;
        const int SC_RESTORE = 0xF120;

        private Framework frame; // To call the user's code on messages.
        private bool bIsDestroyed = false;

        public GraphicsWindow(Framework f)
        {
            frame = f;

            // Framework.MinWindowSize sets the smallest size the form can be resized to.
            MinimumSize = Framework.MinWindowSize;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Message 0x0002 sets bIsDestroyed, and nothing here clears it again.
            if (m.Msg == 0x0002)
                bIsDestroyed = true;
                        
            if (m.Msg == WM_INITMENU)
            {
                IntPtr hSysMenu = Win32Helper.GetSystemMenu(Handle, false);
                Win32Helper.EnableMenuItem(hSysMenu, 1, Win32Helper.MenuFlags.MF_GRAYED | Win32Helper.MenuFlags.MF_BYPOSITION);
                Win32Helper.EnableMenuItem(hSysMenu, 4, Win32Helper.MenuFlags.MF_GRAYED | Win32Helper.MenuFlags.MF_BYPOSITION);
            }

            if (m.Msg == WM_COMMAND)
            {
                IntPtr nWParam = m.WParam;

                // WParam is compared whole, so only an exact match with one of the SC values acts.
                switch (nWParam.ToInt32())
                {
                    case SC_SIZE:
                    case SC_MOVE:
                    case SC_MAXIMIZE:
                        break;
                    case SC_MINIMIZE:
                        WindowState = FormWindowState.Minimized;
                        break;
                    case SC_CLOSE:
                        Close();
                        break;
                    case SC_RESTORE:
                        WindowState = FormWindowState.Normal;
                        break;
                }
            }

            if (m.Msg == 787)
                Win32Helper.PopSystemMenu(Handle);

            // The Framework sees every message, including those handled above, before the base
            // form does.
            frame.WindowsProcedure(ref m);

            // Once the flag is set, a left button up still reaches the framework but never the base
            // form.
            if (bIsDestroyed && m.Msg == (int)NativeMethods.WindowMessage.LeftButtonUp)
                return;

            base.WndProc(ref m);
        }
    }
}
