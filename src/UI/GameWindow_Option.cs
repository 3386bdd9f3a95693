/*
 * Draws a draggable options overlay during play: a textured window with one dialog that holds
 * music and effects volume sliders and restart, back-to-game and quit buttons. InitApplication
 * builds the controls once, OnCreateDevice loads the window texture for each new device, and
 * OnResetDevice rebuilds the sprite and places the dialog at a fixed offset from the window.
 * OnMouseDown, OnMouseMove and OnMouseUp drag the window, and the dialog moves with it. The button
 * handlers change the WindowManager game state, clear OptionsUp and put the window back at (100,
 * 100). Slider changes are written to both Sounder and GameMode.
 */
using System;

using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Windows.Forms;

using Button = Microsoft.Samples.DirectX.UtilityToolkit.Button;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    /// <summary>运行中的选项窗口
    /// </summary>
    class GameWindow_Option : GameWindow
    {
        //特制窗口
        private Sprite m_WindowSprite;
        /// <summary>
        /// Loaded in OnCreateDevice and drawn at its own size at m_WindowLocation.
        /// </summary>
        private Texture m_WindowTexture;
        private Point m_WindowLocation = new Point(100, 100);
        /// <summary>
        /// Used for hit-testing and for clamping the window while it is dragged.
        /// </summary>
        private Size m_WindowSize = new Size(446, 266);

        //按钮们
        private Dialog m_UIButton;
        /// <summary>
        /// Device the texture was loaded for; OnCreateDevice skips reloading when it gets the same
        /// device again.
        /// </summary>
        private Device m_device;
        Framework m_Framework;

        //窗口移动
        private bool m_IsMouseDownOnBorder = false;
        /// <summary>
        /// Last pointer position seen during a drag, after clamping; each move uses it to work out
        /// the offset.
        /// </summary>
        private Point m_MousePosition;

        //布局设计
        //子布局在UIButton上加入按钮们
        private Point m_UIButtonLocation = new Point(40, 34);
        /// <summary>
        /// Offset of the dialog from the window's top-left corner, so the dialog sits at (140, 134)
        /// while the window is at (100, 100).
        /// </summary>
        private Size m_UIButtonSize = new Size(367, 187);

        /// <summary>
        /// Control IDs inside m_UIButton; the click handlers look their buttons up by them.
        /// </summary>
        private const int m_BackToGame = 0;
        /// <summary>
        /// The slider IDs skip 3.
        /// </summary>
        private const int m_MainMenu = 1;
        private const int m_Restart = 2;
        private const int m_Music = 4;
        private const int m_Effects = 5;
        private const int m_MusicText = 6;
        private const int m_EffectsText = 7;

        /// <summary>
        /// The m_Inited guard means controls and handlers are added only once, even if this is
        /// called again.
        /// </summary>
        public override void InitApplication(Framework framework)
        {
            if (m_Inited)
            {
                return;
            }

            m_Inited = true;            
            m_Framework = framework;

            //Buttons              
            m_UIButton = new Dialog(framework);
            m_UIButton.SetFont(1, "MS Shell Dlg", 16, FontWeight.Light);
            m_UIButton.SetFont(2, "MS Shell Dlg", 15, FontWeight.Normal);
            m_UIButton.SetFont(3, "Impact", 30, FontWeight.ExtraLight);
            
            // Rows are 45 apart starting at y 10: music at 10, effects at 55, restart at 100, and
            // back and quit at 145. Sliders start 100 to the right of their labels and 5 higher,
            // and are 215 by 25.
            int nButtonDistance = 45;
            int nTextLeft = 100;
            int nButtonWidth = 120;
            int nButtonHeight = 40;
            int nSliderWidth = 100;
            int nSliderHeight = 30;
            int nSliderX = 215;
            int nSliderY = 25;

            //背景音乐
            int buttonX = 20;
            int buttonY = 10;

            m_UIButton.AddStatic(m_MusicText, Properties.Resources.Option_Music_Volume, buttonX, buttonY, nSliderWidth, nSliderHeight);
            m_UIButton.GetStaticText(m_MusicText)[0].textFormat = DrawTextFormat.WordBreak;
            m_UIButton.GetStaticText(m_MusicText)[0].FontIndex = 2;
            // The range is 0 to 100, and the slider starts at Sounder's current music volume.
            Slider MusicSlider=m_UIButton.AddSlider(m_Music, buttonX + nTextLeft, buttonY-5, nSliderX, nSliderY, 0, 100, Sounder.GetSounder().MusicVolume, false);
            MusicSlider.ValueChanged += new EventHandler(OnMusic_ValueChanged);

            //动作音效
            buttonY += nButtonDistance;
            m_UIButton.AddStatic(m_EffectsText, Properties.Resources.Option_Sound_Effects, buttonX, buttonY, nSliderWidth, nSliderHeight);
            m_UIButton.GetStaticText(m_EffectsText)[0].textFormat = DrawTextFormat.WordBreak;
            m_UIButton.GetStaticText(m_EffectsText)[0].FontIndex = 2;
            Slider EffectsSlider=m_UIButton.AddSlider(m_Effects, buttonX + nTextLeft, buttonY-5, nSliderX, nSliderY, 0, 100, Sounder.GetSounder().EffectsVolume, false);
            EffectsSlider.ValueChanged += new EventHandler(OnEffects_ValueChanged);
            // Plays the click sound when the slider is released, so it sounds at the effects
            // volume just set.
            EffectsSlider.MouseUp += new EventHandler(OnEffects_MouseUp);

            //重新开始
            buttonY += nButtonDistance;            
            Button Restart = m_UIButton.AddButton(m_Restart, Properties.Resources.Option_Restart_game, buttonX + 100, buttonY, nButtonWidth, nButtonHeight);
            Restart.Click += new EventHandler(OnRestart_Click);

            //返回游戏                        
            buttonY += nButtonDistance;            
            // Back sits at x 20 and quit at x 220 on the same row.
            Button BackToGame=m_UIButton.AddButton(m_BackToGame, Properties.Resources.Option_Back_to_game, buttonX, buttonY, nButtonWidth, nButtonHeight);
            BackToGame.Click += new EventHandler(OnBackToGame_Click);

            //回到主界面
            Button MainMenu=m_UIButton.AddButton(m_MainMenu, Properties.Resources.Option_Quit_Game, buttonX + 200, buttonY, nButtonWidth, nButtonHeight);                        
            MainMenu.Click += new EventHandler(OnMainMenu_Click);            
        }

        public override void OnResetDevice(Device device)
        {                  
            // Releases the old sprite before a new one is made for the reset device.
            Dispose();
            m_WindowSprite = new Sprite(device);

            //这两个同样reset一下
            m_UIButton.SetLocation(m_WindowLocation.X + m_UIButtonLocation.X, m_WindowLocation.Y + m_UIButtonLocation.Y);
            m_UIButton.SetSize(m_UIButtonSize.Width, m_UIButtonSize.Height);
        }

        public override void OnLostDevice()
        {
            if (m_WindowSprite != null)
            {
                m_WindowSprite.Dispose();
                m_WindowSprite = null;
            }
        }

        /// <summary>
        /// The first device, or a different one, sets the create flag and loads the texture; the
        /// same device again changes nothing.
        /// </summary>
        public override void OnCreateDevice(Device device)
        {
            if (m_Created && device == m_device)
            {
                return;
            }
            m_Created = true;

            //参数意义：Device设备；文件名；尺寸设置未指定（定义在文件中）；分级设置；对齐方式；
            //指定内存用作数据存储的类别；决定如何处理图像；字色；调色板；输入报头信息）
            m_device = device;
            // The colour key 0xFFFF00FF makes that colour transparent. Format A8R8G8B8 keeps an
            // alpha channel for the AlphaBlend draw. A new device replaces the old device's texture.
            if (m_WindowTexture != null)
            {
                m_WindowTexture.Dispose();
            }
            // Width and height of 0 take the size from the file, and 1 builds a single mip level.
            m_WindowTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("Option_Bg.png"), 0, 0, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, unchecked((int)0xFFFF00FF));
            
        }


        /// <summary>
        /// Alpha blending uses the texture's alpha, so the colour-keyed pixels are not drawn; the
        /// dialog is rendered over the window.
        /// </summary>
        public override void OnFrameRender(Device device, float elapsedTime)
        {
            m_WindowSprite.Begin(SpriteFlags.AlphaBlend);
            m_WindowSprite.Draw2D(m_WindowTexture, Rectangle.Empty, Size.Empty, m_WindowLocation, Color.White);            
            m_WindowSprite.End();
            
           
            // Render the UI elements
            m_UIButton.OnRender(elapsedTime);

        }

        /// <summary>
        /// Every message goes to the dialog, which needs InitApplication to have run first.
        /// </summary>
        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            return m_UIButton.MessageProc(hWnd, msg, wParam, lParam);            
        }

        /// <summary>
        /// Any point strictly inside the window starts a drag, not only its border. Example: with
        /// the window at (100, 100) that means x from 101 to 545 and y from 101 to 365.
        /// </summary>
        public void OnMouseDown(Point point)
        {
            if (point.Y > m_WindowLocation.Y && point.Y < m_WindowLocation.Y + m_WindowSize.Height && point.X > m_WindowLocation.X && point.X < m_WindowLocation.X + m_WindowSize.Width)
            {
                m_IsMouseDownOnBorder = true;
                m_MousePosition = point;
            }
        }

        public void OnMouseUp()
        {
            m_IsMouseDownOnBorder = false;
        }

        /// <summary>
        /// The pointer is clamped to x 6..634 and y 6..474, and the window moves by the offset
        /// since the last point. It is then kept within x 6..188 and y 30..208. Example: the window
        /// at (100, 100) dragged from (200, 200) to (300, 150) gives (200, 50), and x is clamped to
        /// 188.
        /// </summary>
        public override void OnMouseMove(Point point)
        {
            if (m_IsMouseDownOnBorder == false)
            {
                return;
            }

            if (point.X < 6) point.X = 6;
            if (point.X > 632+2) point.X = 632+2;
            if (point.Y < 6) point.Y = 6;
            if (point.Y > 474) point.Y = 474; 
            
            Point newp = new Point(point.X + m_WindowLocation.X - m_MousePosition.X, point.Y + m_WindowLocation.Y - m_MousePosition.Y);

            //位置往回修正
            m_MousePosition = point;
            if (newp.X < 6) newp.X = 6;
            if (newp.X + m_WindowSize.Width + 6 > 640) newp.X = 634 - m_WindowSize.Width;
            if (newp.Y < 30) newp.Y = 30;
            if (newp.Y + m_WindowSize.Height + 6 > 480) newp.Y = 474 - m_WindowSize.Height;

            // The dialog is moved only when the window's position actually changes.
            if (newp != m_WindowLocation)
            {
                m_WindowLocation = newp;

                m_UIButton.SetLocation(m_WindowLocation.X + m_UIButtonLocation.X, m_WindowLocation.Y + m_UIButtonLocation.Y);
            }
        }


        /// <summary>
        /// Clearing OptionsUp hides the overlay, and resetting the location makes the next opening
        /// start at (100, 100).
        /// </summary>
        private void OnBackToGame_Click(object sender, EventArgs e)
        {
            WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
            m_UIButton.SetControlMouseDown();
            
            m_UIButton.GetButton(m_BackToGame).OnMouseExit();
            
            WindowManager.GameMode.OptionsUp = false;
            m_WindowLocation=new Point(100,100);
        }

        private void OnMainMenu_Click(object sender, EventArgs e)
        {
            m_UIButton.SetControlMouseDown();
            m_UIButton.GetButton(m_MainMenu).OnMouseExit();

            // The active window is switched before the mode changes, and the welcome music replaces
            // the in-game music.
            WindowManager.ActiveWindow = WindowManager.WelcomeWindow;
            WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
            Sounder.GetSounder().PlayBackground(SoundeDataDefinition.SOUND_START_BG);

            WindowManager.GameMode.OptionsUp = false;
            m_WindowLocation=new Point(100,100);
        }

        /// <summary>
        /// Only acts while the game is paused; in any other mode the click does nothing. Otherwise
        /// it restarts the playing window, makes that window active and returns to play.
        /// </summary>
        private void OnRestart_Click(object sender, EventArgs e)
        {
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
            {
                m_UIButton.SetControlMouseDown();
                m_UIButton.GetButton(m_Restart).OnMouseExit();

                GameWindow_Playing playingWindow = WindowManager.PlayingWindow;
                playingWindow.RestartGame();
                WindowManager.ActiveWindow = playingWindow;

                WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
                WindowManager.GameMode.OptionsUp = false;
                m_WindowLocation=new Point(100,100);
            }
        }

        private void OnEffects_MouseUp(object sender, EventArgs e)
        {
            Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_CLICK);
        }
        /// <summary>
        /// Slider values from 0 to 100 go to Sounder, so they take effect, and to GameMode, which
        /// keeps the setting.
        /// </summary>
        private void OnEffects_ValueChanged(object sender, EventArgs e)
        {
            Sounder.GetSounder().EffectsVolume = ((Slider)sender).Value;
            WindowManager.GameMode.EffectsVolume = ((Slider)sender).Value;
        }

        /// <summary>
        /// Same as the effects handler, but for the music volume.
        /// </summary>
        private void OnMusic_ValueChanged(object sender, EventArgs e)
        {
            Sounder.GetSounder().MusicVolume = ((Slider)sender).Value;
            WindowManager.GameMode.MusicVolume = ((Slider)sender).Value;
        }


        /// <summary>
        /// Only the sprite is released; the texture stays until OnCreateDevice gets a different
        /// device.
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
