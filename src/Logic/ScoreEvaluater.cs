/*
 * Keeps a running float score scaled by a level factor: links and elapsed seconds add to it,
 * bonuses add directly, and hints and reshuffles subtract a fixed cost, clamped at zero. Each
 * update returns the total truncated to int.
 */
using System;

namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class ScoreEvaluater
    {
        private float m_Score;
        private float m_LevelFactor;

        const float m_PerLinkScore = 1.0f;
        const float m_PerSecondScore = 2.0f;
        const float m_PerHintScore = 1.0f;
        const float m_PerReShuffleScore = 5.0f;

        public float Score
        {
            get { return m_Score; }
            set { m_Score = value; }
        }

        public void ClearScore()
        {
            m_Score = 0.0f;
        }

        /// <summary>
        /// Call before scoring; until then the factor is 0 and links and seconds earn nothing.
        /// </summary>
        public void SetLevelFactor(int level)
        {
            // Doubles per level: level 1 gives 1, level 3 gives 4.
            m_LevelFactor = (float)Math.Pow(2, level - 1);
        }

        private int GetPerLinkScore(int hits)
        {
            float score = m_PerLinkScore;

            // Linear in hits: hits 2 at level 3 gives 1 × 3 × 4 = 12.
            score *= (hits + 1);

            score *= m_LevelFactor;

            return (int)score;
        }

        private int GetPerSecondScore()
        {
            float score = m_PerSecondScore;

            score *= m_LevelFactor;

            return (int)score;
        }

        public int GetScoreAfterLink(int hits)
        {
            m_Score += GetPerLinkScore(hits);

            return (int)m_Score;
        }

        public int GetScoreElapsedTime(int seconds)
        {
            // At level 2, 10 seconds add (2 × 2) × 10 = 40.
            m_Score += GetPerSecondScore() * seconds;

            return (int)m_Score;
        }

        public int GetScoreAfterBonus(int bonus)
        {
            m_Score += bonus;

            return (int)m_Score;
        }

        public int GetScoreAfterHint()
        {
            m_Score -= m_PerHintScore;

            if (m_Score < 0.0f)
                m_Score = 0;

            return (int)m_Score;
        }

        public int GetScoreAfterReShuffle()
        {
            m_Score -= m_PerReShuffleScore;

            if (m_Score < 0.0f)
                m_Score = 0;

            return (int)m_Score;
        }
    }
}
