/*
 * Keeps one shared instance of each of six game window kinds, plus a pointer to the one that is
 * active, in static fields so every part of the program sees the same set. CreateWindow builds a
 * window from its type name. It disposes any earlier window of that kind first and clears the
 * active pointer if that pointer held the disposed window. The game config and mode objects are
 * created lazily on first read. LoadSettings and SaveSettings copy their values to and from the
 * application's stored settings.
 */
using System;

namespace Microsoft.MSRA.MS2.LLK.UI
{
    class WindowManager
    {
        /// <summary>
        /// Either null or one of the window fields below; CreateWindow resets it to null when it
        /// disposes the window it refers to, so it never keeps pointing at a replaced instance.
        /// </summary>
        private static GameWindow m_ActiveWindow;
        /// <summary>
        /// Each window field holds at most one instance of its kind and is replaced only by
        /// CreateWindow, since the getters below have no setters.
        /// </summary>
        private static GameWindow_Welcome m_WelcomeWindow;
        private static GameWindow_Playing m_PlayingWindow;
        private static GameWindow_End m_EndWindow;
        private static GameWindow_EndMission m_EndMissionWindow;
        private static GameWindow_Border m_BorderWindow;
        private static GameWindow_Option m_OptionWindow;

        /// <summary>
        /// The setter does no check, so callers may assign any window, including one not held in
        /// the fields here.
        /// </summary>
        public static GameWindow ActiveWindow
        {
            get { return m_ActiveWindow; }
            set
            {
                m_ActiveWindow = value;
            }
        }


        public static GameWindow_Welcome WelcomeWindow
        {
            get { return m_WelcomeWindow; }
        }

        public static GameWindow_Playing PlayingWindow
        {
            get { return m_PlayingWindow; }
        }

        public static GameWindow_End EndWindow
        {
            get { return m_EndWindow; }
        }

        public static GameWindow_EndMission EndMissionWindow
        {
            get { return m_EndMissionWindow; }
        }

        public static GameWindow_Option OptionWindow
        {
            get { return m_OptionWindow; }
        }
        
        public static GameWindow_Border BorderWindow
        {
            get{ return m_BorderWindow; }
        }

        private static Data.GameConfig m_GameConfig;
        /// <summary>
        /// The first read creates a default GameConfig; assigning null makes the next read create a
        /// fresh one rather than return null.
        /// </summary>
        public static Data.GameConfig Config {
            get {
                if (m_GameConfig == null) {
                    m_GameConfig = new Data.GameConfig();
                }
                return m_GameConfig;
            }
            set {
                m_GameConfig = value;
            }
        }

        private static GameMode m_GameMode;
        public static GameMode GameMode {
            get {
                if (m_GameMode == null) {
                    m_GameMode = new GameMode();
                }
                return m_GameMode;
            }
            set {
                m_GameMode = value;
            }
        }

        /// <summary>
        /// Creates or recreates one window; the new window is not made active, so callers must set
        /// ActiveWindow themselves if they want it to be the active one.
        /// </summary>
        public static void CreateWindow(string windowType)
        {
            // The Type returned by the lookup is discarded; only an exception it throws, such as
            // for a null name, becomes a generic "no such window" exception.
            try
            {
                Type.GetType(windowType);
            }
            catch
            {
                throw new Exception("no such window");
            }

            // Names are matched exactly and case-sensitively; a name that matches no branch leaves
            // every field unchanged.
            if (windowType.Equals("GameWindow_Welcome"))
            {
                if (m_WelcomeWindow != null)
                {
                    // The old window is disposed and the active pointer cleared before the new one
                    // is built, so recreating the welcome window while it is active leaves
                    // ActiveWindow null.
                    m_WelcomeWindow.Dispose();
                    if (m_ActiveWindow == m_WelcomeWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_WelcomeWindow = new GameWindow_Welcome();
            }
            else if (windowType.Equals("GameWindow_Playing"))
            {
                if (m_PlayingWindow != null)
                {
                    m_PlayingWindow.Dispose();
                    if (m_ActiveWindow == m_PlayingWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_PlayingWindow = new GameWindow_Playing();
            }
            else if (windowType.Equals("GameWindow_EndMission"))
            {
                if (m_EndMissionWindow != null)
                {
                    m_EndMissionWindow.Dispose();
                    if (m_ActiveWindow == m_EndMissionWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_EndMissionWindow = new GameWindow_EndMission();
            }
            else if (windowType.Equals("GameWindow_End"))
            {
                if (m_EndWindow != null)
                {
                    m_EndWindow.Dispose();
                    if (m_ActiveWindow == m_EndWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_EndWindow = new GameWindow_End();
            }
            else if (windowType.Equals("GameWindow_Border"))
            {
                if (m_BorderWindow != null)
                {
                    m_BorderWindow.Dispose();
                    if (m_ActiveWindow == m_BorderWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_BorderWindow = new GameWindow_Border();
            }
            else if (windowType.Equals("GameWindow_Option"))
            {
                if (m_OptionWindow != null)
                {
                    m_OptionWindow.Dispose();
                    if (m_ActiveWindow == m_OptionWindow)
                    {
                        m_ActiveWindow = null;
                    }
                }
                m_OptionWindow = new GameWindow_Option();
            }
        }

        /// <summary>
        /// Reads stored settings into Config and GameMode through their lazy getters, so it works
        /// even if neither has been read yet; the stored Background value becomes Config.UIScheme.
        /// </summary>
        public static void LoadSettings() {
            Config.Mode = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Mode;
            Config.Level = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Level;
            Config.UIScheme = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Background;
            Config.ImagePackage = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.ImagePackage;
            GameMode.MusicVolume = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.MusicVolume;
            GameMode.EffectsVolume = Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.EffectsVolume;
        }

        public static void SaveSettings() {
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Mode = Config.Mode;
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Level = Config.Level;
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Background = Config.UIScheme;
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.ImagePackage = Config.ImagePackage;
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.MusicVolume = GameMode.MusicVolume;
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.EffectsVolume = GameMode.EffectsVolume;
            // Without this call the values written above stay in memory only and are not kept for
            // the next run.
            Microsoft.MSRA.MS2.LLK.Properties.Settings.Default.Save();

        }
        
    }
}
