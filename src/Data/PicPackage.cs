/*
 * Groups a theme's picture entities with two image paths. The entity list is created lazily, the
 * first time PicEntities is read, and callers fill it through the returned list.
 */
using System.Collections.Generic;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    //包含的图片元素
    public class PicPackage
    {
        /// <summary>
        /// Stays null until PicEntities is first read; Count and PicEntities both allow for that.
        /// </summary>
        List<PicEntity> m_listPicEntity;

        string m_szIconCombinePath;

        string m_szPictureCombinePath;

        /// <summary>
        /// 主题图标背景图路径
        /// </summary>
        public string IconCombinePath
        {
            get { return m_szIconCombinePath; }
            set { m_szIconCombinePath = value; }
        }

        /// <summary>
        /// 主题方块图路径
        /// </summary>
        public string PictureCombinePath
        {
            get { return m_szPictureCombinePath; }
            set { m_szPictureCombinePath = value; }
        }

        // 主题方块图数量
        public int Count
        {
            get
            {
                // Treats a list not yet created as empty, so reading Count never allocates it.
                if (m_listPicEntity == null)
                {
                    return 0;
                }
                return m_listPicEntity.Count;
            }
        }

        public List<PicEntity> PicEntities
        {
            get
            {
                if (m_listPicEntity == null)
                {
                    m_listPicEntity = new List<PicEntity>();
                }
                return m_listPicEntity;
            }
        }
    }
}
