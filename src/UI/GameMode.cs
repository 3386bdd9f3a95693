/*
 * Plain holder for the running game's state. It keeps the mode, hint and shuffle counts, combo
 * speed, both volumes, the options flag, scores, and the current mission and level. There is no
 * logic or validation: every property reads or writes its field directly, so callers such as the
 * welcome window, which sets Mode to GAME_PLAYING, must keep values in range themselves.
 */
namespace Microsoft.MSRA.MS2.LLK.UI
{
    class GameMode
    {
        /// <summary>
        /// Starts at 300; the other counters start at zero and OptionsUp starts false, unless a
        /// caller sets them.
        /// </summary>
        int m_ComboSpeed = 300;

        GAME_MODE m_Mode;
        int m_HintNumber;
        int m_ShuffleNumber;
        int m_MusicVolume;
        int m_EffectsVolume;
        bool m_OptionsUp;
        int m_TotalScores;
        /// <summary>
        /// Mission and level numbering starts at 1, not 0, so a fresh instance points at the first
        /// mission and level.
        /// </summary>
        int m_CurrentMission = 1;
        int m_CurrentLevel = 1;
        int m_LastMissionScore;

        public GAME_MODE Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public int HintNumber
        {
            get { return m_HintNumber; }
            set { m_HintNumber = value; }
        }

        public int ShuffleNumber
        {
            get { return m_ShuffleNumber; }
            set { m_ShuffleNumber = value; }
        }

        public int ComboSpeed
        {
            get { return m_ComboSpeed; }
            set { m_ComboSpeed = value; }
        }

        public int MusicVolume
        {
            get { return m_MusicVolume; }
            set { m_MusicVolume = value; }
        }

        public int EffectsVolume
        {
            get { return m_EffectsVolume; }
            set { m_EffectsVolume = value; }
        }

        public bool OptionsUp
        {
            get { return m_OptionsUp; }
            set { m_OptionsUp = value; }
        }

        public int TotalScores
        {
            get { return m_TotalScores; }
            set { m_TotalScores = value; }
        }

        public int CurrentMission
        {
            get { return m_CurrentMission; }
            set { m_CurrentMission = value; }
        }

        public int CurrentLevel
        {
            get { return m_CurrentLevel; }
            set { m_CurrentLevel = value; }
        }

        public int LastMissionScore
        {
            get { return m_LastMissionScore; }
            set { m_LastMissionScore = value; }
        }
    }
}
