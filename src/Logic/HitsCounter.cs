/*
 * Counts consecutive hits that arrive within HitInterval of the previous link time, and restarts
 * at zero after a longer gap.
 */
namespace Microsoft.MSRA.MS2.LLK.Logic
{
    internal class HitsCounter
    {
        /// <summary>
        /// Minus one makes the first close hit after clearing return zero.
        /// </summary>
        private int m_HitsCount = -1;
        public const int HitInterval = 2000;

        public void ClearHits()
        {
            m_HitsCount = -1;
        }

        //returns a number in interval [0,inf)
        public int GetHitsCount(int currentLinkTime,int lastLinkTime)
        {
            // For example, times 5000 and 3500 differ by 1500, which is within 2000, so the count
            // grows.
            if (currentLinkTime-lastLinkTime <= HitInterval)
            {
                m_HitsCount++;
                return m_HitsCount;
            }
            else
            {
                m_HitsCount = 0;
                return 0;
            }
        }
    }
}
