/*
 * Builds and runs the main menu. A Start button and four labelled combo boxes for mode, level,
 * background scheme and image package are stacked down one dialog, each preselected from
 * WindowManager.Config. Pressing Start reads the selections and raises invalid values to their
 * minimums, then builds a GameConfig. A new playing window is created only when that config
 * differs from the stored one or no playing window exists, and then the game starts. On the device
 * side, OnCreateDevice loads the background and OnResetDevice creates the sprite and places the
 * dialog. OnLostDevice and Dispose release the sprite.
 */
using System;
using Microsoft.MSRA.MS2.LLK.Properties;
using Microsoft.MSRA.MS2.LLK.Data;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;
using System.Drawing;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    class GameWindow_Welcome : GameWindow
    {
        Sprite m_Sprite;
        Texture m_WelcomePageTex;
        Dialog m_UIButton;
        Framework m_Framework;
        Device m_Device;
        private string[] m_arrPackageName;

        /// <summary>
        /// The dialog sits at (421,120) and is 200x360. All control positions below are offsets
        /// inside it.
        /// </summary>
        Point m_UIButtonLocation = new Point(421, 120);
        Size m_UIButtonSize = new Size(200, 360);

        Point m_StartButtonLocation = new Point(0, 0);
        Size m_StartButtonSize = new Size(157, 60);
        Size m_ComboSize = new Size(157, 24);
        Size m_LabelSize = new Size(157, 15);

        Point m_LLKMatrixLocation = new Point(32,73);

        public GameWindow_Welcome()
        {
        }
        

        #region Button-related members
        /// <summary>
        /// Control IDs used to add the controls and later to look them up, so each must be unique
        /// within the dialog.
        /// </summary>
        private const int m_ComboGameMode = 0;
        private const int m_ComboLevel = 1;
        private const int m_ComboScheme = 2;
        private const int m_ComboPackage = 3;
        private const int m_ButtonStart = 4;
        // 下方向朝向
        private const int m_ComboDirect = 5;
        private const int m_LabelMode = 6;
        private const int m_LabelLevel = 7;
        private const int m_LabelBackground = 8;
        private const int m_LabelImagePackage = 9;
        #endregion

        /// <summary>
        /// Every call builds a new dialog and reloads the package list; unlike the border window,
        /// m_Inited is set but not checked here.
        /// </summary>
        public override void InitApplication(Framework frameWork)
        {
            m_Inited = true;
            m_Framework = frameWork;
            m_UIButton = new Dialog(frameWork);

            // The vertical gap added before each label.
            int labelGapY = 15;
            m_UIButton.SetTexture(0,Utility.FindMediaFile("UI_Btns.png"));

            // Font slot 0 (size 15) is for labels and slot 1 (size 27) is for the Start button;
            // the FontIndex values below refer to these slots.
            m_UIButton.SetFont(0,"MS Shell Dlg",15,FontWeight.Normal);
            m_UIButton.SetFont(1,"MS Shell Dlg",27,FontWeight.Normal);

            int btnX;
            int btnY;
            int btnOffY;
            int elementOffX;
            int elementOffY;
            btnX = 0; btnY = 0;
            // Labels are indented 4 pixels right and raised 4 pixels above their running y, so
            // each sits close over its combo box.
            elementOffX = 4; elementOffY = 4;

            ColorValue white = new ColorValue(207,207,207);


            // With btnY starting at 0, Start fills y 0 to 60. Each following section adds a
            // 15-pixel gap, a 15-pixel label and a 24-pixel combo. The combos land at y 90, 144,
            // 198 and 252, so the last one ends at 276, inside the 360-pixel dialog.
            Button button_Start;
            //add button start 
            button_Start = m_UIButton.AddButton(m_ButtonStart,Resources.Welcome_Start,
                btnX, btnY, m_StartButtonSize.Width, m_StartButtonSize.Height);

            button_Start.Click += new EventHandler(OnButtonStart_Click);

            // Both of the button's elements use the larger font, and element 1 also gets light
            // grey text.
            m_UIButton.GetButton(m_ButtonStart)[0].FontIndex = 1;
            m_UIButton.GetButton(m_ButtonStart)[1].FontColor.Initialize(new ColorValue(0.9f, 0.9f, 0.9f));
            m_UIButton.GetButton(m_ButtonStart)[1].FontIndex = 1;

            btnOffY = m_StartButtonSize.Height;
            btnY += btnOffY;

            //add text gamemode
            StaticText staticText_Mode;
            // The assignment inside the argument moves btnY down by the gap first, for example
            // from 60 to 75, and the label is drawn 4 pixels higher at 71.
            staticText_Mode = m_UIButton.AddStatic(m_LabelMode,Resources.Welcome_Mode,
                btnX + elementOffX, (btnY = btnY + labelGapY) - elementOffY, m_LabelSize.Width, m_LabelSize.Height);
            staticText_Mode[0].FontColor.Initialize(white);
            staticText_Mode[0].textFormat = DrawTextFormat.WordBreak;
            staticText_Mode[0].FontIndex = 0;
            ComboBox comboBoxGameMode;
            comboBoxGameMode = m_UIButton.AddComboBox(m_ComboGameMode,
                btnX, btnY = btnY + m_LabelSize.Height, m_ComboSize.Width, m_ComboSize.Height);
            if (comboBoxGameMode != null)
            {
                comboBoxGameMode.SetDropHeight(20);
                comboBoxGameMode.AddItem(Resources.Welcome_Leisure_Mode, 0);
                comboBoxGameMode.AddItem(Resources.Welcome_Mission_Mode, 1);
                // Mode items carry data 0 and 1 in the same order, so the stored Mode value is
                // used directly as the list index.
                comboBoxGameMode.SetSelected(WindowManager.Config.Mode);
                comboBoxGameMode.Changed += new EventHandler(comboGameMode_Changed);
            }

            btnY += m_ComboSize.Height;

            //add text level
            StaticText staticText_Level;
            staticText_Level = m_UIButton.AddStatic(m_LabelLevel,Resources.Welcome_Level,
                btnX + elementOffX, (btnY = btnY + labelGapY) - elementOffY, m_LabelSize.Width, m_LabelSize.Height);
            staticText_Level[0].FontColor.Initialize(white);
            staticText_Level[0].textFormat = DrawTextFormat.WordBreak;
            staticText_Level[0].FontIndex = 0;


            //add combobox level
            ComboBox comboBoxLevel;
            // The combo is placed at btnY advanced past the label, so the next section's gap is
            // measured from the combo's top plus its height.
            comboBoxLevel = m_UIButton.AddComboBox(m_ComboLevel,
                btnX, btnY = btnY + m_LabelSize.Height, m_ComboSize.Width, m_ComboSize.Height);
            if (comboBoxLevel != null)
            {
                comboBoxLevel.SetDropHeight(50);
                comboBoxLevel.AddItem(Resources.Welcome_Level_Easy, 1);
                comboBoxLevel.AddItem(Resources.Welcome_Level_Normal, 2);
                comboBoxLevel.AddItem(Resources.Welcome_Level_Difficult, 3);
                comboBoxLevel.AddItem(Resources.Welcome_Level_Nightmare, 4);                
                // Level items carry data 1 to 4, but SetSelected takes a zero-based index; stored
                // level 2 selects index 1, the normal level. The scheme combo below uses the same
                // offset.
                comboBoxLevel.SetSelected(WindowManager.Config.Level - 1);
            }
            btnY += m_ComboSize.Height;

            //add text skin
            StaticText staticText_Background;
            staticText_Background = m_UIButton.AddStatic(m_LabelBackground,Resources.Welcome_Background,
                btnX + elementOffX, (btnY = btnY + labelGapY) - elementOffY, m_LabelSize.Width, m_LabelSize.Height);
            staticText_Background[0].FontColor.Initialize(white);
            staticText_Background[0].textFormat = DrawTextFormat.WordBreak;
            staticText_Background[0].FontIndex = 0;

            //add comboscheme
            ComboBox comboBoxScheme;
            comboBoxScheme = m_UIButton.AddComboBox(m_ComboScheme,
                btnX, btnY = btnY + m_LabelSize.Height, m_ComboSize.Width, m_ComboSize.Height);
            if (comboBoxScheme != null)
            {
                comboBoxScheme.SetDropHeight(50);
                comboBoxScheme.AddItem(Resources.Welcome_SKin_BlueSky, 1);
                comboBoxScheme.AddItem(Resources.Welcome_Skin_SeaShore, 2);
                comboBoxScheme.AddItem(Resources.Welcome_Skin_FallenLeaves, 3);
                comboBoxScheme.AddItem(Resources.Welcome_Skin_Stone, 4);
                comboBoxScheme.SetSelected(WindowManager.Config.UIScheme - 1);
            }
            btnY += m_ComboSize.Height;

            //Add image packages.
            DataFacade data = new DataFacade();
            // Package names are read once here; the combo item data is the array index, so a
            // stored ImagePackage value selects its item directly.
            m_arrPackageName = data.GetAllPackageName();

            //add text image package
            StaticText staticText_ImagePackage;
            staticText_ImagePackage = m_UIButton.AddStatic(m_LabelImagePackage,Resources.Welcome_Image_Pack,
                btnX + elementOffX, (btnY = btnY + labelGapY) - elementOffY, m_LabelSize.Width, m_LabelSize.Height);
            staticText_ImagePackage[0].FontColor.Initialize(white);
            staticText_ImagePackage[0].textFormat = DrawTextFormat.WordBreak;
            staticText_ImagePackage[0].FontIndex = 0;

            //add combobox image package
            ComboBox comboBoxPackage;
            comboBoxPackage = m_UIButton.AddComboBox(m_ComboPackage,
                btnX, btnY = btnY + m_LabelSize.Height, m_ComboSize.Width, m_ComboSize.Height);
            if (comboBoxPackage != null)
            {
                comboBoxPackage.SetDropHeight(65);
                for (int i = 0; i < m_arrPackageName.Length; i++)
                {
                    comboBoxPackage.AddItem(m_arrPackageName[i], i);
                }
                comboBoxPackage.SetSelected(WindowManager.Config.ImagePackage);
            }
        }

        private void comboGameMode_Changed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only the background texture is loaded here; the sprite that draws it is created in
        /// OnResetDevice.
        /// </summary>
        public override void OnCreateDevice(Device device)
        {
            this.m_Created = true;
            // Set the device.
            this.m_Device = device;
            //Set the background texture.
            m_WelcomePageTex = TextureLoader.FromFile(device, Utility.FindMediaFile("Bg_MainMenu.png"));
        }

        public override bool OnMsgProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            // Messages are left unhandled until the dialog is built and the device is created.
            if (!this.Inited || !this.Created)
            {
                return false;
            }
            return m_UIButton.MessageProc(hWnd, msg, wParam, lParam);
        }

        public override void OnFrameRender(Device device, float elapsedTime)
        {
            // SpriteFlags.None draws the background without alpha blending, then the dialog is
            // drawn on top of it.
            m_Sprite.Begin(SpriteFlags.None);
            
            m_Sprite.Draw2D(m_WelcomePageTex, Rectangle.Empty,
                            new SizeF(640, 480),
                            PointF.Empty, Color.White);
            m_Sprite.End();

            // Render the dialogs.
            m_UIButton.OnRender(elapsedTime);

        }

        public override void OnResetDevice(Device device)
        {

            // Dispose only frees the old sprite, so this keeps resets from stacking sprites before
            // the dialog is placed again.
            Dispose();

            //Create the sprite.
            m_Sprite = new Sprite(device);

            /*Set the position and size of the welcome GUIs.*/
            m_UIButton.SetLocation(m_UIButtonLocation.X, m_UIButtonLocation.Y);
            m_UIButton.SetSize(m_UIButtonSize.Width,m_UIButtonSize.Height);
        }

        public override void OnLostDevice()
        {
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }

        private void OnButtonStart_Click(object sender, EventArgs e)
        {
            int packageID;
            // Convert.ToInt16 turns a null selection into 0. Level and scheme then rise to 1
            // below, and negative package or mode values become 0.
            packageID = Convert.ToInt16(m_UIButton.GetComboBox(m_ComboPackage).GetSelectedData());
            if (packageID < 0)
            {
                packageID = 0;
            }

            //Get the options.
            int gameLevel;
            gameLevel = Convert.ToInt16(m_UIButton.GetComboBox(m_ComboLevel).GetSelectedData());

            int uiScheme;
            uiScheme = Convert.ToInt16(m_UIButton.GetComboBox(m_ComboScheme).GetSelectedData());

            int gameMode;
            gameMode = Convert.ToInt16(m_UIButton.GetComboBox(m_ComboGameMode).GetSelectedData());
            if (gameMode < 0)
            {
                gameMode = 0;
            }
            
            if (gameLevel <= 0)
            {
                gameLevel = 1;
            }
            if (uiScheme <= 0)
            {
                uiScheme = 1;
            }
            m_UIButton.SetControlMouseDown();

            //Check and create the playing window if necessary.
            GameConfig currentConfig;
            // MoveDirect is always 0 from this menu, so only the four combo choices can make the
            // config differ from the stored one.
            currentConfig = new GameConfig();
            currentConfig.Level = gameLevel;
            currentConfig.ImagePackage = packageID;
            currentConfig.UIScheme = uiScheme;
            currentConfig.MoveDirect = 0;
            currentConfig.Mode = gameMode;

            // When the choices match the stored config, the existing playing window is reused;
            // otherwise the new config is stored first and the playing window is created after it.
            if (!currentConfig.Equals(WindowManager.Config))
            {
                WindowManager.Config = currentConfig;
                WindowManager.CreateWindow("GameWindow_Playing");
            }

            //Change the game mode.
            WindowManager.GameMode.Mode = GAME_MODE.GAME_PLAYING;
            // This covers the first start with an unchanged config, when no playing window exists
            // yet.
            if (WindowManager.PlayingWindow == null)
            {
                WindowManager.CreateWindow("GameWindow_Playing");
            }

            //Change the main window
            WindowManager.ActiveWindow = WindowManager.PlayingWindow;

            //Start the new game.
            WindowManager.PlayingWindow.StartGame();
        }

        

        /// <summary>
        /// The background texture and dialog are kept, so the window can be shown again after a
        /// device reset.
        /// </summary>
        public override void Dispose()
        {
            //Dispose the sprite.
            if (m_Sprite != null)
            {
                m_Sprite.Dispose();
                m_Sprite = null;
            }
        }

    }
}
