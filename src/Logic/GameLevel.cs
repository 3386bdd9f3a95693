/*
 * Maps a level from 1 to 4 to its hint count, shuffle count and combo speed through three static
 * tables indexed by level - 1.
 */
namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class GameLevel
    {
        static int[] m_HintNumbers = new int[4] {4, 2, 1, 0};
        static int[] m_ShuffleNumbers = new int[4] {4, 2, 1, 0};
        static int[] m_ComboSpeeds = new int[4] {150, 200, 250, 300};

        /// <summary>
        /// Level 3 reads index 2 and gives 1 hint. Level 0 or 5 throws IndexOutOfRangeException.
        /// </summary>
        public static int GetHintNumber(int level)
        {
            return m_HintNumbers[level - 1];
        }

        public static int GetShuffleNumber(int level)
        {
            return m_ShuffleNumbers[level - 1];
        }

        public static int GetComboSpeed(int level)
        {
            return m_ComboSpeeds[level - 1];
        }
    }
}
