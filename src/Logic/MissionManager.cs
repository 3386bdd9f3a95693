/*
 * Tracks progress as a level counter from 1 to 4 and a mission counter from 1 to 6, and owns a
 * BlockManager initialized for level 1 at construction. addMission steps the mission until it
 * reaches 6, and addLevel steps the level until it reaches 4 and restarts the mission at 1. clear
 * puts both counters back to 1 without touching the BlockManager.
 */
namespace Microsoft.MSRA.MS2.LLK.Logic
{
    /// <summary>
    /// 游戏闯关类
    /// </summary>
    class MissionManager
    {
        private int crtLevel;
        private int crtMission;
        private BlockManager crtBlockManager;

        public MissionManager()
        {
            crtLevel = 1;
            crtMission = 1;

            crtBlockManager = new BlockManager();
            crtBlockManager.Initialize(crtLevel);
        }

        /// <summary>
        /// 判断是否还有下一关
        /// </summary>
        /// <returns>true：有下一关；false：已经到最后一关</returns>
        public bool addLevel()
        {
            if (this.crtLevel != 4)
            {
                this.crtLevel++;
                this.crtMission = 1;
                return true;
            }
            else
                return false;
        }

        public int CrtLevel
        {
            get { return crtLevel; }
            set { crtLevel = value; }
        }

        public int CrtMission
        {
            get { return crtMission; }
            set { crtMission = value; }
        }

        public BlockManager CrtBlockManager
        {
            get { return crtBlockManager; }
            set { crtBlockManager = value; }
        }

        //判断是否还有下一个组合
        public bool addMission()
        {
           // From mission 5, a call gives 6 and returns true. The next call returns false and
           // leaves the mission at 6 until addLevel or clear resets it.
           if (this.crtMission != 6)
           {
               this.crtMission++;
                return true;
            }
            else
                return false;
        }
        public void clear()
        {
            this.crtLevel = 1;
            this.crtMission = 1;
        }
    }
}
