/*
 * Holds five integer game settings with plain get/set properties that store values unchecked,
 * starting from the defaults set in the constructor. Equals compares only level, image package, UI
 * scheme and mode, so two configs that differ only in move direction count as equal.
 */
using System;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    class GameConfig
    {
        private int m_Level;
        private int m_ImagePackage;
        private int m_UIScheme;
        private int m_nMoveDirect;
        private int m_Mode;

        public GameConfig()
        {
            m_Level = 2;
            m_ImagePackage = 0;
            m_UIScheme = 1;
            m_nMoveDirect = 1;
            m_Mode = 0;
        }

        /// <summary>
        /// Overloads object.Equals rather than overriding it, so collections and calls typed as
        /// object do not use it. The first check is reference equality, and the field comparisons
        /// read other directly, so other must not be null.
        /// </summary>
        public bool Equals(GameConfig other)
        {
            bool equal = false;
            if (this == other)
            {
                equal = true;
            }
            else
            {
                // ImagePackage.Equals on an int gives the same result as ==.
                if (this.m_Level == other.m_Level &&
                    this.m_ImagePackage.Equals(other.m_ImagePackage) &&
                    this.m_UIScheme == other.m_UIScheme &&
                    this.m_Mode == other.m_Mode)
                {
                    equal = true;
                }
            }
            return equal;
        }

        public int Level
        {
            get
            {
                return this.m_Level;
            }
            set
            {
                this.m_Level = value;
            }
        }

        public int ImagePackage
        {
            get
            {
                return this.m_ImagePackage;
            }
            set
            {
                this.m_ImagePackage = value;
            }
        }

        public int UIScheme
        {
            get
            {
                return this.m_UIScheme;
            }
            set
            {
                this.m_UIScheme = value;
            }
        }

        public int MoveDirect
        {
            get
            {
                return this.m_nMoveDirect;
            }
            set
            {
                this.m_nMoveDirect = value;
            }
        }

        public int Mode
        {
            get
            {
                return m_Mode;
            }
            set
            {
                m_Mode = value;
            }
        }
    }
}
