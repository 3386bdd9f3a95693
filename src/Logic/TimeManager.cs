/*
 * Counts down the time for a level on a timer that fires every 100 ms, taking 100 ms off only
 * while the game mode is playing. Assigning the remaining time a value of zero or less raises
 * TimeComplete. Initialize sets the total by level, clears the last link time and starts the
 * timer, while Reset and ResetRemainingTime refill the clock. The tick count of the last link
 * separately drives a two-second combo window.
 */
using System;
using System.Timers;
using System.Media;

using Microsoft.MSRA.MS2.LLK.UI;

namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class TimeManager : System.Timers.Timer
    {
        const int PerLinkedTime = 1000;

        /// <summary>
        /// 剩余时间, 改变时同时执行称量剩余时间是否耗尽
        /// </summary>
        private int m_RemainingTime;
        /// <summary>
        /// Keeps its current value, 600000 ms at first, when Initialize gets a level outside 1 to
        /// 4.
        /// </summary>
        private int TotalTime = 600000;
        private int m_LastLinkTime;

        public delegate void OnTimeComplete();

        public event OnTimeComplete TimeComplete;

        /// <summary>
        /// Write-only; each assignment, including refills, checks for expiry and may raise
        /// TimeComplete.
        /// </summary>
        private int RemainingTime
        {
            set
            {
                m_RemainingTime = value;

                if (m_RemainingTime <= 0)
                {
                    if (TimeComplete != null)
                        TimeComplete();
                }
            }
        }

        public int GetRemainingTime()
        {
            return m_RemainingTime;
        }

        public float GetRemainingTimeRate()
        {
            if (m_RemainingTime < 0)
                return 0.0f;

            if (m_RemainingTime >= TotalTime)
                return 1.0f;

            return (float)m_RemainingTime / TotalTime;
        }

        public float GetComboTimeRate()
        {
            const int ScoreComboTimeInSeconds = 2;

            // Share of the combo window left since SetLinkTime: 500 ms later gives (2000 − 500) /
            // 2000 = 0.75, and from 2000 ms on it is clamped to 0.
            float fRate = (ScoreComboTimeInSeconds * 1000 - System.Environment.TickCount + m_LastLinkTime) / (ScoreComboTimeInSeconds * 1000.0f);

            if (fRate < 0.0f)
                fRate = 0.0f;

            return fRate;
        }

        public int LastLinkTime
        {
            get { return m_LastLinkTime; }
        }

        public int CurrentTime
        {
            get { return System.Environment.TickCount; }
        }

        public void Initialize(int level)
        {
            m_LastLinkTime = 0;

            // Interval is in milliseconds, matching the 100 ms taken off per tick.
            Interval = 100;

            switch (level)
            {
                case 1:
                    TotalTime = 300000;
                    break;
                case 2:
                    TotalTime = 240000;
                    break;
                case 3:
                    TotalTime = 180000;
                    break;
                case 4:
                    TotalTime = 120000;
                    break;
                default:
                    break;
            }
            RemainingTime = TotalTime;		

            Elapsed += new ElapsedEventHandler(TimeManager_Elapsed);

            Start();
        }

        private void TimeManager_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (WindowManager.GameMode.Mode == GAME_MODE.GAME_PLAYING)
            {
                if (m_RemainingTime > 0)
                {
                    // Goes through the setter so the tick that reaches zero fires TimeComplete;
                    // the check above keeps later ticks from firing it again.
                    RemainingTime = m_RemainingTime - 100;

                    if (m_RemainingTime < 0)
                        m_RemainingTime = 0;
                }
            }
        }

        public void ResetRemainingTime()
        {
            RemainingTime = TotalTime;
        }

        public void AddLinkedTime()
        {
        }

        public void SetLinkTime()
        {
            m_LastLinkTime = System.Environment.TickCount;
        }

        public void Reset()
        {
            RemainingTime = TotalTime;
            m_LastLinkTime = 0;
        }
    }
}
