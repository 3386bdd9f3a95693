/*
 * Shows the end-of-game screen: a stretched background image, a main-menu button, a panel with the
 * final score and rank, and a panel listing the top local scores. The static SetScore submits the
 * score and stores it with the returned local and remote ranks. DisplayScores reads those statics
 * and is called only from InitApplication, so SetScore has to run before InitApplication for the
 * text to show the submitted score. OnCreateDevice loads the background and starts the end music,
 * OnResetDevice builds the sprite and places the dialogs, and OnFrameRender draws the background
 * first and then all three dialogs. Only the button dialog receives window messages.
 */
using System;
using System.Windows.Forms;

using Microsoft.Samples.DirectX.UtilityToolkit;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using Microsoft.MSRA.MS2.LLK.Data;
using System.Configuration;

using Button = Microsoft.Samples.DirectX.UtilityToolkit.Button;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    /// <summary>游戏结束界面
    /// </summary>
    class GameWindow_End : GameWindow
    {
        /// <summary>
        /// Caps how many rows the score list shows. A missing setting converts to 0, so no rows are
        /// shown, and a non-numeric setting throws while the class is being initialized.
        /// </summary>
        static int ScoreItemNumber = Convert.ToInt16(ConfigurationManager.AppSettings["ScoreItemNumber"]);

        /// <summary>
        /// ScoreManager is first initialized for the current game mode, so the score goes to that
        /// mode's list. SubmitScore returns the local rank at index 0 and the remote rank at index
        /// 1, and either one may be SUBMIT_ERROR or RANK_TOOLOW instead of a position.
        /// </summary>
        public static void SetScore(int score)
        {
            m_Score = score;
            ScoreManager.Init(WindowManager.Config.Mode);
            int[] rank = ScoreManager.SubmitScore(m_Score);
            m_LocalRank = rank[0];
            m_RemoteRank = rank[1];
        }

        private Microsoft.Samples.DirectX.UtilityToolkit.Framework m_Framework = null;

        private Device m_Device;
        private Sprite m_Sprite;
        private Texture m_EndPageTex;

        /// <summary>
        /// Of the three dialogs, only m_UIButton gets input through OnMsgProc; the other two only
        /// display text.
        /// </summary>
        private Dialog m_UIButton;
        private Dialog m_ScoreTextPanel;
        private Dialog m_ScoreListPanel;

        //主菜单
        private const int m_MainMenu = 0;

        //排行榜
        private const int m_List = 1;

        /// <summary>
        /// Rank codes: SUBMIT_ERROR shows the unknown text, RANK_TOOLOW shows the too-low text, and
        /// any other value is printed as the rank.
        /// </summary>
        private static int m_LocalRank = ScoreManager.RANK_TOOLOW;
        /// <summary>
        /// Chooses the rank text the same way as m_LocalRank, but only when DisplayScores is called
        /// with false.
        /// </summary>
        private static int m_RemoteRank = ScoreManager.RANK_TOOLOW;
        /// <summary>
        /// Stays at -1 until SetScore runs, and -1 is what the score line shows if it is built
        /// before then.
        /// </summary>
        private static int m_Score = -1;

        //最后得分文字
        private const int m_ScoreText = 2;

        //排行榜失败文字
        private const int m_ScoreListFailText = 3;

        //排行榜文字-名次
        private const int m_ScoreListNumberText = 4;
        //用户名
        private const int m_ScoreListUserText = 5;
        //分数
        private const int m_ScoreListScoreText = 6;
        //时间
        private const int m_ScoreListTimeText = 7;

        public GameWindow_End()
        {
        }

        #region Init Device

        /// <summary>
        /// There is no guard on m_Inited here, so each call builds new dialogs and attaches another
        /// click handler.
        /// </summary>
        public override void InitApplication(Microsoft.Samples.DirectX.UtilityToolkit.Framework frameWork)
        {
            m_Inited = true;
            m_Framework = frameWork;

            #region UIButton
            m_UIButton = new Dialog(frameWork);
            // Texture slot 0 holds the button images; font 0 is 15 pt and font 1 is 24 pt.
            m_UIButton.SetTexture(0, Utility.FindMediaFile("UI_Btns.png"));
            //精确点
            m_UIButton.SetFont(0, "MS Shell Dlg", 15, FontWeight.Normal);
            m_UIButton.SetFont(1, "MS Shell Dlg", 24, FontWeight.Normal);
            
            Button btn = m_UIButton.AddButton(m_MainMenu, Properties.Resources.End_Main_menu, 36, 60, 130, 35);
            // Entries 0 and 1 of the button both use the 24 pt font, and entry 1 also gets a
            // near-white text colour.
            m_UIButton.GetButton(m_MainMenu)[0].FontIndex = 1;
            m_UIButton.GetButton(m_MainMenu)[1].FontColor.Initialize(new ColorValue(0.9f, 0.9f, 0.9f, 1.0f));
            m_UIButton.GetButton(m_MainMenu)[1].FontIndex = 1;
            btn.Click += new EventHandler(OnButtonMainMenu_Click);

            #endregion

            #region ScoreTextPanel
            m_ScoreTextPanel = new Dialog(frameWork);
            m_ScoreTextPanel.SetFont(1, "MS Shell Dlg", 28, FontWeight.Light);
            // A single 500 by 100 static at (10, 0) inside its dialog; WordBreak lets the score
            // line wrap onto a second line.
            m_ScoreTextPanel.AddStatic(m_ScoreText, "", 10, 0, 500, 100);
            m_ScoreTextPanel.GetStaticText(m_ScoreText)[0].FontColor.Initialize(new ColorValue(1.0f, 0.5f, 0, 1.0f));
            m_ScoreTextPanel.GetStaticText(m_ScoreText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreTextPanel.GetStaticText(m_ScoreText)[0].FontIndex = 1;
            #endregion

            #region ScoreList
            // Five statics share y 0 and differ only in x: numbers at 10, users at 60, scores at
            // 160, fail text at 200 and times at 400. Each one holds newline-separated rows, so
            // the rows line up as columns.
            m_ScoreListPanel = new Dialog(frameWork);
            m_ScoreListPanel.SetFont(1, "MS Shell Dlg", 17, FontWeight.ExtraLight);
            m_ScoreListPanel.AddStatic(m_ScoreListFailText, "", 200, 0, 500, 400);
            m_ScoreListPanel.GetStaticText(m_ScoreListFailText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_ScoreListPanel.GetStaticText(m_ScoreListFailText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreListPanel.GetStaticText(m_ScoreListFailText)[0].FontIndex = 1;

            m_ScoreListPanel.AddStatic(m_ScoreListNumberText, "", 10, 0, 500, 400);
            m_ScoreListPanel.GetStaticText(m_ScoreListNumberText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_ScoreListPanel.GetStaticText(m_ScoreListNumberText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreListPanel.GetStaticText(m_ScoreListNumberText)[0].FontIndex = 1;

            m_ScoreListPanel.AddStatic(m_ScoreListUserText, "", 60, 0, 500, 400);
            m_ScoreListPanel.GetStaticText(m_ScoreListUserText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_ScoreListPanel.GetStaticText(m_ScoreListUserText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreListPanel.GetStaticText(m_ScoreListUserText)[0].FontIndex = 1;

            m_ScoreListPanel.AddStatic(m_ScoreListScoreText, "", 160, 0, 500, 400);
            m_ScoreListPanel.GetStaticText(m_ScoreListScoreText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_ScoreListPanel.GetStaticText(m_ScoreListScoreText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreListPanel.GetStaticText(m_ScoreListScoreText)[0].FontIndex = 1;

            m_ScoreListPanel.AddStatic(m_ScoreListTimeText, "", 400, 0, 500, 400);
            m_ScoreListPanel.GetStaticText(m_ScoreListTimeText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_ScoreListPanel.GetStaticText(m_ScoreListTimeText)[0].textFormat = DrawTextFormat.WordBreak;
            m_ScoreListPanel.GetStaticText(m_ScoreListTimeText)[0].FontIndex = 1;
            
            // true selects the local rank for the score line.
            DisplayScores(true);
            #endregion


        }
        #endregion


        #region Screen Show
        /// <summary>
        /// bLocal only picks which rank is shown; the list always comes from GetLocalTop. Example:
        /// with score 1200 and local rank 3 the panel shows the mode name, a newline, then the
        /// your-score text, 1200, the rank text and 3.
        /// </summary>
        private void DisplayScores(bool bLocal)
        {
            ScoreInfo[] ScoreList = ScoreManager.GetLocalTop();
            string GameMode;
            // Mode 0 is leisure, and every other value is shown as mission.
            if (WindowManager.Config.Mode == 0)
                GameMode = Microsoft.MSRA.MS2.LLK.Properties.Resources.End_Leisure_Mode;
            else
                GameMode = Microsoft.MSRA.MS2.LLK.Properties.Resources.End_Mission_Mode;

            string ScoreText = GameMode + "\n" + Microsoft.MSRA.MS2.LLK.Properties.Resources.End_Your_score + m_Score.ToString() + Microsoft.MSRA.MS2.LLK.Properties.Resources.End_Rank;
            int nRank;
            if (bLocal)
                nRank = m_LocalRank;
            else
                nRank = m_RemoteRank;

            if (nRank == ScoreManager.SUBMIT_ERROR)
            {
                ScoreText += Microsoft.MSRA.MS2.LLK.Properties.Resources.End_unknown;
            }
            else if (nRank == ScoreManager.RANK_TOOLOW)
            {
                ScoreText += Microsoft.MSRA.MS2.LLK.Properties.Resources.End_too_low;
            }
            else
            {
                ScoreText += nRank.ToString();
            }
            m_ScoreTextPanel.GetStaticText(m_ScoreText).SetText(ScoreText);
            // A null list counts as a failed fetch: the fail text is shown and all four columns
            // are cleared, so no rows are left over from an earlier display.
            if (ScoreList == null)
            {
                m_ScoreListPanel.GetStaticText(m_ScoreListFailText).SetText(Microsoft.MSRA.MS2.LLK.Properties.Resources.End_Get_scores_fail);
                m_ScoreListPanel.GetStaticText(m_ScoreListNumberText).SetText("");
                m_ScoreListPanel.GetStaticText(m_ScoreListScoreText).SetText("");
                m_ScoreListPanel.GetStaticText(m_ScoreListUserText).SetText("");
                m_ScoreListPanel.GetStaticText(m_ScoreListTimeText).SetText("");
                return;
            }

            string sScoreNum = "";
            string sUserName = "";
            string sScore = "";
            string sTime = "";
            // Example: a limit of 10 with 4 entries gives 4 rows numbered 1 to 4, each ending in a
            // newline.
            for (int i = 0; i < Math.Min(ScoreItemNumber, ScoreList.Length); i++)
            {
                ScoreInfo info = ScoreList[i];
                sScoreNum += Microsoft.MSRA.MS2.LLK.Properties.Resources.End_No + (i + 1).ToString() + "\n";
                sUserName += info.UserName + "\n";
                sScore += info.Score.ToString() + "\n";
                sTime += info.TimeStamp.ToString() + "\n";
            }
            // When the fetch succeeds the fail text is cleared, because it shares the panel with
            // the columns.
            m_ScoreListPanel.GetStaticText(m_ScoreListFailText).SetText("");
            m_ScoreListPanel.GetStaticText(m_ScoreListNumberText).SetText(sScoreNum);
            // Names go to the static at x 160 and scores to the one at x 60, so on screen the
            // scores sit to the left of the names.
            m_ScoreListPanel.GetStaticText(m_ScoreListScoreText).SetText(sUserName);
            m_ScoreListPanel.GetStaticText(m_ScoreListUserText).SetText(sScore);
            m_ScoreListPanel.GetStaticText(m_ScoreListTimeText).SetText(sTime);
        }
        #endregion

        #region Device Status Param
        /// <summary>
        /// Any texture from an earlier device is disposed before the background is reloaded for the
        /// new one.
        /// </summary>
        public override void OnCreateDevice(Device device)
        {
            m_Created = true;
            m_Device = device;

            if (m_EndPageTex != null)
            {
                m_EndPageTex.Dispose();
            }
            m_EndPageTex = TextureLoader.FromFile(device, Utility.FindMediaFile("Bg_End.png"));

            //Play the background music
            // The end-screen music starts when the device is created, not when the screen becomes
            // active.
            Sounder.GetSounder().PlayBackground(SoundeDataDefinition.SOUND_END_BG);
        }

        /// <summary>
        /// Left edge shared by the score text panel and the score list panel.
        /// </summary>
        private int scoreLeft = 40;

        /// <summary>
        /// Dispose here only frees the sprite, so a second reset does not leak one. The button
        /// dialog goes at the origin, the score text at (40, 105) and the list at (40, 200).
        /// </summary>
        public override void OnResetDevice(Device device)
        {
            this.Dispose();
            m_Sprite = new Sprite(device);

            m_UIButton.SetLocation(0, 0);
            m_UIButton.SetSize(500, 50);

            m_ScoreTextPanel.SetLocation(scoreLeft, 105);
            m_ScoreTextPanel.SetSize(500, 500);

            m_ScoreListPanel.SetLocation(scoreLeft, 200);
            m_ScoreListPanel.SetSize(500, 500);

            m_UIButton.SetControlMouseDown();


        }

        /// <summary>
        /// Frees only the sprite; OnResetDevice builds a new one.
        /// </summary>
        public override void OnLostDevice()
        {
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }

        /// <summary>
        /// Messages are refused until both the init and create flags are set, because the button
        /// dialog exists only after InitApplication.
        /// </summary>
        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            if (!Inited || !Created)
            {
                return false;
            }
            return m_UIButton.MessageProc(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Uses the sprite from OnResetDevice and the texture from OnCreateDevice. The background
        /// is stretched to 640 by 480 and drawn first so the dialogs appear over it.
        /// </summary>
        public override void OnFrameRender(Device device, float elapsedTime)
        {
            m_Sprite.Begin(SpriteFlags.None);
            m_Sprite.Draw2D(m_EndPageTex, Rectangle.Empty, new Size(640, 480), Point.Empty, Color.White);
            m_Sprite.End();

            m_UIButton.OnRender(elapsedTime);
            m_ScoreTextPanel.OnRender(elapsedTime);
            m_ScoreListPanel.OnRender(elapsedTime);
        }

        private void OnButtonMainMenu_Click(object sender, EventArgs e)
        {
            // The mode is set to waiting before switching windows, and the welcome music replaces
            // the end-screen music.
            WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
            m_UIButton.SetControlMouseDown();
            WindowManager.ActiveWindow = WindowManager.WelcomeWindow;

            //Play the background music
            Sounder.GetSounder().PlayBackground(SoundeDataDefinition.SOUND_START_BG);
        }

        /// <summary>
        /// Only the sprite is released; the background texture stays until OnCreateDevice replaces
        /// it.
        /// </summary>
        public override void Dispose()
        {
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }

        }
        #endregion
    }


}
