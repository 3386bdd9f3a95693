/*
 * Pairs a board position with a LinkPathType. Built with no arguments, it starts as a HorizonBar
 * at (0, 0).
 */
using System;

namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class LinkPath
    {
        private BlockPosition m_Position;

        private LinkPathType m_Type;

        public LinkPath()
        {
            // Default
            this.m_Type = LinkPathType.HorizonBar;
            this.m_Position = new BlockPosition(0, 0);
        }

        /// <summary>
        /// Copies the position into a new BlockPosition, so later changes to this copy's Horizon or
        /// Vertical leave the source alone. The Position setter, by contrast, keeps the reference
        /// it is given.
        /// </summary>
        public LinkPath(LinkPath linkPath)
        {
            this.m_Position = new BlockPosition(linkPath.Position);
            this.m_Type = linkPath.m_Type;
        }

        public BlockPosition Position
        {
            get
            {
                return this.m_Position;
            }
            set
            {
                this.m_Position = value;
            }
        }
        
        public LinkPathType Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
            }
        }
    }
}
