namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class BlockPosition
    {
        private int m_Horizon;
        private int m_Vertical;

        public int Horizon
        {
            get
            {
                return this.m_Horizon;
            }
            set
            {
                this.m_Horizon = value;
            }
        }

        public int Vertical
        {
            get
            {
                return this.m_Vertical;
            }
            set
            {
                this.m_Vertical = value;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BlockPosition()
        {
            // empty
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BlockPosition(int horizon, int vertical)
        {
            // Horizon and Vertical are plain grid coordinates, with no range check.
            this.m_Horizon = horizon;
            this.m_Vertical = vertical;
        }

        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="blockPosition"></param>
        public BlockPosition(BlockPosition blockPosition)
        {
            this.m_Horizon = blockPosition.Horizon;
            this.m_Vertical = blockPosition.Vertical;
        }

        // 重载函数
        public override bool Equals(object obj)
        {
            // If obj is null or not a BlockPosition, the cast gives null and the result is false.
            BlockPosition blockPosition = obj as BlockPosition;
            if (blockPosition != null &&
                this.m_Horizon == blockPosition.m_Horizon &&
                this.m_Vertical == blockPosition.m_Vertical)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, so equal positions hash alike.
            return this.m_Horizon * 31 + this.m_Vertical;
        }
    }
}
