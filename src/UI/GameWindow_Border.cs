/*
 * Draws the 640x480 window frame and handles the borderless window's title-bar behaviour. That
 * means the help, minimize and close buttons, dragging the window, and a right-click system menu.
 * InitApplication builds the button dialog once, OnCreateDevice loads the frame texture once, and
 * OnResetDevice recreates the sprite and places the dialog. OnFrameRender needs both of these done
 * first. The mouse handlers share the drag flag and the grab point: OnMouseDown sets them,
 * OnMouseMove uses them, and OnMouseUp clears the drag flag.
 */
using System;
using Microsoft.MSRA.MS2.LLK.Properties;
using Microsoft.MSRA.MS2.LLK.Win32API;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    class GameWindow_Border : GameWindow
    {
        Sprite m_WindowSprite;
        Texture m_WindowTexture;
        Dialog m_UIButton;
        Framework m_Framework;
        /// <summary>
        /// True only between a mouse-down inside the top 30 pixels and the next mouse-up; while
        /// true, mouse moves drag the form.
        /// </summary>
        bool m_IsMouseDownOnBorder;
        /// <summary>
        /// Point where the drag began; it is kept fixed so the same spot of the window stays under
        /// the cursor.
        /// </summary>
        System.Drawing.Point m_MousePosition;
        private readonly string LLK_HELP_FILE_NAME = Resources.Boder_Help_File;

        #region Button-related members
        private const int m_Minimize = 0;
        private const int m_Close = 1;
        private const int m_Help = 2;
        #endregion

        public GameWindow_Border()
        {
        }

        /// <summary>
        /// The m_Inited guard makes repeat calls do nothing, so the buttons and their Click
        /// handlers are added only once.
        /// </summary>
        public override void InitApplication(Framework framework)
        {
            if (m_Inited)
            {
                return;
            }
            m_Inited = true;
            m_Framework = framework;
            m_UIButton = new Dialog(framework);

            /*Add the buttons*/
            int dialogX = 10;
            Button button_Help;
            // The assignments inside the arguments advance dialogX by 20 per button. Help goes at
            // x 10, Minimize at 30 and Close at 50, each 20 wide and 25 tall at y 5 in the dialog.
            button_Help = m_UIButton.AddButton(m_Help,"?",
                dialogX, 5, 20, 25);
            Button button_Minimize;
            button_Minimize = m_UIButton.AddButton(m_Minimize, "-",
                dialogX = dialogX+20, 5,
                20, 25);
            Button button_Close;
            button_Close = m_UIButton.AddButton(m_Close, "X", 
                dialogX = dialogX+20, 5,
                20, 25);

            button_Minimize.Click += new EventHandler(OnMinimize_Click);
            button_Close.Click += new EventHandler(OnClose_Click);
            button_Help.Click += new EventHandler(OnHelp_Click);
        }

        

        /// <summary>
        /// Dispose first releases any sprite left from before the reset, so a reset replaces the
        /// sprite instead of leaving the old one alive.
        /// </summary>
        public override void OnResetDevice(Device device)
        {
            Dispose();
            m_WindowSprite = new Sprite(device);
            m_UIButton.SetLocation(560,0);
            m_UIButton.SetSize(80, 15);
        }

        /// <summary>
        /// Only the sprite is released. The frame texture lives in Pool.Managed, which Direct3D
        /// restores itself after a device reset.
        /// </summary>
        public override void OnLostDevice()
        {
            if (m_WindowSprite != null)
            {
                m_WindowSprite.Dispose();
                m_WindowSprite = null;
            }
        }

        public override void OnCreateDevice(Device device)
        {
            if (m_Created)
            {
                return;
            }

            // m_Created is set before loading, so later OnCreateDevice calls skip the load even if
            // this one threw.
            m_Created = true;
            // The texture is loaded at 640x480 with one mip level, and the last argument is the
            // colour key used for transparency.
            m_WindowTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("Window_bg.png"), 640, 480, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, unchecked((int)0xFFFF00FF));
        }
        /// <summary>
        /// Uses m_WindowSprite, which exists only after OnResetDevice and is null after
        /// OnLostDevice, so rendering must happen between those calls.
        /// </summary>
        public override void OnFrameRender(Device device, float elapsedTime)
        {
            m_WindowSprite.Begin(SpriteFlags.AlphaBlend);

            System.Drawing.Size scale = new System.Drawing.Size(640,480);

            // An empty source rectangle draws the whole texture, stretched to 640x480 at the
            // top-left corner with no tint.
            m_WindowSprite.Draw2D(m_WindowTexture, System.Drawing.Rectangle.Empty,
                            scale,
                            System.Drawing.Point.Empty, System.Drawing.Color.White);
            m_WindowSprite.End();

            // Render the buttons.
            m_UIButton.OnRender(elapsedTime);
        }


        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            return m_UIButton.MessageProc(hWnd, msg, wParam, lParam);
        }

        public void OnRightMouseUp(System.Drawing.Point point)
        {
            // The menu opens only in the top 30-pixel strip left of x 570, so right-clicks over
            // the buttons on the right do not open it.
            if (point.Y < 30 && point.X < 570)
            {
                Win32Helper.PopSystemMenu(m_Framework.WindowForm.Handle);
            }
        }

        public void OnMouseDown(System.Drawing.Point point)
        {
            if (point.Y < 30)
            {
                m_IsMouseDownOnBorder = true;
                m_MousePosition = point;
            }
        }

        public void OnMouseUp()
        {
            m_IsMouseDownOnBorder = false;
        }

        public override void OnMouseMove(System.Drawing.Point point)
        {
            if (m_IsMouseDownOnBorder)
            {
                // The new form position is the old one plus the cursor's offset from the grab
                // point. For example, a grab at (100,10) with the cursor now at (130,15) and the
                // form at (200,200) moves the form to (230,205).
                m_Framework.Window.FindForm().Location = new System.Drawing.Point(point.X + m_Framework.Window.FindForm().Location.X - m_MousePosition.X,
                                                                                  point.Y + m_Framework.Window.FindForm().Location.Y - m_MousePosition.Y);
            }

        }


        private void OnMinimize_Click(object sender, EventArgs e)
        {
            m_Framework.Window.FindForm().WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }

        private void OnClose_Click(object sender, EventArgs e)
        {
            m_Framework.Window.FindForm().Close();
        }

        private void OnHelp_Click(object sender, EventArgs e)
        {
            try{
                // The help file is looked up next to the executing assembly, not in the working
                // directory.
                string sPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                sPath=System.IO.Path.GetDirectoryName(sPath);

                sPath = System.IO.Path.Combine(sPath, LLK_HELP_FILE_NAME);
                // A missing help file is ignored without a message. Any exception while launching
                // is caught and dropped below, so the game keeps running.
                if (!System.IO.File.Exists(sPath))
                {
                    return;
                }

                // Mono's shell execute opens no document: on Unix the desktop's opener is asked.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    System.Diagnostics.Process.Start("xdg-open", "\"" + sPath + "\"");
                else
                    System.Diagnostics.Process.Start(sPath);
            }
            catch (Exception){
            }

        }

        /// <summary>
        /// Only the sprite is released; the texture and button dialog stay alive for the next
        /// reset.
        /// </summary>
        public override void Dispose()
        {
            if (m_WindowSprite != null)
            {
                m_WindowSprite.Dispose();
                m_WindowSprite = null;
            }
        }

    }
}
