/*
 * Runs the playing screen of a tile-matching board game on an 8 by 8 grid of blocks.
 * InitApplication builds the block matrix, loads the image package and creates a text dialog and a
 * toolbar dialog. OnCreateDevice then loads one icon and one picture texture per package entry,
 * and OnResetDevice creates the sprite, so the three must be called in that order. Mouse clicks
 * select two blocks and ask BlockManager whether they link; a link is eliminated, scored through
 * HitsCounter and ScoreEvaluater, and animated. Shared state in WindowManager.GameMode (Mode,
 * HintNumber, ShuffleNumber, TotalScores) gates input and drawing and carries the score from one
 * mission to the next. A cleared board or a timeout hands control to an end-of-mission window or
 * an end window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Microsoft.Samples.DirectX.UtilityToolkit;

using Microsoft.MSRA.MS2.LLK.Logic;
using Microsoft.MSRA.MS2.LLK.Data;
using Microsoft.MSRA.MS2.LLK.Properties;

using Button = Microsoft.Samples.DirectX.UtilityToolkit.Button;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    /// <summary>
    /// 游戏进行界面类
    /// </summary>
    class GameWindow_Playing : GameWindow
    {
        #region 界面元素定义

        #region 游戏界面文本
        // 界面程序中文本可选择内容枚举
        private const int m_ViewScore = 0; //查看分数界面控制标志
        /// <summary>
        /// Control IDs: each is passed to AddButton or AddStatic when a control is created and
        /// passed again to GetButton or GetStaticText to reach it. Toolbar buttons live in
        /// m_UIToolBarButton and static texts live in m_UIText.
        /// </summary>
        private const int m_MainMenu = 1; //主菜单按钮选项标志
        private const int m_Restart = 2; //重新开始按钮选项标志
        private const int m_Pause = 3; //暂停按钮选项标志
        private const int m_Option = 11; //选择界面按钮选项标志
        private const int m_Help = 12; //帮助按钮选项标志
        private const int m_Menu = 13; //菜单选项
        /// <summary>
        /// Used with the toolbar dialog. The button caption is rewritten every frame by UpdateUI to
        /// show the remaining count in parentheses.
        /// </summary>
        private const int m_Hint = 9; //提示按钮选项标志
        private const int m_Shuffle = 10; //重排按钮选项标志
        /// <summary>
        /// Static text in m_UIText that shows the description of the block at m_showDiamond.
        /// </summary>
        private const int m_PersonInfoText = 4; //个人信息文本
        private const int m_GameInfoText = 5; //游戏相关信息
        private const int m_PersonInfoHelpText = 6; //个人信息帮助
        private const int m_GameScoreText = 7; //分数文本
        private const int m_GameLevelText = 8; //关卡文本
        /// <summary>
        /// This static is added only in mission mode (Config.Mode == 1), and UpdateUI only touches
        /// it in that mode.
        /// </summary>
        private const int m_GameMissionText = 11;//任务文本
        #endregion

        #region 游戏界面图片
        //游戏图像
        private Texture[] m_IconTexture;
        /// <summary>
        /// Both arrays have m_totalIcons entries and are indexed by a block's ImageID: icons at
        /// 48x47 for the board, pictures at 178x187 for the detail panel.
        /// </summary>
        private Texture[] m_ImageTexture;

        //界面图像
        private Texture m_GameInfoBgTexture; //游戏背景图像
        private Texture m_PersonInfoBgTexture; // 个人信息背景
        private Texture m_ToolBarTexture; //工具条背景
        private Texture m_SelectTexture; // 选中图像
        /// <summary>
        /// Drawn cropped to the remaining-time rate: at a rate of 0.5 the source rectangle is
        /// (int)(146 * 0.5) = 73 of the 146 pixels.
        /// </summary>
        private Texture m_LifeBarTexture; // 生命条
        /// <summary>
        /// Cropped the same way by GetComboTimeRate: at 0.4 the width is (int)(87 * 0.4) = 34
        /// pixels.
        /// </summary>
        private Texture m_ComboBarTexture; //计时条
        private Texture m_BackGroundTexture; // 桌面背景图像

        /// <summary>
        /// A 288x47 strip holds 288 / 48 = 6 cell-sized frames side by side. A link-path segment's
        /// Type picks the frame at x = Type * 48.
        /// </summary>
        private Texture m_LinkLineTexture; // 连接图像

        /// <summary>
        /// Created in OnResetDevice and released in OnLostDevice and Dispose. OnFrameRender uses it
        /// without a null check.
        /// </summary>
        private Sprite m_Sprite; 

        #endregion

        /// <summary>
        /// Replaced on every StartGame. InitApplication creates one only if it is still null in
        /// mission mode.
        /// </summary>
        private MissionManager m_MissionManager; 

        #region 游戏界面坐标
        /// <summary>
        /// Top-left of the board. Cell (column, row) is drawn at (32 + column * 48, 73 + row * 47);
        /// cell (2,3), for example, lands at (128, 214).
        /// </summary>
        private Point m_LLKMatrixLocation = new Point(32, 73); //棋盘图标矩阵坐标
        private Point m_ImageLocation = new Point(443, 145); //图片显示区域
        private Point m_PersonInfoTextLocation = new Point(13, 305);
        private Point m_GameInfoPanelLocation = new Point(436, 34);
        private Point m_PersonInfoPanelLocation = new Point(436, 142);
        private Point m_ToolBarLocation = new Point(7, 30);
        private Point m_LifeBarLocation = new Point(471, 115);
        private Point m_ComboBarLocation = new Point(530, 98);
        #endregion

        #region 游戏界面大小格式
        //游戏界面格式
        private Size m_IconSize = new Size(48, 47); //图标大小
        private Size m_ImageSize = new Size(178, 187); // 图片大小
        private Size m_GameInfoPanelSize = new Size(194, 108);
        private Size m_PersonInfoPanelSize = new Size(194, 319);
        private Size m_ToolBarSize = new Size(430, 37);
        private Size m_WindowSize = new Size(640, 480);
        private Size m_LifeBarSize = new Size(146, 11);
        private Size m_ComboBarSize = new Size(87, 9);
        /// <summary>
        /// Width counts columns (X) and Height counts rows (Y). The hit area is therefore 8 * 48 =
        /// 384 by 8 * 47 = 376 pixels, the same as m_LLKIconAreaSize.
        /// </summary>
        private Size m_LLKMatrixSize = new Size(8, 8);
        private Size m_LLKIconAreaSize = new Size(384, 376); // 游戏屏幕
        #endregion

        #region 对象类
        private DataFacade m_dataFacade = new DataFacade(); //数据接口
        private BlockManager m_BlockManager = new BlockManager(); //游戏方块管理类
        private TimeManager m_TimeManager = new TimeManager(); // 时间管理类
        private ScoreEvaluater m_ScoreEvaluater = new ScoreEvaluater(); // 分数判断类
        private HitsCounter m_HitsCounter = new HitsCounter(); // 连击判断类
        #endregion

        #region 对话框类
        /// <summary>
        /// Holds the Menu, Pause, Hint and Shuffle buttons. OnFrameRender moves it to
        /// m_ToolBarLocation on every frame.
        /// </summary>
        private Dialog m_UIToolBarButton; // 工具栏按钮
        /// <summary>
        /// Holds the info template, block description, score, level and (in mission mode) mission
        /// texts.
        /// </summary>
        private Dialog m_UIText; // 游戏信息显示框
        #endregion

        /// <summary>
        /// The framework and device are kept so this window can run InitApplication, OnCreateDevice
        /// and OnResetDevice on the windows it opens.
        /// </summary>
        private Framework m_Framework;
        private Device m_device;

        #region 游戏界面辅助变量

        private int m_IconSpecies; //X方块的个数
        /// <summary>
        /// (-1,-1) means nothing is selected. The code tests only X against -1.
        /// </summary>
        private Point m_currentDiamond = new Point(-1, -1); //当前选中方块
        private Point m_lastDiamond = new Point(-1, -1); //上一个选中方块
        /// <summary>
        /// Never -1: OnFrameRender, UpdateUI and InitApplication index BlockMatrix with it, so it
        /// starts and resets at cell (0,0).
        /// </summary>
        private Point m_showDiamond = new Point(0, 0); //显示方块细节的方块位置(x,y)
        /// <summary>
        /// Set by OnMouseMove to the hovered non-blank cell, or to (-1,-1) when there is none.
        /// </summary>
        private Point m_mouseOnDiamond = new Point(-1, -1); //鼠标到达方块(x,y)
        private bool m_ShowToolBar = true;
        private int m_totalIcons = 20; //方块图片总数
        /// <summary>
        /// Counted down by elapsedTime in OnFrameMove. While it is above zero the toolbar is forced
        /// visible; ResetUIInfo sets it back to 2.0.
        /// </summary>
        private float m_ToolBarHintTime = 2.0f; //工具条消失时间

        /// <summary>
        /// Both timers are counted down inside OnFrameRender and drawn only while positive: 0.6
        /// after a hint, 0.3 after a link.
        /// </summary>
        private float m_HintTime; // 提示信息持续时间
        private float m_LinkTime; // 连接线持续时间
        /// <summary>
        /// Replaced by BlockManager.GetLinkPath after each successful link and drawn while
        /// m_LinkTime is positive.
        /// </summary>
        private List<LinkPath> m_LinkPath = new List<LinkPath>(); //连接路径

        #endregion

        #region 快捷键定义

        /// <summary>
        /// Passed to AddButton as each button's hotkey.
        /// </summary>
        private Keys m_PauseKey = Keys.F4; //暂停键
        private Keys m_HintKey = Keys.F6; //选择提示键
        private Keys m_ShuffleKey = Keys.F7; // 重排按键
        private Keys m_MenuKey = Keys.F3; // 菜单按键

        #endregion

        /// <summary>
        /// The resource strings hold a literal backslash-n; Replace turns it into a real newline so
        /// the word-wrapped static breaks lines there.
        /// </summary>
        private string m_PersonInfoTextLeisure = Resources.Playing_Score_Level_Combo_timer_Life.Replace("\\n", "\n");
        private string m_PersonInfoTextMission = Resources.Playing_Score_Mission_Level_Combo_timer_Life.Replace("\\n", "\n");
        private Random m_random = new Random();

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public GameWindow_Playing()
        {
        }

        #region 游戏界面控制函数

        /// <summary>
        /// 游戏函数入口函数
        /// </summary>
        public void StartGame()
        {
            // A fresh MissionManager starts mission progress over, with its level seeded from the
            // configured level.
            m_MissionManager = new MissionManager();
            GameMode mode = WindowManager.GameMode;
            m_MissionManager.CrtLevel = WindowManager.Config.Level;

            // 开始音乐
            PlayingStartMusic();
            // 设置游戏状态
            mode.HintNumber = 0;
            // These are cleared before InitGameState, because ResetEvaluation reads TotalScores
            // from here.
            mode.LastMissionScore = 0;
            mode.TotalScores = 0;
            // InitGameState overwrites HintNumber and ShuffleNumber right away with the per-level
            // values from GameLevel.
            mode.ShuffleNumber = 0;

            // 初始化游戏方块和界面
            InitGameState();
        }
        
        /// <summary>
        /// 重新开始游戏函数
        /// </summary>
        public void RestartGame()
        {
            // 开始音乐
            PlayingStartMusic();
            // 初始化游戏方块和界面
            InitGameState();
        }

        /// <summary>
        /// 继续游戏函数
        /// </summary>
        public void ContinueGame()
        {
            // Example: a Score of 1500 with TotalScores of 1000 stores LastMissionScore = 500,
            // then TotalScores = 1500.
            GameMode gameMode = WindowManager.GameMode;
            gameMode.LastMissionScore = (int)m_ScoreEvaluater.Score - gameMode.TotalScores; //保存任务分数
            // ResetEvaluation below loads Score back from TotalScores, so this must be saved first,
            // or the next mission would not carry the score forward.
            gameMode.TotalScores = (int)m_ScoreEvaluater.Score;  //保存总分数
            // Kept in GameMode so the end-of-mission window can read it.
            gameMode.CurrentMission = m_MissionManager.CrtMission; //保存当前任务
            // Pause stops board clicks and hover tracking in this window, and OnFrameRender stops
            // drawing the board.
            gameMode.Mode = GAME_MODE.GAME_PAUSE;
            // The end-of-mission window goes through the same creation sequence as any window
            // here: InitApplication, then OnCreateDevice, then OnResetDevice, and only then
            // becomes active.
            WindowManager.CreateWindow("GameWindow_EndMission");
            WindowManager.EndMissionWindow.InitApplication(m_Framework);
            WindowManager.EndMissionWindow.OnCreateDevice(m_device);
            WindowManager.EndMissionWindow.OnResetDevice(m_device);
            // The resets that follow rebuild the board for Config.Level and reload the score from
            // the TotalScores just saved.
            WindowManager.ActiveWindow = WindowManager.EndMissionWindow;

            // 重置游戏UI界面
            ResetUIInfo();
            // 重置方块
            ResetBlockInfo();
            // 重置评价体系
            ResetEvaluation();
        }

        /// <summary>
        /// 初始化界面类资源
        /// </summary>
        /// <param name="frameWork">框架类</param>
        public override void InitApplication(Framework frameWork)
        {
            // Read back through the Inited check in OnMsgProc and UpdateUI, which do nothing until
            // both this flag and the Created flag are set.
            m_Inited = true;
            // The matrix has to exist here, because the description static below reads the ImageID
            // of cell m_showDiamond.
            m_IconSpecies = m_BlockManager.Initialize(WindowManager.Config.Level); //初始化方块管理器

            // The package loaded next sets m_totalIcons, which OnCreateDevice uses to size its
            // texture arrays, so InitApplication runs before it.
            m_Framework = frameWork;

            // 加载数据包
            m_dataFacade.LoadPackage(WindowManager.Config.ImagePackage);
            // 获取图片总数
            m_totalIcons = m_dataFacade.Count;

            #region 加载文本界面的UI
            m_UIText = new Dialog(frameWork);

            // Texture slot 0 of the text dialog.
            m_UIText.SetTexture(0, Utility.FindMediaFile("UI_Btns.png"));
      
            // Font slots: 1 is unused by the statics below, 2 (13 pt) is for the info and
            // description texts, 3 (Impact 30) is for score, level and mission.
            m_UIText.SetFont(1, "MS Shell Dlg", 16, Microsoft.DirectX.Direct3D.FontWeight.Light);
            m_UIText.SetFont(2, "MS Shell Dlg", 13, Microsoft.DirectX.Direct3D.FontWeight.Normal);
            m_UIText.SetFont(3, "Impact", 30, Microsoft.DirectX.Direct3D.FontWeight.UltraLight);

            // Mode 0 is leisure and mode 1 is mission. They differ only in which template text
            // fills the info static.
            if (WindowManager.Config.Mode == 0)//逍遥模式
            {
                // The rectangle (13,10,194,90) is positioned within the dialog, which
                // OnResetDevice places at m_GameInfoPanelLocation.
                m_UIText.AddStatic(
                    m_GameInfoText,
                    m_PersonInfoTextLeisure,
                    13,
                    10,
                    194,
                    90);
            }
            else //任务模式
            {
                m_UIText.AddStatic(
                    m_GameInfoText,
                    m_PersonInfoTextMission,
                    13,
                    10,
                    194,
                    90);
            }
            //界面信息
            m_UIText.GetStaticText(m_GameInfoText)[0].FontColor.Initialize(new ColorValue(0.8f, 0.8f, 0.8f, 1.0f));
            m_UIText.GetStaticText(m_GameInfoText)[0].textFormat = DrawTextFormat.Top | DrawTextFormat.Left | DrawTextFormat.WordBreak;
            // Index 2 selects the 13-point font set above.
            m_UIText.GetStaticText(m_GameInfoText)[0].FontIndex = 2;

            //个人信息帮助
            m_UIText.AddStatic(
                m_PersonInfoText,
                m_dataFacade.GetDescription(m_BlockManager.BlockMatrix[m_showDiamond.Y, m_showDiamond.X].ImageID), //注意顺序
                m_PersonInfoTextLocation.X,
                m_PersonInfoTextLocation.Y,
                170,
                300);
            // Opaque white, with the same top-left word-wrapped format as the info text.
            m_UIText.GetStaticText(m_PersonInfoText)[0].FontColor.Initialize(new ColorValue(1.0f, 1.0f, 1.0f, 1.0f));
            m_UIText.GetStaticText(m_PersonInfoText)[0].textFormat = DrawTextFormat.Top | DrawTextFormat.Left | DrawTextFormat.WordBreak;
            m_UIText.GetStaticText(m_PersonInfoText)[0].FontIndex = 2;

            //分数
            m_UIText.AddStatic(m_GameScoreText, "0", 15, 30, 150, 30);
            // Starts at "0". UpdateUI rewrites it from ScoreEvaluater every frame.
            m_UIText.GetStaticText(m_GameScoreText)[0].FontColor.Initialize(new ColorValue(0.73f, 1.0f, 0.0f, 1.0f));
            m_UIText.GetStaticText(m_GameScoreText)[0].textFormat = DrawTextFormat.Top | DrawTextFormat.Left | DrawTextFormat.WordBreak;
            m_UIText.GetStaticText(m_GameScoreText)[0].FontIndex = 3;

            //关卡
            m_UIText.AddStatic(m_GameLevelText, WindowManager.Config.Level.ToString(), 160, 30,
            150, 30);
            // Orange level text. In mission mode UpdateUI later replaces it with
            // MissionManager.CrtLevel.
            m_UIText.GetStaticText(m_GameLevelText)[0].FontColor.Initialize(new ColorValue(1.00f, 0.52f, 0.0f, 1.0f));
            m_UIText.GetStaticText(m_GameLevelText)[0].textFormat = DrawTextFormat.Top | DrawTextFormat.Left | DrawTextFormat.WordBreak;
            m_UIText.GetStaticText(m_GameLevelText)[0].FontIndex = 3;

            if (WindowManager.Config.Mode == 1)
            {
                // Covers the case where InitApplication runs before StartGame has created a
                // MissionManager.
                if (m_MissionManager == null)
                {
                    m_MissionManager = new MissionManager();
                }
                //任务
                m_UIText.AddStatic(m_GameMissionText, m_MissionManager.CrtMission.ToString(), 90, 30, 150, 30);
                // Blue mission number, drawn with the Impact font like the score and level.
                m_UIText.GetStaticText(m_GameMissionText)[0].FontColor.Initialize(new ColorValue(0.00f, 0.52f, 1.0f, 1.0f));
                m_UIText.GetStaticText(m_GameMissionText)[0].textFormat = DrawTextFormat.Top | DrawTextFormat.Left | DrawTextFormat.WordBreak;
                m_UIText.GetStaticText(m_GameMissionText)[0].FontIndex = 3;
            }

            #endregion

            #region 加载工具条按钮UI
            // 创建工具条按钮
            m_UIToolBarButton = new Dialog(frameWork);
            // Texture slot 0 of the toolbar dialog.
            m_UIToolBarButton.SetTexture(0, Utility.FindMediaFile("Btn_Texture.png"));
            
            // 设置按钮位置
            int x = 10;
            // Buttons sit in one row, 100 wide and 100 apart, so they touch: x = 10, 110, 210 and
            // 310.
            int y = 0;
            int width = 100;
            int height = 25;
            int distance = 100;


            Button menu = m_UIToolBarButton.AddButton(m_Menu, Resources.Playing_Menu, x, y, width, height, m_MenuKey, false);
            // x += distance is evaluated inside the argument list, so Pause gets x = 110 and x
            // keeps that value for the next call.
            Button pause = m_UIToolBarButton.AddButton(m_Pause, Resources.Playing_Pause, x += distance, y, width, height, m_PauseKey, false);
            Button hint = m_UIToolBarButton.AddButton(m_Hint, Resources.Playing_Hint, x += distance, y, width, height, m_HintKey, true);
            Button Shuffle = m_UIToolBarButton.AddButton(m_Shuffle, Resources.Playing_Shuffle, x += distance, y, width, height, m_ShuffleKey, false);
            
            // 设置消息响应
            menu.Click += new EventHandler(OnMenu_Click);
            // Only these four handlers are attached to buttons in this method.
            pause.Click += new EventHandler(OnPause_Click);
            hint.Click += new EventHandler(OnHint_Click);
            Shuffle.Click += new EventHandler(OnShuffle_Click);
            #endregion
            
            // 添加时间管理器事件
            m_TimeManager.TimeComplete += new TimeManager.OnTimeComplete(m_TimeManager_TimeComplete);

            // 初始化时间管理器
            m_TimeManager.Initialize(WindowManager.Config.Level);
        }

        /// <summary>
        /// 时间管理器的时间已结束
        /// </summary>
        private void m_TimeManager_TimeComplete()
        {
            // A window that WindowManager has replaced stops its clock instead of ending the new game.
            if (WindowManager.PlayingWindow != this) { m_TimeManager.Stop(); return; }
            // When this is still the active playing window, a timeout ends the game with the
            // current score.
            OnGameComplete();
        }

        /// <summary>
        /// 初始化设备的资源
        /// </summary>
        /// <param name="device">设备</param>
        public override void OnCreateDevice(Device device)
        {
            // Read through the Created check alongside the Inited flag.
            m_Created = true;
            // Kept for OnMenu_Click and the windows created later.
            m_device = device;

            // 加载方块图片资源
            m_IconTexture = new Texture[m_totalIcons];
            // Entry i of the package becomes texture i, so a block's ImageID indexes both arrays
            // directly.
            m_ImageTexture = new Texture[m_totalIcons];
            for (int i = 0; i < m_totalIcons; i++)
            {
                // Scaled to 48x47 with one mip level in the managed pool. Black is given as the
                // color key, so D3DX makes opaque black pixels transparent.
                m_IconTexture[i] = TextureLoader.FromFile(device, m_dataFacade.GetEntity(i).IconPath, m_IconSize.Width, m_IconSize.Height, 1, 0, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, (Color.Black).ToArgb());
                m_ImageTexture[i] = TextureLoader.FromFile(device, m_dataFacade.GetEntity(i).PicturePath, m_ImageSize.Width, m_ImageSize.Height, 1, 0, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, (Color.Black).ToArgb());
            }

            // 加载界面图片资源
            m_LinkLineTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("LinkLines.png"), 288, 47, 1, 0, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, Color.Black.ToArgb()); //加载连接图像
            // Loaded at its full on-screen size. OnFrameRender crops the width instead of scaling
            // it.
            m_LifeBarTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("Life_Bar.png"), m_LifeBarSize.Width, m_LifeBarSize.Height, 1, 0, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, Color.Black.ToArgb()); //加载生命条
            m_ComboBarTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("ComboTimer_Bar.png"), m_ComboBarSize.Width, m_ComboBarSize.Height, 1, 0, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, Color.Black.ToArgb()); //加载计时条

            //等等图片加载
            m_PersonInfoBgTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("PersonInfo_bg.png"));
            m_GameInfoBgTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("GameInfo_bg.png"));
            m_ToolBarTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("Toolbar_bg.png"));
            // One highlight texture serves the hover frame, the selected block and the red-tinted
            // hint frames.
            m_SelectTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("MatrixUnit_HighLighted.png"));
            //背景图片加载
            m_BackGroundTexture = TextureLoader.FromFile(device, Utility.FindMediaFile("WinBg_"+WindowManager.Config.UIScheme+".jpg")); //加载界面背景图像
        }

        /// <summary>
        /// 当设备重新设置是，此函数负责重新设置资源
        /// </summary>
        /// <param name="device">设备</param>
        public override void OnResetDevice(Device device)
        {
            // Dispose releases only the sprite, so the old sprite is freed before its replacement
            // is created.
            Dispose();
            m_Sprite = new Sprite(device);

            // 可能需要改变界面元素的大小和位置
            m_UIToolBarButton.SetLocation(7, 30);
            // Only an initial placement; OnFrameRender calls SetLocation from m_ToolBarLocation
            // every frame.
            m_UIToolBarButton.SetSize(400, 60);

            // The text dialog anchors at the game-info panel, and its statics are placed relative
            // to it.
            m_UIText.SetLocation(m_GameInfoPanelLocation.X, m_GameInfoPanelLocation.Y);
            m_UIText.SetSize(200, 400);
        }

        /// <summary>
        /// 设备消失时，释放相关的资源，此函数负责相应的处理
        /// </summary>
        public override void OnLostDevice()
        {
            // The sprite belongs to the device, so it is released here and rebuilt in
            // OnResetDevice.
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }

        /// <summary>
        /// 响应鼠标的移动
        /// </summary>
        /// <param name="point">鼠标位置</param>
        public override void OnMouseMove(Point point)
        {
            // 设置显示工具条的值
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
            {
                // The toolbar stays shown during pause, during the first 2.0 of hint time, or
                // while the pointer is in the strip x 11..499, y 1..59.
                m_ShowToolBar = true;
            }
            else if (m_ToolBarHintTime > 0)
            {
                m_ShowToolBar = true;
            }
            else if (point.X > 10 && point.X < 500 && point.Y > 0 && point.Y < 60)
            {
                m_ShowToolBar = true;
            
            }
            else
            {
                m_ShowToolBar = false;
            }

            // 设置工具条的位置
            if (m_ShowToolBar)
            {
                // Shown: the dialog sits at (7,30).
                m_ToolBarLocation.X = 7;
                m_ToolBarLocation.Y = 30;
            }
            else
            {
                // Hidden: the dialog moves to y = -30, while OnFrameRender draws the toolbar
                // background 40 lower, at y = 10.
                m_ToolBarLocation.X = 7;
                m_ToolBarLocation.Y = -30;
            }
            // 游戏暂停了
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
            {
                // During pause the hover cell is not updated, so it keeps its last value.
                return;
            }

            #region 鼠标是否还在方块区
            // Strict bounds: x 33..415 and y 74..448, since 32 + 384 = 416 and 73 + 376 = 449.
            if (point.X > m_LLKMatrixLocation.X && point.Y > m_LLKMatrixLocation.Y &&
                    point.X < m_LLKMatrixLocation.X + m_LLKMatrixSize.Width * m_IconSize.Width &&
                    point.Y < m_LLKMatrixLocation.Y + m_LLKMatrixSize.Height * m_IconSize.Height)
            {


                // Integer division maps a pixel to a cell. The point (130, 220), for example,
                // gives (98 / 48, 147 / 47) = column 2, row 3.
                m_mouseOnDiamond.X = (point.X - m_LLKMatrixLocation.X) / m_IconSize.Width;
                m_mouseOnDiamond.Y = (point.Y - m_LLKMatrixLocation.Y) / m_IconSize.Height;
                // BlockMatrix is indexed [row, column], that is [Y, X]. A BLANK status marks an
                // empty cell, which gets no hover frame.
                if (m_BlockManager.BlockMatrix[m_mouseOnDiamond.Y, m_mouseOnDiamond.X].BlockStatus == Status.BLANK)
                {
                    // (-1,-1) turns off the hover frame in OnFrameRender.
                    m_mouseOnDiamond.X = -1;
                    m_mouseOnDiamond.Y = -1;
                }
            }
            else
            {
                m_mouseOnDiamond.X = -1;
                m_mouseOnDiamond.Y = -1;
            }
            #endregion
        }

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="msg">消窗口息类型</param>
        /// <param name="wParam">附属参数</param>
        /// <param name="lParam">附属参数</param>
        /// <returns></returns>
        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            // Before InitApplication and OnCreateDevice the dialogs do not exist, so the message
            // is reported as unhandled.
            if (!Inited || !Created)
            {
                return false;
            }

            bool handled = false;

            // 如果是游戏界面，则调用游戏界面的文本处理函数
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PLAYING)
            {
                // The text dialog gets the message first, and only while playing. In every other
                // mode only the toolbar sees messages.
                handled = m_UIText.MessageProc(hWnd, msg, wParam, lParam);
                if (handled)
                {
                    return true;
                }
            }
            handled = m_UIToolBarButton.MessageProc(hWnd, msg, wParam, lParam);
            return handled;
        }

        /// <summary>
        /// 帧之间的时间移动
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="elapsedTime">间隔时间</param>
        public override void OnFrameMove(Device device, float elapsedTime)
        {
            // 更新剩余提示
            
            if (m_ToolBarHintTime > 0)
            {
                // May go slightly below zero. Readers test only for > 0.
                m_ToolBarHintTime -= elapsedTime;
            }

            // 游戏结束通霄
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_FINISH)
            {
                // 计算奖励的分数
                m_ScoreEvaluater.GetScoreElapsedTime((int)(m_TimeManager.GetRemainingTime() * elapsedTime / 10000));

                // The bonus passed on the line above is remaining time times this frame's
                // elapsedTime divided by 10000, truncated to an int.
                Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_FINISH);
                // Blocks the calling thread, and so rendering, for 1500 ms before switching
                // windows.
                System.Threading.Thread.Sleep(1500);
                // OnGameComplete sets Mode to GAME_WAITING, so this branch runs once.
                OnGameComplete();
            }
        }

        /// <summary>
        /// 帧绘制
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="elapsedTime">间隔时间</param>
        public override void OnFrameRender(Device device, float elapsedTime)
        {
            // Every Draw2D below runs between Begin and End. The dialogs render after End through
            // their own OnRender calls.
            m_Sprite.Begin(SpriteFlags.AlphaBlend);

            //#1 绘制背景图像
            m_Sprite.Draw2D(m_BackGroundTexture, Rectangle.Empty, m_WindowSize, Point.Empty, Color.FromArgb(255, 255, 255, 255));

            //#2 绘制个人信息－游戏信息
            m_Sprite.Draw2D(m_GameInfoBgTexture, Rectangle.Empty, m_GameInfoPanelSize, m_GameInfoPanelLocation, Color.FromArgb(255, 255, 255, 255));
            // Rectangle.Empty as the source takes the whole texture, which is stretched to the
            // panel size given.
            m_Sprite.Draw2D(m_PersonInfoBgTexture, Rectangle.Empty, m_PersonInfoPanelSize, m_PersonInfoPanelLocation, Color.FromArgb(255, 255, 255, 255));

            //#4 绘制生命条
            m_Sprite.Draw2D(m_LifeBarTexture, new Rectangle(new Point(0, 0), new Size((int)(m_LifeBarSize.Width * m_TimeManager.GetRemainingTimeRate()), m_LifeBarSize.Height)), Size.Empty, m_LifeBarLocation, Color.FromArgb(255, 255, 255, 255));
            //#5 绘制计时条
            m_Sprite.Draw2D(m_ComboBarTexture, new Rectangle(new Point(0, 0), new Size((int)(m_ComboBarSize.Width * m_TimeManager.GetComboTimeRate()), m_ComboBarSize.Height)), Size.Empty, m_ComboBarLocation, Color.FromArgb(255, 255, 255, 255));

            // #6 在绘制工具条的时候，用了一个小技巧，如果暂停的话，工具条不会消失，过于麻烦，所以简化了
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
            {
                // Forces visibility during pause, even if OnMouseMove has not run since the pause
                // began.
                m_ShowToolBar = true;
            }
            if (m_ShowToolBar)
            {
                m_Sprite.Draw2D(m_ToolBarTexture, Rectangle.Empty, m_ToolBarSize, new Point(m_ToolBarLocation.X, m_ToolBarLocation.Y), Color.FromArgb(255, 255, 255, 255));
            }
            else
            {
                // The hidden branch adds 40 to the -30 set in OnMouseMove, so the background is
                // drawn at y = 10.
                m_Sprite.Draw2D(m_ToolBarTexture, Rectangle.Empty, m_ToolBarSize, new Point(m_ToolBarLocation.X, m_ToolBarLocation.Y + 40), Color.FromArgb(255, 255, 255, 255));
            }

            // #7 绘制方块图片
            m_Sprite.Draw2D(m_ImageTexture[m_BlockManager.BlockMatrix[m_showDiamond.Y, m_showDiamond.X].ImageID],
                Rectangle.Empty,
                Size.Empty,
                m_ImageLocation,
                Color.FromArgb(255, 255, 255, 255));

            // 只有在游戏运行的时候才绘制图标方块
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PLAYING)
            {
                // i walks columns (X) and j walks rows (Y), hence BlockMatrix[j, i]. Tiles are
                // drawn only while playing, so pausing hides the board.
                for (int i = 0; i < m_LLKMatrixSize.Width; i++)
                {

                    for (int j = 0; j < m_LLKMatrixSize.Height; j++)
                    {

                        if (m_BlockManager.BlockMatrix[j, i].BlockStatus != Status.BLANK)
                        {
                            // Only cells that are not BLANK are drawn. Removed blocks leave
                            // gaps.
                            m_Sprite.Draw2D(m_IconTexture[m_BlockManager.BlockMatrix[j, i].ImageID],
                                    Rectangle.Empty,
                                    Size.Empty,
                                    new PointF(m_LLKMatrixLocation.X + i * m_IconSize.Width,
                                           m_LLKMatrixLocation.Y + j * m_IconSize.Height),
                                    Color.FromArgb(255, 255, 255, 255));
                        }
                    }
                }

                // #8 绘制鼠标选择框
                if (m_mouseOnDiamond.X != -1)
                {
                    // Hover frame, drawn only for a non-blank cell, as OnMouseMove decides.
                    m_Sprite.Draw2D(m_SelectTexture, Rectangle.Empty, m_IconSize,
                      new Point(m_LLKMatrixLocation.X + m_mouseOnDiamond.X * m_IconSize.Width,
                                     m_LLKMatrixLocation.Y + m_mouseOnDiamond.Y * m_IconSize.Height),
                      Color.FromArgb(255, 255, 255, 255));
                }

                // #9 绘制当前方块
                if (m_currentDiamond.X != -1)
                {
                    // The current selection uses the same frame texture, so a hovered selected
                    // cell gets two overlapping frames.
                    m_Sprite.Draw2D(m_SelectTexture, Rectangle.Empty, m_IconSize,
                      new Point(m_LLKMatrixLocation.X + m_currentDiamond.X * m_IconSize.Width,
                                     m_LLKMatrixLocation.Y + m_currentDiamond.Y * m_IconSize.Height),
                      Color.FromArgb(255, 255, 255, 255));
                }
            }
            // #10 绘制提示动画
            if (m_HintTime > 0)
            {
                // The countdown happens during drawing, so the hint lasts 0.6 of accumulated frame
                // time.
                m_HintTime -= elapsedTime;

                // Blinks in blocks of five frames. At a frame time of 0.0167 and 0.57 left, 0.57 /
                // 0.0167 gives 34, and 34 % 10 = 4 draws the frames; at 35 they are skipped.
                // Nothing is drawn if either hint block is null.
                if ((int)(m_HintTime / elapsedTime) % 10 < 5 && m_BlockManager.HintBlockPair[0] != null && m_BlockManager.HintBlockPair[1] != null)
                {
                    // ARGB (255,255,0,0) tints the highlight red. Horizon is the column and
                    // Vertical is the row.
                    m_Sprite.Draw2D(
                      m_SelectTexture,
                      Rectangle.Empty,
                      m_IconSize,
                      new Point(m_LLKMatrixLocation.X + m_BlockManager.HintBlockPair[0].Horizon * m_IconSize.Width,
                                     m_LLKMatrixLocation.Y + m_BlockManager.HintBlockPair[0].Vertical * m_IconSize.Height),
                      Color.FromArgb(255, 255, 0, 0)
                      );

                    m_Sprite.Draw2D(
                      m_SelectTexture,
                      Rectangle.Empty,
                      m_IconSize,
                      new Point(m_LLKMatrixLocation.X + m_BlockManager.HintBlockPair[1].Horizon * m_IconSize.Width,
                                     m_LLKMatrixLocation.Y + m_BlockManager.HintBlockPair[1].Vertical * m_IconSize.Height),
                      Color.FromArgb(255, 255, 0, 0)
                      );
                }
            }
            #region 绘制连接线
            // #11 连接线动画
            if (m_LinkTime > 0)
            {
                // Each segment covers one cell. Type picks a 48-pixel frame from the strip, so
                // Type 2, for example, takes source x 96..143.
                m_LinkTime -= elapsedTime;
                for (int i = 0; i < m_LinkPath.Count; i++)
                {

                    m_Sprite.Draw2D(m_LinkLineTexture, new Rectangle(
                      new Point((int)m_LinkPath[i].Type * m_IconSize.Width, 0), m_IconSize),
                      m_IconSize,
                      new Point(m_LLKMatrixLocation.X + m_LinkPath[i].Position.Horizon * m_IconSize.Width,
                                     m_LLKMatrixLocation.Y + m_LinkPath[i].Position.Vertical * m_IconSize.Height),
                      Color.FromArgb(255, 255, 255, 255));
                }
            }
            #endregion


            // The sprite batch must end before the dialogs draw themselves.
            m_Sprite.End();

            // 不要忘记界面元素的渲染
            UpdateUI();

            // #12 渲染工具条
            m_UIToolBarButton.SetLocation(m_ToolBarLocation.X, m_ToolBarLocation.Y); //工具条的坐标是经常变化的
            // Drawn at the location set just above, so show and hide from OnMouseMove take effect
            // the same frame.
            m_UIToolBarButton.OnRender(elapsedTime);

            // #13 文本框渲染
            m_UIText.OnRender(elapsedTime);
        }

        /// <summary>
        /// 鼠标单击事件
        /// </summary>
        /// <param name="point">鼠标位置</param>
        public override void OnMouseClick(Point point)
        {
            // 暂停时，不响应任何鼠标事件
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
            {
                // Pause blocks all board clicks; toolbar clicks arrive through OnMsgProc instead.
                return;
            }

            #region 如果点击在方块区

            // Same bounds and cell mapping as in OnMouseMove.
            if (point.X > m_LLKMatrixLocation.X && point.Y > m_LLKMatrixLocation.Y &&
                point.X < m_LLKMatrixLocation.X + m_LLKMatrixSize.Width * m_IconSize.Width &&
                point.Y < m_LLKMatrixLocation.Y + m_LLKMatrixSize.Height * m_IconSize.Height)
            {
                Point tempDiamond = new Point(0, 0);


                tempDiamond.X = (point.X - m_LLKMatrixLocation.X) / m_IconSize.Width;
                tempDiamond.Y = (point.Y - m_LLKMatrixLocation.Y) / m_IconSize.Height;

                // Blank cells ignore clicks and leave the selection unchanged.
                if (m_BlockManager.BlockMatrix[tempDiamond.Y, tempDiamond.X].BlockStatus != Status.BLANK)
                {

                    // Clicking the already selected cell does nothing and does not deselect it.
                    if (tempDiamond.X != m_currentDiamond.X || tempDiamond.Y != m_currentDiamond.Y)
                    {
                        // Point is a struct, so this copies the old selection before the current
                        // one is overwritten.
                        m_lastDiamond = m_currentDiamond;
                        m_currentDiamond.X = tempDiamond.X;
                        m_currentDiamond.Y = tempDiamond.Y;

                        // The detail panel follows every newly clicked block, whether or not it
                        // completes a pair.
                        m_showDiamond.X = m_currentDiamond.X;
                        m_showDiamond.Y = m_currentDiamond.Y;

                        m_UIText.GetStaticText(m_PersonInfoText).SetText(m_dataFacade.GetDescription(m_BlockManager.BlockMatrix[m_showDiamond.Y, m_showDiamond.X].ImageID));

                        if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PAUSE)
                        {
                            return;
                        }

                        Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_CLICK);

                        // The first click of a pair only selects. A second click tests the pair.
                        // If they do not link, the second block becomes the first of the next
                        // pair.
                        if (m_lastDiamond.X != -1)
                        {
                            // Constructed as (column, row).
                            BlockPosition begin = new BlockPosition(m_lastDiamond.X,m_lastDiamond.Y);
                            BlockPosition end = new BlockPosition(m_currentDiamond.X,m_currentDiamond.Y);
                            
                            // GetLinkPath is read right after a successful IsLinkBlock and before
                            // EliminateTwoBlock, so the animation shows the path just found.
                            if(m_BlockManager.IsLinkBlock(begin, end))
                            {
                                // 保存连接路径
                                m_LinkPath = m_BlockManager.GetLinkPath();
                                // 设置连接时间
                                ResetLinkTime();
                                // 方块连线处理
                                m_BlockManager.EliminateTwoBlock(begin, end);
                                // 重置最近选择方块
                                m_lastDiamond.X = -1;
                                // Clearing both selections makes the next click start a new pair.
                                m_lastDiamond.Y = -1;
                                // 重置当前选择方块
                                m_currentDiamond.X = -1;
                                m_currentDiamond.Y = -1;

                                //计算分数
                                int LinkTimes = m_HitsCounter.GetHitsCount(m_TimeManager.CurrentTime, m_TimeManager.LastLinkTime);
                                // 通过连击数计算加分数
                                m_ScoreEvaluater.GetScoreAfterLink(LinkTimes);

                                //设置连击的音乐
                                switch (LinkTimes)
                                {
                                    // LinkTimes 0 to 4 pick rising praise sounds. Any count above
                                    // 4 plays the same sound as 4.
                                    case 0: Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_LINK); break;
                                    case 1: Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_COOL); break;
                                    case 2: Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_BEAUTIFUL); break;
                                    case 3: Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_GREAT); break;
                                    case 4: Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_EXCELLENT); break;
                                    default:Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_EXCELLENT); break;
                                }
                                //显示分数
                                m_UIText.GetStaticText(m_GameScoreText).SetText(m_ScoreEvaluater.Score.ToString());
                                // 设置连线时间
                                m_TimeManager.SetLinkTime();
                                // GetHitsCount above has already read LastLinkTime before these
                                // two time calls run.
                                m_TimeManager.AddLinkedTime();

                                //移动原有的方块
                                m_BlockManager.RefreshBlockAfterElimination(WindowManager.Config.MoveDirect, begin,end);

                                // 检查游戏是否完成
                                if (m_BlockManager.IsGameCompleted)
                                {
                                    // 任务模式
                                    if (WindowManager.Config.Mode == 1)
                                    {
                                        // WAITING stops board drawing and input while the mission
                                        // outcome is settled.
                                        WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
                                        // True: the next mission's move direction is taken from
                                        // CrtMission and ContinueGame opens the end-of-mission
                                        // window. False: FINISH lets OnFrameMove award the time
                                        // bonus and open the end window.
                                        if (m_MissionManager.addMission())
                                        {
                                            WindowManager.Config.MoveDirect = m_MissionManager.CrtMission;
                                            // 更新界面UI
                                            UpdateUI();
                                            // Called after UpdateUI, so the new mission number is
                                            // already displayed.
                                            Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_FINISH);
                                            ContinueGame();
                                        }
                                        else
                                        {
                                            // No further mission, so the game ends through the
                                            // FINISH branch of OnFrameMove.
                                            WindowManager.GameMode.Mode = GAME_MODE.GAME_FINISH;
                                        }
                                    }
                                    else
                                    {
                                        // 游戏完成结束
                                        WindowManager.GameMode.Mode = GAME_MODE.GAME_FINISH;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #region 单击事件

        /// <summary>
        /// 按下提示键时的处理测试
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnHint_Click(object sender, System.EventArgs e)
        {
            // Does nothing once the hint count reaches zero.
            if (WindowManager.GameMode.HintNumber > 0)
            {
                m_UIText.SetControlMouseDown();
                // Starts the 0.6 blink. The pair comes from BlockManager.HintBlockPair at draw
                // time.
                ResetHintTime();
                Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_HINT);
                // Using a hint breaks the current combo.
                m_HitsCounter.ClearHits();
                // 计算提示分数
                m_ScoreEvaluater.GetScoreAfterHint();
                // 分数显示
                m_UIText.GetStaticText(m_GameScoreText).SetText(m_ScoreEvaluater.Score.ToString());
                // The new count appears in the button caption on the next UpdateUI.
                WindowManager.GameMode.HintNumber--;
            }
        }
        
        /// <summary>
        /// 按下查看分数键的处理
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnViewScore_Click(object sender, System.EventArgs e)
        {
            m_UIToolBarButton.SetControlMouseDown();

            WindowManager.ActiveWindow = WindowManager.EndWindow;
            GameWindow endWnd = WindowManager.ActiveWindow;

            // The score is handed over through a static setter before the end window is
            // initialized.
            GameWindow_End.SetScore((int)m_ScoreEvaluater.Score);
            endWnd.InitApplication(m_Framework);
            endWnd.OnCreateDevice(m_device);
            endWnd.OnResetDevice(m_device);
        }

        /// <summary>
        /// 返回主页
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnMainMenu_Click(object sender, System.EventArgs e)
        {
            // 设置控制状态
            m_UIToolBarButton.SetControlMouseDown();

            WindowManager.ActiveWindow = WindowManager.WelcomeWindow;
            // Waiting mode stops board drawing and input in this window.
            WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
        }

        /// <summary>
        /// 游戏结束时触发
        /// </summary>
        private void OnGameComplete()
        {
            // Same handoff as in ContinueGame: the score is set statically, the window is created,
            // then InitApplication, OnCreateDevice and OnResetDevice run, and only then does it
            // become active.
            GameWindow_End.SetScore((int)m_ScoreEvaluater.Score);
            WindowManager.CreateWindow("GameWindow_End");
            WindowManager.EndWindow.InitApplication(m_Framework);
            WindowManager.EndWindow.OnCreateDevice(m_device);
            WindowManager.EndWindow.OnResetDevice(m_device);
            WindowManager.ActiveWindow = WindowManager.EndWindow;
            
            
            // 重置游戏模式以免游戏帧渲染
            WindowManager.GameMode.Mode = GAME_MODE.GAME_WAITING;
        }

        /// <summary>
        /// 重新设置提示时间
        /// </summary>
        private void ResetHintTime()
        {
            // In the same units as elapsedTime, which OnFrameRender subtracts.
            m_HintTime = 0.6f;
        }

        /// <summary>
        /// 重置连接时间
        /// </summary>
        private void ResetLinkTime()
        {
            // Long enough for a short flash of the link path.
            m_LinkTime = 0.3f;
        }

        /// <summary>
        /// 响应菜单中的重新开始
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnRestart_Click(object sender, System.EventArgs e)
        {
            // The mode is set back to playing before the board and score are rebuilt.
            WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
            //重新开始游戏
            RestartGame();
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        private void UpdateUI()
        {
            // Called every frame from OnFrameRender, and earlier than that from the
            // mission-complete path.
            if (!Inited || !Created)
            {
                return;
            }


            // 更新暂停按钮文本
            switch (WindowManager.GameMode.Mode) //更新暂停状态下按钮的状态
            {
                // The pause button becomes Resume, and hint and shuffle are disabled until play
                // resumes.
                case GAME_MODE.GAME_PAUSE:
                    m_UIToolBarButton.GetButton(m_Pause).SetText(Resources.Playing_Resume);
                    m_UIToolBarButton.GetButton(m_Hint).IsEnabled = false;
                    m_UIToolBarButton.GetButton(m_Shuffle).IsEnabled = false;
                    break;
                case GAME_MODE.GAME_PLAYING:
                    m_UIToolBarButton.GetButton(m_Pause).SetText(Resources.Playing_Pause);
                    m_UIToolBarButton.GetButton(m_Hint).IsEnabled = true;
                    m_UIToolBarButton.GetButton(m_Shuffle).IsEnabled = true;
                    break;
                // Other modes leave the button states as they were.
                default: break;
            }

            // 更新剩余提示
            m_UIToolBarButton.GetButton(m_Hint).SetText(Resources.Playing_Hint + Resources.Left_parenthesis + WindowManager.GameMode.HintNumber.ToString() + Resources.Right_parenthesis);
            // 更新剩余重排
            m_UIToolBarButton.GetButton(m_Shuffle).SetText(Resources.Playing_Shuffle + Resources.Left_parenthesis + WindowManager.GameMode.ShuffleNumber.ToString() + Resources.Right_parenthesis);

            // 更新分数
            m_UIText.GetStaticText(m_GameScoreText).SetText(m_ScoreEvaluater.Score.ToString());
            // 更新关卡
            if (WindowManager.Config.Mode == 1)
            {
                // In mission mode the level shown comes from MissionManager. In leisure mode the
                // level text set in InitApplication stays.
                m_UIText.GetStaticText(m_GameLevelText).SetText(m_MissionManager.CrtLevel.ToString());
                // 更新任务
                m_UIText.GetStaticText(m_GameMissionText).SetText(m_MissionManager.CrtMission.ToString());
            }

        
            // 更新个人信息提示
            m_UIText.GetStaticText(m_PersonInfoText).SetText(m_dataFacade.GetDescription(m_BlockManager.BlockMatrix[m_showDiamond.Y, m_showDiamond.X].ImageID));
        }

        /// <summary>
        /// 响应"菜单"按钮点击
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnMenu_Click(object sender, System.EventArgs e)
        {
            // Pauses only a running game; other modes are left as they are.
            if(WindowManager.GameMode.Mode == GAME_MODE.GAME_PLAYING)
            {
                WindowManager.GameMode.Mode = GAME_MODE.GAME_PAUSE;
            }
            // The options window is reset with this window's device before it is shown.
            WindowManager.OptionWindow.OnResetDevice(m_device);
            m_UIToolBarButton.SetControlMouseDown();
            m_UIToolBarButton.GetButton(m_Menu).OnMouseExit();
            // Raises the shared OptionsUp flag on GameMode.
            WindowManager.GameMode.OptionsUp = true;
        }

        /// <summary>
        /// 响应重排按钮
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnShuffle_Click(object sender, System.EventArgs e)
        {
            // Does nothing once the shuffle count reaches zero.
            if (WindowManager.GameMode.ShuffleNumber > 0)
            {
                m_UIText.SetControlMouseDown();
                //调整分数并重新调整排列方块
                Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_SHUFFLE);
                // The score is charged before the board is rearranged.
                m_ScoreEvaluater.GetScoreAfterReShuffle();
                //显示分数
                m_UIText.GetStaticText(m_GameScoreText).SetText(m_ScoreEvaluater.Score.ToString());
                // 重新排列
                m_BlockManager.Shuffle();

                // The remaining count appears in the caption on the next UpdateUI.
                WindowManager.GameMode.ShuffleNumber--;
            }
        }

        /// <summary>
        /// 响应暂停按钮
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发类型</param>
        private void OnPause_Click(object sender, System.EventArgs e)
        {
            // Toggles between playing and paused. Waiting, finish and other modes ignore the
            // button.
            switch (WindowManager.GameMode.Mode)
            {
                case GAME_MODE.GAME_PAUSE:
                    //设置游戏状态
                    WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
                    // UpdateUI turns the captions and enabled states back on the next frame.
                    break;
                case GAME_MODE.GAME_PLAYING:
                    WindowManager.GameMode.Mode = GAME_MODE.GAME_PAUSE;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 重置游戏状态
        /// </summary>
        private void InitGameState()
        {
            //初始化界面配置
            ResetUIInfo();
            //初始化方块
            ResetBlockInfo();
            //设置提示数和重排数
            GameMode gameMode = WindowManager.GameMode;
            // Counts depend only on the configured level, so every new game or restart refills
            // them.
            gameMode.HintNumber = GameLevel.GetHintNumber(WindowManager.Config.Level);
            gameMode.ShuffleNumber = GameLevel.GetShuffleNumber(WindowManager.Config.Level);

            // The score is loaded from TotalScores, which StartGame zeroes and ContinueGame sets
            // to the running total.
            ResetEvaluation();

            // 根据模式设置游戏数据
            if (WindowManager.Config.Mode == 1)
            {
        		// ResetBlockInfo and ResetEvaluation above have already read Config.Level, so they
        		// used the value from before this assignment.
        		WindowManager.Config.Level = m_MissionManager.CrtLevel;
		        WindowManager.Config.MoveDirect = m_MissionManager.CrtMission;
            }else{
                // Leisure mode draws a move direction from 0 to 4 each time, since Next(5)
                // excludes 5.
                Random RandNum = new Random();
                WindowManager.Config.MoveDirect = RandNum.Next(5);
            }
        }

        /// <summary>
        /// 重置评价对象的状态
        /// </summary>
        private void ResetEvaluation()
        {
            // 重置时间管理器
            m_TimeManager.Reset();

            // 设置连击判断器的状态
            m_HitsCounter.ClearHits();

            // 设置评价体系的状态
            m_ScoreEvaluater.SetLevelFactor(WindowManager.Config.Level);
            // Carrying TotalScores here is what lets the score accumulate across missions.
            m_ScoreEvaluater.Score = WindowManager.GameMode.TotalScores;
        }

        /// <summary>
        /// 重置界面的参数
        /// </summary>
        private void ResetUIInfo()
        {
            // The toolbar shows again for 2.0 and any hint or link animation is cut off.
            m_ShowToolBar = true;
            m_ToolBarHintTime = 2.0f;
            m_ToolBarLocation = new Point(7, 30);
            m_HintTime = 0;
            m_LinkTime = 0;
        }

        /// <summary>
        /// 重置方块参数
        /// </summary>
        private void ResetBlockInfo()
        {
            // Rebuilds the matrix for the current Config.Level and clears every selection.
            m_IconSpecies = m_BlockManager.Initialize(WindowManager.Config.Level); //初始化方块管理器
            m_currentDiamond = new Point(-1, -1); //当前选中方块
            m_lastDiamond = new Point(-1, -1); //上一个选中方块
            // Kept inside the board because drawing and the description panel index the matrix
            // with it.
            m_showDiamond = new Point(0, 0); //显示方块图片的方块位置(x,y)
            m_mouseOnDiamond = new Point(-1, -1); //鼠标到达方块(x,y)
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        private void PlayingStartMusic()
        {
            // The playing background track starts first, then the one-shot start sound.
            Sounder.GetSounder().PlayBackground(SoundeDataDefinition.SOUND_PLAYING_BG);
            Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_START);
        }
        #endregion

        #endregion

        /// <summary>
        /// 释放相关的资源
        /// </summary>
        public override void Dispose()
        {
            // Only the sprite is released here. OnResetDevice also calls this before making a new
            // one.
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }
    }
}
