/*
 * Shows the end-of-mission screen: a background image, a title, the mission and total scores, and
 * buttons to continue or quit. InitApplication builds the dialog once from game state.
 * OnCreateDevice loads the background texture, OnResetDevice creates the sprite, and OnLostDevice
 * or Dispose release it. OnFrameRender needs both the texture and the sprite, so it depends on
 * device creation and a reset having already happened. The button handlers switch the active
 * window and game mode held by WindowManager.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.Properties;
using Button = Microsoft.Samples.DirectX.UtilityToolkit.Button;
namespace Microsoft.MSRA.MS2.LLK.UI
{
    class GameWindow_EndMission : GameWindow
    {
        public GameWindow_EndMission() { }
        /// <summary>
        /// The score and mission texts are fixed when this runs, so they show the game state at
        /// that moment.
        /// </summary>
        public override void InitApplication(Framework frameWork)
        {
            m_Inited = true;
            m_Framework = frameWork;
            m_UIButton = new Dialog(frameWork);
            m_UIButton.SetTexture(0, Utility.FindMediaFile("UI_Btns.png"));
            // Font slots used below: slot 0 (15 pt) for buttons, slot 1 (24 pt) for the score
            // text, slot 2 (30 pt bold) for the title.
            m_UIButton.SetFont(0, "MS Shell Dlg", 15, FontWeight.Normal);
            m_UIButton.SetFont(1, "MS Shell Dlg", 24, FontWeight.Normal);
            m_UIButton.SetFont(2, "MS Shell Dlg", 30, FontWeight.Bold);
            int start_x = 20;
            int start_y = 40;
            Button continueButton = m_UIButton.AddButton(m_ContinueButton, Resources.EndMission_Continue, start_x, start_y, 130, 35);
            // Both button elements use font 0, and element 1 gets light grey text. The quit button
            // is set up the same way further down.
            m_UIButton.GetButton(m_ContinueButton)[0].FontIndex = 0;
            m_UIButton.GetButton(m_ContinueButton)[1].FontColor.Initialize(new ColorValue(0.9f, 0.9f, 0.9f, 1.0f));
            m_UIButton.GetButton(m_ContinueButton)[1].FontIndex = 0;
            continueButton.Click += new EventHandler(this.OnButtonContinue_Click);

            // Quit sits at x 470 on the same row as continue, at y 40.
            start_x += 450;
            Button quitButton = m_UIButton.AddButton(m_QuitButton, Resources.EndMission_Quit, start_x, start_y, 130, 35);
            quitButton[0].FontIndex = 0;
            quitButton[1].FontColor.Initialize(new ColorValue(0.9f, 0.9f, 0.9f, 1.0f));
            quitButton[1].FontIndex = 0;
            quitButton.Click += new EventHandler(this.OnButtonQuit_Click);
            int width = 500;
            start_x = 200;
            start_y += 100;
            // The title shows one less than CurrentMission. For example, CurrentMission 3 gives a
            // title built around 2.
            int currentmission = WindowManager.GameMode.CurrentMission - 1;
            string mission_complete = Resources.EndMission_Mission + currentmission.ToString() + Resources.EndMission_Complete;
            StaticText _title = m_UIButton.AddStatic(m_titleText, mission_complete, start_x, start_y, width, 50);
            _title[0].FontColor.Initialize(new ColorValue(1.0f, 0.5f, 0.0f, 1.0f));
            _title[0].textFormat = DrawTextFormat.WordBreak;
            _title[0].FontIndex = 2;
            // The blank line after the mission score puts the total on its own line inside the
            // 100-pixel-high text box at y 210.
            string myscores = Resources.EndMission_your_mission_scores + WindowManager.GameMode.LastMissionScore.ToString() + "\n\n";
            string totalscores = myscores + Resources.EndMission_Your_total_scores + WindowManager.GameMode.TotalScores.ToString();
            start_x = 200;
            start_y += 70;
            m_UIButton.AddStatic(m_ScoreText, totalscores, start_x, start_y, width, 100);
            m_UIButton.GetStaticText(m_ScoreText)[0].FontColor.Initialize(new ColorValue(1.0f, 0.5f, 0.0f, 1.0f));
            m_UIButton.GetStaticText(m_ScoreText)[0].textFormat = DrawTextFormat.WordBreak;
            m_UIButton.GetStaticText(m_ScoreText)[0].FontIndex = 1;
        }
        public override void OnCreateDevice(Device device)
        {
            m_Created = true;
            m_Device = device;
            // TextureLoader.FromFile puts the texture in the managed pool, where it survives
            // device resets. That is why it is loaded here and not in OnResetDevice. A texture
            // from an earlier device creation is released first.
            if (m_EndPageTex != null)
                m_EndPageTex.Dispose();
            m_EndPageTex = TextureLoader.FromFile(device, Utility.FindMediaFile("Bg_End.png"));
        }
        public override void OnResetDevice(Device device)
        {
            // Dispose here releases only the sprite, so a sprite left over from an earlier reset
            // is freed before a new one is made.
            Dispose();
            m_Sprite = new Sprite(device);
            m_UIButton.SetLocation(0, 0);
            m_UIButton.SetSize(500, 150);
            m_UIButton.SetControlMouseDown();
        }
        public override void OnLostDevice()
        {
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }
        /// <summary>
        /// Returns false until the window is both initialized and has a device, so messages go
        /// elsewhere until then.
        /// </summary>
        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg,
            IntPtr wParam, IntPtr lParam)
        {
            if (!Inited || !Created)
                return false;
            return m_UIButton.MessageProc(hWnd, msg, wParam, lParam);
        }
        public override void OnFrameRender(Device device,
            float elapsedTime)
        {
            // The background is drawn first and stretched to 640 by 480, so the dialog rendered
            // after it appears on top.
            m_Sprite.Begin(SpriteFlags.None);
            m_Sprite.Draw2D(m_EndPageTex, Rectangle.Empty, new SizeF(640, 480), Point.Empty, Color.White);
            m_Sprite.End();
            m_UIButton.OnRender(elapsedTime);
        }
        /// <summary>
        /// Returns play to the playing window and plays the win sound.
        /// </summary>
        void OnButtonContinue_Click(object sender, EventArgs e)
        {
            m_UIButton.SetControlMouseDown();
            WindowManager.ActiveWindow = WindowManager.PlayingWindow;
            WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
            Sounder.GetSounder().Play((int)EFFECT_TYPE.BATTLE_WIN_SOUND);
        }

        /// <summary>
        /// Goes back to the welcome window and puts the game into waiting mode without playing a
        /// sound.
        /// </summary>
        void OnButtonQuit_Click(object sender, EventArgs e)
        {
            m_UIButton.SetControlMouseDown();
            WindowManager.ActiveWindow = WindowManager.WelcomeWindow;
            WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
        }
        public override void Dispose()
        {
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }
        /// <summary>
        /// Convert.ToInt16 turns a missing setting into 0. A non-numeric setting throws while the
        /// class is being initialized.
        /// </summary>
        private static int ScoreItemNumber = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["ScoreItemNumber"]);
        /// <summary>
        /// Control IDs within m_UIButton. AddButton and AddStatic register controls under these
        /// IDs, and GetButton and GetStaticText find them by the same values, so each ID must be
        /// unique.
        /// </summary>
        private const int m_ContinueButton = 0;
        private const int m_List = 1;
        private const int m_ScoreText = 2;
        private const int m_ScoreListFailText = 3;
        private const int m_ScoreListNumberText = 4;
        private const int m_ScoreListUserText = 5;
        private const int m_ScoreListScoreText = 6;
        private const int m_ScoreListTimeText = 7;
        private const int m_titleText = 8;
        private const int m_QuitButton = 9;
        private Framework m_Framework = null;
        private Device m_Device = null;
        private Sprite m_Sprite = null;
        private Texture m_EndPageTex = null;
        private Dialog m_UIButton = null;
    }
}
